using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.UltraWebTab;
using Infragistics.WebUI.UltraWebToolbar;

namespace Infragistics.Tests
{
	/// <summary>
	/// A page whose controls come from markup, as the application's pages declare them.
	/// </summary>
	public class MarkupPage : Page
	{
		public const string Markup = @"<%@ Page Language=""C#"" Inherits=""Infragistics.Tests.MarkupPage"" %>
<%@ Register Assembly=""Infragistics"" Namespace=""Infragistics.WebUI.UltraWebGrid"" TagPrefix=""igtbl"" %>
<%@ Register Assembly=""Infragistics"" Namespace=""Infragistics.WebUI.UltraWebTab"" TagPrefix=""igtab"" %>
<%@ Register Assembly=""Infragistics"" Namespace=""Infragistics.WebUI.UltraWebToolbar"" TagPrefix=""igtbar"" %>
<html><body><form id=""form1"" runat=""server"">
<igtbar:UltraWebToolbar ID=""toolbar"" runat=""server"" OnButtonClicked=""Toolbar_Click"">
  <Items>
    <igtbar:TBarButton Key=""save"" Text=""Сохранить"" />
    <igtbar:TBSeparator />
  </Items>
</igtbar:UltraWebToolbar>
<igtab:UltraWebTab ID=""tab"" runat=""server"">
  <Tabs>
    <igtab:Tab Key=""main"" Text=""Главная""><ContentTemplate><asp:TextBox ID=""CODE"" runat=""server"" /></ContentTemplate></igtab:Tab>
    <igtab:Tab Key=""grid"" Text=""Таблица""><ContentTemplate>
      <igtbl:UltraWebGrid ID=""uwg"" runat=""server"" OnInitializeDataSource=""Grid_InitializeDataSource"" OnInitializeRow=""Grid_InitializeRow"">
        <DisplayLayout AllowSortingDefault=""Yes"" RowSelectorsDefault=""No"" />
        <Bands><igtbl:UltraGridBand>
          <Columns>
            <igtbl:TemplatedColumn Key=""MARK"" HeaderText=""Отметка""><CellTemplate><asp:CheckBox ID=""mark"" runat=""server"" /></CellTemplate></igtbl:TemplatedColumn>
          </Columns>
        </igtbl:UltraGridBand></Bands>
      </igtbl:UltraWebGrid>
    </ContentTemplate></igtab:Tab>
  </Tabs>
</igtab:UltraWebTab>
</form><pre id=""log""><%= Log %></pre></body></html>";

		protected UltraWebToolbar toolbar;
		protected UltraWebTab tab;
		protected string Log = string.Empty;

		protected void Toolbar_Click(object sender, ButtonEvent e)
		{
			TextBox code = (TextBox)tab.FindControl("CODE");
			Log += "Button " + e.Button.Key + " CODE=" + code.Text;
		}

		protected void Grid_InitializeDataSource(object sender, UltraGridEventArgs e)
		{
			((UltraWebGrid)sender).DataSource = GridPage.Data();
		}

		protected void Grid_InitializeRow(object sender, RowEventArgs e)
		{
			TemplatedColumn column = (TemplatedColumn)((UltraWebGrid)sender).Columns.FromKey("MARK");
			CheckBox mark = (CheckBox)((CellItem)column.CellItems[e.Row.Index]).Controls[0];
			mark.Checked = (decimal)e.Row.Cells.FromKey("SUMMA").Value > 15m;
		}
	}
}
