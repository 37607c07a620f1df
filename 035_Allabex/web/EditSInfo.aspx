<%@ Page Language="C#" Inherits="Allabex.Revizor.Web.UI.Dictionaries.Module_Dictionary_EditSInfo" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebTab" TagPrefix="igtab" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Виды информации</title>
    <style type="text/css">
        body { font-family: Arial, sans-serif; font-size: 9pt; margin: 6px; }
        td { padding: 2px; } #dialogMessage { color: #a00; }
    </style>
    <script type="text/javascript" src="scripts/Dictionary.js"></script>
</head>
<body>
    <form id="DictEdit" runat="server" onsubmit="return false;">
        <igtab:UltraWebTab ID="uwt" runat="server">
            <Tabs>
                <igtab:Tab Text="Вид информации">
                    <ContentTemplate>
                        <table style="width: 640px;">
                            <tr><td style="width: 170px;">Код</td><td><igtxt:WebTextEdit ID="CODE" runat="server" /></td></tr>
                            <tr><td>Наименование*</td><td><igtxt:WebTextEdit ID="NAME" runat="server" Width="100%" /></td></tr>
                            <tr><td>Организация</td><td><rev:DictionaryControl ID="DictionaryControl_SORG" runat="server" Code="DICTIONARY_SORG" /></td></tr>
                        </table>
                    </ContentTemplate>
                </igtab:Tab>
            </Tabs>
        </igtab:UltraWebTab>
        <div>Свойства <input type="button" id="btnAddProp" value="Выбрать свойства" onclick="dialog.PickProps();" />
            <input type="button" id="btnUp" value="Выше" onclick="dialog.MoveProp(1);" />
            <input type="button" id="btnDown" value="Ниже" onclick="dialog.MoveProp(2);" /></div>
        <igtbl:UltraWebGrid ID="uwgDocProp" runat="server" />
        <div id="dialogMessage"></div>
        <div>
            <input type="button" id="btnOK" value="ОК" onclick="dialog.Save();" />
            <input type="button" id="btnApply" value="Применить" onclick="dialog.Apply();" />
            <input type="button" id="btnCancel" value="Отмена" onclick="dialog.Cancel();" />
        </div>
    </form>
</body>
</html>
