<%@ Page Language="C#" Inherits="Plugins_Reports_FormReport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Отчет</title>
</head>
<body>
    <form id="form1" runat="server">
        <div>Отчет не выбран.</div>
    </form>
</body>
</html>
