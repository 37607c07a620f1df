<%@ Page Language="C#" Inherits="Module_FormDataColumnsSettings" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Настройка столбцов</title>
    <style type="text/css">
        body { font-family: Arial, sans-serif; font-size: 9pt; margin: 6px; }
    </style>
    <script type="text/javascript">
        // The grid's client events (the stand-in grid raises none of them).
        function uwg_InitializeLayoutHandler(gridName) { }
        function uwg_AfterRowActivate(gridName, rowId) { }

        // OK: the columns of the list that opened the dialog (dictionaryList.columns, as it sent them to
        // PrepareColumns) go back with the visibility ticked here, found by their names; the list keeps
        // them in the user's profile (SaveGridSettings, the form GridUtils.ParseStringToGridSettings
        // reads: "PageSize@N;bands;Band_n;key@order@width@filter@sorting@visibility@groupby;...") and
        // shows itself again.
        function DataColumnSettings_DoSave() {
            var list = window.parent != window ? window.parent : window.opener;
            var columns = list.dictionaryList.columns || [], used = {}, parts = [];
            var rows = document.querySelectorAll('#uwg_main > tbody > tr');
            var shown = {};
            for (var i = 0; i < rows.length; i++) {
                var box = rows[i].querySelector('input[type=checkbox]'), name = rows[i].textContent.replace(/^\s+|\s+$/g, '');
                for (var c = 0; c < columns.length; c++) {
                    var caption = columns[c].caption;
                    if (!used[c] && (name == caption || name.slice(-(caption.length + 3)) == ' - ' + caption)) {
                        used[c] = true;
                        shown[c] = box && box.checked;
                        break;
                    }
                }
            }
            for (var c = 0; c < columns.length; c++) {
                var col = columns[c], visible = used[c] ? shown[c] : !col.hidden;
                parts.push([col.key, col.index, col.width, '', col.sort, visible ? 'true' : 'false', 'false'].join('@'));
            }
            var size = parseInt(document.getElementById('cntRow').value, 10);
            var settings = (size > 0 ? 'PageSize@' + size + ';' : '') + '1;Band_' + parts.length + ';' + parts.join(';');
            var r = list.Dictionary_Data.SaveGridSettings(settings);
            if (r.error) { document.getElementById('settingsMessage').textContent = r.error.Message; return; }
            list.dictionaryList.EditClosed(true);
        }
    </script>
</head>
<body>
    <form id="Form1" runat="server" onsubmit="return false;">
        <kscore:KSWebToolbar ID="toolbarSettings" runat="server" />
        <igtbl:UltraWebGrid ID="uwg" runat="server" Width="100%" />
        <div>Строк на странице <igtxt:WebNumericEdit ID="cntRow" runat="server" /></div>
        <asp:HiddenField ID="bandsCount" runat="server" />
        <div id="settingsMessage" style="color: #a00;"></div>
        <div>
            <asp:Button ID="btnOK" runat="server" Text="ОК" />
            <asp:Button ID="btnExit" runat="server" Text="Выход" />
        </div>
    </form>
</body>
</html>
