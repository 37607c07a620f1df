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
        // OK returns the values of the list joined by "#" (the form EditSDocprop.UpdateItems takes).
        function FormItems_OK() {
            var items = [];
            var rows = document.querySelectorAll('#uwg_main tbody tr');
            for (var i = 0; i < rows.length; i++) {
                var cells = rows[i].getElementsByTagName('td');
                var text = cells.length ? cells[cells.length - 1].textContent.replace(/^\s+|\s+$/g, '') : '';
                if (text) items.push(text);
            }
            window.returnValue = items.join('#');
            window.close();
        }
    </script>
</head>
<body>
    <form id="Form1" runat="server" onsubmit="return false;">
        <kscore:KSWebToolbar ID="toolbarSettings" runat="server" />
        <igtbl:UltraWebGrid ID="uwg" runat="server" Width="100%" />
        <asp:Button ID="btnOK" runat="server" Text="OK" OnClientClick="FormItems_OK(); return false;" />
        <asp:Button ID="btnExit" runat="server" Text="Отмена" OnClientClick="window.close(); return false;" />
    </form>
</body>
</html>
