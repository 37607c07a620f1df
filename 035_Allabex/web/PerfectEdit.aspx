<%@ Page Language="C#" Inherits="Plugins_Revisions_PerfectEdit" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Значение показателя</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; }</style>
    <script type="text/javascript">
        // The value of the shown editor goes to the page (SaveValue); the window closes on success.
        function CheckCommit() {
            var editors = ['WNE1', 'WCE1', 'WDE1_input'], val = null;
            for (var i = 0; i < editors.length; i++) {
                var e = document.getElementById(editors[i]);
                if (e) { val = e.value; break; }
            }
            var res = Plugins_Revisions_PerfectEdit.SaveValue(val);
            if (res.value) { alert(res.value); return; }
            window.returnValue = val;
            window.close();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <igtxt:WebNumericEdit ID="WNE1" runat="server" />
        <igtxt:WebCurrencyEdit ID="WCE1" runat="server" />
        <kscore:KSWebDateChooser ID="WDE1" runat="server" />
        <div>
            <asp:Button ID="btnOK" runat="server" Text="OK" />
            <asp:Button ID="btnCancel" runat="server" Text="Отмена" />
        </div>
    </form>
</body>
</html>
