/*
 * Renders three checkboxes for internal, incoming and outgoing document kinds inside a div and
 * nobr wrapper. A byte flag value kept in view state decides which boxes start checked.
 * CreateChildControls builds the table, uses FilterTypes to decide which boxes are enabled, then
 * uses DBTypes to set their final checked state, and applies ReadOnly last. On the client,
 * OnPreRender includes the shared doctype script and creates one script object per ClientID, which
 * the rendered onClick attribute calls. SetValue writes a chosen value back into a bound DataRow.
 */
namespace Allabex.Revizor.Web.UI.Controls
{
	using Allabex.Core.Logging;
	using Allabex.Revizor.Misc;
	using Allabex.Revizor.Web.UI;
	using Allabex.Revizor.Web.UI.Controls.Designer;
	using Allabex.Revizor.Web.UI.Styles;
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	[ToolboxData("<{0}:DocTypesControl runat=server></{0}:DocTypesControl>")]
	[Designer(typeof(DocTypesControlDesigner))]
	[DefaultProperty("Text")]
	public class DocTypesControl : WebControl
	{
		[DefaultValue("")]
		[Localizable(true)]
		[Bindable(true)]
		[Category("Appearance")]
		public string Text
		{
			get
			{
				string s = (string)ViewState["Text"];
				return ((s != null) ? s : string.Empty);
			}
			set
			{
				ViewState["Text"] = value;
			}
		}

		[Localizable(true)]
		[Bindable(true)]
		[Category("Value")]
		[DefaultValue("")]
		public byte DBTypes
		{
			get
			{
				// When view state has no entry, the value reads as 0, and CreateControls then
				// finds no flags set.
				object o = ViewState["DBTypes"];
				byte dbType = 0;
				if (o != null)
					dbType = (byte)o;
				return dbType;
			}
			set
			{
				ViewState["DBTypes"] = value;
			}
		}

		[DefaultValue("")]
		[Category("Value")]
		[Bindable(true)]
		[Localizable(true)]
		public DocType FilterTypes
		{
			get
			{
				// When view state has no entry, the value reads as the zero DocType value.
				object o = ViewState["FilterTypes"];
				DocType dbType = (o == null ? 0 : (DocType)o);
				return dbType;
			}
			set
			{
				ViewState["FilterTypes"] = value;
			}
		}

		[Description("Действия по умлочанию после клика")]
		[Category("ClientScripts")]
		[Browsable(false)]
		public string ClientOnAfterClick
		{
			get
			{
				object str = ViewState["_ClientOnAfterClick"];
				if (str == null)
					return string.Empty;
				else
					return str as string;
			}
			set
			{
				ViewState["_ClientOnAfterClick"] = value;
			}
		}

		public string GetJavaScript
		{
			get
			{
				if (!IsDesign)
				{
					// Resolves the URL of the embedded doctype.js resource. In design mode the
					// empty string comes back instead, so the designer never touches
					// Page.ClientScript.
					return Page.ClientScript.GetWebResourceUrl(GetType(), "Allabex.Revizor.Web.UI.Scripts.doctype.js");
				}
				return string.Empty;
			}

		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			base.AddAttributesToRender(writer);
			// Passes the raw numeric flag value to the client script; for example, a DBTypes of 3
			// renders as dbtypes="3".
			writer.AddAttribute("dbtypes", DBTypes.ToString());
			// Calls the per-instance script object that OnPreRender declares under the ClientID.
			writer.AddAttribute("onClick", string.Format("{0}_DocTypeControl.OnChange()", ClientID));
			writer.AddAttribute("ClientOnAfterClick", ClientOnAfterClick);
		}

		public override void RenderBeginTag(HtmlTextWriter writer)
		{
			// Wraps the control's own tag in a div and a nobr. RenderEndTag must close them in
			// reverse order, the control tag first, so the three nested tags stay balanced.
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.RenderBeginTag(HtmlTextWriterTag.Nobr);
			base.RenderBeginTag(writer);
		}

