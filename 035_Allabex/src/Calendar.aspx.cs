/*
 * Page with no logic of its own: it declares the kscalendar control and the form, and gives typed
 * access to the request's profile and application instance.
 */
using System;

public class Calendar : global::System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected global::Allabex.Core.WebForms.Calendar kscalendar;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }

    protected global::ASP.global_asax ApplicationInstance
    {
        get
        {
            return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
       
    }
}
