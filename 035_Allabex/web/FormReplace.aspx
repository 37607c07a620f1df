<%@ Page Language="C#" Inherits="Module_FormReplace" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Замена записей справочника</title>
    <style type="text/css">
        body { font-family: Arial, sans-serif; font-size: 9pt; margin: 6px; }
        td { padding: 3px; } #replaceMessage { color: #a00; }
    </style>
    <script type="text/javascript" src="scripts/FormReplace.js"></script>
</head>
<body>
    <form id="form1" runat="server" onsubmit="return false;">
        <table style="width: 600px;">
            <tr><td style="width: 160px;">Справочник</td>
                <td><rev:DictionaryControl ID="dictChooseDict" runat="server" Code="DICTIONARY_SDICT" ClientOnAfterClick="formReplace.ChooseDict_AfterClick();" /></td></tr>
            <tr><td>Заменить записи</td>
                <td><rev:DictionaryControl ID="dictReplaceFrom" runat="server" ClientOnBeforeClick="return formReplace.From_BeforeClick();" /></td></tr>
            <tr><td>на запись</td>
                <td><rev:DictionaryControl ID="dictReplaceTo" runat="server" ClientOnBeforeClick="return formReplace.To_BeforeClick();" /></td></tr>
            <tr><td colspan="2"><asp:CheckBox ID="chbDelete" runat="server" Text="Удалить замененные записи" /></td></tr>
        </table>
        <div id="replaceMessage"></div>
        <asp:Button ID="btnOK" runat="server" Text="Заменить" OnClientClick="formReplace.Replace(); return false;" />
        <asp:Button ID="btnCancel" runat="server" Text="Закрыть" OnClientClick="formReplace.Close(); return false;" />
    </form>
</body>
</html>
