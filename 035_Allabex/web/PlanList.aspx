<%@ Page Language="C#" Inherits="Plugins_Plan_PlanList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Планы</title>
</head>
<body>
    <form id="form1" runat="server"></form>
</body>
</html>
