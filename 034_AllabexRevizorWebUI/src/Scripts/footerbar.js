// Client of the footer bar of a list (NavigatorFooterToolBar, embedded as
// Allabex.Revizor.Web.UI.Scripts.footerbar.js): the bar object and the paging calls of its buttons.
// The grid (the calls' last argument) is paged as its own pager pages it: a postback "page:<n>", sent
// without __doPostBack, which gives up on a list whose form refuses a submit (onsubmit="return
// false;"); a grid shown on one page has no pager and nothing to go to.
function NavigatorFooterToolBar(id, uniqueId) {
    this.id = id;
    this.uniqueId = uniqueId;
}

function PagerOf(grid) { return grid && document.getElementById(grid.id + '_pager'); }
function PageCurrent(grid) { var p = PagerOf(grid); return p ? +p.getElementsByTagName('b')[0].innerHTML : 1; }

function PageGo(grid, page) {
    var p = PagerOf(grid);
    if (!p) return;
    page = Math.min(Math.max(page, 1), p.querySelectorAll('a,b').length);
    if (!page || page == PageCurrent(grid)) return;
    theForm.__EVENTTARGET.value = document.getElementById(grid.id + '_sel').name;
    theForm.__EVENTARGUMENT.value = 'page:' + page;
    theForm.submit();
}

function PageFirst(grid) { PageGo(grid, 1); }
function PagePrev(toolbar, grid) { grid = arguments[arguments.length - 1]; PageGo(grid, PageCurrent(grid) - 1); }
function PageNext(grid) { PageGo(grid, PageCurrent(grid) + 1); }
function PageLast(grid) { PageGo(grid, Infinity); }

// The page number box: Enter goes to the page typed; any other key is typed.
function PageNumber_onKeypress(toolbar, grid) {
    var e = window.event;
    if (!e || e.keyCode != 13) return true;
    PageGo(arguments[arguments.length - 1], parseInt(e.target.value, 10));
    return false;
}
