/*
 * GridUtils: the grid script that the list pages and KSGrid load through WebResourceHelper
 * ("Allabex.Core.WebResources.dll", "GridUtils", "js"). The grid settings are saved through the
 * pages' SaveGridSettings AjaxPro methods and GridUtilsHandler.axd; the pages name
 * GridUtils.gridDT_KeyDown as the key handler (EditKeyDown) of the date box that edits their grids'
 * dates (GridUtilits.SetColumnToDate).
 */
var GridUtils = {
    // Enter ends the edit of the date (the box takes it, as on leaving it) instead of submitting the page's form.
    gridDT_KeyDown: function (box, e) {
        if (e.keyCode == 13) { e.preventDefault(); box.blur(); }
    }
};
