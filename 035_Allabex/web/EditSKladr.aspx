<%@ Page Language="C#" Inherits="EditSKladr" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Классификатор адресов (КЛАДР)</title>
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
            <tr><td style="width: 170px;">Сокращение</td><td><rev:DropDownEditor ID="SOCR" runat="server" /></td></tr>
            <tr><td style="width: 170px;">Почтовый индекс</td><td><igtxt:WebTextEdit ID="P_INDEX" runat="server" /></td></tr>
            <tr><td style="width: 170px;">Код ИФНС</td><td><igtxt:WebTextEdit ID="GNINMB" runat="server" /></td></tr>
            <tr><td style="width: 170px;">Код территориального участка</td><td><igtxt:WebTextEdit ID="UNO" runat="server" /></td></tr>
            <tr><td style="width: 170px;">Страна</td><td><asp:PlaceHolder ID="PH" runat="server"><rev:DictionaryControl ID="dictOKSM" runat="server" Code="DICTIONARY_SOKSM" /></asp:PlaceHolder></td></tr>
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
