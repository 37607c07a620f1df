/*
 * Registers the jQuery and blockUI script includes, then sets up and binds a dictionary control
 * and subscribes an empty handler to the document control's client events. This runs on every
 * request, postbacks included.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Misc;

public partial class Plugins_test : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        ClientScriptManager cs = Page.ClientScript;
        System.Type ob = this.GetType();
        // The registration checks are keyed on the page type plus a name, so each script include
        // is emitted once even if this code runs again.
        if (!(cs.IsClientScriptIncludeRegistered(ob,"jQuery")))
        {
            cs.RegisterClientScriptInclude(ob, "jQuery", ResolveClientUrl("~/scripts/jquery-1.3.2.min.js"));
        }
        if (!(cs.IsClientScriptIncludeRegistered(ob,"ProgressBlock")))
        {
            cs.RegisterClientScriptInclude(ob, "ProgressBlock", ResolveClientUrl("~/scripts/jquery.blockui.js"));
        }

        DictionaryControl1.Code = "DICTIONARY_SPLAN";
        DictionaryControl1.Action = SelectListAction.NotInActions;
        DictionaryControl1.DataBind();
        // The handler is attached on each load because event subscriptions do not survive between
        // requests.
        DocumentControl1.onClientEvent +=
            new FilesDropDownButtonControl.Event(DocumentControl1_onEvent);
    }
    void DocumentControl1_onEvent(FilesDropDownButtonControl.ClientEvents e)
    {
    }
}
