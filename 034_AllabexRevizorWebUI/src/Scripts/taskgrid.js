// Client of the task grid (TaskGridControl): the tasks of an audit and their documents. The toolbar
// creates, edits, deletes and prints a document through the control's TaskGridControl_OnClientEvent
// ("action;id;args"); a new or edited document opens in the document form, and the page is shown
// anew when the form closes.
function TaskGrid(options) {
    if (typeof options == 'string') options = JSON.parse(options);
    for (var key in options) this[key] = options[key];
}

// The grid of the control (its id ends with the control's id and "_uwg").
TaskGrid.prototype.Grid = function () {
    return document.querySelector('[id$="' + this.id + '_uwg"]');
};

TaskGrid.prototype.Call = function (action, args) {
    var res = TaskGridControl.TaskGridControl_OnClientEvent([action, this.id].concat(args).join(';'));
    if (res.error) { alert(res.error.Message || res.error); return null; }
    var result = res.value ? JSON.parse(res.value) : null;
    if (result && result.error) { alert(decodeURIComponent(result.error)); return null; }
    return result;
};

// The chosen row of the grid: {link, task}; the grid's rows are its tasks (S_TASK), their child
// rows the documents (task: false).
TaskGrid.prototype.Selected = function () {
    var grid = this.Grid();
    if (!grid) return null;
    var child = grid.getAttribute('data-child');
    if (child) return { link: child, task: false };
    var sel = document.getElementById(grid.id + '_sel');
    var row = sel && sel.value !== '' ? document.getElementById(grid.id + '_r_' + sel.value.split(',')[0]) : null;
    return row ? { link: row.getAttribute('data-link'), task: true } : null;
};

TaskGrid.prototype.LegalTasks = function () {
    var e = document.getElementById(this.id);
    return e ? (e.getAttribute('legaltasks') || '').split(',') : [];
};

TaskGrid.prototype.Refresh = function () {
    document.forms[0].submit();
};

TaskGrid.prototype.OpenForm = function (link, isNew) {
    var m = /[?&]PageId=([^&]*)/i.exec(location.search);
    var url = 'FormUpdDocuments.aspx?PageID=' + (m ? m[1] : '') + '&DocumentLink=' + link + (isNew ? '&New=1' : '');
    var form = window.open(url, 'TaskDocument', 'width=900,height=700');
    var self = this;
    var wait = setInterval(function () {
        if (!form || form.closed) { clearInterval(wait); self.Refresh(); }
    }, 500);
};

// The dialog of the kinds the control keeps under key (Dictionary_Data); the kind chosen makes the
// new document ('init'), which then opens.
TaskGrid.prototype.ChooseKind = function (key, link) {
    var self = this, pick = window.dictionaryPick;
    window.dictionaryPick = function (ctl, links) {
        if (ctl != key) return pick(ctl, links);
        window.dictionaryPick = pick;
        var result = links ? self.Call('init', [links.split(';')[0], link]) : null;
        if (result) self.OpenForm(result.link, true);
        DictionaryPickClose();
    };
    DictionaryPickOpen('Dictionary_Data.aspx?Ctl=' + encodeURIComponent(key) + '&PageId=' + encodeURIComponent(key) + '&Modal=1&Action=SingleSelect');
};

TaskGrid.prototype.tsToolbar_OnClick = function (toolbarId, key, evnt) {
    var row = this.Selected(), result;
    switch (key) {
        case 'new':
            var tasks = this.LegalTasks();
            var stask = row && row.task ? row.link : tasks.length == 1 ? tasks[0] : null;
            if (!stask) { alert('Выберите задачу.'); return false; }
            // Whether the task has a document to create now (the "info" answer).
            result = this.Call('info', [stask, 0, 0]);
            if (!result) return false;
            if (result.value != 'True') { alert('Новый документ задачи не предусмотрен.'); return false; }
            var state = new Date().getTime(), link = row && !row.task ? row.link : 0;
            result = this.Call('new', [stask, link, 0, state]);
            // A task with two or more kinds of document: the kind is chosen first.
            if (result && result.showDialog) this.ChooseKind(result.listID + state, link);
            else if (result) this.OpenForm(result.link, true);
            break;
        case 'edit':
            if (!row || row.task) { alert('Выберите документ.'); return false; }
            result = this.Call('edit', [row.link, 0, 0]);
            if (result) this.OpenForm(row.link, false);
            break;
        case 'delete':
            if (!row || row.task) { alert('Выберите документ.'); return false; }
            if (!confirm('Удалить документ?')) return false;
            if (this.Call('delete', [row.link])) this.Refresh();
            break;
        case 'print':
            if (!row || row.task) { alert('Выберите документ.'); return false; }
            result = this.Call('print', [row.link]);
            if (result && result.path) window.open(result.path);
            break;
    }
    return false;
};

TaskGrid.prototype.taskGrid_DblClickHandler = function () { return this.tsToolbar_OnClick(null, 'edit'); };
TaskGrid.prototype.taskGrid_AfterColumnSizeChangeHandler = function () { };
TaskGrid.prototype.taskGrid_AfterSelectChangeHandler = function () { };
TaskGrid.prototype.taskGrid_InitializeLayoutHandler = function () { };
TaskGrid.prototype.taskGrid_AfterRowActivateHandler = function () { };
TaskGrid.prototype.taskGrid_KeyDownHandler = function () { };
TaskGrid.prototype.taskGrid_BeforeRowDeleteHandler = function () { };
