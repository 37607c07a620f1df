namespace Allabex.Core.WebForms
{
    public partial class ChangePassword
    {
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.WebControls.Button BtnAccept;
    }
}
