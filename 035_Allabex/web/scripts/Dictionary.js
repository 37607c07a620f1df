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
        var value = e.type == 'checkbox' ? (e.checked ? 'true' : 'false') : e.value;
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
// «Дополнительно» (a DropDownEditor, whose box ADDTEXT_txt Fields skips) goes to the row's ADDTEXT as it changes.
DialogSAdr.prototype.ADDTEXT_OnAfterChange = function (value) {
    var r = PageDictionaryEditAjax(this.ajax).ColumnValueChanged(this.pageId, 'ADDTEXT', value);
    var text = r.error ? r.error.Message : r.value;
    this.Message(text && text.charAt(0) == '#' ? text.substring(1) : '');
};
DialogSAdr.prototype.dictRegion_OnClick = DialogSAdr.prototype.dictRayon_OnClick = DialogSAdr.prototype.dictCity_OnClick =
    DialogSAdr.prototype.dictNPunkt_OnClick = DialogSAdr.prototype.dictStreet_OnClick = DialogSAdr.prototype.dictIndex_OnClick = function () { };

// The KLADR editor's «Сокращение» (a DropDownEditor, whose box SOCR_txt Fields skips) goes to the row's
// SOCR as it changes.
function socrAfterChange(value) {
    var r = PageDictionaryEditAjax(dictionaryDialog.ajax).ColumnValueChanged(dictionaryDialog.pageId, 'SOCR', value);
    var text = r.error ? r.error.Message : r.value;
    dictionaryDialog.Message(text && text.charAt(0) == '#' ? text.substring(1) : '');
}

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
    // the property's type (-1: none) is shown in its field
    document.addEventListener('DOMContentLoaded', function () {
        var box = document.querySelector('select[name$="TYPE"]');
        if (box && type >= 0) box.value = String(type);
    });
}
DialogDocprop.prototype = Object.create(DictionaryDialog.prototype);
// The values of a list-type property (CalcType.List) are edited in FormItems (PrepareItems gives it the
// list); its answer goes to the property through UpdateItems.
DialogDocprop.prototype.EditItems = function () {
    var self = this, type = document.querySelector('select[name$="TYPE"]');
    if (!type || type.value != '8') { this.Message('Значения задаются только для свойства типа «Список»'); return; }
    var r = this.ajax.PrepareItems(this.pageId);
    if (r.error) { this.Message(r.error.Message); return; }
    window.formItemsClosed = function (items) {
        DictionaryPickClose();
        if (items == null) return;
        var u = self.ajax.UpdateItems(items, self.pageId);
        if (u.error) { self.Message(u.error.Message); return; }
        var box = document.querySelector('input[name$="txtList"]');
        if (box) box.value = items.split('#').join(';');
    };
    DictionaryPickOpen('FormItems.aspx?PageId=' + encodeURIComponent(this.pageId));
};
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
    window.dictionaryDialog = this;
    this.userId = userId;
    this.sex = sex;
    this.orgEnabled = orgEnabled;
    // An employee with no user or sex shows none chosen (not the first item, which Save would write).
    document.addEventListener('DOMContentLoaded', function () {
        var u = document.querySelector('select[name$="$USERID"]'), s = document.querySelector('select[name$="$SEX"]');
        if (u && userId < 0) u.selectedIndex = -1;
        if (s && sex < 0) s.selectedIndex = -1;
    });
    // A cell typed in a grid goes to its row: a period's dates through UpdateDate, an absence's through UpdateOut.
    var self = this;
    document.addEventListener('change', function (e) {
        var m = /\$(uwgHist|uwgOut)\$r\d+\$(\w+)$/.exec(e.target.name || ''), row = e.target.closest('tr[data-link]');
        if (!m || !row) return;
        var link = parseInt(row.getAttribute('data-link'), 10), value = e.target.value;
        var r = m[1] == 'uwgHist' ? self.ajax.UpdateDate(link, m[2], value) : self.ajax.UpdateOut(link, m[2], value === '' ? null : value);
        if (r.error) self.Message(r.error.Message);
    });
}
DialogSPerson.prototype = Object.create(DictionaryDialog.prototype);
// «Добавить» of the absences adds a row (OutNew_OnClick), «Удалить» drops the row chosen by a click
// (OutDelete_OnClick); the grid is then shown again as the page renders it.
DialogSPerson.prototype.toolbarOut_OnClick = function (toolbar, key) {
    var grid = document.querySelector('[id$="uwgOut"][data-columns]'), sel = document.getElementById(grid.id + '_sel');
    var row = sel.value !== '' && document.getElementById(grid.id + '_r_' + sel.value);
    var r = key == 'New' ? this.ajax.OutNew_OnClick() : row ? this.ajax.OutDelete_OnClick(parseInt(row.getAttribute('data-link'), 10)) : null;
    if (!r || r.error) { if (r) this.Message(r.error.Message); return false; }
    var xhr = new XMLHttpRequest();
    xhr.open('GET', location.href, false);
    xhr.send();
    grid.outerHTML = new DOMParser().parseFromString(xhr.responseText, 'text/html').getElementById(grid.id).outerHTML;
    return false;
};
// The period of work the fields edit: the history row the page selects (a new person has one without bounds).
DialogSPerson.prototype.HistLink = function () {
    var row = document.querySelector('[id$="uwgHist_main"] tr[aria-selected]') || document.querySelector('[id$="uwgHist_main"] tr[data-link]');
    return row ? parseInt(row.getAttribute('data-link'), 10) : 0;
};
// The first link chosen in a dictionary field (its id ends with name); 0 - none.
DialogSPerson.prototype.Link = function (name) {
    var e = document.querySelector('[SelectedState][id$="' + name + '"]');
    return e ? parseInt((e.getAttribute('links') || '').replace(/^L:/i, '').split(';')[0], 10) || 0 : 0;
};
// The organisation and department go to the period through UpdateOrgOtdelRow.
DialogSPerson.prototype.dictOrg_AfterClick = DialogSPerson.prototype.dictOtdel_AfterClick = function () {
    var link = this.HistLink();
    if (!link) return;
    var r = this.ajax.UpdateOrgOtdelRow(link, '', this.Link('dictOrg'), this.Link('DictionaryControl_SOTDEL'), this.pageId);
    if (r.error) this.Message(r.error.Message);
};
// Должность, классный чин, адрес of the period (UpdateHist); the kinds of work are rows of their own.
DialogSPerson.prototype.dictHist_AfterClick = function (id) {
    var link = this.HistLink(), column = 'S_' + id.replace('DictionaryControl_S', '');
    if (!link || column == 'S_WORK') return;
    var value = this.Link(id);
    var r = this.ajax.UpdateHist(link, column, value ? value : null);
    if (r.error) this.Message(r.error.Message);
};

