public partial class TestheaderFilter
{
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgDictionary;
}
