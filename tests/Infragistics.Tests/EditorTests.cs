/*
 * Renders a disabled, 508-compliant password edit with the down-level renderer and compares the
 * whole input tag; the quote in the text is expected as &quot; in both value and title.
 */
using Infragistics.WebUI.WebDataInput;
using Xunit;

namespace Infragistics.Tests
{
	public class EditorTests
	{
		[Fact]
		public void DownLevelRenderer_WritesPasswordInputWithEncodedValueAndTitle()
		{
			WebTextEdit edit = new WebTextEdit();
			edit.ID = "pwd";
			edit.PasswordMode = true;
			edit.Section508Compliant = true;
			edit.Text = "a\"b";
			edit.Enabled = false;

			System.IO.StringWriter text = new System.IO.StringWriter();
			new RenderDownLevel(edit).Render(new System.Web.UI.HtmlTextWriter(text));

			Assert.Equal("<input type=\"password\" value=\"a&quot;b\" title=\"a&quot;b\" id=\"pwd\" name=\"pwd\" disabled>",
				text.ToString().Trim());
		}
	}
}
