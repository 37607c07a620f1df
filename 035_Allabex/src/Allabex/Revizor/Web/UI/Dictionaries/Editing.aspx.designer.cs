namespace Allabex.Revizor.Web.UI.Dictionaries
{
    /// <summary>
    /// Controls of Editing.aspx that the page's code uses.
    /// </summary>
    public partial class Module_Dictionary_Editing
    {
        protected global::System.Web.UI.WebControls.PlaceHolder MainHolder;
        protected global::System.Web.UI.WebControls.TableRow periodRow;
        protected global::Allabex.Core.WebControls.KSWebDateChooser DH1;
        protected global::Allabex.Core.WebControls.KSWebDateChooser DH2;
    }
}
