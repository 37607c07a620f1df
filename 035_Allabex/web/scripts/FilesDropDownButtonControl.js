// Client of FilesDropDownButtonControl and DocumentControl: calls the control's ItemClicked on the
// server (ControlManager: the page's own address with __CONTROLCALLBACK, __CONTROLMETHOD,
// __CONTROLARGS) and uploads a chosen file to UploadFile.axd as Base64 in XML.
function FilesDropDownButtonControl(id, uniqueId, skipKB, link) {
    this.id = id;
    this.uniqueId = uniqueId || id;
    this.link = link;
}
FilesDropDownButtonControl.prototype.call = function (arg) {
    var el = document.getElementById(this.id);
    var uid = (el && el.getAttribute('uniqueid')) || this.uniqueId;
    var body = '__CONTROLCALLBACK=' + encodeURIComponent(uid) + '&__CONTROLMETHOD=ItemClicked&__CONTROLARGS=' +
        encodeURIComponent(JSON.stringify([arg]));
    var xhr = new XMLHttpRequest();
    xhr.open('POST', location.href, false);
    xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
    xhr.send(body);
    var answer = JSON.parse(xhr.responseText);
    if (answer.error) { alert(answer.error); return null; }
    var result = {}, re = /(\w+)=('([^']*)'|[^;}]*)/g, m, text = answer.value.replace(/^JSON:\{/, '');
    while ((m = re.exec(text)) !== null) result[m[1]] = m[3] !== undefined ? m[3] : m[2];
    if (result.DocumentSavedLink) this.link = result.DocumentSavedLink;
    if (result.error) alert(result.error);
    this.show(result);
    // The page's after-click script (ClientOnAfterClick) learns the file chosen or cleared as "link".
    var after = el && el.getAttribute('ClientOnAfterClick');
    if (after && (result.action == 'select' || result.action == 'clear')) (new Function('link', after))(result.link);
    return result;
};
FilesDropDownButtonControl.prototype.show = function (result) {
    var button = document.getElementById(this.id + '__Button');
    if (button && result.name !== undefined) button.innerHTML = result.name ? result.name.replace(/</g, '&lt;') : 'Файл';
};
FilesDropDownButtonControl.prototype.OpenDocument = function () {
    var r = this.call('open:' + this.link);
    if (r && r.path) window.open(r.path);
};
FilesDropDownButtonControl.prototype.CreateDocument = function () { this.call('create'); };
FilesDropDownButtonControl.prototype.ClearDocument = function () { this.call('clear'); };
FilesDropDownButtonControl.prototype.SelectDocument = function (file) {
    var self = this, reader = new FileReader();
    var progress = document.getElementById(this.id + '__Progress');
    if (progress) progress.style.display = 'block';
    reader.onload = function () {
        var data = reader.result.substring(reader.result.indexOf(',') + 1);
        var esc = function (s) { return String(s).replace(/&/g, '&amp;').replace(/</g, '&lt;'); };
        var xml = '<UploadData xmlns="http://tempuri.org/"><sid>' + esc(self.id) + '</sid><Guid>' + Date.now() + Math.random() +
            '</Guid><file>' + data + '</file><fileSize>' + file.size + '</fileSize><offset>0</offset><fileName>' +
            esc(file.name) + '</fileName></UploadData>';
        var xhr = new XMLHttpRequest();
        xhr.open('POST', 'UploadFile.axd', false);
        xhr.setRequestHeader('UploadFile', '1');
        xhr.send(xml);
        if (progress) progress.style.display = 'none';
        var answer = JSON.parse(xhr.responseText);
        if (answer.error) { alert(answer.error); return; }
        self.call('select:' + decodeURIComponent(answer.Path));
    };
    reader.readAsDataURL(file);
};
