// Client of the dictionary field (DictionaryControl): the code and name boxes, the button that opens
// the pick dialog (Dictionary_Data.aspx with Ctl), and the calls of the control's [Method] methods
// through ControlManager (the page posted to itself with __CONTROLCALLBACK).
function DictionaryControl(id, uniqueId) {
    this.id = id;
    this.uniqueId = uniqueId;
}

DictionaryControl.prototype.Element = function () { return document.getElementById(this.id); };

DictionaryControl.prototype.PageId = function () {
    var m = /[?&]PageId=([^&]*)/i.exec(location.search);
    return m ? decodeURIComponent(m[1]) : '';
};

DictionaryControl.prototype.Call = function (method, args) {
    var xhr = new XMLHttpRequest();
    xhr.open('POST', location.href, false);
    xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
    xhr.send('__CONTROLCALLBACK=' + encodeURIComponent(this.uniqueId) + '&__CONTROLMETHOD=' + encodeURIComponent(method) +
        '&__CONTROLARGS=' + encodeURIComponent(JSON.stringify(args)));
    try { return JSON.parse(xhr.responseText); } catch (e) { return { error: xhr.status + ' ' + xhr.statusText }; }
};

// Shows the answer of SetValue/GetValues: code, name, "L:links", and runs the field's after-click script.
DictionaryControl.prototype.Show = function (values) {
    values = values || [];
    var code = document.getElementById(this.id + '_DictCode'), name = document.getElementById(this.id + '_DictName');
    if (code) code.value = values[0] || '';
    if (name) name.value = values[1] || '';
    var e = this.Element();
    if (e) {
        e.setAttribute('links', values[2] || '');
        var after = e.getAttribute('ClientOnAfterClick');
        if (after) (new Function(after))();
    }
};

DictionaryControl.prototype.Links = function () {
    var e = this.Element();
    return e ? (e.getAttribute('links') || '').replace(/^L:/i, '') : '';
};

DictionaryControl.prototype.SetLinks = function (links) {
    var r = this.Call('SetValue', [links ? 'l:' + links : ' ']);
    if (r.error) { alert(r.error); return; }
    this.Show(r.value);
};

DictionaryControl.prototype.BtnShow = function (button) {
    var e = this.Element();
    var before = e ? e.getAttribute('ClientOnBeforeClick') : null;
    if (before && (new Function(before))() === false) return false;
    var state = e ? e.getAttribute('SelectedState') || '' : '';
    var key = this.id + this.PageId();
    var url = 'Dictionary_Data.aspx?Ctl=' + encodeURIComponent(key) + '&PageId=' + encodeURIComponent(key) + '&Modal=1&Action=' +
        (/multi|picker|afterall/i.test(state) ? 'MultiSelect' : 'SingleSelect');
    DictionaryPickOpen(url);
    return false;
};

DictionaryControl.prototype.BeginEdit = function (box) { };
DictionaryControl.prototype.CancelEdit = function (box) { };
DictionaryControl.prototype.HandleKey = function (box, e) { return true; };
// A code typed into the box is looked up (SetValue with the code) when the box loses it.
DictionaryControl.prototype.EndEdit = function (box) {
    var r = this.Call('SetValue', [box.value || ' ']);
    if (!r.error) this.Show(r.value);
};
DictionaryControl.prototype.ShowExtended = function () { this.BtnShow(); };

// The pick dialog's address is taken from the site's root (this script's folder's parent), so that
// pages in sub-folders (Plugins/...) open it too.
var DictionaryRoot = document.currentScript ? document.currentScript.src.replace(/scripts\/Dict\.js.*$/i, '') : '';

// The pick dialog in a frame over the page; Data.js's CopyLinksToParent calls dictionaryPick.
function DictionaryPickOpen(url) {
    DictionaryPickClose();
    if (!/^(\w+:|\/)/.test(url)) url = DictionaryRoot + url;
    var frame = document.createElement('iframe');
    frame.id = 'pickFrame';
    frame.style.cssText = 'position:fixed;left:3%;top:10px;width:94%;height:80%;background:#fff;border:1px solid #345;z-index:950;';
    frame.src = url;
    document.body.appendChild(frame);
}

function DictionaryPickClose() {
    var f = document.getElementById('pickFrame');
    if (f) f.parentNode.removeChild(f);
}

// ctl: the key the field's list has in session (its ClientID and the page's PageId).
function dictionaryPick(ctl, links) {
    DictionaryPickClose();
    var all = document.querySelectorAll('[SelectedState]');
    for (var i = 0; i < all.length; i++) {
        var control = window[all[i].id];
        if (control && control.id + control.PageId() == ctl) { control.SetLinks(links); return; }
    }
}

// A dictionary property's button in a property editor's grid (GridUtilits.DocPropItemTemplate calls the page's
// DictDocProp_OnClick): the list (the page's PrepareLC) opens in the pick dialog, the row chosen there is the
// property's value (UpdateDocPropValue), which show() shows again. page: the page's AjaxPro class; msg: its message.
function DocPropDictPick(page, msg, show, code, doc, prop) {
    var list = ('uwgDocProp_' + code + '_' + prop + '_' + DictionaryControl.prototype.PageId()).toUpperCase();
    if (!msg(page.PrepareLC(list, code))) return;
    PickFromList(list, function (links) { if (msg(page.UpdateDocPropValue(doc, prop, 7, links))) show(); });
}

// The list a page prepared under the key list opens in the pick dialog; the row chosen there goes to chosen(links).
function PickFromList(list, chosen) {
    var previous = window.dictionaryPick;
    window.dictionaryPick = function (ctl, links) {
        window.dictionaryPick = previous;
        if (ctl != list) { previous(ctl, links); return; }
        DictionaryPickClose();
        if (links) chosen(links);
    };
    DictionaryPickOpen('Dictionary_Data.aspx?Ctl=' + encodeURIComponent(list) + '&PageId=' + encodeURIComponent(list) + '&Modal=1&Action=SingleSelect');
}

// A grid shown again as the page renders it now (the page fetched anew, its grid put in place of this one).
function GridShowAgain(grid) {
    var xhr = new XMLHttpRequest();
    xhr.open('GET', location.href, false);
    xhr.send();
    grid.outerHTML = new DOMParser().parseFromString(xhr.responseText, 'text/html').getElementById(grid.id).outerHTML;
}
