/// <summary>
/// Controls of the page's markup that its code uses.
/// </summary>
public partial class Module_Dictionary_EditSCalc
{
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit CODE;
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit NAME;
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit FORMULA;
    protected global::System.Web.UI.WebControls.DropDownList TYPE;
    protected global::System.Web.UI.WebControls.DropDownList AUTOPERSON;
    protected global::System.Web.UI.WebControls.CheckBox chbAUTOPERSON;
    protected global::System.Web.UI.WebControls.CheckBox RECALC;
    protected global::System.Web.UI.WebControls.CheckBox LATER;
    protected global::Allabex.Revizor.Web.UI.Controls.WebDatePeriod DH;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl DictionaryControl_SWORK;
    protected global::System.Web.UI.WebControls.HiddenField hfAction;
}
