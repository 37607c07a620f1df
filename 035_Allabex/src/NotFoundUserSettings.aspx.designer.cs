public partial class NotFoundUserSettings
{
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden txtShow;
}
