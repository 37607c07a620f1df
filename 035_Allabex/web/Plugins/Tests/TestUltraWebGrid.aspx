<%@ Page Language="C#" Inherits="Plugins_Tests_TestUltraWebGrid" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Таблица с группами заголовков</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Таблица с группами заголовков</h3>
        <igtbl:UltraWebGrid ID="uwgDictionary" runat="server" />
        <asp:Button ID="btnPostBack" runat="server" Text="Обновить" />
    </form>
</body>
</html>
