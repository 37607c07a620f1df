<%@ Page Language="C#" Inherits="Plugins_test" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Тест</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><td>План</td><td><rev:DictionaryControl ID="DictionaryControl1" runat="server" /></td></tr>
            <tr><td>Документ</td><td><rev:DocumentControl ID="DocumentControl1" runat="server" /></td></tr>
        </table>
    </form>
</body>
</html>
