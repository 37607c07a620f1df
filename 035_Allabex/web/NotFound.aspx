<%@ Page Language="C#" Inherits="NotFound" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Ошибка</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Страница не найдена или при ее открытии произошла ошибка.</h3>
        <a href="login.aspx">Вход в систему</a>
    </form>
</body>
</html>
