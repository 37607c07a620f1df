/*
 * Renders a Web Forms lookup field as a one-row table with a code box, a button that opens a
 * picker and a read-only name box, and keeps the selected record identifiers (links) in ViewState.
 * DataBind builds a list controller through ListManager.Create(Code), loads its data and stores it
 * in session under ClientID + PageId. It then takes the initial links from DataSource and works
 * out the visible code and name, which CreateChildControls writes into the text boxes. Client
 * calls come in through SetValue, SetValueExt and GetValues, all marked [Method]. Each goes
 * through GetDataKey, which reads the key as a link list or a typed code, updates the bound data
 * through Change, raises ValueChanged and returns a four-element array of code, name, key and
 * dialog flag. OnPreRender registers the script include and a per-instance script object, and
 * AddAttributesToRender writes the attributes that object reads.
 */
using System;
using Convert = System.Convert;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using Allabex.Revizor.DomainControllers;
using System.Text;
using System.Reflection;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Allabex.Revizor.Web.UI.Utils;
using System.Data;

namespace Allabex.Revizor.Web.UI.Controls {
	[
	ToolboxData("<{0}:DictionaryControl runat=server></{0}:DictionaryControl>")
	]
	[
	ToolboxBitmap(typeof(DictionaryControl), "Allabex.Revizor.Web.UI.Controls.dict.png")
	]
	[
	Designer(typeof(Allabex.Revizor.Web.UI.Controls.Designer.DictionaryControlDesigner))
	]
	[
	DefaultProperty("Visible")
	]
	public class DictionaryControl : WebControl, INamingContainer, IDictControl, Allabex.Revizor.Misc.IDictEditor {
		#region Fields

		/// <summary>
		/// These child controls are readonly fields and are never recreated, so every rebuild after
		/// Controls.Clear adds the same instances again. Because of this, settings made earlier,
		/// such as those from the ReadOnly setter, are still there when the hierarchy is built.
		/// </summary>
		private readonly TextBox tbCode = new TextBox();
		private readonly TextBox tbName = new TextBox();
		private readonly ImageButton btn = new ImageButton();
		
		/// <summary>
		/// The data source is held only in this field and not in ViewState, so it is available only
		/// during the request in which it was assigned.
		/// </summary>
		private object m_dataSource;
		private string m_key;
		/// <summary>
		/// This is set by DataBind or by the Controller setter. When it is null, the Controller
		/// getter falls back to the session entry stored under ClientID + PageId.
		/// </summary>
		private ListController m_controller;

		private string m_relation = "";
		/// <summary>
		/// This is the fallback list behind Links when ViewState has no "Links" entry. The Link
		/// getter reads it directly, and Change rewrites its contents in place.
		/// </summary>
		[Browsable(false)]
        private List<int> m_links = new List<int>();

		/// <summary>
		/// DataBind assigns this when DataSource is a DataRow, and it sets m_bindColumn to
		/// DataSourceFieldLinks.
		/// </summary>
		private DataRow m_bindRow;
		private string m_bindColumn;
		private bool m_IsAwait;
		private string m_visibleCode;
		private string m_visibleName;
		

		private TableItemStyle m_codeStyle;
		private TableItemStyle m_buttonStyle;
		private TableItemStyle m_disabeButtonStyle;

		/// <summary>
		/// GetDataKey passes this field, not the WhereArgs getter, to FindCodeRows and
		/// FindRowsByContext, and it copies it when building the dialog filter.
		/// </summary>
		Dictionary<string, object> m_whereArgs = new Dictionary<string, object>();

		[Browsable(false)]
		private string _ParamId = "";

		#endregion

		#region Constants
        internal struct Constants {
            /// <summary>
            /// The first placeholder is the script language and the second is the src URL, as
            /// filled in by OnPreRender.
            /// </summary>
            public const string IncludeScriptFormat = "<script language=\"{0}\" type=\"text/javascript\" src=\"{1}\"></script>";
			public const string onmouseover = "javascript: (window.event.srcElement || event.target).style.backgroundColor='#C4CBFF'";
			public const string onmouseout = "javascript: (window.event.srcElement || event.target).style.backgroundColor= ''";
			public const string JavaScriptPath = "~/scripts/Dict.js";
			public const string DataSourceFieldLinks = "LINK";
			public const string DataTextCode = "CODE";
			public const string DataTextFullName = "NAME";
			public const string DataCategory = "Data";
			public const string DescriptionDataSource = "Источник данных,Таблица или Объект(IList или IEnumerable)";
			public const string DescriptionDataSourceFieldLinks = "Имя Колонки в Таблице (DataSource) который лежит уникальный идентификатор";

			public const string ImagePath = "~/Images/dict/dict.png";
		}
		#endregion
		#region Properties
		/// <summary>
		/// Returns the "PageId" query-string value, or an empty string when it is absent. ClientID
		/// is joined to it to form the session keys for the controller and the extra object.
		/// </summary>
		internal string PageId {
			get {
				var pageId = this.Page.Request.QueryString["PageId"];
				return pageId ?? String.Empty;
			}
		}
		/// <summary>
		/// True if any one of three signals reports design mode: the control's own DesignMode, its
		/// Site, or the Page's Site.
		/// </summary>
		internal bool IsDesign {
			get {
				return this.DesignMode || (this.Site != null && this.Site.DesignMode) || (this.Page != null && this.Page.Site != null && this.Page.Site.DesignMode);
			}
		}

