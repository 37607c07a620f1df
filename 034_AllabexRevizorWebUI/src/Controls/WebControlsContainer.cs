/*
 * Builds and lays out a parameter form. CreateMainTable makes a one-cell table that holds a
 * free-element area plus one centered WebGroupBox for each distinct parameter group. AddWebControl
 * creates a control from a type name, places it in its group box or in the free holder, and
 * records its line-break and auto-size flags. The two Set methods then fill in properties and
 * default values. LocateControlsInTable moves each container's children into grid tables driven by
 * those flags. The dictionaries and m_mainTable are shared state, so CreateMainTable must run
 * first and only once per instance, and layout must run after all controls are added.
 */
using System;
using Convert = System.Convert;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.WebSchedule;
using Infragistics.WebUI.Misc;

using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Web.UI.Styles;
using Allabex.Revizor.Misc;
using FormParameter = Allabex.Revizor.Misc.FormParameter;
using Allabex.Core.WebControls;
using Allabex.Core.Logging;


namespace Allabex.Revizor.Web.UI.Controls
{
	/// <summary>
	/// Контейнер дл?размещения элементов управления
	/// </summary>
	public class WebControlsContainer : INamingContainer
	{
		/// <summary>
		/// карта совместимости
		/// </summary>
		private Dictionary<string, string> m_groups = new Dictionary<string, string>();

		/// <summary>
		/// карта автопозиционирования
		/// </summary>
		private Dictionary<string, KSBoolean> m_autoResizing = new Dictionary<string, KSBoolean>();

		/// <summary>
		/// карта "последний ли"
		/// </summary>
		private Dictionary<string, bool> m_nextElementInLine = new Dictionary<string, bool>();

		/// <summary>
		/// карта групбоксов
		/// </summary>
		private Dictionary<string, WebGroupBox> m_groupBoxes = new Dictionary<string, WebGroupBox>();

		/// <summary>
		/// процент занимаемого таблицой места от ширины контента
		/// </summary>
		private double m_groupBoxPercent;

		/// <summary>
		/// Высота контента
		/// </summary>
		private int m_contentHeight;

		/// <summary>
		/// главная таблица контрола, в которой находятся подтаблицы с группсбоксами "и пр"
		/// </summary>
		private Table m_mainTable;

		/// <summary>
		/// Контейнер для элементов без группы
		/// </summary>
		private PlaceHolder m_freeHolder;

		/// <summary>
		/// Путь к скриптам
		/// </summary>
		private string m_pathScript = string.Empty;

		/// <summary>
		/// Путь к скриптам
		/// </summary>
		public string PathScript
		{
			get { return m_pathScript; }
			set { m_pathScript = value; }
		}

