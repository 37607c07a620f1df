<%@ Page Language="C#" Inherits="ComplexChoice" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Выбор комплекса</title>
    <script type="text/javascript">
        // The button pressed returns its complex name to the login page.
        function ReturnValue() {
            var e = window.event;
            ReturnModalValue((e.target || e.srcElement).value);
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Panel ID="Panel1" runat="server" />
    </form>
</body>
</html>
