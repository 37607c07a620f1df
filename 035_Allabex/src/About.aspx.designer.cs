public partial class FormAbout
{
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Label version;
    protected global::System.Web.UI.WebControls.Label srv;
    protected global::System.Web.UI.WebControls.Label bd;
    protected global::System.Web.UI.WebControls.Label phone;
    protected global::System.Web.UI.HtmlControls.HtmlAnchor weblink;
    protected global::System.Web.UI.HtmlControls.HtmlAnchor emailto;
}