		/// <summary>
		/// Метод формирует таблицу, котора?в дальнейшем будет расширяться другими подтаблицами.
		/// </summary>
		public Table CreateMainTable(FormParameters fpars)
		{
			// The pixel height returned for these parameters becomes the main table's height;
			// every group box created below takes m_groupBoxPercent as its percentage width.
			m_contentHeight = ParamControlsFactory.GetContentHeight(fpars);
			m_groupBoxPercent = 98;
			m_mainTable = new Table();
			m_mainTable.Width = Unit.Percentage(100);
			m_mainTable.Height = Unit.Pixel(m_contentHeight);
			m_mainTable.CellPadding = 0;
			m_mainTable.CellSpacing = 0;
			TableRow row = new TableRow();
			m_mainTable.Rows.Add(row);
            
            // The free area is shown only when at least one parameter belongs to the "Free" group;
            // otherwise its wrapper div renders with display none, while its placeholder still
            // exists for controls that fall back to it.
            bool isExistGroupFree = false;
            foreach (FormParameter par in fpars)
                if (par.GroupName == "Free")
                {
                    isExistGroupFree = true;
                    break;
                }
            string visible = isExistGroupFree ? "block" : "none;";

			TableCell cell = new TableCell();
            cell.VerticalAlign = VerticalAlign.Top;
            cell.Height = Unit.Percentage(100);
            cell.Width = Unit.Percentage(100);
            row.Cells.Add(cell);
            
            // The opening and closing div are separate literal controls around the panel, so the
            // panel renders inside a block with id div_groupAll whose display comes from the check
            // above.
            LiteralControl divL = new LiteralControl(String.Format("<div id = 'div_groupAll' style='display: {0}'>", visible));
            cell.Controls.Add(divL);

            Panel panel = new Panel();
            panel.ID = "panel_groupAll";
            panel.Width = Unit.Percentage(100);
            panel.HorizontalAlign = HorizontalAlign.Center;
            
			m_freeHolder = new PlaceHolder();
			m_freeHolder.ID = "freeholder";
            panel.Controls.Add(m_freeHolder);
			// Registers "Free" with an empty id; Dictionary.Add throws on an existing key, so a
			// second CreateMainTable call on the same instance fails here.
			m_groups.Add("Free", "");

            cell.Controls.Add(panel);

            LiteralControl divLE = new LiteralControl("</div>");
            cell.Controls.Add(divLE);

            // Each new group name gets the next number in order of first appearance: for groups
            // "A", "Free", "B", "A" the map gets A to group0 and B to group1, giving ids
            // div_group0, panel_group0 and group0, and so on. A null GroupName throws from
            // ContainsKey.
            int num = 0;
            foreach (FormParameter par in fpars)
            {
                if ((!m_groups.ContainsKey(par.GroupName)) && par.GroupName != "Free")
                {
                    string name = "group" + num;
                    m_groups.Add(par.GroupName, name);
                 
                    string divString = String.Format("<div id = {0} style='display: block;'>", "div_" + name);                 
                    LiteralControl divC = new LiteralControl(divString);
                    cell.Controls.Add(divC);

                    panel = new Panel();
                    panel.ID = "panel_" + name;
                    panel.HorizontalAlign = HorizontalAlign.Center;
                     
                    WebGroupBox groupBox = new WebGroupBox();
                    groupBox.ID = name;
                    groupBox.Text = par.GroupName;
                    groupBox.Width = Unit.Percentage(m_groupBoxPercent);
                    // Group boxes are keyed by the display name, which AddWebControl and
                    // GetGroupBox later use for lookup.
                    m_groupBoxes.Add(par.GroupName, groupBox);
                    
                    panel.Controls.Add(groupBox);
                    cell.Controls.Add(panel);

                    LiteralControl divCE = new LiteralControl("</div>");
                    cell.Controls.Add(divCE);
                    num++;
                }
            }

            row.Cells.Add(cell);
            
            return m_mainTable;
		}

		/// <summary>
		/// Возвращает карту групп, совместимых с моделью
		/// </summary>
		public Dictionary<string, string> GroupsCompability()
		{
			// Returns the live dictionary rather than a copy, so callers see every group
			// registered so far, and any change they make affects this container.
			return m_groups;
		}

