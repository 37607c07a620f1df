using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Allabex.Core.Data;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Редактирование ревизии: общие данные (REVIZ), проверяемые организации, ревизоры и периоды
    /// их участия, вопросы программы, затраты, нарушения и их устранение, ответы;
    /// выполненная работа - расчетные показатели (DSCalc), их пересчет и проверка.
    /// </summary>
    [Serializable]
    public partial class RevizUpdController : UpdController
    {
        /// <summary>
        /// Подчиненные таблицы ревизии (ключ REVIZ) в порядке сохранения
        /// </summary>
        private static readonly string[] s_children =
        {
            "T_REVIZ_SORG", "T_REVIZ_SPERSON", "PERSON_PART", "T_REVIZ_SRPROG", "PROGPERSON",
            "REVIZCOST", "REVIZDOC", "FACTNAR", "CERTIF", "T_REVIZ_ORGPROP", "T_REVIZ_PERSONPROP", "REVIZMONEY"
        };

        private static readonly string[] s_certifChildren = { "T_CERTIF_SPERSON", "T_CERTIF_SORG" };
        private static readonly string[] s_docChildren = { "REVIZDOCORG", "REVIZDOCPERSON" };

        /// <summary>
        /// Скрывать период проверяемых средств
        /// </summary>
        public static bool HideMoneyPeriod { get; set; }

        /// <summary>
        /// Чем раскрашиваются строки списка ревизий
        /// </summary>
        public static RevizorDataController.RowColor RowColorType { get; set; }

        static RevizUpdController()
        {
            RowColorType = RevizorDataController.RowColor.Status | RevizorDataController.RowColor.Closed | RevizorDataController.RowColor.OverdueTasks;
        }

        public RevizUpdController()
            : base("REVIZ")
        {
        }

        /// <summary>
        /// Редактируется новая ревизия
        /// </summary>
        public bool Added
        {
            get { return Row != null && Row.RowState == DataRowState.Added; }
        }

        /// <summary>
        /// Расчетные показатели выполненной работы (по организации FillDSCalcWEB)
        /// </summary>
        public DataSet DSCalc { get; private set; }

        /// <summary>
        /// Правила проверки расчетных показателей
        /// </summary>
        public RevizorDataController SCkLC { get; private set; }

        /// <summary>
        /// Вкладки финансирования ущерба / информации / проверенных документов: у сохраненной ревизии
        /// (их первые записи вводятся в самих вкладках)
        /// </summary>
        public bool IsFinanc
        {
            get { return Stored; }
        }

        public bool IsInfo
        {
            get { return Stored; }
        }

        public bool IsRDoc
        {
            get { return Stored; }
        }

        /// <summary>
        /// Открывает ревизию link (0 - новую) для редактирования
        /// </summary>
        public bool AddOrEdit(int link)
        {
            return AddOrEdit(link, 0, 0);
        }

        public override bool Add(int linkSelf)
        {
            return Open(0, 0);
        }

        public override bool Edit(int link)
        {
            return Open(link, 0);
        }

        /// <summary>
        /// Новая ревизия - копия ревизии same с ее организациями и ревизорами
        /// </summary>
        public override bool AddSame(int same)
        {
            return Open(0, same);
        }

        private bool Open(int link, int same)
        {
            ErrorMessage = null;
            int source = link != 0 ? link : same;
            var data = new DataSet("REVIZ");
            var main = RevizorStore.Select("REVIZ", "link = @link", DataAccess.Param("link", source));
            data.Tables.Add(main);
            foreach (var name in s_children)
            {
                var child = RevizorStore.Select(name, "reviz = @link", DataAccess.Param("link", source));
                data.Tables.Add(child);
                data.Relations.Add(name == "FACTNAR" ? "REVIZ_FACTNAR" : name, main.Columns["LINK"], child.Columns["REVIZ"]);
            }
            // The participation periods of an auditor follow his row of T_REVIZ_SPERSON; TEMP_DAYS: their days.
            data.Relations.Add("T_REVIZ_SPERSON_PERSON_PART", data.Tables["T_REVIZ_SPERSON"].Columns["LINK"],
                               data.Tables["PERSON_PART"].Columns["T_REVIZ_SPERSON"]);
            data.Tables["PERSON_PART"].Columns.Add("TEMP_DAYS", typeof(int));
            foreach (DataRow part in data.Tables["PERSON_PART"].Rows)
            {
                FillPersonPartDays(part);
            }
            data.Tables["PERSON_PART"].AcceptChanges();
            // The auditors of a programme question follow its row (a new question gets its key on saving).
            data.Relations.Add("T_REVIZ_SRPROG_PROGPERSON", data.Tables["T_REVIZ_SRPROG"].Columns["LINK"],
                               data.Tables["PROGPERSON"].Columns["T_REVIZ_SRPROG"]);
            var rem = RevizorStore.Query("FACTNARREM", "SELECT m.* FROM factnarrem m JOIN factnar f ON f.link = m.factnar WHERE f.reviz = @link ORDER BY m.link",
                DataAccess.Param("link", source));
            data.Tables.Add(rem);
            data.Relations.Add("FACTNARREM", data.Tables["FACTNAR"].Columns["LINK"], rem.Columns["FACTNAR"]);
            foreach (var name in s_docChildren)
            {
                // Organisations and persons of the audit's documents.
                var child = RevizorStore.Query(name, string.Format(
                    "SELECT t.* FROM {0} t JOIN revizdoc d ON d.link = t.documents WHERE d.reviz = @link ORDER BY t.link", name.ToLowerInvariant()),
                    DataAccess.Param("link", source));
                data.Tables.Add(child);
                data.Relations.Add(name, data.Tables["REVIZDOC"].Columns["LINK"], child.Columns["DOCUMENTS"]);
            }
            foreach (var name in s_certifChildren)
            {
                // Persons and organisations of the certificate rows.
                var child = RevizorStore.Query(name, string.Format(
                    "SELECT t.* FROM {0} t JOIN certif c ON c.link = t.certif WHERE c.reviz = @link ORDER BY t.link", name.ToLowerInvariant()),
                    DataAccess.Param("link", source));
                data.Tables.Add(child);
                data.Relations.Add(name, data.Tables["CERTIF"].Columns["LINK"], child.Columns["CERTIF"]);
            }
            foreach (DataRelation relation in data.Relations)
            {
                relation.ChildKeyConstraint.DeleteRule = Rule.Cascade;
                relation.ChildKeyConstraint.UpdateRule = Rule.Cascade;
                // Keys are not shown: the grids hide a column whose Visible is false (GridUtilits.SetColumnProperties).
                foreach (DataColumn key in relation.ChildColumns)
                {
                    key.ExtendedProperties["Visible"] = false;
                }
            }
            foreach (DataTable table in data.Tables)
            {
                if (table.Columns.Contains("LINK"))
                {
                    table.Columns["LINK"].ExtendedProperties["Visible"] = false;
                }
            }

            if (link == 0)
            {
                var copy = data.Clone();
                foreach (DataRelation relation in copy.Relations)
                {
                    relation.ChildKeyConstraint.DeleteRule = Rule.Cascade;
                    relation.ChildKeyConstraint.UpdateRule = Rule.Cascade;
                }
                var row = copy.Tables["REVIZ"].NewRow();
                row["STATUS"] = (int)RevizStatus.Process;
                row["REVIZ_OBJ_TYPE"] = 0;
                if (same != 0 && main.Rows.Count > 0)
                {
                    foreach (DataColumn column in main.Columns)
                    {
                        if (column.ColumnName != "LINK")
                        {
                            row[column.ColumnName] = main.Rows[0][column];
                        }
                    }
                }
                if (LinkPlanReviz != 0)
                {
                    row["S_PLAN"] = LinkPlanReviz;
                    LinkPlanReviz = 0;
                }
                copy.Tables["REVIZ"].Rows.Add(row);
                if (same != 0 && main.Rows.Count > 0)
                {
                    // A copy takes the organisations and auditors of its source.
                    foreach (var name in new[] { "T_REVIZ_SORG", "T_REVIZ_SPERSON" })
                    {
                        foreach (DataRow source_row in data.Tables[name].Rows)
                        {
                            var added = copy.Tables[name].NewRow();
                            foreach (DataColumn column in data.Tables[name].Columns)
                            {
                                if (column.ColumnName != "LINK" && column.ColumnName != "REVIZ")
                                {
                                    added[column.ColumnName] = source_row[column];
                                }
                            }
                            added["REVIZ"] = row["LINK"];
                            copy.Tables[name].Rows.Add(added);
                        }
                    }
                }
                data = copy;
            }
            else if (main.Rows.Count == 0)
            {
                ErrorMessage = "Ревизия не найдена.";
                return false;
            }
            // A violation's audited organisation (its row of T_REVIZ_SORG), as the violation editor reads it.
            var orgs = data.Tables["T_REVIZ_SORG"];
            var nars = data.Tables["FACTNAR"];
            nars.Columns["S_PERSONC"].ExtendedProperties["Dictionary"] = nars.Columns["S_PERSONP"].ExtendedProperties["Dictionary"] = "DICTIONARY_SPERSON";
            data.Relations.Add("FACTNAR", new[] { orgs.Columns["REVIZ"], orgs.Columns["S_ORGC"] }, new[] { nars.Columns["REVIZ"], nars.Columns["S_ORGC"] }, false);
            DSEdit = data;
            Row = data.Tables["REVIZ"].Rows[0];
            // The common tab (RevizCommon) reads the money period as dates: an audit made without one (the auto-plan's) takes its own period.
            if (Row.IsNull("DTMONEY1")) Row["DTMONEY1"] = DT1;
            if (Row.IsNull("DTMONEY2")) Row["DTMONEY2"] = DT2;
            m_splc = null;
            SCkLC = new RevizorDataController { Data = RevizorStore.ToListData(RevizorStore.Select("REVIZCHECK", null)) };
            DSCalc = null;
            FLC = new FinancListController();
            ILC = new InfoListController();
            DLC = new DocumentsListController();
            // The audit's documents are edited within the audit: their persons and organisations are the audit's rows.
            DLC.UpdController.RUC = this;
            RefreshFinancListController();
            RefreshInfoListController();
            DLC.Reviz = link != 0 ? link : -1;
            DLC.PrepareArgs(Misc.Constants.DateMin, Misc.Constants.DateMax, Misc.Constants.DateMin, Misc.Constants.DateMax, null, null, false);
            DLC.GetData();
            return true;
        }

        /// <summary>
        /// Финансирование ущерба ревизии
        /// </summary>
        public FinancListController FLC { get; private set; }

        /// <summary>
        /// Информация ревизии
        /// </summary>
        public InfoListController ILC { get; private set; }

        /// <summary>
        /// Документы ревизии
        /// </summary>
        public DocumentsListController DLC { get; private set; }

        /// <summary>
        /// Перечитывает финансирование ревизии
        /// </summary>
        public void RefreshFinancListController()
        {
            var link = Row == null || Row.RowState == DataRowState.Added ? 0 : Convert.ToInt32(Row["LINK"]);
            FLC.PrepareArgs(new List<int> { link }, Misc.Constants.DateMin, Misc.Constants.DateMax, false, Misc.FinancStatus.All);
            FLC.GetData();
        }

        /// <summary>
        /// Перечитывает информацию ревизии
        /// </summary>
        public void RefreshInfoListController()
        {
            ILC.Reviz = Row == null || Row.RowState == DataRowState.Added ? -1 : Convert.ToInt32(Row["LINK"]);
            ILC.GetData();
        }

        /// <summary>
        /// Организации ревизии: S_ORGC - проверяемая, S_ORGP - проводящая ревизию
        /// </summary>
        public DataRow[] GetRevizOrgRows()
        {
            return Row == null ? new DataRow[0] : Row.GetChildRows("T_REVIZ_SORG");
        }

        /// <summary>
        /// Строка устранения нарушения (null - нарушение не устранялось)
        /// </summary>
        public DataRow GetFactNarRemRow(DataRow factNarRow)
        {
            var rows = factNarRow.GetChildRows("FACTNARREM");
            return rows.Length > 0 ? rows[0] : null;
        }

        /// <summary>
        /// Заменяет в подчиненной таблице ревизии значения column: oldLinks, которых нет в newLinks,
        /// удаляются, новые добавляются
        /// </summary>
        public void DeleteAdd(List<int> oldLinks, List<int> newLinks, string tableName, string column)
        {
            DeleteAdd(oldLinks, newLinks, tableName, column, null);
        }

        /// <summary>
        /// То же; extra - вид работ новых строк (число) или список: по строке на каждую
        /// проверяемую организацию (таблица с S_ORGC) или на каждый вид работ (затраты, с S_ORG)
        /// </summary>
        public void DeleteAdd(List<int> oldLinks, List<int> newLinks, string tableName, string column, object extra)
        {
            var table = DSEdit.Tables[tableName];
            oldLinks = oldLinks ?? new List<int>();
            newLinks = newLinks ?? new List<int>();
            foreach (DataRow row in Row.GetChildRows(tableName))
            {
                if (!row.IsNull(column) && oldLinks.Contains(Convert.ToInt32(row[column])) && !newLinks.Contains(Convert.ToInt32(row[column])))
                {
                    row.Delete();
                }
            }
            var existing = Row.GetChildRows(tableName).Where(r => !r.IsNull(column)).Select(r => Convert.ToInt32(r[column])).ToList();
            // 0 is a dictionary control's empty choice: no row is added for it.
            foreach (var link in newLinks.Where(l => l != 0 && !existing.Contains(l)))
            {
                var row = table.NewRow();
                row["REVIZ"] = Row["LINK"];
                row[column] = link;
                if (table.Columns.Contains("S_ORG"))
                {
                    // The kind of work given, else the audit's (0 - none); a list below replaces it.
                    row["S_ORG"] = extra is int ? extra : SWork;
                }
                var list = extra as List<int>;
                var listColumn = table.Columns.Contains("S_ORGC") && column != "S_ORGC" ? "S_ORGC"
                               : table.Columns.Contains("S_ORG") && column != "S_ORG" ? "S_ORG" : null;
                if (list != null && list.Count > 0 && listColumn != null)
                {
                    for (int i = 1; i < list.Count; i++)
                    {
                        var copy = table.NewRow();
                        foreach (DataColumn dataColumn in table.Columns)
                        {
                            if (dataColumn.ColumnName != "LINK")
                            {
                                copy[dataColumn] = row[dataColumn];
                            }
                        }
                        copy[listColumn] = list[i];
                        table.Rows.Add(copy);
                    }
                    row[listColumn] = list[0];
                }
                table.Rows.Add(row);
            }
        }

        /// <summary>
        /// Сохраняет ревизию; ревизия без проверяемой организации не сохраняется (ErrorMessage)
        /// </summary>
        public override bool Apply()
        {
            ErrorMessage = null;
            if (!GetRevizOrgRows().Any(r => !r.IsNull("S_ORGC")))
            {
                ErrorMessage = "Не указана проверяемая организация.";
                return false;
            }
            if (!Row.IsNull("DT1") && !Row.IsNull("DT2") && (DateTime)Row["DT1"] > (DateTime)Row["DT2"])
            {
                ErrorMessage = "Дата начала ревизии позже даты окончания.";
                return false;
            }
            var order = new List<string> { "REVIZ" };
            order.AddRange(s_children);
            order.Add("FACTNARREM");
            order.AddRange(s_certifChildren);
            order.AddRange(s_docChildren);
            PreparePersonParts();
            RevizorStore.Save(DSEdit, order.ToArray());
            SaveDSCalc();
            // As on Open: the audit's documents (the task grid of Ответы) are read by the audit's key, which a new audit has only now.
            DLC.Reviz = Convert.ToInt32(Row["LINK"]);
            return true;
        }

        /// <summary>
        /// Заканчивает редактирование без сохранения
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            DSCalc = null;
        }

        /// <summary>
        /// Удаляет ревизию
        /// </summary>
        public override bool Delete(int link)
        {
            ErrorMessage = null;
            RevizorStore.Delete("REVIZ", link);
            if (Data != null)
            {
                var row = Data.DataSet.Tables[0].Rows.Find(link);
                if (row != null)
                {
                    Data.DataSet.Tables[0].Rows.Remove(row);
                }
            }
            return true;
        }

        /// <summary>
        /// Читает расчетные показатели ревизии по организации orgc (0 - по ревизии в целом)
        /// </summary>
        public void FillDSCalcWEB(int orgc)
        {
            var link = Row.RowState == DataRowState.Added ? 0 : Convert.ToInt32(Row["LINK"]);
            var table = RevizorStore.Query("REVIZCALC",
                "SELECT d.link, d.code, d.name, d.type, d.formula, c.val, @orgc AS s_orgc, COALESCE(d.formula, '') <> '' AS readonly FROM s_calc d " +
                "LEFT JOIN revizcalc c ON c.s_calc = d.link AND c.reviz = @reviz AND c.s_orgc = @orgc ORDER BY d.code, d.link",
                DataAccess.Param("reviz", link), DataAccess.Param("orgc", orgc));
            // TYPE is a CalcType (byte); VAL holds any type of value; READONLY: the value comes from
            // the formula (the value editors of Perfect and PerfectEdit are locked).
            var typed = table.Clone();
            typed.Columns["TYPE"].DataType = typeof(byte);
            typed.Columns["VAL"].DataType = typeof(object);
            foreach (DataRow row in table.Rows)
            {
                typed.ImportRow(row);
            }
            typed.AcceptChanges();
            DSCalc = new DataSet("DSCALC");
            DSCalc.Tables.Add(typed);
        }

        /// <summary>
        /// Пересчитывает показатели с формулой по значениям других показателей
        /// </summary>
        public void RecalcDSCalc()
        {
            if (DSCalc == null)
            {
                return;
            }
            var table = DSCalc.Tables[0];
            // Formulas may refer to other formulas: repeat as many times as there are rows.
            for (int pass = 0; pass < table.Rows.Count; pass++)
            {
                bool changed = false;
                foreach (DataRow row in table.Rows)
                {
                    if (row.IsNull("FORMULA") || row["FORMULA"].ToString().Trim().Length == 0)
                    {
                        continue;
                    }
                    var value = Evaluate(row["FORMULA"].ToString());
                    if (!Equals(row["VAL"], value))
                    {
                        row["VAL"] = value;
                        changed = true;
                    }
                }
                if (!changed)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Проверяет показатели по правилам SCkLC; возвращает названия нарушенных правил
        /// (и ErrorMessage с их перечнем)
        /// </summary>
        public List<string> CheckDSCalc()
        {
            var errors = new List<string>();
            if (DSCalc == null)
            {
                FillDSCalcWEB(0);
            }
            foreach (DataRow rule in SCkLC.Table.Rows)
            {
                if (!Convert.ToBoolean(Evaluate(rule["EXPR"].ToString())))
                {
                    errors.Add(rule["NAME"].ToString());
                }
            }
            ErrorMessage = errors.Count == 0 ? null
                : "Не выполнены условия проверки расчета: " + string.Join("; ", errors);
            return errors;
        }

        /// <summary>
        /// Значение выражения, где [CODE] - значение показателя (пустое - 0)
        /// </summary>
        private object Evaluate(string expression)
        {
            var table = DSCalc.Tables[0];
            var text = Regex.Replace(expression, @"\[([^\]]+)\]", m =>
            {
                var row = table.Select().FirstOrDefault(r => string.Equals(r["CODE"].ToString(), m.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
                if (row == null)
                {
                    throw new ArgumentException(string.Format("Неизвестный показатель {0} в выражении {1}", m.Groups[1].Value, expression));
                }
                decimal number;
                var value = row["VAL"];
                if (value == DBNull.Value || value == null || !decimal.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture),
                        NumberStyles.Any, CultureInfo.InvariantCulture, out number))
                {
                    number = value is bool && (bool)value ? 1 : 0;
                }
                return number.ToString(CultureInfo.InvariantCulture);
            });
            return new DataTable().Compute(text, null);
        }

        private void SaveDSCalc()
        {
            if (DSCalc == null)
            {
                return;
            }
            foreach (DataRow row in DSCalc.Tables[0].Rows)
            {
                DataAccess.ExecuteNonQuery(
                    "INSERT INTO revizcalc (reviz, s_orgc, s_calc, val) VALUES (@reviz, @orgc, @calc, @val) " +
                    "ON CONFLICT (reviz, s_orgc, s_calc) DO UPDATE SET val = EXCLUDED.val",
                    DataAccess.Param("reviz", Row["LINK"]), DataAccess.Param("orgc", row["S_ORGC"]),
                    DataAccess.Param("calc", row["LINK"]),
                    DataAccess.Param("val", row.IsNull("VAL") ? null : Convert.ToString(row["VAL"], CultureInfo.InvariantCulture)));
            }
            DSCalc.AcceptChanges();
        }

        private bool Stored
        {
            get { return Row != null && Row.RowState != DataRowState.Added; }
        }
    }
}
