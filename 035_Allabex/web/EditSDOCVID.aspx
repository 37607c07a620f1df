<%@ Page Language="C#" Inherits="Module_Dictionary_EditSDOCVID" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebTab" TagPrefix="igtab" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Вид документа</title>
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
                <igtab:Tab Text="Вид документа">
                    <ContentTemplate>
                        <table style="width: 640px;">
                            <tr><td style="width: 170px;">Код</td><td><igtxt:WebTextEdit ID="CODE" runat="server" /></td></tr>
                            <tr><td>Наименование*</td><td><igtxt:WebTextEdit ID="NAME" runat="server" Width="100%" /></td></tr>
                            <tr><td>Тип</td><td><rev:DocTypesControl ID="TYPE" runat="server" /></td></tr>
                            <tr><td>ОКУД</td><td><igtxt:WebTextEdit ID="OKUD" runat="server" /></td></tr>
                            <tr><td>Маска номера</td><td><igtxt:WebTextEdit ID="NUMMASK" runat="server" /></td></tr>
                            <tr><td></td><td><asp:CheckBox ID="NUMDOCVID" runat="server" Text="Нумерация по виду документа" /></td></tr>
                            <tr><td>Автоподпись</td><td>
                                <asp:CheckBox ID="chkMask" runat="server" Text="Формула" onclick="dialog.chkMask_Click(this);" />
                                <div id="dropdownouter" runat="server"><asp:DropDownList ID="AUTOSIGN" runat="server" /></div>
                                <div id="AutoSignBoxD" runat="server"><igtxt:WebTextEdit ID="AUTOSIGNFORMULA" runat="server" Width="100%" /></div>
                            </td></tr>
                            <tr><td>Файлы</td><td><rev:FilesDropDownButtonControl ID="FILES" runat="server" ClientOnAfterClick="dialog.Files_AfterClick(link);" /></td></tr>
                        </table>
                    </ContentTemplate>
                </igtab:Tab>
                <igtab:Tab Text="Корреспондент" Key="tabAutoCorr">
                    <ContentTemplate>
                        <rev:AutoCorrControl ID="AUTOCORR" runat="server" />
                    </ContentTemplate>
                </igtab:Tab>
            </Tabs>
        </igtab:UltraWebTab>
        <div>Свойства <input type="button" id="btnAddProp" value="Выбрать свойства" onclick="dialog.PickProps();" />
            <input type="button" id="btnUp" value="Выше" onclick="dialog.MoveProp(1);" />
            <input type="button" id="btnDown" value="Ниже" onclick="dialog.MoveProp(2);" /></div>
        <igtbl:UltraWebGrid ID="uwgDocProp" runat="server" OnInitializeRow="uwgDocProp_InitializeRow">
            <Bands>
                <igtbl:UltraGridBand>
                    <Columns>
                        <igtbl:TemplatedColumn Key="VAL" HeaderText="Значение по умолчанию">
                            <CellTemplate><asp:TextBox ID="txtVal" runat="server" /></CellTemplate>
                        </igtbl:TemplatedColumn>
                    </Columns>
                </igtbl:UltraGridBand>
            </Bands>
        </igtbl:UltraWebGrid>
        <div id="dialogMessage"></div>
        <div>
            <input type="button" id="btnOK" value="ОК" onclick="dialog.Save();" />
            <input type="button" id="btnApply" value="Применить" onclick="dialog.Apply();" />
            <input type="button" id="btnCancel" value="Отмена" onclick="dialog.Cancel();" />
        </div>
    </form>
</body>
</html>
