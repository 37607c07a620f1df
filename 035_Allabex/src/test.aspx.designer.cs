// The controls of test.aspx that test.aspx.cs uses (the page has no designer file of its own).
public partial class Plugins_test
{
    protected global::Allabex.Revizor.Web.UI.Controls.DictionaryControl DictionaryControl1;
    protected global::Allabex.Revizor.Web.UI.Controls.DocumentControl DocumentControl1;
}
