/*
 * Exports an UltraWebGrid to a spreadsheet file and returns the file's absolute path. Run sets a
 * default row font, then follows the Excel or OpenOffice path depending on system settings; both
 * build a fresh GridExport whose event handlers steer the Infragistics Excel exporter. The
 * handlers share a running worksheet row counter and two maps, one of column widths gathered at
 * the start and one of outline levels per written row. Headers are drawn by hand, with merged
 * cells for spanned headers, and the exporter's own header output is cancelled. After the last row
 * the recorded levels become outline levels, nested rows are hidden and the gathered widths are
 * applied.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Collections.Generic;
using System.Drawing; 

using Infragistics.WebUI.UltraWebGrid.ExcelExport;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebGrid;
using System.Globalization ;
using Allabex.Revizor.Office ;
using Allabex.Core.ReportManager.Configuration;
using Allabex.Core.Configuration;
using Allabex.Core.Logging;
using Allabex.Core.Utils;

namespace Allabex.Revizor.Web.UI.Utils
{
	/// <summary>
	/// Класс для экспорта грида в Excel
	/// </summary>
	public class GridExport
	{

		/// <summary>
		/// Средний класс экспорта для запуска экспорта
		/// Зависит от настройки деталь отчетов 
		/// Excel|OpenOffice
		/// </summary>
		/// <param name="grid"></param>
		/// <returns></returns>
		public static string Run(UltraWebGrid grid) 
		{
			// The style is set on the grid object itself, so the change stays on the grid after
			// the export.
			GridExport.ApplyStyle(grid); 
			// Any format other than OpenOffice goes to Excel.
			switch (SystemSettings.Instance.ReportManager_Format) 
			{
				case ReportManagerFormatOverwriteSettings.OpenOffice:
					return OpenOfficeExport(grid); 
				default:
					return ExcelExport(grid);
			}


		}

		private static void ApplyStyle(UltraWebGrid grid) 
		{

			// Size 8 always replaces the current size; the name is set only when empty, so an
			// existing font name is kept.
			grid.DisplayLayout.RowStyleDefault.Font.Size = new FontUnit(8);
			if (grid.DisplayLayout.RowStyleDefault.Font.Name == "")
				grid.DisplayLayout.RowStyleDefault.Font.Name = "Verdana";
		}

		/// <summary>
		/// Запуск экспорта с возвратом полного пути файла
		/// </summary>
		/// <param name="grid">Грид для экспорта</param>
		/// <returns>Полный путь файла</returns>
		public static string ExcelExport(UltraWebGrid grid)
		{
			// A fresh instance for each export keeps columnWidths and rowLevels empty at the
			// start, which their Add calls require, since Add throws on a key that is already
			// present.
			GridExport obj = new GridExport();
			string excelFile = obj.ExportToExcel(grid);
			excelFile = Misc.GetAbsolutePath(excelFile);
			return excelFile;
		}

		/// <summary>
		/// Методы для экспорта грида
		/// </summary>
		Dictionary<int, double> columnWidths = new Dictionary<int, double>();
		/// <summary>
		/// columnWidths maps a shifted column index to a grid width; rowLevels maps a worksheet row
		/// index to an outline level for both data rows and header rows, and exp_EndExport reads
		/// both.
		/// </summary>
		Dictionary<int, int> rowLevels = new Dictionary<int, int>();

		/// <summary>
		/// Next free worksheet row. The row and header handlers both advance it, so child-band
		/// headers land between data rows.
		/// </summary>
		int m_currentRowIndex = 0;

		/// <summary>
		/// Запустить экспорт грида
		/// </summary>
		/// <param name="grid"></param>
		/// <returns></returns>
		private string ExportToExcel(UltraWebGrid grid)
		{
			if (grid == null)
				throw new ArgumentNullException("Грид для экспорта не инициализирован");

			// The counter is reset so each export starts at row 0.
			m_currentRowIndex = 0;

			UltraWebGridExcelExporter exp = new UltraWebGridExcelExporter();

			#region Подключить события

			// The handlers are attached before Export, which raises them while it walks the grid.
			exp.BeginExport += new BeginExportEventHandler(exp_BeginExport);
			exp.InitializeColumn += new InitializeColumnEventHandler(exp_InitializeColumn);
			exp.HeaderRowExporting += new HeaderRowExportingEventHandler(exp_HeaderRowExporting);
			exp.RowExporting += new RowExportingEventHandler(exp_RowExporting);
			exp.EndExport += new EndExportEventHandler(exp_EndExport);

			#endregion

			Infragistics.Excel.Workbook workbook = exp.Export(grid);
		    // The workbook is saved to a temporary .xls file, and that path is returned to the
		    // caller, which makes it absolute.
		    string file = PathHelper.GetTempFileName("xls");

			workbook.Save(file);
			return file; 
		} 

		/// <summary>
		/// Настройки перед экспортом
		/// </summary>
		void exp_BeginExport(object sender, BeginExportEventArgs e)
		{
			foreach (UltraGridBand band in e.Layout.Bands)
			{

				// Indentation is cleared; child-band columns are shifted by the band index
				// instead, here and in exp_HeaderRowExporting.
				band.Indentation = 0;

				for (int i = 0; i < band.Columns.Count; i++)
				{
					if (!band.Columns[i].Hidden)
					{
						// The key is the column index for band 0 and index plus band index
						// otherwise, so column 2 of band 1 maps to key 3. Child bands add only
						// missing keys, so band 0 widths win.
						if (band.Index == 0)
                            columnWidths.Add(i, band.Columns[i].Width.Value);
						else
						{
                            if (!columnWidths.ContainsKey(i + band.Index))
                                columnWidths.Add(i + band.Index, band.Columns[i].Width.Value);
						}
					}
				}

                // Footers left unset are switched on for the export.
                if (band.ColFootersVisible == ShowMarginInfo.NotSet)
                    band.ColFootersVisible = ShowMarginInfo.Yes;

			}
		}

		/// <summary>
		/// Определяет уровень детализации для строки, 
		/// устанавливает номер текущей строки в Excel документе (m_currentRowIndex)
		/// </summary>
		void exp_RowExporting(object sender, RowExportingEventArgs e)
        {           
			// The exporter writes this row at the counter position, and its band level is
			// recorded; header rows inserted meanwhile push later rows down.
			e.CurrentRowIndex = m_currentRowIndex;
            rowLevels.Add(m_currentRowIndex, e.GridRow.Level);
			m_currentRowIndex++;
		}

        /// <summary>
        /// Отображение заголовков, объединение ячеек с соответствующим оформлением, группировка заголовков
        /// </summary>
        void exp_HeaderRowExporting(object sender, HeaderRowExportingEventArgs e)
        {
			// Taken before the counter moves. The exporter's own header output is cancelled at the
			// end, so the cells written here and the rows reserved below make up the whole header.
			int firstHeaderRowIndex = m_currentRowIndex;

            // цвет фона для заголовков определяем только 1 раз:
			Color blockColor = e.Band.Grid.DisplayLayout.HeaderStyleDefault.BackColor;
			Color blockBorderColor = Color.DarkGray;
			String fontName = e.Band.Grid.DisplayLayout.RowStyleDefault.Font.Name;
			
			double fontSize = e.Band.Grid.DisplayLayout.RowStyleDefault.Font.Size.Unit.Value;

			foreach (HeaderBase header in e.Band.HeaderLayout)
            {
                if (ShowHeader(header, e.Band.HeaderLayout, e.Band))
                {
                    // определяем координаты столбцов в Excel:
                    int excelColumnX = header.RowLayoutColumnInfo.OriginX + e.Band.Index;
                    // The column is OriginX shifted by the band index, matching the width keys;
                    // the row is the header start plus OriginY. OriginX 1 and OriginY 1 in band 1
                    // starting at row 5 give cell (6, 2).
                    int excelRowY = firstHeaderRowIndex + header.RowLayoutColumnInfo.OriginY;

                    // записываем текст заголовка и устанавливаем его атрибуты:
                    Infragistics.Excel.WorksheetCell excelCell = e.CurrentWorksheet.Rows[excelRowY].Cells[excelColumnX];
					excelCell.Value = header.Caption;
					excelCell.CellFormat.Alignment = Infragistics.Excel.HorizontalCellAlignment.Center;
					excelCell.CellFormat.FillPattern = Infragistics.Excel.FillPatternStyle.Solid;
					excelCell.CellFormat.FillPatternForegroundColor = blockColor;
					excelCell.CellFormat.TopBorderColor = blockBorderColor;
					excelCell.CellFormat.BottomBorderColor = blockBorderColor;
					excelCell.CellFormat.LeftBorderColor = blockBorderColor;
					excelCell.CellFormat.RightBorderColor = blockBorderColor;
					excelCell.CellFormat.Font.Name = fontName;
					// Font height is in twentieths of a point, so size 8 becomes 160.
					excelCell.CellFormat.Font.Height = System.Convert.ToInt32(fontSize * 20);
					excelCell.CellFormat.VerticalAlignment = Infragistics.Excel.VerticalCellAlignment.Center;
					excelCell.CellFormat.WrapText = Infragistics.Excel.ExcelDefaultableBoolean.True;

                    // объединяем ячейки, если необходимо:
                    int spanY = header.RowLayoutColumnInfo.SpanY - 1;
                    // Spans are turned into extra cells beyond the first: SpanX 3 gives spanX 2,
                    // so the merged region covers columns x to x+2.
                    int spanX = header.RowLayoutColumnInfo.SpanX - 1;
					if (spanX > 0 || spanY > 0)
					{
						try
						{
							// The merged region gets the same caption and formatting as the single
							// cell written above.
							Infragistics.Excel.WorksheetMergedCellsRegion excelMergedReg = e.CurrentWorksheet.MergedCellsRegions.Add(excelRowY, excelColumnX, excelRowY + spanY, excelColumnX + spanX);
							excelMergedReg.Value = header.Caption;
							excelMergedReg.CellFormat.FillPattern = Infragistics.Excel.FillPatternStyle.Solid;
							excelMergedReg.CellFormat.FillPatternForegroundColor = blockColor;
							excelMergedReg.CellFormat.TopBorderColor = blockBorderColor;
							excelMergedReg.CellFormat.BottomBorderColor = blockBorderColor;
							excelMergedReg.CellFormat.LeftBorderColor = blockBorderColor;
							excelMergedReg.CellFormat.RightBorderColor = blockBorderColor;
							excelMergedReg.CellFormat.Alignment = Infragistics.Excel.HorizontalCellAlignment.Center;
					        excelMergedReg.CellFormat.Font.Name = fontName;
							excelMergedReg.CellFormat.Font.Height = System.Convert.ToInt32(fontSize * 20);
							excelMergedReg.CellFormat.VerticalAlignment = Infragistics.Excel.VerticalCellAlignment.Center; 
							excelMergedReg.CellFormat.WrapText = Infragistics.Excel.ExcelDefaultableBoolean.True;
						}
						catch (Exception ex)
						{ 
							// A failed merge is logged and the loop goes on with the next header.
							Loggers.Main.ErrorFormat("Ошибка установки объединенной ячейки", ex.Message);
						}
					}
				}
            }

			// Rows reserved for the header equal the highest OriginY plus one, so headers on
			// OriginY 0 and 1 take 2 rows.
			int maxOriginY = GetMaxOriginY(e.Band);
			// Header rows of a child band get a level one deeper than the row written just before
			// them, so they collapse with it; band 0 headers get level 0.
			int rowLevel = e.Band.Index > 0 && rowLevels.ContainsKey(m_currentRowIndex - 1) ? rowLevels[m_currentRowIndex - 1] + 1 : 0;

			// корректируем номер текущей строки в Excel:
			for (int i = 1; i <= maxOriginY; i++)
			{
				rowLevels.Add(m_currentRowIndex, rowLevel);
				m_currentRowIndex++;
			}
			
			// запрещаем дальнейшую обработку:
			e.Cancel = true;
        }

		/// <summary>
		/// Получить максимальное число строк заголовка для грида
		/// </summary>
		/// <param name="band"></param>
		/// <returns></returns>
		private static int GetMaxOriginY(UltraGridBand band)
		{
			int result = 0;

			foreach (HeaderBase header in band.HeaderLayout)
			{
				// The highest OriginY across all headers of the band, whether shown or not.
				result = Math.Max(header.RowLayoutColumnInfo.OriginY, result);
			}

			return result + 1;
		}

		/// <summary>
		/// Настройки после экспорта
		/// </summary>
		void exp_EndExport(object sender, EndExportEventArgs e)
		{
			for (int i = 0; i < m_currentRowIndex; i++)
			{
                // Rows without a recorded level get level 0. Rows deeper than 0 are hidden, so the
                // sheet opens showing only top-level rows and band 0 headers.
                e.CurrentWorksheet.Rows[i].OutlineLevel = rowLevels.ContainsKey(i) ? rowLevels[i] : 0;
				e.CurrentWorksheet.Rows[i].Hidden = e.CurrentWorksheet.Rows[i].OutlineLevel > 0;
			}

			foreach (KeyValuePair< int, double> column in columnWidths)
			{
				// Grid widths are multiplied by 30 for the sheet, so 100 becomes 3000; keys are
				// the shifted indexes from exp_BeginExport.
				e.CurrentWorksheet.Columns[column.Key].Width = System.Convert.ToInt32(column.Value * 30);
			}
		}

		/// <summary>
		/// Экспорт с возвратом пути к Excel файлу
		/// </summary>
		public static string OpenOfficeExport(UltraWebGrid grid) 
		{
			// The .xls file is written first, and OpenOfficeParser creates the output file from
			// it; the absolute path of that file is returned.
			GridExport obj = new GridExport();
			string excelFile = obj.ExportToExcel(grid);
			string officeFile = OpenOfficeParser.CreateFromExcelFile(excelFile);
			officeFile = Misc.GetAbsolutePath(officeFile); 
			return officeFile; 
		}

		/// <summary>
		/// Определяет, нужно ли выводить header в выгрузке
		/// </summary>
		/// <param name="header"></param>
		/// <param name="headers"></param>
		/// <param name="band"></param>
		/// <returns></returns>
        private static bool ShowHeader(HeaderBase header, HeadersCollection headers, UltraGridBand band)
        {
            // если у данного header'а определена колонка, то определяем visibility колонки:
            if (header.Column != null)
                return !header.Column.Hidden;
            // если key = "LINK", то показывать его не нужно:
            if (header.Key == "LINK")
                return false;

            // A header without its own column is a group header. It is shown only when some
            // column's Tag is an object[] whose first element equals the header caption and whose
            // listed column keys include a visible column of this band; otherwise the result is
            // false.
            bool visible = false;

            // если header не прямо привязан к колонке, то проверяем для всех header'ов, прямо привязанных к колонкам:
			foreach (HeaderBase header2 in headers)
            {
                if (header2.Column != null)
                    if (header2.Column.Tag != null)
                        if (header2.Column.Tag.GetType().Name == "Object[]")
                        {
                            // Index 0 holds the group caption and index 1 a List<string> of column
                            // keys; one visible matching column is enough to show the group.
                            object[] objectArray = (object[])header2.Column.Tag;
                            if (objectArray[0].ToString() == header.Caption)
                                foreach (string colName in (List<string>)objectArray[1])
                                    if (band.Columns.FromKey(colName) != null)
                                        if (!band.Columns.FromKey(colName).Hidden)
                                            return true;
                        }
            }

            return visible;
        }

		/// <summary>
		/// Инициализация колонок перед выгрузкой
		/// </summary>
		static void exp_InitializeColumn(object sender, InitializeColumnEventArgs e)
		{
            // DataType holds the type's full name, such as "System.DateTime", so it is compared
            // with typeof(...).ToString().
            if (e.Column.DataType == typeof(DateTime).ToString())
			{
				DateTimeFormatInfo format = CultureInfo.CurrentUICulture.DateTimeFormat;
                
                // Dates are written with the current UI culture's short date pattern.
                e.ExcelFormatString = format.ShortDatePattern;
            }
            if (e.Column.DataType == typeof(decimal).ToString() ||
                e.Column.DataType == typeof(float).ToString() ||
                e.Column.DataType == typeof(double).ToString())
            {
                // Numeric columns get right alignment on the grid column's cell style.
                e.Column.CellStyle.HorizontalAlign = HorizontalAlign.Right;
            }
		}

	}
}
