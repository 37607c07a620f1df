<%@ Page Language="C#" Inherits="Plugins_TestTabs" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebTab" TagPrefix="igtab" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Тест вкладок</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Тест вкладок</h3>
        <igtab:UltraWebTab ID="UltraWebTab1" runat="server">
            <Tabs>
                <igtab:Tab Text="Первая"><ContentTemplate>Содержимое первой вкладки</ContentTemplate></igtab:Tab>
                <igtab:Tab Text="Вторая"><ContentTemplate>Содержимое второй вкладки</ContentTemplate></igtab:Tab>
            </Tabs>
        </igtab:UltraWebTab>
    </form>
</body>
</html>
