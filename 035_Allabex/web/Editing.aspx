<%@ Page Language="C#" Inherits="Allabex.Revizor.Web.UI.Dictionaries.Module_Dictionary_Editing" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Запись справочника</title>
    <style type="text/css">
        body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; }
        #dialogMessage { color: #a00; }
    </style>
    <script type="text/javascript" src="scripts/Dictionary.js"></script>
</head>
<body>
    <form id="Form1" runat="server" onsubmit="return false;">
        <asp:PlaceHolder ID="MainHolder" runat="server" />
        <asp:Table ID="periodTable" runat="server">
            <asp:TableRow ID="periodRow" runat="server">
                <asp:TableCell>Период действия</asp:TableCell>
                <asp:TableCell><kscore:KSWebDateChooser ID="DH1" runat="server" /></asp:TableCell>
                <asp:TableCell><kscore:KSWebDateChooser ID="DH2" runat="server" /></asp:TableCell>
            </asp:TableRow>
        </asp:Table>
        <div id="dialogMessage"></div>
        <div>
            <input type="button" id="btnOK" value="ОК" onclick="dictionaryDialog.Save();" />
            <input type="button" id="btnApply" value="Применить" onclick="dictionaryDialog.Apply();" />
            <input type="button" id="btnCancel" value="Отмена" onclick="dictionaryDialog.Cancel();" />
        </div>
    </form>
</body>
</html>
