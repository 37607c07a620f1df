/// <summary>
/// Controls of the page's markup that its code uses.
/// </summary>
public partial class EditSDocprop
{
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit CODE;
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit NAME;
    protected global::System.Web.UI.WebControls.DropDownList TYPE;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictChooseDict;
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit txtList;
}
