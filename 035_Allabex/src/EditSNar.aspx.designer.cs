/// <summary>
/// Controls of the page's markup that its code uses.
/// </summary>
public partial class EditSNar
{
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit CODE;
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit NAME;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictNPA_Nar;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictNPA_Otv;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictRespons;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictWork;
}
