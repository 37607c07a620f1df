// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) Infragistics.Excel workbook
// classes, as the grid export of the application (034 GridExport) uses them. Written from the
// callers in this repo only. Workbook.Save writes the workbook as SpreadsheetML 2003 (the XML
// spreadsheet format that Excel and LibreOffice open), whatever the file's extension.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Infragistics.Excel
{
	public enum HorizontalCellAlignment { Default, General, Left, Center, Right, Fill, Justify }
	public enum VerticalCellAlignment { Default, Top, Center, Bottom, Justify }
	public enum FillPatternStyle { Default, None, Solid }
	public enum ExcelDefaultableBoolean { Default, True, False }

	public class WorkbookFont
	{
		public string Name { get; set; }

		/// <summary>
		/// Height of the font in twips (1/20 of a point).
		/// </summary>
		public int Height { get; set; }

		public ExcelDefaultableBoolean Bold { get; set; }
		public Color Color { get; set; }
	}

	/// <summary>
	/// Format of a cell: alignment, wrapping, fill, borders, font and number format.
	/// </summary>
	public class CellFormat
	{
		private readonly WorkbookFont font = new WorkbookFont();

		public HorizontalCellAlignment Alignment { get; set; }
		public VerticalCellAlignment VerticalAlignment { get; set; }
		public ExcelDefaultableBoolean WrapText { get; set; }
		public FillPatternStyle FillPattern { get; set; }
		public Color FillPatternForegroundColor { get; set; }
		public Color TopBorderColor { get; set; }
		public Color BottomBorderColor { get; set; }
		public Color LeftBorderColor { get; set; }
		public Color RightBorderColor { get; set; }
		public string FormatString { get; set; }
		public WorkbookFont Font { get { return font; } }

		internal bool IsDefault
		{
			get
			{
				return Alignment == HorizontalCellAlignment.Default && VerticalAlignment == VerticalCellAlignment.Default
					&& WrapText != ExcelDefaultableBoolean.True && FillPattern != FillPatternStyle.Solid
					&& TopBorderColor.IsEmpty && BottomBorderColor.IsEmpty && LeftBorderColor.IsEmpty && RightBorderColor.IsEmpty
					&& string.IsNullOrEmpty(FormatString) && string.IsNullOrEmpty(font.Name) && font.Height == 0
					&& font.Bold != ExcelDefaultableBoolean.True && font.Color.IsEmpty;
			}
		}

		internal void CopyTo(CellFormat target)
		{
			target.Alignment = Alignment;
			target.VerticalAlignment = VerticalAlignment;
			target.WrapText = WrapText;
			target.FillPattern = FillPattern;
			target.FillPatternForegroundColor = FillPatternForegroundColor;
			target.TopBorderColor = TopBorderColor;
			target.BottomBorderColor = BottomBorderColor;
			target.LeftBorderColor = LeftBorderColor;
			target.RightBorderColor = RightBorderColor;
			target.FormatString = FormatString;
			target.Font.Name = font.Name;
			target.Font.Height = font.Height;
			target.Font.Bold = font.Bold;
			target.Font.Color = font.Color;
		}
	}

	public class WorksheetCell
	{
		private readonly CellFormat cellFormat = new CellFormat();

		internal WorksheetCell(WorksheetRow row, int columnIndex)
		{
			Row = row;
			ColumnIndex = columnIndex;
		}

		public WorksheetRow Row { get; private set; }
		public int ColumnIndex { get; private set; }
		public object Value { get; set; }
		public CellFormat CellFormat { get { return cellFormat; } }
	}

	public class WorksheetCellCollection
	{
		private readonly SortedDictionary<int, WorksheetCell> cells = new SortedDictionary<int, WorksheetCell>();
		private readonly WorksheetRow row;

		internal WorksheetCellCollection(WorksheetRow row)
		{
			this.row = row;
		}

		public WorksheetCell this[int index]
		{
			get
			{
				WorksheetCell cell;
				if (!cells.TryGetValue(index, out cell))
					cells[index] = cell = new WorksheetCell(row, index);
				return cell;
			}
		}

		internal IEnumerable<WorksheetCell> Used { get { return cells.Values; } }
	}

	public class WorksheetRow
	{
		private readonly WorksheetCellCollection cells;

		internal WorksheetRow(int index)
		{
			Index = index;
			cells = new WorksheetCellCollection(this);
		}

		public int Index { get; private set; }
		public WorksheetCellCollection Cells { get { return cells; } }
		/// <summary>
		/// Stored but never written by Save, so row grouping is lost in the saved file, unlike
		/// Infragistics, which writes outline levels.
		/// </summary>
		public int OutlineLevel { get; set; }
		public bool Hidden { get; set; }

		/// <summary>
		/// Height in twips; 0 is the default height.
		/// </summary>
		public int Height { get; set; }
	}

	public class WorksheetRowCollection
	{
		private readonly SortedDictionary<int, WorksheetRow> rows = new SortedDictionary<int, WorksheetRow>();

		public WorksheetRow this[int index]
		{
			get
			{
				WorksheetRow row;
				if (!rows.TryGetValue(index, out row))
					rows[index] = row = new WorksheetRow(index);
				return row;
			}
		}

		internal IEnumerable<WorksheetRow> Used { get { return rows.Values; } }
	}

	public class WorksheetColumn
	{
		/// <summary>
		/// Width in 1/256 of the width of a character; 0 is the default width.
		/// </summary>
		public int Width { get; set; }
		public bool Hidden { get; set; }
	}

	public class WorksheetColumnCollection
	{
		private readonly SortedDictionary<int, WorksheetColumn> columns = new SortedDictionary<int, WorksheetColumn>();

		public WorksheetColumn this[int index]
		{
			get
			{
				WorksheetColumn column;
				if (!columns.TryGetValue(index, out column))
					columns[index] = column = new WorksheetColumn();
				return column;
			}
		}

		internal SortedDictionary<int, WorksheetColumn> Used { get { return columns; } }
	}

	/// <summary>
	/// Cells shown as one: the value and format of the region are those of its first cell.
	/// </summary>
	public class WorksheetMergedCellsRegion
	{
		private readonly Worksheet worksheet;

		internal WorksheetMergedCellsRegion(Worksheet worksheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			this.worksheet = worksheet;
			FirstRow = firstRow;
			FirstColumn = firstColumn;
			LastRow = lastRow;
			LastColumn = lastColumn;
		}

		public int FirstRow { get; private set; }
		public int FirstColumn { get; private set; }
		public int LastRow { get; private set; }
		public int LastColumn { get; private set; }

		public object Value
		{
			get { return worksheet.Rows[FirstRow].Cells[FirstColumn].Value; }
			set { worksheet.Rows[FirstRow].Cells[FirstColumn].Value = value; }
		}

		public CellFormat CellFormat
		{
			get { return worksheet.Rows[FirstRow].Cells[FirstColumn].CellFormat; }
		}

		internal bool Overlaps(int r1, int c1, int r2, int c2)
		{
			return r1 <= LastRow && r2 >= FirstRow && c1 <= LastColumn && c2 >= FirstColumn;
		}
	}

	public class WorksheetMergedCellsRegionCollection
	{
		private readonly List<WorksheetMergedCellsRegion> list = new List<WorksheetMergedCellsRegion>();
		private readonly Worksheet worksheet;

		internal WorksheetMergedCellsRegionCollection(Worksheet worksheet)
		{
			this.worksheet = worksheet;
		}

		public int Count { get { return list.Count; } }

		/// <summary>
		/// Merges the cells from (firstRow, firstColumn) to (lastRow, lastColumn); a region that
		/// overlaps one merged before is refused.
		/// </summary>
		public WorksheetMergedCellsRegion Add(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			if (lastRow < firstRow || lastColumn < firstColumn)
				throw new ArgumentException("Неверные границы объединяемой области.");
			foreach (WorksheetMergedCellsRegion r in list)
				if (r.Overlaps(firstRow, firstColumn, lastRow, lastColumn))
					throw new InvalidOperationException("Объединяемая область пересекается с уже объединённой.");
			WorksheetMergedCellsRegion region = new WorksheetMergedCellsRegion(worksheet, firstRow, firstColumn, lastRow, lastColumn);
			list.Add(region);
			return region;
		}

		internal WorksheetMergedCellsRegion Starting(int row, int column)
		{
			return list.Find(r => r.FirstRow == row && r.FirstColumn == column);
		}

		internal bool Covers(int row, int column)
		{
			return list.Exists(r => r.Overlaps(row, column, row, column) && !(r.FirstRow == row && r.FirstColumn == column));
		}
	}

	public class Worksheet
	{
		private readonly WorksheetRowCollection rows = new WorksheetRowCollection();
		private readonly WorksheetColumnCollection columns = new WorksheetColumnCollection();
		private readonly WorksheetMergedCellsRegionCollection mergedCellsRegions;

		internal Worksheet(string name)
		{
			Name = name;
			mergedCellsRegions = new WorksheetMergedCellsRegionCollection(this);
		}

		public string Name { get; set; }
		public WorksheetRowCollection Rows { get { return rows; } }
		public WorksheetColumnCollection Columns { get { return columns; } }
		public WorksheetMergedCellsRegionCollection MergedCellsRegions { get { return mergedCellsRegions; } }
	}

	public class WorksheetCollection : IEnumerable<Worksheet>
	{
		private readonly List<Worksheet> list = new List<Worksheet>();

		public int Count { get { return list.Count; } }
		public Worksheet this[int index] { get { return list[index]; } }

		public Worksheet Add(string name)
		{
			Worksheet sheet = new Worksheet(name);
			list.Add(sheet);
			return sheet;
		}

		public IEnumerator<Worksheet> GetEnumerator() { return list.GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
	}

	public class Workbook
	{
		private const string SS = "urn:schemas-microsoft-com:office:spreadsheet";
		private readonly WorksheetCollection worksheets = new WorksheetCollection();

		public WorksheetCollection Worksheets { get { return worksheets; } }

		public void Save(string fileName)
		{
			using (FileStream stream = File.Create(fileName))
				Save(stream);
		}

		/// <summary>
		/// Unlike Infragistics, saving changes the workbook. A DateTime cell with no FormatString
		/// gets "Short Date" written into its own CellFormat, and it keeps that format after Save
		/// returns.
		/// </summary>
		public void Save(Stream stream)
		{
			XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true };
			List<CellFormat> styles = new List<CellFormat>();
			using (XmlWriter w = XmlWriter.Create(stream, settings))
			{
				w.WriteStartDocument();
				w.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
				w.WriteStartElement("Workbook", SS);
				w.WriteAttributeString("xmlns", "ss", null, SS);
				// Styles are written first; the cells name them by index.
				foreach (Worksheet sheet in worksheets)
					foreach (WorksheetRow row in sheet.Rows.Used)
						foreach (WorksheetCell cell in row.Cells.Used)
						{
							// A date with no number format of its own shows as a date.
							if (cell.Value is DateTime && string.IsNullOrEmpty(cell.CellFormat.FormatString))
								cell.CellFormat.FormatString = "Short Date";
							if (!cell.CellFormat.IsDefault)
								styles.Add(cell.CellFormat);
						}
				w.WriteStartElement("Styles", SS);
				for (int i = 0; i < styles.Count; i++)
					WriteStyle(w, "s" + i.ToString(CultureInfo.InvariantCulture), styles[i]);
				w.WriteEndElement();
				foreach (Worksheet sheet in worksheets)
					WriteSheet(w, sheet, styles);
				w.WriteEndElement();
				w.WriteEndDocument();
			}
		}

		private static string Rgb(Color c)
		{
			return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
		}

		private static void WriteStyle(XmlWriter w, string id, CellFormat f)
		{
			w.WriteStartElement("Style", SS);
			w.WriteAttributeString("ID", SS, id);
			w.WriteStartElement("Alignment", SS);
			if (f.Alignment != HorizontalCellAlignment.Default && f.Alignment != HorizontalCellAlignment.General)
				w.WriteAttributeString("Horizontal", SS, f.Alignment.ToString());
			if (f.VerticalAlignment != VerticalCellAlignment.Default)
				w.WriteAttributeString("Vertical", SS, f.VerticalAlignment.ToString());
			if (f.WrapText == ExcelDefaultableBoolean.True)
				w.WriteAttributeString("WrapText", SS, "1");
			w.WriteEndElement();
			w.WriteStartElement("Borders", SS);
			Border(w, "Top", f.TopBorderColor);
			Border(w, "Bottom", f.BottomBorderColor);
			Border(w, "Left", f.LeftBorderColor);
			Border(w, "Right", f.RightBorderColor);
			w.WriteEndElement();
			w.WriteStartElement("Font", SS);
			if (!string.IsNullOrEmpty(f.Font.Name))
				w.WriteAttributeString("FontName", SS, f.Font.Name);
			if (f.Font.Height > 0)
				w.WriteAttributeString("Size", SS, (f.Font.Height / 20.0).ToString(CultureInfo.InvariantCulture));
			if (f.Font.Bold == ExcelDefaultableBoolean.True)
				w.WriteAttributeString("Bold", SS, "1");
			if (!f.Font.Color.IsEmpty)
				w.WriteAttributeString("Color", SS, Rgb(f.Font.Color));
			w.WriteEndElement();
			if (f.FillPattern == FillPatternStyle.Solid && !f.FillPatternForegroundColor.IsEmpty)
			{
				w.WriteStartElement("Interior", SS);
				w.WriteAttributeString("Color", SS, Rgb(f.FillPatternForegroundColor));
				w.WriteAttributeString("Pattern", SS, "Solid");
				w.WriteEndElement();
			}
			if (!string.IsNullOrEmpty(f.FormatString))
			{
				w.WriteStartElement("NumberFormat", SS);
				w.WriteAttributeString("Format", SS, f.FormatString);
				w.WriteEndElement();
			}
			w.WriteEndElement();
		}

		private static void Border(XmlWriter w, string position, Color color)
		{
			if (color.IsEmpty)
				return;
			w.WriteStartElement("Border", SS);
			w.WriteAttributeString("Position", SS, position);
			w.WriteAttributeString("LineStyle", SS, "Continuous");
			w.WriteAttributeString("Weight", SS, "1");
			w.WriteAttributeString("Color", SS, Rgb(color));
			w.WriteEndElement();
		}

		private static void WriteSheet(XmlWriter w, Worksheet sheet, List<CellFormat> styles)
		{
			w.WriteStartElement("Worksheet", SS);
			w.WriteAttributeString("Name", SS, string.IsNullOrEmpty(sheet.Name) ? "Sheet1" : sheet.Name);
			w.WriteStartElement("Table", SS);
			int next = 0;
			foreach (KeyValuePair<int, WorksheetColumn> c in sheet.Columns.Used)
			{
				w.WriteStartElement("Column", SS);
				if (c.Key != next)
					w.WriteAttributeString("Index", SS, (c.Key + 1).ToString(CultureInfo.InvariantCulture));
				if (c.Value.Width > 0)
					// 1/256 of a character of about 7 pixels, in points (3/4 of a pixel).
					w.WriteAttributeString("Width", SS, (c.Value.Width / 256.0 * 7 * 0.75).ToString("0.##", CultureInfo.InvariantCulture));
				if (c.Value.Hidden)
					w.WriteAttributeString("Hidden", SS, "1");
				w.WriteEndElement();
				next = c.Key + 1;
			}
			int nextRow = 0;
			foreach (WorksheetRow row in sheet.Rows.Used)
			{
				w.WriteStartElement("Row", SS);
				if (row.Index != nextRow)
					w.WriteAttributeString("Index", SS, (row.Index + 1).ToString(CultureInfo.InvariantCulture));
				if (row.Height > 0)
					w.WriteAttributeString("Height", SS, (row.Height / 20.0).ToString(CultureInfo.InvariantCulture));
				if (row.Hidden)
					w.WriteAttributeString("Hidden", SS, "1");
				nextRow = row.Index + 1;
				int nextCell = 0;
				foreach (WorksheetCell cell in row.Cells.Used)
				{
					if (sheet.MergedCellsRegions.Covers(row.Index, cell.ColumnIndex))
						continue;
					w.WriteStartElement("Cell", SS);
					if (cell.ColumnIndex != nextCell)
						w.WriteAttributeString("Index", SS, (cell.ColumnIndex + 1).ToString(CultureInfo.InvariantCulture));
					int style = styles.IndexOf(cell.CellFormat);
					if (style >= 0)
						w.WriteAttributeString("StyleID", SS, "s" + style.ToString(CultureInfo.InvariantCulture));
					WorksheetMergedCellsRegion region = sheet.MergedCellsRegions.Starting(row.Index, cell.ColumnIndex);
					if (region != null)
					{
						if (region.LastColumn > region.FirstColumn)
							w.WriteAttributeString("MergeAcross", SS, (region.LastColumn - region.FirstColumn).ToString(CultureInfo.InvariantCulture));
						if (region.LastRow > region.FirstRow)
							w.WriteAttributeString("MergeDown", SS, (region.LastRow - region.FirstRow).ToString(CultureInfo.InvariantCulture));
					}
					WriteData(w, cell.Value);
					w.WriteEndElement();
					nextCell = region != null ? region.LastColumn + 1 : cell.ColumnIndex + 1;
				}
				w.WriteEndElement();
			}
			w.WriteEndElement();
			w.WriteEndElement();
		}

		private static void WriteData(XmlWriter w, object value)
		{
			if (value == null || value is DBNull)
				return;
			string type, text;
			if (value is DateTime)
			{
				type = "DateTime";
				text = ((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
			}
			else if (value is bool)
			{
				type = "Boolean";
				text = (bool)value ? "1" : "0";
			}
			else if (value is byte || value is short || value is int || value is long || value is float || value is double || value is decimal
				|| value is sbyte || value is ushort || value is uint || value is ulong)
			{
				type = "Number";
				text = Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			else
			{
				type = "String";
				text = Convert.ToString(value, CultureInfo.CurrentCulture);
			}
			w.WriteStartElement("Data", SS);
			w.WriteAttributeString("Type", SS, type);
			w.WriteString(text);
			w.WriteEndElement();
		}
	}
}
