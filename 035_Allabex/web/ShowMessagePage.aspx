<%@ Page Language="C#" Inherits="ShowMessagePage" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Ошибка подключения</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Literal ID="ErrorHTML" runat="server" />
    </form>
</body>
</html>
