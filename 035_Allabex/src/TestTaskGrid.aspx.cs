/*
 * Page code-behind with an empty load handler and no server-side behavior.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Plugins_TestTaskGrid : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
