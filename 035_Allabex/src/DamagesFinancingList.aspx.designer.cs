public partial class FinanceList
{
    protected global::Allabex.Core.WebControls.KSWebToolbar toolBar;
    protected global::System.Web.UI.WebControls.DropDownList cmbStatus;
    protected global::System.Web.UI.WebControls.CheckBox chkFinOnly;
    protected global::Allabex.Core.WebControls.KSWebDateChooser prdFinancDBEgin;
    protected global::Allabex.Core.WebControls.KSWebDateChooser prdFinancDEnd;
    protected global::Infragistics.WebUI.Misc.WebAsyncRefreshPanel WebAsyncRefreshPanel5;
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgDamagesFinancing;
    protected global::Allabex.Revizor.Web.UI.Controls.NavigatorFooterToolBar NavigatorFooterToolBar1;
}
