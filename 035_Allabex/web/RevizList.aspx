<%@ Page Language="C#" Inherits="RevizList" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="ks" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.Misc" TagPrefix="igmisc" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebCombo" TagPrefix="igcmbo" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Ревизии</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; } td { padding: 2px; }</style>
    <script type="text/javascript">
        // The filter (year and quarter, money period, plans) goes to the page (SetFilter), then the
        // list is read again by a postback.
        function Reviz_ChangeDate() {
            var year = parseInt(document.getElementById('wnProv').value, 10);
            var quarter = parseInt(document.getElementsByName('cbKvartal')[0].value, 10);
            var first = quarter == 4 ? 0 : quarter * 3, last = quarter == 4 ? 11 : quarter * 3 + 2;
            var dt1 = '01.' + ('0' + (first + 1)).slice(-2) + '.' + year;
            var end = new Date(year, last + 1, 0);
            var dt2 = ('0' + end.getDate()).slice(-2) + '.' + ('0' + (last + 1)).slice(-2) + '.' + year;
            var plan = document.getElementById('DictionaryControlPlan').getAttribute('links') || '';
            RevizList.SetFilter('<%= PageId %>', dt1, dt2, document.getElementById('periodDTIn_input').value, document.getElementById('periodDTOut_input').value, plan);
            <%= ClientScript.GetPostBackEventReference(uwgDictionary, "") %>;
        }
        function evReviz_ChangeDate() { Reviz_ChangeDate(); }
        // Delete, print (and export: the same spreadsheet file) of an audit of the list.
        function Reviz_Selected() {
            var index = document.getElementById('<%= uwgDictionary.ClientID %>_sel').value;
            var row = index === '' ? null : document.querySelectorAll('#<%= uwgDictionary.ClientID %>_main tbody tr')[parseInt(index, 10)];
            return row ? (row.getAttribute('data-link') || row.cells[0].innerText) : null;
        }
        function Reviz_Delete() {
            var link = Reviz_Selected();
            if (!link || !confirm('Удалить ревизию?')) return;
            var res = RevizList.Delete(String(link));
            if (res.value) { alert(res.value); return; }
            __doPostBack('<%= uwgDictionary.UniqueID %>', '');
        }
        // New and open: the audit window (Edit.aspx) edits the audit through this list's controller.
        function Reviz_Edit(link) {
            window.open('Edit.aspx?PageID=<%= PageId %>&Link=' + link, 'RevizEdit', 'width=1100,height=750,resizable=yes');
        }
        function Reviz_New() { Reviz_Edit(0); }
        function Reviz_Open() {
            var link = Reviz_Selected();
            if (link) Reviz_Edit(link);
        }
        function Reviz_Refresh() { __doPostBack('<%= uwgDictionary.UniqueID %>', ''); }
        function Reviz_Print() {
            var res = RevizList.PrintList('<%= PageId %>', '');
            if (res.error) { alert(res.error.Message); return; }
            // The file's path comes application-relative ("~/Temp/...").
            window.location.href = res.value.replace(/^~\//, '<%= ResolveUrl("~/") %>');
        }
    </script>
</head>
<body>
    <form id="RevizListForm" runat="server">
        <kscore:KSWebToolbar ID="toolBar" runat="server" />
        <input type="button" id="btnNew" value="Создать" onclick="Reviz_New();" />
        <input type="button" id="btnOpen" value="Открыть" onclick="Reviz_Open();" />
        <input type="button" id="btnDelete" value="Удалить" onclick="Reviz_Delete();" />
        <input type="button" id="btnPrint" value="Печать (Excel)" onclick="Reviz_Print();" />
        <table>
            <tr>
                <td>Год</td><td><igtxt:WebNumericEdit ID="wnProv" runat="server" /></td>
                <td>Период</td><td><igcmbo:WebCombo ID="cbKvartal" runat="server" /></td>
                <td><span id="lblPlan" runat="server">План</span></td>
                <td><ks:DictionaryControl ID="DictionaryControlPlan" runat="server" /></td>
            </tr>
            <tr id="MoneyPeriod" runat="server">
                <td>Проверяемый период с</td><td><kscore:KSWebDateChooser ID="periodDTIn" runat="server" /></td>
                <td>по</td><td><kscore:KSWebDateChooser ID="periodDTOut" runat="server" /></td>
            </tr>
            <tr id="SRTEMA" runat="server">
                <td>Тема</td><td><asp:TextBox ID="Them_Code" runat="server" /></td><td colspan="2"><asp:TextBox ID="Them_Name" runat="server" /></td>
            </tr>
            <tr><td>Вид</td><td><asp:TextBox ID="Vid_Code" runat="server" /></td><td colspan="2"><asp:TextBox ID="Vid_Name" runat="server" /></td></tr>
            <tr><td>Основание</td><td><asp:TextBox ID="Osn_Code" runat="server" /></td><td colspan="2"><asp:TextBox ID="Osn_Name" runat="server" /></td></tr>
            <tr><td>Руководитель</td><td><asp:TextBox ID="Per_Code" runat="server" /></td><td colspan="2"><asp:TextBox ID="Per_Name" runat="server" /></td></tr>
            <tr><td>Отдел</td><td><asp:TextBox ID="Otd_Code" runat="server" /></td><td colspan="2"><asp:TextBox ID="Otd_Name" runat="server" /></td></tr>
        </table>
        <igmisc:WebAsyncRefreshPanel ID="WebAsyncRefreshPanel1" runat="server">
            <igtbl:UltraWebGrid ID="uwgDictionary" runat="server" />
        </igmisc:WebAsyncRefreshPanel>
        <ks:NavigatorFooterToolBar ID="NavigatorFooterToolBar1" runat="server">
            <Items>
                <ks:NavigatorFooterToolBarItem ID="PageNumber" Text="0" />
                <ks:NavigatorFooterToolBarItem ID="lbCurrentPage" Text="0" />
                <ks:NavigatorFooterToolBarItem ID="lbTotalPages" Text="1" />
            </Items>
        </ks:NavigatorFooterToolBar>
    </form>
</body>
</html>
