// Client of the regions map (Module_Maps), loaded through DictionaryScripts (key Maps).
// The filter and the indicators of the map are stored by the page's AJAX methods; the page
// is then read again with them.
function reload() { window.location.replace(window.location.href); }
function links(id) { var e = document.getElementById(id); return e ? (e.getAttribute('links') || '') : ''; }
function DateChanged() {
    Module_Maps.SetFilter(links('DictionaryControl_SORG'), links('DictionaryControl_SVBUDJ'),
        document.getElementById('DBegin_input').value, document.getElementById('DEnd_input').value,
        document.getElementById('periodIn_input').value, document.getElementById('periodTo_input').value,
        links('DictionaryControl_SNAR'), links('DictionaryControl_SCALC'), document.getElementById('chkByRevizRegion').checked);
    reload();
}
function listenerOfDateChanged() { DateChanged(); }
function PriznakChange() { Module_Maps.SetPriznak(document.getElementById('cmbPriznak').value); reload(); }
function chkOrg_onChange() { Module_Maps.ChangeChkOrg(document.getElementById('chkOrg').checked); reload(); }
function IndicatorsChanged() {
    var boxes = document.querySelectorAll('#lbIndicatorsShown input'), shown = [];
    for (var i = 0; i < boxes.length; i++) shown.push(boxes[i].checked ? '1' : '0');
    Module_Maps.SetIndicator(shown.join(';')); reload();
}
function AfterRefreshMap() { }
function AfterRefreshGrid() { }
