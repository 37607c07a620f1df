<%@ Page Language="C#" Inherits="FormAbout" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>О программе</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 10pt; } td { padding: 3px; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <h3><asp:Label ID="Label1" runat="server" /></h3>
        <table>
            <tr><td><asp:Label ID="version" runat="server" Text="Версия БД: " /></td></tr>
            <tr><td><asp:Label ID="srv" runat="server" Text="Сервер: " /></td></tr>
            <tr><td><asp:Label ID="bd" runat="server" Text="База данных: " /></td></tr>
            <tr><td>Сайт: <a id="weblink" runat="server" target="_blank"></a></td></tr>
            <tr><td>E-mail: <a id="emailto" runat="server"></a></td></tr>
            <tr><td><asp:Label ID="phone" runat="server" Text="Телефон: " /></td></tr>
        </table>
    </form>
</body>
</html>
