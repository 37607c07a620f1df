/*
 * Covers the hierarchical grid over a two-table DataSet joined by a relation, and the document
 * exporter over a flat grid. Child grids are created only when a row is expanded through posted
 * client state, and are kept or dropped on later collapse posts; grouping arrives as an
 * additional-state command and is echoed back in the client state. The exporter cases render a
 * grid into a report and check header and row text, cancelled rows, page orientation and size, and
 * that paging is off during the export and on again after it.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using Infragistics.Documents.Report;
using Infragistics.Documents.Report.Section;
using Infragistics.Documents.Report.Table;
using Infragistics.Web.UI;
using Infragistics.Web.UI.GridControls;
using Xunit;

namespace Infragistics.Tests
{
	// The hierarchical grid of part 021 (ContainerGridCollection, ContainerGridBot, HierarchicalGridBot)
	// and its document exporter (WebDocumentExporter).
	public class HierarchicalGridTests
	{
		/// <summary>
		/// The top level lists organisations and the Staff band follows the OrgStaff relation, so
		/// each organisation's child rows are the staff rows whose OrgID matches its ID.
		/// </summary>
		private static WebHierarchicalDataGrid Grid()
		{
			DataSet set = new DataSet();
			DataTable orgs = set.Tables.Add("Orgs");
			orgs.Columns.Add("ID", typeof(int));
			orgs.Columns.Add("Name", typeof(string));
			orgs.Rows.Add(1, "Склад");
			orgs.Rows.Add(2, "Касса");
			DataTable staff = set.Tables.Add("Staff");
			staff.Columns.Add("ID", typeof(int));
			staff.Columns.Add("OrgID", typeof(int));
			staff.Columns.Add("Name", typeof(string));
			staff.Rows.Add(10, 1, "Иванов");
			staff.Rows.Add(11, 1, "Петров");
			staff.Rows.Add(12, 2, "Сидоров");
			set.Relations.Add("OrgStaff", orgs.Columns["ID"], staff.Columns["OrgID"]);

			WebHierarchicalDataGrid grid = new WebHierarchicalDataGrid { ID = "whdg", DataSource = set, DataMember = "Orgs", DataKeyFields = "ID" };
			grid.Columns.Add(new BoundDataField { Key = "Name", DataFieldName = "Name" });
			Band band = new Band { Key = "Staff", DataMember = "OrgStaff", DataKeyFields = "ID" };
			band.Columns.Add(new BoundDataField { Key = "Name", DataFieldName = "Name" });
			grid.Bands.Add(band);
			grid.DataBind();
			return grid;
		}

		// The client state a grid posts: [properties, collections, objects, additional state].
		private static void Post(ContainerGrid grid, string additionalState)
		{
			// The fixed prefix posts empty properties, collections and objects, so only the
			// additional state differs between calls.
			grid.LoadPostData("state", new NameValueCollection { { "state", "[{},[],[null,null]," + additionalState + "]" } });
		}

		[Fact]
		public void ExpandingARow_BindsItsChildGridOnDemand_CollapsingKeepsIt_ACollapsedRowDropsIt()
		{
			WebHierarchicalDataGrid grid = Grid();
			List<string> events = new List<string>();
			grid.RowExpanded += (sender, e) => events.Add("+" + e.Row.DataKey[0]);
			grid.RowCollapsed += (sender, e) => events.Add("-" + e.Row.DataKey[0]);
			ContainerGrid view = grid.GridView;
			ContainerGridRecord org = view.Rows[0];
			Assert.False(org.HasRowIslands);

			// Expanding the row with key 1 creates its Staff island, parented on the top view at
			// level 1 and holding only the two staff rows whose OrgID is 1.
			Post(view, "[[{\"idPair\":{\"key\":[1],\"index\":0},\"expanded\":true}]]");

			ContainerGrid staff = org.RowIslands["Staff"];
			Assert.True(org.Expanded);
			Assert.Equal("1_0", staff.ID);
			Assert.Same(view, staff.Parent);
			Assert.Equal(1, staff.Level);
			Assert.Equal(new object[] { "Иванов", "Петров" }, staff.Rows.Select(r => r.Items[0].Value).ToArray());

			// The first collapse keeps the bound island; collapsing the already collapsed row
			// again removes it from the row and from the view's controls without raising another
			// RowCollapsed.
			Post(view, "[[{\"idPair\":{\"key\":[1],\"index\":0},\"expanded\":false}]]");
			Assert.False(org.Expanded);
			Assert.Same(staff, org.RowIslands[0]);

			Post(view, "[[{\"idPair\":{\"key\":[1],\"index\":0},\"expanded\":false}]]");
			Assert.Equal(0, org.RowIslands.Count);
			Assert.DoesNotContain(staff, view.Controls.Cast<System.Web.UI.Control>());
			Assert.Equal(new[] { "+1", "-1" }, events.ToArray());
		}

		[Fact]
		public void GroupingCallback_GroupsTheBandsRows_AndTheClientStateReportsIt()
		{
			WebHierarchicalDataGrid grid = Grid();
			grid.GroupingSettings.EnableColumnGrouping = DefaultableBoolean.True;
			// With InitialDataBindDepth at -1, the first row's Staff island is read directly below
			// without any expand post.
			grid.InitialDataBindDepth = -1;

			((System.Web.UI.IPostBackDataHandler)grid).LoadPostData("state", new NameValueCollection { { "state",
				"[{},[],[],[{\"type\":\"GroupColumn\",\"value\":{\"bandAddress\":\"0\",\"columnKey\":\"Name\"}}]]" } });
			StringBuilder state = new StringBuilder();
			// The written client state reports the grouping callback through cbAct and the grouped
			// band's address through cbBnd.
			grid.RunBot.WriteClientState(state);

			ContainerGrid staff = grid.GridView.Rows[0].RowIslands["Staff"];
			Assert.Equal(new object[] { "Иванов", "Петров" }, staff.GroupedRows.Select(g => g.Value).ToArray());
			Assert.Contains("\"cbAct\":1", state.ToString());
			Assert.Contains("\"cbBnd\":\"0\"", state.ToString());
		}

		[Fact]
		public void DocumentExporter_WritesTheHeaderAndTheRows_WithPagingOffWhileExporting()
		{
			DataTable table = new DataTable();
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Sum", typeof(decimal));
			table.Rows.Add("Склад", 10m);
			table.Rows.Add("Касса", 20m);
			table.Rows.Add("Банк", 30m);
			WebDataGrid grid = new WebDataGrid { DataSource = table };
			grid.Fields.Add(new BoundDataField { Key = "Name", DataFieldName = "Name" });
			grid.Fields.Add(new BoundDataField { Key = "Sum", DataFieldName = "Sum" });
			grid.Fields[0].HeaderCaption.Text = "Название";
			Paging paging = new Paging();
			grid.Behaviors.Add(paging);
			grid.DataBind();
			WebDocumentExporter exporter = new WebDocumentExporter { ExportMode = ExportMode.ReturnFile, TargetPaperOrientation = PageOrientation.Horizontal };
			bool pagingDuringExport = true;
			// The handler samples paging.Enabled for every exported row and cancels the row named
			// Касса, so the table holds the header and the two other rows.
			exporter.RowExporting += (sender, e) => { pagingDuringExport &= paging.Enabled; e.Cancel = (string)e.Row.Items[0].Value == "Касса"; };
			Report report = new Report();

			exporter.Export(grid, report);

			SectionElement section = (SectionElement)report.Sections[0];
			string[] lines = section.Tables[0].Rows.Select(row => string.Join("|", row.Cells.Select(cell =>
				string.Concat(cell.Content.OfType<Infragistics.Documents.Report.Text.TextElement>().SelectMany(t => t.Runs).Select(r => r.Text))))).ToArray();
			// Each line joins a row's cell texts with "|"; the header shows the caption set for
			// Name and the bare key for Sum, which has no caption text.
			Assert.Equal(new[] { "Название|Sum", "Склад|10", "Банк|30" }, lines);
			Assert.Equal(PageOrientation.Horizontal, section.PageOrientation);
			Assert.False(pagingDuringExport);
			Assert.True(paging.Enabled);
		}

		[Fact]
		public void DocumentExporter_WideGrid_GetsAPageAsWideAsTheGrid()
		{
			DataTable table = new DataTable();
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Sum", typeof(decimal));
			table.Rows.Add("Склад", 10m);
			WebDataGrid grid = new WebDataGrid { DataSource = table };
			grid.Fields.Add(new BoundDataField { Key = "Name", DataFieldName = "Name", Width = Unit.Pixel(900) });
			grid.Fields.Add(new BoundDataField { Key = "Sum", DataFieldName = "Sum", Width = Unit.Pixel(300) });
			grid.DataBind();
			Report report = new Report();

			// The columns are 900 and 300 pixels wide; the section's page width is expected to
			// reach at least the 900-pixel column.
			new WebDocumentExporter { ExportMode = ExportMode.ReturnFile }.Export(grid, report);

			PageSize size = report.Sections[0].PageSize;
			Assert.NotNull(size);
			Assert.True(size.Width >= 900f, "page width " + size.Width);
		}
	}
}
