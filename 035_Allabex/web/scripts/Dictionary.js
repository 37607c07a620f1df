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

// Fields of a dialog whose HistColumns belong to the chosen period (HistLink): each of those goes to the period
// (the dialog's WriteHist), the others are the row's own.
DictionaryDialog.prototype.HistFields = function () {
    var all = DictionaryDialog.prototype.Fields.call(this), own = [], hist = this.HistLink();
    for (var i = 0; i < all.length; i++) {
        if (!this.HistColumns[all[i][0]]) { own.push(all[i]); continue; }
        if (!hist) continue;
        var r = this.WriteHist(hist, all[i][0], all[i][1]);
        if (r.error) this.Message(r.error.Message);
    }
    return own;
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

// again: the save that is done once more when the user agrees to the questions ("&", joined by ";") of the page's check.
DictionaryDialog.prototype.Result = function (r, again) {
    if (r.error) { this.Message(r.error.Message); return false; }
    if (r.value && r.value.charAt && r.value.charAt(0) == '#') { this.Message(r.value.substring(1)); return false; }
    if (again && r.value && r.value.charAt && r.value.charAt(0) == '&') {
        var questions = r.value.substring(1).split(';&');
        for (var i = 0; i < questions.length; i++) if (!confirm(questions[i])) return false;
        PageDictionaryEditAjax(this.ajax).AgreeToSave(this.pageId);
        return this.Result(again());
    }
    return true;
};

// Arguments of the page's SaveCommit/ApplyCommit: the page id, then the settings of the page's grids
// (none sent: the pages keep their saved settings).
DictionaryDialog.prototype.CommitArgs = function () { return [this.pageId, '', '', '', '']; };

// The grid shown again as the page renders it now (GridShowAgain, Dict.js, which the page's dictionary fields load).
DictionaryDialog.prototype.ReloadGrid = function (grid) { GridShowAgain(grid); };

DictionaryDialog.prototype.Save = function () {
    if (!this.WriteFields()) return;
    var self = this, save = function () { return self.ajax.SaveCommit ? self.ajax.SaveCommit(self.CommitArgs()) : self.ajax.Save(self.pageId); };
    if (this.Result(save(), save)) this.Close(true);
};

DictionaryDialog.prototype.Apply = function () {
    if (!this.WriteFields()) return;
    var self = this, apply = function () { return self.ajax.ApplyCommit ? self.ajax.ApplyCommit(self.CommitArgs()) : self.ajax.Apply(self.pageId); };
    if (this.Result(apply(), apply)) { this.Message('Изменения записаны'); this.ShowStoredRows(); }
};

// Применить stores the new rows (the period of a new employee or organisation, new absences) under the keys the database
// gives them: a grid that holds a row still under its temporary key (below 0) is shown again, so that what is typed in it goes to that row.
// true: a grid was shown again (the page rendered anew, which binds its fields' lists afresh).
DictionaryDialog.prototype.ShowStoredRows = function () {
    var grids = document.querySelectorAll('[id$="uwgHist"][data-columns], [id$="uwgOut"][data-columns]'), shown = false;
    for (var i = 0; i < grids.length; i++) if (grids[i].querySelector('tr[data-link^="-"]')) { this.ReloadGrid(grids[i]); shown = true; }
    return shown;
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

// The information-type editor (EditSInfo.aspx) and its grid of properties: a default value typed in
// the grid goes to its row (UpdateDocPropValue); the properties are picked and moved as in EditSDOCVID.
function DialogSInfo(pageId, ajax) {
    DictionaryDialog.call(this, pageId, ajax);
    var self = this;
    document.addEventListener('change', function (e) {
        var row = /^uwgDocProp\$r\d+\$VAL$/.test(e.target.name || '') && e.target.closest('tr[data-link]');
        if (!row) return;
        var r = self.ajax.UpdateDocPropValue(parseInt(row.getAttribute('data-link'), 10), e.target.value);
        if (r.error) self.Message(r.error.Message);
    });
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
    // A click on a period in «История» makes it the period the fields show and edit.
    document.addEventListener('click', function (e) {
        var row = e.target.closest('[id$="uwgHist_main"] tr[data-link]');
        if (row && !row.hasAttribute('aria-selected')) self.ShowHist(row);
    });
}
DialogSPerson.prototype = Object.create(DictionaryDialog.prototype);
// «Телефон» is the phone of the period the fields edit: it goes to that period (UpdateHist, which writes null as NULL), not to the person.
DialogSPerson.prototype.HistColumns = { PHONE: 1 };
DialogSPerson.prototype.Fields = DictionaryDialog.prototype.HistFields;
DialogSPerson.prototype.WriteHist = function (hist, column, value) { return this.ajax.UpdateHist(hist, column, value === '' ? null : value); };
// The period's organisation, department, post, rank, kinds of work, address and phone (GetHistInfo, which binds
// the fields to the period) go into the fields; showing them writes nothing back (showing).
DialogSPerson.prototype.ShowHist = function (row) {
    this.Fields();  // the phone typed goes first to the period shown until now
    var r = this.ajax.GetHistInfo(parseInt(row.getAttribute('data-link'), 10), this.pageId);
    if (r.error || !r.value) { if (r.error) this.Message(r.error.Message); return; }
    var selected = document.querySelector('[id$="uwgHist_main"] tr[aria-selected]'), info = JSON.parse(r.value);
    if (selected) selected.removeAttribute('aria-selected');
    row.setAttribute('aria-selected', 'true');
    var fields = { dictOrg: info.org, DictionaryControl_SOTDEL: info.otdel, DictionaryControl_SDOLG: info.dolg,
        DictionaryControl_SRANG: info.rang, DictionaryControl_SWORK: info.works, DictionaryControl_SADR: info.adr };
    this.showing = true;
    for (var name in fields) {
        var e = document.querySelector('[SelectedState][id$="' + name + '"]');
        if (e && window[e.id]) window[e.id].SetLinks(fields[name].replace(/,/g, ';'));
    }
    var phone = document.querySelector('input[name$="$PHONE"]');
    if (phone) phone.value = info.phone;
    this.showing = false;
};
// «Добавить» of the absences adds a row (OutNew_OnClick), «Удалить» drops the row chosen by a click
// (OutDelete_OnClick); the grid is then shown again as the page renders it.
DialogSPerson.prototype.toolbarOut_OnClick = function (toolbar, key) {
    var grid = document.querySelector('[id$="uwgOut"][data-columns]'), sel = document.getElementById(grid.id + '_sel');
    var row = sel.value !== '' && document.getElementById(grid.id + '_r_' + sel.value);
    var r = key == 'New' ? this.ajax.OutNew_OnClick() : row ? this.ajax.OutDelete_OnClick(parseInt(row.getAttribute('data-link'), 10)) : null;
    if (!r || r.error) { if (r) this.Message(r.error.Message); return false; }
    this.ReloadGrid(grid);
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
    if (!link || this.showing) return;
    var r = this.ajax.UpdateOrgOtdelRow(link, '', this.Link('dictOrg'), this.Link('DictionaryControl_SOTDEL'), this.pageId);
    if (r.error) this.Message(r.error.Message);
};
// Должность, классный чин, адрес of the period (UpdateHist); the kinds of work are rows of their own.
DialogSPerson.prototype.dictHist_AfterClick = function (id) {
    var link = this.HistLink(), column = 'S_' + id.replace('DictionaryControl_S', '');
    if (!link || column == 'S_WORK' || this.showing) return;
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
// «Выше» (1) and «Ниже» (2) move the property row clicked in the grid (ReorderRow renumbers ORD, by which
// the grid is sorted); the page is then shown again.
DialogSDocvid.prototype.MoveProp = function (status) {
    var sel = document.getElementById('uwgDocProp_sel');
    var row = sel && sel.value !== '' && document.getElementById('uwgDocProp_r_' + sel.value);
    if (!row) { this.Message('Выберите свойство'); return; }
    var r = this.ajax.ReorderRow(row.getAttribute('data-link'), status);
    if (r.error) { this.Message(r.error.Message); return; }
    this.WriteFields();
    location.href = location.href;
};
DialogSInfo.prototype.PropsKey = DialogSDocvid.prototype.PropsKey;
DialogSInfo.prototype.PickProps = DialogSDocvid.prototype.PickProps;
DialogSInfo.prototype.MoveProp = DialogSDocvid.prototype.MoveProp;
// The file chosen or cleared in «Файлы» (its ClientOnAfterClick) goes to the kind's FILES (0 - none).
DialogSDocvid.prototype.Files_AfterClick = function (link) {
    var r = this.ajax.UpdateFiles(parseInt(link, 10) || 0);
    if (r.error) this.Message(r.error.Message);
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
    this.region = 0;
    // A date typed in «История» goes to its period (UpdateDate takes it as a date); a box of the regions
    // or norms grid ticks or unticks the region (ParseRegionLink) or the norm (ParseRNormLink).
    var self = this;
    document.addEventListener('change', function (e) {
        var m = /\$(uwgHist|uwgRegion|uwgRNorm)\$r\d+\$(\w+)$/.exec(e.target.name || ''), row = e.target.closest('tr[data-link]');
        if (!m || !row) return;
        var link = parseInt(row.getAttribute('data-link'), 10), r = null;
        if (m[1] == 'uwgHist') {
            var d = /^(\d{1,2})\.(\d{1,2})\.(\d{4})/.exec(e.target.value);
            if (d) r = self.ajax.UpdateDate(link, m[2], new Date(+d[3], d[2] - 1, +d[1]));
        } else if (m[1] == 'uwgRegion') r = self.ajax.ParseRegionLink(self.OtdelOrg(), e.target.checked, link);
        else if (!self.region) { e.target.checked = false; self.Message('Выберите территорию'); }
        else { r = self.ajax.ParseRNormLink(self.OtdelOrg(), e.target.checked, self.region, link); self.ShowRegions(); }
        if (r && r.error) self.Message(r.error.Message);
    });
    // A click on a region shows its norms.
    document.addEventListener('click', function (e) {
        var row = e.target.closest('[id$="uwgRegion_main"] tr[data-link]');
        if (!row || e.target.type == 'checkbox') return;
        self.region = parseInt(row.getAttribute('data-link'), 10);
        self.Message('');
        self.Tick('uwgRNorm', self.ajax.GetRNormLinks(self.OtdelOrg(), self.region));
    });
    document.addEventListener('DOMContentLoaded', function () { uwgRegionRefreshPanel_RefreshCompleteHandler(); });
}
DialogSOrg.prototype = Object.create(DictionaryDialog.prototype);
DialogSOrg.prototype.HistColumns = { PHONE: 1, FAX: 1, EMAIL: 1, CNTPERSON: 1 };
DialogSOrg.prototype.HistLink = function () {
    var row = document.querySelector('#uwtSOrg_uwgHist_main tr[data-link], [id$="uwgHist_main"] tr[data-link]');
    return row ? parseInt(row.getAttribute('data-link'), 10) : 0;
};
DialogSOrg.prototype.Fields = DictionaryDialog.prototype.HistFields;
DialogSOrg.prototype.WriteHist = function (hist, column, value) {
    var r = this.ajax.GetHistInfo(hist, this.pageId);
    // an empty field is sent as "l:", which UpdateHist writes as NULL (null would fail in its value.ToString())
    return r.error ? r : this.ajax.UpdateHist(hist, column, value === '' ? 'l:' : value);
};
DialogSOrg.prototype.CommitArgs = function () { return [this.pageId, '', '', '', 'false']; };
// The department of the organisation chosen in «Отдел» (its T_SOTDEL_SORG row); 0 - none.
DialogSOrg.prototype.OtdelOrg = function () {
    var combo = document.querySelector('select[id$="cmbOtdel"]');
    return combo && combo.value ? parseInt(combo.value, 10) : 0;
};
// Ticks the boxes of a grid's rows whose links the answer r of a page method lists ("1,3").
DialogSOrg.prototype.Tick = function (grid, r) {
    if (r.error) { this.Message(r.error.Message); return; }
    var links = ',' + (r.value || '') + ',', rows = document.querySelectorAll('[id$="' + grid + '_main"] tr[data-link]');
    for (var i = 0; i < rows.length; i++) {
        var box = rows[i].querySelector('input[type=checkbox]');
        if (box) box.checked = links.indexOf(',' + rows[i].getAttribute('data-link') + ',') >= 0;
    }
};
DialogSOrg.prototype.ShowRegions = function () {
    var otdel = this.OtdelOrg();
    this.Tick('uwgRegion', otdel ? this.ajax.GetRegionLinks(otdel) : { value: '' });
};
// The contact person (the field's ClientOnClick, run before its pick dialog opens) is picked after the
// organisation is written (dictPerson_BeforeCallDictionary limits the list to its persons); then the
// field shows its persons (GetPesonLinks).
DialogSOrg.prototype.dictPerson_OnClick = function () {
    if (!this.WriteFields()) return false;
    var id = 'uwtSOrg_dictPerson', r = this.ajax.dictPerson_BeforeCallDictionary(id, this.pageId);
    // the period applied with the organisation is shown under its stored key; the list, bound afresh then, is limited once more
    if (!r.error && !r.value && this.ShowStoredRows()) r = this.ajax.dictPerson_BeforeCallDictionary(id, this.pageId);
    var text = r.error ? r.error.Message : r.value;
    if (text) { if (text != 'cancel') this.Message(text); return false; }
    var self = this, previous = window.dictionaryPick;
    window.dictionaryPick = function (ctl, links) {
        window.dictionaryPick = previous;
        DictionaryPickClose();
        var p = self.ajax.GetPesonLinks(self.pageId);
        if (p.error) { self.Message(p.error.Message); return; }
        window[id].SetLinks(JSON.parse(p.value).person.split(',').join(';'));
    };
    return true;
};
// Another region of the organisation: the regions grid lists its territories (UpdateRegionDLC), the
// departments' regions are cleared (ClearRegionLinks) and the grid is shown again as the page renders it.
DialogSOrg.prototype.dictRegion_AfterClick = function () {
    var grid = document.querySelector('[id$="uwgRegion"][data-columns]');
    if (!grid) return;
    var r = this.ajax.UpdateRegionDLC(parseInt(window.uwtSOrg_DictionaryControl_SREGION.Links().split(';')[0], 10) || 0);
    if (!r.error) r = this.ajax.ClearRegionLinks();
    if (r.error) { this.Message(r.error.Message); return; }
    this.ReloadGrid(grid);
    uwgRegionRefreshPanel_RefreshCompleteHandler();
};
DialogSOrg.prototype.cmbOtdel_Change = function (combo) {
    this.region = 0;
    this.ShowRegions();
    this.Tick('uwgRNorm', { value: '' });
};
// «Отдел» lists the departments picked in «Отделы» (GetOtdelList: "link,name;...").
function dictOtdel_AfterClick() {
    var id = 'uwtSOrg_DictionaryControl_SOTDEL', combo = document.querySelector('select[id$="cmbOtdel"]');
    if (!combo) return;
    var r = oOrg.ajax.GetOtdelList(window[id].Links().split(';').join(','), id + oOrg.pageId);
    if (r.error) { oOrg.Message(r.error.Message); return; }
    var chosen = combo.value, rows = r.value ? r.value.split(';') : [];
    combo.options.length = 0;
    for (var i = 0; i < rows.length; i++) {
        var comma = rows[i].indexOf(',');
        combo.options.add(new Option(rows[i].substring(comma + 1), rows[i].substring(0, comma)));
    }
    combo.value = chosen;
    if (combo.selectedIndex < 0 && combo.options.length) combo.selectedIndex = 0;
    oOrg.cmbOtdel_Change(combo);
}
function DictAdr_AfterClick(id, member) { }
// The regions grid shown again: its boxes are those of the department chosen.
function uwgRegionRefreshPanel_RefreshCompleteHandler() { oOrg.cmbOtdel_Change(); }
