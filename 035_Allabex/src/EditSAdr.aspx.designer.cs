/// <summary>
/// Controls of the page's markup that its code uses.
/// </summary>
public partial class Module_Dictionary_EditSAdr
{
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictOKSM;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictRegion;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictRayon;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictCity;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictNPunkt;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictStreet;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictIndex;
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit HOUSE;
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit CORP;
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit FLAT;
    protected global::Allabex.Revizor.Web.UI.Controls.DropDownEditor ADDTEXT;
}
