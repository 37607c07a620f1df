/*
 * Displays the connection error text that RegManager returns for the "web" key, placed as is into
 * ErrorHTML when the page loads.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Allabex.Core.DomainControllers;
using Allabex.Core;

public partial class ShowMessagePage : System.Web.UI.Page 
{
    protected void Page_Load(object sender, EventArgs e)
    {
        ErrorHTML.Text = Allabex.Core.DomainControllers.RegManager.Instance.GetErrorConnect("web");
    }
}
