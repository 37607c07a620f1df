<%@ Page Language="C#" Async="true" Inherits="Allabex.Core.WebForms.Navigator" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebNavigator" TagPrefix="ignav" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebToolbar" TagPrefix="igtbar" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title><asp:Literal ID="pageTitle" runat="server" /></title>
    <style type="text/css">
        html, body, form { height: 100%; margin: 0; font-family: Arial, sans-serif; font-size: 9pt; }
        #top { height: 70px; overflow: hidden; border-bottom: 1px solid #9ab; background: #eef2f8; }
        #left { position: absolute; top: 72px; bottom: 0; left: 0; width: 260px; overflow: auto; border-right: 1px solid #9ab; }
        #right { position: absolute; top: 72px; bottom: 0; left: 262px; right: 0; }
        #CONTENT { width: 100%; height: 100%; border: 0; }
        #left ul { list-style: none; margin: 0; padding-left: 14px; }
        #MainMenu { padding: 4px 8px; }
        #MainMenu ul { list-style: none; margin: 0; padding: 0; }
        #MainMenu > ul > li { display: inline-block; position: relative; margin-right: 16px; }
        #MainMenu li ul { display: none; position: absolute; top: 100%; left: 0; background: #fff; border: 1px solid #9ab; padding: 4px; z-index: 10; white-space: nowrap; }
        #MainMenu li:hover > ul { display: block; }
        #MenuToolbar, #NavigatorToolbar { padding: 2px 8px; }
        /* drop-down menus of the toolbar buttons (MyPopupMenu) stay hidden until shown */
        #form1 > div:not(#top):not(#left):not(#right):not(#about):not(.aspNetHidden) { display: none; }
        img { border: 0; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <div id="top">
            <div style="float: right; margin: 2px 8px">
                <a href="javascript:ShowAbout();">О программе</a> |
                <a id="logout" href="javascript:Logout();">Выход</a>
            </div>
            <ignav:UltraWebMenu ID="MainMenu" runat="server" />
            <igtbar:UltraWebToolbar ID="MenuToolbar" runat="server" />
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
