// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) UltraWebGrid control, as the
// application (parts 008, 034, 035) uses it. Written from the callers in this repo only.
// It renders its bands, columns and rows as an HTML table, keeps its columns, rows, selection,
// sorting, page and page size across a postback (view state), and raises the server events the
// pages handle.
// Postback protocol of this stand-in: the hidden field named after the grid holds the indexes of
// the selected rows ("1,3"; a child row as "<row>.<child>"); an editable cell posts an input named
// "<grid>$r<row>$<column key>" (of a child row "<grid>$r<row>_<child>$<column key>");
// links post back "sort:<band>:<column>", "click:<row>:<column>", "page:<page number from 1>" and
// "expand:<row>" (the +/- of a row with child rows, which shows or hides them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

namespace Infragistics.WebUI.UltraWebGrid
{
	[ParseChildren(true), PersistChildren(false)]
	public partial class UltraWebGrid : BaseDataList, INamingContainer, IPostBackDataHandler, IPostBackEventHandler
	{
		private readonly UltraGridLayout layout;
		private readonly RowsCollection rows;
		private bool bound;
		private readonly List<UltraGridCell> updatedCells = new List<UltraGridCell>();
		private bool selectionChanged;

		public UltraWebGrid()
		{
			layout = new UltraGridLayout(this);
			rows = new RowsCollection(this);
		}

		public UltraWebGrid(string id) : this()
		{
			ID = id;
		}

		public event InitializeDataSourceEventHandler InitializeDataSource;
		public event InitializeLayoutEventHandler InitializeLayout;
		public event InitializeRowEventHandler InitializeRow;
		public event UpdateCellEventHandler UpdateCell;
		public event SortColumnEventHandler SortColumn;
		public event ClickEventHandler Click;
		public event SelectedRowsEventHandler SelectedRowsChange;
		public event ActiveRowChangeEventHandler ActiveRowChange;
		public event PageIndexChangedEventHandler PageIndexChanged;

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public UltraGridLayout DisplayLayout { get { return layout; } }

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public BandsCollection Bands { get { return layout.Bands; } }

		public ColumnsCollection Columns { get { return Bands[0].Columns; } }

		/// <summary>
		/// Script the grid leaves to run after its own markup; this grid writes its script inline,
		/// so it leaves none.
		/// </summary>
		internal System.Text.StringBuilder RenderedPostJavaScript { get; set; }

		public RowsCollection Rows { get { return rows; } }

		/// <summary>
		/// Sets the grid's properties from a preset XML file: each element names a property of the
		/// object above it (the root stands for the grid) and each attribute sets a property of
		/// that object, e.g. &lt;Grid&gt;&lt;DisplayLayout RowSelectorsDefault="No"/&gt;&lt;/Grid&gt;.
		/// </summary>
		public void LoadPreset(string fileName, bool resetProperties)
		{
			Presets.Load(this, fileName);
		}

		protected override HtmlTextWriterTag TagKey
		{
			get { return HtmlTextWriterTag.Div; }
		}

		/// <summary>
		/// Called by DataBind (through OnDataBinding): binds the grid to its data source.
		/// </summary>
		protected override void CreateControlHierarchy(bool useDataSource)
		{
			if (useDataSource)
				Bind();
		}

		protected override void PrepareControlHierarchy()
		{
		}

		protected override void CreateChildControls()
		{
			// The template cells are made when the rows are (Bind, LoadViewState).
		}

		protected override void Render(HtmlTextWriter writer)
		{
			RenderBeginTag(writer);
			RenderContents(writer);
			RenderEndTag(writer);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// On a first request the grid asks for its data once it has loaded (after the page's
			// Load): the page's LoadComplete finds its rows and columns.
			if (!bound && Page != null && !Page.IsPostBack)
				Bind();
		}

		protected override void OnPreRender(EventArgs e)
		{
			// bound before the PreRender event, whose handlers apply the saved settings
			// (GridUtils.LoadProfile) to the bands and columns.
			if (!bound)
				Bind();
			base.OnPreRender(e);
			if (Page != null)
				Page.RegisterRequiresPostBack(this);
		}

		#region binding

		/// <summary>
		/// Asks the page for the data source (InitializeDataSource), makes the columns and rows
		/// from it, then lets the page lay out the grid (InitializeLayout) and each row
		/// (InitializeRow). Rows set from code or kept from the last request stay when no data
		/// source is given (and no layout event is raised then).
		/// </summary>
		private void Bind()
		{
			bound = true;
			OnInitializeDataSource(new UltraGridEventArgs());
			DataView view = DataRows.ToView(DataSource, DataMember);
			List<int> selected = SelectedIndexes();
			List<int> expanded = new List<int>();
			foreach (UltraGridRow r in rows)
				if (r.Expanded)
					expanded.Add(r.Index);
			int active = layout.ActiveRow != null ? layout.ActiveRow.Index : -1;
			if (DataSource != null)
			{
				rows.Clear();
				ClearTemplates();
				if (view != null)
					MakeColumns(Bands[0], view.Table);
				else
					MakeColumns(Bands[0], DataRows.Enumerate(DataSource, null));
			}
			// Columns that came back from view state but not from the data source were added by the
			// layout code: they are set aside while the layout event runs again, so that the event
			// lays out the grid as on the first request and a column it adds again is not doubled;
			// those it does not add again are put back after it.
			List<UltraGridColumn> restored = new List<UltraGridColumn>();
			if (DataSource != null && view != null)
				foreach (UltraGridColumn c in Bands[0].Columns.ToArray())
					if (c.FromViewState && !view.Table.Columns.Contains(c.Key))
					{
						restored.Add(c);
						Bands[0].Columns.Remove(c);
					}
			// Like the binding it belongs to, the layout event comes only with a data source.
			if (DataSource != null)
				OnInitializeLayout(new LayoutEventArgs(layout));
			foreach (UltraGridColumn c in restored)
				if (Bands[0].Columns.Exists(c.Key))
					Bands[0].SortedColumns.Remove(c);
				else
					Bands[0].Columns.Add(c);
			if (DataSource != null)
			{
				if (view != null)
					FillRows(rows, Bands[0], view);
				else
					foreach (object item in DataRows.Enumerate(DataSource, null))
						AddRow(rows, Bands[0], item);
			}
			SortRows(rows);
			layout.SelectedRows.Clear();
			foreach (int i in selected)
				if (i < rows.Count)
					layout.SelectedRows.Add(rows[i]);
			foreach (int i in expanded)
				if (i < rows.Count)
					rows[i].Expanded = true;
			layout.ActiveRow = active >= 0 && active < rows.Count ? rows[active] : null;
			if (DataSource != null)
				ReorderTemplates();
			else
				InstantiateTemplates();
		}

