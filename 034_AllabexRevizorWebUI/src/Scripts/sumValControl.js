// Client of SumValControl (embedded as Allabex.Revizor.Web.UI.Scripts.sumValControl.js): the currency
// picker and the sum in currency, tied to the page's date chooser and sum editor (InitEx); a change of
// any of them runs the control's ClientOnAfterClick script.
function SumValControl(id, wdcId, wceId) {
    this.id = id;
    this.wdcId = wdcId;
    this.wceId = wceId;
}

SumValControl.prototype.Changed = function () {
    var e = document.getElementById(this.id);
    var after = e ? e.getAttribute('ClientOnAfterClick') : '';
    if (after) (new Function(after))();
};

SumValControl.prototype.dictVal_AfterClick = SumValControl.prototype.cbSumVal_ValueChanged =
    SumValControl.prototype.dt_ValueChanged = SumValControl.prototype.cbSum_ValueChanged = function () { this.Changed(); };
SumValControl.prototype.cbSumVal_InitHandler = function () { };
