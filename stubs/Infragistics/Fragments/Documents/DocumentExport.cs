// Stand-in for the document exporter's base and the report writer of the vendor's libraries
// (Infragistics.Web.UI.GridControls.BaseExporter, Infragistics.Documents.Report: Report, sections,
// page sizes and margins; the grid's paging, virtual scrolling and row selector behaviors; vendor
// libraries not available), as part 021's WebDocumentExporter uses them: the report renderer writes
// the grid's header and rows into a table of the report section (through part 021's ReportRow,
// ReportCell and ReportCaption), raising the exporter's row and cell events; the exporter then
// either leaves the report to the caller or publishes it and sends it as a download. A PDF/XPS
// writer is not rebuilt: Publish writes the text of the report's tables (one row a line, cells
// separated by tabs, UTF-8). Written from the callers in this repo only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Infragistics.Documents.Report.Section;
using Infragistics.Documents.Report.Table;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.GridControls;
using Infragistics.Web.UI.Shared;

namespace Infragistics.Documents.Report
{
	public enum FileFormat
	{
		PDF,
		XPS
	}

	public enum PageOrientation
	{
		Vertical,
		Horizontal
	}

	// A page size in points.
	public class PageSize
	{
		public PageSize(float width, float height)
		{
			Width = width;
			Height = height;
		}

		public float Width { get; private set; }
		public float Height { get; private set; }
	}

	public static class PageSizes
	{
		public static PageSize Letter { get { return new PageSize(612f, 792f); } }
	}

	// The margins of a page in points.
	public class PageMargins
	{
		public PageMargins(float all)
		{
			Left = Right = Top = Bottom = all;
		}

		public float Left { get; set; }
		public float Right { get; set; }
		public float Top { get; set; }
		public float Bottom { get; set; }

		// Half an inch on each side.
		public static PageMargins Narrow { get { return new PageMargins(36f); } }
	}

	// A document of sections, each holding tables.
	public class Report
	{
		private readonly List<ISection> sections = new List<ISection>();

		public IList<ISection> Sections { get { return sections; } }

		public ISection AddSection()
		{
			SectionElement section = new SectionElement(this);
			sections.Add(section);
			return section;
		}

		// Writes the text of the report's tables: a row a line, its cells separated by tabs (no
		// PDF/XPS writer is included).
		public void Publish(Stream stream, FileFormat format)
		{
			StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false));
			foreach (SectionElement section in sections)
				foreach (TableElement table in section.Tables)
					Write(writer, table);
			writer.Flush();
		}

		private static void Write(TextWriter writer, TableElement table)
		{
			foreach (TableRowElement row in table.Rows)
			{
				List<string> cells = new List<string>();
				foreach (TableCellElement cell in row.Cells)
				{
					StringBuilder text = new StringBuilder();
					foreach (object content in cell.Content)
					{
						Text.TextElement element = content as Text.TextElement;
						if (element != null)
							foreach (Text.TextRun run in element.Runs)
								text.Append(run.Text);
					}
					cells.Add(text.ToString());
				}
				writer.WriteLine(string.Join("\t", cells));
				foreach (TableCellElement cell in row.Cells)
					foreach (object content in cell.Content)
						if (content is TableElement)
							Write(writer, (TableElement)content);
			}
		}
	}
}

namespace Infragistics.Documents.Report.Section
{
	public interface ISection
	{
		PageOrientation PageOrientation { get; set; }
		PageSize PageSize { get; set; }
		PageMargins PageMargins { get; }
		Report Parent { get; }
		ITable AddTable();
	}

	public class SectionElement : ISection
	{
		private readonly Report parent;
		private readonly PageMargins margins = PageMargins.Narrow;
		private readonly List<TableElement> tables = new List<TableElement>();

		public SectionElement(Report parent)
		{
			this.parent = parent;
		}

		public PageOrientation PageOrientation { get; set; }

		public PageSize PageSize { get; set; }

		public PageMargins PageMargins { get { return margins; } }

		public Report Parent { get { return parent; } }

		public IList<TableElement> Tables { get { return tables; } }

		public ITable AddTable()
		{
			TableElement table = new TableElement();
			tables.Add(table);
			return table;
		}
	}
}

namespace Infragistics.Documents.Utils
{
	public static class Converter
	{
		// A screen pixel (1/96 inch) in points (1/72 inch).
		public static float PixelsToPoints(float pixels)
		{
			return pixels * 72f / 96f;
		}
	}
}

