public partial class ComplexChoice
{
    protected global::System.Web.UI.WebControls.Panel Panel1;
}
