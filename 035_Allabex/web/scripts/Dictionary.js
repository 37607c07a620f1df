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

// Fields named after the row's columns (upper-case ids), that the user may change.
DictionaryDialog.prototype.Fields = function () {
    var fields = [], all = document.querySelectorAll('input, select, textarea');
    for (var i = 0; i < all.length; i++) {
        var e = all[i];
        // The column is the field's own id, the last part of its name inside containers.
        var column = (e.name || e.id || '').split('$').pop();
        if (!/^[A-Z][A-Z0-9_]*$/.test(column) || e.readOnly || e.disabled || e.type == 'button' || e.type == 'submit' || e.type == 'hidden') continue;
        var value = e.type == 'checkbox' ? (e.checked ? '1' : '') : e.value;
        if (e.tagName == 'SELECT' && value == '-1') value = '';
        fields.push([column, value]);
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

// Arguments of the page's SaveCommit/ApplyCommit: the page id, then the settings of the page's grids
// (none sent: the pages keep their saved settings).
DictionaryDialog.prototype.CommitArgs = function () { return [this.pageId, '', '', '', '']; };

DictionaryDialog.prototype.Save = function () {
    if (!this.WriteFields()) return;
    var r = this.ajax.SaveCommit ? this.ajax.SaveCommit(this.CommitArgs()) : this.ajax.Save(this.pageId);
    if (this.Result(r)) this.Close(true);
};

DictionaryDialog.prototype.Apply = function () {
    if (!this.WriteFields()) return;
    var r = this.ajax.ApplyCommit ? this.ajax.ApplyCommit(this.CommitArgs()) : this.ajax.Apply(this.pageId);
    if (this.Result(r)) this.Message('Изменения записаны');
};

DictionaryDialog.prototype.Cancel = function () {
    if (this.ajax.CancelCommit) this.ajax.CancelCommit(this.CommitArgs()); else this.ajax.Cancel(this.pageId);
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

// The address editor (EditSAdr.aspx): each level of the KLADR classifier is picked among the entries
// of the level above (the page's *_BeforeCallDictionary methods limit the field's list).
function DialogSAdr(pageId, ajax) {
    DictionaryDialog.call(this, pageId, ajax);
}
DialogSAdr.prototype = Object.create(DictionaryDialog.prototype);
DialogSAdr.prototype.Link = function (id) {
    var control = window[id];
    var links = control ? control.Links() : '';
    return links ? parseInt(links.split(';')[0], 10) : 0;
};
// The levels above each field, in the order of its page method's arguments.
DialogSAdr.prototype.Parents = {
    dictRegion: ['dictOKSM'], dictRayon: ['dictRegion'], dictCity: ['dictRayon', 'dictRegion'],
    dictNPunkt: ['dictCity', 'dictRayon'], dictStreet: ['dictRegion', 'dictNPunkt', 'dictCity'], dictIndex: ['dictStreet', 'dictNPunkt']
};
DialogSAdr.prototype.Before = function (id) {
    var args = [];
    var parents = this.Parents[id] || [];
    for (var i = 0; i < parents.length; i++) args.push(this.Link(parents[i]));
    args.push(this.pageId);
    var method = this.ajax[id + '_BeforeCallDictionary'];
    if (method) {
        var r = method.apply(this.ajax, args);
        if (r.error) { this.Message(r.error.Message); return false; }
    }
    return true;
};
DialogSAdr.prototype.dict_Changed = function () { this.Message(''); };
DialogSAdr.prototype.ADDTEXT_OnAfterChange = function () { };
DialogSAdr.prototype.dictRegion_OnClick = DialogSAdr.prototype.dictRayon_OnClick = DialogSAdr.prototype.dictCity_OnClick =
    DialogSAdr.prototype.dictNPunkt_OnClick = DialogSAdr.prototype.dictStreet_OnClick = DialogSAdr.prototype.dictIndex_OnClick = function () { };

// Client object of a DropDownEditor field (a text with a list of earlier values); its text box is the
// field's value.
function DropDownEditor(id) {
    this.id = id;
}

// The document-property editor (EditSDocprop): SaveCommit also takes the dictionary chosen for a
// property of the "dictionary" type.
function DialogDocprop(pageId, ajax, type) {
    DictionaryDialog.call(this, pageId, ajax);
    this.type = type;
}
DialogDocprop.prototype = Object.create(DictionaryDialog.prototype);
DialogDocprop.prototype.CommitArgs = function () {
    var links = window.dictChooseDict ? dictChooseDict.Links() : '';
    return [this.pageId, links ? links.split(';')[0] : '0'];
};

// The information-type editor (EditSInfo.aspx) and its grid of properties.
function DialogSInfo(pageId, ajax) {
    DictionaryDialog.call(this, pageId, ajax);
}
DialogSInfo.prototype = Object.create(DictionaryDialog.prototype);

// The employee editor (EditSPerson.aspx): the person, the periods of work (history) and the absences.
function DialogSPerson(userId, sex, orgEnabled, pageId, ajax) {
    DictionaryDialog.call(this, pageId, ajax);
    this.userId = userId;
    this.sex = sex;
    this.orgEnabled = orgEnabled;
}
DialogSPerson.prototype = Object.create(DictionaryDialog.prototype);
DialogSPerson.prototype.toolbarOut_OnClick = function () { };
