<%@ Page Language="C#" Inherits="FormUpdTestedDocuments" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.Misc" TagPrefix="igmisc" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Проверенный документ</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; }</style>
    <script type="text/javascript">
        // The number and the date go to the document with a postback of the form; then OK keeps the
        // document in the audit (OnUnload(true)), Apply adds it (OnApply), Cancel drops the changes;
        // a failure of any of them is shown before the form closes. They act on the document of
        // this form's page id and doclink.
        var pageId = '<%= HttpUtility.JavaScriptStringEncode(Request.QueryString["PageID"]) %>';
        var docLink = '<%= HttpUtility.JavaScriptStringEncode(Request.QueryString["doclink"]) %>';
        function PostFields() {
            var x = new XMLHttpRequest();
            x.open('POST', location.href, false);
            x.send(new FormData(document.forms[0]));
        }
        function CloseForm() {
            if (window.opener && !window.opener.closed) window.opener.document.forms[0].submit();
            window.close();
        }
        function Failed(r) { if (r.error) alert(r.error.Message); }
        function BtnSave_Click() { PostFields(); Failed(FormUpdTestedDocuments.OnUnload(true, pageId, docLink)); CloseForm(); return false; }
        function BtnApply_Click() { PostFields(); Failed(FormUpdTestedDocuments.OnApply(pageId, docLink)); CloseForm(); return false; }
        function BtnCancel_Click() { Failed(FormUpdTestedDocuments.OnUnload(false, pageId, docLink)); CloseForm(); return false; }
    </script>
</head>
<body>
    <form id="FormUpdTestedDoc" runat="server">
        <table id="Table1" runat="server">
            <tr><td>Документ</td><td><rev:DictionaryControl ID="dictRDoc" runat="server" /></td></tr>
            <tr><td>Номер</td><td><igmisc:WebAsyncRefreshPanel ID="WebAsyncRefreshPanel3" runat="server"><igtxt:WebTextEdit ID="ebNumber" runat="server" /></igmisc:WebAsyncRefreshPanel></td></tr>
            <tr><td>Дата</td><td><igmisc:WebAsyncRefreshPanel ID="WebAsyncRefreshPanel4" runat="server"><kscore:KSWebDateChooser ID="dbDT" runat="server" /></igmisc:WebAsyncRefreshPanel></td></tr>
        </table>
        <rev:FilesDropDownButtonControl ID="BtnFiles" runat="server" Visible="false" />
        <asp:Button ID="BtnSave" runat="server" Text="ОК" OnClientClick="return BtnSave_Click();" />
        <asp:Button ID="BtnApply" runat="server" Text="Применить" OnClientClick="return BtnApply_Click();" />
        <asp:Button ID="BtnCancel" runat="server" Text="Отмена" OnClientClick="return BtnCancel_Click();" />
    </form>
</body>
</html>