namespace Infragistics.Documents
{
	// Writes a grid into a report section: a table with the header captions and a row per grid
	// row, a cell per shown column (a hierarchical grid's child rows in a table inside the row's
	// last cell).
	internal class ReportRenderer
	{
		private readonly WebDocumentExporter exporter;
		private readonly WebDataGrid grid;
		private readonly ISection section;
		private readonly StyleSheet styleSheet;

		public ReportRenderer(WebDocumentExporter exporter, WebDataGrid grid, ISection section, StyleSheet styleSheet)
		{
			this.exporter = exporter;
			this.grid = grid;
			this.section = section;
			this.styleSheet = styleSheet;
		}

		public void Render()
		{
			ITable table = section.AddTable();
			WebHierarchicalDataGrid hierarchical = grid as WebHierarchicalDataGrid;
			Render(hierarchical != null ? hierarchical.GridView : grid, new ReportTable(table, null, styleSheet, grid.CssClass, null));
		}

		private void Render(WebDataGrid source, ReportTable table)
		{
			List<GridField> columns = new List<GridField>();
			VisibleItemsEnumerator shown = ((IVisibleItemsEnumerable)source.Fields).GetEnumerator();
			while (shown.MoveNext())
				if (shown.Current is GridField && !(shown.Current is TemplateDataField))
					columns.Add((GridField)shown.Current);
			int index = 0;
			if (source.ShowHeader)
			{
				ReportRow header = new ReportRow(table.TableElement.AddRow(), table, index++, null, null, null, false);
				foreach (GridField column in columns)
					header.AddCell(null, null, null, null).AddText(column.HeaderCaption.Text.Length > 0 ? column.HeaderCaption.Text : column.Key, null, exporter.CustomFont);
			}
			foreach (GridRecord row in source.Rows)
			{
				if (!exporter.OnRowExporting(new DocumentRowExportingEventArgs(row)))
					continue;
				ReportRow reportRow = new ReportRow(table.TableElement.AddRow(), table, index++, null, null, null, true);
				ReportCell last = null;
				foreach (GridField column in columns)
				{
					GridRecordItem item = row.Items.Find(cell => cell.Column == column);
					if (!exporter.OnCellExporting(new DocumentCellExportingEventArgs(item)))
						continue;
					last = reportRow.AddCell(null, null, null, null);
					last.AddText(column.FormattedString(item == null ? null : item.Value), null, exporter.CustomFont);
					exporter.OnCellExported(new DocumentCellExportedEventArgs(item));
				}
				ContainerGridRecord parent = row as ContainerGridRecord;
				if (parent != null && parent.Expanded && last != null)
					foreach (ContainerGrid child in parent.RowIslands)
						Render(child, last.AddTable(child.CssClass, null));
				exporter.OnRowExported(new DocumentRowExportedEventArgs(row));
			}
		}
	}
}

namespace Infragistics.Web.UI.GridControls
{
	using Infragistics.Documents.Report;

	public enum FileFormat
	{
		PDF,
		XPS
	}

	// What the exporter does with the document: sends it to the browser, or leaves it to the caller.
	public enum ExportMode
	{
		Download,
		ReturnFile
	}

	// Which rows are exported: all the data source's, or those the grid shows.
	public enum DataExportMode
	{
		AllDataInDataSource,
		DataInGridOnly
	}

	public class DocumentExportingEventArgs : System.ComponentModel.CancelEventArgs
	{
		public DocumentExportingEventArgs(Report report)
		{
			Report = report;
		}

		public Report Report { get; private set; }
	}

	public class DocumentExportedEventArgs : EventArgs
	{
		public DocumentExportedEventArgs(Report report)
		{
			Report = report;
		}

		public Report Report { get; private set; }
	}

	public class DocumentRowExportingEventArgs : System.ComponentModel.CancelEventArgs
	{
		public DocumentRowExportingEventArgs(GridRecord row)
		{
			Row = row;
		}

		public GridRecord Row { get; private set; }
	}

	public class DocumentRowExportedEventArgs : EventArgs
	{
		public DocumentRowExportedEventArgs(GridRecord row)
		{
			Row = row;
		}

		public GridRecord Row { get; private set; }
	}

	public class DocumentCellExportingEventArgs : System.ComponentModel.CancelEventArgs
	{
		public DocumentCellExportingEventArgs(GridRecordItem cell)
		{
			Cell = cell;
		}

		public GridRecordItem Cell { get; private set; }
	}

	public class DocumentCellExportedEventArgs : EventArgs
	{
		public DocumentCellExportedEventArgs(GridRecordItem cell)
		{
			Cell = cell;
		}

