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
            if (key != 'Check') RefreshCalc();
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
        // The calculation grid shown anew: the page is posted back in the background and only the
        // grid (and the page state) is taken from the answer; the task grid above stays as it is.
        function RefreshCalc() {
            var form = document.forms[0];
            var xhr = new XMLHttpRequest();
            xhr.open('POST', form.action, false);
            xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            xhr.send(new URLSearchParams(new FormData(form)).toString());
            var answer = new DOMParser().parseFromString(xhr.responseText, 'text/html');
            var grid = answer.getElementById('gridCalc'), state = answer.getElementById('__VIEWSTATE');
            if (!grid) { document.open(); document.write(xhr.responseText); document.close(); return; }
            document.getElementById('gridCalc').outerHTML = grid.outerHTML;
            if (state) document.getElementById('__VIEWSTATE').value = state.value;
        }
        // A double click on a row opens the editor of its value (PerfectEdit); the grid is shown
        // anew when the editor closes.
        document.addEventListener('dblclick', function (e) {
            var row = e.target.closest('#gridCalc tr[data-link]');
            if (!row) return;
            var editor = window.open('PerfectEdit.aspx' + location.search + '&perfectlink=' + row.getAttribute('data-link'), 'PerfectEdit', 'width=420,height=160');
            var wait = setInterval(function () {
                if (editor.closed) { clearInterval(wait); RefreshCalc(); }
            }, 300);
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
