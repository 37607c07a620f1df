// Client of the drop-down editor of a grid cell (DropDownEditor, embedded as
// Allabex.Revizor.Web.UI.Scripts.dropDownEditor.js): the editor object with its drop-down offsets,
// whether its list comes from a controller, and the item selected at start (-1 - none).
function DropDownEditor(id, topPad, leftPad, useController, selectedIndex) {
    this.id = id;
    this.topPad = topPad;
    this.leftPad = leftPad;
    this.useController = useController == 1;
    this.selectedIndex = selectedIndex;
    // A text typed into the box goes to the field's after-change handler (ClientOnAfterChange, a
    // function's name).
    document.addEventListener('change', function (e) {
        var after = e.target.id == id + '_txt' ? document.getElementById(id).getAttribute('ClientOnAfterChange') : '';
        if (after) (new Function('value', after + '(value);'))(e.target.value);
    });
}
