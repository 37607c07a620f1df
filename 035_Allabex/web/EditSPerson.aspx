<%@ Page Language="C#" Inherits="Module_Dictionary_EditSPerson" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebTab" TagPrefix="igtab" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebToolbar" TagPrefix="igtbar" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Сотрудники</title>
    <style type="text/css">
        body { font-family: Arial, sans-serif; font-size: 9pt; margin: 6px; }
        td { padding: 2px; } #dialogMessage { color: #a00; }
    </style>
    <script type="text/javascript" src="scripts/Dictionary.js"></script>
</head>
<body>
    <form id="DictEdit" runat="server" onsubmit="return false;">
        <igtab:UltraWebTab ID="uwtSPerson" runat="server">
            <Tabs>
                <igtab:Tab Text="Сотрудник">
                    <ContentTemplate>
                        <table style="width: 640px;">
                            <tr><td style="width: 170px;">Табельный номер</td><td><igtxt:WebNumericEdit ID="CODE" runat="server" /></td></tr>
                            <tr><td>Фамилия*</td><td><igtxt:WebTextEdit ID="LASTNAME" runat="server" /></td></tr>
                            <tr><td>Имя</td><td><igtxt:WebTextEdit ID="FIRSTNAME" runat="server" /></td></tr>
                            <tr><td>Отчество</td><td><igtxt:WebTextEdit ID="PATRONYMIC" runat="server" /></td></tr>
                            <tr><td>Дата рождения</td><td><kscore:KSWebDateChooser ID="BIRTHDAY" runat="server" /></td></tr>
                            <tr><td>Пол</td><td><asp:DropDownList ID="SEX" runat="server"><asp:ListItem Value="0" Text="Мужской" /><asp:ListItem Value="1" Text="Женский" /></asp:DropDownList></td></tr>
                            <tr><td>ИНН</td><td><igtxt:WebTextEdit ID="INN" runat="server" /></td></tr>
                            <tr><td>Паспорт</td><td><igtxt:WebTextEdit ID="PASSPORT" runat="server" /></td></tr>
                            <tr><td>Страховой номер</td><td><igtxt:WebTextEdit ID="INSURNUMBER" runat="server" /></td></tr>
                            <tr><td>Телефон</td><td><igtxt:WebTextEdit ID="PHONE" runat="server" /></td></tr>
                            <tr><td><asp:Label ID="lblUser" runat="server" Text="Пользователь" /></td><td><asp:DropDownList ID="USERID" runat="server" /></td></tr>
                            <tr><td>Организация</td><td><rev:DictionaryControl ID="dictOrg" runat="server" Code="DICTIONARY_SORG" /></td></tr>
                            <tr><td>Отдел</td><td><rev:DictionaryControl ID="DictionaryControl_SOTDEL" runat="server" Code="DICTIONARY_SOTDEL" /></td></tr>
                            <tr><td>Должность</td><td><rev:DictionaryControl ID="DictionaryControl_SDOLG" runat="server" Code="DICTIONARY_SDOLG" /></td></tr>
                            <tr><td>Классный чин</td><td><rev:DictionaryControl ID="DictionaryControl_SRANG" runat="server" Code="DICTIONARY_SRANG" /></td></tr>
                            <tr><td>Виды работ</td><td><rev:DictionaryControl ID="DictionaryControl_SWORK" runat="server" Code="DICTIONARY_SWORK" /></td></tr>
                            <tr><td>Адрес</td><td><rev:DictionaryControl ID="DictionaryControl_SADR" runat="server" Code="DICTIONARY_SADR" /></td></tr>
                        </table>
                    </ContentTemplate>
                </igtab:Tab>
                <igtab:Tab Text="История">
                    <ContentTemplate>
                        <igtbl:UltraWebGrid ID="uwgHist" runat="server" />
                    </ContentTemplate>
                </igtab:Tab>
                <igtab:Tab Text="Отсутствия">
                    <ContentTemplate>
                        <igtbar:UltraWebToolbar ID="toolbarOut" runat="server">
                            <Items>
                                <igtbar:TBarButton Key="New" Text="Добавить" />
                                <igtbar:TBarButton Key="Delete" Text="Удалить" />
                            </Items>
                        </igtbar:UltraWebToolbar>
                        <igtbl:UltraWebGrid ID="uwgOut" runat="server" />
                    </ContentTemplate>
                </igtab:Tab>
            </Tabs>
        </igtab:UltraWebTab>
        <kscore:KSWebDateChooser ID="wdcDH" runat="server" />
        <rev:DropDownEditor ID="reasonEditor" runat="server" />
        <div id="dialogMessage"></div>
        <div>
            <input type="button" id="btnOK" value="ОК" onclick="dp.Save();" />
            <input type="button" id="btnApply" value="Применить" onclick="dp.Apply();" />
            <input type="button" id="btnCancel" value="Отмена" onclick="dp.Cancel();" />
        </div>
    </form>
</body>
</html>
