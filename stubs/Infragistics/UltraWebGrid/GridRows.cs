// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) UltraWebGrid rows, cells,
// event arguments and delegates, as the application (parts 008, 034, 035) uses them. Written from
// the callers in this repo only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;

namespace Infragistics.WebUI.UltraWebGrid
{
	/// <summary>
	/// A row of the grid: its cells by column, its child rows and its display state.
	/// </summary>
	public partial class UltraGridRow
	{
		private readonly CellsCollection cells;
		private readonly GridItemStyle style = new GridItemStyle();
		private RowsCollection rows;

		public UltraGridRow()
		{
			cells = new CellsCollection(this);
		}

		public UltraGridRow(bool tracking) : this()
		{
		}

		public CellsCollection Cells { get { return cells; } }
		public GridItemStyle Style { get { return style; } }
		public UltraGridBand Band { get; internal set; }
		public RowsCollection ParentCollection { get; internal set; }
		public UltraGridRow ParentRow { get; internal set; }
		public object DataKey { get; set; }
		public object Tag { get; set; }
		public bool Hidden { get; set; }
		public bool Expanded { get; set; }
		public bool Selected { get; set; }

		public int Index
		{
			get { return ParentCollection == null ? -1 : ParentCollection.IndexOf(this); }
		}

		public RowsCollection Rows
		{
			get
			{
				if (rows == null)
					rows = new RowsCollection(this);
				return rows;
			}
		}

		public bool HasChildRows { get { return rows != null && rows.Count > 0; } }

		/// <summary>
		/// Depth of the row in the hierarchy (0 for the rows of the first band).
		/// </summary>
		public int Level { get { return ParentRow == null ? 0 : ParentRow.Level + 1; } }

		public void Expand(bool recursive)
		{
			Expanded = true;
			if (recursive && rows != null)
				foreach (UltraGridRow r in rows)
					r.Expand(true);
		}

		/// <summary>
		/// Makes this row the grid's active row.
		/// </summary>
		public void Activate()
		{
			UltraWebGrid grid = Grid;
			if (grid != null)
				grid.DisplayLayout.ActiveRow = this;
		}

		internal UltraWebGrid Grid
		{
			get { return Band != null && Band.Layout != null ? Band.Layout.Grid : null; }
		}
	}

	public class UltraGridCell
	{
		private readonly GridItemStyle style = new GridItemStyle();
		private object value;

		public UltraGridCell()
		{
		}

		public UltraGridCell(object value)
		{
			this.value = value;
		}

		public UltraGridRow Row { get; internal set; }
		public UltraGridColumn Column { get; internal set; }
		public GridItemStyle Style { get { return style; } }
		public object Tag { get; set; }
		public string Title { get; set; }
		public string TargetURL { get; set; }

		public object Value
		{
			get { return value; }
			set { this.value = value; }
		}

		public string Text
		{
			get { return Column != null ? Column.FormatValue(value) : Convert.ToString(value); }
			set { this.value = value; }
		}

		public string Key { get { return Column != null ? Column.Key : null; } }

		public string GetText()
		{
			return Text;
		}

		public int Index { get { return Row != null ? Row.Cells.IndexOf(this) : -1; } }
	}

	/// <summary>
	/// The cells of a row, one per column of the row's band (by column key).
	/// </summary>
	public class CellsCollection : IEnumerable
	{
		private readonly List<UltraGridCell> list = new List<UltraGridCell>();
		private readonly UltraGridRow row;

		internal CellsCollection(UltraGridRow row)
		{
			this.row = row;
		}

		public int Count { get { return list.Count; } }

		public UltraGridCell this[int index]
		{
			get
			{
				while (list.Count <= index)
					Add(null);
				return list[index];
			}
		}

		public int IndexOf(UltraGridCell cell) { return list.IndexOf(cell); }

		public UltraGridCell Add(object value)
		{
			UltraGridCell cell = value as UltraGridCell ?? new UltraGridCell(value);
			cell.Row = row;
			list.Add(cell);
			if (row.Band != null && row.Band.Columns.Count >= list.Count)
				cell.Column = row.Band.Columns[list.Count - 1];
			return cell;
		}

		/// <summary>
		/// The cell of the column with this key; the cell is made on first use when the band has
		/// the column.
		/// </summary>
		public UltraGridCell FromKey(string key)
		{
			UltraGridCell cell = list.Find(c => c.Column != null && string.Equals(c.Column.Key, key, StringComparison.OrdinalIgnoreCase));
			if (cell != null || row.Band == null)
				return cell;
			UltraGridColumn column = row.Band.Columns.FromKey(key);
			if (column == null)
				return null;
			cell = new UltraGridCell(null);
			cell.Row = row;
			cell.Column = column;
			list.Add(cell);
			return cell;
		}

