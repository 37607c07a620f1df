using System.Collections.Generic;
using Xunit;

namespace Infragistics.Tests
{
	public class EditorTests
	{
		[Fact]
		public void EditorsAndDateChooserRoundTripTheirValues()
		{
			WebApp app = WebApp.Instance;
			string html = app.Get("editors.axd");
			Assert.Contains("values null null null DBNull:", html);

			string posted = app.PostBack("editors.axd", html, new Dictionary<string, string> {
				{ "text", "Акт № 5" }, { "number", "12" }, { "money", "1 234,50" }, { "date", "31.12.2020" } });
			Assert.Contains("text String:Акт № 5", posted);
			Assert.Contains("number Int32:12", posted);
			Assert.Contains("money Decimal:1234.50", posted);
			Assert.Contains("date DateTime:2020-12-31", posted);
			Assert.Contains("value=\"31.12.2020\"", posted);

			// Nothing changed: no event; the values come back from view state.
			string again = app.PostBack("editors.axd", posted, new Dictionary<string, string>());
			Assert.DoesNotContain("number Int32", again);
			Assert.Contains("values String:Акт № 5 Int32:12 Decimal:1234.50 DateTime:2020-12-31", again);
		}

		[Fact]
		public void EmptyValuesComeAsDBNullAndInvalidOnesAreRejected()
		{
			WebApp app = WebApp.Instance;
			string html = app.PostBack("editors.axd", app.Get("editors.axd"), new Dictionary<string, string> {
				{ "number", "12" }, { "date", "31.12.2020" } });

			string emptied = app.PostBack("editors.axd", html, new Dictionary<string, string> { { "number", "" }, { "date", "" } });
			Assert.Contains("number DBNull:", emptied);
			Assert.Contains("date DBNull:", emptied);

			// Not a number, below MinValue, not an integer, not a date: the values stay.
			string invalid = app.PostBack("editors.axd", html, new Dictionary<string, string> {
				{ "number", "-3" }, { "money", "много" }, { "date", "32.13.2020" } });
			Assert.DoesNotContain("number ", invalid.Replace("values", ""));
			Assert.DoesNotContain("date ", invalid);
			Assert.Contains("Int32:12 null DateTime:2020-12-31", invalid);
			string fraction = app.PostBack("editors.axd", html, new Dictionary<string, string> { { "number", "1,5" } });
			Assert.Contains("Int32:12", fraction);
		}
	}
}
