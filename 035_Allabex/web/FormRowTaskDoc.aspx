<%@ Page Language="C#" Inherits="Module_Dictionary_FormRowTaskDoc" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Документ задачи</title>
    <style type="text/css">
        body { font-family: Arial, sans-serif; font-size: 9pt; margin: 6px; }
        td { padding: 2px; } #dialogMessage { color: #a00; }
    </style>
    <script type="text/javascript" src="scripts/Dictionary.js"></script>
    <script type="text/javascript" src="scripts/EditSTask.js"></script>
</head>
<body>
    <form id="DictEdit" runat="server" onsubmit="return false;">
        <table style="width: 700px;">
            <tr><td style="width: 170px;">Вид документа*</td><td><rev:DictionaryControl ID="dictDocVid" runat="server" Code="DICTIONARY_SDOCVID" /></td></tr>
            <tr><td>Направление</td><td><rev:DocTypesControl ID="docType" runat="server" /></td></tr>
            <tr><td>Длительность, дней</td><td><igtxt:WebNumericEdit ID="nbDuration" runat="server" /></td></tr>
            <tr><td></td><td><asp:CheckBox ID="chbInitial" runat="server" Text="Начальный" /> <asp:CheckBox ID="chbOptional" runat="server" Text="Необязательный" />
                <asp:CheckBox ID="chbAutoDo" runat="server" Text="Выполняется автоматически" /> <asp:CheckBox ID="chbAutoNar" runat="server" Text="Нарушения автоматически" /></td></tr>
            <tr><td>Автоподпись</td><td><asp:DropDownList ID="cmbAutoSign" runat="server" /></td></tr>
            <tr><td>Виды работ</td><td><rev:DictionaryControl ID="dictWork" runat="server" Code="DICTIONARY_SWORK" /></td></tr>
            <tr><td>Исполнитель</td><td><rev:DictionaryControl ID="dictPerson" runat="server" Code="DICTIONARY_SPERSON" /></td></tr>
            <tr><td>Предшествующие документы</td><td><rev:DictionaryControl ID="dictPrev" runat="server" Code="DICTIONARY_SDOCVID" /></td></tr>
            <tr><td>Следующие документы</td><td><rev:DictionaryControl ID="dictNext" runat="server" Code="DICTIONARY_SDOCVID" /></td></tr>
        </table>
        <rev:AutoCorrControl ID="autoCorr" runat="server" />
        <div id="dialogMessage"></div>
        <div>
            <input type="button" id="btnOK" value="ОК" onclick="formRowTaskDoc.Save();" />
            <input type="button" id="btnApply" value="Применить" onclick="formRowTaskDoc.Apply();" />
            <input type="button" id="btnCancel" value="Отмена" onclick="formRowTaskDoc.Cancel();" />
        </div>
    </form>
</body>
</html>
