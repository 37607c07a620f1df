// Date box (KSWebDateChooser): the client events its OnInit names. A key goes into the box as typed;
// the drop button puts the focus in the box; with RedInput a changed date is shown red when the
// calendar (KSWebDateChooser.GetDayType) has it as a day off, as OnLoad colours it on the server.
function KSWebDateChooser_KeyDown(input, e) { return true; }

function KSWebDateChooserBeforeDropDown(button) {
    var input = button.previousSibling;
    if (input && input.focus) input.focus();
}

function KSWebDateChooserValueChanged(input) {
    var d = /^(\d{1,2})\.(\d{1,2})\.(\d{4})$/.exec(input.value);
    var type = d ? Allabex.Core.WebControls.KSWebDateChooser.GetDayType(+d[1], +d[2], +d[3]).value : 0;
    input.style.color = type == 1 ? 'red' : 'black';
}