		[
		DefaultValue(Constants.ImagePath),
		Category("ImageToolBar"),
		Description("Путь картинки на кнопке"),
		Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor))
		]
		public string ImageButton {
			get {
				// The "as string" cast yields null if a non-string value was stored. The default
				// path applies only when the key is missing altogether.
				var obj = ViewState["ImageButton"];
				return obj != null ? obj as string : Constants.ImagePath;
			}
			set { ViewState["ImageButton"] = value; }
		}

		public bool IsWait {
			get { return m_IsAwait; }
			set { m_IsAwait = value; }
		}
		private string VisibleCode {
			get { return m_visibleCode; }
			set { m_visibleCode = value; }
		}
		private string VisibleName {
			get { return m_visibleName; }
			set { m_visibleName = value; }
		}
		// Язык сценария
		[
		Editor(typeof(System.Web.UI.Design.UrlEditor), typeof(System.Drawing.Design.UITypeEditor)),
		DefaultValue(Constants.JavaScriptPath),
		Description("Язык сценария DictionaryControl")
		]
		public virtual string JavaScript {
			get {
				var obj = ViewState["_JavaScript"];
				return obj != null ? obj as string : Constants.JavaScriptPath;
			}
			set { ViewState["_JavaScript"] = value; }
		}

		// Действия по умолчанию
		[
		Description("Действия по умлочанию(Клик по кнопке)"),
		Category("ClientScripts"),
		Browsable(true),
		]
		public string ClientOnClick {
			get {
				var obj = ViewState["_ClientOnClick"];
				return obj != null ? obj as string : "";
			}
			set { ViewState["_ClientOnClick"] = value; }
		}
		[
		Description("Действия по умлочанию после клика"),
		Category("ClientScripts")
		]
		public string ClientOnAfterClick {
			get {
				var obj = ViewState["_ClientOnAfterClick"];
				return obj != null ? obj as string : "";
			}
			set { ViewState["_ClientOnAfterClick"] = value; }
		}
		// Действия по умолчанию
		[
		Description("Действия по умлочанию до клика"),
		Category("ClientScripts")
		]
		public string ClientOnBeforeClick {
			get {
				var obj = ViewState["_ClientOnBeforeClick"];
				return obj != null ? obj as string : "";
			}
			set { ViewState["_ClientOnBeforeClick"] = value; }
		}
		// Действия по умолчанию
		[
		Description("Действия по умолчанию(скрипт на callback'e)"),
		Category("ClientScripts")
		]
		public string ClientLostFocus {
			get {
				var obj = ViewState["_ClientLostFocus"];
				return obj != null ? obj as string : "";
			}
			set {
				ViewState["_ClientLostFocus"] = value;
			}
		}
        [Browsable(false),
        System.ComponentModel.ReadOnlyAttribute(true)]
        public int Link
        {
            // The getter reads m_links, not Links, so it returns the first link or 0 when the list
            // is empty.
            get
            {
                if (m_links.Count>0) 
                    return m_links[0];
                return 0;
            }
            set
            {
                // Zero stands for no selection: Link = 5 gives Links = [5], and Link = 0 gives an
                // empty list. The value is routed through the Links setter, so ViewState and
                // m_links both change.
                List<int> links=new List<int>();
                if (value!=0) links.Add(value);
                this.Links = links;
            }
        }
        public bool isMultiVisibleFields
        {
            get 
            {
                // SetValueExt stores this flag, and ParseRow later passes it to GetCodeNameText
                // when it builds the visible code and name.
                var obj = ViewState["_isMultiVisibleFields"];
                return obj != null ? Convert.ToBoolean(obj) : false;
            }
            set { ViewState["_isMultiVisibleFields"] = value; }
        }

		[
		Category(Constants.DataCategory),
		Editor(typeof(System.Web.UI.Design.DataSourceDesigner), typeof(System.Drawing.Design.UITypeEditor)),
		Description(Constants.DescriptionDataSource),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public virtual object DataSource {
			get { return m_dataSource; }
			set {
				// Accepts null, IListSource, IEnumerable or DataRow. Any other type throws
				// ArgumentException. DataBind handles the DataRow case separately from the
				// enumerable case.
				if ((value != null) && !(value is IListSource) && !(value is IEnumerable) && !(value is DataRow))
					throw new ArgumentException("Invalid_DataSource_Type");
				m_dataSource = value;
			}
		}

		[
		Description(Constants.DescriptionDataSourceFieldLinks),
        Category(Constants.DataCategory),
		DefaultValue(Constants.DataSourceFieldLinks)
		]
		public virtual string DataSourceFieldLinks {
			get {
				var obj = this.ViewState["DataSourceFieldLinks"];
				return obj != null ? obj as string : Constants.DataSourceFieldLinks;
			}
			set { ViewState["DataSourceFieldLinks"] = value; }
		}

		[
        Category(Constants.DataCategory),
		Description("Таблица или Объект(IList или IEnumerable)")
		]
		public virtual string DataMember {
			get {
				var obj = this.ViewState["DataMember"];
				return obj != null ? obj as string : String.Empty;
			}
			set { ViewState["DataMember"] = value; }
		}

		[
		Description("Имя Колонки в Таблице который будет отображать Код"),
        Category(Constants.DataCategory),
		DefaultValue(Constants.DataTextCode)
		]
		public virtual string DataTextCode    {
			get {
				var obj = ViewState["DataTextCode"];
				return obj != null ? obj as string : Constants.DataTextCode;
			}
			set { ViewState["DataTextCode"] = value; }
		}

		[
		Category(Constants.DataCategory),
		DefaultValue(Constants.DataTextFullName),
		Description("Имя Колонки в Таблице который будет отображать Полное название")
		]
		public virtual string DataTextFullName {
			get {
				var obj = ViewState["DataTextFullName"];
				return obj != null ? obj as string : Constants.DataTextFullName;
			}
			set { ViewState["DataTextFullName"] = value; }
		}

		[
		Description("Имя таблицы для вызова на выбор в другом окне"),
        Category(Constants.DataCategory),
		DefaultValue("")
		]
		public string Code {
			get {
				// The value is kept under the "TableName" ViewState key. DataBind passes it to
				// ListManager.Create to choose the controller.
				var obj = ViewState["TableName"];
				return obj != null ? (string)obj : String.Empty;
			}
			set { ViewState["TableName"] = value; }
		}
		[
        Category(Constants.DataCategory),
		Description("Имя столбца идентификатора строк")
		]
		public virtual string DataLink {
			get {
				// Defaults to "LINK". ParseRow uses it to read the key of a single matched row.
				var obj = ViewState["DataLink"];
				return obj != null ? obj as string : "LINK";
			}
			set { ViewState["DataLink"] = value; }
		}

		[
		Description("Центровка")
		]
		public virtual HorizontalAlign HorizontalAlign {
			get {
				object obj = ViewState["HorizontalAlign"];

				if (obj == null)
					return HorizontalAlign.Left;

				return (HorizontalAlign)obj;
			}
			set {
				// Justify and NotSet are stored as Left, so the getter can only return Left,
				// Center or Right once a value has been set.
				if (value == HorizontalAlign.Justify || value == HorizontalAlign.NotSet)
					value = HorizontalAlign.Left;
				ViewState["HorizontalAlign"] = value;
			}
		}
		[
        Category(Constants.DataCategory),
		Description("Линки отобранных записей"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)
		]
		public List<int> Links {
			get {
				// Returns the ViewState list if one is present, otherwise m_links. The setter puts
				// the same list object in both places and ignores null, so a later Change that
				// edits m_links in place is seen through either path.
				var list = (List<int>)ViewState["Links"];
				return list ?? m_links; 
			}
			set {
				if (value == null)
					return;

				ViewState["Links"] = value;
				m_links = value;
				InitializeController();
			} 
		}
		
		public event Allabex.Revizor.Misc.BeforeDictionaryEventHandler BeforeCallDictionary;

		public Dictionary<string, object> WhereArgs {
			get {
                // Behaves like Links: the ViewState value comes first, then the field. The setter
                // writes the same dictionary to both.
                var obj = this.ViewState["WhereArgs"];
                return obj != null ? obj as Dictionary<string, object> : m_whereArgs;
			}
			set { ViewState["WhereArgs"] = value; m_whereArgs = value;}
		}

		[
		Description("Тип выбора"),
		Category("Style")
		]
		public Revizor.Misc.SelectListAction Action {
			get {
				var obj = ViewState["SelectedState"];
				// Defaults to Select when no value has been stored. GetMultiSelect and the
				// rendered SelectedState attribute both read this.
				return obj == null ? Revizor.Misc.SelectListAction.Select : (Revizor.Misc.SelectListAction)obj;
			}
			set { ViewState["SelectedState"] = value; }
		}

		public bool GetMultiSelect {
			get { return Action == Revizor.Misc.SelectListAction.MultiSelect; }
		}

		public object Extraobject {
			get {
				// Session is tried first under ClientID + PageId + "_ExtraObject", and ViewState
				// is the fallback. DataBind copies this value into the same session key.
				object obj = this.Page != null ? HttpContext.Current.Session[string.Format(this.ClientID + PageId + "_ExtraObject")] : null;
				return obj ?? this.ViewState["Extraobject"];
			}
			set {
				if (this.Page != null)
					HttpContext.Current.Session[string.Format(this.ClientID + PageId + "_ExtraObject")] = value;
				this.ViewState["Extraobject"] = value;
			}
		}

		public DataRow BindRow {
			get { return m_bindRow; }
			set { m_bindRow = value; }
		}

		public string BindColumn {
			get { return m_bindColumn; }
			set { m_bindColumn = value; }
		}
		bool m_readOnly;
		public bool ReadOnly {
			get { return m_readOnly; }
			// Only true has an effect. Setting false clears the flag but does not show the button
			// again or make the text boxes editable.
			set {
				m_readOnly = value;
				if (value) {
					btn.Visible = false;
					tbName.ReadOnly = true;
					tbCode.ReadOnly = true;
				}
			}
		}
		bool m_selectOnly;
		[
		Description("Только для выбора"),
		Category("Data")
		]
		public bool SelectOnly {
			// When true, CreateControlHierarchy leaves out the code box and renders the name
			// first, then the button.
			get { return m_selectOnly;}
			set { m_selectOnly = value;}
		}
		[
		Description("Условие на справочник"),
		Category("Data")
		]
		public virtual string ParamId {
			// A null value is turned into an empty string when read, so callers never get null.
			get {
				if (string.IsNullOrEmpty(_ParamId))
					_ParamId = string.Empty;

				return _ParamId;
			}
			set { _ParamId = value; }
		}

		#region Style Management
		[
		Category("Styles"),
		Description("Specifies the style for the TextBox Visible_Code in normal state"),
		NotifyParentProperty(true),
		PersistenceMode(PersistenceMode.InnerProperty),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		]
		public virtual TableItemStyle CodeStyle {
			// Created on first access with a width of 30% and a 12px font. It starts tracking its
			// own view state whenever this control is tracking.
			get {
				if (m_codeStyle == null) {
					m_codeStyle = new TableItemStyle();
					InitializeCodeStyle();
				}
				if (IsTrackingViewState)
					((IStateManager)m_codeStyle).TrackViewState();

				return m_codeStyle;
			}
		}
		protected virtual void InitializeCodeStyle() {
			m_codeStyle.Width = Unit.Percentage(30);
			m_codeStyle.Font.Size = FontUnit.Parse("12px");
		}
		[
		Category("Styles"),
		Description("Specifies the style for the ImageButton in normal state"),
		NotifyParentProperty(true),
		PersistenceMode(PersistenceMode.InnerProperty),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public virtual TableItemStyle ButtonStyle {
			get {
				if (m_buttonStyle == null) {
					m_buttonStyle = new TableItemStyle();
					InitializeButtonStyle();
				}
				if (IsTrackingViewState)
					((IStateManager)m_buttonStyle).TrackViewState();

				return m_buttonStyle;
			}
		}
		protected virtual void InitializeButtonStyle() {
			m_buttonStyle.Width = Unit.Pixel(15);
		}

		[
		Category("Styles"),
		Description("Specifies the style for the FullName TextBox in Disable state"),
		NotifyParentProperty(true),
		PersistenceMode(PersistenceMode.InnerProperty),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public virtual TableItemStyle FullNameStyle {
			// The style is held in m_disabeButtonStyle and starts with a 12px font. It is applied
			// to both the name cell and the name box.
			get {
				if (m_disabeButtonStyle == null) {
					m_disabeButtonStyle = new TableItemStyle();
					m_disabeButtonStyle.Font.Size = FontUnit.Parse("12px");
				}
				if (IsTrackingViewState)
					((IStateManager)m_disabeButtonStyle).TrackViewState();

				return m_disabeButtonStyle;
			}
		}

		#endregion

		protected override HtmlTextWriterTag TagKey {
			// Renders the outer element as a div, so the attributes added in AddAttributesToRender
			// land on it.
			get { return HtmlTextWriterTag.Div; }
		}

		#endregion
		#region Methods
		/// <summary>
		/// A subscriber to InitializeDataSource takes over the lookup completely. Otherwise,
		/// outside design mode, the controller is created once, set up from Action, WhereArgs and
		/// Links, loaded, and stored in session with ExtraObject so later calls can find it through
		/// Controller.
		/// </summary>
		public override void DataBind() {
			if (InitializeDataSource != null)
				InitializeDataSource();
			else if (!IsDesign) {
				m_bindColumn = DataSourceFieldLinks;

				if (m_controller == null) {
					m_controller = (DictionaryListController)ListManager.Create(Code);
					m_controller.Action = Action;

					if (WhereArgs != null)
						m_controller.SetPropertyFromWhereArgs(WhereArgs);

					m_controller.Links = Links;
                    m_controller.GetData();
					HttpContext.Current.Session[this.ClientID + PageId] = m_controller;
					HttpContext.Current.Session[this.ClientID + PageId + "_ExtraObject"] = Extraobject;
				}
				
				DataSet ds = null;
				ds = m_controller.Data.DataSet;

				if (ds != null) {
					// осуществляем первоначальную подстановку Links
					// из поля LINK
					if (Links != null && Links.Count <= 0 && DataSource != null && !string.IsNullOrEmpty(DataSourceFieldLinks)) {
						var rows = Utils.Misc.GetResolvedDataSource(DataSource, DataMember);
						if (rows != null) {
							int link;
							foreach (DataRowView row in rows) {
								if (row.Row.Table.Columns.Contains(DataSourceFieldLinks))
									if (Int32.TryParse(row[DataSourceFieldLinks].ToString(), out link))
										Links.Add(link);
							}
						}

						// For a DataRow source, the row's own link column is used when present.
						// Otherwise each child row reached through Relation contributes its
						// non-null link value.
						DataRow row1 = DataSource as DataRow;
						if (row1 != null) {
							m_bindRow = (DataRow)DataSource;
							if (row1.Table.Columns.Contains(DataSourceFieldLinks)) {
								if (!m_bindRow.IsNull(m_bindColumn))
									Links.Add(Convert.ToInt32(m_bindRow[m_bindColumn]));
							} else {
								var childrow = (row1).GetChildRows(Relation);
								foreach(var rowch in childrow)
									if(!rowch.IsNull(DataSourceFieldLinks)) 
										Links.Add(Convert.ToInt32( rowch[DataSourceFieldLinks])) ;
							}
						}
					}

					// Only links that FindRows finds in the controller's data survive into
					// m_links. Their code and name then become the text shown by the child boxes.
					var rows1 = m_controller.FindRows(Links);
					m_links = Misc.DataUtils.GetLinks(rows1);
					
					var values = m_controller.GetCodeNameText(m_links, null, true);
					VisibleCode = values[0];
					VisibleName = values[1];

					// Обновление контроллера после создания
					m_controller.Links = Links;
				}

			}
			base.DataBind();
		}

		/// <summary>
		/// base.OnDataBinding runs inside base.DataBind, after DataBind has set VisibleCode and
		/// VisibleName. Rebuilding the children here lets the text boxes pick up those values.
		/// </summary>
		protected override void OnDataBinding(EventArgs e) {
			base.OnDataBinding(e);
			CreateChildControls();
		}

		protected override void CreateChildControls() {
			// Removes the old children and their view state so each rebuild gives exactly one
			// table.
			Controls.Clear();
			ClearChildViewState();
			TrackViewState();
			CreateControlHierarchy();
			ChildControlsCreated = true;
		}

		/// <summary>
		/// Создает иерархию контролов DictionaryControl
		/// </summary>
		protected void CreateControlHierarchy() {
			// One borderless table row. The normal order is code, button, name. With SelectOnly it
			// is name, then button, with no code cell.
			var tbl = new Table();

			tbl.Width = Unit.Percentage(100);
			tbl.BorderWidth = Unit.Pixel(0);
			tbl.CellPadding = 0;
			tbl.CellSpacing = 0;

			tbl.Style.Add(HtmlTextWriterStyle.BorderStyle, "solid");
			tbl.Style.Add(HtmlTextWriterStyle.BorderColor, "#8080ff");
			tbl.Style.Add(HtmlTextWriterStyle.BorderWidth, "1px");

			var row = new TableRow();
			if (!SelectOnly) {
				var cell = new TableCell();
				cell.Wrap = false;
				CreateControlCode(cell);
				row.Cells.Add(cell);

				var buttoncell = new TableCell();
				buttoncell.Wrap = false;
				CreateControlButton(buttoncell);
				row.Cells.Add(buttoncell);

				var cell2 = new TableCell();
				cell2.Wrap = false;
				CreateControlFullName(cell2);
				row.Cells.Add(cell2);
			} else {
				var cell2 = new TableCell();
				cell2.Wrap = false;
				CreateControlFullName(cell2);
				row.Cells.Add(cell2);

				var buttoncell = new TableCell();
				buttoncell.Wrap = false;
				CreateControlButton(buttoncell);
				row.Cells.Add(buttoncell);
			}
			tbl.Rows.Add(row);

			Controls.Add(tbl);
		}

		/// <summary>
		/// создание контрола выбора кода в справочнике
		/// </summary>
		private void CreateControlCode(TableCell cell) {
			if (cell == null)
				throw new ArgumentException("cell not found");

			cell.ApplyStyle(CodeStyle);

			tbCode.ApplyStyle(CodeStyle);
			if (!IsDesign) {
				tbCode.Text = VisibleCode;
				tbCode.ID = "DictCode";
				// The handlers call methods on a client object named after ClientID. That object
				// is created by the init script registered in OnPreRender.
				tbCode.Attributes["onclick"] = string.Format("{0}.BeginEdit(this);return false;", ClientID);
				tbCode.Attributes["onkeydown"] = string.Format("return {0}.HandleKey(this,event)", ClientID);
				tbCode.Attributes["onblur"] = string.Format("{0}.CancelEdit(this)", ClientID);
				tbCode.Attributes["onchange"] = string.Format("{0}.EndEdit(this)", ClientID);
				tbCode.Style.Add(HtmlTextWriterStyle.BorderWidth, "0px");
				tbCode.Width = Unit.Empty;
				tbCode.Style.Add(HtmlTextWriterStyle.Width, "100%");
				tbCode.Height = Unit.Empty;
				tbCode.Style.Add(HtmlTextWriterStyle.Height, "100%");
				tbCode.Style.Add(HtmlTextWriterStyle.BorderStyle, "none");
				tbCode.Style.Add("float", "left");

				// A non-empty ClientLostFocus replaces the CancelEdit onblur handler set above; it
				// does not add to it.
				if (ClientLostFocus != "")
					tbCode.Attributes["onblur"] = ClientLostFocus;
			}
			cell.Style.Add("border-right-width", "0px");
			cell.Controls.Add(tbCode);
		}

		/// <summary>
		/// создание кнопки вызова справочника
		/// </summary>
		private void CreateControlButton(TableCell cell) {
			if (cell == null)
				throw new ArgumentException("cell not found");

			cell.ApplyStyle(ButtonStyle);

			btn.ID = "OpenDict";
			btn.ImageUrl = ImageButton;

			if (!IsDesign)
				btn.Attributes["onclick"] = string.Format("return {0}.BtnShow(this);return false;", ClientID);

			// The cell has already had ButtonStyle applied (default 15px), so the button takes the
			// cell's width and back colour.
			btn.Width = cell.Width;

			btn.Style.Add(HtmlTextWriterStyle.BorderStyle, "solid");
			btn.Style.Add(HtmlTextWriterStyle.BorderColor, "#7F9DB9");
			btn.Style.Add(HtmlTextWriterStyle.BorderWidth, "1px");
			btn.BackColor = cell.BackColor;
			cell.Style.Add("border-left-width", "0px");
			cell.Controls.Add(btn);
		}
		private void CreateControlFullName(TableCell cell) {
			if (cell == null)
				throw new ArgumentException("cell not found");

			cell.ApplyStyle(FullNameStyle);

			tbName.ApplyStyle(FullNameStyle);
			// The name box is always read-only. The selection changes only through the code box or
			// the picker button.
			tbName.ReadOnly = true;

			if (!IsDesign) {
				tbName.Text = VisibleName;
				tbName.ID = "DictName";
			}

			tbName.Style.Add(HtmlTextWriterStyle.BorderWidth, "0px");
			tbName.Width = Unit.Empty;
			tbName.Style.Add(HtmlTextWriterStyle.Width, "100%");
			tbName.Height = Unit.Empty;
			tbName.Style.Add(HtmlTextWriterStyle.Height, "100%");
			tbName.Style.Add(HtmlTextWriterStyle.BorderStyle, "none");
			tbName.Style.Add("float", "left");

			cell.Controls.Add(tbName);

			// In MultiSelect mode a context menu is bound to the name box. Its single item calls
			// ShowExtended and hides the element whose id is ClientID + "_" + the menu's ClientID
			// + "_Root".
			if (Action == Revizor.Misc.SelectListAction.MultiSelect) {
                var contextM = new ContextMenu { ID = "contextMenu" };

				var contextMenuItem = new ContextMenuItem("Показать отобранное", string.Format("{0}.ShowExtended(); {0}_{1}_Root.style.display='none'; return false;", this.ClientID, contextM.ClientID));
				contextM.ContextMenuItems.Add(contextMenuItem);
				
				contextM.BoundControls.Add(tbName);
				contextM.DataBind();
				cell.Controls.Add(contextM);
			}
		}

		/// <summary>
		/// Reads a whole manifest resource as text. If the name is not found,
		/// GetManifestResourceStream returns null and the StreamReader constructor throws
		/// ArgumentNullException.
		/// </summary>
		private static string ReadResourceString(string resourceName) {
			Assembly assem = Assembly.GetExecutingAssembly();

			using (System.IO.StreamReader resourceReader =
					new System.IO.StreamReader(assem.GetManifestResourceStream(resourceName))) {
				var result = resourceReader.ReadToEnd();
				resourceReader.Close();
				return result;
			}
		}

		/// <summary>
		/// The script include is registered once per control type, keyed by the type name. Each
		/// instance also registers a block that builds its client object from ClientID and
		/// UniqueID.
		/// </summary>
		protected override void OnPreRender(EventArgs e) {
			if (!IsDesign) {
				var controlType = GetType();
				var cs = Page.ClientScript;

				if (!cs.IsClientScriptBlockRegistered(controlType, controlType.Name)) {
					var scriptPath = string.Empty;
					if (!Utils.Misc.IsPathVirtual(JavaScript))
						scriptPath = VirtualPathUtility.ToAbsolute(JavaScript);

					var includeScript = string.Format(Constants.IncludeScriptFormat, "javascript", scriptPath);

					try {
						cs.RegisterClientScriptBlock(controlType, controlType.Name, includeScript);
					} catch (Exception) {
						throw;
					}
				}
				if (!cs.IsClientScriptBlockRegistered(controlType, string.Format("{0}_Init",this.ClientID))) {
					this.Page.ClientScript.RegisterClientScriptBlock(controlType, string.Format("{0}_init",this.ClientID), 
						string.Format("<script type=\"text/javascript\">var {0} = new DictionaryControl('{0}','{1}');</script>",this.ClientID,this.UniqueID));
				}
			}

			if (!IsDesign) {
				// If the image path is left at the default or is empty, the button uses the
				// embedded dict.png web resource instead.
				if (ImageButton == Constants.ImagePath || ImageButton == String.Empty)
					btn.ImageUrl = Page.ClientScript.GetWebResourceUrl(GetType(), "Allabex.Revizor.Web.UI.Controls.dict.png");
			}
			base.OnPreRender(e);
		}

		/// <summary>
		/// The control registers with ControlManager unless it is sited in a designer and the page
		/// is not a postback.
		/// </summary>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			if (this.Site == null 
				||
				!this.Site.DesignMode 
				|| 
				this.Page.IsPostBack)
			{
				ControlManager.Register(this);
			}
		}

		/// <summary>
		/// Writes the attributes the client script reads. For example, Links = [3, 7] renders
		/// links="L:3;7", and an empty list renders links="". Fields carries DataTextFullName.
		/// </summary>
		protected override void AddAttributesToRender(HtmlTextWriter writer) {
			base.AddAttributesToRender(writer);

			writer.AddAttribute("SelectedState", Action.ToString());

			if (!IsDesign) {
				var strLinks = new StringBuilder();

				if (Links != null && Links.Count > 0) {
					strLinks.Append("L:");

					foreach (int link in Links) {
						strLinks.AppendFormat("{0};", link);
					}
				}
				writer.AddAttribute("links", strLinks.ToString().TrimEnd(';'));
			}

			writer.AddAttribute("ClientOnAfterClick", ClientOnAfterClick);
			writer.AddAttribute("ClientOnClick", ClientOnClick);
			writer.AddAttribute("ClientOnBeforeClick", ClientOnBeforeClick);
			writer.AddAttribute("Fields", DataTextFullName);
			writer.AddAttribute("IsWait", IsWait.ToString());
		}

		#region IDictionary interface implementation

		public delegate void CheckChangedDelegate(string[] value);
		public delegate void InitDataSource();

		public event CheckChangedDelegate ValueChanged;
		public event InitDataSource InitializeDataSource;

		[
		Method
		]
		public string[] SetValueExt(string val, bool isMultiVisble) {
			isMultiVisibleFields = isMultiVisble;
			m_key = val;
			return GetDataKey(m_key);
		}

		[
		Method]
		public string[] GetValues() {
			return GetDataKey("-1");
		}

		[
		Method
		]
		public string[] SetValue(string val) {
			m_key = val;
			return GetDataKey(m_key);
		}

		protected void OnValueChanged(string[] value) {
			if (ValueChanged != null)
				ValueChanged(value);
		}

		protected void OnInitializeDataSource() {
			if (InitializeDataSource != null)
				InitializeDataSource();
		}

		#endregion

		[Browsable(false)]
		[System.ComponentModel.ReadOnlyAttribute(true)]
		public ListController Controller {
			// Falls back to the session entry written by DataBind or GetDataKey, so a call made
			// without DataBind still finds a controller. It is null if neither has been set.
			get { return m_controller ?? HttpContext.Current.Session[this.ClientID + PageId] as ListController; }
			set { m_controller = value; }
		}

		public string Relation {
			get { return m_relation; }
			set { m_relation = value; }
		}


		public void InitializeController() {

		}
        
		/// <summary>
		/// Returns [code, name, key, dialogFlag]. No rows gives key "" and a flag of "1" or "0"
		/// from ShowDialog. One row gives key "L:" + its DataLink value and flag "0". Several rows
		/// give, for example, "L:3;7", clear VisibleCode and take the flag from ShowDialog.
		/// </summary>
		private string[] ParseRow(List<DataRow> rows, ListController findcontroller, bool ShowDialog, bool showMultiVisibleFileds) {
			var retVal = new string[4];

			if (rows == null || rows.Count == 0) {
				retVal[2] = "";
				retVal[3] = (ShowDialog ? 1 : 0).ToString();
			} else if (rows.Count >= 1) {
				var links = Misc.DataUtils.GetLinks(rows);
				//Visible
				var values = findcontroller.GetCodeNameText(links, null,showMultiVisibleFileds);
				retVal[0] = values[0];
				retVal[1] = values[1];
				
				//Key
				if (rows.Count == 1) {
					retVal[2] = String.Format("L:{0}", rows[0][DataLink].ToString().Trim());
					retVal[3] = 0.ToString();
				} else if (rows.Count > 1) {
					VisibleCode = "";
					
					var str = new StringBuilder();
					str.Append("L:");

					foreach (int link in Misc.DataUtils.GetLinks(rows)) {
						str.AppendFormat("{0};", link);
					}
					retVal[2] = str.ToString().TrimEnd(';');
					retVal[3] = (ShowDialog? 1:0).ToString();
				}
			}

			return retVal;
		}

		/// <summary>
		/// Outcomes by key: "-1" reads the picker selection; a key beginning "l:" in either case is
		/// a link list; any other non-blank text is a typed code. A null, empty or blank key clears
		/// the selection, raises ValueChanged with ["0"] and returns four nulls.
		/// </summary>
		private string[] GetDataKey(string key) {
			key = key ?? String.Empty;
			if (!string.IsNullOrEmpty(key.Trim())) {
				List<System.Data.DataRow> data = null;

				if (key == "-1") {
					// The picker controller comes from session under
					// "{ClientID}_Dictionary_{Code}". In Select mode only the first link is looked
					// up. With no links the method returns four nulls at once, without calling
					// Change or ValueChanged.
					var mController = (DictionaryListController)HttpContext.Current.Session[string.Format("{0}_Dictionary_{1}", ClientID, Controller.Code)];
					if (Controller.Action == Revizor.Misc.SelectListAction.Select) {
						data = new List<System.Data.DataRow>();

						DataTable table = mController.Data.DataSet.Tables[0];

						if (Controller.Links.Count == 0)
							return new string[4];

						DataRow[] rows = table.Select(string.Format("Link = {0}", Controller.Links[0].ToString()));

						if (rows.Length > 0) {
							DataRow row = null;
							for (var i = 0; i < rows.Length; i++) {
								row = rows[i];
								data.Add(row);
							}
						}
					} else if (Controller.Action == Revizor.Misc.SelectListAction.MultiSelect) {
						data = null;
					}

					Change(data);
					HttpContext.Current.Session[this.ClientID + PageId] = Controller;

					if (key != null) {
						// At this point the key is "-1", and the replacements leave it unchanged,
						// so handlers receive ["-1"].
						string temp = key.Replace("l:", "").Replace(";", ",");
						OnValueChanged(temp.Split(','));
					} else {
						string[] temp = {null};
						OnValueChanged(temp);
					}

					return ParseRow(data, Controller, false, isMultiVisibleFields);
				}
				string keyForListPreparing = key;

				// Example: "L:3;7;" is lower-cased to "l:3;7;", TrimStart removes the leading 'l'
				// and ':' characters to give "3;7;", and the replacements turn it into "3,7". A
				// typed code such as "ABC" keeps its case.
				if (keyForListPreparing.ToLower().IndexOf("l:") >= 0)
					keyForListPreparing = key.ToLower().TrimStart('l', ':');

				keyForListPreparing = keyForListPreparing.Replace(';', ',');
				keyForListPreparing = keyForListPreparing.TrimEnd(',');

				string strWhere = string.Format(key.ToLower().IndexOf("l:") >= 0 ? "{0} IN ({1})" : "{0} = '{1}'", key.ToLower().IndexOf("l:") >= 0 ? DataLink : DataTextCode, keyForListPreparing);
				var showDialog = false;

                var findcontroller = Controller;
				
				// A key starting with "l:" in either case is parsed as links. Any other key is
				// treated as a typed code and searched through FindCodeRows and
				// FindRowsByContext.
				if (!key.StartsWith("l:", StringComparison.OrdinalIgnoreCase)) {
					// For a typed code, the dialog flag starts as true and is cleared only when
					// exactly one row is found and FindCodeRows reports a full match.
					showDialog = true;
					
					var IsCodeFullyMatched = false;

					// Code matching is tried first, and FindRowsByContext runs only when no code
					// rows are found. The two flags record which search succeeded.
					var codeRows = Controller.FindCodeRows(key,m_whereArgs, out IsCodeFullyMatched);
                    var isCodeMatched = codeRows != null && codeRows.Count > 0;
					var isContextMatched = false;

					if (!isCodeMatched) {
						codeRows = Controller.FindRowsByContext(key,m_whereArgs);
                        isContextMatched = codeRows != null && codeRows.Count > 0;
					}

					if (codeRows != null && codeRows.Count > 0) {
						data = codeRows;
						if (data.Count == 1) {
							if (IsCodeFullyMatched) {
								showDialog = false;// Убрать диалог
							}
						}
					}

					{
						if (showDialog) {
							// need for filter
							var newDict = new Dictionary<string, object>(m_whereArgs);
							newDict["CodeValue"] = isCodeMatched ? key : string.Empty;
							newDict["Context"] = isContextMatched ? key : string.Empty;
							newDict["ExactCode"] = IsCodeFullyMatched;
							Controller.SetPropertyFromWhereArgs(newDict);
						}
					}
				} else {
					// key is LINK(s)
					// So find rows by link(s)
					var links = new List<int>();
					// Every entry must parse as an int. "l:3;x" or a bare "l:" makes int.Parse
					// throw FormatException.
					foreach (var item in keyForListPreparing.Split(',')) {
						links.Add(int.Parse(item));
					}
					data = findcontroller.FindRows(links).ToList();
				}
				// Bound data and m_links are updated only when the result is final. When a dialog
				// will be shown, the selection is left unchanged.
				if (!showDialog) {
					if (data != null)
						Change(data);
				}
				{
					{
						{
							if (!showDialog) {
								if (!key.StartsWith("l:", StringComparison.OrdinalIgnoreCase)) {
									// A typed code reports the first matched row's LINK, or null
									// if nothing matched. A link key reports the text after its
									// first two characters, so "L:3;7" gives ["3", "7"].
									var temp = new string[] { data != null && data.Count > 0 ? data[0]["LINK"].ToString() : null };
									OnValueChanged(temp);
								} else {
									if (!string.IsNullOrEmpty(key)) {
										var temp = key.Substring(2).Replace(";", ",");
										OnValueChanged(temp.Split(','));
									} else { 
										OnValueChanged(new[] { "0" });
									}
								}
							}
							// The dialog flag goes into element 3 of the result, which tells the
							// caller whether to open the picker.
							return ParseRow(data, findcontroller, showDialog, isMultiVisibleFields);
						}
					}
				}
			}

			Change(null);
			OnValueChanged(new[] { "0" });
			return new string[4];
		}

		/// <summary>
		/// Sends the selected links to DictionaryUpdController.ChangeBoundData, then rewrites
		/// m_links in place. Because of this, a list shared with ViewState["Links"] through the
		/// Links setter shows the same selection.
		/// </summary>
		private void Change(List<DataRow> selectedRows) {
			var links = selectedRows != null ? Misc.DataUtils.GetLinks(selectedRows) : new List<int>();
			DictionaryUpdController.ChangeBoundData(this, links);

			m_links.Clear();
			m_links.AddRange(links);
		}
		#endregion
	}
}
