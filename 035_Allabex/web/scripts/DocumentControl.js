// Client of DocumentControl: the file menu of FilesDropDownButtonControl.js, the document's number and date.
(function () {
    var scripts = document.getElementsByTagName('script');
    var src = scripts[scripts.length - 1].src.replace(/DocumentControl\.js.*$/, 'FilesDropDownButtonControl.js');
    if (typeof FilesDropDownButtonControl === 'undefined')
        document.write('<script type="text/javascript" src="' + src + '"><\/script>');
})();
function DocumnetControl(id, link, skipKB, icon) {
    FilesDropDownButtonControl.call(this, id, id, skipKB, link);
    for (var k in FilesDropDownButtonControl.prototype)
        if (!this[k]) this[k] = FilesDropDownButtonControl.prototype[k];
}
DocumnetControl.prototype.onChangeNumber = function () {
    this.call('N:' + document.getElementById(this.id + '_NUMBER').value);
};
DocumnetControl.prototype.onChangeDate = function (oDateChooser, newValue) {
    var d = newValue instanceof Date ? newValue : new Date(newValue);
    if (isNaN(d)) return;
    var p = function (n) { return (n < 10 ? '0' : '') + n; };
    this.call('D:' + p(d.getDate()) + '.' + p(d.getMonth() + 1) + '.' + d.getFullYear());
};
