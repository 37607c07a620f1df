// Client of the task-template editor (EditSTask.aspx): the template's fields go into its row
// (DictionaryDialog); the documents of the task are shown in the grid and as the Gantt chart of the
// template (TaskManager.GetTaskDocModel); a chosen document is deleted from the template by Delete_Commit.
function EditSTask(duration, pageId, ajax) {
    DictionaryDialog.call(this, pageId, ajax);
    window.dictionaryDialog = this;
    this.activity = null;
    document.addEventListener('DOMContentLoaded', function () {
        var n = document.getElementById('NDAYS');
        if (n && duration < 0) n.selectedIndex = -1;
    });
}
EditSTask.prototype = Object.create(DictionaryDialog.prototype);
EditSTask.prototype.Save = function () {
    if (!this.WriteFields()) return;
    if (this.Result(PageDictionaryEditAjax(this.ajax).Save(this.pageId))) this.Close(true);
};
EditSTask.prototype.Apply = function () {
    if (!this.WriteFields()) return;
    if (this.Result(PageDictionaryEditAjax(this.ajax).Apply(this.pageId))) this.Message('Изменения записаны');
};
EditSTask.prototype.Cancel = function () {
    PageDictionaryEditAjax(this.ajax).Cancel(this.pageId);
    this.Close(false);
};
EditSTask.prototype.ActivityOnClick = function (id) { this.activity = id; };
// A document of the template is edited (a new one with no id) in the dialog of FormRowTaskDoc.aspx.
EditSTask.prototype.EditActivity = function (id) {
    this.activity = id;
    var frame = document.createElement('iframe');
    frame.id = 'rowFrame';
    frame.style.cssText = 'position:fixed;left:5%;top:20px;width:90%;height:80%;background:#fff;border:1px solid #345;z-index:950;';
    frame.src = 'FormRowTaskDoc.aspx?PageId=' + encodeURIComponent(this.pageId) + '&Link=' + (id || 0) + '&LinkSame=0';
    document.body.appendChild(frame);
};
// Called by FormRowTaskDoc when it closes: the fields typed are written, then the grid and the
// chart are built again.
EditSTask.prototype.RowClosed = function (saved) {
    var f = document.getElementById('rowFrame');
    if (f) f.parentNode.removeChild(f);
    if (saved) { this.WriteFields(); location.href = location.href; }
};
// A constraint of the chart (from one document to the next) is edited in FormRowTaskDocSequence.aspx.
EditSTask.prototype.EditConstraint = function (from, to) {
    var frame = document.createElement('iframe');
    frame.id = 'rowFrame';
    frame.style.cssText = 'position:fixed;left:10%;top:40px;width:70%;height:60%;background:#fff;border:1px solid #345;z-index:950;';
    frame.src = 'FormRowTaskDocSequence.aspx?PageId=' + encodeURIComponent(this.pageId) + '&From=' + from + '&To=' + to;
    document.body.appendChild(frame);
};
// Deletes the chosen document (activity) from the template and shows the page again.
EditSTask.prototype.DeleteActivity = function () {
    if (!this.activity) { this.Message('Выберите документ'); return; }
    var r = this.ajax.Delete_Commit(parseInt(this.activity, 10));
    if (r.error) { this.Message(r.error.Message); return; }
    location.href = location.href;
};
EditSTask.prototype.AfterRefreshChart = EditSTask.prototype.AfterRefreshGrid = function () { };
function CMB_SelectionChanged(id) { if (window.dictionaryDialog) dictionaryDialog.Message(''); }
function CMB_KeyDown(e) { return true; }

