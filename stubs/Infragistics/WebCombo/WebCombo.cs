// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) WebCombo control and the
// RenderProps holder its DropDownLayout (part 027) forwards to, as the application uses them.
// Written from the callers in this repo only. The combo keeps its rows in a child UltraWebGrid
// (Controls[0]); it renders the selected text and the grid as its drop-down, and a click on a grid
// row selects that row: in the browser, running ClientSideEvents.AfterSelectChange, where the page
// sets it, otherwise by postback.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebGrid;

namespace Infragistics.WebUI.WebCombo
{
	public enum ComboLoadOnDemandType { Synchronous, Accumulative }

	/// <summary>
	/// The combo's settings that the drop-down layout reads and writes.
	/// </summary>
	internal partial class RenderProps
	{
		internal readonly UltraWebGrid.UltraWebGrid grid;

		internal RenderProps(UltraWebGrid.UltraWebGrid grid)
		{
			this.grid = grid;
		}

		internal Unit DropdownWidth;
		internal Unit DropdownHeight;
		internal string Version;
		internal string BaseTableName;
	}

	public partial class WebCombo : WebControl, INamingContainer, IPostBackDataHandler
	{
		private readonly UltraWebGrid.UltraWebGrid grid = new UltraWebGrid.UltraWebGrid();
		private readonly RenderProps renderProps;
		private readonly DropDownLayout dropDownLayout;
		private readonly ClientSideEvents clientSideEvents = new ClientSideEvents();
		private bool selectionChanged;
		private int postedIndex = -1;

		public WebCombo() : base(HtmlTextWriterTag.Div)
		{
			grid.ID = "grid";
			renderProps = new RenderProps(grid);
			renderProps.combo = this;
			dropDownLayout = new DropDownLayout(renderProps);
			Controls.Add(grid);
			grid.Click += Grid_Click;
		}

		private void Grid_Click(object sender, ClickEventArgs e)
		{
			if (e.Row.Index != SelectedIndex)
			{
				SelectedIndex = e.Row.Index;
				OnSelectedRowChanged();
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// A pick that the page handles in the browser (AfterSelectChange) does not post back; the
			// pick posted with the form stays the selection over what the page's Load set.
			if (ClientSideEvents.AfterSelectChange.Length > 0)
			{
				grid.Click -= Grid_Click;
				if (postedIndex >= 0)
					SelectedIndex = postedIndex;
			}
		}

		public event EventHandler SelectedRowChanged;

		public ClientSideEvents ClientSideEvents { get { return clientSideEvents; } }
		public DropDownLayout DropDownLayout { get { return dropDownLayout; } }
		public object DataSource { get; set; }
		public string DataMember { get; set; }
		public string DataTextField { get; set; }
		public string DataValueField { get; set; }

		public int SelectedIndex
		{
			get { object o = ViewState["SelectedIndex"]; return o == null ? -1 : (int)o; }
			set { ViewState["SelectedIndex"] = value; }
		}

		public UltraGridRow SelectedRow
		{
			get { return SelectedIndex >= 0 && SelectedIndex < grid.Rows.Count ? grid.Rows[SelectedIndex] : null; }
			set { SelectedIndex = value == null ? -1 : value.Index; }
		}

		public object DataValue
		{
			get { return CellValue(SelectedRow, DataValueField); }
		}

		public string DisplayValue
		{
			get { return Convert.ToString(CellValue(SelectedRow, DataTextField)); }
		}

		/// <summary>
		/// The cell of the value column that holds the value, or null.
		/// </summary>
		public UltraGridCell FindByValue(object value)
		{
			string s = Convert.ToString(value, CultureInfo.InvariantCulture);
			foreach (UltraGridRow row in grid.Rows)
			{
				UltraGridCell cell = row.Cells.FromKey(DataValueField);
				if (cell != null && Convert.ToString(cell.Value, CultureInfo.InvariantCulture) == s)
					return cell;
			}
			return null;
		}

		private static object CellValue(UltraGridRow row, string key)
		{
			if (row == null || string.IsNullOrEmpty(key))
				return null;
			UltraGridCell cell = row.Cells.FromKey(key);
			return cell == null ? null : cell.Value;
		}

		public override void DataBind()
		{
			OnDataBinding(EventArgs.Empty);
			grid.DataSource = DataSource;
			grid.DataMember = DataMember;
			grid.DataBind();
		}

		protected virtual void OnSelectedRowChanged()
		{
			if (SelectedRowChanged != null)
				SelectedRowChanged(this, EventArgs.Empty);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (Page != null)
				Page.RegisterRequiresPostBack(this);
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			if (ID == null)
				writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			// A row clicked in the drop-down becomes the selection (its index in the hidden field, its
			// text in the box) and AfterSelectChange runs with the combo's id.
			if (ClientSideEvents.AfterSelectChange.Length > 0)
				writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "var r=event.target.closest('tr');if(!r)return;var f=this.getElementsByTagName('input');" +
					"f[0].value=r.id.substring(r.id.lastIndexOf('_')+1);f[1].value=r.textContent.trim();" + ClientSideEvents.AfterSelectChange + "('" + ClientID + "');");
			base.AddAttributesToRender(writer);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			writer.AddAttribute(HtmlTextWriterAttribute.Value, SelectedIndex.ToString(CultureInfo.InvariantCulture));
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
			writer.AddAttribute(HtmlTextWriterAttribute.ReadOnly, "readonly");
			writer.AddAttribute(HtmlTextWriterAttribute.Value, DisplayValue ?? string.Empty);
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
			if (!renderProps.DropdownWidth.IsEmpty)
				grid.Width = renderProps.DropdownWidth;
			if (!renderProps.DropdownHeight.IsEmpty)
				grid.Height = renderProps.DropdownHeight;
			grid.RenderControl(writer);
		}

		bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			int index;
			string text = postCollection[postDataKey];
			if (text != null)
				ReadPostedData(text);
			if (text == null || !int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) || (postedIndex = index) == SelectedIndex)
				return false;
			SelectedIndex = index;
			selectionChanged = true;
			return true;
		}

		void IPostBackDataHandler.RaisePostDataChangedEvent()
		{
			if (selectionChanged)
			{
				selectionChanged = false;
				OnSelectedRowChanged();
			}
		}
	}
}
