using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Allabex.Core.Data;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Редактирование ревизии в окне ревизии (Edit) и на общей вкладке (Common, RevizCommon):
    /// план новой ревизии, вкладки и таблицы по доступу, программа ревизии и ее период,
    /// условия справочников, ревизоры документа, периоды участия ревизоров.
    /// </summary>
    public partial class RevizUpdController
    {
        /// <summary>
        /// План, из которого создается ревизия (0 - нет): новая ревизия включается в него
        /// </summary>
        public int LinkPlanReviz { get; set; }

        /// <summary>
        /// Сохраняет ревизию и заканчивает ее редактирование: окно ревизии, открытое снова,
        /// читает свою ревизию заново
        /// </summary>
        public override bool Save()
        {
            if (!Apply())
            {
                return false;
            }
            Cancel();
            return true;
        }

        /// <summary>
        /// Затраты по нормам ведутся (таблица REVIZCOST показывается)
        /// </summary>
        public bool IsRNorm
        {
            get { return IsGridVisible("REVIZCOST"); }
        }

        /// <summary>
        /// Программа ревизии ведется: вкладка подготовки и таблица вопросов программы показываются
        /// </summary>
        public bool IsRProg
        {
            get { return IsTabVisible("PREPARE") && IsGridVisible(UpdControllerBase.T_REVIZ_SRPROG); }
        }

        /// <summary>
        /// Запись вида работ (для вида работ по умолчанию)
        /// </summary>
        public UpdController SWUC
        {
            get { return SWLC.UpdController; }
        }

        /// <summary>
        /// Вопросы программы заполняются вопросами темы ревизии (S_RTEMA); новые вопросы
        /// проверяются в сроки ревизии
        /// </summary>
        public void SetAutoProg()
        {
            var theme = Row.IsNull("S_RTEMA") ? 0 : Convert.ToInt32(Row["S_RTEMA"]);
            var questions = DataAccess.Fill("SELECT link FROM s_rprog WHERE s_rtema = @theme ORDER BY code, link", DataAccess.Param("theme", theme))
                .Rows.Cast<DataRow>().Select(r => (int)r[0]).ToList();
            DeleteAdd(ChildLinks(UpdControllerBase.T_REVIZ_SRPROG, "S_RPROG"), questions, UpdControllerBase.T_REVIZ_SRPROG, "S_RPROG");
            foreach (var row in Row.GetChildRows(UpdControllerBase.T_REVIZ_SRPROG).Where(r => r.IsNull("DT1") && r.IsNull("DT2")))
            {
                row["DT1"] = DT1;
                row["DT2"] = DT2;
            }
        }

        /// <summary>
        /// Сроки всех вопросов программы - сроки ревизии
        /// </summary>
        public void ChangeProgPeriod()
        {
            foreach (var row in Row.GetChildRows(UpdControllerBase.T_REVIZ_SRPROG))
            {
                row["DT1"] = DT1;
                row["DT2"] = DT2;
            }
        }

        /// <summary>
        /// Сроки вопроса программы question (null - всех вопросов) лежат в сроках ревизии; иначе
        /// ErrorMessage с перечнем вопросов, а при correct сроки вопросов вводятся в сроки ревизии
        /// </summary>
        public bool CheckProgPeriod(DataRow question, bool correct)
        {
            ErrorMessage = null;
            var rows = question != null ? new[] { question } : Row.GetChildRows(UpdControllerBase.T_REVIZ_SRPROG);
            var wrong = rows.Where(r => (!r.IsNull("DT1") && ((DateTime)r["DT1"] < DT1 || (DateTime)r["DT1"] > DT2)) ||
                                        (!r.IsNull("DT2") && ((DateTime)r["DT2"] > DT2 || (DateTime)r["DT2"] < DT1))).ToList();
            if (wrong.Count == 0)
            {
                return true;
            }
            ErrorMessage = "Сроки вопросов программы выходят за сроки ревизии: " + string.Join("; ",
                wrong.Select(r => ProgName(r)).ToArray());
            if (correct)
            {
                foreach (var row in wrong)
                {
                    row["DT1"] = row.IsNull("DT1") ? (object)DBNull.Value : Clamp((DateTime)row["DT1"]);
                    row["DT2"] = row.IsNull("DT2") ? (object)DBNull.Value : Clamp((DateTime)row["DT2"]);
                }
            }
            return false;
        }

        private DateTime Clamp(DateTime value)
        {
            return value < DT1 ? DT1 : value > DT2 ? DT2 : value;
        }

        private static string ProgName(DataRow question)
        {
            var name = DataAccess.ExecuteScalar("SELECT name FROM s_rprog WHERE link = @link", DataAccess.Param("link", question["S_RPROG"]));
            return name as string ?? question["S_RPROG"].ToString();
        }

        /// <summary>
        /// Условие справочника проверяемых организаций: организации региона пользователя, кроме
        /// его собственной
        /// </summary>
        public Dictionary<string, object> GetOrgWhereArgs()
        {
            return new Dictionary<string, object> { { "SRegion", User.Region }, { "NotInLinks", new List<int> { User.Org } } };
        }

        /// <summary>
        /// Условие справочника организаций совместной ревизии: ревизующие организации, кроме
        /// организации пользователя
        /// </summary>
        public Dictionary<string, object> CombineWhereArgs
        {
            get { return new Dictionary<string, object> { { "STypeOrg", (int)TypeOrg.Revizor }, { "NotInLinks", new List<int> { User.Org } } }; }
        }

        /// <summary>
        /// Условие справочника ревизоров: сотрудники организаций, проводящих ревизию (нет их -
        /// организации пользователя), на начало ревизии
        /// </summary>
        public Dictionary<string, object> GetPersonWhereArgs()
        {
            var orgs = ChildLinks("T_REVIZ_SORG", "S_ORGP");
            if (orgs.Count <= 1)
            {
                return SPERSONListController.GetOrgPersonWhereArgs(orgs.Count == 1 ? orgs[0] : User.Org, DT1);
            }
            return new Dictionary<string, object> { { "SOrg", orgs } };
        }

        /// <summary>
        /// Условие справочника видов работ: виды работ ревизоров ревизии (SPLC.Links) по их
        /// истории работы на начало ревизии; у ревизоров нет видов работ - любые
        /// </summary>
        public Dictionary<string, object> GetWorkWhereArgs()
        {
            var works = DataAccess.Fill(
                "SELECT DISTINCT w.s_work FROM t_personhist_swork w JOIN person_hist h ON h.link = w.s_personhist " +
                "WHERE h.s_person = ANY(@persons) AND h.dh1 <= @dt AND (h.dh2 IS NULL OR h.dh2 >= @dt) ORDER BY w.s_work",
                DataAccess.Param("persons", SPLC.Links.ToArray()), DataAccess.Param("dt", DT1))
                .Rows.Cast<DataRow>().Select(r => (int)r[0]).ToList();
            return works.Count == 0 ? new Dictionary<string, object>() : new Dictionary<string, object> { { "InLinks", works } };
        }

        /// <summary>
        /// Лица документов ревизии - ее ревизоры (после изменения состава ревизоров)
        /// </summary>
        public void FillRevizDocPerson()
        {
            var auditors = ChildLinks("T_REVIZ_SPERSON", "S_PERSON");
            foreach (var doc in Row.GetChildRows("REVIZDOC"))
            {
                FillDocLinks(doc, "REVIZDOCPERSON", "S_PERSON", auditors, true);
            }
        }

        /// <summary>
        /// Число дней периода участия (TEMP_DAYS) по его датам
        /// </summary>
        public void FillPersonPartDays(DataRow part)
        {
            part["TEMP_DAYS"] = part.IsNull("DT1") || part.IsNull("DT2") ? 0
                : (int)(((DateTime)part["DT2"]).Date - ((DateTime)part["DT1"]).Date).TotalDays + 1;
        }

        /// <summary>
        /// Периоды участия записываются такими, какие они сейчас: общая вкладка после правки
        /// даты периода в гриде принимает изменения PERSON_PART (AcceptChanges), поэтому
        /// отсутствующие в базе добавляются, остальные обновляются, а периоды базы, которых
        /// больше нет, удаляются
        /// </summary>
        private void PreparePersonParts()
        {
            var table = DSEdit.Tables["PERSON_PART"];
            var stored = Row.RowState == DataRowState.Added ? new DataTable()
                : RevizorStore.Select("PERSON_PART", "reviz = @link", DataAccess.Param("link", Row["LINK"]));
            var present = table.Rows.Cast<DataRow>()
                .Select(r => Convert.ToInt32(r["LINK", r.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current])).ToList();
            var storedLinks = stored.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["LINK"])).ToList();
            foreach (var part in table.Rows.Cast<DataRow>().Where(r => r.RowState == DataRowState.Unchanged))
            {
                if (storedLinks.Contains(Convert.ToInt32(part["LINK"])))
                {
                    part.SetModified();
                }
                else
                {
                    part.SetAdded();
                }
            }
            var auditors = DSEdit.Tables["T_REVIZ_SPERSON"];
            foreach (DataRow gone in stored.Rows)
            {
                // a period of a removed auditor goes with his row (ON DELETE CASCADE)
                if (!present.Contains(Convert.ToInt32(gone["LINK"])) && auditors.Rows.Find(gone["T_REVIZ_SPERSON"]) != null)
                {
                    table.ImportRow(gone);
                    table.Rows.Find(gone["LINK"]).Delete();
                }
            }
        }

        /// <summary>
        /// Период участия link можно удалить: у ревизора остается другой период
        /// </summary>
        public bool CanDeletePersonPart(int link)
        {
            var parts = Row.GetChildRows("PERSON_PART");
            var part = parts.FirstOrDefault(r => Convert.ToInt32(r["LINK"]) == link);
            return part != null && parts.Any(r => r != part && Convert.ToInt32(r["S_PERSON"]) == Convert.ToInt32(part["S_PERSON"]));
        }
    }
}
