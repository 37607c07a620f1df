public partial class Plugins_Revisions_Damages_TestedDocuments
{
    protected global::Infragistics.WebUI.UltraWebGrid.UltraWebGrid uwgDamagesRevizDoc;
}
