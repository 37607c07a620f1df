public partial class FormUpdFinanc
{
    protected global::Infragistics.WebUI.WebDataInput.WebCurrencyEdit cbSumma;
    protected global::System.Web.UI.WebControls.DropDownList cmbPer;
    protected global::System.Web.UI.WebControls.DropDownList cmbStatus;
    protected global::System.Web.UI.WebControls.DropDownList prdPeriodKvartal;
    protected global::System.Web.UI.WebControls.DropDownList prdPeriodKvartalMonth;
    protected global::Infragistics.WebUI.WebDataInput.WebNumericEdit prdPeriodYear;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictAddBk;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictBudj;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictCST;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictFinOrg;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictMinvo;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictNacProj;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictPodrazdel;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictRash;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictSOrg;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictST;
}
