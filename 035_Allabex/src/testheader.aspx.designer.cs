public partial class Plugins_testheader
{
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgDictionary;
}
