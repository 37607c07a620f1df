public partial class FactDamage
{
    protected global::System.Web.UI.WebControls.Button BtnSave;
    protected global::System.Web.UI.WebControls.Button BtnClose;
    protected global::System.Web.UI.WebControls.Button BtnApply;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictProg;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictNar;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictPersonP;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictPersonC;
    protected global::Infragistics.WebUI.WebDataInput.WebCurrencyEdit cbSumma;
    protected global::System.Web.UI.WebControls.TextBox ebContent;
    protected global::Allabex.Core.WebControls.KSWebDateChooser dbNarCheck;
    protected global::Allabex.Core.WebControls.KSWebDateChooser dbNar;
    protected global::Allabex.Core.WebControls.KSWebDateChooser dbDetect;
    protected global::System.Web.UI.WebControls.CheckBox chbRepayment;
    protected global::Infragistics.WebUI.WebDataInput.WebNumericEdit nbOrd;
}
