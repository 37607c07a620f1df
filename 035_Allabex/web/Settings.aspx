<%@ Page Language="C#" Async="true" Inherits="Allabex.Core.WebForms.Settings" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebNavigator" TagPrefix="ignav" %>
<%@ Register Assembly="Allabex.Core.WebResources" Namespace="Allabex.Core.WebControls" TagPrefix="kscore" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Свойства объектов</title>
    <style type="text/css">
        body { font-family: Arial, sans-serif; font-size: 9pt; }
        #objects { float: left; width: 260px; } #properties { margin-left: 270px; }
        ul { list-style: none; padding-left: 14px; } .category td { font-weight: bold; background: #eef2f8; }
    </style>
</head>
<body>
    <form id="form1" runat="server" onsubmit="return false;">
        <div>Пользователь: <asp:DropDownList ID="cmbUserList" runat="server" /></div>
        <div id="objects"><ignav:UltraWebTree ID="trObjectTree" runat="server" /></div>
        <div id="properties">
            <h4 id="propertiesTitle"></h4>
            <div id="propertyGrid"><kscore:PropertyGrid ID="pg1" runat="server" /></div>
            <asp:Button ID="OkButton" runat="server" Text="Сохранить" />
            <span id="saveResult"></span>
        </div>
    </form>
</body>
</html>
