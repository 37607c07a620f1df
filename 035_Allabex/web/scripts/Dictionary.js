// Client of the pages that edit a dictionary row (Editing.aspx and the other edit pages):
// DictionaryDialog writes the fields into the row (ColumnValueChanged) and saves, applies or drops
// it through the page's [AjaxMethod]s; the dialog then tells the list that opened it.
function DictionaryDialog(pageId, ajax) {
    this.pageId = pageId;
    this.ajax = ajax;
}

DictionaryDialog.prototype.Message = function (text) {
    var m = document.getElementById('dialogMessage');
    if (m) m.textContent = text || ''; else if (text) alert(text);
};

// Fields named after the row's columns (upper-case ids).
DictionaryDialog.prototype.Fields = function () {
    var fields = [], all = document.querySelectorAll('input, select, textarea');
    for (var i = 0; i < all.length; i++) {
        var e = all[i];
        if (!/^[A-Z][A-Z0-9_]*$/.test(e.id) || e.type == 'button' || e.type == 'submit' || e.type == 'hidden') continue;
        var value = e.type == 'checkbox' ? (e.checked ? '1' : '') : e.value;
        if (e.tagName == 'SELECT' && value == '-1') value = '';
        fields.push([e.id, value]);
    }
    return fields;
};

DictionaryDialog.prototype.WriteFields = function () {
    var fields = this.Fields();
    for (var i = 0; i < fields.length; i++) {
        var r = PageDictionaryEditAjax(this.ajax).ColumnValueChanged(this.pageId, fields[i][0], fields[i][1]);
        var text = r.error ? r.error.Message : r.value;
        if (text && text.charAt(0) == '#') { this.Message(text.substring(1)); return false; }
    }
    return true;
};

DictionaryDialog.prototype.Result = function (r) {
    if (r.error) { this.Message(r.error.Message); return false; }
    if (r.value && r.value.charAt && r.value.charAt(0) == '#') { this.Message(r.value.substring(1)); return false; }
    return true;
};

DictionaryDialog.prototype.Save = function () {
    if (!this.WriteFields()) return;
    var r = this.ajax.SaveCommit ? this.ajax.SaveCommit([this.pageId]) : this.ajax.Save(this.pageId);
    if (this.Result(r)) this.Close(true);
};

DictionaryDialog.prototype.Apply = function () {
    if (!this.WriteFields()) return;
    var r = this.ajax.ApplyCommit ? this.ajax.ApplyCommit([this.pageId]) : this.ajax.Apply(this.pageId);
    if (this.Result(r)) this.Message('Изменения записаны');
};

DictionaryDialog.prototype.Cancel = function () {
    if (this.ajax.CancelCommit) this.ajax.CancelCommit([this.pageId]); else this.ajax.Cancel(this.pageId);
    this.Close(false);
};

DictionaryDialog.prototype.Close = function (saved) {
    if (window.parent != window && window.parent.dictionaryList) window.parent.dictionaryList.EditClosed(saved);
    else window.close();
};

// The values are written when the dialog saves; these only answer the fields' events.
DictionaryDialog.prototype.OnChange = function () { this.Message(''); };
DictionaryDialog.prototype.Combo_SelectionChanged = function (id) { this.Message(''); };
DictionaryDialog.prototype.Combo_KeyDown = function (e) { };
DictionaryDialog.prototype.Check_ValueChanged = function (box) { this.Message(''); };

// The proxy of the page's type (its [AjaxMethod]s include those of PageDictionaryEdit).
function PageDictionaryEditAjax(ajax) { return ajax.ColumnValueChanged ? ajax : Allabex.Revizor.Web.UI.Utils.PageDictionaryEdit; }

function WTEValueChangeHandler() { }
function TXT_ValueChanged(id) { }
function DHWebDateChooserValueChanged() { }
