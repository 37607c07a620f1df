namespace Allabex.Core.WebForms
{
    public partial class Settings
    {
        protected global::Infragistics.WebUI.UltraWebNavigator.UltraWebTree trObjectTree;
        protected global::System.Web.UI.WebControls.DropDownList cmbUserList;
        protected global::Allabex.Core.WebControls.PropertyGrid pg1;
        protected global::System.Web.UI.WebControls.Button OkButton;
    }
}