		/// <summary>
		/// Добавляет в контейнер необходимый контрол по его типу
		/// </summary>
		public Control AddWebControl(
			string groupname, string name, string type, bool nextInNewLine, KSBoolean autoLocating, KSBoolean autoResizing
		)
		{
			// если группы нет - груп бокса нет
            WebGroupBox groupBox = null;
            // A group of "Free", an empty name, or a name with no group box all leave groupBox
            // null, and the control goes into the free holder, which exists only after
            // CreateMainTable.
            if (groupname != "Free")
			groupBox = GetGroupBox(groupname); 

			// контрол, который будем создавать
			Control control = null;

			// type selects both the control class and its initial size; an unrecognized type
			// leaves control null, and the method returns null without registering anything.
			switch (type)
			{
				case "Label":
					control = new Label();
					((Label)control).Text = name;
					((Label)control).Width = Unit.Pixel(170);
					break;
				case "EditBox":
					control = new WebTextEdit();
					((WebTextEdit)control).CssClass = "webtextedit";
					WebTextEdit editBox = (WebTextEdit)control;
					// Fixed at 94 pixels unless auto-resizing is On, in which case both branches
					// of the name test give 100 percent.
					editBox.Width = autoResizing != KSBoolean.On
									? Unit.Pixel(94)
										: name.StartsWith("SNAME")
										? Unit.Percentage(100)
										: Unit.Percentage(100);									
					((WebTextEdit)control).HideEnterKey = true;
					((WebTextEdit)control).Height = Unit.Pixel(18);
					break;
				case "DatePeriod":
					control = new WebDatePeriod();
					break;
				case "DateBox":
					control = new KSWebDateChooser();
					((KSWebDateChooser)control).Width = Unit.Pixel(100);
					break;
				case "NumericBox":
					control = new WebNumericEdit();

					// Сразу выставляем формат, потом бьём его стилем 
					((WebNumericEdit)control).NumberFormat = NumberFormat.GetFormat;

                    // Width is 100 pixels, or 101.5 percent when auto-resizing is On; spin buttons
                    // sit on the right, 15 pixels wide, and the lower bound is zero.
                    WebNumericEdit numBox = (WebNumericEdit)control;
					numBox.Width = autoResizing != KSBoolean.On ? Unit.Pixel(100) : Unit.Percentage(101.5);
					((WebTextEdit)control).SpinButtons.Display = ButtonDisplay.OnRight;
					((WebNumericEdit)control).MinValue = 0;
					((WebTextEdit)control).SpinButtons.Width = Unit.Pixel(15);
					break;
				case "PartBox":
				case "PartPeriodBox":
				case "CurrencyBox":
					// The three part and currency types share one editor at 98.8 percent width
					// whatever the auto-resizing flag; its script paths are built from PathScript,
					// so that must be set before these controls are added.
					control = new WebCurrencyEdit();
					((WebCurrencyEdit)control).Width = Unit.Percentage(98.8);
					((WebTextEdit)control).JavaScriptFileNameCommon = String.Format("{0}/{1}", m_pathScript, "ig_edit.js");
					((WebTextEdit)control).JavaScriptFileNameCommon = String.Format("{0}/{1}", m_pathScript, "ig_shared.js");
					break;
				case "ComboBox":
				case "ListBox":
					control = new DropDownList();
					((DropDownList)control).CssClass = "dropdown";
                    DropDownList dropDown = (DropDownList)control;
                    // Names ending in "_condition" get a narrow 39-pixel list; the same suffix
                    // later right-aligns the cell and skips standard padding in LocateControls.
                    dropDown.Width = name.EndsWith("_condition") ? Unit.Pixel(39) : Unit.Pixel(150);
					break;
				case "CheckBox":
					control = new CheckBox();
					((CheckBox)control).Width = Unit.Percentage(100);
					break;
				case "Dictionary":
					control = new DictionaryControl();
					DictionaryControl dictControl = (DictionaryControl)control;
					dictControl.CodeStyle.Width = Unit.Pixel(70);
					dictControl.ButtonStyle.Width = Unit.Pixel(15);
					dictControl.Action = SelectListAction.ShowListAndSelect;
					break;
				case "DocTypes":
					control = new DocTypesControl();
					break;
				case "Condition":
                    control = new ImageDropDown();
					break;
			}

		    if (control == null)
					return null;            
            
            // The name becomes the control ID and the key in both flag maps; a repeated name makes
            // Add throw after the control has been created but before it is placed.
            control.ID = name;
			m_nextElementInLine.Add(control.ID, nextInNewLine);
			m_autoResizing.Add(control.ID, autoResizing);
			// The control is placed in its container before ClientID is read below, so the
			// Param_OnValueChange call receives the id computed from its position in the control
			// tree.
			if (groupBox != null)
				groupBox.Controls.Add(control);
			else
				m_freeHolder.Controls.Add(control);

			//Назначаем действия при изменении
            string onChange = String.Format("Param_OnValueChange('{0}');", control.ClientID);
            // Each editable type routes its client change event to Param_OnValueChange with that
            // id. EditBox instead names the WTE_TextChanged handler, and Label, PartPeriodBox and
            // Condition get no handler here. Numeric and currency boxes also fire it on every key
            // down.
            switch (type)
            {
                case "DateBox":
                    ((WebDateChooser)control).ClientSideEvents.ValueChanged = onChange;
                    break;
                
                case "EditBox":
                    ((WebTextEdit)control).ClientSideEvents.TextChanged = "WTE_TextChanged";
                    break;

                case "ComboBox":
                case "ListBox":
                    ((DropDownList)control).Attributes["onchange"] = onChange;
                    break;
                
				case "CheckBox":
                    ((CheckBox)control).Attributes["onclick"] = onChange;
                    break;
                
                case "NumericBox":
                    ((WebNumericEdit)control).ClientSideEvents.ValueChange = onChange;
					((WebNumericEdit)control).ClientSideEvents.KeyDown = onChange;
                    break;
                
				case "PartBox":
                case "CurrencyBox":
                    ((WebCurrencyEdit)control).ClientSideEvents.ValueChange = onChange;
                    ((WebCurrencyEdit)control).ClientSideEvents.KeyDown = onChange;
                    break;
                
				case "Dictionary":
                    ((DictionaryControl)control).ClientOnAfterClick = onChange;
                    break;

				case "DocTypes":
                    ((DocTypesControl)control).ClientOnAfterClick = onChange;
                    break;

				case "DatePeriod":
                    ((WebDatePeriod)control).ClientOnAfterChange = onChange;
                    break;
			}
            return control;
        }

