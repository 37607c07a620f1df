/*
 * Builds the edit form for a dictionary record and estimates the dialog height for it, driven by
 * the columns of the record controller's edit DataSet and their extended properties.
 * DictionaryControlsFactory wraps a DictionaryWebControls bound to the controller. Its static
 * GetContentHeight counts visible, dictionary and period columns to size the dialog, caching the
 * result per controller code in the session. DictionaryWebControls.CreateControls walks the same
 * columns and emits one label-plus-editor row each into a two-column table, registering each
 * editor under a "table_column" key. Draw then places that table into a page holder, so
 * CreateControls must run first.
 */
using System;
using Convert = System.Convert;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.Misc;
using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.WebSchedule;
using Allabex.Core.WebControls;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Web.UI.Styles;
using Allabex.Revizor.Web.UI.Utils;

namespace Allabex.Revizor.Web.UI.Controls
{
    /// <summary>
    /// Groups the add and edit task handlers with a page name; all three are readonly and set only
    /// through the constructor.
    /// </summary>
    public class TaskCommands
    {
        public readonly TaskCommandEventHandler AddCommand;
        public readonly TaskCommandEventHandler EditCommand;
        public readonly string PageName;

        public TaskCommands(TaskCommandEventHandler addCommand, TaskCommandEventHandler editCommand, string pageName)
        {
            AddCommand = addCommand;
            EditCommand = editCommand;
            PageName = pageName;
        }
    }

    /// <summary>
    /// Фабрика для создания словарных полей
    /// </summary>
    public class DictionaryControlsFactory : DynamicControlsFactory
    {
        /// <summary>
        /// Pixel height added per dictionary-column row when sizing the dialog; plain rows use 29
        /// pixels in GetContentHeight.
        /// </summary>
        private const int ROW_DICT_HEIGHT = 31;
        /// <summary>
        /// Fixed pixel allowance added once to every computed dialog height.
        /// </summary>
        private const int PADDING_HEIGHT = 40;
        /// <summary>
        /// Lower bound applied only to forms that have a DH1 period column in the first table.
        /// </summary>
        private const int MIN_DIALOG_HEIGHT = 200;
        private const int ROW_BUTTONS_HEIGHT = 30;

        /// <summary>
        /// Заполнение контролов на форме
        /// </summary>
        /// <param name="controller">Контроллер записи</param>
        public DictionaryControlsFactory(UpdController controller)
        {
            // The product is bound to the same controller whose edit DataSet later drives
            // CreateControls.
            m_product = new DictionaryWebControls() { Controller = controller };
        }

