<%@ Page Language="C#" Inherits="Allabex.Core.WebForms.ChangePassword" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Смена пароля</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 10pt; } td { padding: 3px; } .message { color: #a00; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Смена пароля</h3>
        <table>
            <tr><td>Новый пароль</td><td><input type="password" id="newPassword" /></td></tr>
            <tr><td>Подтверждение</td><td><input type="password" id="confirmPassword" /></td></tr>
            <tr><td></td><td><asp:Button ID="BtnAccept" runat="server" Text="Сменить пароль" OnClientClick="return DoChangePassword();" /></td></tr>
        </table>
        <asp:Label ID="lblMessage" runat="server" />
        <div id="ChangeResult" class="message"></div>
    </form>
</body>
</html>
