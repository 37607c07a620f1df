/*
 * GridUtils: the grid script that the list pages and KSGrid load through WebResourceHelper
 * ("Allabex.Core.WebResources.dll", "GridUtils", "js"). No page script of this repository calls a
 * function of it (the grid settings are saved through the pages' SaveGridSettings AjaxPro methods
 * and GridUtilsHandler.axd), so it holds none.
 */
