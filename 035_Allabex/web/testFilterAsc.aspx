<%@ Page Language="C#" Inherits="testFilterAsc" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Сортировка дополнительных колонок</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Сортировка дополнительных колонок</h3>
        <igtbl:UltraWebGrid ID="UltraWebGrid1" runat="server" />
        <asp:Button ID="btnPostBack" runat="server" Text="Обновить" />
    </form>
</body>
</html>
