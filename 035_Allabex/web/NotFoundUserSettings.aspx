<%@ Page Language="C#" Inherits="NotFoundUserSettings" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Пользовательские данные</title>
    <style type="text/css">body { font-family: Arial, sans-serif; font-size: 10pt; } #message { color: #a00; }</style>
</head>
<body>
    <form id="form1" runat="server" onsubmit="return false;">
        <input type="hidden" id="txtShow" runat="server" />
        <div id="message"></div>
    </form>
    <script type="text/javascript">
        // The page's message (txtShow) is shown as it is, when the page has one.
        document.getElementById('message').innerHTML = document.getElementById('txtShow').value;
    </script>
</body>
</html>