		public bool Exists(string key)
		{
			return FromKey(key) != null;
		}

		internal void Clear() { list.Clear(); }

		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	public class RowsCollection : IEnumerable
	{
		private readonly List<UltraGridRow> list = new List<UltraGridRow>();
		private readonly UltraWebGrid grid;
		private readonly UltraGridRow parentRow;
		private ColumnFiltersCollection columnFilters;

		internal RowsCollection(UltraWebGrid grid)
		{
			this.grid = grid;
		}

		internal RowsCollection(UltraGridRow parentRow)
		{
			this.parentRow = parentRow;
		}

		public int Count { get { return list.Count; } }
		public UltraGridRow this[int index] { get { return list[index]; } }
		public UltraGridRow ParentRow { get { return parentRow; } }

		public UltraGridBand Band
		{
			get
			{
				UltraWebGrid g = Grid;
				if (g == null)
					return null;
				int level = parentRow == null ? 0 : (parentRow.Band == null ? 0 : parentRow.Band.Index + 1);
				while (g.Bands.Count <= level)
					g.Bands.Add(new UltraGridBand());
				return g.Bands[level];
			}
		}

		public ColumnFiltersCollection ColumnFilters
		{
			get
			{
				if (columnFilters == null)
					columnFilters = new ColumnFiltersCollection();
				return columnFilters;
			}
		}

		internal UltraWebGrid Grid
		{
			get { return grid ?? (parentRow != null ? parentRow.Grid : null); }
		}

		public int IndexOf(UltraGridRow row) { return list.IndexOf(row); }

		public int Add(UltraGridRow row)
		{
			Attach(row);
			list.Add(row);
			return list.Count - 1;
		}

		public void Insert(int index, UltraGridRow row)
		{
			Attach(row);
			list.Insert(index, row);
		}

		public void Remove(UltraGridRow row) { list.Remove(row); }
		public void RemoveAt(int index) { list.RemoveAt(index); }
		public void Clear() { list.Clear(); }

		internal void Sort(Comparison<UltraGridRow> comparison)
		{
			// A stable sort, so rows with equal keys keep their order.
			List<KeyValuePair<int, UltraGridRow>> indexed = new List<KeyValuePair<int, UltraGridRow>>();
			for (int i = 0; i < list.Count; i++)
				indexed.Add(new KeyValuePair<int, UltraGridRow>(i, list[i]));
			indexed.Sort((a, b) =>
			{
				int c = comparison(a.Value, b.Value);
				return c != 0 ? c : a.Key.CompareTo(b.Key);
			});
			list.Clear();
			foreach (KeyValuePair<int, UltraGridRow> p in indexed)
				list.Add(p.Value);
		}

		private void Attach(UltraGridRow row)
		{
			row.ParentCollection = this;
			row.ParentRow = parentRow;
			row.Band = Band;
			int i = 0;
			foreach (UltraGridCell cell in row.Cells)
			{
				cell.Row = row;
				if (cell.Column == null && row.Band != null && i < row.Band.Columns.Count)
					cell.Column = row.Band.Columns[i];
				i++;
			}
		}

		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	public class SelectedRowsCollection : IEnumerable
	{
		private readonly List<UltraGridRow> list = new List<UltraGridRow>();

		public int Count { get { return list.Count; } }
		public UltraGridRow this[int index] { get { return list[index]; } }

		public int Add(UltraGridRow row)
		{
			if (!list.Contains(row))
			{
				row.Selected = true;
				list.Add(row);
			}
			return list.IndexOf(row);
		}

		public void Remove(UltraGridRow row)
		{
			row.Selected = false;
			list.Remove(row);
		}

		public void Clear()
		{
			foreach (UltraGridRow r in list)
				r.Selected = false;
			list.Clear();
		}

		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	/// <summary>
	/// Reads rows and fields of the data sources a grid, a value list or a combo is bound to.
	/// </summary>
	internal static class DataRows
	{
		internal static IEnumerable Enumerate(object dataSource, string dataMember)
		{
			DataView view = ToView(dataSource, dataMember);
			if (view != null)
				return view;
			IListSource source = dataSource as IListSource;
			if (source != null)
				return source.GetList();
			return dataSource as IEnumerable ?? new object[0];
		}

		internal static DataView ToView(object dataSource, string dataMember)
		{
			DataSet ds = dataSource as DataSet;
			if (ds != null)
			{
				if (!string.IsNullOrEmpty(dataMember) && ds.Tables.Contains(dataMember))
					return ds.Tables[dataMember].DefaultView;
				return ds.Tables.Count > 0 ? ds.Tables[0].DefaultView : null;
			}
			DataTable table = dataSource as DataTable;
			if (table != null)
				return table.DefaultView;
			return dataSource as DataView;
		}

		internal static object GetField(object row, string name)
		{
			if (string.IsNullOrEmpty(name))
				return row;
			DataRowView drv = row as DataRowView;
			if (drv != null)
				return drv[name];
			DataRow dr = row as DataRow;
			if (dr != null)
				return dr[name];
			PropertyDescriptor p = TypeDescriptor.GetProperties(row).Find(name, true);
			return p == null ? null : p.GetValue(row);
		}

		internal static int Compare(object a, object b, bool ignoreCase)
		{
			bool an = a == null || a is DBNull, bn = b == null || b is DBNull;
			if (an || bn)
				return an == bn ? 0 : (an ? -1 : 1);
			if (a.GetType() == b.GetType() && a is IComparable)
			{
				if (a is string)
					return string.Compare((string)a, (string)b, ignoreCase, CultureInfo.CurrentCulture);
				return ((IComparable)a).CompareTo(b);
			}
			double da, db;
			if (double.TryParse(Convert.ToString(a, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out da)
				&& double.TryParse(Convert.ToString(b, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out db))
				return da.CompareTo(db);
			return string.Compare(Convert.ToString(a), Convert.ToString(b), ignoreCase, CultureInfo.CurrentCulture);
		}
	}

	public class UltraGridEventArgs : EventArgs
	{
		public bool Cancel { get; set; }
	}

	public class LayoutEventArgs : UltraGridEventArgs
	{
		public LayoutEventArgs(UltraGridLayout layout)
		{
			Layout = layout;
		}

		public UltraGridLayout Layout { get; private set; }
	}

	public class RowEventArgs : UltraGridEventArgs
	{
		public RowEventArgs(UltraGridRow row, object data)
		{
			Row = row;
			Data = data;
		}

		public UltraGridRow Row { get; private set; }

		/// <summary>
		/// The data item the row was made from (a DataRowView for data tables).
		/// </summary>
		public object Data { get; private set; }
	}

	public class CellEventArgs : UltraGridEventArgs
	{
		public CellEventArgs(UltraGridCell cell)
		{
			Cell = cell;
		}

		public UltraGridCell Cell { get; private set; }
	}

	public class ClickEventArgs : UltraGridEventArgs
	{
		public ClickEventArgs(UltraGridRow row, UltraGridCell cell)
		{
			Row = row;
			Cell = cell;
		}

		public UltraGridRow Row { get; private set; }
		public UltraGridCell Cell { get; private set; }
	}

	public class SelectedRowsEventArgs : UltraGridEventArgs
	{
		public SelectedRowsEventArgs(SelectedRowsCollection selectedRows)
		{
			SelectedRows = selectedRows;
		}

		public SelectedRowsCollection SelectedRows { get; private set; }
	}

	public class SortColumnEventArgs : UltraGridEventArgs
	{
		public SortColumnEventArgs(int bandNo, int columnNo)
		{
			BandNo = bandNo;
			ColumnNo = columnNo;
		}

		public int BandNo { get; private set; }
		public int ColumnNo { get; private set; }
	}

	public class PageEventArgs : UltraGridEventArgs
	{
		public PageEventArgs(int newPageIndex)
		{
			NewPageIndex = newPageIndex;
		}

		public int NewPageIndex { get; private set; }
	}

	public class InitializeColumnEventArgs : UltraGridEventArgs
	{
		public InitializeColumnEventArgs(UltraGridColumn column)
		{
			Column = column;
		}

		public UltraGridColumn Column { get; private set; }

		/// <summary>
		/// The Excel number format the exporter writes for the column's cells.
		/// </summary>
		public string ExcelFormatString { get; set; }
	}

	public delegate void InitializeDataSourceEventHandler(object sender, UltraGridEventArgs e);
	public delegate void InitializeLayoutEventHandler(object sender, LayoutEventArgs e);
	public delegate void InitializeRowEventHandler(object sender, RowEventArgs e);
	public delegate void UpdateCellEventHandler(object sender, CellEventArgs e);
	public delegate void SortColumnEventHandler(object sender, SortColumnEventArgs e);
	public delegate void ClickEventHandler(object sender, ClickEventArgs e);
	public delegate void SelectedRowsEventHandler(object sender, SelectedRowsEventArgs e);
	public delegate void ActiveRowChangeEventHandler(object sender, RowEventArgs e);
	public delegate void PageIndexChangedEventHandler(object sender, PageEventArgs e);
	public delegate void InitializeColumnEventHandler(object sender, InitializeColumnEventArgs e);
}
