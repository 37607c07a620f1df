<%@ Page Language="C#" Inherits="Plugins_test2" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Тестовая страница 2</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Тестовая страница 2</h3>
        <asp:Label ID="Label1" runat="server" Text="Страница без серверной логики" />
    </form>
</body>
</html>
