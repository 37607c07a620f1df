/// <summary>
/// Controls of the page's markup that its code uses.
/// </summary>
public partial class Module_Dictionary_EditSPerson
{
    protected global::Infragistics.WebUI.UltraWebTab.UltraWebTab uwtSPerson;
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgHist;
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgOut;
    protected global::Infragistics.WebUI.UltraWebToolbar.UltraWebToolbar toolbarOut;
    protected global::Allabex.Core.WebControls.KSWebDateChooser wdcDH;
    protected global::Allabex.Revizor.Web.UI.Controls.DropDownEditor reasonEditor;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl DictionaryControl_SOTDEL;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl DictionaryControl_SDOLG;
}