		public override void RenderEndTag(HtmlTextWriter writer)
		{
			base.RenderEndTag(writer);
			writer.RenderEndTag();
			writer.RenderEndTag();
		}

		protected override void CreateChildControls()
		{
			// Child view state is cleared and tracking restarted before the boxes are added.
			// SetReadOnly runs last, so its onclick handlers land on boxes whose state
			// CreateControls has just set.
			ClearChildViewState();
			TrackViewState();
			CreateControls();
			SetReadOnly();
		}

		protected bool m_readonly = false;

		public bool ReadOnly
		{
			get
			{
				return m_readonly;
			}
			set
			{
				m_readonly = value;
				SetReadOnly();
			}
		}

		/// <summary>
		/// The boxes are created with the control rather than in CreateControls, so SetReadOnly and
		/// the ReadOnly setter can reach them before child controls exist.
		/// </summary>
		private CheckBox chbInternal = new CheckBox(), chbIn = new CheckBox(), chbOut = new CheckBox();

		protected virtual void SetReadOnly()
		{
			// Adding onclick="return false;" cancels the toggle in the browser, so read-only boxes
			// keep the state CreateControls gave them. Nothing is done while m_readonly is false.
			if (m_readonly)
			{
				if (chbInternal != null)
				{
					chbInternal.Attributes.Add("onclick", "return false;");
				}

				if (chbIn != null)
				{
					chbIn.Attributes.Add("onclick", "return false;");
				}


				if (chbOut != null)
				{
					chbOut.Attributes.Add("onclick", "return false;");
				}
			}
		}
		private object m_dataSource;
		[Method]
		public void SetValue(int dbTypes)
		{
			// Only a DataRow with a non-empty DataMember is updated. Zero or negative values are
			// written as DBNull: SetValue(0) clears the column, while SetValue(5) stores 5.
			if ((m_dataSource is DataRow) && (!string.IsNullOrEmpty(m_dataMember)))
			{
				(m_dataSource as DataRow)[m_dataMember] = dbTypes > 0 ? (object)dbTypes : DBNull.Value;
			}
		}

		public object DataSource
		{
			get
			{
				return m_dataSource;
			}
			set
			{
				m_dataSource = value;
			}
		}

		private string m_dataMember;

		public string DataMember
		{
			get
			{
				return m_dataMember;
			}
			set
			{
				m_dataMember = value;
			}
		}

