// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) UltraWebGrid object model:
// layout, bands, columns, headers, rows, cells, styles, value lists, filters and the pager, as the
// application (parts 008, 034, 035) and the WebCombo part (027) use them. Written from the callers
// in this repo only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.Shared;

namespace Infragistics.WebUI.UltraWebGrid
{
	/// <summary>
	/// Style of a grid part (frame, header, row, cell).
	/// </summary>
	public class GridItemStyle : Shared.Style
	{
		public HorizontalAlign HorizontalAlign { get; set; }
		public VerticalAlign VerticalAlign { get; set; }
		public bool Wrap { get; set; } = true;

		public override bool IsEmpty()
		{
			return base.IsEmpty() && HorizontalAlign == HorizontalAlign.NotSet && VerticalAlign == VerticalAlign.NotSet && Wrap;
		}

		protected override void AddExtras(CssStyleCollection css)
		{
			base.AddExtras(css);
			if (HorizontalAlign != HorizontalAlign.NotSet)
				css.Add("text-align", HorizontalAlign.ToString().ToLowerInvariant());
			if (VerticalAlign != VerticalAlign.NotSet)
				css.Add("vertical-align", VerticalAlign == VerticalAlign.Middle ? "middle" : VerticalAlign.ToString().ToLowerInvariant());
			if (!Wrap)
				css.Add("white-space", "nowrap");
		}

	}

	public class ActivationObject
	{
		public BorderStyle BorderStyle { get; set; }
		public Color BorderColor { get; set; }
	}

	public class GroupByBox
	{
		public bool Hidden { get; set; }
	}

	public class ImageUrls
	{
		public string ImageDirectory { get; set; }
	}

	public class ImageUrlsEx
	{
		public string ImageDirectory { get; set; }
	}

	/// <summary>
	/// Paging of the grid's rows.
	/// </summary>
	public partial class Pager
	{
		public Pager()
		{
			PageSize = 20;
			CurrentPageIndex = 1;
		}

		public virtual bool AllowPaging { get; set; }
		public int PageSize { get; set; }

		/// <summary>
		/// The page shown, counted from 1 (the pages show it as the page number).
		/// </summary>
		public int CurrentPageIndex { get; set; }

		/// <summary>
		/// The layout the pager pages (the WebCombo's pager binds itself to its combo's grid layout).
		/// </summary>
		internal UltraGridLayout Lo;

		public int PageCount(int rowCount)
		{
			if (!AllowPaging || PageSize <= 0)
				return 1;
			return Math.Max(1, (rowCount + PageSize - 1) / PageSize);
		}
	}

	/// <summary>
	/// Names of the JavaScript handlers of the grid's client events.
	/// </summary>
	public class ClientSideEvents
	{
		public string AfterCellUpdateHandler { get; set; }
		public string AfterColumnSizeChangeHandler { get; set; }
		public string AfterRowActivateHandler { get; set; }
		public string AfterSelectChangeHandler { get; set; }
		public string BeforeRowDeletedHandler { get; set; }
		public string CellChangeHandler { get; set; }
		public string CellClickHandler { get; set; }
		public string DblClickHandler { get; set; }
		public string InitializeLayoutHandler { get; set; }
		public string KeyDownHandler { get; set; }

		internal IEnumerable<KeyValuePair<string, string>> Handlers()
		{
			foreach (System.Reflection.PropertyInfo p in GetType().GetProperties())
			{
				string v = p.GetValue(this, null) as string;
				if (!string.IsNullOrEmpty(v))
					yield return new KeyValuePair<string, string>(p.Name, v);
			}
		}
	}

	public class FilterOptions
	{
		public RowFilterMode RowFilterMode { get; set; }
		public RowFiltering AllowRowFiltering { get; set; }
		public ShowFilterString ShowAllCondition { get; set; }
		public ShowFilterString ShowEmptyCondition { get; set; }
		public ShowFilterString ShowNonEmptyCondition { get; set; }
		public string AllString { get; set; }
		public string ContainsString { get; set; }
		public string DoesNotContainString { get; set; }
		public string DoesNotEndWithString { get; set; }
		public string DoesNotStartWithString { get; set; }
		public string EndsWithString { get; set; }
		public string EqualsString { get; set; }
		public string GreaterThanOrEqualsString { get; set; }
		public string GreaterThanString { get; set; }
		public string LessThanOrEqualsString { get; set; }
		public string LessThanString { get; set; }
		public string LikeString { get; set; }
		public string NotEqualsString { get; set; }
		public string NotLikeString { get; set; }
		public string StartsWithString { get; set; }
		public string EmptyString { get; set; }
		public string NonEmptyString { get; set; }
	}

