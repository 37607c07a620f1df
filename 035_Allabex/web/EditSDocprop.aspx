<%@ Page Language="C#" Inherits="EditSDocprop" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Свойства документов</title>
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
            <tr><td style="width: 170px;">Тип значения*</td><td><asp:DropDownList ID="TYPE" runat="server" /></td></tr>
            <tr><td style="width: 170px;">Справочник</td><td><rev:DictionaryControl ID="dictChooseDict" runat="server" Code="DICTIONARY_SDICT" /></td></tr>
            <tr><td style="width: 170px;">Значения списка</td><td><igtxt:WebTextEdit ID="txtList" runat="server" ReadOnly="true" Width="90%" />
                <input type="button" id="btnItems" value="..." onclick="dialogDocprop.EditItems();" /></td></tr>
        </table>
        <div id="dialogMessage"></div>
        <div>
            <input type="button" id="btnOK" value="ОК" onclick="dialogDocprop.Save();" />
            <input type="button" id="btnApply" value="Применить" onclick="dialogDocprop.Apply();" />
            <input type="button" id="btnCancel" value="Отмена" onclick="dialogDocprop.Cancel();" />
        </div>
    </form>
</body>
</html>