		protected virtual void CreateControls()
		{
			// Создаем таблицу для расположения элементов управления
			Table tbl = new Table();
			tbl.CellPadding = 0;
			tbl.CellSpacing = 0;

			TableRow chbControlsRow = new TableRow();
			TableCell chbControlsCell = new TableCell();
			chbInternal.Text = "Внутренний";
			// Each box's ID is built from the control's ID, so every instance gets distinct child
			// IDs.
			chbInternal.ID = ID + "_chbInternal";
			chbInternal.ApplyStyle(StyleProject.GetStyle);
			chbControlsCell.Controls.Add(chbInternal);
			chbControlsRow.Cells.Add(chbControlsCell);

			TableCell chbIncomCell = new TableCell();
			chbIn.Text = "Входящий";
			chbIn.ID = ID + "_chbIn";
			chbIn.ApplyStyle(StyleProject.GetStyle);
			chbIncomCell.Controls.Add(chbIn);
			chbControlsRow.Cells.Add(chbIncomCell);

			TableCell chbOutCell = new TableCell();
			chbOut.Text = "Исходящий";
			chbOut.ID = ID + "_chbOut";
			chbOut.ApplyStyle(StyleProject.GetStyle);
			chbOutCell.Controls.Add(chbOut);
			chbControlsRow.Cells.Add(chbOutCell);
			tbl.Rows.Add(chbControlsRow);
			Controls.Add(tbl);

			try
			{
				// A box is checked and enabled only when FilterTypes includes its flag. When
				// FilterTypes is exactly one flag, all three boxes are disabled, which fixes the
				// selection to that kind.
				if (FilterTypes != DocType.Undefined)
				{
					chbInternal.Checked = chbInternal.Enabled = ((FilterTypes & DocType.Internal) == DocType.Internal);
					chbIn.Checked = chbIn.Enabled = ((FilterTypes & DocType.Incoming) == DocType.Incoming);
					chbOut.Checked = chbOut.Enabled = ((FilterTypes & DocType.Outgoing) == DocType.Outgoing);
					if ((FilterTypes == DocType.Internal) || (FilterTypes == DocType.Outgoing) || (FilterTypes == DocType.Incoming))
					{
						chbOut.Enabled = false;

						chbIn.Enabled = false;

						chbInternal.Enabled = false;

					}
				}

				DocType currentDBType = (DocType)DBTypes;
				// A box ends checked if DBTypes has its flag and the box is still enabled, or if
				// FilterTypes is exactly that flag. Example: with FilterTypes = Internal and
				// Incoming set in DBTypes, all boxes are disabled, so Internal ends checked and
				// Incoming unchecked. With FilterTypes equal to Undefined, the boxes keep their
				// default enabled state, and DBTypes alone decides.
				bool dbTypesMask = ((currentDBType & DocType.Internal) == DocType.Internal && chbInternal.Enabled) || FilterTypes == DocType.Internal;
				if (chbInternal.Checked != dbTypesMask)
				{
					chbInternal.Checked = dbTypesMask;
				}

				dbTypesMask = ((currentDBType & DocType.Incoming) == DocType.Incoming && chbIn.Enabled == true) || FilterTypes == DocType.Incoming;
				if (chbIn.Checked != dbTypesMask)
				{
					chbIn.Checked = dbTypesMask;
				}

				dbTypesMask = ((currentDBType & DocType.Outgoing) == DocType.Outgoing && chbOut.Enabled == true) || FilterTypes == DocType.Outgoing;

				if (chbOut.Checked != dbTypesMask)
				{
					chbOut.Checked = dbTypesMask;
				}

			}
			catch (Exception ex)
			{
				// A failure here is logged, not rethrown, and the boxes keep whatever state they
				// had reached.
				Loggers.Main.Error("Ощибка в устновке DocType", ex);
			}
		}

		internal bool IsDesign
		{
			get
			{
				// Design time is detected when the control, its site or the page's site reports
				// design mode; any one of them is enough.
				if (DesignMode == false && (Site == null || Site.DesignMode == false) && (Page == null || Page.Site == null || Page.Site.DesignMode == false))

				{
					return false;
				}

				return true;
			}
		}

		protected override void OnPreRender(System.EventArgs e)
		{
			if (!IsDesign)
			{
				Type type = GetType();
				ClientScriptManager cs = this.Page.ClientScript;
				// The shared script is included for the page. Each instance then gets its own
				// object, constructed with its ClientID and named after it.
				if (!cs.IsClientScriptBlockRegistered(type, "DocTypeControl"))
				{
					cs.RegisterClientScriptInclude("DocTypeControl", GetJavaScript);
				}
				if (!cs.IsClientScriptBlockRegistered(type, String.Format("{0}_Init", ClientID)))
				{
					this.Page.ClientScript.RegisterClientScriptBlock(type, String.Format("{0}_init", ClientID), String.Format(@"<script type=""text/javascript"">var {0}_DocTypeControl = new DocTypeControl('{1}');</script>", ClientID, ClientID));
				}
			}
			base.OnPreRender(e);
		}
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Registration with ControlManager is skipped only for a sited control that is in
			// design mode on a request that is not a postback.
			if (Site == null || !Site.DesignMode || Page.IsPostBack)
			{
				ControlManager.Register(this);
			}

		}
	}
}
