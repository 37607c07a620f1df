// Fields of the controls of Perfect.aspx (performed work: formalisation tasks and the calculation).

public partial class Module_Reviz_Perfect
{
    protected global::System.Web.UI.WebControls.DropDownList cmbOrgc;
    protected global::Allabex.Revizor.Web.UI.Controls.TaskGridControl gridFormalize;
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid gridCalc;
    protected global::Infragistics.WebUI.UltraWebToolbar.UltraWebToolbar tsCalc;
}
