/*
 * Checks filter rule nodes turned into DataView RowFilter strings, summary cloning, splitter pane
 * sizes, explorer bar item trees and gauge box annotations, and then the grid's field collection,
 * its XPath view and rendering, row binding by index and report cells styled from CSS.
 */
using System;
using System.Data;
using System.Drawing;
using Infragistics.UltraGauge.Resources;
using Infragistics.Web.UI.GridControls;
using Infragistics.Web.UI.LayoutControls;
using Infragistics.Web.UI.NavigationControls;
using System.Web.UI.WebControls;
using Xunit;

namespace Infragistics.Tests
{
	// Grid settings, filters, panes and explorer bar items of part 021, and the gauge annotations of 009.
	public class WebUIGridTests
	{
		/// <summary>
		/// The column type comes from the first value, so all values must share it; the rule's
		/// string becomes the RowFilter, and the view's Count is how many rows pass.
		/// </summary>
		private static DataView Filtered(FilteringNode rule, string column, params object[] values)
		{
			DataTable table = new DataTable();
			table.Columns.Add(column, values[0].GetType());
			foreach (object value in values)
				table.Rows.Add(value);
			DataView view = new DataView(table);
			view.RowFilter = rule.GetFilterRuleString(column);
			return view;
		}

		[Fact]
		public void TextRule_Contains_MatchesWildcardsLiterally()
		{
			// The column name holds a space and brackets and the value holds %, which LIKE treats
			// as a wildcard; only the row with the literal 50% passes, not the one with 500.
			DataView view = Filtered(new RuleTextNode(TextFilterRules.Contains, "50%"), "Скидка [руб]", "скидка 50%", "скидка 500", "нет");
			Assert.Equal(1, view.Count);
			Assert.Equal("скидка 50%", view[0][0]);
		}

		[Fact]
		public void TextRule_Equals_KeepsQuotes_AndEmptyValueFiltersNothing()
		{
			// The apostrophe must survive the filter's quoting for the single matching row to be
			// found; an empty value gives an empty filter string, which as a RowFilter hides
			// nothing.
			Assert.Equal(1, Filtered(new RuleTextNode(TextFilterRules.Equals, "O'Brien"), "Name", "O'Brien", "Brien").Count);
			Assert.Equal(string.Empty, new RuleTextNode(TextFilterRules.Equals, "").GetFilterRuleString("Name"));
		}

		[Fact]
		public void NumberAndBoolRules_FilterRows()
		{
			RuleNumberNode greater = new RuleNumberNode();
			greater.Rule = NumericFilterRules.GreaterThan;
			greater.Value = 10;
			// Greater than 10 passes 11 and 20; a node with no rule or value set gives an empty
			// filter string.
			Assert.Equal(2, Filtered(greater, "Сумма", 5.0, 11.0, 20.0).Count);
			Assert.Equal(string.Empty, new RuleNumberNode().GetFilterRuleString("Сумма"));
			Assert.Equal(1, Filtered(new RuleBoolNode(BooleanFilterRules.False), "Оплачен", true, false).Count);
		}

