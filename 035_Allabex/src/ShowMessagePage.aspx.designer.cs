public partial class ShowMessagePage
{
    protected global::System.Web.UI.WebControls.Literal ErrorHTML;
}
