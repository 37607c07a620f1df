<%@ Page Language="C#" Inherits="Module_Reviz_Perfect" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebToolbar" TagPrefix="igtbar" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Выполненные работы</title>
    <script type="text/javascript">
        // Toolbar of the calculation: recalculation, the calculation check, empty rows shown or hidden.
        var showFilled = false;
        function tsCalc_OnClick(toolbarId, key, evnt) {
            var res;
            if (key == 'Recalc') res = Module_Reviz_Perfect.RecalcDSCalc();
            else if (key == 'Check') {
                res = Module_Reviz_Perfect.CalcCheck(false);
                if (!res.value) alert('Ошибок расчета не найдено.');
            }
            else if (key == 'Filled') { showFilled = !showFilled; res = Module_Reviz_Perfect.ShowOrHideEmptryRows(showFilled); }
            if (res && res.value) { alert(res.value); return false; }
            if (key != 'Check') document.forms[0].submit();
            return false;
        }
        function EnableOrDisabletsCalc() { }
        // The value boxes of the calculation grid: a value left is given to the page at once.
        function CalcTypeDoCheck(box, kind) { }
        function CachingCalcValues(link, value) {
            var values = '{' + link + '=' + value + '}';
            var res = Module_Reviz_Perfect.SaveValue(values);
            if (res.error) alert(res.error.Message || res.error);
            else if (res.value != values) alert(res.value);
        }
        // A double click on a row opens the editor of its value (PerfectEdit); the grid is shown
        // anew when the editor closes.
        window.addEventListener('load', function () {
            var grid = document.querySelector('[id$="gridCalc"]');
            if (!grid) return;
            grid.addEventListener('dblclick', function (e) {
                var row = e.target.closest('tr[data-link]');
                if (!row) return;
                var editor = window.open('PerfectEdit.aspx' + location.search + '&perfectlink=' + row.getAttribute('data-link'), 'PerfectEdit', 'width=420,height=160');
                var wait = setInterval(function () {
                    if (editor.closed) { clearInterval(wait); document.forms[0].submit(); }
                }, 300);
            });
        });
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <rev:TaskGridControl ID="gridFormalize" runat="server" />
        <asp:DropDownList ID="cmbOrgc" runat="server" AutoPostBack="true" />
        <igtbar:UltraWebToolbar ID="tsCalc" runat="server">
            <Items>
                <igtbar:TBarButton Key="Recalc" Text="Пересчитать" />
                <igtbar:TBarButton Key="Check" Text="Проверка расчета" />
                <igtbar:TBarButton Key="Filled" Text="Только заполненные" />
            </Items>
        </igtbar:UltraWebToolbar>
        <igtbl:UltraWebGrid ID="gridCalc" runat="server" />
    </form>
</body>
</html>
