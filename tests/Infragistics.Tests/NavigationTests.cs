using System.Collections.Generic;
using Xunit;

namespace Infragistics.Tests
{
	public class NavigationTests
	{
		private static Dictionary<string, string> Event(string target, string argument)
		{
			return new Dictionary<string, string> { { "__EVENTTARGET", target }, { "__EVENTARGUMENT", argument } };
		}

		[Fact]
		public void ClicksReachTheirHandlersWithTheItemAndTheTabSelects()
		{
			WebApp app = WebApp.Instance;
			string html = app.Get("nav.axd");
			Assert.Contains(">Сохранить</a>", html);
			Assert.Contains("href=\"print.aspx\"", html);
			Assert.Contains(">Организации</a>", html);

			Assert.Contains("Button save SavePlugin", app.PostBack("nav.axd", html, Event("toolbar", "save")));
			Assert.Contains("Menu Выход exit", app.PostBack("nav.axd", html, Event("menu", "click:0.1")));
			Assert.Contains("Node Организации SORG", app.PostBack("nav.axd", html, Event("tree", "click:0.0")));

			string loaded = app.PostBack("nav.axd", html, Event("tree", "expand:1"));
			Assert.Contains("DemandLoad Отчёты", loaded);
			Assert.Contains(">Дочерний</a>", loaded);

			Assert.Matches("id=\"tab_pane1\" style=\"display:none;\"", html);
			string tabbed = app.PostBack("nav.axd", html, Event("tab", "1"));
			Assert.Contains("Tab sums", tabbed);
			Assert.Matches("id=\"tab_pane0\" style=\"display:none;\"", tabbed);
			Assert.Contains("selected tab 1", app.PostBack("nav.axd", tabbed, new Dictionary<string, string>()));
		}
	}
}