		[Fact]
		public void NumberRule_FractionalValue_FiltersRowsInRussianCulture()
		{
			System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			// Under ru-RU the decimal separator is a comma; the expected count of 2 shows 10.5 is
			// still read as ten and a half, and finally restores the thread's culture.
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ru-RU");
			try
			{
				RuleNumberNode greater = new RuleNumberNode();
				greater.Rule = NumericFilterRules.GreaterThan;
				greater.Value = 10.5;
				Assert.Equal(2, Filtered(greater, "Сумма", 5.0, 11.0, 20.0).Count);
			}
			finally
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void SummaryRowSetting_ClonesItsSummaries()
		{
			SummaryRowSetting setting = new SummaryRowSetting(null, "Сумма");
			setting.SummarySettings.Add(SummaryType.Count);
			setting.SummarySettings.Add(SummaryType.Custom, "Итого");

			SummaryRowSetting clone = (SummaryRowSetting)setting.Clone();
			Assert.Equal("Сумма", clone.ColumnKey);
			Assert.Equal(2, clone.SummarySettings.Count);
			// The clone holds its own summary setting objects, and its custom summary is still
			// found by name.
			Assert.NotSame(setting.SummarySettings[1], clone.SummarySettings[1]);
			Assert.Equal("Итого", clone.SummarySettings.CustomSummaryByName("Итого").CustomSummaryName);
		}

		[Fact]
		public void SplitterPane_AcceptsPixelsAndPercent_RejectsOtherSizes()
		{
			WebSplitter splitter = new WebSplitter();
			SplitterPane pane = splitter.Panes.Add();
			pane.Size = Unit.Percentage(30);
			Assert.Equal(Unit.Percentage(30), pane.Size);
			// A new pane's MinSize is 10 pixels; a negative pixel size and units other than pixels
			// or percent throw ArgumentException.
			Assert.Equal(Unit.Pixel(10), pane.MinSize);
			Assert.Throws<ArgumentException>(() => pane.MaxSize = Unit.Pixel(-1));
			Assert.Throws<ArgumentException>(() => pane.Size = Unit.Parse("2em"));
			Assert.Equal(0, splitter.Panes.IndexOf(pane));
		}

		[Fact]
		public void ExplorerBarItems_JoinTheGroupsNodeTree()
		{
			ExplorerBarGroup group = new ExplorerBarGroup("Документы");
			ExplorerBarItem first = group.Items.Add("Акты");
			ExplorerBarItem second = group.Items.Add("Сметы", "2", "smeta.aspx", null);

			// Items are nodes of the group's data tree, so Index, NextItem, ParentItem and the
			// path follow tree position; removing the first item renumbers the second to 0.
			Assert.Equal(2, ((DataTreeNode)group).Nodes.Count);
			Assert.Equal(1, second.Index);
			Assert.Same(second, first.NextItem);
			Assert.Same(group, second.ParentItem);
			Assert.Equal("Документы/Сметы", second.GetFullPath("/"));

			first.Remove();
			Assert.Equal(1, group.Items.Count);
			Assert.Equal(0, second.Index);
		}

		[Fact]
		public void BoxAnnotation_InPercent_DrawsBoxThenLabelInScaledBounds()
		{
			BoxAnnotation box = new BoxAnnotation();
			box.Bounds = new Rectangle(10, 20, 50, 50);
			box.BoundsMeasure = Measure.Percent;
			box.Label.FormatString = "Итог";
			PrimitiveCollection scene = new PrimitiveCollection();

			// Percent bounds scale against the 200 by 100 area: x is 10% of 200 = 20, y 20% of 100
			// = 20, width 50% of 200 = 100, height 50% of 100 = 50; the box comes first, then the
			// label, which points back to the annotation.
			box.Render(scene, new Rectangle(0, 0, 200, 100));

			Assert.Equal(2, scene.Count);
			Assert.IsType<Box>(scene[0]);
			Assert.Equal(new Rectangle(20, 20, 100, 50), scene[0].Bounds);
			Assert.Equal("Итог", ((Text)scene[1]).TextString);
			Assert.Same(box, scene[1].Element);
		}
	}
}

namespace Infragistics.Tests
{
	using System.IO;
	using System.Linq;
	using System.Web.UI;
	using System.Xml.XPath;
	using Infragistics.Web.UI.Shared;

	// The field model of the WebDataGrid (part 021 FieldCollection, FieldCaption and caption collections).
	public class WebDataGridFieldTests
	{
		/// <summary>
		/// The middle field is hidden, Sum is moved to visible index 0 and Name to 1, so the shown
		/// order is Sum then Name.
		/// </summary>
		private static WebDataGrid Grid()
		{
			WebDataGrid grid = new WebDataGrid();
			grid.Fields.Add(new GridField { Key = "Name" });
			grid.Fields.Add(new GridField { Key = "Secret", Hidden = true });
			grid.Fields.Add(new GridField { Key = "Sum" });
			grid.Fields[2].VisibleIndex = 0;
			grid.Fields[0].VisibleIndex = 1;
			grid.Fields[2].HeaderCaption.Text = "Сумма";
			return grid;
		}

		[Fact]
		public void Fields_XPathView_ListsTheShownColumnsInShownOrder()
		{
			WebDataGrid grid = Grid();
			XPathNavigator navigator = ((IXPathDataNavigableObject)grid.Fields).Xml.CreateNavigator();

			string[] keys = navigator.Select("/Fields/Column/@key").Cast<XPathNavigator>().Select(n => n.Value).ToArray();

			Assert.Equal(new[] { "Sum", "Name" }, keys);
		}

