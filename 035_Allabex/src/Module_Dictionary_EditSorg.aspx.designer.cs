/// <summary>
/// Controls of the page's markup that its code uses.
/// </summary>
public partial class Module_Dictionary_EditSorg
{
    protected global::Infragistics.WebUI.UltraWebTab.UltraWebTab uwtSOrg;
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgHist;
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgRegion;
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgRNorm;
    protected global::Infragistics.WebUI.Misc.WebAsyncRefreshPanel uwgRegionRefreshPanel;
    protected global::Allabex.Core.WebControls.KSWebDateChooser wdcDH;
}
