/*
 * Checks client-side pieces: the text editor's client events written as handler and postback-flag
 * pairs, a drop-down bound to a table, the calendar's licence check, and the data menu's client
 * state written out and read back.
 */
using System;
using System.IO;
using System.Web.UI;
using Infragistics.Web.UI;
using Infragistics.Web.UI.EditorControls;
using Infragistics.Web.UI.GridControls;
using Xunit;

namespace Infragistics.Tests
{
	// The Infragistics.Web.UI pieces of part 021: client events.
	public class WebUITests
	{
		[Fact]
		public void TextEditorClientEvents_RenderHandlersAndPostBacks()
		{
			WebTextEditor editor = new WebTextEditor();
			editor.ClientEvents.ValueChanged = "onValueChanged";
			editor.ClientEvents.KeyDown = "onKey";
			editor.AutoPostBackFlags.CustomButtonClick = AutoPostBackFlag.Async;

			Assert.Equal("onKey", editor.ClientEvents.KeyDown);
			Assert.Equal(string.Empty, editor.ClientEvents.Blur);
			// Each touched event is written as [handler, flag]; CustomButtonClick has only a
			// postback flag, so its handler is empty and Async is written as 2.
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
			// DataBind drops this existing item, leaving one item per row, with Value holding the
			// ID as a string.
			dropDown.Items.Add(new DropDownItem { Text = "старый" });
			dropDown.DataSource = table;
			dropDown.TextField = "Name";
			dropDown.ValueField = "ID";
			List<string> bound = new List<string>();
			// ItemBound is raised once per row in table order.
			dropDown.ItemBound += (sender, e) => bound.Add(e.Value.Text);

			dropDown.DataBind();

			Assert.Equal(2, dropDown.Items.Count);
			Assert.Equal("Касса", dropDown.Items[1].Text);
			Assert.Equal("2", dropDown.Items[1].Value);
			Assert.Same(table.DefaultView[1], dropDown.Items[1].DataItem);
			Assert.Equal(new[] { "Склад", "Касса" }, bound);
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
			// Items are written as [text, flag] pairs in tree order, followed by their addresses:
			// -1 for the root, then 0, 0.0 for the first item's child, and 1.
			Assert.Contains("[[[\"Файл\",0],[\"Открыть\",0],[\"Правка\",0]],[[\"-1\"],[\"0\"],[\"0.0\"],[\"1\"]]]", json);

			// The state posted for address 0.0 makes its item the one raised by ItemSelected after
			// the change event, and the menu then reports it as SelectedItem.
			bot.LoadClientState("[{},[{\"0.0\":[2],\"1\":[null,true]}],[]]");
			bot.HandleRaisePostDataChangedEvent();

			Assert.Equal("Открыть", selected.Text);
			Assert.Same(selected, menu.SelectedItem);
		}
	}
}
