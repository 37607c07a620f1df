<%@ Page Language="C#" Inherits="KursList" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.Misc" TagPrefix="igmisc" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.WebDataInput" TagPrefix="igtxt" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Курсы валют</title>
    <style type="text/css">
        body { font-family: Arial, sans-serif; font-size: 9pt; margin: 4px; }
        tr.selected td { background: #cde; } #kursMessage { color: #a00; }
    </style>
    <script type="text/javascript" src="scripts/KursList.js"></script>
</head>
<body>
    <form id="FormListKurs" runat="server" onsubmit="return false;">
        <kscore:KSWebToolbar ID="toolBar" runat="server" />
        <div>Курсы на дату <kscore:KSWebDateChooser ID="svalDate" runat="server" />
            <input type="button" id="btnDate" value="Показать" onclick="kursList.SetDate();" /></div>
        <igmisc:WebAsyncRefreshPanel ID="WebAsyncRefreshPanel5" runat="server">
            <igtbl:UltraWebGrid ID="uwgKurs" runat="server" />
        </igmisc:WebAsyncRefreshPanel>
        <igtxt:WebCurrencyEdit ID="currencyBox" runat="server" />
        <div>Курс выбранной валюты <input type="text" id="kursValue" />
            <input type="button" id="btnSaveKurs" value="Записать курс" onclick="kursList.Save();" />
            <input type="button" id="btnPick" value="Выбрать" onclick="kursList.Pick();" />
            <span id="kursMessage"></span></div>
    </form>
</body>
</html>