		private void MakeColumns(UltraGridBand band, DataTable table)
		{
			if (string.IsNullOrEmpty(band.BaseTableName))
				band.BaseTableName = table.TableName;
			if (string.IsNullOrEmpty(band.Key))
				band.Key = table.TableName;
			if (!layout.AutoGenerateColumns)
				return;
			foreach (DataColumn dc in table.Columns)
			{
				UltraGridColumn column = band.Columns.FromKey(dc.ColumnName);
				if (column == null)
				{
					column = new UltraGridColumn(dc.ColumnName, dc.Caption);
					column.DataType = dc.DataType.ToString();
					band.Columns.Add(column);
				}
			}
			if (table.DataSet != null)
				foreach (DataRelation relation in table.ChildRelations)
				{
					while (Bands.Count <= band.Index + 1)
						Bands.Add(new UltraGridBand());
					MakeColumns(Bands[band.Index + 1], relation.ChildTable);
					break;
				}
		}

		private void MakeColumns(UltraGridBand band, IEnumerable items)
		{
			if (!layout.AutoGenerateColumns)
				return;
			foreach (object item in items)
			{
				foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(item))
					if (band.Columns.FromKey(p.Name) == null)
					{
						UltraGridColumn column = new UltraGridColumn(p.Name, p.DisplayName);
						column.DataType = p.PropertyType.ToString();
						band.Columns.Add(column);
					}
				break;
			}
		}

		private void FillRows(RowsCollection target, UltraGridBand band, DataView view)
		{
			DataRelation child = null;
			if (view.Table.DataSet != null && view.Table.ChildRelations.Count > 0 && Bands.Count > band.Index + 1)
				child = view.Table.ChildRelations[0];
			foreach (DataRowView drv in view)
			{
				UltraGridRow row = AddRow(target, band, drv);
				if (child != null)
					FillRows(row.Rows, Bands[band.Index + 1], drv.CreateChildView(child));
			}
		}

		private UltraGridRow AddRow(RowsCollection target, UltraGridBand band, object item)
		{
			UltraGridRow row = new UltraGridRow();
			target.Add(row);
			DataRowView drv = item as DataRowView;
			foreach (UltraGridColumn column in band.Columns)
			{
				string field = column.BaseColumnName ?? column.Key;
				object value = null;
				if (drv != null)
				{
					if (field != null && drv.DataView.Table.Columns.Contains(field))
						value = drv[field];
				}
				else if (field != null)
				{
					PropertyDescriptor p = TypeDescriptor.GetProperties(item).Find(field, true);
					if (p != null)
						value = p.GetValue(item);
				}
				UltraGridCell cell = row.Cells.FromKey(column.Key);
				cell.Value = value;
			}
			if (drv != null)
			{
				string keyField = string.IsNullOrEmpty(band.DataKeyField) ? DataKeyField : band.DataKeyField;
				DataColumn[] pk = drv.DataView.Table.PrimaryKey;
				if (!string.IsNullOrEmpty(keyField) && drv.DataView.Table.Columns.Contains(keyField))
					row.DataKey = drv[keyField];
				else if (pk.Length == 1)
					row.DataKey = drv[pk[0].ColumnName];
				else if (pk.Length > 1)
				{
					object[] key = new object[pk.Length];
					for (int i = 0; i < pk.Length; i++)
						key[i] = drv[pk[i].ColumnName];
					row.DataKey = key;
				}
			}
			if (band.Index == 0)
				for (int c = 0; c < band.Columns.Count; c++)
					AddCellItem(band.Columns[c] as TemplatedColumn, row, c);
			OnInitializeRow(new RowEventArgs(row, item));
			return row;
		}

		/// <summary>
		/// Orders the rows by the sorted columns of their band.
		/// </summary>
		private void SortRows(RowsCollection target)
		{
			UltraGridBand band = target.Band;
			if (band != null && band.SortedColumns.Count > 0)
			{
				List<UltraGridColumn> sorted = new List<UltraGridColumn>();
				foreach (UltraGridColumn c in band.SortedColumns)
					sorted.Add(c);
				target.Sort((a, b) =>
				{
					foreach (UltraGridColumn c in sorted)
					{
						bool ignoreCase = c.SortingAlgorithm == SortingAlgorithm.OrdinalIgnoreCase
							|| layout.SortCaseSensitiveDefault != Shared.DefaultableBoolean.True;
						int order = DataRows.Compare(a.Cells.FromKey(c.Key).Value, b.Cells.FromKey(c.Key).Value, ignoreCase);
						if (order != 0)
							return c.SortIndicator == SortIndicator.Descending ? -order : order;
					}
					return 0;
				});
			}
			foreach (UltraGridRow r in target)
				if (r.HasChildRows)
					SortRows(r.Rows);
		}

		private void ClearTemplates()
		{
			Controls.Clear();
			foreach (UltraGridColumn column in Columns)
			{
				TemplatedColumn tc = column as TemplatedColumn;
				if (tc != null)
					tc.CellItems.Clear();
			}
		}

		/// <summary>
		/// Makes the template cell of a row (its CellItem, CellItems[row index]), so the page
		/// finds it when the row is initialized.
		/// </summary>
		private void AddCellItem(TemplatedColumn tc, UltraGridRow row, int c)
		{
			if (tc == null || tc.CellTemplate == null)
				return;
			CellItem item = new CellItem(row.Cells.FromKey(tc.Key));
			item.ID = "ci" + row.Index.ToString(CultureInfo.InvariantCulture) + "_" + c.ToString(CultureInfo.InvariantCulture);
			tc.CellTemplate.InstantiateIn(item);
			tc.CellItems.Add(item);
			Controls.Add(item);
			// As the grid binds its template cells: the cell's controls take the row's values (DataBinding).
			item.DataBind();
		}

