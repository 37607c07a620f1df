<%@ Page Language="C#" Inherits="FinanceList" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.Misc" TagPrefix="igmisc" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Финансирование ущерба</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; } td { vertical-align: middle; }</style>
    <script type="text/javascript">
        // The filter (period, status, financed only) is stored by SetFilter; the postback then
        // reads the list with it.
        function FinanceList_ChangeDate() {
            FinanceList.SetFilter(document.getElementById('prdFinancDBEgin_input').value, document.getElementById('prdFinancDEnd_input').value,
                document.getElementById('chkFinOnly').checked, document.getElementById('cmbStatus').value);
            document.forms[0].submit();
            return false;
        }
        function evFinanceList_ChangeDate() { return FinanceList_ChangeDate(); }
        // A financing (a child row of its organisation) is entered or changed in FormUpdFinanc.
        function OpenFinanc(financ) {
            window.open('FormUpdFinanc.aspx?PageID=<%= Request.QueryString["PageID"] %>&orglink=0&financlink=' + financ, '_blank', 'width=640,height=560');
        }
        function uwgDamagesFinancingDblClick() { var f = document.getElementById('<%= uwgDamagesFinancing.ClientID %>').getAttribute('data-child'); if (f) OpenFinanc(f); }
        function BeforeRowDelete() { return false; }
        function ExportList() {
            var r = FinanceList.PrintList('<%= Request.QueryString["PageID"] %>', '');
            if (r.error) { document.getElementById('listMessage').innerHTML = r.error.Message; return; }
            window.location.href = r.value;
        }
    </script>
</head>
<body>
    <form id="FinanceListForm" runat="server">
        <kscore:KSWebToolbar ID="toolBar" runat="server" />
        <table>
            <tr><td>Период с</td><td><kscore:KSWebDateChooser ID="prdFinancDBEgin" runat="server" /></td>
                <td>по</td><td><kscore:KSWebDateChooser ID="prdFinancDEnd" runat="server" /></td></tr>
            <tr><td>Статус</td><td><asp:DropDownList ID="cmbStatus" runat="server" /></td>
                <td colspan="2"><asp:CheckBox ID="chkFinOnly" runat="server" Text="Только с финансированием" /></td></tr>
            <tr><td></td><td colspan="3">
                <input type="button" id="btnFilter" value="Применить фильтр" onclick="FinanceList_ChangeDate();" />
                <input type="button" id="btnAddFinanc" value="Добавить" onclick="OpenFinanc(0);" />
                <input type="button" id="btnEditFinanc" value="Изменить" onclick="uwgDamagesFinancingDblClick();" />
                <input type="button" id="btnExport" value="Экспорт в Excel" onclick="ExportList();" />
                <span id="listMessage"></span></td></tr>
        </table>
        <igmisc:WebAsyncRefreshPanel ID="WebAsyncRefreshPanel5" runat="server">
            <igtbl:UltraWebGrid ID="uwgDamagesFinancing" runat="server" OnInit="uwgDictionary_Init" />
        </igmisc:WebAsyncRefreshPanel>
        <rev:NavigatorFooterToolBar ID="NavigatorFooterToolBar1" runat="server">
            <Items>
                <rev:NavigatorFooterToolBarItem ID="BtnFirst" control="Button" Text="&lt;&lt;" />
                <rev:NavigatorFooterToolBarItem ID="BtnPrev" control="Button" Text="&lt;" />
                <rev:NavigatorFooterToolBarItem ID="LbPage" control="Label" Text="Страница" />
                <rev:NavigatorFooterToolBarItem ID="PageNumber" control="Box" />
                <rev:NavigatorFooterToolBarItem ID="LbBracketLeft" control="Label" Text="(" />
                <rev:NavigatorFooterToolBarItem ID="lbCurrentPage" control="Label" />
                <rev:NavigatorFooterToolBarItem ID="LbBracketRigth" control="Label" Text=")" />
                <rev:NavigatorFooterToolBarItem ID="LbFrom" control="Label" Text="из" />
                <rev:NavigatorFooterToolBarItem ID="LbBracketLeft1" control="Label" Text="" />
                <rev:NavigatorFooterToolBarItem ID="lbTotalPages" control="Label" />
                <rev:NavigatorFooterToolBarItem ID="LbBracketRigth1" control="Label" Text="" />
                <rev:NavigatorFooterToolBarItem ID="BtnNext" control="Button" Text="&gt;" />
                <rev:NavigatorFooterToolBarItem ID="BtnLast" control="Button" Text="&gt;&gt;" />
            </Items>
        </rev:NavigatorFooterToolBar>
    </form>
</body>
</html>
