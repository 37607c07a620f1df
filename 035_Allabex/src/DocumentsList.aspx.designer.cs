public partial class DocumentsList
{
    protected global::Allabex.Core.WebControls.KSWebToolbar toolBar;

    protected global::Infragistics.WebUI.WebDataInput.WebNumericEdit wnProv;

    protected global::Infragistics.WebUI.WebCombo.WebCombo cbKvartal;

    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictSDocVid;

    protected global::Allabex.Core.WebControls.KSWebDateChooser periodDTIn;

    protected global::Allabex.Core.WebControls.KSWebDateChooser periodDTOut;

    protected global::System.Web.UI.HtmlControls.HtmlTableRow MoneyPeriod;

    protected global::System.Web.UI.WebControls.CheckBox chkOverdue;

    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgDictionary;

    protected global::Allabex.Revizor.Web.UI.Controls.NavigatorFooterToolBar NavigatorFooterToolBar1;
}
