<%@ Page Language="C#" Inherits="AdminComplex" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebGrid" TagPrefix="igtbl" %>
<%@ Register Assembly="Infragistics" Namespace="Infragistics.WebUI.UltraWebTab" TagPrefix="igtab" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Пользователи и права доступа</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 9pt; }</style>
</head>
<body>
    <form id="RevizEdit" runat="server" onsubmit="return false;">
        <igtab:UltraWebTab ID="uwtAccessList" runat="server">
            <Tabs>
                <igtab:Tab Text="Пользователи">
                    <ContentTemplate>
                        <igtbl:UltraWebGrid ID="uwgUsers" runat="server" Width="100%" />
                    </ContentTemplate>
                </igtab:Tab>
                <igtab:Tab Text="Группы">
                    <ContentTemplate>
                        <igtbl:UltraWebGrid ID="uwgGroups" runat="server" Width="100%" />
                    </ContentTemplate>
                </igtab:Tab>
            </Tabs>
        </igtab:UltraWebTab>
        <asp:Button ID="BtnSave" runat="server" Text="Сохранить" OnClientClick="return false;" />
        <asp:Button ID="BtnColse" runat="server" Text="Закрыть" OnClientClick="window.close(); return false;" />
    </form>
</body>
</html>