		[Fact]
		public void Grid_RendersAHeaderCellPerShownColumn()
		{
			StringWriter text = new StringWriter();
			Grid().RenderControl(new HtmlTextWriter(text));
			string html = text.ToString();

			// Sum's header shows its caption text, Name shows its key, and the hidden Secret field
			// is absent from the markup.
			Assert.True(html.IndexOf("<th>Сумма</th>") < html.IndexOf("<th>Name</th>"));
			Assert.DoesNotContain("Secret", html);
		}

		[Fact]
		public void Fields_NeedUniqueKeys_AndAreFoundByKeyOrIndex()
		{
			WebDataGrid grid = Grid();
			Assert.Throws<NotSupportedException>(() => grid.Fields.Add(new GridField { Key = "Sum" }));
			Assert.Throws<NotSupportedException>(() => grid.Fields.Add(new GridField()));
			// An IDPair resolves by key when it has one and by index otherwise, so key Sum finds
			// the third field even with index -1.
			Assert.Same(grid.Fields[2], grid.Fields.FromIDPair(new IDPair(new object[] { "Sum" }, -1)));
			Assert.Same(grid.Fields[1], grid.Fields.FromIDPair(new IDPair(null, 1)));
			Assert.Same(grid.Fields[2], grid.Fields.FromVisibleIndex(0));
			Assert.Same(grid.Fields[2].HeaderCaption, grid.HeaderCaptions[2]);
		}

		[Fact]
		public void GridDataBot_BindsRowsToRecordsInOrderAndByIndex()
		{
			DataTable table = new DataTable();
			table.Columns.Add("Name", typeof(string));
			table.Rows.Add("Склад");
			table.Rows.Add("Касса");
			table.Rows.Add("Банк");
			WebDataGrid grid = new WebDataGrid();
			grid.DataSource = table;
			GridDataBot bot = new GridDataBot(grid);
			ControlDataRecord row = new ControlDataRecord();

			// An index binds that source row; without one the assertions show the row after the
			// one last bound, index 1 after 0; an index past the end returns false and clears
			// DataSourceRecord.
			Assert.True(bot.BindRow(row, 2));
			Assert.Equal("Банк", ((DataRowView)row.DataSourceRecord.DataItem)["Name"]);
			Assert.True(bot.BindRow(row, 0));
			Assert.Equal("Склад", ((DataRowView)row.DataSourceRecord.DataItem)["Name"]);
			Assert.True(bot.BindRow(row));
			Assert.Equal("Касса", ((DataRowView)row.DataSourceRecord.DataItem)["Name"]);
			Assert.False(bot.BindRow(row, 5));
			Assert.Null(row.DataSourceRecord);
		}

		[Fact]
		public void ReportRow_CellsTakeTheirCssAndCollapsedBordersAndTheCaptionFitsTheCell()
		{
			Infragistics.Documents.StyleSheet sheet = new Infragistics.Documents.StyleSheet();
			sheet.PageClasses.AddClass("cell", "width: 120px; padding: 4px; border-style: solid; border-width: 1px; background-color: #FFFF00");
			sheet.PageClasses.AddClass("bold", "font-weight: bold; text-align: right");
			Infragistics.Documents.Report.Table.TableElement table = new Infragistics.Documents.Report.Table.TableElement();
			ReportTable report = new ReportTable(table, null, sheet, null, "border-collapse: collapse");
			// The row carries the bold class, so cells align right and captions are bold; with
			// collapsed borders the second cell has no left border of its own, while the first
			// keeps one.
			ReportRow row = new ReportRow(table.AddRow(), report, 0, null, "bold", null, false);

			ReportCell first = row.AddCell(null, "cell", null, null);
			ReportCell second = row.AddCell(null, "cell", null, null);
			ReportCaption caption = first.AddText("Итого", null);

			Assert.True(table.Rows[0].KeepSolid);
			Assert.Equal(Color.FromArgb(255, 255, 0).ToArgb(), first.Background.Color.ToArgb());
			Assert.NotNull(first.Borders.Left);
			Assert.Null(second.Borders.Left);
			Assert.Equal(Infragistics.Documents.Report.ContentAlignment.Right, second.Alignment);
			// The caption fits inside the cell: 120 pixels less 4 of padding and 1 of border on
			// each side gives 110.
			Assert.Equal(110f, caption.Width.Value);
			Assert.True(caption.Style.Font.Bold);
			Assert.Equal("Итого", ((Infragistics.Documents.Report.Text.TextElement)caption.TextElement).Runs[0].Text);
		}
	}
}
