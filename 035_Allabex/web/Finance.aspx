<%@ Page Language="C#" Inherits="Plugins_Revisions_Damages_Finance" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.Misc" TagPrefix="igmisc" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Финансирование</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; }</style>
    <script type="text/javascript">
        // The financing of the audit filtered by the kinds of budget chosen; a financing is marked
        // as checked by the audit with SetSelection; a new one is entered in FormUpdFinancExt.
        var pageId = '<%= PageId %>';
        var orgc = '<%= UpdController.Row.GetChildRows("T_REVIZ_SORG").Length > 0 ? UpdController.Row.GetChildRows("T_REVIZ_SORG")[0]["S_ORGC"] : 0 %>';
        function OpenFinanc(financ) {
            window.open('FormUpdFinancExt.aspx?PageID=' + pageId + '&orglink=' + orgc + '&financlink=' + financ, '_blank', 'width=640,height=560');
        }
        function AddFinanc() { OpenFinanc(0); }
        // The financing rows are the child rows of the organisations (+): the row chosen by a click
        // is the grid's selection (<row>.<child row>), its financing the row's data-link.
        function SelectedFinanc() {
            var index = document.getElementById('<%= uwgDamagesFinancing.ClientID %>_sel').value;
            var row = index === '' ? null : document.getElementById('<%= uwgDamagesFinancing.ClientID %>_r_' + index.replace('.', '_'));
            return row ? row.getAttribute('data-link') : null;
        }
        function uwgDamagesFinancingDblClick() { var f = SelectedFinanc(); if (f) OpenFinanc(f); }
        function CheckFinanc(val) {
            var f = SelectedFinanc();
            if (!f) return;
            var r = Plugins_Revisions_Damages_Finance.SetSelection(f, val);
            if (r.error) { alert(r.error.Message); return; }
            document.forms[0].submit();
        }
        function AfterFinanceUpdateClick() { }
        function BeforeRowDelete() { return true; }
    </script>
</head>
<body>
    <form id="FormListFinanc" runat="server">
        <table>
            <tr><td>Виды бюджета</td><td><rev:DictionaryControl ID="dictVBudj" runat="server" /></td>
                <td><input type="submit" id="btnRefresh" value="Обновить" /></td></tr>
            <tr><td colspan="3"><input type="button" id="btnAddFinanc" value="Добавить" onclick="AddFinanc();" />
                    <input type="button" id="btnEditFinanc" value="Изменить" onclick="uwgDamagesFinancingDblClick();" />
                    <input type="button" id="btnCheckFinanc" value="Проверено ревизией" onclick="CheckFinanc(true);" />
                    <input type="button" id="btnUncheckFinanc" value="Снять отметку" onclick="CheckFinanc(false);" /></td></tr>
        </table>
        <igmisc:WebAsyncRefreshPanel ID="WebAsyncRefreshPanel2" runat="server">
            <igtbl:UltraWebGrid ID="uwgDamagesFinancing" runat="server" />
        </igmisc:WebAsyncRefreshPanel>
    </form>
</body>
</html>
