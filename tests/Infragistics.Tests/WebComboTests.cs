/*
 * Binds a combo to a three-row table with Name as text and ID as value, then checks the rendered
 * drop-down, the selected row's data and display values, selection from posted data and the
 * down-level select markup.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Web.UI;
using Infragistics.WebUI.WebCombo;
using Xunit;

namespace Infragistics.Tests
{
	// The WebCombo (its part 027 layout and client events on the combo stand-in).
	public class WebComboTests
	{
		private static WebCombo BoundCombo()
		{
			DataTable table = new DataTable();
			table.Columns.Add("ID", typeof(int));
			table.Columns.Add("Name", typeof(string));
			table.Rows.Add(10, "Склад");
			table.Rows.Add(20, "Касса");
			table.Rows.Add(30, "Банк");
			WebCombo combo = new WebCombo();
			combo.ID = "cbo";
			combo.DataSource = table;
			combo.DataTextField = "Name";
			combo.DataValueField = "ID";
			combo.DataBind();
			return combo;
		}

		[Fact]
		public void WebCombo_RendersDropDownRows_AndReturnsSelectedRow()
		{
			WebCombo combo = BoundCombo();
			// Index 1 is the second row, so the data value is 20 and the display text Касса, which
			// also appears as the rendered input value.
			combo.SelectedIndex = 1;

			StringWriter text = new StringWriter();
			combo.RenderControl(new HtmlTextWriter(text));
			string html = text.ToString();

			Assert.Contains("Склад", html);
			Assert.Contains("Банк", html);
			Assert.Contains("value=\"Касса\"", html);
			Assert.Equal(20, combo.SelectedRow.Cells.FromKey("ID").Value);
			Assert.Equal(20, combo.DataValue);
			Assert.Equal("Касса", combo.DisplayValue);
		}

		[Fact]
		public void WebCombo_PostedRow_IsSelectedAndRaisesSelectedRowChanged()
		{
			WebCombo combo = BoundCombo();
			int raised = 0;
			combo.SelectedRowChanged += (sender, e) => raised++;
			IPostBackDataHandler handler = combo;

			// The posted value "2" is a row index and selects the third row.
			NameValueCollection post = new NameValueCollection { { "cbo", "2" } };
			Assert.True(handler.LoadPostData("cbo", post));
			handler.RaisePostDataChangedEvent();

			Assert.Equal("Банк", combo.DisplayValue);
			Assert.Equal(1, raised);
			// Posting the same index again reports no change, so SelectedRowChanged was raised
			// only once.
			Assert.False(handler.LoadPostData("cbo", post));
			// FindByValue matches on the value field and gives null when no row holds that value.
			Assert.Null(combo.FindByValue(99));
			Assert.Equal("Касса", combo.FindByValue(20).Row.Cells.FromKey("Name").Value);
		}

		[Fact]
		public void DownLevelCombo_RendersRowsAsOptions_WithSelectedRow()
		{
			WebCombo combo = BoundCombo();
			combo.SelectedIndex = 2;

			StringWriter text = new StringWriter();
			new RenderDownLevelCombo(combo.rp).Render(new HtmlTextWriter(text));
			string html = text.ToString();

			Assert.StartsWith("<select name='cbo' id='cbo'>", html);
			Assert.Contains("<option  value=\"10\">Склад</option>", html);
			// Option markup keeps a double space before value, and the selected row adds
			// selected="selected".
			Assert.Contains("<option  selected=\"selected\"  value=\"30\">Банк</option>", html);
		}
	}
}
