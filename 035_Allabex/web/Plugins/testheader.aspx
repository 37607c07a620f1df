<%@ Page Language="C#" Inherits="Plugins_testheader" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Группы заголовков</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Группы заголовков</h3>
        <igtbl:UltraWebGrid ID="uwgDictionary" runat="server" />
        <asp:Button ID="btnPostBack" runat="server" Text="Обновить" />
    </form>
</body>
</html>
