<%@ Page Language="C#" Inherits="Module_Dictionary_EditSAdr" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Адреса</title>
    <style type="text/css">
        body { font-family: Arial, sans-serif; font-size: 9pt; margin: 6px; }
        td { padding: 2px; } #dialogMessage { color: #a00; }
    </style>
    <script type="text/javascript" src="scripts/Dictionary.js"></script>
</head>
<body>
    <form id="DictEdit" runat="server" onsubmit="return false;">
        <table style="width: 640px;">
            <tr><td style="width: 170px;">Страна</td><td><rev:DictionaryControl ID="dictOKSM" runat="server" Code="DICTIONARY_SOKSM" DataSourceFieldLinks="LINK_OKSM" /></td></tr>
            <tr><td style="width: 170px;">Регион</td><td><rev:DictionaryControl ID="dictRegion" runat="server" Code="DICTIONARY_SKLADR" DataSourceFieldLinks="S_REGION" ClientOnBeforeClick="return oAdr.Before(&#39;dictRegion&#39;);" /></td></tr>
            <tr><td style="width: 170px;">Район</td><td><rev:DictionaryControl ID="dictRayon" runat="server" Code="DICTIONARY_SKLADR" DataSourceFieldLinks="S_RAYON" ClientOnBeforeClick="return oAdr.Before(&#39;dictRayon&#39;);" /></td></tr>
            <tr><td style="width: 170px;">Город</td><td><rev:DictionaryControl ID="dictCity" runat="server" Code="DICTIONARY_SKLADR" DataSourceFieldLinks="S_CITY" ClientOnBeforeClick="return oAdr.Before(&#39;dictCity&#39;);" /></td></tr>
            <tr><td style="width: 170px;">Населенный пункт</td><td><rev:DictionaryControl ID="dictNPunkt" runat="server" Code="DICTIONARY_SKLADR" DataSourceFieldLinks="S_NPUNKT" ClientOnBeforeClick="return oAdr.Before(&#39;dictNPunkt&#39;);" /></td></tr>
            <tr><td style="width: 170px;">Улица</td><td><rev:DictionaryControl ID="dictStreet" runat="server" Code="DICTIONARY_SKLADR" DataSourceFieldLinks="S_STREET" ClientOnBeforeClick="return oAdr.Before(&#39;dictStreet&#39;);" /></td></tr>
            <tr><td style="width: 170px;">Индекс</td><td><rev:DictionaryControl ID="dictIndex" runat="server" Code="DICTIONARY_SKLADR" ClientOnBeforeClick="return oAdr.Before(&#39;dictIndex&#39;);" /></td></tr>
            <tr><td style="width: 170px;">Дом</td><td><igtxt:WebTextEdit ID="HOUSE" runat="server" /></td></tr>
            <tr><td style="width: 170px;">Корпус</td><td><igtxt:WebTextEdit ID="CORP" runat="server" /></td></tr>
            <tr><td style="width: 170px;">Квартира</td><td><igtxt:WebTextEdit ID="FLAT" runat="server" /></td></tr>
            <tr><td style="width: 170px;">Дополнительно</td><td><rev:DropDownEditor ID="ADDTEXT" runat="server" /></td></tr>
        </table>
        <div id="dialogMessage"></div>
        <div>
            <input type="button" id="btnOK" value="ОК" onclick="oAdr.Save();" />
            <input type="button" id="btnApply" value="Применить" onclick="oAdr.Apply();" />
            <input type="button" id="btnCancel" value="Отмена" onclick="oAdr.Cancel();" />
        </div>
    </form>
</body>
</html>
