<%@ Page Language="C#" Inherits="Settings" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebNavigator" TagPrefix="ignav" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebCombo" TagPrefix="igcmbo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Свойства объекта</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; } ul { list-style: none; padding-left: 14px; }</style>
</head>
<body>
    <form id="SettingsEdit" runat="server" onsubmit="return false;">
        <div>Пользователь: <igcmbo:WebCombo ID="userlist" runat="server" /></div>
        <ignav:UltraWebTree ID="MainTree" runat="server" />
        <table id="properties"></table>
        <asp:Button ID="BtnAccept" runat="server" Text="Показать свойства" />
        <asp:Button ID="BtnAgree" runat="server" Text="Закрыть" OnClientClick="window.close(); return false;" />
        <asp:Button ID="BtnCancel" runat="server" Text="Отмена" OnClientClick="window.close(); return false;" />
    </form>
    <script type="text/javascript">
        // Opened in the main frame's content frame (the tree's context menu), Закрыть and Отмена end the page there.
        if (window.parent != window) window.close = function () { location.href = 'about:blank'; };

        // Object code from the query (CODE) and the user chosen in the list.
        var SettingsObjCode = (/[?&]CODE=([^&]*)/i.exec(window.location.search) || [])[1];

        function AccessObj() {
            document.getElementById('BtnAccept').disabled = false;
        }

        // Shows the properties of the object for the user (GetObjProperties); a value changed is
        // saved at once (SetObjProperties).
        var SettingsUser, SettingsItems;
        function Accept() {
            // The user is the ID (data-id) of the combo's row whose index its hidden field holds.
            var index = document.getElementsByName('userlist')[0], row = index && document.getElementById('userlist_grid_r_' + index.value);
            var user = SettingsUser = row ? parseInt(row.getAttribute('data-id'), 10) || 0 : 0;
            var res = Settings.GetObjProperties(decodeURIComponent(SettingsObjCode || ''), '', user);
            var table = document.getElementById('properties'), html = '';
            var items = SettingsItems = res.value || {};
            for (var key in items)
                html += '<tr><td>' + items[key].Name + '</td><td><input name="' + key + '" onchange="SaveProperty(this)" /></td></tr>';
            table.innerHTML = html || '<tr><td>Свойств нет</td></tr>';
            for (var key in items)
                document.getElementsByName(key)[0].value = items[key].Value == null ? '' : items[key].Value;
        }

        function SaveProperty(input) {
            var p = SettingsItems[input.name];
            if (!Settings.SetObjProperties(SettingsUser, p.ObjCode, p.Category, p.Name, p.Code, p.ObjCode, input.value).value)
                alert('Свойство не сохранено');
        }
    </script>
</body>
</html>
