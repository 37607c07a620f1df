using System;
using System.Collections.Generic;
using System.Data;
using Allabex.Core.Data;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Список документов: период документов, период проверяемых средств ревизий, виды
    /// документов, задачи, ревизия (Reviz, 0 - все) и только просроченные (дата окончания
    /// прошла, дата утверждения не указана).
    /// </summary>
    [Serializable]
    public partial class DocumentsListController : ListController
    {
        public DocumentsListController()
            : base("DOCUMENTS_LIST")
        {
            var year = DateTime.Today.Year;
            DRBegin = DBeginMoney = new DateTime(year, 1, 1);
            DREnd = DEndMoney = new DateTime(year, 12, 31);
        }

        public new DocumentsUpdController UpdController
        {
            get { return (DocumentsUpdController)base.UpdController; }
        }

        protected override UpdController CreateUpdController()
        {
            return new DocumentsUpdController();
        }

        public DateTime DRBegin { get; set; }
        public DateTime DREnd { get; set; }
        public DateTime DBeginMoney { get; set; }
        public DateTime DEndMoney { get; set; }
        public List<int> DocVid { get; set; }
        public List<int> STask { get; set; }
        public bool Overdue { get; set; }
        public int Reviz { get; set; }

        public void PrepareArgs(DateTime drBegin, DateTime drEnd, DateTime dBeginMoney, DateTime dEndMoney, List<int> docVid, List<int> sTask, bool overdue)
        {
            DRBegin = drBegin;
            DREnd = drEnd;
            DBeginMoney = dBeginMoney;
            DEndMoney = dEndMoney;
            DocVid = docVid;
            STask = sTask;
            Overdue = overdue;
        }

        public new void LoadProfile(string user)
        {
            var values = RevizorStore.LoadFilter(user, Code);
            if (values == null)
            {
                return;
            }
            DRBegin = RevizorStore.ToDate(values, 0, DRBegin);
            DREnd = RevizorStore.ToDate(values, 1, DREnd);
            DBeginMoney = RevizorStore.ToDate(values, 2, DBeginMoney);
            DEndMoney = RevizorStore.ToDate(values, 3, DEndMoney);
            DocVid = RevizorStore.ToLinks(values, 4);
            STask = RevizorStore.ToLinks(values, 5);
            Overdue = values.Length > 6 && values[6] == "1";
        }

        public new void SaveProfile(string user)
        {
            RevizorStore.SaveFilter(user, Code, RevizorStore.FromDate(DRBegin), RevizorStore.FromDate(DREnd), RevizorStore.FromDate(DBeginMoney), RevizorStore.FromDate(DEndMoney),
                RevizorStore.FromLinks(DocVid), RevizorStore.FromLinks(STask), Overdue ? "1" : "0");
        }

        /// <summary>
        /// Документы по фильтру; OVERDUE - дата окончания прошла, а дата утверждения не указана
        /// </summary>
        /// <summary>
        /// Данные списка; refresh - прочитать заново, иначе только если их нет
        /// </summary>
        public void GetData(bool refresh)
        {
            if (refresh || Data == null)
            {
                GetData();
            }
        }

        public override void GetData()
        {
            // Band DOCUMENTS of the list page: the document's person, the audit's first auditor
            // (REVIZRUC) and the correspondent are dictionary columns.
            var table = RevizorStore.Query("DOCUMENTS",
                "SELECT d.link, d.reviz, d.s_docvid, d.type, d.number, d.dt, d.dtend, d.dtutv, d.tested, d.content, d.files, " +
                "d.s_person, (SELECT p.s_person FROM t_reviz_sperson p WHERE p.reviz = d.reviz ORDER BY p.link LIMIT 1) AS revizruc, " +
                "d.s_orgcorr, d.s_personcorr, " +
                "r.number AS reviz_number, (d.dtend < current_date AND d.dtutv IS NULL) AS overdue, " +
                "(SELECT coalesce(sum(m.summa), 0) FROM docmoney m WHERE m.documents = d.link) AS sumcolumn " +
                "FROM revizdoc d LEFT JOIN reviz r ON r.link = d.reviz " +
                "WHERE (d.dt IS NULL OR d.dt BETWEEN @dr1 AND @dr2) " +
                "AND (r.link IS NULL OR ((r.dtmoney1 IS NULL OR r.dtmoney1 <= @dm2) AND (r.dtmoney2 IS NULL OR r.dtmoney2 >= @dm1))) " +
                "AND (@reviz = 0 OR d.reviz = @reviz) AND (@docvid::integer[] IS NULL OR d.s_docvid = ANY(@docvid)) " +
                "AND (@stask::integer[] IS NULL OR EXISTS (SELECT 1 FROM taskdoc t WHERE t.s_docvid = d.s_docvid AND t.s_task = ANY(@stask))) " +
                "AND (NOT @overdue OR (d.dtend < current_date AND d.dtutv IS NULL)) ORDER BY d.dt, d.link",
                DataAccess.Param("dr1", DRBegin), DataAccess.Param("dr2", DREnd),
                DataAccess.Param("dm1", DBeginMoney), DataAccess.Param("dm2", DEndMoney),
                DataAccess.Param("reviz", Reviz), DataAccess.Param("docvid", RevizorStore.LinksArg(DocVid)),
                DataAccess.Param("stask", RevizorStore.LinksArg(STask)), DataAccess.Param("overdue", Overdue));
            // Columns without a caption are hidden by the list page.
            table.Columns["NUMBER"].Caption = "Номер";
            table.Columns["DT"].Caption = "Дата";
            table.Columns["DTEND"].Caption = "Дата окончания";
            table.Columns["DTUTV"].Caption = "Дата утверждения";
            table.Columns["CONTENT"].Caption = "Содержание";
            table.Columns["REVIZ_NUMBER"].Caption = "Ревизия";
            // The sum of the document (its DOCMONEY), in the column the task grid adds («Сумма»).
            table.Columns["SUMCOLUMN"].Caption = "Сумма";
            table.Columns["REVIZRUC"].ExtendedProperties["Dictionary"] = "DICTIONARY_SPERSON";
            table.Columns["S_ORGCORR"].ExtendedProperties["Dictionary"] = "DICTIONARY_SORG";
            table.Columns["S_PERSONCORR"].ExtendedProperties["Dictionary"] = "DICTIONARY_SPERSON";
            Data = RevizorStore.ToListData(table);
        }
    }

    /// <summary>
    /// Редактирование документа: вид, номер, даты, лица (REVIZDOCPERSON), устраненные нарушения
    /// (NARREMOVE), ответственные (RESPONS), свойства (DOCPROP)
    /// </summary>
    [Serializable]
    public partial class DocumentsUpdController : UpdController
    {
        public DocumentsUpdController()
            : base("DOCUMENTS")
        {
        }


        /// <summary>
        /// Ключ последнего открытого или сохраненного документа
        /// </summary>
        public int SavedLink { get; set; }

        /// <summary>
        /// Последний сохраненный документ
        /// </summary>
        public DataRow SavedRow { get; private set; }

        /// <summary>
        /// Тип (входящий, исходящий, ...) редактируемого документа
        /// </summary>
        public DocType Type
        {
            get { return Row == null || Row.IsNull("TYPE") ? DocType.Undefined : (DocType)Convert.ToInt32(Row["TYPE"]); }
        }

        /// <summary>
        /// Вид редактируемого документа (0 - не задан)
        /// </summary>
        public int DocVid
        {
            get { return Row == null || Row.IsNull("S_DOCVID") ? 0 : Convert.ToInt32(Row["S_DOCVID"]); }
        }

        public bool AddOrEdit(int link)
        {
            return AddOrEdit(link, 0);
        }

        public override bool Edit(int link)
        {
            if (!OpenEdit("REVIZDOC", link, 0, "DOCUMENTS", "REVIZDOCPERSON", "REVIZDOCORG", "NARREMOVE", "RESPONS", "DOCPROP"))
            {
                return false;
            }
            // The stored persons responsible show their fine limits too (not a change of the rows).
            foreach (DataRow row in DSEdit.Tables["RESPONS"].Rows)
            {
                FillMinMax(row);
            }
            DSEdit.Tables["RESPONS"].AcceptChanges();
            SavedLink = link;
            return true;
        }

        /// <summary>
        /// Новый внутренний документ ревизии linkSelf от сегодняшнего дня
        /// </summary>
        public override bool Add(int linkSelf)
        {
            if (!OpenEdit("REVIZDOC", 0, 0, "DOCUMENTS", "REVIZDOCPERSON", "REVIZDOCORG", "NARREMOVE", "RESPONS", "DOCPROP"))
            {
                return false;
            }
            if (linkSelf != 0)
            {
                Row["REVIZ"] = linkSelf;
            }
            Row["TYPE"] = (int)DocType.Internal;
            // A document made outside the task grid (InitDoc gives its own) belongs to the audit's preparation.
            Row["S_TASK"] = STASKUpdController.STaskPrepare;
            // As the table's default: the row is written again as it is after its insert (a file cleared).
            Row["TESTED"] = false;
            Row["DT"] = DateTime.Today;
            return true;
        }

        /// <summary>
        /// Документ только для чтения: у пользователя нет права изменять документы
        /// </summary>
        public bool IsReadOnly()
        {
            return (RevizorDataController.GetAccess(Code, true) & (ObjAccessMask.Update | ObjAccessMask.MayUpdate)) == 0;
        }

        public override bool Apply()
        {
            ErrorMessage = null;
            if (Row == null)
            {
                return true;
            }
            // The task grid reads every task document's end date (DTEND): one saved without it ends the day it is dated.
            if (Row.IsNull("DTEND") && !Row.IsNull("S_TASK"))
            {
                Row["DTEND"] = Row.IsNull("DT") ? DateTime.Today : Row["DT"];
            }
            RevizorStore.SaveAll(DSEdit);
            SavedLink = Convert.ToInt32(Row["LINK"]);
            SavedRow = Row;
            RefreshAuditCopy();
            // As UpdController.Apply refreshes its list: the list (the task grid's source too) reads the saved document.
            if (List != null) List.GetData();
            return true;
        }

        /// <summary>
        /// Удаляет документ
        /// </summary>
        public override bool Delete(int link)
        {
            ErrorMessage = null;
            RevizorStore.Delete("REVIZDOC", link);
            if (link == SavedLink)
            {
                // The deleted document is no longer edited (a Save after Delete keeps nothing).
                DSEdit = null;
                Row = null;
                SavedLink = 0;
                SavedRow = null;
            }
            return true;
        }
    }
}
