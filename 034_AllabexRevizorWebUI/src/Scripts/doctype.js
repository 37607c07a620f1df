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
