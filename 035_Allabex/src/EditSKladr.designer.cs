/// <summary>
/// Controls of the page's markup that its code uses.
/// </summary>
public partial class EditSKladr
{
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit CODE;
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit NAME;
    protected global::Allabex.Revizor.Web.UI.Controls.DropDownEditor SOCR;
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit P_INDEX;
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit GNINMB;
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit UNO;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictOKSM;
}
