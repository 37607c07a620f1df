<%@ Page Language="C#" Inherits="Module_Dictionary_EditSTask" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.Misc" TagPrefix="igmisc" %>
<%@ Register Assembly="QUAVANIA.Views" Namespace="QUAVANIA.Views.Gantt.Web.UI" TagPrefix="qv" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Шаблон задачи</title>
    <style type="text/css">
        body { font-family: Arial, sans-serif; font-size: 9pt; margin: 6px; }
        td { padding: 2px; } #dialogMessage { color: #a00; }
    </style>
    <script type="text/javascript" src="scripts/Dictionary.js"></script>
</head>
<body>
    <form id="DictEdit" runat="server" onsubmit="return false;">
        <table style="width: 958px;">
            <tr><td style="width: 170px;">Код</td><td><igtxt:WebTextEdit ID="CODE" runat="server" /></td>
                <td style="width: 170px;">Наименование*</td><td><igtxt:WebTextEdit ID="NAME" runat="server" Width="100%" /></td></tr>
            <tr><td>Период действия</td><td><rev:WebDatePeriod ID="DH" runat="server" /></td>
                <td>Длительность</td><td><igtxt:WebNumericEdit ID="DURATION" runat="server" />
                    <asp:DropDownList ID="NDAYS" runat="server"><asp:ListItem Value="0" Text="календарных дней" /><asp:ListItem Value="1" Text="рабочих дней" /></asp:DropDownList></td></tr>
            <tr><td>Виды работ</td><td><rev:DictionaryControl ID="dictWork" runat="server" Code="DICTIONARY_SWORK" /></td>
                <td>Исполнитель</td><td><rev:DictionaryControl ID="dictPerson" runat="server" Code="DICTIONARY_SPERSON" /></td></tr>
            <tr><td>Формула исполнителя</td><td colspan="3"><igtxt:WebTextEdit ID="PERSONFORMULA" runat="server" Width="100%" /></td></tr>
            <tr><td>Формула начала</td><td><igtxt:WebTextEdit ID="BEGINFORMULA" runat="server" Width="100%" /></td>
                <td>Предупреждать о начале, дней</td><td><igtxt:WebNumericEdit ID="BEGINWARN" runat="server" /></td></tr>
            <tr><td>Формула окончания</td><td><igtxt:WebTextEdit ID="ENDFORMULA" runat="server" Width="100%" /></td>
                <td>Предупреждать об окончании, дней</td><td><igtxt:WebNumericEdit ID="ENDWARN" runat="server" /></td></tr>
            <tr><td>Предшествующие задачи</td><td><rev:DictionaryControl ID="dictPrev" runat="server" Code="DICTIONARY_STASK" /></td>
                <td>Следующие задачи</td><td><rev:DictionaryControl ID="dictNext" runat="server" Code="DICTIONARY_STASK" /></td></tr>
        </table>
        <div>Документы задачи
            <input type="button" id="btnAddDoc" value="Добавить" onclick="editSTask.EditActivity(0);" />
            <input type="button" id="btnEditDoc" value="Изменить" onclick="if (editSTask.activity) editSTask.EditActivity(editSTask.activity); else editSTask.Message('Выберите документ');" />
            <input type="button" id="btnDeleteDoc" value="Удалить" onclick="editSTask.DeleteActivity();" /></div>
        <igmisc:WebAsyncRefreshPanel ID="gridRefreshPanel" runat="server" />
        <igtbl:UltraWebGrid ID="uwgData" runat="server" />
        <igmisc:WebAsyncRefreshPanel ID="chartRefreshPanel" runat="server" />
        <qv:GanttChart ID="ganttChart" runat="server" />
        <asp:HiddenField ID="hfWidth" runat="server" Value="958" />
        <div id="dialogMessage"></div>
        <div>
            <input type="button" id="btnOK" value="ОК" onclick="editSTask.Save();" />
            <input type="button" id="btnApply" value="Применить" onclick="editSTask.Apply();" />
            <input type="button" id="btnCancel" value="Отмена" onclick="editSTask.Cancel();" />
        </div>
    </form>
</body>
</html>
