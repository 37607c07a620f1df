// Password change (ChangePassword.aspx): checks the new password on the client (length, confirmation,
// not the old one) and changes it through ChangePassword.BtnChangePassword; then goes on to
// ReturnUrlSuccess (the main frame by default).
function DoChangePassword() {
    var page = Allabex.Core.WebForms.ChangePassword;
    var result = document.getElementById('ChangeResult');
    var pwd = document.getElementById('newPassword').value;
    var min = page.GetMinPasswordLength().value || 0;
    if (pwd.length < min) {
        result.innerHTML = 'Пароль должен содержать не менее ' + min + ' символов';
        return false;
    }
    if (pwd != document.getElementById('confirmPassword').value) {
        result.innerHTML = 'Пароль и подтверждение не совпадают';
        return false;
    }
    if (page.CompareNewAndOldPassword(pwd).value) {
        result.innerHTML = 'Новый пароль совпадает со старым';
        return false;
    }
    if (!page.BtnChangePassword(pwd).value) {
        result.innerHTML = 'Не удалось сменить пароль';
        return false;
    }
    result.innerHTML = 'Пароль изменен';
    var next = GetUrlParameter('ReturnUrlSuccess') || (GetUrlParameter('fromLogin') ? 'Navigator.aspx' : null);
    if (next)
        window.location.href = next;
    return false;
}
