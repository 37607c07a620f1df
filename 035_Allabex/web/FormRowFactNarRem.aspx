<%@ Page Language="C#" Inherits="FormRowFactNarRem" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Устранение нарушения</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; }</style>
    <script type="text/javascript">
        // SaveData(true, [kind of violation now, its sum now, note]) records the removal in the audit
        // being edited; SaveData(false) drops it.
        function links(id) { return (document.getElementById(id).getAttribute('links') || '').replace('L:', ''); }
        function Save(apply) {
            var r = FormRowFactNarRem.SaveData(true, [links('DictNarNew'), document.getElementById('cbSummaNew').value.replace(/\s/g, ''), document.getElementById('ebNote').value]);
            document.getElementById('message').innerHTML = r.error ? r.error.Message : (r.value || 'Сохранено');
            if (!r.error && !r.value && window.opener && !window.opener.closed) window.opener.location.reload();
            if (!apply && !r.error && !r.value) window.close();
        }
        function CancelCommit() { window.close(); }
    </script>
</head>
<body>
    <form id="formFactNarRem" runat="server" onsubmit="return false;">
        <table>
            <tr><td>Вид нарушения (было)</td><td><rev:DictionaryControl ID="DictNar" runat="server" /></td></tr>
            <tr><td>Сумма (было)</td><td><igtxt:WebCurrencyEdit ID="cbSumma" runat="server" /></td></tr>
            <tr><td>Вид нарушения</td><td><rev:DictionaryControl ID="DictNarNew" runat="server" /></td></tr>
            <tr><td>Сумма</td><td><igtxt:WebCurrencyEdit ID="cbSummaNew" runat="server" /></td></tr>
            <tr><td>Примечание</td><td><asp:TextBox ID="ebNote" runat="server" TextMode="MultiLine" Rows="3" Columns="50" /></td></tr>
        </table>
        <asp:Button ID="BtnSave" runat="server" Text="Сохранить" />
        <asp:Button ID="BtnApply" runat="server" Text="Применить" />
        <asp:Button ID="BtnCancel" runat="server" Text="Отмена" />
        <span id="message"></span>
    </form>
</body>
</html>