// The document of a task template (FormRowTaskDoc.aspx, opened from EditSTask): its fields go into
// the edited row (the page's ColumnValueChanged); SaveCommit also takes the kinds of the preceding
// and following documents (the sequence of the template's documents).
function FormRowTaskDoc(autoSign, unused, isNew, unused2) {
    window.dictionaryDialog = this;
    this.isNew = isNew == 1;
    this.ajax = Module_Dictionary_FormRowTaskDoc;
    var m = /[?&]PageId=([^&]*)/i.exec(location.search);
    this.pageId = m ? decodeURIComponent(m[1]) : '';
    document.addEventListener('DOMContentLoaded', function () {
        var c = document.getElementById('cmbAutoSign');
        if (c && autoSign < 0) c.selectedIndex = -1;
    });
}
FormRowTaskDoc.prototype.Message = DictionaryDialog.prototype.Message;
FormRowTaskDoc.prototype.OnChange = function () { this.Message(''); };
FormRowTaskDoc.prototype.Set = function (column, value) {
    var r = this.ajax.ColumnValueChanged(column, value === '' ? null : value);
    if (r.error) { this.Message(r.error.Message); return false; }
    return true;
};
FormRowTaskDoc.prototype.Box = function (id) { var b = document.getElementById(id); return b && b.checked ? 'true' : ''; };
FormRowTaskDoc.prototype.WriteFields = function () {
    var d = document.getElementById('nbDuration'), c = document.getElementById('cmbAutoSign');
    return this.Set('DURATION', d ? d.value : '') && this.Set('INITIAL', this.Box('chbInitial')) &&
        this.Set('OPTIONAL', this.Box('chbOptional')) && this.Set('AUTODO', this.Box('chbAutoDo')) &&
        (!document.getElementById('chbAutoNar') || this.Set('AUTONAR', this.Box('chbAutoNar'))) &&
        this.Set('AUTOSIGN', c && c.selectedIndex >= 0 ? c.value : '');
};
FormRowTaskDoc.prototype.Links = function (id) { var f = window[id]; return f ? f.Links() : ''; };
FormRowTaskDoc.prototype.Args = function () { return [this.pageId, this.Links('dictPrev'), this.Links('dictNext')]; };
FormRowTaskDoc.prototype.Close = function (saved) {
    if (window.parent != window && window.parent.editSTask) window.parent.editSTask.RowClosed(saved);
};
FormRowTaskDoc.prototype.Save = function () {
    if (!this.WriteFields()) return;
    var r = this.ajax.SaveCommit(this.Args());
    if (r.error) { this.Message(r.error.Message); return; }
    this.Close(true);
};
FormRowTaskDoc.prototype.Apply = function () {
    if (!this.WriteFields()) return;
    var r = this.ajax.ApplyCommit(this.Args());
    if (r.error) this.Message(r.error.Message); else this.Message('Изменения записаны');
};
FormRowTaskDoc.prototype.Cancel = function () {
    this.ajax.CancelCommit(this.pageId);
    this.Close(false);
};
FormRowTaskDoc.prototype.docType_OnAfterClick = function (id) {
    var e = document.getElementById(id);
    this.Set('TYPE', e ? e.getAttribute('dbtypes') : '');
};
FormRowTaskDoc.prototype.Duration_ValueChanged = FormRowTaskDoc.prototype.Chb_ValueChanged =
    FormRowTaskDoc.prototype.cmbAutoSign_SelectionChanged = function () { this.Message(''); };
FormRowTaskDoc.prototype.cmbAutoSign_KeyDown = function (e) { };
// The kind chosen: the page copies its direction filter, auto-signature and default correspondent.
FormRowTaskDoc.prototype.dictDocvid_OnAfterClick = function () {
    var r = this.ajax.GetDocInfo();
    if (r.error) { this.Message(r.error.Message); return; }
    var info = JSON.parse(r.value);
    if (!info.empty && info.autosign !== undefined) {
        var c = document.getElementById('cmbAutoSign');
        if (c) { if (info.autosign === '') c.selectedIndex = -1; else c.value = info.autosign; }
        var a = document.getElementById('ddlAutoCorr');
        if (a) { if (info.autocorr === '') a.selectedIndex = -1; else a.value = info.autocorr; }
        docType_DocTypeControl.SetFilter(info.filter);
    }
};
// The preceding and following documents are chosen among the kinds of the template's other documents.
FormRowTaskDoc.prototype.dictPrevNext_beforeClick = function (id) {
    var r = this.ajax.dict_BeforeCallDictionary(id + this.pageId);
    if (r.error) { this.Message(r.error.Message); return false; }
    return true;
};

// A constraint of the template's chart (FormRowTaskDocSequence.aspx): its direction, condition, "any
// of" group, level and whether the preceding document must be done; SaveCommit/ApplyCommit take them
// in this order.
function FormRowTaskDocSequence() {
    window.dictionaryDialog = this;
    this.ajax = Module_Dictionary_FormRowTaskDocSequence;
    var m = /[?&]PageId=([^&]*)/i.exec(location.search);
    this.pageId = m ? decodeURIComponent(m[1]) : '';
}
FormRowTaskDocSequence.prototype.Message = DictionaryDialog.prototype.Message;
FormRowTaskDocSequence.prototype.OnChange = function () { this.Message(''); };
FormRowTaskDocSequence.prototype.Args = function () {
    var v = function (id) { var e = document.getElementById(id); return e ? e.value : ''; };
    var type = document.getElementById('docType');
    var done = document.getElementById('chkPMustBeDone');
    return [type ? type.getAttribute('dbtypes') : '', v('txtCond'), v('nbXor'), v('nbLevel'), done && done.checked ? 'true' : 'false'];
};
FormRowTaskDocSequence.prototype.Close = FormRowTaskDoc.prototype.Close;
FormRowTaskDocSequence.prototype.Save = function () {
    var r = this.ajax.SaveCommit(this.Args());
    if (r.error) { this.Message(r.error.Message); return; }
    this.Close(true);
};
FormRowTaskDocSequence.prototype.Apply = function () {
    var r = this.ajax.ApplyCommit(this.Args());
    if (r.error) this.Message(r.error.Message); else this.Message('Изменения записаны');
};
FormRowTaskDocSequence.prototype.Cancel = function () {
    this.ajax.CancelCommit(this.pageId);
    this.Close(false);
};