// The document-kind editor (EditSDOCVID.aspx): the auto-signature (a method or a formula), the kind's
// direction (DocTypesControl), the default correspondent (AutoCorrControl) and the grid of properties
// (chosen in the pick dialog of DICTIONARY_SPROP, their default values typed in the grid).
function DialogSDocvid(autosign, checkedIds, pageId, ajax) {
    DictionaryDialog.call(this, pageId, ajax);
    window.dictionaryDialog = this;
    var ids = (checkedIds || '').split(';');
    document.addEventListener('DOMContentLoaded', function () {
        for (var i = 0; i < ids.length; i++) {
            var box = ids[i] && document.getElementById(ids[i]);
            if (box) box.checked = true;
        }
        var sign = document.querySelector('select[name$="$AUTOSIGN"]');
        if (sign && autosign < 0) sign.selectedIndex = -1;
    });
}
DialogSDocvid.prototype = Object.create(DictionaryDialog.prototype);
// The formula and the method exclude each other: the hidden one is written empty.
DialogSDocvid.prototype.Fields = function () {
    var fields = DictionaryDialog.prototype.Fields.call(this);
    var formula = document.querySelector('input[name$="chkMask"]');
    for (var i = 0; i < fields.length; i++)
        if (formula && (fields[i][0] == 'AUTOSIGN' && formula.checked || fields[i][0] == 'AUTOSIGNFORMULA' && !formula.checked)) fields[i][1] = '';
    return fields;
};
DialogSDocvid.prototype.CommitArgs = function () { return [this.pageId, '']; };
DialogSDocvid.prototype.Save = function () {
    if (!this.WriteFields()) return;
    if (this.Result(this.ajax.SaveCommit(this.CommitArgs()))) this.Close(true);
};
DialogSDocvid.prototype.Apply = function () {
    if (!this.WriteFields()) return;
    if (this.Result(PageDictionaryEditAjax(this.ajax).Apply(this.pageId))) this.Message('Изменения записаны');
};
DialogSDocvid.prototype.chkMask_Click = function (box) {
    var outer = document.getElementById('dropdownouter'), formula = document.getElementById('AutoSignBoxD');
    if (outer) outer.style.display = box.checked ? 'none' : '';
    if (formula) formula.style.display = box.checked ? '' : 'none';
};
// The properties grid's list is in session under the key the page wrote (the grid and the page id).
DialogSDocvid.prototype.PropsKey = function () {
    return ('uwgDocProp_DICTIONARY_SDOCPROP' + this.pageId).toUpperCase();
};
DialogSDocvid.prototype.PickProps = function () {
    var key = this.PropsKey(), self = this;
    var previous = window.dictionaryPick;
    window.dictionaryPick = function (ctl, links) {
        window.dictionaryPick = previous;
        if (ctl != key) { if (previous) previous(ctl, links); return; }
        if (typeof DictionaryPickClose == 'function') DictionaryPickClose();
        var r = self.ajax.dictDocProp_OnAfterClick(links.split(';').join(','), 'uwgDocProp', self.pageId);
        if (r.error) { self.Message(r.error.Message); return; }
        self.WriteFields();
        location.href = location.href;
    };
    if (typeof DictionaryPickOpen == 'function')
        DictionaryPickOpen('Dictionary_Data.aspx?Ctl=' + encodeURIComponent(key) + '&PageId=' + encodeURIComponent(key) + '&Modal=1&Action=MultiSelect');
};
// The direction of the kind: the boxes of DocTypesControl (internal 1, incoming 2, outgoing 4).
function docType_OnAfterClick(id) {
    var boxes = document.querySelectorAll('#' + id + ' input[type=checkbox]'), mask = 0, bits = [1, 2, 4];
    for (var i = 0; i < boxes.length && i < bits.length; i++) if (boxes[i].checked) mask |= bits[i];
    var r = PageDictionaryEditAjax(dictionaryDialog.ajax).ColumnValueChanged(dictionaryDialog.pageId, 'TYPE', mask ? String(mask) : '');
    if (r.error) dictionaryDialog.Message(r.error.Message);
}
// A default value typed into the properties grid (the row's LINK is its data-link).
function Cell_ValueChanged(index, id) {
    var box = document.getElementById(id);
    var row = box; while (row && row.tagName != 'TR') row = row.parentNode;
    var link = row ? row.getAttribute('data-link') : null;
    if (!box || !link) return;
    var value = box.type == 'checkbox' ? (box.checked ? 'True' : 'False') : box.value;
    var r = dictionaryDialog.ajax.UpdateDocPropValue(parseInt(link, 10), value);
    if (r.error) dictionaryDialog.Message(r.error.Message);
}
function Cell_Validate(keyCode) { return true; }

