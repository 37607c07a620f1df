// Client of the replace form (FormReplace.aspx): the dictionary, the rows to replace and the row that
// takes their place are picked in the three dictionary fields; ListUtilsHandler.axd (action replace)
// moves every reference and, when asked, deletes the replaced rows.
function FormReplace() {
    var m = /[?&]PageId=([^&]*)/i.exec(location.search);
    this.pageId = m ? decodeURIComponent(m[1]) : '';
}

FormReplace.prototype.Message = function (text) { document.getElementById('replaceMessage').textContent = text || ''; };

FormReplace.prototype.Links = function (id) { return window[id] ? window[id].Links() : ''; };

// A new dictionary: its lists for the two other fields, which are emptied.
FormReplace.prototype.ChooseDict_AfterClick = function () {
    var link = this.Links('dictChooseDict');
    if (!link) return;
    var r = Module_FormReplace.dictChooseDict_AfterClick(parseInt(link, 10), this.pageId);
    if (r.error) { this.Message(r.error.Message); return; }
    dictReplaceFrom.Show([]);
    dictReplaceTo.Show([]);
    this.Message('');
};

FormReplace.prototype.From_BeforeClick = function () {
    if (!this.Links('dictChooseDict')) { this.Message('Выберите справочник'); return false; }
    var to = this.Links('dictReplaceTo');
    if (to) Module_FormReplace.dictReplaceFrom_BeforeCallDictionary(parseInt(to, 10), this.pageId);
    return true;
};

FormReplace.prototype.To_BeforeClick = function () {
    if (!this.Links('dictChooseDict')) { this.Message('Выберите справочник'); return false; }
    var from = this.Links('dictReplaceFrom');
    if (from) Module_FormReplace.dictReplaceTo_BeforeCallDictionary(from, this.pageId);
    return true;
};

FormReplace.prototype.Replace = function () {
    var dict = this.Links('dictChooseDict'), from = this.Links('dictReplaceFrom'), to = this.Links('dictReplaceTo');
    if (!dict || !from || !to) { this.Message('Выберите справочник, заменяемые записи и запись для замены'); return; }
    var del = document.getElementById('chbDelete').checked;
    var xhr = new XMLHttpRequest();
    xhr.open('GET', 'ListUtilsHandler.axd?pageid=' + encodeURIComponent(this.pageId) + '&action=replace&dict=' + dict +
        '&from=' + encodeURIComponent(from) + '&to=' + to + '&delete=' + del, false);
    xhr.setRequestHeader('ListUtilsHandler', '1');
    xhr.send(null);
    var r;
    try { r = JSON.parse(xhr.responseText); } catch (e) { r = { error: xhr.status + ' ' + xhr.statusText }; }
    if (r.error) { this.Message(r.error); return; }
    if (r.value && r.value.charAt(0) == '#') { this.Message(r.value.substring(1)); return; }
    dictReplaceFrom.Show([]);
    this.Message('Замена выполнена');
};

FormReplace.prototype.Close = function () {
    if (window.parent != window && window.parent.dictionaryList) window.parent.dictionaryList.EditClosed(false);
    else window.close();
};
