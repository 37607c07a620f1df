<%@ Page Language="C#" Inherits="Module_Dictionary_EditSorg" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebTab" TagPrefix="igtab" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.Misc" TagPrefix="igmisc" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Организация</title>
    <style type="text/css">
        body { font-family: Arial, sans-serif; font-size: 9pt; margin: 6px; }
        td { padding: 2px; } #dialogMessage { color: #a00; }
    </style>
    <script type="text/javascript" src="scripts/Dictionary.js"></script>
</head>
<body>
    <form id="DictEdit" runat="server" onsubmit="return false;">
        <igtab:UltraWebTab ID="uwtSOrg" runat="server">
            <Tabs>
                <igtab:Tab Text="Организация">
                    <ContentTemplate>
                        <table style="width: 700px;">
                            <tr><td style="width: 170px;">Код</td><td><igtxt:WebTextEdit ID="CODE" runat="server" /></td></tr>
                            <tr><td>Наименование*</td><td><igtxt:WebTextEdit ID="NAME" runat="server" Width="100%" /></td></tr>
                            <tr><td>Краткое наименование</td><td><igtxt:WebTextEdit ID="SNAME" runat="server" Width="100%" /></td></tr>
                            <tr><td>Аббревиатура</td><td><igtxt:WebTextEdit ID="ABBR" runat="server" /></td></tr>
                            <tr><td>ИНН / КПП</td><td><igtxt:WebTextEdit ID="INN" runat="server" /> <igtxt:WebTextEdit ID="KPP" runat="server" /></td></tr>
                            <tr><td>ОГРН / ОКПО</td><td><igtxt:WebTextEdit ID="OGRN" runat="server" /> <igtxt:WebTextEdit ID="OKPO" runat="server" /></td></tr>
                            <tr><td>ОКФС</td><td><rev:DictionaryControl ID="DictionaryControl_SOKFS" runat="server" Code="DICTIONARY_SOKFS" DataSourceFieldLinks="S_OKFS" /></td></tr>
                            <tr><td>ОКВЭД</td><td><rev:DictionaryControl ID="DictionaryControl_SOKVED" runat="server" Code="DICTIONARY_SOKVED" DataSourceFieldLinks="S_OKVED" /></td></tr>
                            <tr><td>ОКОПФ</td><td><rev:DictionaryControl ID="DictionaryControl_SOKOPF" runat="server" Code="DICTIONARY_SOKOPF" DataSourceFieldLinks="S_OKOPF" /></td></tr>
                            <tr><td>КБК</td><td><rev:DictionaryControl ID="DictionaryControl_SKBK" runat="server" Code="DICTIONARY_SKBK" DataSourceFieldLinks="S_KBK" /></td></tr>
                            <tr><td>Регион</td><td><rev:DictionaryControl ID="DictionaryControl_SREGION" runat="server" Code="DICTIONARY_SREGION" DataSourceFieldLinks="S_REGION" ClientOnAfterClick="oOrg.dictRegion_AfterClick();" /></td></tr>
                            <tr><td>Финансовый орган</td><td><rev:DictionaryControl ID="DictionaryControl_FINORG" runat="server" Code="DICTIONARY_SORG" DataSourceFieldLinks="S_FINORG" /></td></tr>
                            <tr><td>Типы</td><td><rev:DictionaryControl ID="DictionaryControl_TYPEORG" runat="server" Code="DICTIONARY_STYPEORG" /></td></tr>
                            <tr><td>Правопредшественники</td><td><rev:DictionaryControl ID="DictionaryControl_ORGPRED" runat="server" Code="DICTIONARY_SORG" /></td></tr>
                            <tr><td>Отделы</td><td><rev:DictionaryControl ID="DictionaryControl_SOTDEL" runat="server" Code="DICTIONARY_SOTDEL" /></td></tr>
                            <tr><td>Должности</td><td><rev:DictionaryControl ID="dictDolg" runat="server" Code="DICTIONARY_SDOLG" /></td></tr>
                        </table>
                    </ContentTemplate>
                </igtab:Tab>
                <igtab:Tab Text="История и контакты">
                    <ContentTemplate>
                        <igtbl:UltraWebGrid ID="uwgHist" runat="server" />
                        <table style="width: 700px;">
                            <tr><td style="width: 170px;">Юридический адрес</td><td><rev:DictionaryControl ID="DictionaryControl_SAdressU" runat="server" Code="DICTIONARY_SADR" /></td></tr>
                            <tr><td>Фактический адрес</td><td><rev:DictionaryControl ID="DictionaryControl_SAdressF" runat="server" Code="DICTIONARY_SADR" /></td></tr>
                            <tr><td>Телефон</td><td><igtxt:WebTextEdit ID="PHONE" runat="server" /></td></tr>
                            <tr><td>Факс</td><td><igtxt:WebTextEdit ID="FAX" runat="server" /></td></tr>
                            <tr><td>Электронная почта</td><td><igtxt:WebTextEdit ID="EMAIL" runat="server" /></td></tr>
                            <tr><td>Количество сотрудников</td><td><igtxt:WebNumericEdit ID="CNTPERSON" runat="server" /></td></tr>
                            <tr><td>Сотрудники</td><td><rev:DictionaryControl ID="dictPerson" runat="server" Code="DICTIONARY_SPERSON" ClientOnBeforeClick="return oOrg.dictPerson_OnClick();" /></td></tr>
                        </table>
                    </ContentTemplate>
                </igtab:Tab>
                <igtab:Tab Text="Территории">
                    <ContentTemplate>
                        <div>Отдел <asp:DropDownList ID="cmbOtdel" runat="server" onchange="oOrg.cmbOtdel_Change(this);" /></div>
                        <igmisc:WebAsyncRefreshPanel ID="uwgRegionRefreshPanel" runat="server" />
                        <igtbl:UltraWebGrid ID="uwgRegion" runat="server" />
                        <igtbl:UltraWebGrid ID="uwgRNorm" runat="server" />
                    </ContentTemplate>
                </igtab:Tab>
            </Tabs>
        </igtab:UltraWebTab>
        <kscore:KSWebDateChooser ID="wdcDH" runat="server" Style="display: none;" />
        <div id="dialogMessage"></div>
        <div>
            <input type="button" id="btnOK" value="ОК" onclick="oOrg.Save();" />
            <input type="button" id="btnApply" value="Применить" onclick="oOrg.Apply();" />
            <input type="button" id="btnCancel" value="Отмена" onclick="oOrg.Cancel();" />
        </div>
    </form>
</body>
</html>
