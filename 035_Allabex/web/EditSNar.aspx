<%@ Page Language="C#" Inherits="EditSNar" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Вид нарушения</title>
    <style type="text/css">
        body { font-family: Arial, sans-serif; font-size: 9pt; margin: 6px; }
        td { padding: 2px; } #dialogMessage { color: #a00; }
    </style>
    <script type="text/javascript" src="scripts/Dictionary.js"></script>
</head>
<body>
    <form id="DictEdit" runat="server" onsubmit="return false;">
        <table style="width: 640px;">
            <tr><td style="width: 170px;">Код</td><td><igtxt:WebTextEdit ID="CODE" runat="server" /></td></tr>
            <tr><td style="width: 170px;">Наименование*</td><td><igtxt:WebTextEdit ID="NAME" runat="server" Width="100%" /></td></tr>
            <tr><td style="width: 170px;">НПА (нарушение)</td><td><rev:DictionaryControl ID="dictNPA_Nar" runat="server" Code="DICTIONARY_SNPA" Action="Picker" /></td></tr>
            <tr><td style="width: 170px;">НПА (ответственность)</td><td><rev:DictionaryControl ID="dictNPA_Otv" runat="server" Code="DICTIONARY_SNPA" Action="Picker" /></td></tr>
            <tr><td style="width: 170px;">Ответственность</td><td><rev:DictionaryControl ID="dictRespons" runat="server" Code="DICTIONARY_SRESPONS" Action="Picker" /></td></tr>
            <tr><td style="width: 170px;">Виды работ</td><td><rev:DictionaryControl ID="dictWork" runat="server" Code="DICTIONARY_SWORK" Action="Picker" /></td></tr>
        </table>
        <div id="dialogMessage"></div>
        <div>
            <input type="button" id="btnOK" value="ОК" onclick="dictionaryDialog.Save();" />
            <input type="button" id="btnApply" value="Применить" onclick="dictionaryDialog.Apply();" />
            <input type="button" id="btnCancel" value="Отмена" onclick="dictionaryDialog.Cancel();" />
        </div>
    </form>
</body>
</html>
