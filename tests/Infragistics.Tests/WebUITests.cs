using System;
using System.IO;
using System.Web.UI;
using Infragistics.Web.UI;
using Infragistics.Web.UI.EditorControls;
using Infragistics.Web.UI.GridControls;
using Xunit;

namespace Infragistics.Tests
{
	// The Infragistics.Web.UI pieces of part 021: editor providers and client events.
	public class WebUITests
	{
		private static string Render(Action<HtmlTextWriter> render)
		{
			StringWriter text = new StringWriter();
			render(new HtmlTextWriter(text));
			return text.ToString();
		}

		[Fact]
		public void TextEditorProvider_RendersItsEditorIntoTheCell()
		{
			TextEditorProvider provider = new TextEditorProvider("subjectEditor");
			string html = Render(w => provider.RenderEditorInCell(w, "Акт сверки"));

			Assert.StartsWith("<td", html);
			Assert.Contains("id=\"subjectEditor\"", html);
			Assert.Contains("Infragistics.Web.UI.TextEditorProvider", html);
			Assert.Contains("<input type=\"text\" value=\"Акт сверки\"", html);
			Assert.EndsWith("</td>", html.TrimEnd());
		}

		[Fact]
		public void TextBoxProvider_RendersEmptyCellValueAsEmptyText()
		{
			TextBoxProvider provider = new TextBoxProvider();
			string html = Render(w => provider.RenderEditorInCell(w, DBNull.Value));
			Assert.Contains("<input", html);
			Assert.DoesNotContain("value=", html);
		}

		[Theory]
		[InlineData(typeof(string), true, false)]
		[InlineData(typeof(int?), false, true)]
		[InlineData(typeof(decimal), false, true)]
		[InlineData(typeof(DateTime), false, false)]
		public void Providers_EditTheirColumnTypes(Type type, bool text, bool numeric)
		{
			Assert.Equal(text, new TextEditorProvider().EditsType(type));
			Assert.Equal(numeric, new NumericEditorProvider().EditsType(type));
			Assert.True(new TextBoxProvider().EditsType(type));
		}

		[Fact]
		public void TextEditorProvider_ExitEditModeOnEnter_DefaultsTrueAndKeepsValue()
		{
			TextEditorProvider provider = new TextEditorProvider();
			Assert.True(provider.ExitEditModeOnEnter);
			provider.ExitEditModeOnEnter = false;
			Assert.False(provider.ExitEditModeOnEnter);
		}

		[Fact]
		public void TextEditorClientEvents_RenderHandlersAndPostBacks()
		{
			WebTextEditor editor = new WebTextEditor();
			editor.ClientEvents.ValueChanged = "onValueChanged";
			editor.ClientEvents.KeyDown = "onKey";
			editor.AutoPostBackFlags.CustomButtonClick = AutoPostBackFlag.Async;

			Assert.Equal("onKey", editor.ClientEvents.KeyDown);
			Assert.Equal(string.Empty, editor.ClientEvents.Blur);
			Assert.Equal("{\"ValueChanged\":[\"onValueChanged\",0],\"KeyDown\":[\"onKey\",0],\"CustomButtonClick\":[\"\",2]}",
				editor.ClientEvents.ToString());
		}
	}
}
