public partial class Plugins_Tests_TestResizeColumns
{
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid UltraWebGrid1;
}
