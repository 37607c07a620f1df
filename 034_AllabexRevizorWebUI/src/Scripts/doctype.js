// Client of DocTypesControl (embedded as Allabex.Revizor.Web.UI.Scripts.doctype.js): a click on one
// of its boxes (internal, incoming, outgoing) keeps the mask in the element's dbtypes attribute and
// runs the page's ClientOnAfterClick script (which writes the mask into the page's row).
function DocTypeControl(id) {
    this.id = id;
}

DocTypeControl.prototype.Mask = function () {
    var boxes = document.querySelectorAll('#' + this.id + ' input[type=checkbox]'), bits = [1, 2, 4], mask = 0;
    for (var i = 0; i < boxes.length && i < bits.length; i++) if (boxes[i].checked) mask |= bits[i];
    return mask;
};

DocTypeControl.prototype.OnChange = function () {
    var e = document.getElementById(this.id);
    if (!e) return;
    var mask = this.Mask();
    e.setAttribute('dbtypes', String(mask));
    var after = e.getAttribute('ClientOnAfterClick');
    if (after) (new Function(after))();
};

// Draws the boxes for the direction filter of a kind as DocTypesControl.CreateControls does on load
// (a single direction locks all three; 0 leaves them free) and keeps the mask as a click does.
DocTypeControl.prototype.SetFilter = function (filter) {
    var e = document.getElementById(this.id);
    if (!e) return;
    var boxes = e.querySelectorAll('input[type=checkbox]'), bits = [1, 2, 4], mask = parseInt(e.getAttribute('dbtypes'), 10) || 0;
    filter = parseInt(filter, 10) || 0;
    var single = filter == 1 || filter == 2 || filter == 4;
    for (var i = 0; i < boxes.length && i < bits.length; i++) {
        boxes[i].disabled = filter != 0 && (single || (filter & bits[i]) != bits[i]);
        boxes[i].checked = ((mask & bits[i]) == bits[i] && !boxes[i].disabled) || filter == bits[i];
    }
    this.OnChange();
};
