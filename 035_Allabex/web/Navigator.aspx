<%@ Page Language="C#" Async="true" Inherits="Allabex.Core.WebForms.Navigator" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebNavigator" TagPrefix="ignav" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebToolbar" TagPrefix="igtbar" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title><asp:Literal ID="pageTitle" runat="server" /></title>
    <base target="CONTENT" />
    <style type="text/css">
        html, body, form { height: 100%; margin: 0; font-family: Arial, sans-serif; font-size: 9pt; }
        #top { height: 58px; border-bottom: 1px solid #9ab; background: #eef2f8; }
        #left { position: absolute; top: 60px; bottom: 0; left: 0; width: 260px; overflow: auto; border-right: 1px solid #9ab; }
        #right { position: absolute; top: 60px; bottom: 0; left: 262px; right: 0; }
        #CONTENT { width: 100%; height: 100%; border: 0; }
        #top ul, #left ul { list-style: none; margin: 0; padding-left: 14px; }
        #top > div ul { display: inline; }
        #top li { display: inline-block; position: relative; margin-right: 12px; }
        #top li ul { display: none; position: absolute; top: 100%; left: 0; background: #fff; border: 1px solid #9ab; padding: 2px; z-index: 10; white-space: nowrap; }
        #top li:hover > ul { display: block; }
        #top li ul li { display: block; }
        img { border: 0; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <div id="top">
            <ignav:UltraWebMenu ID="MainMenu" runat="server" />
            <igtbar:UltraWebToolbar ID="MenuToolbar" runat="server" />
            <div style="float: right; margin: 2px 8px">
                <a href="javascript:ShowAbout();" target="_self">О программе</a> |
                <a id="logout" href="javascript:Logout();" target="_self">Выход</a>
            </div>
        </div>
        <div id="left">
            <igtbar:UltraWebToolbar ID="NavigatorToolbar" runat="server" />
            <ignav:UltraWebTree ID="MainTree" runat="server" />
        </div>
        <div id="right">
            <iframe id="CONTENT" name="CONTENT" src="about:blank"></iframe>
        </div>
        <div id="about" style="display: none"></div>
    </form>
</body>
</html>
