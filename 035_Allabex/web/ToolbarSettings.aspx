<%@ Page Language="C#" Inherits="Allabex.Core.WebForms.ToolbarSettings" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebNavigator" TagPrefix="ignav" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Настройка панели инструментов</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 10pt; } ul { list-style: none; padding-left: 16px; }</style>
    <script type="text/javascript">
        // Opened from the main frame without the names of its toolbars: take them from the main
        // frame's hidden fields Toolbar1/Toolbar2.
        (function () {
            var top = window.parent && window.parent !== window ? window.parent.document : null;
            if (!/[?&]Toolbar1=/.test(window.location.search) && top && top.getElementById('Toolbar1'))
                window.location.replace('ToolbarSettings.aspx?Toolbar1=' + encodeURIComponent(top.getElementById('Toolbar1').value) +
                    '&Toolbar2=' + encodeURIComponent(top.getElementById('Toolbar2') ? top.getElementById('Toolbar2').value : ''));
        })();
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <h3><asp:Label ID="TextBox1" runat="server" Text="Настройка панели инструментов" /></h3>
        <div><asp:CheckBox ID="MainPanel" runat="server" Text="Панель инструментов меню" /></div>
        <div><asp:CheckBox ID="NavigatorPanel" runat="server" Text="Панель инструментов навигатора" Visible="false" /></div>
        <div><asp:CheckBox ID="LargeIcons" runat="server" Text="Крупные значки" /></div>
        <ignav:UltraWebTree ID="MenuSettingsTree" runat="server" CheckBoxes="true" ClientSideEvents-NodeChecked="ToolbarSettingsNodeChecked" />
        <div>
            <asp:Button ID="btExecute" runat="server" Text="Применить" />
            <asp:Button ID="btExit" runat="server" Text="Закрыть" />
        </div>
    </form>
    <script type="text/javascript">
        // The button of each tree node by its path: its key and its toolbar ("Menu" or "Navigator").
        var ToolbarSettingsKeys = {<%
        var stack = new System.Collections.Generic.Stack<Infragistics.WebUI.UltraWebNavigator.Node>();
        foreach (Infragistics.WebUI.UltraWebNavigator.Node n in MenuSettingsTree.Nodes) stack.Push(n);
        while (stack.Count > 0) {
            var node = stack.Pop();
            if (node.Tag is string)
                Response.Write("'" + node.Path + "':['" + HttpUtility.JavaScriptStringEncode(node.DataPath) + "','" + node.Tag + "'],");
            foreach (Infragistics.WebUI.UltraWebNavigator.Node c in node.Nodes) stack.Push(c);
        } %>};

        // A button checked or unchecked: the page notes its key (ChangeItemVisibility) for the save.
        function ToolbarSettingsNodeChecked(treeId, path, checked) {
            var key = ToolbarSettingsKeys[path];
            if (!key)
                return;
            Allabex.Core.WebForms.ToolbarSettings.ChangeItemVisibility(key[0], checked, key[1] == 'Menu' ? 1 : 2);
            CheckedChange();
        }
    </script>
</body>
</html>
