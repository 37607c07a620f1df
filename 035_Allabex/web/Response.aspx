<%@ Page Language="C#" Inherits="Plugins_Revisions_Response" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.Misc" TagPrefix="igmisc" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Ответы</title>
</head>
<body>
    <form id="Responce" runat="server">
        <igmisc:WebAsyncRefreshPanel ID="WARP_gridResp" runat="server">
            <rev:TaskGridControl ID="gridResp" runat="server" />
        </igmisc:WebAsyncRefreshPanel>
    </form>
</body>
</html>
