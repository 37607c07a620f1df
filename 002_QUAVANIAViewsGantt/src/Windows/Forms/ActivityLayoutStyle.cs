using System.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    /// <summary>
    /// How overlapping activity bars in a row are arranged.
    /// </summary>
    public enum ActivityLayoutStyle
    {
        Simple,
        Cascade,
        Pretty,
        // Other names the files use for the same layouts.
        TightFit = Simple,
        Stacked = Cascade,
        Auto = Pretty, ActivityGroups = Pretty, ExpandingRow = Pretty,
    }
}