	/// <summary>
	/// The grid's display settings: bands, defaults of every band, styles, paging, selection.
	/// </summary>
	public partial class UltraGridLayout
	{
		private readonly UltraWebGrid grid;
		private readonly BandsCollection bands;
		private readonly SelectedRowsCollection selectedRows = new SelectedRowsCollection();
		private readonly Pager pager = new Pager();
		private readonly ClientSideEvents clientSideEvents = new ClientSideEvents();
		private readonly FilterOptions filterOptionsDefault = new FilterOptions();
		private readonly ActivationObject activationObject = new ActivationObject();
		private readonly GroupByBox groupByBox = new GroupByBox();
		private readonly GridItemStyle rowStyleDefault = new GridItemStyle();
		private readonly GridItemStyle rowAlternateStyleDefault = new GridItemStyle();
		private readonly GridItemStyle headerStyleDefault = new GridItemStyle();
		private readonly GridItemStyle footerStyleDefault = new GridItemStyle();
		private readonly GridItemStyle frameStyle = new GridItemStyle();
		private readonly GridItemStyle rowSelectorStyleDefault = new GridItemStyle();
		private readonly GridItemStyle selectedRowStyleDefault = new GridItemStyle();

		internal UltraGridLayout(UltraWebGrid grid)
		{
			this.grid = grid;
			pager.Lo = this;
			bands = new BandsCollection(this);
			AutoGenerateColumns = true;
			ImageUrls = new ImageUrls();
			Images = new ImageUrlsEx();
			XmlLoadOnDemandType = XmlLoadOnDemandType.NotSet;
		}

		public UltraWebGrid Grid { get { return grid; } }
		public BandsCollection Bands { get { return bands; } }
		public SelectedRowsCollection SelectedRows { get { return selectedRows; } }
		public UltraGridRow ActiveRow { get; set; }
		public Pager Pager { get { return pager; } }
		public ClientSideEvents ClientSideEvents { get { return clientSideEvents; } }
		public FilterOptions FilterOptionsDefault { get { return filterOptionsDefault; } }
		public ActivationObject ActivationObject { get { return activationObject; } }
		public GroupByBox GroupByBox { get { return groupByBox; } }
		public GridItemStyle RowStyleDefault { get { return rowStyleDefault; } }
		public GridItemStyle RowAlternateStyleDefault { get { return rowAlternateStyleDefault; } }
		public GridItemStyle HeaderStyleDefault { get { return headerStyleDefault; } }
		public GridItemStyle FooterStyleDefault { get { return footerStyleDefault; } }
		public GridItemStyle FrameStyle { get { return frameStyle; } }
		public GridItemStyle RowSelectorStyleDefault { get { return rowSelectorStyleDefault; } }
		public GridItemStyle SelectedRowStyleDefault { get { return selectedRowStyleDefault; } }

		public AllowUpdate AllowUpdateDefault { get; set; }
		public AllowSorting AllowSortingDefault { get; set; }
		public AllowDelete AllowDeleteDefault { get; set; }
		public AllowAddNew AllowAddNewDefault { get; set; }
		public AllowSizing AllowColSizingDefault { get; set; }
		public AllowSizing RowSizingDefault { get; set; }
		public ShowMarginInfo ColHeadersVisibleDefault { get; set; }
		public ShowMarginInfo ColFootersVisibleDefault { get; set; }
		public ScrollBarView ScrollBarView { get; set; }
		public IndentationType IndentationTypeDefault { get; set; }
		public StationaryMargins StationaryMargins { get; set; }
		public SortingAlgorithm SortingAlgorithmDefault { get; set; }
		public ViewType ViewType { get; set; }
		public HeaderClickAction HeaderClickActionDefault { get; set; }
		public BorderCollapse BorderCollapseDefault { get; set; }
		public UltraGridLines GridLinesDefault { get; set; }
		public TableLayout TableLayout { get; set; }
		public XmlLoadOnDemandType XmlLoadOnDemandType { get; set; }
		public RowSelectors RowSelectorsDefault { get; set; }
		public DefaultableBoolean RowAlternateStylingDefault { get; set; }
		public DefaultableBoolean SortCaseSensitiveDefault { get; set; }
		public bool AutoGenerateColumns { get; set; }
		public bool Section508Compliant { get; set; }
		public int CellPaddingDefault { get; set; }
		public int CellSpacingDefault { get; set; }
		public int RowsRange { get; set; }
		public Unit ColWidthDefault { get; set; }
		public Unit RowHeightDefault { get; set; }
		public string JavaScriptFileName { get; set; }
		public ImageUrls ImageUrls { get; set; }
		public ImageUrlsEx Images { get; set; }
	}