// The calculated-indicator editor (EditSCalc.aspx): the type, the method of creating the indicator for
// an employee (only while its box is ticked), the period (the two dates of WebDatePeriod DH; the open
// bounds are written empty) and the kind of work; SaveCommit/ApplyCommit also take whether the kind of
// work goes to the subordinate indicators (asked when there are some).
function DialogSCalc(type, autoperson, hasSlaveRows, pageId, ajax) {
    DictionaryDialog.call(this, pageId, ajax);
    window.dictionaryDialog = this;
    this.hasSlaveRows = hasSlaveRows == 1;
    this.workChanged = false;
    document.addEventListener('DOMContentLoaded', function () {
        var t = document.getElementById('TYPE'), a = document.getElementById('AUTOPERSON'), box = document.getElementById('chbAUTOPERSON');
        if (t && type < 0) t.selectedIndex = -1;
        if (a && autoperson < 0) a.selectedIndex = -1;
        if (a && box) a.disabled = !box.checked;
    });
}
DialogSCalc.prototype = Object.create(DictionaryDialog.prototype);
DialogSCalc.prototype.Fields = function () {
    var fields = DictionaryDialog.prototype.Fields.call(this);
    var box = document.getElementById('chbAUTOPERSON');
    if (box && !box.checked) fields.push(['AUTOPERSON', '']);
    var bounds = [['DH1', 'DH_DBegin_input', '01.01.1900'], ['DH2', 'DH_DEnd_input', '31.12.2099']];
    for (var i = 0; i < bounds.length; i++) {
        var d = document.getElementById(bounds[i][1]);
        if (d && !d.disabled) fields.push([bounds[i][0], d.value == bounds[i][2] ? '' : d.value]);
    }
    return fields;
};
DialogSCalc.prototype.CommitArgs = function () {
    var child = this.workChanged && this.hasSlaveRows && confirm('Изменить вид работ у подчиненных показателей?');
    return [this.pageId, child ? 'True' : 'False'];
};
DialogSCalc.prototype.chbAUTOPERSON_Click = function (box) {
    var a = document.getElementById('AUTOPERSON');
    if (a) a.disabled = !box.checked;
};
// The kind of work picked in its field is written into the row (its first link).
DialogSCalc.prototype.DictSWork_OnAfterClick = function () {
    var control = window.DictionaryControl_SWORK;
    var links = control ? control.Links() : '';
    this.workChanged = true;
    PageDictionaryEditAjax(this.ajax).ColumnValueChanged(this.pageId, 'S_WORK', links ? links.split(';')[0] : '');
};
function DH_ValueChanged(id) { if (window.dictionaryDialog) dictionaryDialog.Message(''); }

