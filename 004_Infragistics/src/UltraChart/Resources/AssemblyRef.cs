#region Using directives


#endregion

namespace Infragistics.UltraChart.Resources
{
    /// <summary>
    /// Holds the base name of the chart's string resources.
    /// </summary>
    internal class AssemblyRef
    {
        /// <summary>
        /// Base name used to look up the chart's string resources; it must match the embedded
        /// resource name exactly or lookups fail.
        /// </summary>
        public const string BaseResourceName = "Infragistics.WebUI.UltraWebChart.ChartCore.Strings";
    }
}
