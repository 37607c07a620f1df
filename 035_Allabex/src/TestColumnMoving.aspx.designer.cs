public partial class Plugins_Tests_TestColumnMoving
{
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid UltraWebGrid1;
}