// The organisation editor (EditSOrg.aspx): the organisation's own fields go into its row; the contacts
// and addresses (PHONE, FAX, EMAIL, CNTPERSON) belong to the chosen period of its history (UpdateHist);
// SaveCommit/CancelCommit take the page id, the settings of the three grids (none sent) and, for
// cancel, whether the new organisation is dropped.
function DialogSOrg(pageId, ajax) {
    DictionaryDialog.call(this, pageId, ajax);
    window.dictionaryDialog = this;
}
DialogSOrg.prototype = Object.create(DictionaryDialog.prototype);
DialogSOrg.prototype.HistColumns = { PHONE: 1, FAX: 1, EMAIL: 1, CNTPERSON: 1 };
DialogSOrg.prototype.HistLink = function () {
    var row = document.querySelector('#uwtSOrg_uwgHist_main tr[data-link], [id$="uwgHist_main"] tr[data-link]');
    return row ? parseInt(row.getAttribute('data-link'), 10) : 0;
};
DialogSOrg.prototype.Fields = function () {
    var all = DictionaryDialog.prototype.Fields.call(this), own = [], hist = this.HistLink();
    for (var i = 0; i < all.length; i++) {
        if (!this.HistColumns[all[i][0]]) { own.push(all[i]); continue; }
        if (!hist) continue;
        var r = this.ajax.GetHistInfo(hist, this.pageId);
        if (r.error) { this.Message(r.error.Message); continue; }
        r = this.ajax.UpdateHist(hist, all[i][0], all[i][1] === '' ? null : all[i][1]);
        if (r.error) this.Message(r.error.Message);
    }
    return own;
};
DialogSOrg.prototype.CommitArgs = function () { return [this.pageId, '', '', '', 'false']; };
DialogSOrg.prototype.dictPerson_OnClick = function () { };
DialogSOrg.prototype.cmbOtdel_Change = function (combo) { };
function dictOtdel_AfterClick() { }
function DictAdr_AfterClick(id, member) { }
function uwgRegionRefreshPanel_RefreshCompleteHandler() { }