		private void InstantiateTemplates()
		{
			ClearTemplates();
			foreach (UltraGridRow row in rows)
				for (int c = 0; c < Columns.Count; c++)
					AddCellItem(Columns[c] as TemplatedColumn, row, c);
		}

		/// <summary>
		/// After sorting: the template cells follow their rows (CellItems by row index again).
		/// </summary>
		private void ReorderTemplates()
		{
			for (int c = 0; c < Columns.Count; c++)
			{
				TemplatedColumn tc = Columns[c] as TemplatedColumn;
				if (tc == null || tc.CellItems.Count == 0)
					continue;
				ArrayList items = new ArrayList(tc.CellItems);
				items.Sort(Comparer<object>.Create((a, b) => ((CellItem)a).Cell.Row.Index.CompareTo(((CellItem)b).Cell.Row.Index)));
				tc.CellItems.Clear();
				foreach (CellItem item in items)
				{
					item.ID = "ci" + item.Cell.Row.Index.ToString(CultureInfo.InvariantCulture) + "_" + c.ToString(CultureInfo.InvariantCulture);
					tc.CellItems.Add(item);
				}
			}
		}

		private List<int> SelectedIndexes()
		{
			List<int> list = new List<int>();
			foreach (UltraGridRow r in layout.SelectedRows)
				if (r.ParentCollection == rows && r.Index >= 0)
					list.Add(r.Index);
			return list;
		}

		#endregion

		#region events

		protected virtual void OnInitializeDataSource(UltraGridEventArgs e)
		{
			if (InitializeDataSource != null)
				InitializeDataSource(this, e);
		}

		protected virtual void OnInitializeLayout(LayoutEventArgs e)
		{
			if (InitializeLayout != null)
				InitializeLayout(this, e);
		}

		protected virtual void OnInitializeRow(RowEventArgs e)
		{
			if (InitializeRow != null)
				InitializeRow(this, e);
		}

		protected virtual void OnUpdateCell(CellEventArgs e)
		{
			if (UpdateCell != null)
				UpdateCell(this, e);
		}

		protected virtual void OnSortColumn(SortColumnEventArgs e)
		{
			if (SortColumn != null)
				SortColumn(this, e);
		}

		protected virtual void OnClick(ClickEventArgs e)
		{
			if (Click != null)
				Click(this, e);
		}

		bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			// On a postback the grid asks for its data here, before the page's Load: the pages set
			// their filters in the data source request and read them back in Page_Load.
			if (!bound)
				Bind();
			string posted = postCollection[postDataKey];
			if (posted != null)
			{
				List<UltraGridRow> sent = new List<UltraGridRow>();
				foreach (string s in posted.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					UltraGridRow row = RowFromKey(s);
					if (row != null)
						sent.Add(row);
				}
				if (SelectedKeys() != string.Join(",", sent.ConvertAll(RowKey).ToArray()))
				{
					layout.SelectedRows.Clear();
					foreach (UltraGridRow row in sent)
						layout.SelectedRows.Add(row);
					layout.ActiveRow = sent.Count > 0 ? sent[0] : null;
					selectionChanged = true;
				}
			}
			foreach (int r in PageRowIndexes())
			{
				UltraGridRow row = rows[r];
				LoadCells(row, Columns, r, -1, postCollection);
				// The cells of the child rows shown under an expanded row.
				if (row.HasChildRows && row.Expanded && Bands.Count > 1)
					for (int cr = 0; cr < row.Rows.Count; cr++)
						LoadCells(row.Rows[cr], Bands[1].Columns, r, cr, postCollection);
			}
			return selectionChanged || updatedCells.Count > 0;
		}

		private void LoadCells(UltraGridRow row, ColumnsCollection columns, int r, int child, NameValueCollection postCollection)
		{
			foreach (UltraGridColumn column in columns)
			{
				if (!CanEdit(column) || column.Hidden)
					continue;
				string name = CellInputName(r, child, column);
				string text = postCollection[name];
				UltraGridCell cell = row.Cells.FromKey(column.Key);
				if (IsCheckBox(column))
				{
					bool was = IsChecked(cell.Value);
					bool now = text != null;
					if (was != now)
					{
						cell.Value = now;
						updatedCells.Add(cell);
					}
				}
				else if (text != null && column.Type == ColumnType.DropDownList && column.ValueList != null)
				{
					// A drop-down posts the data value of the chosen item.
					ValueListItem item = column.ValueList.ValueListItems.FindByDataValue(text);
					if (item != null && text != Convert.ToString(cell.Value, CultureInfo.InvariantCulture))
					{
						cell.Value = item.DataValue;
						updatedCells.Add(cell);
					}
				}
				else if (text != null && text != column.FormatValue(cell.Value))
				{
					cell.Value = column.ParseValue(text);
					updatedCells.Add(cell);
				}
			}
		}

		void IPostBackDataHandler.RaisePostDataChangedEvent()
		{
			foreach (UltraGridCell cell in updatedCells)
				OnUpdateCell(new CellEventArgs(cell));
			updatedCells.Clear();
			if (selectionChanged)
			{
				selectionChanged = false;
				if (SelectedRowsChange != null)
					SelectedRowsChange(this, new SelectedRowsEventArgs(layout.SelectedRows));
				if (ActiveRowChange != null && layout.ActiveRow != null)
					ActiveRowChange(this, new RowEventArgs(layout.ActiveRow, null));
			}
		}

		void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
		{
			string[] parts = (eventArgument ?? string.Empty).Split(':');
			int a = parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 0;
			int b = parts.Length > 2 ? int.Parse(parts[2], CultureInfo.InvariantCulture) : 0;
			switch (parts[0])
			{
				case "sort":
					UltraGridColumn column = Bands[a].Columns[b];
					SortColumnEventArgs se = new SortColumnEventArgs(a, b);
					OnSortColumn(se);
					if (se.Cancel)
						return;
					column.SortIndicator = column.SortIndicator == SortIndicator.Ascending ? SortIndicator.Descending : SortIndicator.Ascending;
					Bands[a].SortedColumns.Add(column, false);
					SortRows(rows);
					ReorderTemplates();
					break;
				case "click":
					UltraGridRow row = rows[a];
					layout.SelectedRows.Clear();
					layout.SelectedRows.Add(row);
					row.Activate();
					OnClick(new ClickEventArgs(row, b >= 0 && b < Columns.Count ? row.Cells.FromKey(Columns[b].Key) : null));
					if (SelectedRowsChange != null)
						SelectedRowsChange(this, new SelectedRowsEventArgs(layout.SelectedRows));
					if (ActiveRowChange != null)
						ActiveRowChange(this, new RowEventArgs(row, null));
					break;
				case "expand":
					rows[a].Expanded = !rows[a].Expanded;
					break;
				case "page":
					layout.Pager.CurrentPageIndex = a;
					if (PageIndexChanged != null)
						PageIndexChanged(this, new PageEventArgs(a));
					break;
			}
		}

		#endregion

		#region view state

		protected override object SaveViewState()
		{
			List<object> columns = new List<object>();
			foreach (UltraGridColumn c in Columns)
				columns.Add(new object[] { c.Key, c.HeaderText, c.DataType, c.Hidden, (int)c.AllowUpdate, (int)c.Type, (int)c.SortIndicator, c.Format, c.BaseColumnName, c is TemplatedColumn, c.EditorControlID });
			List<object> data = new List<object>();
			foreach (UltraGridRow r in rows)
			{
				object[] values = new object[Columns.Count];
				for (int i = 0; i < Columns.Count; i++)
				{
					object v = r.Cells.FromKey(Columns[i].Key).Value;
					values[i] = v is DBNull ? null : v;
				}
				data.Add(new object[] { r.DataKey, r.Hidden, values, r.Expanded });
			}
			List<string> sorted = new List<string>();
			foreach (UltraGridColumn c in Bands[0].SortedColumns)
				sorted.Add(c.Key);
			int active = layout.ActiveRow != null && layout.ActiveRow.ParentCollection == rows ? layout.ActiveRow.Index : -1;
			return new object[] { base.SaveViewState(), columns.ToArray(), data.ToArray(), SelectedIndexes().ToArray(), active, layout.Pager.CurrentPageIndex, sorted.ToArray(), layout.Pager.PageSize };
		}

		protected override void LoadViewState(object savedState)
		{
			object[] state = savedState as object[];
			if (state == null)
			{
				base.LoadViewState(savedState);
				return;
			}
			base.LoadViewState(state[0]);
			foreach (object[] c in (object[])state[1])
			{
				UltraGridColumn column = Columns.FromKey((string)c[0]);
				if (column == null)
				{
					// A templated column comes back templated (its template is given again by the page).
					column = (bool)c[9] ? new TemplatedColumn { Key = (string)c[0], HeaderText = (string)c[1] } : new UltraGridColumn((string)c[0], (string)c[1]);
					Columns.Add(column);
					column.FromViewState = true;
					column.DataType = (string)c[2];
					column.Hidden = (bool)c[3];
					column.AllowUpdate = (AllowUpdate)(int)c[4];
					column.Type = (ColumnType)(int)c[5];
					column.Format = (string)c[7];
					column.BaseColumnName = (string)c[8];
					column.EditorControlID = (string)c[10];   // an editor column stays editable after a postback
				}
				column.SortIndicator = (SortIndicator)(int)c[6];
			}
			rows.Clear();
			object[] keys = Array.ConvertAll((object[])state[1], c => ((object[])c)[0]);
			foreach (object[] r in (object[])state[2])
			{
				UltraGridRow row = new UltraGridRow();
				rows.Add(row);
				row.DataKey = r[0];
				row.Hidden = (bool)r[1];
				row.Expanded = r.Length > 3 && (bool)r[3];
				object[] values = (object[])r[2];
				for (int i = 0; i < values.Length; i++)
				{
					UltraGridCell cell = row.Cells.FromKey((string)keys[i]);
					if (cell != null)
						cell.Value = values[i];
				}
			}
			layout.SelectedRows.Clear();
			foreach (int i in (int[])state[3])
				if (i < rows.Count)
					layout.SelectedRows.Add(rows[i]);
			int active = (int)state[4];
			layout.ActiveRow = active >= 0 && active < rows.Count ? rows[active] : null;
			layout.Pager.CurrentPageIndex = (int)state[5];
			layout.Pager.PageSize = (int)state[7];
			Bands[0].SortedColumns.Clear();
			foreach (string key in (string[])state[6])
			{
				UltraGridColumn column = Columns.FromKey(key);
				if (column != null)
					Bands[0].SortedColumns.Add(column, true);
			}
			InstantiateTemplates();
		}

		#endregion

		#region rendering

		private IEnumerable<int> PageRowIndexes()
		{
			Pager pager = layout.Pager;
			int first = 0, last = rows.Count;
			if (pager.AllowPaging && pager.PageSize > 0)
			{
				first = Math.Min(Math.Max(0, pager.CurrentPageIndex - 1) * pager.PageSize, rows.Count);
				last = Math.Min(first + pager.PageSize, rows.Count);
			}
			for (int i = first; i < last; i++)
				if (!rows[i].Hidden && PassesFilters(rows[i]))
					yield return i;
		}

		private bool PassesFilters(UltraGridRow row)
		{
			foreach (ColumnFilter f in rows.ColumnFilters)
				if (!f.Matches(row))
					return false;
			return true;
		}

		private string CellInputName(int row, UltraGridColumn column)
		{
			return CellInputName(row, -1, column);
		}

		private string CellInputName(int row, int child, UltraGridColumn column)
		{
			return UniqueID + IdSeparator + "r" + row.ToString(CultureInfo.InvariantCulture)
				+ (child >= 0 ? "_" + child.ToString(CultureInfo.InvariantCulture) : string.Empty) + IdSeparator + column.Key;
		}

		/// <summary>
		/// The key of a row in the selection field: its index, for a child row "row.child".
		/// </summary>
		private string RowKey(UltraGridRow row)
		{
			if (row.ParentRow != null)
				return row.ParentRow.Index.ToString(CultureInfo.InvariantCulture) + "." + row.Index.ToString(CultureInfo.InvariantCulture);
			return row.Index.ToString(CultureInfo.InvariantCulture);
		}

		private UltraGridRow RowFromKey(string key)
		{
			string[] parts = key.Split('.');
			int r, c;
			if (!int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out r) || r < 0 || r >= rows.Count)
				return null;
			if (parts.Length == 1)
				return rows[r];
			if (!int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out c) || c < 0 || c >= rows[r].Rows.Count)
				return null;
			return rows[r].Rows[c];
		}

		private string SelectedKeys()
		{
			List<string> keys = new List<string>();
			foreach (UltraGridRow r in layout.SelectedRows)
				if (r.Index >= 0 && (r.ParentCollection == rows || (r.ParentRow != null && r.ParentRow.ParentCollection == rows)))
					keys.Add(RowKey(r));
			return string.Join(",", keys.ToArray());
		}

		/// <summary>
		/// A cell of the column can be edited: the column is editable, or it is a custom column
		/// whose embedded editor (EditorControlID) edits the column's data type.
		/// </summary>
		private bool CanEdit(UltraGridColumn column)
		{
			if (column.Editable)
				return true;
			if (column.Type != ColumnType.Custom || column is TemplatedColumn || string.IsNullOrEmpty(column.EditorControlID) || Page == null)
				return false;
			AllowUpdate v = column.AllowUpdate != AllowUpdate.NotSet ? column.AllowUpdate
				: column.Band != null ? column.Band.AllowUpdateResolved : AllowUpdate.NotSet;
			Shared.IProvidesEmbeddableEditor editor = Page.FindControl(column.EditorControlID) as Shared.IProvidesEmbeddableEditor;
			System.Type type = System.Type.GetType(column.DataType ?? "System.String", false);
			return v == AllowUpdate.Yes && editor != null && type != null && editor.CanEditType(type);
		}

		private static bool IsChecked(object value)
		{
			if (value == null || value is DBNull)
				return false;
			if (value is bool)
				return (bool)value;
			string s = Convert.ToString(value, CultureInfo.InvariantCulture);
			return s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase);
		}

		private string PostBackLink(string argument)
		{
			// The form is posted straight: __doPostBack gives up on a form that refuses a submit
			// (onsubmit="return false;", as the lists have). The reference registers the postback fields.
			if (Page != null)
				Page.ClientScript.GetPostBackEventReference(this, argument);
			return "javascript:theForm.__EVENTTARGET.value='" + UniqueID + "';theForm.__EVENTARGUMENT.value='" + argument + "';theForm.submit()";
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			if (ID == null)
				writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			if (!layout.FrameStyle.IsEmpty())
				ControlStyle.MergeWith(layout.FrameStyle);
			base.AddAttributesToRender(writer);
			foreach (KeyValuePair<string, string> h in layout.ClientSideEvents.Handlers())
				writer.AddAttribute("data-" + h.Key.ToLowerInvariant(), h.Value);
			// the columns of the first band as the client object model knows them (hidden
			// ones too), for the page scripts that send the grid's settings.
			var columns = new List<object>();
			if (Bands.Count > 0)
				foreach (UltraGridColumn column in Bands[0].Columns)
					columns.Add(new Dictionary<string, object> { { "key", column.Key }, { "caption", column.HeaderText }, { "hidden", column.Hidden },
						{ "index", column.Index }, { "width", (int)column.Width.Value }, { "sort", column.SortIndicator.ToString() } });
			writer.AddAttribute("data-columns", new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(columns));
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_sel");
			writer.AddAttribute(HtmlTextWriterAttribute.Value, SelectedKeys());
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();

			UltraGridBand band = Bands[0];
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_main");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, layout.CellSpacingDefault.ToString(CultureInfo.InvariantCulture));
			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, layout.CellPaddingDefault.ToString(CultureInfo.InvariantCulture));
			writer.AddAttribute(HtmlTextWriterAttribute.Border, "1");
			writer.AddStyleAttribute(HtmlTextWriterStyle.BorderCollapse, layout.BorderCollapseDefault == BorderCollapse.Separate ? "separate" : "collapse");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			if (band.HeadersVisible)
				RenderHeader(writer, band);
			writer.RenderBeginTag(HtmlTextWriterTag.Tbody);
			bool alternate = false;
			foreach (int r in PageRowIndexes())
			{
				RenderRow(writer, band, rows[r], r, alternate);
				alternate = !alternate;
			}
			// AllowAddNew: an empty row at the end takes a new row's values; typing into it adds the
			// next empty one in the browser (the page's script reads the rows' inputs).
			if (layout.AllowAddNewDefault == AllowAddNew.Yes)
			{
				writer.AddAttribute("data-addnew", "true");
				writer.AddAttribute("oninput", "if(!this.nextElementSibling){var n=this.cloneNode(true);var b=n.getElementsByTagName('input');for(var i=0;i<b.length;i++)b[i].value='';this.parentNode.appendChild(n);}");
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				foreach (UltraGridColumn column in band.Columns)
				{
					if (column.Hidden)
						continue;
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					if (CanEdit(column))
					{
						writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
						writer.RenderBeginTag(HtmlTextWriterTag.Input);
						writer.RenderEndTag();
					}
					writer.RenderEndTag();
				}
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
			if (band.FootersVisible)
				RenderFooter(writer, band);
			writer.RenderEndTag();
			RenderPager(writer);
		}

		/// <summary>
		/// The header rows: one row of column captions, or, when the band's header layout holds
		/// group headers or places headers below the first row, the rows of that layout (each
		/// header at its OriginY, spanning SpanY rows and the visible columns of its SpanX).
		/// </summary>
		private void RenderHeader(HtmlTextWriter writer, UltraGridBand band)
		{
			bool layoutMode = false;
			int rowCount = 1;
			foreach (HeaderBase h in band.HeaderLayout)
			{
				RowLayoutColumnInfo info = h.RowLayoutColumnInfo;
				if (h.Column == null || info.OriginY > 0 || info.SpanY > 1)
					layoutMode = true;
				rowCount = Math.Max(rowCount, info.OriginY + Math.Max(1, info.SpanY));
			}
			writer.RenderBeginTag(HtmlTextWriterTag.Thead);
			if (!layoutMode)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				for (int c = 0; c < band.Columns.Count; c++)
					if (!band.Columns[c].Hidden)
						RenderHeaderCell(writer, band, band.Columns[c].Header, 1, 1);
				writer.RenderEndTag();
			}
			else
			{
				List<HeaderBase> headers = new List<HeaderBase>();
				foreach (HeaderBase h in band.HeaderLayout)
					headers.Add(h);
				for (int y = 0; y < rowCount; y++)
				{
					List<HeaderBase> row = headers.FindAll(h => h.RowLayoutColumnInfo.OriginY == y);
					row.Sort((a, b) => a.RowLayoutColumnInfo.OriginX.CompareTo(b.RowLayoutColumnInfo.OriginX));
					writer.RenderBeginTag(HtmlTextWriterTag.Tr);
					foreach (HeaderBase h in row)
					{
						int span = 1;
						if (h.Column != null)
						{
							if (h.Column.Hidden)
								continue;
						}
						else
						{
							span = 0;
							RowLayoutColumnInfo info = h.RowLayoutColumnInfo;
							foreach (UltraGridColumn column in band.Columns)
								if (!column.Hidden && column.Index >= info.OriginX && column.Index < info.OriginX + Math.Max(1, info.SpanX))
									span++;
							if (span == 0)
								continue;
						}
						RenderHeaderCell(writer, band, h, span, Math.Max(1, h.RowLayoutColumnInfo.SpanY));
					}
					writer.RenderEndTag();
				}
			}
			writer.RenderEndTag();
		}

		private void RenderHeaderCell(HtmlTextWriter writer, UltraGridBand band, HeaderBase header, int colSpan, int rowSpan)
		{
			UltraGridColumn column = header.Column;
			ApplyStyle(writer, layout.HeaderStyleDefault, header.Style);
			if (colSpan > 1)
				writer.AddAttribute(HtmlTextWriterAttribute.Colspan, colSpan.ToString(CultureInfo.InvariantCulture));
			if (rowSpan > 1)
				writer.AddAttribute(HtmlTextWriterAttribute.Rowspan, rowSpan.ToString(CultureInfo.InvariantCulture));
			if (column != null && !column.WidthResolved.IsEmpty)
				writer.AddStyleAttribute(HtmlTextWriterStyle.Width, column.WidthResolved.ToString());
			if (!string.IsNullOrEmpty(header.Title))
				writer.AddAttribute(HtmlTextWriterAttribute.Title, header.Title);
			writer.RenderBeginTag(HtmlTextWriterTag.Th);
			string caption = HttpUtility.HtmlEncode(header.Caption ?? (column != null ? column.Key : header.Key) ?? string.Empty);
			if (column != null && band.AllowSortingResolved == AllowSorting.Yes && column.SortIndicator != SortIndicator.Disabled)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Href, PostBackLink("sort:" + band.Index.ToString(CultureInfo.InvariantCulture) + ":" + column.Index.ToString(CultureInfo.InvariantCulture)));
				writer.RenderBeginTag(HtmlTextWriterTag.A);
				writer.Write(caption);
				writer.RenderEndTag();
			}
			else
				writer.Write(caption);
			if (column != null && column.SortIndicator == SortIndicator.Ascending)
				writer.Write(" &#9650;");
			else if (column != null && column.SortIndicator == SortIndicator.Descending)
				writer.Write(" &#9660;");
			writer.RenderEndTag();
		}

		private void RenderRow(HtmlTextWriter writer, UltraGridBand band, UltraGridRow row, int r, bool alternate)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_r_" + r.ToString(CultureInfo.InvariantCulture));
			GridItemStyle rowStyle = alternate && layout.RowAlternateStylingDefault != Shared.DefaultableBoolean.False && !layout.RowAlternateStyleDefault.IsEmpty()
				? layout.RowAlternateStyleDefault : layout.RowStyleDefault;
			ApplyStyle(writer, rowStyle, row.Selected ? layout.SelectedRowStyleDefault : null, row.Style);
			if (row.Selected)
				writer.AddAttribute("aria-selected", "true");
			// The row's key (its LINK cell) for the page scripts that act on the chosen row.
			if (band.Columns.Exists("LINK") && row.Cells.FromKey("LINK").Value != null)
				writer.AddAttribute("data-link", Convert.ToString(row.Cells.FromKey("LINK").Value, CultureInfo.InvariantCulture));
			// So do the hidden key columns ("...ID", and REVIZ), as "data-<key>" (AdminComplex reads USERID, DocumentsList REVIZ).
			foreach (UltraGridColumn column in band.Columns)
				if (column.Hidden && column.Key != null && System.Text.RegularExpressions.Regex.IsMatch(column.Key, "^(([A-Za-z_][A-Za-z0-9_]*)?ID|REVIZ)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
					writer.AddAttribute("data-" + column.Key.ToLowerInvariant(), column.FormatValue(row.Cells.FromKey(column.Key).Value));
			// A click selects the row in the browser: the hidden field of the grid carries it to
			// the server with the next postback; a child row chosen before (data-child) is chosen no more.
			string select = "document.getElementById('" + ClientID + "_sel').value='" + r.ToString(CultureInfo.InvariantCulture) + "';"
				+ (Bands.Count > 1 ? "document.getElementById('" + ClientID + "').removeAttribute('data-child');" : "");
			writer.AddAttribute(HtmlTextWriterAttribute.Onclick, select);
			AddDblClick(writer, select, ClientID + "_r_" + r.ToString(CultureInfo.InvariantCulture));
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			// A hierarchical grid shows the child rows of every row (closed until opened in the
			// browser); another grid only those of the rows opened (from code or by the +/- postback).
			bool children = row.HasChildRows && Bands.Count > band.Index + 1 && (row.Expanded || layout.ViewType == ViewType.Hierarchical);
			string childrenId = ClientID + "_c_" + r.ToString(CultureInfo.InvariantCulture);
			bool expander = row.HasChildRows && Bands.Count > band.Index + 1;
			for (int c = 0; c < band.Columns.Count; c++)
			{
				UltraGridColumn column = band.Columns[c];
				if (column.Hidden)
					continue;
				UltraGridCell cell = row.Cells.FromKey(column.Key);
				ApplyStyle(writer, column.CellStyle, cell.Style);
				if (!string.IsNullOrEmpty(cell.Title))
					writer.AddAttribute(HtmlTextWriterAttribute.Title, cell.Title);
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				if (expander)
				{
					// The first cell of a row with child rows holds its +/-: in a hierarchical grid it
					// opens and closes them in the browser, in another it posts back "expand:<row>".
					expander = false;
					if (layout.ViewType == ViewType.Hierarchical)
					{
						writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
						writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "var c=document.getElementById('" + childrenId + "');c.style.display=c.style.display=='none'?'':'none';this.textContent=c.style.display=='none'?'+':'-';return false;");
					}
					else
						writer.AddAttribute(HtmlTextWriterAttribute.Href, PostBackLink("expand:" + r.ToString(CultureInfo.InvariantCulture)));
					writer.AddAttribute(HtmlTextWriterAttribute.Class, "expander");
					writer.RenderBeginTag(HtmlTextWriterTag.A);
					writer.Write(row.Expanded ? "-" : "+");
					writer.RenderEndTag();
					writer.Write(" ");
				}
				RenderCell(writer, column, cell, r, c);
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
			if (children)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Id, childrenId);
				if (!row.Expanded)
					writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				writer.AddAttribute(HtmlTextWriterAttribute.Colspan, band.Columns.Count.ToString(CultureInfo.InvariantCulture));
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				writer.AddAttribute(HtmlTextWriterAttribute.Border, "1");
				writer.RenderBeginTag(HtmlTextWriterTag.Table);
				UltraGridBand child = Bands[band.Index + 1];
				for (int i = 0; i < row.Rows.Count; i++)
				{
					// A child row is selected by a click as a row of the first band is, and its
					// editable cells post their inputs.
					UltraGridRow cr = row.Rows[i];
					string key = r.ToString(CultureInfo.InvariantCulture) + "." + i.ToString(CultureInfo.InvariantCulture);
					writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_r_" + key.Replace('.', '_'));
					ApplyStyle(writer, layout.RowStyleDefault, cr.Selected ? layout.SelectedRowStyleDefault : null, cr.Style);
					if (cr.Selected)
						writer.AddAttribute("aria-selected", "true");
					// Its key also goes to the grid's data-child attribute for the page scripts.
					string link = child.Columns.Exists("LINK") && cr.Cells.FromKey("LINK").Value != null ? Convert.ToString(cr.Cells.FromKey("LINK").Value, CultureInfo.InvariantCulture) : null;
					if (link != null)
						writer.AddAttribute("data-link", link);
					select = "document.getElementById('" + ClientID + "_sel').value='" + key + "';"
						+ (link == null ? "" : "document.getElementById('" + ClientID + "').setAttribute('data-child','" + link + "');");
					writer.AddAttribute(HtmlTextWriterAttribute.Onclick, select);
					AddDblClick(writer, select, ClientID + "_r_" + key.Replace('.', '_'));
					writer.RenderBeginTag(HtmlTextWriterTag.Tr);
					for (int c = 0; c < child.Columns.Count; c++)
					{
						UltraGridColumn column = child.Columns[c];
						if (column.Hidden)
							continue;
						writer.RenderBeginTag(HtmlTextWriterTag.Td);
						RenderCell(writer, column, cr.Cells.FromKey(column.Key), r, c, CellInputName(r, i, column));
						writer.RenderEndTag();
					}
					writer.RenderEndTag();
				}
				writer.RenderEndTag();
				writer.RenderEndTag();
				writer.RenderEndTag();
			}
		}

		/// <summary>
		/// A double click chooses the row as a click does and runs the grid's DblClick handler with the
		/// grid's id and the row's, as the vendor's grid does.
		/// </summary>
		private void AddDblClick(HtmlTextWriter writer, string select, string rowId)
		{
			if (!string.IsNullOrEmpty(layout.ClientSideEvents.DblClickHandler))
				writer.AddAttribute("ondblclick", select + layout.ClientSideEvents.DblClickHandler + "('" + ClientID + "','" + rowId + "');");
		}

		// an editable column of flags is a column of check boxes unless its type says otherwise.
		private static bool IsCheckBox(UltraGridColumn column)
		{
			return column.Type == ColumnType.CheckBox || column.Type == ColumnType.NotSet && column.Editable && column.DataType == "System.Boolean";
		}

		private void RenderCell(HtmlTextWriter writer, UltraGridColumn column, UltraGridCell cell, int r, int c)
		{
			RenderCell(writer, column, cell, r, c, null);
		}

		/// <summary>
		/// A cell; childInput: the input name of a cell of a child row (null for the first band).
		/// </summary>
		private void RenderCell(HtmlTextWriter writer, UltraGridColumn column, UltraGridCell cell, int r, int c, string childInput)
		{
			TemplatedColumn tc = column as TemplatedColumn;
			if (tc != null && tc.CellTemplate != null && childInput == null)
			{
				if (r < tc.CellItems.Count)
					((Control)tc.CellItems[r]).RenderControl(writer);
				return;
			}
			bool editable = CanEdit(column);
			string inputName = childInput ?? CellInputName(r, column);
			if (IsCheckBox(column))
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Type, "checkbox");
				writer.AddAttribute(HtmlTextWriterAttribute.Name, inputName);
				if (IsChecked(cell.Value))
					writer.AddAttribute(HtmlTextWriterAttribute.Checked, "checked");
				if (!editable)
					writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
				writer.RenderBeginTag(HtmlTextWriterTag.Input);
				writer.RenderEndTag();
				return;
			}
			if (editable)
			{
				if (column.Type == ColumnType.DropDownList && column.ValueList != null)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Name, inputName);
					writer.RenderBeginTag(HtmlTextWriterTag.Select);
					string current = Convert.ToString(cell.Value, CultureInfo.InvariantCulture);
					foreach (ValueListItem item in column.ValueList.ValueListItems)
					{
						string value = Convert.ToString(item.DataValue, CultureInfo.InvariantCulture);
						writer.AddAttribute(HtmlTextWriterAttribute.Value, value);
						if (value == current)
							writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
						writer.RenderBeginTag(HtmlTextWriterTag.Option);
						writer.Write(HttpUtility.HtmlEncode(item.DisplayText));
						writer.RenderEndTag();
					}
					writer.RenderEndTag();
					return;
				}
				writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
				writer.AddAttribute(HtmlTextWriterAttribute.Name, inputName);
				writer.AddAttribute(HtmlTextWriterAttribute.Value, column.FormatValue(cell.Value));
				// The column's embedded editor (EditorControlID), by its client id, for its script; a cell edited
				// by a date box takes the box's key handler (EditKeyDown): Enter ends the edit
				Control editor = string.IsNullOrEmpty(column.EditorControlID) || Page == null ? null : Page.FindControl(column.EditorControlID);
				if (editor != null)
					writer.AddAttribute("data-editor", editor.ClientID);
				WebSchedule.WebDateChooser dateBox = editor as WebSchedule.WebDateChooser;
				if (dateBox != null && !string.IsNullOrEmpty(dateBox.ClientSideEvents.EditKeyDown))
					writer.AddAttribute("onkeydown", dateBox.ClientSideEvents.EditKeyDown + "(this,event)");
				writer.RenderBeginTag(HtmlTextWriterTag.Input);
				writer.RenderEndTag();
				return;
			}
			if (childInput != null || (Click == null && SelectedRowsChange == null && ActiveRowChange == null))
			{
				writer.Write(HttpUtility.HtmlEncode(CellText(column, cell)));
				return;
			}
			// The server handles clicks: the cell posts back.
			writer.AddAttribute(HtmlTextWriterAttribute.Href, PostBackLink("click:" + r.ToString(CultureInfo.InvariantCulture) + ":" + c.ToString(CultureInfo.InvariantCulture)));
			writer.RenderBeginTag(HtmlTextWriterTag.A);
			writer.Write(HttpUtility.HtmlEncode(CellText(column, cell)));
			writer.RenderEndTag();
		}

		/// <summary>
		/// The text of a cell: the column's editor (EditorControlID) renders it when it can,
		/// otherwise the column's format.
		/// </summary>
		private string CellText(UltraGridColumn column, UltraGridCell cell)
		{
			if (!string.IsNullOrEmpty(column.EditorControlID) && Page != null && cell.Value != null && !(cell.Value is DBNull))
			{
				Shared.IProvidesEmbeddableEditor editor = Page.FindControl(column.EditorControlID) as Shared.IProvidesEmbeddableEditor;
				if (editor != null && editor.CanRenderType(cell.Value.GetType()))
					return editor.RenderValue(cell.Value);
			}
			return column.FormatValue(cell.Value);
		}

		private void RenderFooter(HtmlTextWriter writer, UltraGridBand band)
		{
			writer.RenderBeginTag(HtmlTextWriterTag.Tfoot);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			foreach (UltraGridColumn column in band.Columns)
			{
				if (column.Hidden)
					continue;
				ApplyStyle(writer, layout.FooterStyleDefault);
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				string text = column.Footer.Total != SummaryInfo.None ? column.FormatValue(Summary(column)) : column.FooterText;
				writer.Write(HttpUtility.HtmlEncode(text ?? string.Empty));
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
			writer.RenderEndTag();
		}

		/// <summary>
		/// The footer summary of a column over the rows that show.
		/// </summary>
		internal object Summary(UltraGridColumn column)
		{
			int count = 0;
			decimal sum = 0m;
			object min = null, max = null;
			foreach (int r in PageRowIndexes())
			{
				object v = rows[r].Cells.FromKey(column.Key).Value;
				if (v == null || v is DBNull)
					continue;
				count++;
				decimal d;
				if (decimal.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out d))
					sum += d;
				if (min == null || DataRows.Compare(v, min, true) < 0)
					min = v;
				if (max == null || DataRows.Compare(v, max, true) > 0)
					max = v;
			}
			switch (column.Footer.Total)
			{
				case SummaryInfo.Sum: return sum;
				case SummaryInfo.Avg: return count == 0 ? (object)null : sum / count;
				case SummaryInfo.Min: return min;
				case SummaryInfo.Max: return max;
				case SummaryInfo.Count: return count;
				default: return null;
			}
		}

		private void RenderPager(HtmlTextWriter writer)
		{
			Pager pager = layout.Pager;
			int count = pager.PageCount(rows.Count);
			if (!pager.AllowPaging || count <= 1)
				return;
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_pager");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			for (int i = 1; i <= count; i++)
			{
				string text = i.ToString(CultureInfo.InvariantCulture);
				if (i == pager.CurrentPageIndex)
				{
					writer.RenderBeginTag(HtmlTextWriterTag.B);
					writer.Write(text);
					writer.RenderEndTag();
				}
				else
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Href, PostBackLink("page:" + i.ToString(CultureInfo.InvariantCulture)));
					writer.RenderBeginTag(HtmlTextWriterTag.A);
					writer.Write(text);
					writer.RenderEndTag();
				}
				writer.Write(" ");
			}
			writer.RenderEndTag();
		}

		/// <summary>
		/// Writes the CSS of the styles (the later ones win) and the class of the last style that
		/// names one.
		/// </summary>
		private static void ApplyStyle(HtmlTextWriter writer, params System.Web.UI.WebControls.Style[] styles)
		{
			Dictionary<string, string> css = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			string cssClass = null;
			foreach (System.Web.UI.WebControls.Style style in styles)
			{
				if (!Shared.Style.HasData(style))
					continue;
				CssStyleCollection attributes = style.GetStyleAttributes(null);
				foreach (string key in attributes.Keys)
					css[key] = attributes[key];
				if (!string.IsNullOrEmpty(style.CssClass))
					cssClass = style.CssClass;
			}
			if (cssClass != null)
				writer.AddAttribute(HtmlTextWriterAttribute.Class, cssClass);
			foreach (KeyValuePair<string, string> p in css)
				writer.AddStyleAttribute(p.Key, p.Value);
		}

		#endregion
	}

	/// <summary>
	/// Applies a preset XML file to a control (see UltraWebGrid.LoadPreset).
	/// </summary>
	internal static class Presets
	{
		internal static void Load(object target, string fileName)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(fileName);
			Apply(target, doc.DocumentElement);
		}

		private static void Apply(object target, XmlElement element)
		{
			foreach (XmlAttribute attribute in element.Attributes)
			{
				PropertyDescriptor p = TypeDescriptor.GetProperties(target).Find(attribute.Name, false);
				if (p == null || p.IsReadOnly)
					continue;
				p.SetValue(target, p.Converter.ConvertFromInvariantString(attribute.Value));
			}
			foreach (XmlNode node in element.ChildNodes)
			{
				XmlElement child = node as XmlElement;
				if (child == null)
					continue;
				PropertyDescriptor p = TypeDescriptor.GetProperties(target).Find(child.Name, false);
				object value = p == null ? null : p.GetValue(target);
				if (value != null)
					Apply(value, child);
			}
		}
	}
}
