// Client of AutoCorrControl (embedded as Allabex.Revizor.Web.UI.Scripts.autocorr.js): the method of
// filling the correspondent (AUTOCORR), the head flag (DIRECTORC) and the correspondent's
// organisation, department and employee; each change is written into the row through the control's
// SetValue [Method] (ControlManager: the page posted to itself with __CONTROLCALLBACK).
function AutoCorrControl(id, uniqueId, autocorr) {
    this.id = id;
    this.uniqueId = uniqueId;
    var self = this;
    var show = function () {
        var ddl = self.Element('ddlAutoCorr');
        if (!ddl) return;
        if (autocorr < 0) ddl.selectedIndex = -1; else ddl.value = String(autocorr);
    };
    if (document.readyState == 'loading') document.addEventListener('DOMContentLoaded', show); else show();
}

// The control's children are named beside it (the control is no naming container): the prefix of
// its own id, then the child's id.
AutoCorrControl.prototype.Element = function (child) {
    var i = this.id.lastIndexOf('_');
    return document.getElementById((i >= 0 ? this.id.substring(0, i + 1) : '') + child);
};

AutoCorrControl.prototype.Call = function (method, args) {
    var xhr = new XMLHttpRequest();
    xhr.open('POST', location.href, false);
    xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
    xhr.send('__CONTROLCALLBACK=' + encodeURIComponent(this.uniqueId) + '&__CONTROLMETHOD=' + encodeURIComponent(method) +
        '&__CONTROLARGS=' + encodeURIComponent(JSON.stringify(args)));
};

// The value of a column as the control shows it: the list's value, the box's state or the field's
// first link ("null" clears the column).
AutoCorrControl.prototype.Value = function (column) {
    switch (column) {
        case 'AUTOCORR':
            var ddl = this.Element('ddlAutoCorr');
            return ddl && ddl.selectedIndex >= 0 && ddl.value !== '' ? ddl.value : 'null';
        case 'DIRECTORC':
            var chk = this.Element('chkDirectorC');
            return chk && chk.checked ? 'true' : 'false';
        default:
            var ids = { S_ORGC: 'dictOrgC', S_OTDELC: 'dictOtdelC', S_PERSONC: 'dictPersonC' };
            var field = this.Element(ids[column]);
            var links = field ? (field.getAttribute('links') || '').replace(/^L:/i, '') : '';
            return links ? links.split(';')[0] : 'null';
    }
};

AutoCorrControl.prototype.onChange = function (column) {
    this.Call('SetValue', [column, this.Value(column)]);
    var e = document.getElementById(this.id);
    var after = e ? e.getAttribute('ClientOnAfterClick') : '';
    if (after) (new Function(after))();
};

// Delete and Backspace clear the method (no filling).
AutoCorrControl.prototype.ddlAutoCorr_KeyDown = function (e) {
    var key = e.keyCode || e.which;
    if (key == 46 || key == 8) {
        this.Element('ddlAutoCorr').selectedIndex = -1;
        this.onChange('AUTOCORR');
        return false;
    }
    return true;
};