		/// <summary>
		/// Конфигурирует контрол по его типу
		/// </summary>
		public void SetWebControlPropertyValue(Control ctr, string property, object value)
		{
			// The property is looked up by name on the control's runtime type; a name with no
			// matching descriptor is ignored unless one of the special cases below handles it.
			PropertyDescriptorCollection propertyDescriptorCollection = TypeDescriptor.GetProperties(ctr.GetType());
			PropertyDescriptor propertyDescriptor = propertyDescriptorCollection[property]; 

			// Width is skipped so that the sizes chosen in AddWebControl stay in place.
			if (property == "Width")
				return;
			// Items are copied one by one into the list; the control must be a DropDownList and
			// value a ListItemCollection, otherwise the casts throw.
			if (property == "Items")
			{
				foreach (ListItem it in (ListItemCollection)value)
					((DropDownList)ctr).Items.Add(it);
				return;
			}
			// For Tag, a DropDownList given a Type is filled from that enum; execution then
			// continues, so a Tag property found on the control is also set to the value.
			if (property == "Tag")
				if (ctr is DropDownList && value is Type)
					WebUtils.FillComboByEnum((DropDownList)ctr, (Type)value);
			if (propertyDescriptor != null)
				propertyDescriptor.SetValue(ctr, value);
		}

