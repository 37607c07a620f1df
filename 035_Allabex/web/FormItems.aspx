<%@ Page Language="C#" Inherits="Plugins_Misc_FormItems" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Список значений</title>
    <style type="text/css">
        body { font-family: Arial, sans-serif; font-size: 9pt; margin: 6px; }
    </style>
    <script type="text/javascript">
        // OK returns the values of the list joined by "#" (the form EditSDocprop.UpdateItems takes) to
        // the editor that opened the list in a frame (its formItemsClosed); Отмена returns null.
        function FormItems_OK() {
            var items = [];
            var rows = document.querySelectorAll('#uwg_main tbody tr');
            for (var i = 0; i < rows.length; i++) {
                var cells = rows[i].getElementsByTagName('td');
                var box = cells.length ? cells[cells.length - 1].getElementsByTagName('input')[0] : null;
                var text = box ? box.value.replace(/^\s+|\s+$/g, '') : '';
                if (text) items.push(text);
            }
            FormItems_Close(items.join('#'));
        }
        function FormItems_Close(value) {
            window.returnValue = value;
            if (window.parent != window && window.parent.formItemsClosed) window.parent.formItemsClosed(value);
            else window.close();
        }
    </script>
</head>
<body>
    <form id="Form1" runat="server" onsubmit="return false;">
        <kscore:KSWebToolbar ID="toolbarSettings" runat="server" />
        <igtbl:UltraWebGrid ID="uwg" runat="server" Width="100%" />
        <asp:Button ID="btnOK" runat="server" Text="OK" OnClientClick="FormItems_OK(); return false;" />
        <asp:Button ID="btnExit" runat="server" Text="Отмена" OnClientClick="FormItems_Close(null); return false;" />
    </form>
</body>
</html>
