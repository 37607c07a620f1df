<%@ Page Language="C#" Inherits="Module_Maps" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.Misc" TagPrefix="igmisc" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<%@ Register Src="~/Map.ascx" TagName="Map" TagPrefix="ks" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title><asp:Literal ID="pageTitle" runat="server" Text="Карта регионов" /></title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; } td { vertical-align: top; }</style>
    <script type="text/javascript">
        // The filter and the indicators of the map are stored by the page's AJAX methods; the page
        // is then posted back and read again with them (a first request takes the profile's).
        function reload() { document.forms[0].submit(); }
        function links(id) { var e = document.getElementById(id); return e ? (e.getAttribute('links') || '') : ''; }
        function DateChanged() {
            Module_Maps.SetFilter(links('DictionaryControl_SORG'), links('DictionaryControl_SVBUDJ'),
                document.getElementById('DBegin_input').value, document.getElementById('DEnd_input').value,
                document.getElementById('periodIn_input').value, document.getElementById('periodTo_input').value,
                links('DictionaryControl_SNAR'), links('DictionaryControl_SCALC'), document.getElementById('chkByRevizRegion').checked);
            reload();
        }
        function listenerOfDateChanged() { DateChanged(); }
        function PriznakChange() { Module_Maps.SetPriznak(document.getElementById('cmbPriznak').value); reload(); }
        function chkOrg_onChange() { Module_Maps.ChangeChkOrg(document.getElementById('chkOrg').checked); reload(); }
        function IndicatorsChanged() {
            var boxes = document.querySelectorAll('#lbIndicatorsShown input'), shown = [];
            for (var i = 0; i < boxes.length; i++) shown.push(boxes[i].checked ? '1' : '0');
            Module_Maps.SetIndicator(shown.join(';')); reload();
        }
        function AfterRefreshMap() { }
        function AfterRefreshGrid() { }
    </script>
</head>
<body>
    <form id="Form_Map" runat="server" onsubmit="return false;">
        <kscore:KSWebToolbar ID="toolBar" runat="server" />
        <table>
            <tr><td><asp:Label ID="Label1" runat="server" Text="Проверяемый период с" /></td>
                <td><kscore:KSWebDateChooser ID="DBegin" runat="server" /></td>
                <td><asp:Label ID="Label2" runat="server" Text="по" /></td>
                <td><kscore:KSWebDateChooser ID="DEnd" runat="server" /></td></tr>
            <tr><td>Период проведения с</td><td><kscore:KSWebDateChooser ID="periodIn" runat="server" /></td>
                <td>по</td><td><kscore:KSWebDateChooser ID="periodTo" runat="server" /></td></tr>
            <tr><td>Организации</td><td colspan="3"><rev:DictionaryControl ID="DictionaryControl_SORG" runat="server" /></td></tr>
            <tr><td colspan="4"><div id="DivBudjet" runat="server">Бюджеты <rev:DictionaryControl ID="DictionaryControl_SVBUDJ" runat="server" /></div></td></tr>
            <tr><td>Виды нарушений</td><td colspan="3"><rev:DictionaryControl ID="DictionaryControl_SNAR" runat="server" /></td></tr>
            <tr><td>Показатели</td><td colspan="3"><rev:DictionaryControl ID="DictionaryControl_SCALC" runat="server" /></td></tr>
            <tr><td>Подсветка</td><td><asp:DropDownList ID="cmbPriznak" runat="server" /></td>
                <td colspan="2"><asp:CheckBox ID="chkOrg" runat="server" Text="Подсвечивать организации" />
                    <asp:CheckBox ID="chkByRevizRegion" runat="server" Text="По региону ревизии" /></td></tr>
        </table>
        <asp:Panel ID="Panel1" runat="server">
            <asp:CheckBoxList ID="lbIndicatorsShown" runat="server" RepeatDirection="Horizontal" onclick="IndicatorsChanged();" />
        </asp:Panel>
        <asp:Panel ID="PNL_SPLITTER" runat="server">
            <igmisc:WebAsyncRefreshPanel ID="mapRefreshPanel" runat="server">
                <div id="REGION_1" runat="server"><ks:Map ID="Mymap" runat="server" /></div>
            </igmisc:WebAsyncRefreshPanel>
            <igmisc:WebAsyncRefreshPanel ID="gridRefreshPanel" runat="server">
                <igtbl:UltraWebGrid ID="uwgDictionary" runat="server" />
            </igmisc:WebAsyncRefreshPanel>
        </asp:Panel>
        <asp:HiddenField ID="hfWidth" runat="server" />
        <asp:HiddenField ID="hfHeight" runat="server" />
        <asp:HiddenField ID="hfSplitterPos" runat="server" />
    </form>
</body>
</html>
