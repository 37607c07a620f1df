namespace Allabex.Core.WebForms
{
	public partial class ToolbarSettings
	{
		protected global::System.Web.UI.WebControls.Label TextBox1;

		protected global::System.Web.UI.WebControls.CheckBox MainPanel;

		protected global::System.Web.UI.WebControls.CheckBox NavigatorPanel;

		protected global::Infragistics.WebUI.UltraWebNavigator.UltraWebTree MenuSettingsTree;

		protected global::System.Web.UI.WebControls.CheckBox LargeIcons;

		protected global::System.Web.UI.WebControls.Button btExecute;

		protected global::System.Web.UI.WebControls.Button btExit;

		protected global::System.Web.UI.HtmlControls.HtmlForm form1;
	}
}
