<%@ Page Language="C#" Inherits="FormUpdInfo" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Информация</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; } td { vertical-align: middle; }</style>
    <script type="text/javascript">
        // OnUnload(true, [date, sum, content, sum in currency, currency]) saves the record, OnApply applies date, sum and content, OnUnload(false) drops the changes.
        var pageId = '<%= HttpUtility.JavaScriptStringEncode(Request.QueryString["PageID"]) %>';
        function sum(el) { return el ? el.value.replace(/[\s\u00a0]/g, '').replace('.', ',') : ''; }
        function values() {
            window.dt = document.getElementById('dbDT_input').value;
            window.summa = sum(document.getElementById('cbSumma'));
            window.content = document.getElementById('ebContent').value;
            window.summaVal = sum(document.querySelector('[id$="_cbSumVal"]'));
            var v = document.querySelector('[id$="_dictVal"]');
            window.val = v ? (v.getAttribute('links') || '').replace('L:', '') : '';
        }
        function Save() {
            values();
            var r = FormUpdInfo.OnUnload(true, [dt, summa, content, summaVal || '0', val || '0'], pageId);
            document.getElementById('message').innerHTML = r.error ? r.error.Message : 'Сохранено';
            if (!r.error && window.opener && !window.opener.closed) window.opener.location.reload();
        }
        function Apply() { values(); var r = FormUpdInfo.OnApply([dt, summa, content], pageId); document.getElementById('message').innerHTML = r.error ? r.error.Message : 'Применено'; }
        function Cancel() { FormUpdInfo.OnUnload(false, [], pageId); window.close(); }
    </script>
</head>
<body>
    <form id="formFormUpdInfo" runat="server" onsubmit="return false;">
        <table>
            <tr><td>Вид информации</td><td><rev:DictionaryControl ID="dictSInfo" runat="server" /></td></tr>
            <tr><td>Вид нарушения</td><td><rev:DictionaryControl ID="dictSNar" runat="server" /></td></tr>
            <tr><td>Организация (объект)</td><td><rev:DictionaryControl ID="dictSOrgc" runat="server" /></td></tr>
            <tr><td>Организация, представившая информацию</td><td><rev:DictionaryControl ID="dictSOrgp" runat="server" /></td></tr>
            <tr><td>Организация-получатель</td><td><rev:DictionaryControl ID="dictSOrgr" runat="server" /></td></tr>
            <tr><td>Лицо</td><td><rev:DictionaryControl ID="dictSPerson" runat="server" /></td></tr>
            <tr><td>Дата</td><td><kscore:KSWebDateChooser ID="dbDT" runat="server" /></td></tr>
            <tr><td>Сумма</td><td><igtxt:WebCurrencyEdit ID="cbSumma" runat="server" /></td></tr>
            <tr><td>Сумма в валюте</td><td><rev:SumValControl ID="sumValControl" runat="server" /></td></tr>
            <tr><td>Содержание</td><td><asp:TextBox ID="ebContent" runat="server" TextMode="MultiLine" Rows="3" Columns="60" /></td></tr>
        </table>
        <igtbl:UltraWebGrid ID="uwgDocProp" runat="server" />
        <input type="button" id="BtnSave" value="Сохранить" onclick="Save();" />
        <input type="button" id="BtnApply" value="Применить" onclick="Apply();" />
        <input type="button" id="BtnCancel" value="Закрыть" onclick="Cancel();" />
        <span id="message"></span>
    </form>
</body>
</html>
