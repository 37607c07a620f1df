public partial class Plugins_Tests_testFilterCondition
{
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid UltraWebGrid1;
}
