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

namespace Infragistics.Tests
{
	using System.Collections.Generic;
	using System.Data;
	using Infragistics.Web.UI.ListControls;

	// Data binding of the list controls through their binding managers (part 021).
	public class WebUIBindingTests
	{
		[Fact]
		public void WebDropDown_BindsOneItemPerRow()
		{
			DataTable table = new DataTable();
			table.Columns.Add("ID", typeof(int));
			table.Columns.Add("Name", typeof(string));
			table.Rows.Add(1, "Склад");
			table.Rows.Add(2, "Касса");
			WebDropDown dropDown = new WebDropDown();
			dropDown.Items.Add(new DropDownItem { Text = "старый" });
			dropDown.DataSource = table;
			dropDown.TextField = "Name";
			dropDown.ValueField = "ID";
			List<string> bound = new List<string>();
			dropDown.ItemBound += (sender, e) => bound.Add(e.Value.Text);

			dropDown.DataBind();

			Assert.Equal(2, dropDown.Items.Count);
			Assert.Equal("Касса", dropDown.Items[1].Text);
			Assert.Equal("2", dropDown.Items[1].Value);
			Assert.Same(table.DefaultView[1], dropDown.Items[1].DataItem);
			Assert.Equal(new[] { "Склад", "Касса" }, bound);
		}

		[Fact]
		public void WebImageViewer_BindsAnEnumerable_AndRejectsUnknownSources()
		{
			WebImageViewer viewer = new WebImageViewer();
			viewer.ImageItemBinding.ImageUrlField = "Url";
			viewer.DataSource = new[] { new { Url = "a.png" }, new { Url = "b.png" } };
			viewer.DataBind();
			Assert.Equal("b.png", viewer.Items[1].ImageUrl);

			viewer.DataSource = 42;
			Assert.Throws<InvalidOperationException>(() => viewer.DataBind());
		}
	}
}

namespace Infragistics.Tests
{
	using System.ComponentModel;
	using System.Globalization;
	using System.IO;
	using System.Web.UI;
	using Infragistics.Web.UI.EditorControls;
	using Infragistics.Web.UI.GridControls;

	// The month calendar of part 021 and its licence attribute.
	public class WebMonthCalendarTests
	{
		[Fact]
		public void MonthCalendarProvider_RendersTheSelectedMonthIntoTheCell()
		{
			MonthCalendarProvider provider = new MonthCalendarProvider();
			WebMonthCalendar calendar = (WebMonthCalendar)provider.GetEditor();
			calendar.Culture = new CultureInfo("ru-RU");
			calendar.SelectedDate = new DateTime(2026, 2, 11);

			StringWriter text = new StringWriter();
			provider.RenderEditorInCell(new HtmlTextWriter(text), null);
			string html = text.ToString();

			Assert.StartsWith("<td", html);
			Assert.Contains("Февраль 2026", html, StringComparison.OrdinalIgnoreCase);
			Assert.Contains("class=\"igmc_SelectedDay\" data-date=\"2026-02-11\"", html);
			Assert.Contains("data-date=\"2026-02-28\"", html);
			Assert.Contains("data-date=\"2026-01-26\"", html);
			Assert.DoesNotContain("data-date=\"2026-03-02\"", html);
		}

		[Fact]
		public void WebMonthCalendar_Licence_IsNotGrantedWithoutAKey()
		{
			Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(WebMonthCalendar)));
		}

		[Fact]
		public void DataMenuBot_WritesMenuStateAndRaisesTheItemTheClientSelected()
		{
			Infragistics.Web.UI.NavigationControls.WebDataMenu menu = new Infragistics.Web.UI.NavigationControls.WebDataMenu();
			menu.ID = "menu";
			menu.Add("Файл").Add("Открыть");
			menu.Add("Правка");
			Infragistics.Web.UI.NavigationControls.DataMenuItem selected = null;
			menu.ItemSelected += (sender, e) => selected = e.Item;
			Infragistics.Web.UI.Framework.RunBot bot = menu.RunBot;

			System.Text.StringBuilder state = new System.Text.StringBuilder();
			bot.WriteClientState(state);
			string json = state.ToString();
			Assert.Contains("\"mivRoot\":\"igdm_MenuItemVerticalRoot\"", json);
			Assert.Contains("\"tabIndex\":\"0\"", json);
			Assert.Contains("[[[\"Файл\",0],[\"Открыть\",0],[\"Правка\",0]],[[\"-1\"],[\"0\"],[\"0.0\"],[\"1\"]]]", json);

			bot.LoadClientState("[{},[{\"0.0\":[2],\"1\":[null,true]}],[]]");
			bot.HandleRaisePostDataChangedEvent();

			Assert.Equal("Открыть", selected.Text);
			Assert.Same(selected, menu.SelectedItem);
		}
	}
}
