// Client functions of the main frame (Navigator.aspx): pages of the tree, menu and toolbars open in
// the content frame; the about box; the logout.

// Opens a page of the tree, menu or toolbar ("Page.aspx?ARG=value&") in the content frame.
function OpenSpecifiedPage(url) {
    document.getElementById('CONTENT').src = url;
}

// A click on a button of the main frame's toolbars: the button's page or script (its Tag, as
// UltraToolBarBuilder sets it) runs here instead of a postback.
function OnToolbarItemMouseClick(toolbarId, key, event) {
    var tag = event.currentTarget.getAttribute('data-tag');
    if (!tag) return true;
    if (/^javascript:/i.test(tag)) new Function(tag.substring(11))();
    else OpenSpecifiedPage(tag);
    return false;
}

// The navigator tree marks the node that a (right) click chose.
function SetNodeSelectedOnRightClick(treeId, nodeId) {
    window.selectedNodeId = nodeId;
}

// The tree's context menu (YUI): a right click on a node shows the items that
// Navigator.ContextMenuRequest gives for the node's object (its code, node type and text); an item
// opens its page ("page@ARG1@ARG2", the arguments of the node, as the tree builds its links) in the
// content frame.
function SetContextMenuToTree(treeId) {
    var menu = new YAHOO.widget.ContextMenu(treeId + '_menu', { trigger: treeId, lazyload: true });
    menu.triggerContextMenuEvent.subscribe(function () {
        var node = $(this.contextEventTarget).closest('li'), text = node.children('a').last().text();
        var res = node.length ? Allabex.Core.WebForms.Navigator.ContextMenuRequest(node.attr('data-key'), node.attr('data-frame'), text) : {};
        var items = res.value && res.value[0] ? res.value[0].Items : [];
        var args = { LINK: node.attr('data-path'), CODE: node.attr('data-key'), TITLE: text };
        this.clearContent();
        if (!items.length) { this.cancel(); return; }
        $.each(items, function (i, item) {
            var parts = (item.PluginNameWeb || '').split('@'), url = parts[0] + '?';
            for (var j = 1; j < parts.length; j++)
                if (args[parts[j]] != null) url += parts[j] + '=' + args[parts[j]] + '&';
            menu.addItem({ text: item.Name, onclick: { fn: function () { OpenSpecifiedPage(url); } } });
        });
        this.render(document.body);
    });
}


// The about box: the application's data from Navigator.HTMLInfoApplication.
function ShowAbout() {
    var res = Allabex.Core.WebForms.Navigator.HTMLInfoApplication();
    $('#about').html(res.error ? res.error.Message : res.value).dialog({ modal: true, title: 'О программе', width: 420 });
}

// Logout: removes the user from the reg pool (Navigator.Disconnect) and returns to the login page,
// which ends the session.
function Logout() {
    Allabex.Core.WebForms.Navigator.Disconnect();
    window.location.href = 'login.aspx';
}

// The pages of the main menu open in the content frame.
$(function () {
    $('#MainMenu a').each(function () {
        if (!/^javascript:/i.test(this.getAttribute('href') || ''))
            this.target = 'CONTENT';
    });
});
