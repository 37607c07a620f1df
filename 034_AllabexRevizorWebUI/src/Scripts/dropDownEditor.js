// Client of the drop-down editor of a grid cell (DropDownEditor, embedded as
// Allabex.Revizor.Web.UI.Scripts.dropDownEditor.js): the editor object with its drop-down offsets,
// whether its list comes from a controller, and the item selected at start (-1 - none).
function DropDownEditor(id, topPad, leftPad, useController, selectedIndex) {
    this.id = id;
    this.topPad = topPad;
    this.leftPad = leftPad;
    this.useController = useController == 1;
    this.selectedIndex = selectedIndex;
    var self = this;
    // The list shows the stored value chosen (none: any earlier value can be picked).
    document.addEventListener('DOMContentLoaded', function () {
        var list = document.getElementById(id + '_ddl');
        if (list) list.selectedIndex = selectedIndex;
    });
    // A grid cell of the editor's column (data-editor) that had the focus last is the field the list fills.
    document.addEventListener('focusin', function (e) {
        if (e.target.getAttribute('data-editor') == id) self.field = e.target;
    });
    document.addEventListener('change', function (e) {
        var box = document.getElementById(id + '_txt');
        // An earlier value picked in the list goes into the box and the field, as if typed there.
        if (e.target.id == id + '_ddl') {
            var field = self.field || box;
            box.value = field.value = e.target.options[e.target.selectedIndex].text;
            field.dispatchEvent(new Event('change', { bubbles: true }));
            return;
        }
        if (e.target != box && e.target.getAttribute('data-editor') != id) return;
        // A text typed into the box goes to the field's after-change handler (ClientOnAfterChange, a
        // function's name).
        var after = e.target == box ? document.getElementById(id).getAttribute('ClientOnAfterChange') : '';
        if (after) (new Function('value', after + '(value);'))(e.target.value);
        // A text typed is remembered for the list (AddValue; the controller's key is the id and the page's PageId).
        if (self.useController)
            DropDownEditorModule.AddValue(e.target.value, id + decodeURIComponent((/[?&]PageId=([^&]*)/i.exec(location.search) || ['', ''])[1]));
    });
}
