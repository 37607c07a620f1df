using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Allabex.Core.Data;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Форма документа: ревизия документа, номер, свойства вида документа, корреспондент,
    /// ответственные за нарушения и условия справочников формы.
    /// </summary>
    public partial class DocumentsUpdController
    {
        private RevizUpdController m_ruc;

        /// <summary>
        /// Ревизия документа (открывается при первом обращении)
        /// </summary>
        public RevizUpdController RUC
        {
            get
            {
                var reviz = Row == null || Row.IsNull("REVIZ") ? 0 : Convert.ToInt32(Row["REVIZ"]);
                // Reopened for another audit, or when the audit was read before this document was saved.
                var link = Row == null ? 0 : Convert.ToInt32(Row["LINK"]);
                if (reviz != 0 && (m_ruc == null || m_ruc.Row == null || Convert.ToInt32(m_ruc.Row["LINK"]) != reviz ||
                                   (link > 0 && m_ruc.GetRevizDocRow(link) == null)))
                {
                    m_ruc = new RevizUpdController();
                    m_ruc.AddOrEdit(reviz);
                }
                return m_ruc;
            }
            set { m_ruc = value; }
        }

        /// <summary>
        /// Документ плана ревизий
        /// </summary>
        public bool Plan
        {
            get { return Link("S_PLAN") != 0; }
        }

        /// <summary>
        /// Проверяемые организации ревизий плана документа
        /// </summary>
        public List<int> GetOrgs()
        {
            return DataAccess.Fill("SELECT DISTINCT o.s_orgc FROM t_reviz_sorg o JOIN reviz r ON r.link = o.reviz " +
                                   "WHERE r.s_plan = @plan AND o.s_orgc IS NOT NULL ORDER BY 1", DataAccess.Param("plan", Link("S_PLAN")))
                .Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])).ToList();
        }

        /// <summary>
        /// Организации документа (без ревизии)
        /// </summary>
        public List<int> SelectedOrgs
        {
            get { return Row == null ? new List<int>() : Row.GetChildRows("REVIZDOCORG").Select(r => Convert.ToInt32(r["S_ORG"])).ToList(); }
        }

        /// <summary>
        /// Сотрудник проверяемой организации документа (0 - нет)
        /// </summary>
        public int SelectedOrgPerson
        {
            get { return Link("S_PERSONORG"); }
        }

        /// <summary>
        /// Условие справочника организаций документа: проверяемые организации ревизии
        /// </summary>
        public Dictionary<string, object> OrgWhereArgs
        {
            get
            {
                var orgs = RUC == null ? new List<int>() : RUC.GetRevizOrgRows().Where(r => !r.IsNull("S_ORGC")).Select(r => Convert.ToInt32(r["S_ORGC"])).ToList();
                return new Dictionary<string, object> { { "InLinks", orgs } };
            }
        }

        /// <summary>
        /// Организация документа не выбирается: у ревизии одна проверяемая организация
        /// </summary>
        public bool OrgReadOnly
        {
            get { return RUC != null && RUC.GetRevizOrgRows().Count(r => !r.IsNull("S_ORGC")) <= 1; }
        }

        /// <summary>
        /// Документ с ответственными за нарушения (исходящий)
        /// </summary>
        public bool Respons
        {
            get { return Type == DocType.Outgoing; }
        }

        /// <summary>
        /// Корреспондент документа: организация, отдел, сотрудник (0 - не задан)
        /// </summary>
        public int OrgCorr
        {
            get { return Link("S_ORGCORR"); }
            set { SetLink("S_ORGCORR", value); }
        }

        public int OtdelCorr
        {
            get { return Link("S_OTDELCORR"); }
            set { SetLink("S_OTDELCORR", value); }
        }

        public int PersonCorr
        {
            get { return Link("S_PERSONCORR"); }
            set { SetLink("S_PERSONCORR", value); }
        }

        /// <summary>
        /// Условие справочника сотрудников корреспондента
        /// </summary>
        public Dictionary<string, object> CorrPersonWhereArgs
        {
            get { return SPERSONListController.GetOrgPersonWhereArgs(OrgCorr, DocDate); }
        }

        /// <summary>
        /// Условие справочника видов нарушений ответственных: нарушения ревизии
        /// </summary>
        public Dictionary<string, object> RespNarWhereArgs
        {
            get { return new Dictionary<string, object> { { "InLinks", RUC != null ? RUC.NarLinks : new List<int>() } }; }
        }

        /// <summary>
        /// Условие справочника ответственных: сотрудники проверяемых организаций ревизии
        /// </summary>
        public Dictionary<string, object> RespPersonWhereArgs
        {
            get
            {
                var org = RUC == null ? null : RUC.GetRevizOrgRows().FirstOrDefault(r => !r.IsNull("S_ORGC"));
                return SPERSONListController.GetOrgPersonWhereArgs(org == null ? 0 : Convert.ToInt32(org["S_ORGC"]), DocDate);
            }
        }

        /// <summary>
        /// Условие справочника сотрудников документа: сотрудники организации пользователя на дату
        /// документа (all - и бывшие)
        /// </summary>
        public Dictionary<string, object> GetPersonWhereArgs(bool all)
        {
            return all ? new Dictionary<string, object> { { "SOrg", User.Org } }
                       : SPERSONListController.GetOrgPersonWhereArgs(User.Org, DocDate);
        }

        /// <summary>
        /// Номер нового документа: следующий номер документов его вида за год
        /// </summary>
        public void SetAutoNumeric()
        {
            var count = DataAccess.ExecuteScalar(
                "SELECT count(*) FROM revizdoc WHERE s_docvid IS NOT DISTINCT FROM @docvid AND date_part('year', dt) = @year AND link <> @link",
                DataAccess.Param("docvid", Row.IsNull("S_DOCVID") ? null : Row["S_DOCVID"]), DataAccess.Param("year", (double)DocDate.Year),
                DataAccess.Param("link", Row["LINK"]));
            Row["NUMBER"] = (Convert.ToInt32(count) + 1).ToString();
        }

        /// <summary>
        /// Свойства вида документа docvid со значениями редактируемого документа (VAL)
        /// </summary>
        public DataTable GetDocPropTable(int docvid)
        {
            // The property editor of the grid (GridUtilits.SetDocPropEditor) reads LINK, ORD, TYPE
            // (a byte), READONLY and FORMULA besides the property's name and value.
            var query = RevizorStore.Query("DOCPROPTYPE",
                "SELECT t.link, t.ord, p.link AS s_prop, p.code, p.name, p.name AS s_prop_name, p.type, p.dict_code, " +
                "NULL::boolean AS readonly, NULL::text AS formula, t.val AS def_val, NULL::text AS val " +
                "FROM t_sdocvid_sprop t JOIN s_prop p ON p.link = t.s_prop WHERE t.s_docvid = @docvid ORDER BY t.ord, t.link",
                DataAccess.Param("docvid", docvid));
            var table = query.Clone();
            table.Columns["TYPE"].DataType = typeof(byte);
            table.Columns.Add("DOCUMENTS", typeof(int));   // the document, which the editor's cells name in their calls
            foreach (DataRow row in query.Rows)
            {
                table.ImportRow(row);
            }
            foreach (DataRow row in table.Rows)
            {
                var value = DSEdit == null ? null : DSEdit.Tables["DOCPROP"].Select().FirstOrDefault(r =>
                    r.RowState != DataRowState.Deleted && !r.IsNull("S_PROP") && Convert.ToInt32(r["S_PROP"]) == Convert.ToInt32(row["S_PROP"]));
                row["VAL"] = value != null ? value["VAL"] : row["DEF_VAL"];
                row["DOCUMENTS"] = Row == null ? DBNull.Value : Row["LINK"];
            }
            table.AcceptChanges();
            return table;
        }

        private DateTime DocDate
        {
            get { return Row == null || Row.IsNull("DT") ? DateTime.Today : (DateTime)Row["DT"]; }
        }

        private int Link(string column)
        {
            return Row == null || Row.IsNull(column) ? 0 : Convert.ToInt32(Row[column]);
        }
    }
}
