using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Allabex.Core.Data;
using Allabex.Revizor.Misc;
using Npgsql;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Список сотрудников: отбор по организации (SOrg), отделу (SOtdel) и дате работы (Date, по истории PERSON_HIST)
    /// </summary>
    public class SPERSONListController : DictionaryListController
    {
        public SPERSONListController()
            : base("DICTIONARY_SPERSON")
        {
        }

        /// <summary>
        /// Организация сотрудников (0 - любая)
        /// </summary>
        public int SOrg
        {
            get { return GetArg<int>("SOrg"); }
            set { WhereArgs["SOrg"] = value; }
        }

        /// <summary>
        /// Отделы сотрудников (0 и пустой список - любой)
        /// </summary>
        public List<int> SOtdel
        {
            get { return GetArg<List<int>>("SOtdel"); }
            set { WhereArgs["SOtdel"] = value == null ? null : value.Where(l => l != 0).ToList(); }
        }

        /// <summary>
        /// Условие: сотрудники, работающие в организации org на дату date
        /// </summary>
        public static Dictionary<string, object> GetOrgPersonWhereArgs(int org, DateTime date)
        {
            return new Dictionary<string, object> { { "SOrg", org }, { "Date", date.Date } };
        }

        /// <summary>
        /// Условие: руководители организаций (должность "Руководитель" - код 1 справочника должностей)
        /// </summary>
        public static Dictionary<string, object> RukWhereArgs
        {
            get { return new Dictionary<string, object> { { "SDolg", 1 } }; }
        }

        /// <summary>
        /// Описание сотрудника для сообщений: Ф.И.О. и табельный номер
        /// </summary>
        public string GetMainRowInfo(DataRow row)
        {
            if (row == null)
            {
                return string.Empty;
            }
            var code = row.IsNull("CODE") ? string.Empty : string.Format(" (таб. N {0})", row["CODE"]);
            return GetVisibleValue(row) + code;
        }

        protected override string BaseWhere()
        {
            object date;
            if (SOrg > 0 && WhereArgs.TryGetValue("Date", out date) && date is DateTime)
            {
                return "link IN (SELECT s_person FROM person_hist WHERE s_org = @org AND (dh1 IS NULL OR dh1 <= @date) AND (dh2 IS NULL OR dh2 >= @date))";
            }
            return null;
        }

        protected override NpgsqlParameter[] BaseWhereParameters()
        {
            object date;
            WhereArgs.TryGetValue("Date", out date);
            return new[] { DataAccess.Param("org", SOrg), DataAccess.Param("date", date as DateTime?) };
        }

        protected override string ArgsFilter(DataTable table)
        {
            // with a date the organisation is chosen through the work history, not the current organisation
            if (BaseWhere() == null)
            {
                return base.ArgsFilter(table);
            }
            var args = new Dictionary<string, object>(WhereArgs);
            args.Remove("SOrg");
            return BuildArgsFilter(table, args);
        }
    }

    /// <summary>
    /// Запись сотрудника: история работы (PERSON_HIST), отсутствия (PERSON_OUT)
    /// </summary>
    public partial class SPERSONUpdController : DictionaryUpdController
    {
        public SPERSONUpdController()
            : base("DICTIONARY_SPERSON")
        {
        }

        /// <summary>
        /// Запись организации, из которой открыт сотрудник: организация сотрудника задана ею
        /// </summary>
        public SORGUpdController SOUC { get; set; }

        /// <summary>
        /// Можно ли менять организацию сотрудника
        /// </summary>
        public bool EnabledOrgEdit
        {
            get { return SOUC == null; }
        }

        protected override void OnAdded()
        {
            base.OnAdded();
            // one period of work without bounds (as EditSPerson.CheckSave adds it): the editor writes the organisation into it
            var hist = DSEdit.Tables["PERSON_HIST"].Rows.Add();
            hist["S_PERSON"] = Row["LINK"];
            hist["DH1"] = Constants.DateMin;
            hist["DH2"] = Constants.DateMax;
            if (SOUC != null && SOUC.Row != null)
            {
                FindAndUpdateOrgOtdelRow(hist, Convert.ToInt32(SOUC.Row["LINK"]), 0);
            }
        }

        public override bool Edit(int link)
        {
            if (!base.Edit(link))
            {
                return false;
            }
            FillOrgOtdelRows();
            return true;
        }

        public override bool Apply()
        {
            // Ф.И.О. shown by the lists and pick dialogs: the parts entered, in the order Reviz and RevizList join them
            if (Row != null)
            {
                Row["NAME"] = DataUtils.GetVisibleValue(Row, new[] { "LASTNAME", "FIRSTNAME", "PATRONYMIC" });
                // the post and phone of the period in force today are the employee's, as its organisation and department are (FindAndUpdateOrgOtdelRow)
                foreach (var hist in Row.GetChildRows("PERSON_HIST").Where(h => (h.IsNull("DH1") || (DateTime)h["DH1"] <= DateTime.Today) && (h.IsNull("DH2") || (DateTime)h["DH2"] >= DateTime.Today)))
                {
                    Row["S_DOLG"] = hist["S_DOLG"];
                    Row["PHONE"] = hist["PHONE"];
                }
            }
            if (!base.Apply())
            {
                return false;
            }
            FillOrgOtdelRows();
            if (SOUC != null)
            {
                var link = Convert.ToInt32(Row["LINK"]);
                if (!SOUC.AddedPersons.Contains(link))
                {
                    SOUC.AddedPersons.Add(link);
                }
                SOUC.ResetPersons();
            }
            return true;
        }

        /// <summary>
        /// Ставит в строке истории работы организацию и отдел (и в ее строке TEMP_T_SOTDEL_SORG); строка истории,
        /// действующая сейчас, меняет их и у сотрудника
        /// </summary>
        public void FindAndUpdateOrgOtdelRow(DataRow histRow, int org, int otdel)
        {
            histRow["S_ORG"] = org;
            histRow["S_OTDEL"] = otdel > 0 ? (object)otdel : DBNull.Value;
            var orgRow = histRow.GetParentRow("TEMP_T_SOTDEL_SORG");
            if (orgRow == null)
            {
                orgRow = DSEdit.Tables["TEMP_T_SOTDEL_SORG"].NewRow();
                orgRow["LINK"] = histRow["LINK"];
                DSEdit.Tables["TEMP_T_SOTDEL_SORG"].Rows.Add(orgRow);
            }
            orgRow["S_ORG"] = histRow["S_ORG"];
            orgRow["S_OTDEL"] = histRow["S_OTDEL"];
            var today = DateTime.Today;
            if ((histRow.IsNull("DH1") || (DateTime)histRow["DH1"] <= today) && (histRow.IsNull("DH2") || (DateTime)histRow["DH2"] >= today))
            {
                Row["S_ORG"] = histRow["S_ORG"];
                Row["S_OTDEL"] = histRow["S_OTDEL"];
            }
        }

        /// <summary>
        /// Организация и отдел каждой строки истории работы - строка TEMP_T_SOTDEL_SORG с тем же кодом
        /// </summary>
        private void FillOrgOtdelRows()
        {
            var table = DSEdit.Tables["TEMP_T_SOTDEL_SORG"];
            table.Clear();
            foreach (DataRow hist in DSEdit.Tables["PERSON_HIST"].Rows)
            {
                if (hist.RowState != DataRowState.Deleted)
                {
                    table.Rows.Add(hist["LINK"], hist["S_ORG"], hist["S_OTDEL"]);
                }
            }
            table.AcceptChanges();
        }
    }

    /// <summary>
    /// Список отделов: отделы организации SOrg (T_SOTDEL_SORG)
    /// </summary>
    public class SOTDELListController : DictionaryListController
    {
        public SOTDELListController()
            : base("DICTIONARY_SOTDEL")
        {
        }

        /// <summary>
        /// Организация отделов (0 - любая)
        /// </summary>
        public int SOrg
        {
            get { return GetArg<int>("SOrg"); }
            set { WhereArgs["SOrg"] = value; }
        }

        protected override string BaseWhere()
        {
            return SOrg > 0 ? "link IN (SELECT s_otdel FROM t_sotdel_sorg WHERE s_org = @org)" : null;
        }

        protected override NpgsqlParameter[] BaseWhereParameters()
        {
            return new[] { DataAccess.Param("org", SOrg) };
        }
    }

    /// <summary>
    /// Список должностей: должности организации SOrg (T_SORG_SDOLG)
    /// </summary>
    public class SDOLGListController : DictionaryListController
    {
        public SDOLGListController()
            : base("DICTIONARY_SDOLG")
        {
        }

        /// <summary>
        /// Организация (0 - любая)
        /// </summary>
        public int SOrg
        {
            get { return GetArg<int>("SOrg"); }
            set { WhereArgs["SOrg"] = value; }
        }

        protected override string BaseWhere()
        {
            return SOrg > 0 ? "link IN (SELECT s_dolg FROM t_sorg_sdolg WHERE s_org = @org)" : null;
        }

        protected override NpgsqlParameter[] BaseWhereParameters()
        {
            return new[] { DataAccess.Param("org", SOrg) };
        }
    }
}
