// Client of WebDatePeriod (embedded as Allabex.Revizor.Web.UI.Scripts.dateperiod.js): the two date
// choosers of the period; a change of either (or leaving it) runs the page's ClientOnAfterChange script.
function WebDatePeriod(id) {
    this.id = id;
}

WebDatePeriod.prototype.Changed = function () {
    var e = document.getElementById(this.id);
    var after = e ? e.getAttribute('ClientOnAfterChange') : '';
    if (after) (new Function(after))();
};

WebDatePeriod.prototype.DBegin_OnBlur = WebDatePeriod.prototype.DEnd_OnBlur =
    WebDatePeriod.prototype.DBegin_ValueChanged = WebDatePeriod.prototype.DEnd_ValueChanged = function () { this.Changed(); };
WebDatePeriod.prototype.DBegin_InitializeDateChooser = WebDatePeriod.prototype.DEnd_InitializeDateChooser = function () { };
