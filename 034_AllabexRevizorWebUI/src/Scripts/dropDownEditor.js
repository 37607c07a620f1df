// Client of the drop-down editor of a grid cell (DropDownEditor, embedded as
// Allabex.Revizor.Web.UI.Scripts.dropDownEditor.js): the editor object with its drop-down offsets,
// whether its list comes from a controller, and the item selected at start (-1 - none).
function DropDownEditor(id, topPad, leftPad, useController, selectedIndex) {
    this.id = id;
    this.topPad = topPad;
    this.leftPad = leftPad;
    this.useController = useController == 1;
    this.selectedIndex = selectedIndex;
}
