// Client of the footer bar of a list (NavigatorFooterToolBar, embedded as
// Allabex.Revizor.Web.UI.Scripts.footerbar.js): the bar object and the paging calls of its buttons.
// The grid shows all its rows on one page, so the paging calls have no page to go to.
function NavigatorFooterToolBar(id, uniqueId) {
    this.id = id;
    this.uniqueId = uniqueId;
}

function PageFirst(grid) { }
function PagePrev(toolbar, grid) { }
function PageNext(grid) { }
function PageLast(grid) { }
function PageNumber_onKeypress(grid) { return true; }
