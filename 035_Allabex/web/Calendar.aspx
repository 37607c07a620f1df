<%@ Page Language="C#" Inherits="Calendar" %>
<%@ Register Src="~/Calendar.ascx" TagName="Calendar" TagPrefix="ks" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Календарь рабочих дней</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; }</style>
</head>
<body>
    <form id="form1" runat="server" onsubmit="return false;">
        <ks:Calendar ID="kscalendar" runat="server" />
    </form>
</body>
</html>
