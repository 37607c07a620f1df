public partial class FormRowCertif
{
    protected global::Allabex.Revizor.Web.UI.Controls.FilesDropDownButtonControl btnFiles;

    protected global::Infragistics.WebUI.WebDataInput.WebTextEdit NUMBER;

    protected global::Allabex.Core.WebControls.KSWebDateChooser DT;

    protected global::Allabex.Core.WebControls.KSWebDateChooser DTMONEY1;

    protected global::Allabex.Core.WebControls.KSWebDateChooser DTMONEY2;

    protected global::Allabex.Core.WebControls.KSWebDateChooser DT1;

    protected global::Allabex.Core.WebControls.KSWebDateChooser DT2;

    protected global::System.Web.UI.WebControls.CheckBoxList listPerson;

    protected global::System.Web.UI.WebControls.CheckBoxList listOrg;

    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictOsnov;

    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl dictPerson;

    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgDocProp;
}
