/*
 * Sends any request for the default page straight on to login.aspx. Redirect, a subclass of that
 * page, offers the same jump as a method. Response.Redirect ends the response by default, so
 * nothing after the call runs or renders.
 */
using System;
using System.Windows.Forms;
using System.Web;
using System.Web.SessionState;
using AjaxPro;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Linq.Expressions;
using Allabex.Core.Data;
using Allabex.Core.DomainControllers;
using Allabex.Core;

namespace Allabex.Core.WebForms
{
    public partial class _default : System.Web.UI.Page 
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Redirect("login.aspx");
        }
    }

    public class Redirect : _default
    {
        public void RedirectTo()
        {
            Response.Redirect("login.aspx");
        }
    }
}
