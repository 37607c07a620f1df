<%@ Page Language="C#" Inherits="FactNarList" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.Misc" TagPrefix="igmisc" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Выявленные нарушения</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; } td { vertical-align: middle; }</style>
    <script type="text/javascript">
        // The filter of the list: the year of the audits (wnProv, quarter cbKvartal), the audited
        // period, the budgets and the kinds of violation; stored by SetFilter, then the list reloads.
        function quarterDates(year, q) {
            var from = [1, 4, 7, 10, 1], to = [3, 6, 9, 12, 12], last = [31, 30, 30, 31, 31];
            q = parseInt(q, 10); if (isNaN(q) || q < 0 || q > 4) q = 4;
            var pad = function (n) { return (n < 10 ? '0' : '') + n; };
            return ['01.' + pad(from[q]) + '.' + year, last[q] + '.' + pad(to[q]) + '.' + year];
        }
        // The links typed beside a dictionary control, else the ones chosen in it.
        function dictLinks(id, typed) { return document.getElementById(typed).value || document.getElementById(id).getAttribute('links'); }
        function Reviz_ChangeDate() {
            var year = parseInt(document.getElementById('wnProv').value, 10) || new Date().getFullYear();
            var d = quarterDates(year, document.getElementById('cbKvartal').value);
            FactNarList.SetFilter(d[0], d[1], document.getElementById('periodDTIn_input').value, document.getElementById('periodDTOut_input').value,
                dictLinks('dictSVBudjs', 'fltSVBudjs'), dictLinks('dictSNars', 'fltSNars'));
            // GetInSubInfo reads the list with the stored filter (the controller keeps it in the
            // user's profile), so the page shows it when it reloads.
            FactNarList.GetInSubInfo('0');
            window.location.replace(window.location.href);
            return false;
        }
        function evReviz_ChangeDate() { return Reviz_ChangeDate(); }
        // Delete and print (the same spreadsheet file as the export) of a violation of the list.
        function FactNar_Selected() {
            var index = document.getElementById('<%= uwgDictionary.ClientID %>_sel').value;
            var row = index === '' ? null : document.querySelectorAll('#<%= uwgDictionary.ClientID %>_main tbody tr')[parseInt(index, 10)];
            return row ? row.getAttribute('data-link') : null;
        }
        function FactNar_Delete() {
            var link = FactNar_Selected();
            if (!link || !confirm('Удалить нарушение?')) return;
            var res = FactNarList.Delete(link);
            if (res.value) { alert(res.value); return; }
            window.location.replace(window.location.href);
        }
        function FactNar_Print() {
            var res = FactNarList.PrintList('<%= PageId %>', '');
            if (res.error) { alert(res.error.Message); return; }
            // The file's path comes application-relative ("~/Temp/...").
            window.location.href = res.value.replace(/^~\//, '<%= ResolveUrl("~/") %>');
        }
    </script>
</head>
<body>
    <form id="FactNarListForm" runat="server">
        <kscore:KSWebToolbar ID="toolBar" runat="server" />
        <input type="button" id="btnDelete" value="Удалить" onclick="FactNar_Delete();" />
        <input type="button" id="btnPrint" value="Печать (Excel)" onclick="FactNar_Print();" />
        <table>
            <tr><td>Год</td><td><igtxt:WebNumericEdit ID="wnProv" runat="server" /></td>
                <td>Квартал</td><td><asp:DropDownList ID="cbKvartal" runat="server" /></td></tr>
            <tr id="MoneyPeriod" runat="server"><td>Проверяемый период с</td><td><kscore:KSWebDateChooser ID="periodDTIn" runat="server" /></td>
                <td>по</td><td><kscore:KSWebDateChooser ID="periodDTOut" runat="server" /></td></tr>
            <tr><td>Бюджеты</td><td><rev:DictionaryControl ID="dictSVBudjs" runat="server" /></td>
                <td>номера (через ;)</td><td><input type="text" id="fltSVBudjs" /></td></tr>
            <tr><td>Виды нарушений</td><td><rev:DictionaryControl ID="dictSNars" runat="server" /></td>
                <td>номера (через ;)</td><td><input type="text" id="fltSNars" /></td></tr>
            <tr><td></td><td colspan="3">
                <input type="button" id="btnFilter" value="Применить фильтр" onclick="Reviz_ChangeDate();" />
                <span id="listMessage"></span></td></tr>
        </table>
        <igmisc:WebAsyncRefreshPanel ID="WebAsyncRefreshPanel1" runat="server">
            <igtbl:UltraWebGrid ID="uwgDictionary" runat="server" OnInit="uwgDictionary_Init" />
        </igmisc:WebAsyncRefreshPanel>
        <asp:TextBox ID="ebContent" runat="server" TextMode="MultiLine" Rows="3" Columns="80" ReadOnly="true" />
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
