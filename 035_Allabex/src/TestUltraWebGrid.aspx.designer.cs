public partial class Plugins_Tests_TestUltraWebGrid
{
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgDictionary;
}
