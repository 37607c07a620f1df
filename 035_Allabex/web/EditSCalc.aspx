<%@ Page Language="C#" Inherits="Module_Dictionary_EditSCalc" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Расчетный показатель</title>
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
            <tr><td>Наименование*</td><td><igtxt:WebTextEdit ID="NAME" runat="server" Width="100%" /></td></tr>
            <tr><td>Тип*</td><td><asp:DropDownList ID="TYPE" runat="server" /></td></tr>
            <tr><td>Формула</td><td><igtxt:WebTextEdit ID="FORMULA" runat="server" Width="100%" /></td></tr>
            <tr><td></td><td><asp:CheckBox ID="RECALC" runat="server" Text="Пересчитывать" /> <asp:CheckBox ID="LATER" runat="server" Text="Вычислять позже" /></td></tr>
            <tr><td><asp:CheckBox ID="chbAUTOPERSON" runat="server" Text="Автоматически для сотрудника" onclick="dialogSCalc.chbAUTOPERSON_Click(this);" /></td>
                <td><asp:DropDownList ID="AUTOPERSON" runat="server" /></td></tr>
            <tr><td>Период действия</td><td><rev:WebDatePeriod ID="DH" runat="server" /></td></tr>
            <tr><td>Вид работ</td><td><rev:DictionaryControl ID="DictionaryControl_SWORK" runat="server" Code="DICTIONARY_SWORK" /></td></tr>
        </table>
        <asp:HiddenField ID="hfAction" runat="server" />
        <div id="dialogMessage"></div>
        <div>
            <input type="button" id="btnOK" value="ОК" onclick="dialogSCalc.Save();" />
            <input type="button" id="btnApply" value="Применить" onclick="dialogSCalc.Apply();" />
            <input type="button" id="btnCancel" value="Отмена" onclick="dialogSCalc.Cancel();" />
        </div>
    </form>
</body>
</html>
