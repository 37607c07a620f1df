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
		}
	}
}
