public partial class Module_Reviz_Edit
{
    protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

    protected global::System.Web.UI.HtmlControls.HtmlForm RevizEdit;

    protected global::System.Web.UI.WebControls.CheckBox chkAccessClose;

    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictAccessClose;

    protected global::System.Web.UI.WebControls.Button BtnSave;

    protected global::System.Web.UI.WebControls.Button BtnApply;

    protected global::Infragistics.WebUI.UltraWebTab.UltraWebTab uwtRevizEdit;
}
