using System.Collections.Generic;
using Xunit;

namespace Infragistics.Tests
{
	public class MarkupTests
	{
		[Fact]
		public void ControlsDeclaredInMarkupRenderAndPostBack()
		{
			WebApp app = WebApp.Instance;
			string html = app.Get("markup.aspx");
			Assert.Contains(">Сохранить</a>", html);
			Assert.Contains(">Отметка</a>", html);
			Assert.Contains("Альфа", html);
			Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(html, "type=\"checkbox\"").Count);
			Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(html, "checked=\"checked\"").Count);

			string posted = app.PostBack("markup.aspx", html, new Dictionary<string, string> {
				{ "__EVENTTARGET", "toolbar" }, { "__EVENTARGUMENT", "save" }, { "tab$_ctl0$CODE", "42" } });
			Assert.Contains("Button save CODE=42", posted);
		}
	}
}
