<%@ Page Language="C#" Inherits="Module_FormParams" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebTab" TagPrefix="igtab" %>
<%@ Register Assembly="Allabex.Revizor.Web.UI" Namespace="Allabex.Revizor.Web.UI.Controls" TagPrefix="rev" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Параметры</title>
    <style type="text/css">
        body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; }
        #paramsMessage { color: #a00; }
    </style>
    <script type="text/javascript" src="../../scripts/formparams.js"></script>
    <script type="text/javascript">
        // The report's parameter form (FormReport): OK writes the parameters, then the report is
        // made by ReportFactoryWeb.axd and its file downloaded.
        function SetParameters(next) { if (ParamsUpdate()) next(); }
        function CreateReport() {
            var x = new XMLHttpRequest();
            x.open('POST', '../../ReportFactoryWeb.axd?pageid=' + encodeURIComponent(ParamsPageId()), false);
            x.setRequestHeader('ReportFactoryWeb', '1');
            x.send('');
            var r = JSON.parse(x.responseText);
            if (r.error) ParamsMessage(r.error); else window.location.href = r.value;
        }
    </script>
</head>
<body>
    <form id="formreport" runat="server" onsubmit="return false;">
        <div>
            <asp:Label ID="lbVarParams" runat="server" Text="Вариант параметров:" />
            <asp:PlaceHolder ID="holderDictVarParams" runat="server">
                <rev:DictionaryControl ID="DictionaryControl_SVARPARAM" runat="server" Code="DICTIONARY_SVARPARAM" />
            </asp:PlaceHolder>
            <asp:ImageButton ID="btnClear" runat="server" OnClientClick="BtnClear_OnClick(); return false;" ToolTip="Очистить" />
        </div>
        <igtab:UltraWebTab ID="MainTab" runat="server" />
        <asp:PlaceHolder ID="MainHolder" runat="server" />
        <div id="paramsMessage"></div>
        <div>
            <asp:Button ID="btnOK" runat="server" Text="ОК" />
            <asp:Button ID="btnApply" runat="server" Text="Применить" OnClientClick="BtnApply_OnClick(); return false;" />
            <asp:Button ID="btnCancel" runat="server" Text="Отмена" OnClientClick="BtnCancel_OnClick(); return false;" />
        </div>
        <asp:HiddenField ID="hfFormID" runat="server" />
        <asp:HiddenField ID="hfParamNames" runat="server" />
        <asp:HiddenField ID="hfParamTypes" runat="server" />
        <asp:HiddenField ID="hfParamClientIDs" runat="server" />
        <asp:HiddenField ID="hfTag" runat="server" />
    </form>
</body>
</html>
