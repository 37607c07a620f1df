namespace Allabex.Revizor.Web.UI.Dictionaries
{
    /// <summary>
    /// Controls of EditSInfo.aspx that the page's code uses.
    /// </summary>
    public partial class Module_Dictionary_EditSInfo
    {
        protected global::Infragistics.WebUI.UltraWebTab.UltraWebTab uwt;
        protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgDocProp;
    }
}
