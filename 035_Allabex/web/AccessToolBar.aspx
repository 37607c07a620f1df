<%@ Page Language="C#" Inherits="AccessToolBar" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebNavigator" TagPrefix="ignav" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Доступ к панели инструментов</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; } ul { list-style: none; padding-left: 14px; }</style>
</head>
<body>
    <form id="AccessEditSelect" runat="server" onsubmit="return false;">
        <div>Объект: <asp:Label ID="lbObject" runat="server" /></div>
        <div>Пользователь: <asp:Label ID="lbUserGroups" runat="server" /></div>
        <ignav:UltraWebTree ID="MainTree" runat="server" ClientSideEvents-NodeClick="AccessToolbarNodeClick" />
        <div id="AccessObjCurrent"></div>
        <asp:Button ID="BtnAccept" runat="server" Text="Сохранить" />
        <asp:Button ID="BtnAgree" runat="server" Text="Закрыть" OnClientClick="window.close(); return false;" />
        <asp:Button ID="BtnCancel" runat="server" Text="Отмена" OnClientClick="window.close(); return false;" />
        <span id="AccessToolbarResult"></span>
    </form>
    <script type="text/javascript">
        // Node key of each tree node by its path: "Link^RelID^Access^AccessBase^Mask^Code".
        var AccessToolbarKeys = {<%
        var stack = new System.Collections.Generic.Stack<Infragistics.WebUI.UltraWebNavigator.Node>();
        foreach (Infragistics.WebUI.UltraWebNavigator.Node n in MainTree.Nodes) stack.Push(n);
        while (stack.Count > 0) {
            var node = stack.Pop();
            Response.Write("'" + node.Path + "':'" + HttpUtility.JavaScriptStringEncode(Convert.ToString(node.DataKey)) + "',");
            foreach (Infragistics.WebUI.UltraWebNavigator.Node c in node.Nodes) stack.Push(c);
        } %>};
        var AccessToolbarChanged = {};

        // A toolbar item checked or unchecked: its access becomes its base access (at least 1)
        // or 0; the change is kept until AcceptToolbar saves it.
        function AccessToolbarObjNodeCheck(treeId, path, checked) {
            var key = AccessToolbarKeys[path].split('^');
            var accessBase = parseInt(key[3], 10);
            AccessToolbarChanged[key[5]] = (checked ? (accessBase || 1) : 0) + '^' + accessBase;
            document.getElementById('BtnAccept').disabled = false;
        }

        var AccessToolbarNode = null;

        // The node clicked last: AccessObj and AccessToolbarObj act on it.
        function AccessToolbarNodeClick(treeId, path) {
            AccessToolbarNode = AccessToolbarKeys[path].split('^');
        }

        function AccessToolbarObj() {
        }

        // An object clicked ("Access^AccessBase"): its access is shown, and the access chosen in
        // AccessSelection replaces it until AcceptToolbar saves it.
        function AccessObj(access) {
            var key = AccessToolbarNode, changed = AccessToolbarChanged[key[5]];
            document.getElementById('AccessObjCurrent').innerHTML = 'Права на объект ' + key[5] + ': ' + (changed ? changed.split('^')[0] : access.split('^')[0]);
            window.open('AccessSelection.aspx' + window.location.search.replace(/&objcode=.*$/, '') + '&permissions=current&permissionsaccess=true' +
                '&access=' + (changed ? changed.split('^')[0] : access.split('^')[0]),
                'AccessSelection', 'width=400,height=350,resizable=yes');
        }

        // The access chosen in AccessSelection for the object clicked last.
        function AccessSelectionDone(mask) {
            var key = AccessToolbarNode;
            AccessToolbarChanged[key[5]] = mask + '^' + key[3];
            document.getElementById('AccessObjCurrent').innerHTML = 'Права на объект ' + key[5] + ': ' + mask;
            document.getElementById('BtnAccept').disabled = false;
        }

        function AcceptToolbar() {
            var val = '';
            for (var code in AccessToolbarChanged)
                val += code + '=' + AccessToolbarChanged[code] + ';';
            var res = AccessToolBar.SetAccess(val);
            var message = res.error ? res.error.Message : res.value;
            document.getElementById('AccessToolbarResult').innerHTML = message || 'Права сохранены';
            if (!message) {
                AccessToolbarChanged = {};
                document.getElementById('BtnAccept').disabled = true;
            }
        }
    </script>
</body>
</html>
