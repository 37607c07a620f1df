namespace Allabex.Core.WebForms
{
    public partial class Map
    {
        protected global::Infragistics.WebUI.UltraWebChart.UltraChart UltraChart1;
    }
}
