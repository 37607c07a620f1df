/// <summary>
/// Controls of the page's markup that its code uses.
/// </summary>
public partial class Module_Dictionary_EditSTask
{
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit CODE;
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit NAME;
    protected global::Allabex.Revizor.Web.UI.Controls.WebDatePeriod DH;
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit PERSONFORMULA;
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit BEGINFORMULA;
    protected global::Infragistics.WebUI.WebDataInput.WebNumericEdit BEGINWARN;
    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit ENDFORMULA;
    protected global::Infragistics.WebUI.WebDataInput.WebNumericEdit ENDWARN;
    protected global::Infragistics.WebUI.WebDataInput.WebNumericEdit DURATION;
    protected global::System.Web.UI.WebControls.DropDownList NDAYS;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictWork;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictPerson;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictNext;
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictPrev;
    protected global::Infragistics.WebUI.Misc.WebAsyncRefreshPanel chartRefreshPanel;
    protected global::Infragistics.WebUI.Misc.WebAsyncRefreshPanel gridRefreshPanel;
    protected global::QUAVANIA.Views.Gantt.Web.UI.GanttChart ganttChart;
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgData;
    protected global::System.Web.UI.WebControls.HiddenField hfWidth;
}
