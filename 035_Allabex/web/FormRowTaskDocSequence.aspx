<%@ Page Language="C#" Inherits="Module_Dictionary_FormRowTaskDocSequence" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Последовательность документов</title>
    <style type="text/css">
        body { font-family: Arial, sans-serif; font-size: 9pt; margin: 6px; }
        td { padding: 2px; } #dialogMessage { color: #a00; }
    </style>
    <script type="text/javascript" src="scripts/Dictionary.js"></script>
    <script type="text/javascript" src="scripts/EditSTask.js"></script>
</head>
<body>
    <form id="DictEdit" runat="server" onsubmit="return false;">
        <div><asp:Label ID="lblFrom" runat="server" /></div>
        <div><asp:Label ID="lblTo" runat="server" /></div>
        <table style="width: 600px;">
            <tr><td style="width: 170px;">Направление</td><td><rev:DocTypesControl ID="docType" runat="server" /></td></tr>
            <tr><td>Условие</td><td><igtxt:WebTextEdit ID="txtCond" runat="server" Width="100%" /></td></tr>
            <tr><td>Группа "любой из"</td><td><igtxt:WebNumericEdit ID="nbXor" runat="server" /></td></tr>
            <tr><td>Уровень</td><td><igtxt:WebNumericEdit ID="nbLevel" runat="server" /></td></tr>
            <tr><td></td><td><asp:CheckBox ID="chkPMustBeDone" runat="server" Text="Предыдущий должен быть выполнен" /></td></tr>
        </table>
        <div id="dialogMessage"></div>
        <div>
            <input type="button" id="btnOK" value="ОК" onclick="formRowTaskDocSequence.Save();" />
            <input type="button" id="btnApply" value="Применить" onclick="formRowTaskDocSequence.Apply();" />
            <input type="button" id="btnCancel" value="Отмена" onclick="formRowTaskDocSequence.Cancel();" />
        </div>
    </form>
</body>
</html>
