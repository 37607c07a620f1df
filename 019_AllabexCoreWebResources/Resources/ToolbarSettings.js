// Toolbar settings (ToolbarSettings.aspx): shows or hides the menu and navigator toolbars and sets
// the icon size through ToolbarSettings.SaveToolbarSettings (saved in the user's profile); the main
// frame is then built again with them. Also loaded by the main frame.
var toolbarSettingsChanged = false;

function CheckedChange() {
    toolbarSettingsChanged = true;
}

// Bits of the shown toolbars: 1 the menu toolbar, 2 the navigator toolbar.
function ShownToolbars() {
    var bits = 0;
    if (document.getElementById('MainPanel') && document.getElementById('MainPanel').checked)
        bits |= 1;
    var navigator = document.getElementById('NavigatorPanel');
    if (navigator ? navigator.checked : false)
        bits |= 2;
    return bits;
}

function SaveToolbarSettings() {
    var large = document.getElementById('LargeIcons');
    var res = Allabex.Core.WebForms.ToolbarSettings.SaveToolbarSettings(large ? large.checked : false, ShownToolbars());
    if (res.error) {
        alert(res.error.Message);
        return;
    }
    toolbarSettingsChanged = false;
    CloseToolbarSettings(true);
}

function AskBeforeClose() {
    if (toolbarSettingsChanged && confirm('Сохранить изменения настроек панели инструментов?')) {
        SaveToolbarSettings();
        return;
    }
    Allabex.Core.WebForms.ToolbarSettings.CancelChanges();
    CloseToolbarSettings(false);
}

// In the main frame's content frame: the main frame is built again when the settings were saved.
function CloseToolbarSettings(saved) {
    if (window.parent && window.parent !== window) {
        if (saved)
            window.parent.location.reload();
        else
            window.location.href = 'about:blank';
    }
}

// The toolbars of the main frame have no context menus here.
function SetContextMenuToToolbar() {
}
