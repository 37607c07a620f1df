/*
 * Generic list controller over the table that a controller schema describes. CreateDataSet caches
 * each schema once, gives LINK negative auto-numbers and a primary key, and hands out clones.
 * GetData loads rows through DictionaryStore with an optional SQL BaseWhere. It then keeps those
 * passing an in-memory DataTable.Select expression built from WhereArgs, FilterParameters and
 * Where. The Find methods, captions and the filter form reuse the same schema and expression
 * builders, and the filter parameters persist in the user's profile through FilterSerializer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Personalization;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Schems;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Контроллер списка: записи таблицы, описанной схемой (XSD) с кодом контроллера, отобранные по
    /// условиям (WhereArgs), параметрам фильтра (FilterParameters) и условию Where.
    /// </summary>
    public class ListController : RevizorDataController
    {
        /// <summary>
        /// Cache of prepared schemas keyed by controller code, shared by all instances and threads.
        /// Access goes through a lock in CreateDataSet, and callers only ever get clones.
        /// </summary>
        private static readonly Dictionary<string, DataSet> m_schemas = new Dictionary<string, DataSet>();

        private Dictionary<string, object> m_whereArgs = new Dictionary<string, object>();
        private List<int> m_links = new List<int>();
        private UpdController m_updController;
        /// <summary>
        /// Nullable so that null means not yet resolved; the Access getter fills it on first read.
        /// </summary>
        private ObjAccessMask? m_access;

        public ListController(string code)
        {
            Code = code;
            Action = SelectListAction.Select;
        }

        #region Свойства

        /// <summary>
        /// Код контроллера (код схемы данных)
        /// </summary>
        public string Code { get; private set; }

        /// <summary>
        /// Режим, в котором открыт список
        /// </summary>
        public SelectListAction Action { get; set; }

        /// <summary>
        /// Условия отбора: имя свойства (SOrg, SRegion, InLinks, NotInLinks, LinkSelf, ...) - значение
        /// </summary>
        public Dictionary<string, object> WhereArgs
        {
            get { return m_whereArgs; }
            // Null is replaced with an empty dictionary, so the filter builders can enumerate it
            // without null checks.
            set { m_whereArgs = value ?? new Dictionary<string, object>(); }
        }

        /// <summary>
        /// Выбранные записи
        /// </summary>
        public List<int> Links
        {
            get { return m_links; }
            set { m_links = value ?? new List<int>(); }
        }

        /// <summary>
        /// Только записи с этими кодами
        /// </summary>
        public List<int> InLinks
        {
            // Returns null when the key is absent or holds something other than a List<int>.
            get { return GetArg<List<int>>("InLinks"); }
            set { WhereArgs["InLinks"] = value; }
        }

        /// <summary>
        /// Без записей с этими кодами
        /// </summary>
        public List<int> NotInLinks
        {
            get { return GetArg<List<int>>("NotInLinks"); }
            set { WhereArgs["NotInLinks"] = value; }
        }

        /// <summary>
        /// Дополнительное условие отбора (выражение DataTable.Select)
        /// </summary>
        public string Where { get; set; }

        /// <summary>
        /// Параметры фильтра списка
        /// </summary>
        public Parameters FilterParameters { get; set; }

        /// <summary>
        /// Границы кодов служебных записей, которые нельзя удалять (свойство RestrictedLinks схемы "нижняя;верхняя"); 0;0 - нет
        /// </summary>
        public int[] RestrictedLinks
        {
            get
            {
                // Each read clones the schema and parses the property again. For example, 1;100
                // gives [1, 100], no property gives [0, 0], and a malformed value throws.
                var table = CreateDataSet(Code).Tables[0];
                var result = new int[2];
                if (table.ExtendedProperties.Contains("RestrictedLinks"))
                {
                    var parts = table.ExtendedProperties["RestrictedLinks"].ToString().Split(';');
                    result[0] = int.Parse(parts[0], CultureInfo.InvariantCulture);
                    result[1] = int.Parse(parts[1], CultureInfo.InvariantCulture);
                }
                return result;
            }
        }

        /// <summary>
        /// Панель инструментов списка; у справочников своей нет
        /// </summary>
        public ListToolbar ToolbarController { get; protected set; }

        /// <summary>
        /// Доступ к списку, заданный вызывающей формой (по умолчанию - доступ пользователя к объекту
        /// с кодом списка; объекта нет - полный)
        /// </summary>
        public ObjAccessMask Access
        {
            // Resolves the access once and caches it; an explicit assignment overrides it.
            get { return m_access ?? (m_access = GetAccess(Code, true)).Value; }
            set { m_access = value; }
        }

        /// <summary>
        /// Список доступен для выбора в элементах форм
        /// </summary>
        public bool HasControlAccess
        {
            get { return true; }
        }

        /// <summary>
        /// Контроллер записи списка
        /// </summary>
        public UpdController UpdController
        {
            get
            {
                // Created on first use, with the back-reference List set so the record controller
                // can read its list's filter, as FinancUpdController.Add does.
                if (m_updController == null)
                {
                    m_updController = CreateUpdController();
                    m_updController.List = this;
                }
                return m_updController;
            }
        }

        /// <summary>
        /// Элементы формы фильтра: по одному на поле с признаком Filter схемы
        /// </summary>
        public FormParameters FilterFormParameters
        {
            get
            {
                var parameters = new FormParameters();
                // One form parameter per schema column flagged Filter, in column order.
                foreach (DataColumn column in CreateDataSet(Code).Tables[0].Columns)
                {
                    if (!IsTrue(column, "Filter"))
                    {
                        continue;
                    }
                    string controlType;
                    Conditions[] conditions;
                    // A dictionary code takes precedence over the column's data type.
                    if (DataUtils.GetDictCode(column) != null)
                    {
                        controlType = "Dictionary";
                        conditions = null;
                    }
                    else if (column.DataType == typeof(DateTime))
                    {
                        controlType = "DatePeriod";
                        conditions = null;
                    }
                    else if (column.DataType == typeof(bool))
                    {
                        controlType = "CheckBox";
                        conditions = null;
                    }
                    else if (column.DataType == typeof(string))
                    {
                        controlType = "EditBox";
                        // Text fields offer five conditions and numeric fields an empty array,
                        // while dictionary, date and flag fields get null.
                        conditions = new[] { Conditions.Contains, Conditions.Equals, Conditions.StartsWith, Conditions.EndsWith, Conditions.DoesNotContain };
                    }
                    else
                    {
                        controlType = "NumericBox";
                        conditions = new Conditions[0];
                    }
                    // Parameter names take an @ prefix before the column name.
                    var parameter = parameters.Add("@" + column.ColumnName, controlType, conditions, true, KSBoolean.On, KSBoolean.On);
                    parameter.Caption = column.Caption;
                    parameter.Field = column.ColumnName;
                    if (controlType == "Dictionary")
                    {
                        parameter.PropertyValues.Add("Code", DataUtils.GetDictCode(column));
                        parameter.PropertyValues.Add("Action", SelectListAction.Multiselect);
                    }
                }
                return parameters;
            }
        }

        #endregion

        #region Данные

        /// <summary>
        /// Загружает записи списка
        /// </summary>
        public override void GetData()
        {
            // Rows load into a clone of the main table, which has the same columns and key. Only
            // rows passing the filter are imported into the table that becomes Data.
            var ds = CreateDataSet(Code);
            var main = ds.Tables[0];
            var all = main.Clone();
            // BaseWhere limits rows in SQL, and everything else is applied afterwards in memory.
            DictionaryStore.Load(all, BaseWhere(), BaseWhereParameters());
            var filter = BuildFilter(all);
            // An empty filter selects every loaded row.
            foreach (var row in all.Select(filter))
            {
                main.ImportRow(row);
            }
            ds.AcceptChanges();
            Data = new ListData(ds);
        }

        /// <summary>
        /// Перечитывает записи списка
        /// </summary>
        public void Get()
        {
            GetData();
        }

        /// <summary>
        /// Условие SQL, ограничивающее записи списка до отбора (у наследников); null - все записи
        /// </summary>
        protected virtual string BaseWhere()
        {
            return null;
        }

        protected virtual Npgsql.NpgsqlParameter[] BaseWhereParameters()
        {
            return new Npgsql.NpgsqlParameter[0];
        }

        /// <summary>
        /// Запись списка по коду (из загруженных данных, иначе из базы); null - нет
        /// </summary>
        public DataRow Find(int link)
        {
            // Rows already loaded are used first; otherwise one database query is made for this
            // code.
            if (Data != null)
            {
                var row = Data.DataSet.Tables[0].Rows.Find(link);
                if (row != null)
                {
                    return row;
                }
            }
            var rows = FindRows(new List<int> { link });
            return rows.Length > 0 ? rows[0] : null;
        }

        /// <summary>
        /// Коды записей таблицы, удовлетворяющих условиям whereArgs и выражению where; all - без условий самого списка
        /// </summary>
        public List<int> Find(Dictionary<string, object> whereArgs, string where, bool all)
        {
            var table = CreateDataSet(Code).Tables[0];
            // With all set, the list's own BaseWhere is skipped and the table is read whole.
            DictionaryStore.Load(table, all ? null : BaseWhere(), all ? new Npgsql.NpgsqlParameter[0] : BaseWhereParameters());
            // The given whereArgs are used in place of the list's WhereArgs; FilterParameters and
            // the Where property are not applied here.
            var filter = Combine(BuildArgsFilter(table, whereArgs ?? new Dictionary<string, object>()), where);
            return DataUtils.GetLinks(table.Select(filter));
        }

        /// <summary>
        /// Записи таблицы с заданными кодами (в порядке кодов)
        /// </summary>
        public DataRow[] FindRows(List<int> links)
        {
            if (links == null || links.Count == 0)
            {
                return new DataRow[0];
            }
            var table = CreateDataSet(Code).Tables[0];
            // The result follows the order of links and drops codes not found. For example, [5, 2,
            // 9] with 9 missing gives the rows for 5 and 2.
            DictionaryStore.Load(table, "link = ANY(@links)", DictionaryStore.Parameter("links", links.ToArray()));
            return links.Select(l => table.Rows.Find(l)).Where(r => r != null).ToArray();
        }

        /// <summary>
        /// Записи, код (CODE) которых начинается с key; fully - есть запись с кодом, равным key
        /// </summary>
        public List<DataRow> FindCodeRows(string key, Dictionary<string, object> whereArgs, out bool fully)
        {
            fully = false;
            var table = LoadFiltered(whereArgs);
            if (!table.Columns.Contains("CODE"))
            {
                return new List<DataRow>();
            }
            key = (key ?? string.Empty).Trim();
            // An exact code match wins; otherwise every code starting with key is returned. Codes
            // 01 and 012 with key 01 return only 01 with fully set to true.
            var exact = table.Select(string.Format("CODE = {0}", Literal(key))).ToList();
            if (exact.Count > 0)
            {
                fully = true;
                return exact;
            }
            return table.Select(string.Format("CODE LIKE {0}", Literal(EscapeLike(key) + "*"))).ToList();
        }

        /// <summary>
        /// Записи, видимые поля которых содержат key
        /// </summary>
        public List<DataRow> FindRowsByContext(string key, Dictionary<string, object> whereArgs)
        {
            var table = LoadFiltered(whereArgs);
            key = (key ?? string.Empty).Trim();
            // Only visible fields of string type are searched.
            var fields = DataUtils.GetVisibleFieldsArray(DataUtils.GetVisibleFields(table)).Where(f => table.Columns[f].DataType == typeof(string));
            var filter = string.Join(" OR ", fields.Select(f => string.Format("[{0}] LIKE {1}", f, Literal("*" + EscapeLike(key) + "*"))).ToArray());
            // With no such field there is nothing to match, so an empty list is returned.
            return string.IsNullOrEmpty(filter) ? new List<DataRow>() : table.Select(filter).ToList();
        }

        private DataTable LoadFiltered(Dictionary<string, object> whereArgs)
        {
            var table = CreateDataSet(Code).Tables[0];
            DictionaryStore.Load(table, BaseWhere(), BaseWhereParameters());
            // Null whereArgs means the list's own WhereArgs through the overridable ArgsFilter; an
            // explicit dictionary goes straight to BuildArgsFilter.
            var filter = whereArgs == null ? ArgsFilter(table) : BuildArgsFilter(table, whereArgs);
            if (!string.IsNullOrEmpty(filter))
            {
                // Rows failing the filter are removed in place, so the returned table holds only
                // matching rows.
                foreach (var row in table.Select("NOT (" + filter + ")"))
                {
                    table.Rows.Remove(row);
                }
            }
            return table;
        }

        #endregion

        #region Подписи

        /// <summary>
        /// Код и наименование выбранных записей: [0] - коды, [1] - видимые значения (через "; ");
        /// multiVisibleFields - все видимые поля, иначе наименование
        /// </summary>
        public string[] GetCodeNameText(List<int> links, string separator = null, bool multiVisibleFields = false)
        {
            // Rows without a CODE add no code, so the codes string can hold fewer items than the
            // names string.
            separator = separator ?? "; ";
            var rows = FindRows(links);
            var codes = new List<string>();
            var names = new List<string>();
            foreach (var row in rows)
            {
                if (row.Table.Columns.Contains("CODE") && !row.IsNull("CODE"))
                {
                    codes.Add(row["CODE"].ToString().Trim());
                }
                names.Add(multiVisibleFields ? GetVisibleValue(row) : GetShortVisibleValue(row));
            }
            return new[] { string.Join(separator, codes.ToArray()), string.Join(separator, names.ToArray()) };
        }

        /// <summary>
        /// Видимое значение записи (видимые поля схемы)
        /// </summary>
        public string GetVisibleValue(DataRow row)
        {
            if (row == null)
            {
                return string.Empty;
            }
            return DataUtils.GetVisibleValue(row, DataUtils.GetVisibleFieldsArray(DataUtils.GetVisibleFields(row.Table)));
        }

        /// <summary>
        /// Краткое видимое значение записи (наименование)
        /// </summary>
        public string GetShortVisibleValue(DataRow row)
        {
            if (row == null)
            {
                return string.Empty;
            }
            // NAME is preferred when filled; otherwise the full visible value is used.
            return row.Table.Columns.Contains("NAME") && !row.IsNull("NAME") ? row["NAME"].ToString().Trim() : GetVisibleValue(row);
        }

        /// <summary>
        /// Заголовок формы списка
        /// </summary>
        public string GetFormText(string action)
        {
            var caption = GetMainTableCaption();
            return string.IsNullOrEmpty(action) ? caption : string.Format("{0} - {1}", caption, action);
        }

        /// <summary>
        /// Заголовок основной таблицы
        /// </summary>
        public string GetMainTableCaption()
        {
            return DataUtils.GetTableCaption(CreateDataSet(Code).Tables[0]);
        }

        /// <summary>
        /// Заголовок видимого значения записи
        /// </summary>
        public string GetVisibleCaption()
        {
            var table = CreateDataSet(Code).Tables[0];
            var field = DataUtils.GetVisibleFieldsArray(DataUtils.GetVisibleFields(table)).FirstOrDefault();
            // Falls back to a fixed caption when the schema declares no visible field.
            return field != null && table.Columns.Contains(field) ? table.Columns[field].Caption : "Наименование";
        }

        #endregion

        #region Условия отбора

        /// <summary>
        /// Добавляет условия отбора (значения свойств списка по их именам)
        /// </summary>
        public void SetPropertyFromWhereArgs(Dictionary<string, object> whereArgs)
        {
            if (whereArgs == null)
            {
                return;
            }
            foreach (var pair in whereArgs)
            {
                // Incoming keys overwrite existing ones, and other keys stay.
                WhereArgs[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// Условие: подчиненные записи записи linkSelf
        /// </summary>
        public static Dictionary<string, object> GetLinkSelfWhereArgs(int linkSelf)
        {
            return new Dictionary<string, object> { { "LinkSelf", linkSelf } };
        }

        /// <summary>
        /// Условие: записи, принадлежащие записи linkMaster основного справочника
        /// </summary>
        public static Dictionary<string, object> GetLinkMasterWhereArgs(int linkMaster)
        {
            return new Dictionary<string, object> { { "LinkMaster", linkMaster } };
        }

        protected T GetArg<T>(string name)
        {
            object value;
            // A missing key or a value of another type yields default(T).
            return WhereArgs.TryGetValue(name, out value) && value is T ? (T)value : default(T);
        }

        /// <summary>
        /// Выражение отбора записей списка: условия WhereArgs, параметры фильтра и Where
        /// </summary>
        protected string BuildFilter(DataTable table)
        {
            // The three parts are joined with AND, and an empty part is dropped by Combine.
            return Combine(Combine(ArgsFilter(table), BuildParametersFilter(table, FilterParameters)), Where);
        }

        /// <summary>
        /// Выражение по условиям WhereArgs (наследники исключают условия, учтенные в BaseWhere)
        /// </summary>
        protected virtual string ArgsFilter(DataTable table)
        {
            return BuildArgsFilter(table, WhereArgs);
        }

        /// <summary>
        /// Выражение по условиям: имя - поле (SOrg - S_ORG, FormName - FORMNAME), InLinks/NotInLinks - коды,
        /// LinkMaster - поле MasterField схемы, Date - период DH1-DH2, CodeValue/Context - поиск по коду и видимым полям.
        /// null, пустые значения и 0 не ограничивают; пустой список InLinks - ни одной записи.
        /// </summary>
        internal static string BuildArgsFilter(DataTable table, Dictionary<string, object> args)
        {
            var parts = new List<string>();
            foreach (var pair in args)
            {
                var value = pair.Value;
                // && binds tighter than ||, so this skips null, empty values other than for
                // InLinks, an int 0, and every bool. An empty InLinks list therefore still yields
                // 1 = 0 and no rows, while a null one is skipped.
                if (value == null || DataUtils.IsEmptyValue(value) && pair.Key != "InLinks" || value is int && (int)value == 0 || value is bool)
                {
                    continue;
                }
                switch (pair.Key)
                {
                    case "InLinks":
                        // A value that is not a sequence of ints becomes null via as, so InList
                        // yields 1 = 0. For NotInLinks that same case selects every row.
                        parts.Add(InList("LINK", value as IEnumerable<int>));
                        continue;
                    case "NotInLinks":
                        parts.Add("NOT (" + InList("LINK", value as IEnumerable<int>) + ")");
                        continue;
                    case "CodeValue":
                        if (table.Columns.Contains("CODE"))
                        {
                            parts.Add(string.Format("CODE LIKE {0}", Literal(EscapeLike(value.ToString().Trim()) + "*")));
                        }
                        continue;
                    case "Context":
                        var fields = DataUtils.GetVisibleFieldsArray(DataUtils.GetVisibleFields(table)).Where(f => table.Columns[f].DataType == typeof(string)).ToArray();
                        if (fields.Length > 0)
                        {
                            parts.Add("(" + string.Join(" OR ", fields.Select(f => string.Format("[{0}] LIKE {1}", f, Literal("*" + EscapeLike(value.ToString().Trim()) + "*"))).ToArray()) + ")");
                        }
                        continue;
                    case "Date":
                        if (value is DateTime && table.Columns.Contains("DH1") && table.Columns.Contains("DH2"))
                        {
                            // Keeps records valid on the date, where a null DH1 or DH2 leaves that
                            // end open.
                            parts.Add(string.Format("(DH1 IS NULL OR DH1 <= {0}) AND (DH2 IS NULL OR DH2 >= {0})", Literal(value)));
                        }
                        continue;
                    case "LinkMaster":
                        if (table.ExtendedProperties.Contains("MasterField"))
                        {
                            // The field name comes from the table's MasterField property; without
                            // it, the condition is ignored.
                            parts.Add(string.Format("[{0}] = {1}", table.ExtendedProperties["MasterField"], Literal(value)));
                        }
                        continue;
                }
                // Other keys are mapped to a column by FindColumn, and names with no matching
                // column are ignored.
                var column = FindColumn(table, pair.Key);
                if (column == null)
                {
                    continue;
                }
                var list = value as IEnumerable<int>;
                // A sequence of ints becomes an IN list, and any other value becomes an equality
                // test.
                parts.Add(list != null ? InList(column, list) : string.Format("[{0}] = {1}", column, Literal(value)));
            }
            return string.Join(" AND ", parts.Select(p => "(" + p + ")").ToArray());
        }

        /// <summary>
        /// Выражение по параметрам фильтра (поле Field, условие Condition, значение Value)
        /// </summary>
        internal static string BuildParametersFilter(DataTable table, Parameters parameters)
        {
            if (parameters == null)
            {
                return string.Empty;
            }
            var parts = new List<string>();
            foreach (var parameter in parameters)
            {
                var value = parameter.Value;
                // Parameters with an empty value, no Field, or a Field missing from the table add
                // nothing.
                if (DataUtils.IsEmptyValue(value) || string.IsNullOrEmpty(parameter.Field) || !table.Columns.Contains(parameter.Field))
                {
                    continue;
                }
                // The column name as declared in the schema is used, in brackets.
                var field = "[" + table.Columns[parameter.Field].ColumnName + "]";
                var list = value as IEnumerable<int>;
                var period = value as DateTime[];
                string part;
                if (list != null)
                {
                    part = InList(table.Columns[parameter.Field].ColumnName, list);
                }
                else if (period != null && period.Length == 2)
                {
                    // A two-element date array gives an inclusive range from the first date to the
                    // second.
                    part = string.Format("{0} >= {1} AND {0} <= {2}", field, Literal(period[0]), Literal(period[1]));
                }
                else
                {
                    // The value is first converted to the column type, so a text entry compares as
                    // a number or date where possible.
                    value = ConvertTo(value, table.Columns[parameter.Field].DataType);
                    var text = value as string;
                    switch (parameter.Condition)
                    {
                        case Conditions.NotEquals:
                            part = string.Format("{0} <> {1}", field, Literal(value));
                            break;
                        case Conditions.GreaterThan:
                            part = string.Format("{0} > {1}", field, Literal(value));
                            break;
                        case Conditions.LessThan:
                            part = string.Format("{0} < {1}", field, Literal(value));
                            break;
                        case Conditions.GreaterThanOrEqualTo:
                            part = string.Format("{0} >= {1}", field, Literal(value));
                            break;
                        case Conditions.LessThanOrEqualTo:
                            part = string.Format("{0} <= {1}", field, Literal(value));
                            break;
                        case Conditions.Contains:
                            part = string.Format("{0} LIKE {1}", field, Literal("*" + EscapeLike(Convert.ToString(value, CultureInfo.InvariantCulture)) + "*"));
                            break;
                        case Conditions.DoesNotContain:
                            // IS NULL is added because a null field does not satisfy NOT LIKE.
                            part = string.Format("{0} IS NULL OR {0} NOT LIKE {1}", field, Literal("*" + EscapeLike(Convert.ToString(value, CultureInfo.InvariantCulture)) + "*"));
                            break;
                        case Conditions.StartsWith:
                            part = string.Format("{0} LIKE {1}", field, Literal(EscapeLike(Convert.ToString(value, CultureInfo.InvariantCulture)) + "*"));
                            break;
                        case Conditions.EndsWith:
                            part = string.Format("{0} LIKE {1}", field, Literal("*" + EscapeLike(Convert.ToString(value, CultureInfo.InvariantCulture))));
                            break;
                        // Equals and eUndefined land here: text gets a contains match, and other
                        // values an equality test.
                        default:
                            part = text != null
                                       ? string.Format("{0} LIKE {1}", field, Literal("*" + EscapeLike(text) + "*"))
                                       : string.Format("{0} = {1}", field, Literal(value));
                            break;
                    }
                }
                parts.Add(part);
            }
            return string.Join(" AND ", parts.Select(p => "(" + p + ")").ToArray());
        }

        private static object ConvertTo(object value, Type type)
        {
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            try
            {
                // A comma becomes a dot before conversion, so 12,5 entered for a decimal column
                // becomes 12.5.
                return Convert.ChangeType(value is string ? ((string)value).Replace(',', '.') : value, type, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                // On a FormatException the value falls back to text, which Literal then quotes.
                // Other conversion exceptions propagate.
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Поле таблицы по имени условия: FORMNAME для FormName, S_ORG для SOrg, LINK_SELF для LinkSelf
        /// </summary>
        internal static string FindColumn(DataTable table, string name)
        {
            // The plain name is tried first, and this lookup ignores case, so FormName matches
            // FORMNAME.
            if (table.Columns.Contains(name))
            {
                return table.Columns[name].ColumnName;
            }
            var snake = new StringBuilder();
            for (var i = 0; i < name.Length; i++)
            {
                // An underscore goes before an upper-case letter that follows a lower-case one, or
                // before the second letter after a leading S. So LinkSelf becomes LINK_SELF and
                // SOrg becomes S_ORG.
                if (i > 0 && char.IsUpper(name[i]) && (char.IsLower(name[i - 1]) || i == 1 && name[0] == 'S'))
                {
                    snake.Append('_');
                }
                snake.Append(char.ToUpperInvariant(name[i]));
            }
            return table.Columns.Contains(snake.ToString()) ? table.Columns[snake.ToString()].ColumnName : null;
        }

        private static string InList(string column, IEnumerable<int> links)
        {
            var items = links == null ? new List<int>() : links.ToList();
            // An empty or null list gives 1 = 0, which no row satisfies.
            return items.Count == 0
                       ? "1 = 0"
                       : string.Format("[{0}] IN ({1})", column, string.Join(",", items.Select(l => l.ToString(CultureInfo.InvariantCulture)).ToArray()));
        }

        internal static string Combine(string first, string second)
        {
            if (string.IsNullOrEmpty(first))
            {
                return second ?? string.Empty;
            }
            // Either side may be empty: Combine of empty and x gives x, and of a and b gives (a)
            // AND (b).
            return string.IsNullOrEmpty(second) ? first : "(" + first + ") AND (" + second + ")";
        }

        /// <summary>
        /// Значение в выражении DataTable.Select
        /// </summary>
        internal static string Literal(object value)
        {
            if (value is string)
            {
                // Single quotes are doubled, so O'Neil becomes 'O''Neil'.
                return "'" + ((string)value).Replace("'", "''") + "'";
            }
            if (value is DateTime)
            {
                // Dates use the #MM/dd/yyyy HH:mm:ss# literal that DataTable expressions parse,
                // always in invariant culture.
                return "#" + ((DateTime)value).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#";
            }
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }
            // Numbers use invariant formatting, so 1.5m becomes 1.5 under any culture.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static string EscapeLike(string text)
        {
            var result = new StringBuilder();
            foreach (var c in text)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                {
                    // Wildcard and bracket characters are wrapped in brackets so LIKE matches them
                    // literally; for example, 50% becomes 50[%].
                    result.Append('[').Append(c).Append(']');
                }
                else
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        #endregion

        #region Профиль

        private string ProfileKey
        {
            // Each list code has its own profile key, so lists keep separate filters.
            get { return "LIST_FILTER_" + Code; }
        }

        /// <summary>
        /// Восстанавливает сохраненный пользователем фильтр списка
        /// </summary>
        public void LoadProfile(string userName)
        {
            var data = new Profile<string>(userName).Get(ProfileKey);
            // A missing or empty entry leaves the list with no filter parameters.
            FilterParameters = string.IsNullOrEmpty(data) ? null : FilterSerializer.Read(data);
        }

        /// <summary>
        /// Сохраняет фильтр списка в профиле пользователя
        /// </summary>
        public void SaveProfile(string userName)
        {
            var profile = new Profile<string>(userName);
            // An empty filter removes the stored entry instead of saving empty text.
            if (FilterParameters == null || FilterParameters.Empty())
            {
                profile.Remove(ProfileKey);
                return;
            }
            profile.Add(ProfileKey, FilterSerializer.Write(FilterParameters));
        }

        #endregion

        #region Схема

        /// <summary>
        /// Пустой набор по схеме контроллера: ключ LINK у каждой таблицы, новые записи получают отрицательные коды
        /// </summary>
        internal static DataSet CreateDataSet(string code)
        {
            DataSet schema;
            lock (m_schemas)
            {
                // The first request for a code loads and prepares the schema; later requests reuse
                // the cached one.
                if (!m_schemas.TryGetValue(code, out schema))
                {
                    schema = SchemsHelper.GetControllerSchema(code);
                    foreach (DataTable table in schema.Tables)
                    {
                        foreach (DataColumn column in table.Columns)
                        {
                            if (column.ExtendedProperties["List"] is string)
                            {
                                // A List property held as text is parsed once and replaced by the
                                // parsed object, so every clone carries the parsed form.
                                column.ExtendedProperties["List"] = DataUtils.ParseList((string)column.ExtendedProperties["List"]);
                            }
                        }
                        if (table.Columns.Contains("LINK"))
                        {
                            var link = table.Columns["LINK"];
                            // New rows get codes -1, -2 and so on, which never collide with the
                            // positive codes from the database. DictionaryStore.Insert omits LINK,
                            // so the database assigns the real code.
                            link.AutoIncrement = true;
                            link.AutoIncrementSeed = -1;
                            link.AutoIncrementStep = -1;
                            table.PrimaryKey = new[] { link };
                        }
                    }
                    m_schemas.Add(code, schema);
                }
            }
            // Clone copies the structure without rows, so each caller gets its own empty set and
            // the cached schema stays unchanged.
            return schema.Clone();
        }

        internal static bool IsTrue(DataColumn column, string property)
        {
            // The property counts as set only when its text equals true, ignoring case.
            return column.ExtendedProperties.Contains(property) &&
                   string.Equals(column.ExtendedProperties[property].ToString(), "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Контроллер записи списка (наследники создают свой)
        /// </summary>
        protected virtual UpdController CreateUpdController()
        {
            return UpdManager.Create(Code);
        }

        #endregion

        public override void Dispose()
        {
            // Dispose only drops the loaded data; the controller can load again with GetData.
            Data = null;
        }

        public override string ToString()
        {
            return Code;
        }
    }

    /// <summary>
    /// Панель инструментов списка (модель для KSWebToolbar.BuildToolbar)
    /// </summary>
    public class ListToolbar
    {
        /// <summary>
        /// Holds the toolbar tree handed to it; the property has only a private setter, so the tree
        /// is set only here.
        /// </summary>
        public ListToolbar(Allabex.Core.Nodes.ITreeStruct<Allabex.Core.DomainObjects.Nodes.ILeaf> toolbar)
        {
            Toolbar = toolbar;
        }

        public Allabex.Core.Nodes.ITreeStruct<Allabex.Core.DomainObjects.Nodes.ILeaf> Toolbar { get; private set; }
    }
}
