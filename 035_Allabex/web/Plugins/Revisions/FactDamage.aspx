<%@ Page Language="C#" Inherits="Plugins_Revisions_FactDamage" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Нарушение</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; }</style>
    <script type="text/javascript">
        // SaveData writes the violation into the audit being edited (the audit's own saving stores
        // it); an empty answer is success. The violations tab is read again after it. The window's
        // "rn" names its own violation among those open in other windows.
        function links(id) { return (document.getElementById(id).getAttribute('links') || '').replace('L:', ''); }
        function Save(apply) {
            var rn = /[?&]rn=([^&]*)/.exec(location.search);
            var r = Plugins_Revisions_FactDamage.SaveData(links('dictProg'), links('dictNar'), document.getElementById('cbSumma').value.replace(/\s/g, ''),
                document.getElementById('ebContent').value, document.getElementById('dbNar_input').value, document.getElementById('dbDetect_input').value,
                links('dictPersonP'), links('dictPersonC'), document.getElementById('chbRepayment').checked, document.getElementById('nbOrd').value,
                rn ? decodeURIComponent(rn[1]) : null);
            document.getElementById('message').innerHTML = r.error ? r.error.Message : (r.value || 'Сохранено');
            if (!r.error && !r.value && window.opener && !window.opener.closed) window.opener.location.reload();
            if (!apply && !r.error && !r.value) window.close();
        }
        function Cancel() { window.close(); }
    </script>
</head>
<body>
    <form id="FactDamages" runat="server" onsubmit="return false;">
        <asp:HiddenField ID="dbNarCheck" runat="server" />
        <table>
            <tr><td>Вопрос программы</td><td><rev:DictionaryControl ID="dictProg" runat="server" /></td></tr>
            <tr><td>Вид нарушения</td><td><rev:DictionaryControl ID="dictNar" runat="server" /></td></tr>
            <tr><td>Сумма</td><td><igtxt:WebCurrencyEdit ID="cbSumma" runat="server" /></td></tr>
            <tr><td>Содержание</td><td><asp:TextBox ID="ebContent" runat="server" TextMode="MultiLine" Rows="3" Columns="60" /></td></tr>
            <tr><td>Дата нарушения</td><td><kscore:KSWebDateChooser ID="dbNar" runat="server" /></td></tr>
            <tr><td>Дата выявления</td><td><kscore:KSWebDateChooser ID="dbDetect" runat="server" /></td></tr>
            <tr><td>Ответственный проверяемой</td><td><rev:DictionaryControl ID="dictPersonP" runat="server" /></td></tr>
            <tr><td>Ответственный проверяющей</td><td><rev:DictionaryControl ID="dictPersonC" runat="server" /></td></tr>
            <tr><td>Порядок</td><td><igtxt:WebNumericEdit ID="nbOrd" runat="server" /></td></tr>
            <tr><td></td><td><asp:CheckBox ID="chbRepayment" runat="server" Text="Подлежит возмещению" /></td></tr>
        </table>
        <asp:Button ID="BtnSave" runat="server" Text="Сохранить" />
        <asp:Button ID="BtnApply" runat="server" Text="Применить" />
        <asp:Button ID="BtnClose" runat="server" Text="Закрыть" />
        <span id="message"></span>
    </form>
</body>
</html>
