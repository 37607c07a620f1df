public partial class Module_Reviz_damages
{
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictNar;
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgNar;
    protected global::Infragistics.WebUI.UltraWebTab.UltraWebTab uwtRevizEditDamages;
    protected global::System.Web.UI.HtmlControls.HtmlTable tblTsNar;
    protected global::System.Web.UI.HtmlControls.HtmlTable tblTsFin;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow rowuwgNar;
}