		public GridRecordItem Cell { get; private set; }
	}

	// The base of the grid exporters: how and what they export, the page's styles, and the download.
	public abstract class BaseExporter : Control
	{
		public ExportMode ExportMode
		{
			get { object value = ViewState["ExportMode"]; return value == null ? ExportMode.Download : (ExportMode)value; }
			set { ViewState["ExportMode"] = value; }
		}

		public DataExportMode DataExportMode
		{
			get { object value = ViewState["DataExportMode"]; return value == null ? DataExportMode.AllDataInDataSource : (DataExportMode)value; }
			set { ViewState["DataExportMode"] = value; }
		}

		// Whether the grid's CSS classes style the document.
		public bool EnableStylesExport
		{
			get { object value = ViewState["EnableStylesExport"]; return value == null || (bool)value; }
			set { ViewState["EnableStylesExport"] = value; }
		}

		// The name of the downloaded file, without its extension.
		public string DownloadName
		{
			get { return (string)ViewState["DownloadName"] ?? "Document"; }
			set { ViewState["DownloadName"] = value; }
		}

		protected abstract string MimeType { get; }

		protected abstract string DownloadExtension { get; }

		public abstract void Export(params WebControl[] grids);

		public abstract void Export(WebDataGrid grid);

		public abstract void Export(WebHierarchicalDataGrid grid);

		// The CSS of the style sheets the grid's page links (files of the site).
		protected string LoadLinkedStyles(RunBot runBot)
		{
			StringBuilder css = new StringBuilder();
			Page page = runBot == null || runBot.Owner == null ? null : runBot.Owner.Page;
			if (page == null || page.Header == null)
				return string.Empty;
			foreach (Control control in page.Header.Controls)
			{
				HtmlLink link = control as HtmlLink;
				if (link == null || string.IsNullOrEmpty(link.Href) || link.Href.Contains("://"))
					continue;
				string path = page.MapPath(link.Href);
				if (File.Exists(path))
					css.AppendLine(File.ReadAllText(path));
			}
			return css.ToString();
		}

		// The CSS of the style blocks in the page's header.
		protected string LoadPageStyles()
		{
			StringBuilder css = new StringBuilder();
			if (Page == null || Page.Header == null)
				return string.Empty;
			foreach (Control control in Page.Header.Controls)
			{
				HtmlGenericControl style = control as HtmlGenericControl;
				if (style != null && string.Equals(style.TagName, "style", StringComparison.OrdinalIgnoreCase))
					foreach (Control text in style.Controls)
						if (text is LiteralControl)
							css.AppendLine(((LiteralControl)text).Text);
				LiteralControl literal = control as LiteralControl;
				if (literal != null)
					foreach (System.Text.RegularExpressions.Match block in System.Text.RegularExpressions.Regex.Matches(literal.Text, @"<style[^>]*>(.*?)</style>", System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase))
						css.AppendLine(block.Groups[1].Value);
			}
			return css.ToString();
		}

		// Sends the document to the browser as a file to save.
		protected void DownloadDocument(byte[] data)
		{
			HttpResponse response = HttpContext.Current.Response;
			response.Clear();
			response.ContentType = MimeType;
			response.AddHeader("Content-Disposition", "attachment; filename=" + HttpUtility.UrlPathEncode(DownloadName + "." + DownloadExtension));
			response.BinaryWrite(data);
			response.End();
		}
	}

	// The columns of a grid or of a band.
	public class GridFieldCollection : FieldCollection
	{
		public GridFieldCollection()
		{
		}

		public GridFieldCollection(BaseGrid grid) : base(grid)
		{
		}
	}

	// A column shown through a template.
	public class TemplateDataField : GridField
	{
	}

	// Shows the grid's rows a page at a time.
	public class Paging : GridBehavior
	{
		public override string Name { get { return "Paging"; } }
	}

	// Loads the grid's rows as the user scrolls.
	public class VirtualScrolling : GridBehavior
	{
		public override string Name { get { return "VirtualScrolling"; } }
	}

	// The selector cells at the left of the grid's rows.
	public class RowSelectors : GridBehavior
	{
		public override string Name { get { return "RowSelectors"; } }
	}

	public partial class GridBehaviorCollection
	{
		public RowSelectors RowSelectors { get { return GetBehavior<RowSelectors>(); } }
	}

	public partial class WebDataGrid
	{
		public GridFieldCollection Columns { get { return (GridFieldCollection)Fields; } }

		protected override FieldCollection CreateFields()
		{
			return new GridFieldCollection(this);
		}
	}
}
