<%@ Page Language="C#" Inherits="Plugins_TestTaskGrid" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Тест таблицы задач</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Тест таблицы задач</h3>
        <asp:Label ID="Label1" runat="server" Text="Страница без серверной логики" />
    </form>
</body>
</html>
