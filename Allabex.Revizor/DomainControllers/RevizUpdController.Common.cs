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
                }
                m_srnlc.Links = ChildLinks("REVIZCOST", "S_RNORM");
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
            get { return ChildLinks("FACTNAR", "S_NAR"); }
        }

        /// <summary>
        /// Условие справочника ревизоров: сотрудники организации пользователя на сегодня
        /// </summary>
        public Dictionary<string, object> PersonWhereArgs
        {
            get { return SPERSONListController.GetOrgPersonWhereArgs(User.Org, DateTime.Today); }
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
            row["DT1"] = dt1;
            row["DT2"] = dt2;
            table.Rows.Add(row);
            return Row.GetChildRows("PERSON_PART").Where(r => Convert.ToInt32(r["S_PERSON"]) == person).ToArray();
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
