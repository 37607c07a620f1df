<%@ Page Language="C#" Inherits="Allabex.Core.WebForms.Login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Вход в систему</title>
    <style type="text/css">
        body { font-family: Arial, sans-serif; font-size: 10pt; background: #eef2f8; }
        #Login { width: 420px; margin: 60px auto; padding: 16px; background: #fff; border: 1px solid #9ab; }
        #Login td { padding: 4px; }
        .message { color: #a00; }
    </style>
    <script type="text/javascript">
        // Login: checks the user and gets the complexes (GetComplex), registers the chosen complex
        // (SetComplex), connects (Authorize: the licence check runs here), checks the password
        // expiry (CheckPsw) and opens the main frame or the password change.
        function ShowLoginError(text) {
            $('#LoginError').text(text);
        }

        function ErrorText(res) {
            return res.error ? res.error.Message : null;
        }

        function DoLogin() {
            ShowLoginError('');
            var login = $('#user').val(), pwd = $('#password').val();
            var ajax = Allabex.Core.WebForms.Login;
            var res = ajax.GetComplex(login, pwd, false, false, '');
            if (ErrorText(res)) {
                ShowLoginError(ErrorText(res));
                return false;
            }
            var complex = res.value, names = [];
            for (var name in complex)
                names.push(name);
            if (names.length == 1) {
                Connect(ajax, login, pwd, complex, names[0]);
            } else {
                var query = [];
                for (var i = 0; i < names.length; i++)
                    query.push(i + '=' + encodeURIComponent(names[i]));
                ShowModalWindow('ComplexChoice.aspx?' + query.join('&'), 'Выбор комплекса', 300, 250, function (name) {
                    if (name)
                        Connect(ajax, login, pwd, complex, name);
                });
            }
            return false;
        }

        function Connect(ajax, login, pwd, complex, name) {
            var res = ajax.SetComplex(complex, name);
            if (ErrorText(res)) {
                ShowLoginError(ErrorText(res));
                return;
            }
            var path = window.location.href.replace(/[?#].*$/, '').replace(/[^\/]*$/, '');
            res = ajax.Authorize(login, pwd, path);
            if (ErrorText(res) || res.value) {
                ShowLoginError(ErrorText(res) || res.value);
                return;
            }
            res = ajax.CheckPsw();
            if (ErrorText(res)) {
                ShowLoginError(ErrorText(res));
                return;
            }
            if (res.value === false) {
                window.location.href = 'ChangePassword.aspx?fromLogin=1';
                return;
            }
            window.location.href = 'Navigator.aspx';
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <div id="Login">
            <img src="logo.aspx" alt="" style="width: 100%" />
            <table>
                <tr><td>Пользователь</td><td><asp:TextBox ID="user" runat="server" /></td></tr>
                <tr><td>Пароль</td><td><asp:TextBox ID="password" runat="server" TextMode="Password" /></td></tr>
                <tr><td></td><td><asp:Button ID="BtnAccept" runat="server" Text="Войти" /></td></tr>
            </table>
            <div id="LoginError" class="message"></div>
            <asp:Label ID="Message" runat="server" CssClass="message" Visible="false" />
        </div>
    </form>
</body>
</html>
