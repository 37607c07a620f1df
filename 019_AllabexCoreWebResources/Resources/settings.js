// Object settings (Settings.aspx): a node of the object tree shows its properties
// (Settings.ObjectPropertyRequest); a changed field is written at once (Settings.SetPropertyValue);
// the button saves them (Settings.SaveProperties) for the user chosen in the list.
var settingsObject = null;

function ShowObjectProperties(link, text) {
    var res = Allabex.Core.WebForms.Settings.ObjectPropertyRequest(link, text);
    if (res.error) {
        alert(res.error.Message);
        return;
    }
    settingsObject = link;
    document.getElementById('propertiesTitle').innerHTML = res.value[0];
    document.getElementById('propertyGrid').innerHTML = res.value[1];
}

// The tree's object links carry the object's LINK ("...?LINK=5&...").
function ObjectTreeNodeClick(treeId, path) {
    var anchor = window.event ? (window.event.target || window.event.srcElement) : null;
    while (anchor && anchor.tagName != 'A')
        anchor = anchor.parentNode;
    var m = anchor ? /[?&]LINK=(\d+)/.exec(decodeURIComponent(anchor.getAttribute('href') || '')) : null;
    if (m)
        ShowObjectProperties(m[1], anchor.textContent);
}

// The object pages of the tree are not opened from the settings: the click shows the properties.
// The main frame loads this script too: there they open as navigator.js does.
var OpenSpecifiedPageOfNavigator = window.OpenSpecifiedPage;
window.OpenSpecifiedPage = function (url) {
    if (!document.getElementById('propertyGrid'))
        return OpenSpecifiedPageOfNavigator(url);
    var link = /[?&]LINK=(\d+)/.exec(url), title = /[?&]TITLE=([^&]*)/.exec(url);
    if (link)
        ShowObjectProperties(link[1], title ? decodeURIComponent(title[1]) : '');
};

// A value the property refuses (SetPropertyValue answers an error) is not taken: its message is shown.
function SetPropertyValue(elementId, value) {
    var res = Allabex.Core.WebForms.Settings.SetPropertyValue(elementId, value);
    if (res.error)
        alert(res.error.Message);
}

function RefreshPropertyTreejs() {
    var list = document.getElementById('cmbUserList');
    var res = Allabex.Core.WebForms.Settings.RefreshPropertyTree(list.options[list.selectedIndex].text);
    if (!res.error)
        document.getElementById('propertyGrid').innerHTML = res.value;
}

function SaveButtonClick() {
    var res = Allabex.Core.WebForms.Settings.SaveProperties(settingsObject || '');
    document.getElementById('saveResult').innerHTML = !res.error && res.value ? 'Свойства сохранены' : 'Свойства не сохранены';
}
