public partial class FormRowFactNarRem
{
    protected global::System.Web.UI.WebControls.Button BtnSave;
    protected global::System.Web.UI.WebControls.Button BtnCancel;
    protected global::System.Web.UI.WebControls.Button BtnApply;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl DictNar;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl DictNarNew;
    protected global::Infragistics.WebUI.WebDataInput.WebCurrencyEdit cbSumma;
    protected global::Infragistics.WebUI.WebDataInput.WebCurrencyEdit cbSummaNew;
    protected global::System.Web.UI.WebControls.TextBox ebNote;
}
