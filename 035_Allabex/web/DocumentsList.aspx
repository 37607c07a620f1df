<%@ Page Language="C#" Inherits="DocumentsList" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="ks" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.Misc" TagPrefix="igmisc" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebCombo" TagPrefix="igcmbo" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Документы</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; } td { padding: 2px; }</style>
    <script type="text/javascript">
        // The filter (year and quarter, money period, document kinds) goes to the page (SetFilter),
        // then the list is read again by a postback (which also posts the overdue check box).
        function Documents_ChangeDate() {
            var year = parseInt(document.getElementById('wnProv').value, 10);
            var quarter = parseInt(document.getElementsByName('cbKvartal')[0].value, 10);
            var first = quarter == 4 ? 0 : quarter * 3, last = quarter == 4 ? 11 : quarter * 3 + 2;
            var dt1 = '01.' + ('0' + (first + 1)).slice(-2) + '.' + year;
            var end = new Date(year, last + 1, 0);
            var dt2 = ('0' + end.getDate()).slice(-2) + '.' + ('0' + (last + 1)).slice(-2) + '.' + year;
            var docvid = document.getElementById('dictSDocVid').getAttribute('links') || '';
            DocumentsList.SetFilter('<%= PageId %>', dt1, dt2, document.getElementById('periodDTIn_input').value, document.getElementById('periodDTOut_input').value, docvid);
            <%= ClientScript.GetPostBackEventReference(uwgDictionary, "") %>;
        }
        function evDocuments_ChangeDate() { Documents_ChangeDate(); }
        function Reviz_ChangeDate() { Documents_ChangeDate(); }
        // Open, delete and print (the same spreadsheet file as the export) of a document of the list.
        function Documents_Selected() {
            var index = document.getElementById('<%= uwgDictionary.ClientID %>_sel').value;
            return index === '' ? null : document.querySelectorAll('#<%= uwgDictionary.ClientID %>_main tbody tr')[parseInt(index, 10)];
        }
        // The document form, as an audit's documents tab opens it: Edit keeps the document's controller
        // (with its audit) under the form's own page id; the list is read again when the form closes.
        function Documents_Open() {
            var row = Documents_Selected();
            if (!row) return;
            var res = DocumentsList.Edit('<%= PageId %>_Document', row.getAttribute('data-reviz'), row.getAttribute('data-link'));
            if (res.error) { alert(res.error.Message); return; }
            var form = window.open('FormUpdDocuments.aspx?PageID=' + res.value + '&DocumentLink=' + row.getAttribute('data-link'), 'TaskDocument', 'width=900,height=700');
            var wait = setInterval(function () {
                if (!form || form.closed) { clearInterval(wait); Documents_Refresh(); }
            }, 500);
        }
        function Documents_Delete() {
            var row = Documents_Selected();
            if (!row || !confirm('Удалить документ?')) return;
            var res = DocumentsList.Delete(row.getAttribute('data-link'));
            if (res.value) { alert(res.value); return; }
            Documents_Refresh();
        }
        function Documents_Refresh() { __doPostBack('<%= uwgDictionary.UniqueID %>', ''); }
        function Documents_Print() {
            var res = DocumentsList.PrintList('<%= PageId %>', '');
            if (res.error) { alert(res.error.Message); return; }
            // The file's path comes application-relative ("~/Temp/...").
            window.location.href = res.value.replace(/^~\//, '<%= ResolveUrl("~/") %>');
        }
    </script>
</head>
<body>
    <form id="DocumentsListForm" runat="server">
        <kscore:KSWebToolbar ID="toolBar" runat="server" />
        <input type="button" id="btnOpen" value="Открыть" onclick="Documents_Open();" />
        <input type="button" id="btnDelete" value="Удалить" onclick="Documents_Delete();" />
        <input type="button" id="btnPrint" value="Печать (Excel)" onclick="Documents_Print();" />
        <table>
            <tr>
                <td>Год</td><td><igtxt:WebNumericEdit ID="wnProv" runat="server" /></td>
                <td>Период</td><td><igcmbo:WebCombo ID="cbKvartal" runat="server" /></td>
                <td>Вид документа</td><td><ks:DictionaryControl ID="dictSDocVid" runat="server" /></td>
            </tr>
            <tr id="MoneyPeriod" runat="server">
                <td>Проверяемый период с</td><td><kscore:KSWebDateChooser ID="periodDTIn" runat="server" /></td>
                <td>по</td><td><kscore:KSWebDateChooser ID="periodDTOut" runat="server" /></td>
            </tr>
            <tr><td colspan="4"><asp:CheckBox ID="chkOverdue" runat="server" Text="Только просроченные" onclick="Documents_ChangeDate();" /></td></tr>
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