        /// <summary>
        /// Высота полей
        /// </summary>
        /// <param name="controller">Контроллер записи</param>
        public static int[] GetContentHeight(UpdController controller)
        {
            // The session holds one dictionary mapping controller code to a two-element height
            // array, so each form is measured once per session.
            var context = HttpContext.Current.Session["ContentHeight"] != null
                ? (Dictionary<string, int[]>)HttpContext.Current.Session["ContentHeight"]
                : new Dictionary<string, int[]>();
            // Cache hit: the stored array is returned as is, so column property changes made later
            // in the session are not reflected.
            if (context.ContainsKey(controller.Code)) return context[controller.Code];

            int simpleControls = 0;
            int dictionary = 0;
            var period = false;
            var validationControlHeight = 0;
            foreach (DataTable tab in controller.DSEdit.Tables)
            {
                foreach (DataColumn col in tab.Columns)
                {
                    // LINK is skipped outright, and DH1/DH2 only set the period flag, so the two
                    // period columns together count as one row (added after the loop).
                    if (col.ColumnName == "LINK") continue;
                    if (col.ColumnName == "DH1" || col.ColumnName == "DH2")
                    {
                        period = true;
                        continue;
                    }
                    // These two text columns get a multiline box of 70px in CreateControls; a
                    // fixed extra 60px is reserved, and it is not cumulative if both appear.
                    if (col.Table.TableName == "S_RPROG" && col.ColumnName == "CONTENT" ||
                        col.Table.TableName == "S_CHECK" && col.ColumnName == "ERRMESS")
                    {
                        validationControlHeight = 60;
                    }
                    // EditVisible takes precedence: when present, Visible and Dictionary are not
                    // examined, so a dictionary column with EditVisible is counted as a plain row
                    // or not at all.
                    if (col.ExtendedProperties.Contains("EditVisible"))
                    {
                        if (col.ExtendedProperties["EditVisible"].ToString().ToLower() == "true")
                            simpleControls++;
                    }
                    else if (col.ExtendedProperties.Contains("Visible") && col.ExtendedProperties["Visible"].ToString().ToLower() == "true")
                        simpleControls++;
                    else if (col.ExtendedProperties.Contains("Dictionary"))
                        dictionary++;
                }
            }
            if (period) simpleControls++;
            // Example: four visible columns plus a period (5 rows), two dictionary columns, no
            // validation text gives 5*29 + 2*31 + 40 = 247, stored as [247, 0].
            var height = simpleControls * 29 + dictionary * ROW_DICT_HEIGHT + PADDING_HEIGHT + validationControlHeight;
            var appendDialogHeight = new int[2];
            // Small forms with a period get a 200px floor, and the second element carries extra
            // space, e.g. 2 rows + period = 3*29 + 40 = 127, giving [200, 103] since 230 - 127 =
            // 103.
            if (height < MIN_DIALOG_HEIGHT && controller.DSEdit.Tables[0].Columns.Contains("DH1"))
            {
                appendDialogHeight[0] = MIN_DIALOG_HEIGHT;
                appendDialogHeight[1] = 230 - height;
            }
            else
            {
                appendDialogHeight[0] = height;
                appendDialogHeight[1] = 0;
            }
            // Add cannot collide here because a cached code returned earlier; the dictionary is
            // written back so a newly created one is stored in the session.
            context.Add(controller.Code, appendDialogHeight);
            HttpContext.Current.Session["ContentHeight"] = context;
            return appendDialogHeight;
        }
    }

    /// <summary>
    /// Продупт Web-контроллов для словарного окна
    /// </summary>
    public class DictionaryWebControls : DynamicControlsProduct
    {
        /// <summary>
        /// Дополнительные контролы
        /// </summary>
        private readonly Dictionary<string, Control> m_IDs;

        /// <summary>
        /// Заполнение контролов на форме
        /// </summary>
        public DictionaryWebControls()
        {
            PeriodInUse = false;
            m_tableControls = new Table();
            // The table starts empty, so Draw before CreateControls renders nothing useful.
            m_IDs = new Dictionary<string, Control>();
        }

        /// <summary>
        /// Контроллер записи
        /// </summary>
        public UpdController Controller { get; set; }

        /// <summary>
        /// Отображается окно периода
        /// </summary>
        public bool PeriodInUse { get; set; }

        #region Разметка контролов

        /// <summary>
        /// Шаблонная таблица для размещения контролов
        /// </summary>
        private void CreateMarkUpTable()
        {
            // The zero-height first row fixes the label column at 160px so later rows align their
            // captions and editors.
            m_tableControls.Width = Unit.Pixel(750);
            m_tableControls.Height = Unit.Percentage(100);
            m_tableControls.CellPadding = 0;
            m_tableControls.CellSpacing = 1;

            var row = new TableRow();
            m_tableControls.Rows.Add(row);
            row.Height = Unit.Pixel(0);
            var cell1 = new TableCell();
            cell1.Width = Unit.Pixel(160);
            row.Cells.Add(cell1);
            var cell = new TableCell();
            row.Cells.Add(cell);
            m_tableControls.Rows.Add(row);
        }
        #endregion

