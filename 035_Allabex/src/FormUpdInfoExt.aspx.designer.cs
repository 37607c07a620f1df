public partial class FormUpdInfoExt
{
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictSInfo;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictSNar;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictSOrgc;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictSOrgp;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictSOrgr;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictSPerson;
    protected global::Allabex.Core.WebControls.KSWebDateChooser dbDT;
    protected global::Infragistics.WebUI.WebDataInput.WebCurrencyEdit cbSumma;
    protected global::System.Web.UI.WebControls.TextBox ebContent;
    protected global::Allabex.Revizor.Web.UI.Controls.SumValControl sumValControl;
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgDocProp;
}
