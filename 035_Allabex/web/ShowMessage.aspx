<%@ Page Language="C#" Inherits="ShowMessagePageCalcCheck" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Проверка расчета</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 10pt; }</style>
</head>
<body>
    <form id="form1" runat="server" onsubmit="return false;">
        <asp:Literal ID="ErrorHTML" runat="server" />
    </form>
</body>
</html>
