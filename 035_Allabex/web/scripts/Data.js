// Client of the dictionary list (Dictionary_Data.aspx): the chosen row, adding and editing a row in
// a dialog frame (ListUtilsHandler.axd gives the edit page), deleting, the filter form
// (FilterListHandler.axd, FormParams.aspx), the grid's columns (FormDataColumnsSettings.aspx), the
// order of the rows and, in a pick dialog, the return of the chosen rows to the calling field.
var dictionaryList = (function () {
    function query(name) {
        var m = new RegExp('[?&]' + name + '=([^&]*)', 'i').exec(location.search);
        return m ? decodeURIComponent(m[1]) : '';
    }
    function pageId() { return query('PageId'); }
    // The list handler's messages carry their line breaks as "\n" (ListUtilsHandler); innerText shows them as breaks.
    function message(text) { var m = document.getElementById('listMessage'); if (m) m.innerText = (text || '').replace(/\\n/g, '\n'); }
    function rows() { return document.querySelectorAll('tr[data-link]'); }
    var selected = null;

    function select(tr) {
        var all = rows();
        for (var i = 0; i < all.length; i++) all[i].className = '';
        tr.className = 'selected';
        selected = tr;
    }
    function selectedLink() { return selected ? selected.getAttribute('data-link') : null; }
    // Rows ticked in the selection column (CHECKED) of a multi-select list, else the chosen row.
    function selectedLinks() {
        var links = [], all = rows();
        for (var i = 0; i < all.length; i++) {
            var box = all[i].querySelector('input[type=checkbox][name$="$CHECKED"]');
            if (box && box.checked) links.push(all[i].getAttribute('data-link'));
        }
        if (links.length == 0 && selectedLink()) links.push(selectedLink());
        return links;
    }
    function send(method, url, header, body) {
        var xhr = new XMLHttpRequest();
        xhr.open(method, url, false);
        xhr.setRequestHeader(header, '1');
        if (body) xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
        xhr.send(body || null);
        try { return JSON.parse(xhr.responseText); } catch (e) { return { error: xhr.status + ' ' + xhr.statusText }; }
    }
    function listUtils(action, args) {
        return send('GET', 'ListUtilsHandler.axd?pageid=' + encodeURIComponent(pageId()) + '&action=' + action + (args ? '&' + args : ''), 'ListUtilsHandler');
    }
    function filterList(action) {
        return send('POST', 'FilterListHandler.axd', 'FilterListHandler', 'pageid=' + encodeURIComponent(pageId()) + '&action=' + action);
    }
    var onDialogClosed = null;
    function openDialog(url, height, closed) {
        closeDialog();
        onDialogClosed = closed;
        var cover = document.createElement('div');
        cover.id = 'dialogCover';
        cover.style.cssText = 'position:fixed;left:0;top:0;right:0;bottom:0;background:rgba(0,0,0,0.3);z-index:900;';
        var frame = document.createElement('iframe');
        frame.id = 'dialogFrame';
        frame.name = 'dialogFrame';
        var h = /pc$/.test(String(height)) ? '90%' : (Math.max(parseInt(height, 10) || 0, 200) + 80) + 'px';
        // no taller than the window it opens in (a pick dialog's list is short of it): the edit page then scrolls to its buttons
        frame.style.cssText = 'position:fixed;left:5%;top:20px;width:90%;height:' + h + ';max-height:calc(100% - 40px);background:#fff;border:1px solid #345;z-index:901;';
        frame.src = url;
        document.body.appendChild(cover);
        document.body.appendChild(frame);
    }
    function closeDialog() {
        var f = document.getElementById('dialogFrame'), c = document.getElementById('dialogCover');
        if (f) f.parentNode.removeChild(f);
        if (c) c.parentNode.removeChild(c);
    }
    function reload() { location.href = location.href; }

    var list = {
        Select: select,
        SelectedLinks: selectedLinks,
        // Adds (action New) or edits (Edit) a row in the dialog of its edit page.
        Edit: function (action) {
            var link = selectedLink();
            if (action == 'Edit' && !link) { message('Выберите запись'); return; }
            var r = listUtils(action, 'link=' + (link || 0) + '&linkSelf=0');
            if (r.error) { message(r.error); return; }
            openDialog(r.page + '?PageId=' + encodeURIComponent(pageId()), r.height, function (saved) { if (saved) reload(); });
        },
        // Called by the edit page when it closes.
        EditClosed: function (saved) {
            var closed = onDialogClosed;
            closeDialog();
            if (closed) closed(saved);
        },
        Delete: function () {
            var link = selectedLink();
            if (!link) { message('Выберите запись'); return; }
            if (!confirm('Удалить запись?')) return;
            var r = listUtils('delete', 'link=' + link);
            if (r.error) { message(r.error); return; }
            if (r.value && r.value.charAt(0) == '#') { message(r.value.substring(1)); return; }
            reload();
        },
        Filter: function () {
            var r = filterList('prepare');
            if (r.error) { message(r.error); return; }
            openDialog('FormParams.aspx?PageId=' + encodeURIComponent(pageId()), r.value, function (ok) {
                if (!ok) return;
                var s = filterList('set');
                if (s.error) message(s.error); else reload();
            });
        },
        ClearFilter: function () {
            var r = filterList('clear');
            if (r.error) message(r.error); else reload();
        },
        // The grid's current settings (its columns as data-columns holds them) are handed to the
        // page (PrepareColumns) before the dialog shows them.
        Columns: function () {
            var grid = document.querySelector('[data-columns]');
            var columns = grid ? JSON.parse(grid.getAttribute('data-columns')) : [];
            var parts = [];
            for (var i = 0; i < columns.length; i++) {
                var c = columns[i];
                parts.push([c.key, c.index, c.width, '', c.sort, c.hidden ? 'false' : 'true', 'false'].join('@'));
            }
            list.columns = columns;
            var r = Dictionary_Data.PrepareColumns(pageId(), '1;Band_' + parts.length + ';' + parts.join(';'));
            if (r.error) { message(r.error.Message); return; }
            openDialog('FormDataColumnsSettings.aspx?PageId=' + encodeURIComponent(pageId()), 300, function (ok) { if (ok) reload(); });
        },
        // status 1 - up, 2 - down (ReorderStatus).
        Reorder: function (status) {
            var link = selectedLink();
            if (!link) { message('Выберите запись'); return; }
            var r = Dictionary_Data.ReorderRow(0, parseInt(link, 10), status, pageId());
            if (r.error) message(r.error.Message); else reload();
        },
        Query: query
    };
    document.addEventListener('DOMContentLoaded', function () {
        var all = rows();
        for (var i = 0; i < all.length; i++) {
            all[i].addEventListener('click', function () { select(this); });
        }
        var links = document.getElementById('LINKS');
        if (links && links.value) {
            var first = document.querySelector('tr[data-link="' + links.value.split(',')[0] + '"]');
            if (first) select(first);
            // The field's current links open marked in the selection column (a multi-select list).
            var linked = links.value.split(',');
            for (var l = 0; l < linked.length; l++) {
                var box = document.querySelector('tr[data-link="' + linked[l] + '"] input[type=checkbox][name$="$CHECKED"]');
                if (box) box.checked = true;
            }
        }
        if (!selected && all.length > 0) select(all[0]);
    });
    return list;
}());

function uwgDictionary_DblClickHandler() {
    if (dictionaryList.Query('Ctl')) CopyLinksToParent(); else dictionaryList.Edit('Edit');
}

function uwgDictionary_DblClickOneSelectHandler() { CopyLinksToParent(); }

// Close of a pick dialog without a choice.
function ClosePick() {
    var caller = window.parent != window ? window.parent : null;
    if (caller && caller.DictionaryPickClose) caller.DictionaryPickClose(); else window.close();
    return false;
}

// Pick dialog: gives the chosen rows to the field that opened it (its window's dictionaryPick).
function CopyLinksToParent() {
    var links = dictionaryList.SelectedLinks();
    var caller = window.opener || (window.parent != window ? window.parent : null);
    if (caller && caller.dictionaryPick)
        caller.dictionaryPick(dictionaryList.Query('Ctl'), links.join(';'));
    return false;
}

// A pick dialog shown in a frame closes the frame where a window would close.
if (window.parent != window) window.close = ClosePick;
