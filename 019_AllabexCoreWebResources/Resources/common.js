// Common client functions of the pages (Allabex.Core.WebResources).

// Opens a page in a modal jQuery UI dialog; the page returns its value through
// window.parent.CloseModalWindow(value), which calls onClose(value).
function ShowModalWindow(url, title, width, height, onClose) {
    var frame = $('<iframe frameborder="0" style="width:100%;height:100%"></iframe>').attr('src', url);
    var dlg = $('<div></div>').append(frame).dialog({
        modal: true, title: title || '', width: width || 400, height: height || 300,
        close: function () { dlg.remove(); }
    });
    window.CloseModalWindow = function (value) {
        window.CloseModalWindow = null;
        dlg.dialog('close');
        if (onClose)
            onClose(value);
    };
}

// Returns a value from a page opened by ShowModalWindow (or by showModalDialog).
function ReturnModalValue(value) {
    window.returnValue = value;
    if (window.parent && window.parent !== window && window.parent.CloseModalWindow)
        window.parent.CloseModalWindow(value);
    else
        window.close();
}
