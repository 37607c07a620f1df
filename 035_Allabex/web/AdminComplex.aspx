<%@ Page Language="C#" Inherits="AdminComplex" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebTab" TagPrefix="igtab" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Пользователи и права доступа</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; } tr.chosen, tr[aria-selected] { background: #cde; }</style>
    <script type="text/javascript">
        // The chosen user: the selected row of the users grid (its index in the grid's hidden
        // field), its hidden USERID column and its name.
        function AdminSelectedUser() {
            var grid = '<%= uwgUsers.ClientID %>';
            var row = document.getElementById(grid + '_r_' + (document.getElementById(grid + '_sel').value.split(',')[0] || '0'));
            return row ? { id: row.getAttribute('data-userid'), name: row.cells[0].textContent } : null;
        }

        // Opens the user's access to the objects under objcode (NAVIGATOR: the navigator's
        // objects, MAINMENU: the menu and toolbar items).
        function AdminOpenAccess(objcode, objname) {
            var user = AdminSelectedUser();
            if (user)
                window.open('AccessToolBar.aspx?userid=' + user.id + '&username=' + encodeURIComponent(user.name) +
                    '&objcode=' + objcode + '&objname=' + encodeURIComponent(objname), 'AccessToolBar', 'width=600,height=700,resizable=yes,scrollbars=yes');
            return false;
        }

        // A click on a user's row shows it chosen (the grid keeps the choice in its hidden field).
        document.addEventListener('click', function (e) {
            var row = e.target.closest ? e.target.closest('tr[data-userid]') : null;
            if (!row) return;
            var rows = row.parentNode.querySelectorAll('tr');
            for (var i = 0; i < rows.length; i++) {
                rows[i].className = rows[i] == row ? 'chosen' : '';
                rows[i].removeAttribute('aria-selected');
            }
        });
    </script>
</head>
<body>
    <form id="RevizEdit" runat="server" onsubmit="return false;">
        <igtab:UltraWebTab ID="uwtAccessList" runat="server">
            <Tabs>
                <igtab:Tab Text="Пользователи">
                    <ContentTemplate>
                        <igtbl:UltraWebGrid ID="uwgUsers" runat="server" Width="100%" />
                    </ContentTemplate>
                </igtab:Tab>
                <igtab:Tab Text="Группы">
                    <ContentTemplate>
                        <igtbl:UltraWebGrid ID="uwgGroups" runat="server" Width="100%" />
                    </ContentTemplate>
                </igtab:Tab>
            </Tabs>
        </igtab:UltraWebTab>
        <input type="button" id="BtnAccessObj" value="Доступ к объектам" onclick="return AdminOpenAccess('NAVIGATOR', 'Навигатор');" />
        <input type="button" id="BtnAccessToolBar" value="Доступ к меню и панели инструментов" onclick="return AdminOpenAccess('MAINMENU', 'Главное меню');" />
        <asp:Button ID="BtnSave" runat="server" Text="Сохранить" OnClientClick="return false;" />
        <asp:Button ID="BtnColse" runat="server" Text="Закрыть" OnClientClick="window.close(); return false;" />
    </form>
</body>
</html>