        /// <summary>
        /// Создать контролы на форме
        /// </summary>
        public override object CreateControls()
        {
            // The markup row is added before the null-row check, so m_tableControls holds it even
            // when an empty Table is returned.
            CreateMarkUpTable();

            var row = Controller.Row;
            if (row == null)
                return new Table();

            //Заполняем содержимое объекта в соответствии с сущностью и текущим состоянием объекта
            foreach (DataTable tab in Controller.DSEdit.Tables)
            {
                foreach (DataColumn col in tab.Columns)
                {
                    var visible = false;
                    // DH1 is flagged before the exclusion check because COLUMNS_EXCLUDE also
                    // contains DH1 and the column would otherwise be skipped before PeriodInUse is
                    // set.
                    if (col.ColumnName == "DH1")
                    {
                        PeriodInUse = true;
                    }
                    if (COLUMNS_EXCLUDE.Contains(col.ColumnName)) continue;
                    // Despite its name, this flag is true when the column is hidden: a Visible or
                    // EditVisible value other than "true" sets it, EditVisible overriding Visible
                    // because it is read second.
                    if (col.ExtendedProperties.Contains("Visible"))
                        visible = col.ExtendedProperties["Visible"].ToString().ToLower() != "true";
                    if (col.ExtendedProperties.Contains("EditVisible"))
                        visible = col.ExtendedProperties["EditVisible"].ToString().ToLower() != "true";

                    var isDict = col.ExtendedProperties.Contains("Dictionary");
                    // Hidden plain columns are skipped, but dictionary columns are always rendered
                    // regardless of the visibility properties.
                    if (visible && !isDict) continue;

                    // Caption order: column caption, then the linked dictionary's form text, then
                    // EditName overriding both, e.g. caption "Name" on a column where
                    // GetAllowDBNull returns false shows as "Name*".
                    var name = col.Caption;
                    if (isDict)
                    {
                        var code = col.ExtendedProperties["Dictionary"].ToString();
                        // The dictionary code from the extended property selects the controller
                        // whose form text becomes the caption.
                        var controller = UpdManager.Get(code);
                        name = controller.GetFormText(string.Empty);
                    }
                    if (col.ExtendedProperties.Contains("EditName"))
                        name = col.ExtendedProperties["EditName"].ToString();
                    if (!col.GetAllowDBNull())
                        name += "*";

                    //Наименование
                    var tableRow = new TableRow();
                    m_tableControls.Rows.Add(tableRow);
                    tableRow.Height = Unit.Pixel(20);
                    var cell1 = new TableCell();
                    cell1.Width = Unit.Pixel(160);
                    cell1.Style.Add(HtmlTextWriterStyle.PaddingLeft, "10px");
                    // The label ID carries table and column names so labels stay unique across
                    // tables that share a column name.
                    var label = new Label() { Text = name, ID = string.Format("label_{0}_{1}", tab.TableName, col.ColumnName) };
                    cell1.Controls.Add(label);
                    tableRow.Cells.Add(cell1);
                    var cell2 = new TableCell();
                    cell2.Text = "Поле";
                    tableRow.Cells.Add(cell2);

                    // This key also names the dictionary control below, while plain editors use
                    // only the column name as their ID.
                    var id = string.Format("{0}_{1}", tab.TableName, col.ColumnName);
                    Control insertControl = null;

                    //Словарный контрол
                    if (isDict)
                    {
                        var d = new DictionaryControl
                        {
                            ID = string.Format("{0}_{1}", tab.TableName, col.ColumnName),
                            Code = col.ExtendedProperties["Dictionary"].ToString(),
                            DataSource = Controller.Row
                        };
                        d.Width = Unit.Percentage(100);
                        d.CodeStyle.Width = Unit.Pixel(70);
                        d.ButtonStyle.Width = Unit.Pixel(15);
                        d.Relation = tab.TableName;
                        d.DataSourceFieldLinks = col.ColumnName;
                        // Optional filter arguments come from EditWhereArgs; a value of another
                        // type becomes null through the as-cast.
                        d.WhereArgs = col.ExtendedProperties.Contains("EditWhereArgs")
                            ? col.ExtendedProperties["EditWhereArgs"] as Dictionary<string, object>
                            : null;
                        // An explicit EditAction wins; otherwise tables whose name starts with
                        // "T_" get Picker and all others Selecter.
                        d.Action = col.ExtendedProperties.Contains("EditAction")
                            ? (SelectListAction)col.ExtendedProperties["EditAction"]
                            : (tab.TableName.StartsWith("T_")
                                ? SelectListAction.Picker
                                : SelectListAction.Selecter);
                        AddExtraProperties(row, d);
                        // Client-side change notification routes every dictionary pick to the
                        // dialog script object.
                        d.ClientOnAfterClick = "dictionaryDialog.OnChange()";
                        cell2.Style.Add(HtmlTextWriterStyle.PaddingLeft, "3px");
                        cell2.Controls.Add(d);
                        insertControl = d;
                    }
                    else
                    {
                        StyleProject.AddStyle(cell2);

                        // List and Enum columns become a drop-down, except in S_PLAN, where
                        // insertControl stays null and the column falls through to the type-based
                        // editors below.
                        if (col.ExtendedProperties.Contains("List") || col.ExtendedProperties.Contains("Enum"))
                        {
                            if (tab.TableName != "S_PLAN")
                            {
                                var combo = new DropDownList();
                                combo.CssClass = "dropdown";
                                combo.ID = col.ColumnName;
                                combo.Width = Unit.Pixel(145);
                                // The client ID, not the server ID, is embedded because the script
                                // looks the element up in the rendered page.
                                combo.Attributes.Add("onChange", string.Format("dictionaryDialog.Combo_SelectionChanged('{0}')", combo.ClientID));
                                combo.Attributes.Add("onkeydown", "dictionaryDialog.Combo_KeyDown(event)");
                                // The "..." item with value "-1" represents no selection and is
                                // chosen when the row value is null.
                                var li = new ListItem("...", "-1");
                                combo.Items.Add(li);
                                if (col.ExtendedProperties.Contains("List"))
                                {
                                    var eList = col.GetExtList();
                                    // A missing list leaves only the "..." item in the drop-down.
                                    if (eList != null)
                                    {
                                        combo.FillComboByArray(eList.Values.ToArray());
                                    }
                                }
                                else if (col.ExtendedProperties.Contains("Enum"))
                                {
                                    combo.FillComboByEnum((Type)col.ExtendedProperties["Enum"]);
                                }
                                if (!row.IsNull(col))
                                {
                                    // The stored value is matched against item values by its
                                    // string form.
                                    combo.SelectedValue = row[col.ColumnName].ToString();
                                }
                                else
                                {
                                    combo.SelectedValue = "-1";
                                }
                                cell2.Controls.Add(combo);
                                insertControl = combo;
                            }
                        }
                        // Reached for all non-dictionary columns that did not get a drop-down,
                        // including List/Enum columns of S_PLAN.
                        if (insertControl == null)
                        {
                            // Dispatch is on the full CLR type name string of the column, and any
                            // name not listed here gets a plain TextBox.
                            switch (col.DataType.ToString())
                            {
                                case "System.Byte":
                                    var checkBox = new CheckBox();
                                    checkBox.ID = col.ColumnName;
                                    checkBox.Attributes["onclick"] = "dictionaryDialog.Check_ValueChanged(this)";
                                    // Byte columns act as flags: null reads as unchecked, any
                                    // non-zero byte as checked.
                                    checkBox.Checked = !Convert.IsDBNull(row[col.ColumnName]) && Convert.ToBoolean(row[col.ColumnName]);
                                    checkBox.Width = Unit.Percentage(99);
                                    checkBox.SkinID = "Chb";
                                    cell2.Style.Add(HtmlTextWriterStyle.PaddingLeft, "-10px");
                                    cell2.Controls.Add(checkBox);
                                    insertControl = checkBox;
                                    break;
                                case "System.Int32":
                                    var numEdit = new WebNumericEdit
                                    {
                                        ID = col.ColumnName
                                    };
                                    // A null or unparsable value leaves the editor without a value
                                    // rather than showing zero.
                                    if (!Convert.IsDBNull(row[col.ColumnName]) &&
                                        int.TryParse(row[col].ToString(), out int i))
                                        numEdit.Value = i;
                                    numEdit.Width = Unit.Percentage(99);
                                    numEdit.ImageDirectory = "~/images/ig/";
                                    // Script file paths are built from the shared PathScript, so
                                    // SetScriptsPath must run before this to take effect.
                                    numEdit.JavaScriptFileName = string.Format("{0}/{1}", PathScript, "ig_edit.js");
                                    numEdit.JavaScriptFileNameCommon = string.Format("{0}/{1}", PathScript, "ig_shared.js");
                                    cell2.Controls.Add(numEdit);
                                    insertControl = numEdit;
                                    break;
                                case "System.Int16":
                                    var numEdit1 = new WebNumericEdit
                                    {
                                        ID = col.ColumnName,
                                        UseBrowserDefaults = true
                                    };
                                    if (!Convert.IsDBNull(row[col.ColumnName]) &&
                                        short.TryParse(row[col.ColumnName].ToString(), out var i1))
                                        numEdit1.Value = i1;
                                    numEdit1.Width = Unit.Percentage(99);
                                    numEdit1.ImageDirectory = "~/images/ig/";
                                    cell2.Controls.Add(numEdit1);
                                    insertControl = numEdit1;
                                    break;
                                case "System.String":
                                    if (col.Table.TableName == "S_RPROG" && col.ColumnName == "CONTENT" ||
                                        col.Table.TableName == "S_CHECK" && col.ColumnName == "ERRMESS")
                                    {
                                        // The label is top-aligned so it sits beside the first
                                        // line of the 70px multiline box reserved for in
                                        // GetContentHeight.
                                        cell1.VerticalAlign = VerticalAlign.Top;
                                        var textBox = new TextBox
                                        {
                                            ID = col.ColumnName,
                                            TextMode = TextBoxMode.MultiLine,
                                            Width = Unit.Percentage(98.4),
                                            Height = Unit.Pixel(70),
                                            Text = (Convert.IsDBNull(row[col]) ? string.Empty : row[col].ToString())
                                        };
                                        textBox.CssClass = "webtextedit";
                                        // The handler receives the server ID, which is also the
                                        // column name.
                                        textBox.Attributes.Add("onChange", string.Format("TXT_ValueChanged('{0}')", textBox.ID));
                                        insertControl = textBox;
                                        cell2.Controls.Add(textBox);
                                        break;
                                    }

                                    // Width rule: CODE gets 100px, columns with MaxLength of 20 or
                                    // more fill the cell, the rest get 120px; for example
                                    // MaxLength 50 fills the cell while MaxLength 10 or the
                                    // unlimited -1 gives 120px.
                                    var editControl = new WebTextEdit()
                                    {
                                        ID = col.ColumnName,
                                        Text = (Convert.IsDBNull(row[col]) ? string.Empty : row[col].ToString()),
                                        Width = col.ColumnName == "CODE" 
                                            ? Unit.Pixel(100) 
                                            : col.MaxLength >= 20 
                                                ? Unit.Percentage(98.4) 
                                                : Unit.Pixel(120),
                                        Height = Unit.Pixel(18),
                                        MaxLength = col.MaxLength,
                                        HideEnterKey = true,
                                        RegisterInitJavaScript = false
                                    };
                                    editControl.CssClass = "webtextedit";
                                    editControl.ClientSideEvents.ValueChange = "WTEValueChangeHandler";
                                    cell2.Controls.Add(editControl);
                                    insertControl = editControl;
                                    break;
                                case "System.DateTime":
                                    // The date chooser is wrapped in an async refresh panel whose
                                    // ID includes table and column names, while the chooser itself
                                    // uses only the column name.
                                    var asyncPanelDh1 = new WebAsyncRefreshPanel()
                                    {
                                        ID = string.Format("AsyncPanel{0}_{1}", tab.TableName, col.ColumnName),
                                        Height = Unit.Pixel(25),
                                    };
                                    var dateControl = new KSWebDateChooser()
                                    {
                                        ID = col.ColumnName,
                                    };
                                    // Parsing the string form of the stored value restores the
                                    // date; null or unparsable values leave the chooser empty.
                                    if (!Convert.IsDBNull(row[col]) &&
                                        DateTime.TryParse(row[col].ToString(), out var dt))
                                        dateControl.Value = dt;

                                    asyncPanelDh1.Controls.Add(dateControl);
                                    cell2.Controls.Add(asyncPanelDh1);
                                    insertControl = dateControl;
                                    break;
                                case "System.Float":
                                    var floatEdit = new WebCurrencyEdit();

                                    floatEdit.ID = col.ColumnName;
                                    // fValue stays 0 when the cell is null or its text does not
                                    // parse, so such fields display zero.
                                    decimal fValue = 0;
                                    if (!Convert.IsDBNull(row[col]))
                                        decimal.TryParse(row[col].ToString(), out fValue);
                                    floatEdit.Value = fValue;
                                    floatEdit.Width = Unit.Percentage(99);
                                    floatEdit.JavaScriptFileNameCommon = string.Format("{0}/{1}", PathScript, "ig_edit.js");
                                    floatEdit.JavaScriptFileNameCommon = string.Format("{0}/{1}", PathScript, "ig_shared.js");
                                    floatEdit.CssClass = "webtextedit";
                                    cell2.Controls.Add(floatEdit);
                                    insertControl = floatEdit;
                                    break;
                                case "System.Decimal":
                                    // Decimal fields are formatted with the ru-RU culture in
                                    // extended decimal mode and get the same client change handler
                                    // as text fields.
                                    var decEdit = new WebCurrencyEdit
                                    {
                                        ID = col.ColumnName,
                                        Width = Unit.Pixel(100),
                                        Culture = CultureInfo.GetCultureInfo("ru-RU"),
                                        DataMode = NumericDataMode.ExtendedDecimal
                                    };
                                    // As with the float case, null or unparsable values show as 0
                                    // rather than empty.
                                    decimal dValue = 0;
                                    if (!Convert.IsDBNull(row[col]))
                                        decimal.TryParse(row[col].ToString(), out dValue);
                                    decEdit.Value = dValue;
                                    decEdit.CssClass = "webtextedit";
                                    decEdit.ClientSideEvents.ValueChange = "WTEValueChangeHandler";
                                    cell2.Controls.Add(decEdit);
                                    break;
                                default:
                                    var ctrl = new TextBox();
                                    ctrl.ID = col.ColumnName;
                                    // The value is shown through ToString, so a DBNull cell yields
                                    // an empty box.
                                    ctrl.Text = row[col].ToString();
                                    ctrl.Width = Unit.Percentage(100);
                                    cell2.Controls.Add(ctrl);
                                    break;
                            }
                        }
                    }
                    // Dictionary.Add throws ArgumentException if this "table_column" key was
                    // already added on this instance.
                    m_IDs.Add(id, insertControl);
                }
            }
            return m_tableControls;
        }

