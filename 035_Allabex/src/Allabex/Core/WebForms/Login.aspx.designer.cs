namespace Allabex.Core.WebForms
{
    public partial class Login
    {
        protected global::System.Web.UI.WebControls.TextBox user;
        protected global::System.Web.UI.WebControls.TextBox password;
        protected global::System.Web.UI.WebControls.Button BtnAccept;
    }
}