		/// <summary>
		/// Устанавливает значение параметра по умолчанию
		/// </summary>
		/// <param name="control">Контрол параметра</param>
		/// <param name="value">Значение по умолчанию</param>
		public void SetDefaultPropertyValue(Control control, object value)
		{
			// A null default leaves the control as it was created.
			if (value == null)
				return;

			try
			{
				// Branches are tested in order and the first type match wins; AddWebControl treats
				// numeric and currency editors as WebTextEdit, so they take this first branch and
				// get Value directly.
				if (control is WebTextEdit)
					((WebTextEdit)control).Value = value;
				else if (control is DocTypesControl)
					((DocTypesControl)control).DBTypes = Convert.ToByte(value);
				else if (control is WebDatePeriod)
				{
					// A period is set only from an array of exactly two dates, start then end; any
					// other value is ignored without logging.
					if (value.GetType() == typeof(DateTime[]) && ((DateTime[])value).Length == 2)
					{
						((WebDatePeriod)control).DBegin = ((DateTime[])value)[0];
						((WebDatePeriod)control).DEnd = ((DateTime[])value)[1];
					}
				}
				else if (control is CheckBox)
					((CheckBox)control).Checked = (bool)value;
				else if (control is DropDownList)
					((DropDownList)control).SelectedIndex = Convert.ToInt32(value);
				else if (control is DictionaryControl)
					((DictionaryControl)control).Links = (List<int>)value;
			}
			catch(Exception e)
			{
				// Conversion or cast failures, such as a non-numeric string for a list index or a
				// non-bool for a check box, are logged and swallowed, so one bad default does not
				// stop the form from being built.
				Loggers.Main.ErrorFormat("Ошибка при задании значения параметра {0}", e);
			}
        }

		/// <summary>
		/// расширение - метод помещения контролов в таблицы на основании принадлежности к группам
		/// </summary>
		public void LocateControlsInTable()
		{
			// Must run after every AddWebControl call, because each container is emptied and
			// rebuilt as a layout table; m_mainTable must already exist, and these guards only
			// cover an empty row or cell.
			if (m_mainTable.Rows.Count == 0)
				return;
			if (m_mainTable.Rows[0].Cells.Count == 0)
				return;
			

			foreach (Control ctrl in m_mainTable.Rows[0].Cells[0].Controls)
            {
                // Types are compared exactly, so only plain Panel children of the cell are
                // searched, the literal div markers are skipped, and a subclass of WebGroupBox or
                // PlaceHolder would not be laid out.
                if (ctrl.GetType() == typeof(Panel))
                {
                    foreach (Control cntr in ctrl.Controls)
                    {
                        if (cntr.GetType() == typeof(WebGroupBox) || cntr.GetType() == typeof(PlaceHolder))
                            LocateControls(cntr);
                    }
                }
            }
		}
        
		/// <summary>
		/// Расширение - метод создания таблиц разметки 
		/// </summary>
		private static Table CreateMarkingTable()
		{
			Table tbl = new Table();
			tbl.CellPadding = 0;
			tbl.CellSpacing = 0;

			// The zero-height first row holds three sizing cells of 160 pixels, 50 pixels and the
			// remainder; LocateControls reads its cell count of 3 to compute column spans.
			TableRow row = new TableRow();
			tbl.Rows.Add(row);
			row.Height = Unit.Pixel(0);

			tbl.HorizontalAlign = HorizontalAlign.Left;
			tbl.Width = Unit.Percentage(100);

			TableCell cell = new TableCell();
			cell.Width = Unit.Pixel(160);
			row.Cells.Add(cell);

			cell = new TableCell();
			cell.Width = Unit.Pixel(50);
			row.Cells.Add(cell);

			cell = new TableCell();
			row.Cells.Add(cell);

			tbl.Rows.Add(row);
			return tbl;
		}
    
