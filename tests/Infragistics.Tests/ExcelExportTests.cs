using System.IO;
using System.Linq;
using System.Xml.Linq;
using Infragistics.Excel;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.UltraWebGrid.ExcelExport;
using Xunit;

namespace Infragistics.Tests
{
	public class ExcelExportTests
	{
		private static readonly XNamespace SS = "urn:schemas-microsoft-com:office:spreadsheet";

		[Fact]
		public void ExportWritesAWorkbookWithTheGridRows()
		{
			UltraWebGrid grid = new UltraWebGrid();
			grid.DataSource = GridPage.Data();
			grid.DataBind();
			grid.Columns.FromKey("ID").Hidden = true;
			grid.Columns.FromKey("NAME").Header.Caption = "Название";
			grid.Rows[2].Hidden = true;

			UltraWebGridExcelExporter exporter = new UltraWebGridExcelExporter();
			exporter.InitializeColumn += (s, e) => { if (e.Column.Key == "SUMMA") e.ExcelFormatString = "0.00"; };
			Workbook workbook = exporter.Export(grid);
			string file = Path.GetTempFileName();
			try
			{
				workbook.Save(file);
				XDocument doc = XDocument.Load(file);
				var rows = doc.Descendants(SS + "Row")
					.Select(r => r.Elements(SS + "Cell").Select(c => (string)c.Element(SS + "Data")).ToArray()).ToArray();
				Assert.Equal(3, rows.Length);
				Assert.Equal(new[] { "Название", "SUMMA" }, rows[0]);
				Assert.Equal(new[] { "Бета", "20" }, rows[1]);
				Assert.Equal(new[] { "Альфа", "10.5" }, rows[2]);
				Assert.Equal("Number", (string)doc.Descendants(SS + "Data").Last().Attribute(SS + "Type"));
				Assert.Contains(doc.Descendants(SS + "NumberFormat"), f => (string)f.Attribute(SS + "Format") == "0.00");
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void AHandlerWritesItsOwnHeaderAndMovesTheRows()
		{
			UltraWebGrid grid = new UltraWebGrid();
			grid.DataSource = GridPage.Data();
			grid.DataBind();
			UltraWebGridExcelExporter exporter = new UltraWebGridExcelExporter();
			exporter.HeaderRowExporting += (s, e) =>
			{
				e.CurrentWorksheet.MergedCellsRegions.Add(0, 0, 1, 2).Value = "Шапка";
				e.Cancel = true;
			};
			int next = 2;
			exporter.RowExporting += (s, e) => e.CurrentRowIndex = next++;
			Worksheet sheet = exporter.Export(grid).Worksheets[0];

			Assert.Equal("Шапка", sheet.Rows[0].Cells[0].Value);
			Assert.Equal("Бета", sheet.Rows[2].Cells[1].Value);
			Assert.Equal("Гамма", sheet.Rows[4].Cells[1].Value);
			Assert.Throws<System.InvalidOperationException>(() => sheet.MergedCellsRegions.Add(1, 1, 1, 1));
		}
	}
}
