public partial class Plugins_Tests_TetsHierarchicalUltraWebGrid
{
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid gridCalc;
}
