/*
 * Shows the error message held by the revision controller in session. Page_Load reads the
 * controller's ErrorMessage, turns newlines into HTML line breaks, and adjusts the title through a
 * shared helper.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Infragistics.WebUI.UltraWebGrid;
using Allabex.Revizor.DomainControllers;
using Allabex.Core.WebViews.Utils;
using Allabex.Core.Utils;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;
using Infragistics.WebUI.WebDataInput;
using Allabex.Core.WebViews;
using Allabex.Revizor.Misc;
using Allabex.Core.DomainControllers;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Core.WebControls;


public partial class ShowMessagePageCalcCheck : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected global::Allabex.Core.WebControls.KSWebToolbar toolbar;
    protected global::System.Web.UI.WebControls.Literal ErrorHTML;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// Reads and writes the shared "Controller" session entry. A value of another type makes the
    /// cast throw.
    /// </summary>
    public RevizUpdController Controller
    {
        get
        {
            return (RevizUpdController)Page.Session["Controller"];
        }
        set
        {
            Page.Session["Controller"] = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // A RevizUpdController with ErrorMessage set must be in session before this page is
        // requested. Replacing newlines with "<br />" keeps the line breaks when the Literal
        // renders.
        ErrorHTML.Text = Controller.ErrorMessage.Replace("\n", "<br />");
        Title = Allabex.Revizor.Web.UI.Utils.Misc.PadString(Title);
    }
}
