using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Infragistics.Tests
{
	public class GridTests
	{
		private static List<string> Names(string html)
		{
			List<string> names = new List<string>();
			foreach (Match m in Regex.Matches(html, "name=\"grid\\$r\\d+\\$NAME\"[^>]*value=\"([^\"]*)\"|value=\"([^\"]*)\"[^>]*name=\"grid\\$r\\d+\\$NAME\""))
				names.Add(m.Groups[1].Success && m.Groups[1].Length > 0 ? m.Groups[1].Value : m.Groups[2].Value);
			return names;
		}

		[Fact]
		public void GridRendersRowsAndReportsSortSelectAndEdit()
		{
			WebApp app = WebApp.Instance;
			string html = app.Get("grid.axd");
			Assert.Equal(new[] { "Бета", "Альфа", "Гамма" }, Names(html));
			Assert.DoesNotContain(">ID<", html);

			string sorted = app.PostBack("grid.axd", html, new Dictionary<string, string> { { "__EVENTTARGET", "grid" }, { "__EVENTARGUMENT", "sort:0:1" } });
			Assert.Contains("SortColumn NAME", sorted);
			Assert.Equal(new[] { "Альфа", "Бета", "Гамма" }, Names(sorted));

			string clicked = app.PostBack("grid.axd", sorted, new Dictionary<string, string> { { "__EVENTTARGET", "grid" }, { "__EVENTARGUMENT", "click:2:2" } });
			Assert.Contains("Click 3 SUMMA", clicked);
			Assert.Contains("Selected 1 3", clicked);

			string edited = app.PostBack("grid.axd", clicked, new Dictionary<string, string> { { "grid$r1$NAME", "Дельта" } });
			Assert.Contains("UpdateCell 1 NAME=Дельта", edited);
			Assert.DoesNotContain("Selected", edited);

			// A row selected in the browser comes back in the grid's hidden field.
			string selected = app.PostBack("grid.axd", edited, new Dictionary<string, string> { { "grid", "0" } });
			Assert.Contains("Selected 1 2", selected);
		}
	}
}

namespace Infragistics.Tests
{
	using System.IO;
	using System.Web.UI;
	using Infragistics.WebUI.UltraWebGrid;

	public class GridPagingAndFilterTests
	{
		private static string Render(Control control)
		{
			StringWriter html = new StringWriter();
			control.RenderControl(new HtmlTextWriter(html));
			return html.ToString();
		}

		[Fact]
		public void PagerShowsOnePageAndFiltersHideRows()
		{
			UltraWebGrid grid = new UltraWebGrid { ID = "g" };
			grid.DataSource = GridPage.Data();
			grid.DataBind();
			grid.DisplayLayout.Pager.AllowPaging = true;
			grid.DisplayLayout.Pager.PageSize = 2;
			string first = Render(grid);
			Assert.Contains(">Бета<", first);
			Assert.DoesNotContain(">Гамма<", first);
			Assert.Contains("page:2", first);

			((IPostBackEventHandler)grid).RaisePostBackEvent("page:2");
			string second = Render(grid);
			Assert.Contains(">Гамма<", second);
			Assert.DoesNotContain(">Бета<", second);

			grid.DisplayLayout.Pager.AllowPaging = false;
			grid.Rows.ColumnFilters.Add(grid.Columns.FromKey("SUMMA")).FilterConditions.Add(FilterComparisionOperator.GreaterThan, 15m);
			string filtered = Render(grid);
			Assert.Contains(">Бета<", filtered);
			Assert.DoesNotContain(">Альфа<", filtered);
		}
	
		[Fact]
		public void DropDownCellPostsTheDataValueOfTheChosenItem()
		{
			UltraWebGrid grid = new UltraWebGrid { ID = "g" };
			grid.DataSource = GridPage.Data();
			grid.DataBind();
			UltraGridColumn column = grid.Columns.FromKey("ID");
			column.Type = ColumnType.DropDownList;
			column.AllowUpdate = AllowUpdate.Yes;
			column.ValueList = new ValueList();
			column.ValueList.ValueListItems.Add(1, "Первый");
			column.ValueList.ValueListItems.Add(3, "Третий");
			Assert.Matches("<option value=\"3\">\\s*Третий", Render(grid));
			Assert.Equal("Третий", grid.Rows[2].Cells.FromKey("ID").Text);

			UltraGridCell updated = null;
			grid.UpdateCell += (s, e) => updated = e.Cell;
			System.Collections.Specialized.NameValueCollection form = new System.Collections.Specialized.NameValueCollection();
			form["g$r0$ID"] = "3";
			form["g$r1$ID"] = "5";
			IPostBackDataHandler handler = grid;
			Assert.True(handler.LoadPostData("g", form));
			handler.RaisePostDataChangedEvent();
			Assert.Same(grid.Rows[0].Cells.FromKey("ID"), updated);
			Assert.Equal(3, updated.Value);
			Assert.Equal(2, grid.Rows[1].Cells.FromKey("ID").Value);
		}
	}
}
