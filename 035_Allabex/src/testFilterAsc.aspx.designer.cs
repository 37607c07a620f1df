public partial class testFilterAsc
{
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid UltraWebGrid1;
}
