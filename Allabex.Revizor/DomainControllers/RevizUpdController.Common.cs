using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Общая вкладка ревизии: даты, ревизоры и периоды их участия, затраты, объект ревизии;
    /// условия справочников акта; доступ к таблицам задач.
    /// </summary>
    public partial class RevizUpdController
    {
        private SPERSONListController m_splc;
        private ListController m_srnlc;
        private ListController m_swlc;

        /// <summary>
        /// Начало и окончание ревизии (нет даты - сегодня)
        /// </summary>
        public DateTime DT1
        {
            get { return Row == null || Row.IsNull("DT1") ? DateTime.Today : (DateTime)Row["DT1"]; }
        }

        public DateTime DT2
        {
            get { return Row == null || Row.IsNull("DT2") ? DateTime.Today : (DateTime)Row["DT2"]; }
        }

        /// <summary>
        /// Вид работ ревизии (0 - не задан)
        /// </summary>
        public int SWork
        {
            get { return Row == null || Row.IsNull("S_WORK") ? 0 : Convert.ToInt32(Row["S_WORK"]); }
        }

        /// <summary>
        /// Объект ревизии
        /// </summary>
        public RevizObjType RevizObjectType
        {
            get { return Row == null || Row.IsNull("REVIZ_OBJ_TYPE") ? RevizObjType.ROT_Company : (RevizObjType)Convert.ToInt32(Row["REVIZ_OBJ_TYPE"]); }
            set { Row["REVIZ_OBJ_TYPE"] = (int)value; }
        }

        /// <summary>
        /// Сотрудники; Links - ревизоры ревизии (RefreshPersonLinks)
        /// </summary>
        public SPERSONListController SPLC
        {
            get
            {
                if (m_splc == null)
                {
                    m_splc = new SPERSONListController();
                    m_splc.GetData();
                    RefreshPersonLinks();
                }
                return m_splc;
            }
        }

        /// <summary>
        /// Нормы затрат; Links - нормы затрат ревизии
        /// </summary>
        public ListController SRNLC
        {
            get
            {
                if (m_srnlc == null)
                {
                    m_srnlc = ListManager.Create("DICTIONARY_SRNORM");
                    RefreshNormLinks();
                }
                return m_srnlc;
            }
        }

        /// <summary>
        /// Виды работ
        /// </summary>
        public ListController SWLC
        {
            get { return m_swlc ?? (m_swlc = ListManager.Create("DICTIONARY_SWORK")); }
        }

        /// <summary>
        /// Доступ к таблицам задач подготовки, оформления и ответов
        /// </summary>
        public ObjAccessMask PrepareTaskGridAccess
        {
            get { return RevizorDataController.GetAccess("REVIZ_PREPARATION", true); }
        }

        public ObjAccessMask FormalizeTaskGridAccess
        {
            get { return RevizorDataController.GetAccess("REVIZ_FORMALIZE", true); }
        }

        public ObjAccessMask ResponsTaskGridAccess
        {
            get { return RevizorDataController.GetAccess("REVIZ_RESPONSE", true); }
        }

        /// <summary>
        /// Виды нарушений ревизии
        /// </summary>
        public List<int> NarLinks
        {
            get { return ChildLinks("REVIZ_FACTNAR", "S_NAR"); }
        }

        /// <summary>
        /// Условие справочника ревизоров: сотрудники организации пользователя на сегодня
        /// </summary>
        public Dictionary<string, object> PersonWhereArgs
        {
            get { return SPERSONListController.GetOrgPersonWhereArgs(User.Org, DateTime.Today); }
        }

        /// <summary>
        /// Назначает (check) или снимает ревизора person с вопроса программы (строка T_REVIZ_SRPROG question)
        /// </summary>
        public void CheckRevizorForProg(int person, int question, bool check)
        {
            var table = DSEdit.Tables["PROGPERSON"];
            var rows = table.Select(string.Format("T_REVIZ_SRPROG = {0} AND S_PERSON = {1}", question, person));
            if (check && rows.Length == 0)
            {
                var row = table.NewRow();
                row["REVIZ"] = Row["LINK"];
                row["T_REVIZ_SRPROG"] = question;
                row["S_PERSON"] = person;
                table.Rows.Add(row);
            }
            else if (!check)
            {
                foreach (var row in rows)
                {
                    row.Delete();
                }
            }
        }

        /// <summary>
        /// Нормы затрат ревизии - в SRNLC.Links
        /// </summary>
        public void RefreshNormLinks()
        {
            SRNLC.Links = ChildLinks("REVIZCOST", "S_RNORM");
        }

        /// <summary>
        /// Стоимость ревизии (COST) - сумма затрат по нормам links
        /// </summary>
        public void RecalcCost(List<int> links)
        {
            links = links ?? new List<int>();
            Row["COST"] = Row.GetChildRows("REVIZCOST")
                .Where(r => !r.IsNull("S_RNORM") && links.Contains(Convert.ToInt32(r["S_RNORM"])) && !r.IsNull("VAL"))
                .Sum(r => Convert.ToDecimal(r["VAL"]));
        }

        /// <summary>
        /// Ревизоры ревизии - в SPLC.Links
        /// </summary>
        public void RefreshPersonLinks()
        {
            SPLC.Links = ChildLinks("T_REVIZ_SPERSON", "S_PERSON");
        }

        /// <summary>
        /// Новый период участия ревизора (строка T_REVIZ_SPERSON) в ревизии; null, если период
        /// пуст, выходит за сроки ревизии или пересекается с другим его периодом
        /// </summary>
        public DataRow[] AddPersonPart(DataRow revizorRow, SPERSONListController persons, DateTime dt1, DateTime dt2, KSBoolean check)
        {
            if (revizorRow == null || dt1 > dt2)
            {
                return null;
            }
            var person = Convert.ToInt32(revizorRow["S_PERSON"]);
            if (check == KSBoolean.True)
            {
                if ((!Row.IsNull("DT1") && dt1 < DT1) || (!Row.IsNull("DT2") && dt2 > DT2))
                {
                    return null;
                }
                if (Row.GetChildRows("PERSON_PART").Any(r => Convert.ToInt32(r["S_PERSON"]) == person &&
                                                              (DateTime)r["DT1"] <= dt2 && (DateTime)r["DT2"] >= dt1))
                {
                    return null;
                }
            }
            var table = DSEdit.Tables["PERSON_PART"];
            var row = table.NewRow();
            row["REVIZ"] = Row["LINK"];
            row["S_PERSON"] = person;
            row["T_REVIZ_SPERSON"] = revizorRow["LINK"];
            row["DT1"] = dt1;
            row["DT2"] = dt2;
            FillPersonPartDays(row);
            table.Rows.Add(row);
            return Row.GetChildRows("PERSON_PART").Where(r => Convert.ToInt32(r["S_PERSON"]) == person).ToArray();
        }

        /// <summary>
        /// Заполняет новое нарушение ревизии: проверяемая организация (и лицо) строки организации
        /// ревизии, сумма из финансирования или информации (sumRev), если она есть
        /// </summary>
        public void AfterNewFactNarRow(DataRow factNarRow, DataRow revizOrgRow, DataRow revizMoneyRow, decimal sumRev, List<int> links)
        {
            factNarRow["REVIZ"] = Row["LINK"];
            if (revizOrgRow != null)
            {
                factNarRow["S_ORGC"] = revizOrgRow["S_ORGC"];
                factNarRow["S_PERSONC"] = revizOrgRow["S_PERSON"];
            }
            if (sumRev != 0)
            {
                factNarRow["SUMMA"] = sumRev;
            }
        }

        /// <summary>
        /// Строка документа link ревизии (REVIZDOC); null - нет
        /// </summary>
        public DataRow GetRevizDocRow(int link)
        {
            return Row == null ? null : Row.GetChildRows("REVIZDOC").FirstOrDefault(r => Convert.ToInt32(r["LINK"]) == link);
        }

        /// <summary>
        /// Задает организации (REVIZDOCORG), сотрудника проверяемой организации и лиц (REVIZDOCPERSON)
        /// документа link ревизии; orgs/persons - заменяют прежние, если replaceOrgs/replacePersons.
        /// Нового документа (его еще нет в ревизии) - в самом редактируемом документе (DLC).
        /// </summary>
        public void FillRevizDoc(int link, List<int> orgs, int orgPerson, List<int> persons, bool replaceOrgs, bool replacePersons)
        {
            var edited = DLC == null ? null : DLC.UpdController.Row;
            var doc = GetRevizDocRow(link) ?? (edited != null && Convert.ToInt32(edited["LINK"]) == link ? edited : null);
            if (doc == null)
            {
                return;
            }
            doc["S_PERSONORG"] = orgPerson != 0 ? (object)orgPerson : DBNull.Value;
            FillDocLinks(doc, "REVIZDOCORG", "S_ORG", orgs, replaceOrgs);
            FillDocLinks(doc, "REVIZDOCPERSON", "S_PERSON", persons, replacePersons);
        }

        private void FillDocLinks(DataRow doc, string table, string column, List<int> links, bool replace)
        {
            links = links ?? new List<int>();
            var rows = doc.GetChildRows(table);
            if (replace)
            {
                foreach (var row in rows.Where(r => !links.Contains(Convert.ToInt32(r[column]))))
                {
                    row.Delete();
                }
            }
            foreach (var link in links.Where(l => !rows.Any(r => r.RowState != DataRowState.Deleted && Convert.ToInt32(r[column]) == l)))
            {
                var row = doc.Table.DataSet.Tables[table].NewRow();
                row["DOCUMENTS"] = doc["LINK"];
                row[column] = link;
                doc.Table.DataSet.Tables[table].Rows.Add(row);
            }
        }

        /// <summary>
        /// Периоды участия ревизоров: rebuild - у всех ревизоров один период, сроки ревизии (после
        /// изменения сроков); иначе периоды снятых ревизоров удаляются, новые ревизоры получают
        /// период в сроки ревизии (после изменения состава; persons - справочник сотрудников)
        /// </summary>
        public void FillPersonsPart(bool rebuild, SPERSONListController persons)
        {
            var auditors = ChildLinks("T_REVIZ_SPERSON", "S_PERSON");
            foreach (var part in Row.GetChildRows("PERSON_PART"))
            {
                if (rebuild || !auditors.Contains(Convert.ToInt32(part["S_PERSON"])))
                {
                    part.Delete();
                }
            }
            var withPeriod = ChildLinks("PERSON_PART", "S_PERSON");
            foreach (var person in auditors.Where(p => !withPeriod.Contains(p)))
            {
                var row = DSEdit.Tables["PERSON_PART"].NewRow();
                row["REVIZ"] = Row["LINK"];
                row["S_PERSON"] = person;
                row["T_REVIZ_SPERSON"] = Row.GetChildRows("T_REVIZ_SPERSON").First(r => !r.IsNull("S_PERSON") && Convert.ToInt32(r["S_PERSON"]) == person)["LINK"];
                row["DT1"] = DT1;
                row["DT2"] = DT2;
                FillPersonPartDays(row);
                DSEdit.Tables["PERSON_PART"].Rows.Add(row);
            }
        }

        /// <summary>
        /// Строка проверяемой организации orgc ревизии; null - нет
        /// </summary>
        public DataRow GetRevizOrgRow(int orgc)
        {
            return GetRevizOrgRows().FirstOrDefault(r => !r.IsNull("S_ORGC") && Convert.ToInt32(r["S_ORGC"]) == orgc);
        }

        /// <summary>
        /// Условие справочника вопросов программы акта: вопросы программы ревизии
        /// </summary>
        public static Dictionary<string, object> GetCertifProgArgs(DataRow revizOrgRow)
        {
            return new Dictionary<string, object> { { "InLinks", RevizLinks(revizOrgRow, "T_REVIZ_SRPROG", "S_RPROG") } };
        }

        /// <summary>
        /// Условие справочника проверяющих лиц акта: ревизоры ревизии
        /// </summary>
        public static Dictionary<string, object> GetCertifPersonPArgs(DataRow revizOrgRow)
        {
            return new Dictionary<string, object> { { "InLinks", RevizLinks(revizOrgRow, "T_REVIZ_SPERSON", "S_PERSON") } };
        }

        /// <summary>
        /// Условие справочника лиц проверяемой организации
        /// </summary>
        public static Dictionary<string, object> GetCertifPersonCArgs(DataRow revizOrgRow)
        {
            return new Dictionary<string, object> { { "SOrg", revizOrgRow == null || revizOrgRow.IsNull("S_ORGC") ? 0 : Convert.ToInt32(revizOrgRow["S_ORGC"]) } };
        }

        private static List<int> RevizLinks(DataRow revizOrgRow, string table, string column)
        {
            var reviz = revizOrgRow == null ? null : revizOrgRow.GetParentRow("T_REVIZ_SORG");
            return reviz == null ? new List<int>() : reviz.GetChildRows(table).Where(r => !r.IsNull(column)).Select(r => Convert.ToInt32(r[column])).Distinct().ToList();
        }

        private List<int> ChildLinks(string table, string column)
        {
            return Row == null ? new List<int>()
                : Row.GetChildRows(table).Where(r => !r.IsNull(column)).Select(r => Convert.ToInt32(r[column])).Distinct().ToList();
        }
    }
}
