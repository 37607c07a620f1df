<%@ Page Language="C#" Inherits="Plugins_Revisions_Certificate" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebSchedule" TagPrefix="igsch" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Справка</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; }</style>
    <script type="text/javascript">
        function SaveCertificate() { var r = Plugins_Revisions_Certificate.SaveData(); document.getElementById('message').innerHTML = r.error ? r.error.Message : (r.value || 'Сохранено'); }
    </script>
</head>
<body>
    <form id="form1" runat="server" onsubmit="return false;">
        <table>
            <tr><td>Номер</td><td><asp:TextBox ID="ebNumber" runat="server" /></td>
                <td>Дата</td><td><igsch:WebDateChooser ID="dbDT" runat="server" /></td></tr>
            <tr><td>Организация</td><td colspan="3"><rev:DictionaryControl ID="Dictionarycontrol1" runat="server" /></td></tr>
            <tr><td>Период с</td><td><igsch:WebDateChooser ID="WebDateChooser1" runat="server" /></td>
                <td>по</td><td><igsch:WebDateChooser ID="WebDateChooser2" runat="server" /></td></tr>
            <tr><td>Сотрудник</td><td colspan="3"><rev:DictionaryControl ID="Dictionarycontrol2" runat="server" /></td></tr>
            <tr><td>Проверяемый период с</td><td><igsch:WebDateChooser ID="WebDateChooser5" runat="server" /></td>
                <td>по</td><td><igsch:WebDateChooser ID="WebDateChooser6" runat="server" /></td></tr>
        </table>
        <igtbl:UltraWebGrid ID="UltraWebGrid1" runat="server" />
        <igtbl:UltraWebGrid ID="UltraWebGrid2" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="Сохранить" OnClientClick="SaveCertificate(); return false;" />
        <asp:Button ID="Button2" runat="server" Text="Закрыть" OnClientClick="window.close(); return false;" />
        <span id="message"></span>
    </form>
</body>
</html>