	public class BandsCollection : IList
	{
		private readonly List<UltraGridBand> list = new List<UltraGridBand>();
		private readonly UltraGridLayout layout;

		internal BandsCollection(UltraGridLayout layout)
		{
			this.layout = layout;
		}

		public int Count { get { return list.Count; } }

		public UltraGridBand this[int index]
		{
			get
			{
				// The first band always exists: columns set up before binding go there.
				if (index == 0 && list.Count == 0)
					Add(new UltraGridBand());
				return list[index];
			}
		}

		public int Add(UltraGridBand band)
		{
			band.Layout = layout;
			band.Index = list.Count;
			list.Add(band);
			return band.Index;
		}

		public UltraGridBand FromKey(string key)
		{
			return list.Find(b => string.Equals(b.Key, key, StringComparison.OrdinalIgnoreCase));
		}

		// IList, so that ASP.NET markup can list the bands of a control.
		bool IList.IsFixedSize { get { return false; } }
		bool IList.IsReadOnly { get { return false; } }
		object IList.this[int index] { get { return list[index]; } set { throw new NotSupportedException(); } }
		int IList.Add(object value) { Add((UltraGridBand)value); return list.Count - 1; }
		bool IList.Contains(object value) { return list.Contains(value as UltraGridBand); }
		int IList.IndexOf(object value) { return list.IndexOf(value as UltraGridBand); }
		void IList.Insert(int index, object value) { if (index != list.Count) throw new NotSupportedException(); Add((UltraGridBand)value); }
		void IList.Remove(object value) { throw new NotSupportedException(); }
		void IList.RemoveAt(int index) { throw new NotSupportedException(); }
		void IList.Clear() { Clear(); }
		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return this; } }
		void ICollection.CopyTo(Array array, int index) { ((ICollection)list).CopyTo(array, index); }


		public bool Exists(string key)
		{
			return FromKey(key) != null;
		}

		public void Clear()
		{
			list.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}

	/// <summary>
	/// One level of the grid's hierarchy: its columns and the settings of its rows.
	/// </summary>
	public partial class UltraGridBand
	{
		private readonly ColumnsCollection columns;
		private readonly HeadersCollection headerLayout = new HeadersCollection();
		private readonly SortedColumnsCollection sortedColumns = new SortedColumnsCollection();
		private readonly FilterOptions filterOptions = new FilterOptions();

		public UltraGridBand()
		{
			columns = new ColumnsCollection(this);
		}

		/// <summary>
		/// In this stub the tracking argument is ignored and the band is built as the parameterless
		/// constructor builds it; in Infragistics this argument sets whether the new object tracks
		/// view state.
		/// </summary>
		public UltraGridBand(bool tracking) : this()
		{
		}

		public UltraGridLayout Layout { get; internal set; }
		public UltraWebGrid Grid { get { return Layout != null ? Layout.Grid : null; } }
		public int Index { get; internal set; }
		public string Key { get; set; }
		public string BaseTableName { get; set; }
		/// <summary>
		/// The filter the WebCombo's client sends back for loading its rows on demand.
		/// </summary>
		public string SelectWhere { get; set; }
		public string DataKeyField { get; set; }
		public bool Hidden { get; set; }
		public AllowSizing AllowColSizing { get; set; }
		public ColumnsCollection Columns { get { return columns; } }
		public HeadersCollection HeaderLayout { get { return headerLayout; } }
		public SortedColumnsCollection SortedColumns { get { return sortedColumns; } }
		public FilterOptions FilterOptions { get { return filterOptions; } }
		public ColumnFiltersCollection ColumnFilters { get { return Layout != null ? Layout.Grid.Rows.ColumnFilters : null; } }
		public ShowMarginInfo ColHeadersVisible { get; set; }
		public ShowMarginInfo ColFootersVisible { get; set; }
		public AllowUpdate AllowUpdate { get; set; }
		public AllowSorting AllowSorting { get; set; }
		public Unit Indentation { get; set; }
		public GridItemStyle SelectedRowStyle { get; } = new GridItemStyle();
		public GridItemStyle SelectedHeaderStyle { get; } = new GridItemStyle();

		internal AllowUpdate AllowUpdateResolved
		{
			get
			{
				if (AllowUpdate != AllowUpdate.NotSet)
					return AllowUpdate;
				return Layout != null ? Layout.AllowUpdateDefault : AllowUpdate.NotSet;
			}
		}

		internal AllowSorting AllowSortingResolved
		{
			get
			{
				if (AllowSorting != AllowSorting.NotSet)
					return AllowSorting;
				return Layout != null ? Layout.AllowSortingDefault : AllowSorting.NotSet;
			}
		}

		internal bool HeadersVisible
		{
			get
			{
				ShowMarginInfo v = ColHeadersVisible != ShowMarginInfo.NotSet ? ColHeadersVisible
					: Layout != null ? Layout.ColHeadersVisibleDefault : ShowMarginInfo.NotSet;
				return v != ShowMarginInfo.No;
			}
		}

		internal bool FootersVisible
		{
			get
			{
				ShowMarginInfo v = ColFootersVisible != ShowMarginInfo.NotSet ? ColFootersVisible
					: Layout != null ? Layout.ColFootersVisibleDefault : ShowMarginInfo.NotSet;
				return v == ShowMarginInfo.Yes;
			}
		}
	}

	public class ColumnsCollection : IList
	{
		private readonly List<UltraGridColumn> list = new List<UltraGridColumn>();
		private readonly UltraGridBand band;

		public ColumnsCollection()
		{
		}

		internal ColumnsCollection(UltraGridBand band)
		{
			this.band = band;
		}

		public int Count { get { return list.Count; } }

		public UltraGridColumn this[int index] { get { return list[index]; } }

		public UltraGridColumn this[string key] { get { return FromKey(key); } }

		public UltraGridColumn FromKey(string key)
		{
			return list.Find(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase));
		}

		public bool Exists(string key)
		{
			return FromKey(key) != null;
		}

		public bool Contains(UltraGridColumn column)
		{
			return list.Contains(column);
		}

		// IList, so that ASP.NET markup can list the columns of a control.
		bool IList.IsFixedSize { get { return false; } }
		bool IList.IsReadOnly { get { return false; } }
		object IList.this[int index] { get { return list[index]; } set { throw new NotSupportedException(); } }
		int IList.Add(object value) { Add((UltraGridColumn)value); return list.Count - 1; }
		bool IList.Contains(object value) { return list.Contains(value as UltraGridColumn); }
		int IList.IndexOf(object value) { return list.IndexOf(value as UltraGridColumn); }
		void IList.Insert(int index, object value) { Insert(index, (UltraGridColumn)value); }
		void IList.Remove(object value) { Remove(value as UltraGridColumn); }
		void IList.RemoveAt(int index) { RemoveAt(index); }
		void IList.Clear() { Clear(); }
		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return this; } }
		void ICollection.CopyTo(Array array, int index) { ((ICollection)list).CopyTo(array, index); }


		public int IndexOf(UltraGridColumn column)
		{
			return list.IndexOf(column);
		}

		public int Add(UltraGridColumn column)
		{
			Attach(column);
			list.Add(column);
			return list.Count - 1;
		}

		public UltraGridColumn Add(string key)
		{
			var column = new UltraGridColumn { Key = key, HeaderText = key };
			Add(column);
			return column;
		}

		public void Insert(int index, UltraGridColumn column)
		{
			Attach(column);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), column);
		}

		public void Remove(UltraGridColumn column)
		{
			list.Remove(column);
			if (band != null)
				band.HeaderLayout.Remove(column.Header);
		}

		public void RemoveAt(int index)
		{
			Remove(list[index]);
		}

		public void Clear()
		{
			foreach (UltraGridColumn column in list.ToArray())
				Remove(column);
		}

		/// <summary>
		/// Takes the columns of another collection (the same column objects).
		/// </summary>
		public void CopyFrom(ColumnsCollection source)
		{
			list.Clear();
			list.AddRange(source.list);
		}

		internal UltraGridColumn[] ToArray()
		{
			return list.ToArray();
		}

		internal void Move(UltraGridColumn column, int index)
		{
			if (!list.Remove(column))
				return;
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), column);
		}

		private void Attach(UltraGridColumn column)
		{
			if (band == null)
				return;
			column.Band = band;
			// The header of a column joins its band's header layout, at the column's place.
			if (!band.HeaderLayout.Contains(column.Header))
			{
				if (column.Header.RowLayoutColumnInfo.OriginX == 0)
					column.Header.RowLayoutColumnInfo.OriginX = list.Count;
				band.HeaderLayout.Add(column.Header);
			}
		}

		// Over a copy: callers move columns (Move) while they go through them.
		public IEnumerator GetEnumerator()
		{
			return list.ToArray().GetEnumerator();
		}
	}

	/// <summary>
	/// Position of a header in a multi-row header layout.
	/// </summary>
	public class RowLayoutColumnInfo
	{
		public RowLayoutColumnInfo()
		{
			SpanX = 1;
			SpanY = 1;
		}

		public int OriginX { get; set; }
		public int OriginY { get; set; }
		public int SpanX { get; set; }
		public int SpanY { get; set; }
	}

	public class HeaderBase
	{
		private readonly GridItemStyle style = new GridItemStyle();
		private readonly RowLayoutColumnInfo rowLayoutColumnInfo = new RowLayoutColumnInfo();

		public string Caption { get; set; }
		public string Key { get; set; }
		public string Title { get; set; }
		public GridItemStyle Style { get { return style; } }
		public RowLayoutColumnInfo RowLayoutColumnInfo { get { return rowLayoutColumnInfo; } }
		public UltraGridColumn Column { get; internal set; }
	}

	public class ColumnHeader : HeaderBase
	{
		private readonly System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();

		public ColumnHeader()
		{
		}

		/// <summary>
		/// In this stub the tracking argument is ignored; in Infragistics it sets whether the new
		/// header tracks view state.
		/// </summary>
		public ColumnHeader(bool tracking)
		{
		}

		public System.Web.UI.WebControls.Image Image { get { return image; } }
	}

	public class ColumnFooter : HeaderBase
	{
		public SummaryInfo Total { get; set; }
	}

	/// <summary>
	/// The headers of a band in their layout order (a list of HeaderBase).
	/// </summary>
	public class HeadersCollection : ArrayList
	{
		public new HeaderBase this[int index] { get { return (HeaderBase)base[index]; } }

		public override void Insert(int index, object value)
		{
			base.Insert(Math.Max(0, Math.Min(index, Count)), value);
		}
	}

	public class SortedColumnsCollection : IEnumerable
	{
		private readonly List<UltraGridColumn> list = new List<UltraGridColumn>();

		public int Count { get { return list.Count; } }
		public UltraGridColumn this[int index] { get { return list[index]; } }

		public int Add(UltraGridColumn column)
		{
			return Add(column, false);
		}

		/// <summary>
		/// Adds a column to sort by (the column's SortIndicator gives the direction); with
		/// multiSort false the column replaces the columns sorted before.
		/// </summary>
		public int Add(UltraGridColumn column, bool multiSort)
		{
			if (!multiSort)
			{
				foreach (UltraGridColumn c in list)
					if (c != column)
						c.SortIndicator = SortIndicator.None;
				list.Clear();
			}
			list.Remove(column);
			if (column.SortIndicator != SortIndicator.Ascending && column.SortIndicator != SortIndicator.Descending)
				column.SortIndicator = SortIndicator.Ascending;
			list.Add(column);
			return list.Count - 1;
		}

		public void Remove(UltraGridColumn column) { list.Remove(column); }
		public void Clear() { list.Clear(); }
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	/// <summary>
	/// A column of a band: key, caption, data type, format, edit and sort settings.
	/// </summary>
	public partial class UltraGridColumn
	{
		private readonly ColumnHeader header = new ColumnHeader();
		private readonly ColumnFooter footer = new ColumnFooter();
		private readonly GridItemStyle cellStyle = new GridItemStyle();
		private string key;

		// Made again from the view state (not declared, not made from the data source).
		internal bool FromViewState;

		public UltraGridColumn()
		{
			header.Column = this;
			footer.Column = this;
			DataType = typeof(string).ToString();
			Width = Unit.Empty;
		}

		/// <summary>
		/// In this stub the tracking argument is ignored and the column is built as the
		/// parameterless constructor builds it; in Infragistics it sets whether the new column
		/// tracks view state.
		/// </summary>
		public UltraGridColumn(bool tracking) : this()
		{
		}

		public UltraGridColumn(string key, string caption) : this()
		{
			Key = key;
			HeaderText = caption;
		}

		public UltraGridColumn(string key, string caption, ColumnType type, object defaultValue) : this(key, caption)
		{
			Type = type;
		}

		public string Key
		{
			get { return key; }
			set
			{
				key = value;
				header.Key = value;
				footer.Key = value;
				if (BaseColumnName == null)
					BaseColumnName = value;
			}
		}

		public string BaseColumnName { get; set; }
		public ColumnHeader Header { get { return header; } }
		public ColumnFooter Footer { get { return footer; } }
		public string HeaderText { get { return header.Caption; } set { header.Caption = value; } }
		public string FooterText { get { return footer.Caption; } set { footer.Caption = value; } }
		public bool HasFooter { get { return !string.IsNullOrEmpty(footer.Caption) || footer.Total != SummaryInfo.None; } }
		public GridItemStyle HeaderStyle { get { return header.Style; } }
		public GridItemStyle CellStyle { get { return cellStyle; } }
		public UltraGridBand Band { get; internal set; }
		public bool Hidden { get; set; }
		public string DataType { get; set; }
		public object Tag { get; set; }
		public string Format { get; set; }
		public AllowUpdate AllowUpdate { get; set; }
		public AllowGroupBy AllowGroupBy { get; set; }
		public bool AllowRowFiltering { get; set; }
		public bool IsGroupByColumn { get; set; }
		public object DefaultValue { get; set; }

		/// <summary>
		/// The summary the footer shows (the same as Footer.Total).
		/// </summary>
		public SummaryInfo FooterTotal { get { return footer.Total; } set { footer.Total = value; } }

		/// <summary>
		/// The first cell of this column whose text or value is this text.
		/// </summary>
		public UltraGridCell Find(string text)
		{
			if (Band == null || Band.Layout == null)
				return null;
			foreach (UltraGridRow row in Band.Layout.Grid.Rows)
			{
				UltraGridCell cell = row.Cells.FromKey(Key);
				if (cell != null && (cell.Text == text || Convert.ToString(cell.Value, System.Globalization.CultureInfo.InvariantCulture) == text))
					return cell;
			}
			return null;
		}
		public SortIndicator SortIndicator { get; set; }
		public SortingAlgorithm SortingAlgorithm { get; set; }
		public ColumnType Type { get; set; }
		public string EditorControlID { get; set; }
		public ValueList ValueList { get; set; }
		public Unit Width { get; set; }

		public Unit WidthResolved
		{
			get
			{
				if (!Width.IsEmpty)
					return Width;
				return Band != null && Band.Layout != null ? Band.Layout.ColWidthDefault : Unit.Empty;
			}
		}

		public int Index
		{
			get { return Band != null ? Band.Columns.IndexOf(this) : -1; }
		}

		/// <summary>
		/// Moves the column to the given position in its band.
		/// </summary>
		public void Move(int index)
		{
			if (Band != null)
				Band.Columns.Move(this, index);
		}

		internal bool Editable
		{
			get
			{
				AllowUpdate v = AllowUpdate != AllowUpdate.NotSet ? AllowUpdate
					: Band != null ? Band.AllowUpdateResolved : AllowUpdate.NotSet;
				return v == AllowUpdate.Yes && Type != ColumnType.Custom;
			}
		}

		/// <summary>
		/// The text a cell of this column shows for a value.
		/// </summary>
		internal string FormatValue(object value)
		{
			if (value == null || value is DBNull)
				return string.Empty;
			if (ValueList != null)
			{
				ValueListItem item = ValueList.ValueListItems.FindByDataValue(value);
				if (item != null)
					return item.DisplayText;
			}
			IFormattable f = value as IFormattable;
			if (f != null && !string.IsNullOrEmpty(Format))
				return f.ToString(Format, System.Globalization.CultureInfo.CurrentCulture);
			return Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Converts posted text into a value of the column's data type; text that does not
		/// convert is kept as text.
		/// </summary>
		internal object ParseValue(string text)
		{
			System.Type t = System.Type.GetType(DataType ?? "System.String", false);
			if (t == null || t == typeof(string))
				return text;
			if (text.Length == 0)
				return DBNull.Value;
			try
			{
				if (t == typeof(bool))
					return text == "on" || text == "1" || bool.Parse(text);
				return Convert.ChangeType(text, t, System.Globalization.CultureInfo.CurrentCulture);
			}
			catch (FormatException)
			{
				return text;
			}
		}
	}

	/// <summary>
	/// A column whose cells are built from a template; each cell gets a CellItem container.
	/// </summary>
	public class TemplatedColumn : UltraGridColumn
	{
		private readonly ArrayList cellItems = new ArrayList();

		public TemplatedColumn()
		{
			Type = ColumnType.Custom;
		}

		/// <summary>
		/// In this stub the tracking argument is ignored; in Infragistics it sets whether the new
		/// column tracks view state.
		/// </summary>
		public TemplatedColumn(bool tracking) : this()
		{
		}

		[PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(CellItem))]
		public ITemplate CellTemplate { get; set; }

		/// <summary>
		/// The template containers of the cells, by row index.
		/// </summary>
		public ArrayList CellItems { get { return cellItems; } }
	}

	/// <summary>
	/// Container of a templated cell's controls.
	/// </summary>
	public class CellItem : Control, INamingContainer
	{
		private readonly UltraGridCell cell;

		public CellItem(UltraGridCell cell)
		{
			this.cell = cell;
		}

		public UltraGridCell Cell { get { return cell; } }
		public object Value { get { return cell.Value; } }
	}

	public class HeaderItem : Control, INamingContainer
	{
		public HeaderItem(ColumnHeader header)
		{
			Header = header;
		}

		public ColumnHeader Header { get; private set; }
	}

	public class ValueListItem
	{
		public ValueListItem()
		{
		}

		public ValueListItem(object dataValue, string displayText)
		{
			DataValue = dataValue;
			DisplayText = displayText;
		}

		public object DataValue { get; set; }
		public string DisplayText { get; set; }
		public object Tag { get; set; }

		public override string ToString()
		{
			return DisplayText;
		}
	}

	public class ValueListItemsCollection : IEnumerable
	{
		private readonly List<ValueListItem> list = new List<ValueListItem>();

		public int Count { get { return list.Count; } }
		public ValueListItem this[int index] { get { return list[index]; } }

		public ValueListItem Add(object dataValue, string displayText)
		{
			ValueListItem item = new ValueListItem(dataValue, displayText);
			list.Add(item);
			return item;
		}

		public ValueListItem Add(ValueListItem item)
		{
			list.Add(item);
			return item;
		}

		public void Clear() { list.Clear(); }

		public ValueListItem FindByDataValue(object dataValue)
		{
			string s = Convert.ToString(dataValue, System.Globalization.CultureInfo.InvariantCulture);
			return list.Find(i => Equals(i.DataValue, dataValue)
				|| Convert.ToString(i.DataValue, System.Globalization.CultureInfo.InvariantCulture) == s);
		}

		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	/// <summary>
	/// The choices of a drop-down column: from its items, or bound to a data source.
	/// </summary>
	public class ValueList
	{
		private ValueListItemsCollection items = new ValueListItemsCollection();

		public ValueList()
		{
		}

		/// <summary>
		/// In this stub the tracking argument is ignored; in Infragistics it sets whether the new
		/// value list tracks view state.
		/// </summary>
		public ValueList(bool tracking)
		{
		}

		public ValueListItemsCollection ValueListItems
		{
			get { return items; }
			set { items = value ?? new ValueListItemsCollection(); }
		}

		public object DataSource { get; set; }
		public string DataMember { get; set; }
		public string DisplayMember { get; set; }
		public string ValueMember { get; set; }

		/// <summary>
		/// Fills the items from DataSource (ValueMember gives the value, DisplayMember the text).
		/// </summary>
		public void DataBind()
		{
			if (DataSource == null)
				return;
			items.Clear();
			foreach (object row in DataRows.Enumerate(DataSource, DataMember))
			{
				object value = DataRows.GetField(row, ValueMember);
				object text = string.IsNullOrEmpty(DisplayMember) ? value : DataRows.GetField(row, DisplayMember);
				items.Add(value, Convert.ToString(text));
			}
		}
	}

	public class FilterCondition
	{
		public FilterCondition(FilterComparisionOperator comparisonOperator, object compareValue)
		{
			ComparisonOperator = comparisonOperator;
			CompareValue = compareValue;
		}

		public FilterComparisionOperator ComparisonOperator { get; set; }
		public object CompareValue { get; set; }

		internal bool Matches(object value)
		{
			string text = value == null || value is DBNull ? string.Empty : Convert.ToString(value);
			string cmp = Convert.ToString(CompareValue) ?? string.Empty;
			int order;
			switch (ComparisonOperator)
			{
				case FilterComparisionOperator.All: return true;
				case FilterComparisionOperator.Equals: return string.Equals(text, cmp, StringComparison.CurrentCultureIgnoreCase);
				case FilterComparisionOperator.NotEqual: return !string.Equals(text, cmp, StringComparison.CurrentCultureIgnoreCase);
				case FilterComparisionOperator.Like:
				case FilterComparisionOperator.Contains: return text.IndexOf(cmp, StringComparison.CurrentCultureIgnoreCase) >= 0;
				case FilterComparisionOperator.NotLike: return text.IndexOf(cmp, StringComparison.CurrentCultureIgnoreCase) < 0;
				case FilterComparisionOperator.StartsWith: return text.StartsWith(cmp, StringComparison.CurrentCultureIgnoreCase);
				case FilterComparisionOperator.EndsWith: return text.EndsWith(cmp, StringComparison.CurrentCultureIgnoreCase);
				case FilterComparisionOperator.Empty: return text.Length == 0;
				case FilterComparisionOperator.NotEmpty: return text.Length != 0;
			}
			order = DataRows.Compare(value, CompareValue, false);
			switch (ComparisonOperator)
			{
				case FilterComparisionOperator.GreaterThan: return order > 0;
				case FilterComparisionOperator.GreaterThanOrEqualTo: return order >= 0;
				case FilterComparisionOperator.LessThan: return order < 0;
				default: return order <= 0;
			}
		}
	}

	public class FilterConditionsCollection : IEnumerable
	{
		private readonly List<FilterCondition> list = new List<FilterCondition>();

		public int Count { get { return list.Count; } }
		public FilterCondition[] All { get { return list.ToArray(); } }

		public FilterCondition Add(FilterComparisionOperator comparisonOperator, object compareValue)
		{
			FilterCondition c = new FilterCondition(comparisonOperator, compareValue);
			list.Add(c);
			return c;
		}

		public void Clear() { list.Clear(); }
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	/// <summary>
	/// The conditions a column's values must meet for a row to show.
	/// </summary>
	public class ColumnFilter
	{
		private readonly FilterConditionsCollection conditions = new FilterConditionsCollection();

		public ColumnFilter(UltraGridColumn column)
		{
			Column = column;
		}

		public UltraGridColumn Column { get; private set; }
		public FilterConditionsCollection FilterConditions { get { return conditions; } }

		internal bool Matches(UltraGridRow row)
		{
			if (conditions.Count == 0)
				return true;
			UltraGridCell cell = row.Cells.FromKey(Column.Key);
			object value = cell == null ? null : cell.Value;
			foreach (FilterCondition c in conditions)
				if (c.Matches(value))
					return true;
			return false;
		}
	}

	public class ColumnFiltersCollection : IEnumerable
	{
		private readonly List<ColumnFilter> list = new List<ColumnFilter>();

		public int Count { get { return list.Count; } }
		public ColumnFilter this[int index] { get { return list[index]; } }

		public ColumnFilter Add(UltraGridColumn column)
		{
			ColumnFilter filter = GetFilterByColumn(column);
			if (filter == null)
			{
				filter = new ColumnFilter(column);
				list.Add(filter);
			}
			return filter;
		}

		public ColumnFilter GetFilterByColumn(UltraGridColumn column)
		{
			return list.Find(f => f.Column == column || (column != null && f.Column.Key == column.Key));
		}

		public void Clear() { list.Clear(); }
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	/// <summary>
	/// The summary a column footer shows over the column's values.
	/// </summary>
	public enum SummaryInfo { None, Sum, Avg, Min, Max, Count }
}
