// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) UltraWebGridExcelExporter and
// its export events, as the grid export of the application (034 GridExport) uses them. Written from
// the callers in this repo only. Export writes the grid's bands into a worksheet of a new
// Infragistics.Excel workbook: per band a header row (unless a HeaderRowExporting handler cancels it
// and writes its own), then each row that shows, its cells from the column of its band's index on,
// child rows after their parent.
using System;
using System.Collections.Generic;
using Infragistics.Excel;

namespace Infragistics.WebUI.UltraWebGrid.ExcelExport
{
	public class BeginExportEventArgs : EventArgs
	{
		internal BeginExportEventArgs(UltraGridLayout layout, Worksheet worksheet)
		{
			Layout = layout;
			CurrentWorksheet = worksheet;
		}

		public UltraGridLayout Layout { get; private set; }
		public Worksheet CurrentWorksheet { get; private set; }
	}

	public class EndExportEventArgs : EventArgs
	{
		internal EndExportEventArgs(UltraGridLayout layout, Worksheet worksheet, int currentRowIndex)
		{
			Layout = layout;
			CurrentWorksheet = worksheet;
			CurrentRowIndex = currentRowIndex;
		}

		public UltraGridLayout Layout { get; private set; }
		public Worksheet CurrentWorksheet { get; private set; }
		public int CurrentRowIndex { get; private set; }
	}

	public class HeaderRowExportingEventArgs : EventArgs
	{
		internal HeaderRowExportingEventArgs(UltraGridBand band, Worksheet worksheet, int currentRowIndex)
		{
			Band = band;
			CurrentWorksheet = worksheet;
			CurrentRowIndex = currentRowIndex;
		}

		public UltraGridBand Band { get; private set; }
		public Worksheet CurrentWorksheet { get; private set; }
		public int CurrentRowIndex { get; set; }
		public bool Cancel { get; set; }
	}

	public class RowExportingEventArgs : EventArgs
	{
		internal RowExportingEventArgs(UltraGridRow row, Worksheet worksheet, int currentRowIndex)
		{
			GridRow = row;
			CurrentWorksheet = worksheet;
			CurrentRowIndex = currentRowIndex;
		}

		public UltraGridRow GridRow { get; private set; }
		public Worksheet CurrentWorksheet { get; private set; }

		/// <summary>
		/// The worksheet row the grid row goes to; a handler may move it.
		/// </summary>
		public int CurrentRowIndex { get; set; }
		public bool Cancel { get; set; }
	}

	public delegate void BeginExportEventHandler(object sender, BeginExportEventArgs e);
	public delegate void EndExportEventHandler(object sender, EndExportEventArgs e);
	public delegate void HeaderRowExportingEventHandler(object sender, HeaderRowExportingEventArgs e);
	public delegate void RowExportingEventHandler(object sender, RowExportingEventArgs e);

	public class UltraWebGridExcelExporter
	{
		public event BeginExportEventHandler BeginExport;
		public event EndExportEventHandler EndExport;
		public event HeaderRowExportingEventHandler HeaderRowExporting;
		public event RowExportingEventHandler RowExporting;
		public event InitializeColumnEventHandler InitializeColumn;

		public string WorksheetName { get; set; }

		/// <summary>
		/// This stub only builds the workbook in memory and returns it. Nothing is written to the
		/// HTTP response, and DownloadName and the export mode do not exist here. The vendor's
		/// exporter sends the finished file to the browser as a download when Export is called with
		/// just the grid.
		/// </summary>
		public Workbook Export(UltraWebGrid grid)
		{
			Workbook workbook = new Workbook();
			Export(grid, workbook.Worksheets.Add(string.IsNullOrEmpty(WorksheetName) ? "Лист1" : WorksheetName));
			return workbook;
		}

		public void Export(UltraWebGrid grid, Worksheet worksheet)
		{
			if (grid == null)
				throw new ArgumentNullException("grid");
			UltraGridLayout layout = grid.DisplayLayout;
			if (BeginExport != null)
				BeginExport(this, new BeginExportEventArgs(layout, worksheet));
			Dictionary<UltraGridColumn, string> formats = new Dictionary<UltraGridColumn, string>();
			foreach (UltraGridBand band in layout.Bands)
				foreach (UltraGridColumn column in band.Columns)
				{
					InitializeColumnEventArgs ic = new InitializeColumnEventArgs(column);
					if (InitializeColumn != null)
						InitializeColumn(this, ic);
					formats[column] = ic.ExcelFormatString;
				}
			int rowIndex = 0;
			ExportRows(grid.Rows, grid, worksheet, formats, ref rowIndex);
			if (EndExport != null)
				EndExport(this, new EndExportEventArgs(layout, worksheet, rowIndex));
		}

		private void ExportRows(RowsCollection rows, UltraWebGrid grid, Worksheet worksheet, Dictionary<UltraGridColumn, string> formats, ref int rowIndex)
		{
			UltraGridBand band = rows.Band;
			bool header = true;
			foreach (UltraGridRow row in rows)
			{
				if (row.Hidden)
					continue;
				if (header)
				{
					header = false;
					if (band.HeadersVisible)
						ExportHeader(band, worksheet, ref rowIndex);
				}
				RowExportingEventArgs re = new RowExportingEventArgs(row, worksheet, rowIndex);
				if (RowExporting != null)
					RowExporting(this, re);
				if (!re.Cancel)
				{
					WorksheetRow sheetRow = worksheet.Rows[re.CurrentRowIndex];
					int x = band.Index;
					foreach (UltraGridColumn column in band.Columns)
					{
						if (column.Hidden)
							continue;
						WorksheetCell cell = sheetRow.Cells[x++];
						object value = row.Cells.FromKey(column.Key).Value;
						cell.Value = column.ValueList != null || column.Type == ColumnType.DropDownList ? column.FormatValue(value) : value;
						string format;
						if (formats.TryGetValue(column, out format) && !string.IsNullOrEmpty(format))
							cell.CellFormat.FormatString = format;
						if (column.CellStyle.HorizontalAlign == System.Web.UI.WebControls.HorizontalAlign.Right)
							cell.CellFormat.Alignment = HorizontalCellAlignment.Right;
					}
					rowIndex = re.CurrentRowIndex + 1;
				}
				if (row.HasChildRows)
					ExportRows(row.Rows, grid, worksheet, formats, ref rowIndex);
			}
		}

		private void ExportHeader(UltraGridBand band, Worksheet worksheet, ref int rowIndex)
		{
			HeaderRowExportingEventArgs he = new HeaderRowExportingEventArgs(band, worksheet, rowIndex);
			if (HeaderRowExporting != null)
				HeaderRowExporting(this, he);
			if (he.Cancel)
				return;
			WorksheetRow sheetRow = worksheet.Rows[he.CurrentRowIndex];
			int x = band.Index;
			foreach (UltraGridColumn column in band.Columns)
			{
				if (column.Hidden)
					continue;
				WorksheetCell cell = sheetRow.Cells[x++];
				cell.Value = column.Header.Caption ?? column.Key;
				cell.CellFormat.Font.Bold = ExcelDefaultableBoolean.True;
			}
			rowIndex = he.CurrentRowIndex + 1;
		}
	}
}
