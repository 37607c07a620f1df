public partial class Module_Reviz_Common
{
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected Infragistics.WebUI.WebDataInput.WebTextEdit Name;
    protected Infragistics.WebUI.Misc.WebAsyncRefreshPanel WebAsyncRefreshPanel1;
    protected Allabex.Core.WebControls.KSWebDateChooser NamDate;
    protected Allabex.Revizor.Web.UI.Controls.DictionaryControl DictionaryControl_SORG;
    protected Allabex.Revizor.Web.UI.Controls.DictionaryControl DictionaryControl_SWORK;
    protected Allabex.Revizor.Web.UI.Controls.DictionaryControl DictionaryControl_SROSNOV;
    protected Allabex.Revizor.Web.UI.Controls.DocumentControl docOsnov;
    protected Allabex.Core.WebControls.KSWebDateChooser DateIn;
    protected Allabex.Core.WebControls.KSWebDateChooser DateTo;
    protected Allabex.Core.WebControls.KSWebDateChooser DatePeriodIn;
    protected Allabex.Core.WebControls.KSWebDateChooser DatePeriodTo;
    protected System.Web.UI.WebControls.Button btnRevizors;
    protected System.Web.UI.WebControls.Button btnCombine;
    protected Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgRevizor;
    protected Infragistics.WebUI.Misc.WebAsyncRefreshPanel WebAsyncRefreshPanel2;
    protected System.Web.UI.WebControls.Button btnZatraty;
    protected Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgZatr;
    protected Infragistics.WebUI.Misc.WebAsyncRefreshPanel WebAsyncRefreshPanel3;
    protected System.Web.UI.HtmlControls.HtmlForm Common;
}