        /// <summary>
        /// Добавление экстра свойств
        /// </summary>
        private void AddExtraProperties(DataRow row, DictionaryControl dictControl)
        {
            if (dictControl.Extraobject != null) return;
        }

        /// <summary>
        /// Нарисовать таблицу изменений
        /// </summary>
        public override void Draw(PlaceHolder holder)
        {
            // A null holder is ignored; otherwise the table built by CreateControls is attached as
            // the holder's child.
            if (holder == null) return;
            holder.Controls.Add(m_tableControls);
        }

        #region IProduct Members

        /// <summary>
        /// Задать путь к скриптам
        /// </summary>
        /// <param name="path">Путь к скриптам</param>
        public override void SetScriptsPath(string path)
        {
            // PathScript is static, so this changes the script path for every instance in the
            // application domain, not only this one.
            PathScript = path;
        }
        #endregion

        /// <summary>
        /// Link, self-link, parent-link, stamp and period columns are never rendered as editors;
        /// the period is signalled through PeriodInUse instead.
        /// </summary>
        private static readonly List<string> COLUMNS_EXCLUDE = new List<string>() { "LINK", "LINK_SELF", "LINK_UP", "STAMP", "DH1", "DH2" };

        /// <summary>
        /// Resolved once at type initialization against the application root and shared by all
        /// instances until SetScriptsPath replaces it.
        /// </summary>
        private static string PathScript = VirtualPathUtility.ToAbsolute("~/scripts");
    }
}
