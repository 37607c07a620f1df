/// <summary>
/// Controls of the page's markup that its code uses.
/// </summary>
public partial class Module_Dictionary_FormRowTaskDocSequence
{
    protected global::Allabex.Revizor.Web.UI.Controls.DocTypesControl docType;
    protected global::System.Web.UI.WebControls.Label lblFrom;
    protected global::System.Web.UI.WebControls.Label lblTo;
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit txtCond;
    protected global::Infragistics.WebUI.WebDataInput.WebNumericEdit nbXor;
    protected global::Infragistics.WebUI.WebDataInput.WebNumericEdit nbLevel;
    protected global::System.Web.UI.WebControls.CheckBox chkPMustBeDone;
}