		/// <summary>
		/// Расширение - метод позиционирования контролов
		/// </summary>
		/// <param name="parent">Контейнер с контролами</param>
		private void LocateControls(Control parent)
		{
			// An empty container gets no layout table.
			if (parent.Controls.Count == 0)
				return;
			Table tbl = CreateMarkingTable();

			// Rows fill left to right; the first row is 20 pixels high and each later row 30.
			TableRow row = new TableRow();
			row.Height = new Unit(20);

			TableCell cell;
			// Each pass takes the container's first child, and adding it to a new cell removes it
			// from the container, which is what shrinks parent.Controls and ends the loop. Every
			// child needs a non-null ID for the EndsWith tests.
			do
			{
				cell = new TableCell();
				if (parent.Controls[0] != null)
				{
					Control thisCtrl = parent.Controls[0];
					cell.HorizontalAlign = HorizontalAlign.Left;
					// IDs ending in "Label" are wrapped in a 150-pixel single-cell table with
					// wrapping on, so long captions break over several lines inside their column.
					if (thisCtrl.ID.EndsWith("Label"))
					{
                        Table tb = new Table();
                        tb.Width = Unit.Pixel(150);
                        tb.Attributes.Add("table-layout", "fixed");

                        TableRow rw = new TableRow();
                        TableCell cl = new TableCell();
                        cl.Width = Unit.Pixel(150);
                        cl.Wrap = true;

                        cl.Controls.Add(thisCtrl);
                        rw.Cells.Add(cl);
                        tb.Rows.Add(rw);

                        cell.Controls.Add(tb);
						row.Cells.Add(cell);
					}
					else
					{
						cell.Controls.Add(thisCtrl);
                        row.Cells.Add(cell);
					}
                    // Standard padding from StyleProject applies to every cell except dictionary
                    // controls, date periods and condition lists, which get their own spacing or
                    // none.
                    if (thisCtrl.GetType() != typeof(DictionaryControl) && thisCtrl.GetType() != typeof(WebDatePeriod) && !thisCtrl.ID.EndsWith("_condition"))
						StyleProject.AddStyle(cell);

                    if (thisCtrl.GetType() == typeof(DictionaryControl))
                        cell.Style.Add(HtmlTextWriterStyle.PaddingLeft, "1px");

                    if (thisCtrl.GetType() == typeof(CheckBox))
                        cell.Style.Add(HtmlTextWriterStyle.PaddingLeft, "-5px"); 

                    if (thisCtrl.ID.EndsWith("_condition"))
                        cell.HorizontalAlign = HorizontalAlign.Right;
					// An auto-resizing control spans the marking table's 3 columns minus the cells
					// already in the row, plus 2: as the first cell in a row it spans 3-1+2=4, and
					// as the second 3-2+2=3.
					if (m_autoResizing.ContainsKey(thisCtrl.ID) &&
					    m_autoResizing[thisCtrl.ID] == KSBoolean.On)
						cell.ColumnSpan = tbl.Rows[0].Cells.Count - row.Cells.Count + 2;

					// A true line-break flag closes the current row after this cell; controls with
					// no recorded flag, such as those not added through AddWebControl, stay on the
					// same row.
					if (m_nextElementInLine.ContainsKey(thisCtrl.ID) && m_nextElementInLine[thisCtrl.ID])
					{
						tbl.Rows.Add(row);
						row = new TableRow();
						row.Height = new Unit(30);
					}
				}
			} while (parent.Controls.Count != 0);
			// A trailing row is kept only if it has cells, and the finished table becomes the
			// container's only child.
			if (row.Cells.Count > 0)
				tbl.Rows.Add(row);
			parent.Controls.Add(tbl);
		}
        
		/// <summary>
		/// Получить групбокс по имени группы
		/// </summary>
		/// <param name="groupName">Имя группы</param>
		public WebGroupBox GetGroupBox(string groupName)
		{
			// Returns null for an empty name, for "Free", or for a name CreateMainTable did not
			// register; a null name throws from ContainsKey.
			WebGroupBox groupBox = null;
			if (groupName != "" && groupName != "Free" && m_groupBoxes.ContainsKey(groupName))
				groupBox = m_groupBoxes[groupName];
			return groupBox;
		}

        /// <summary>
        /// Установить размеры панелей для группбоксов -  расширение
        /// </summary>
        public void SetContentPanesHeight()
        {
            if (m_mainTable.Rows.Count == 0)
                return;
            if (m_mainTable.Rows[0].Cells.Count == 0)
                return;
        }
	}
}
