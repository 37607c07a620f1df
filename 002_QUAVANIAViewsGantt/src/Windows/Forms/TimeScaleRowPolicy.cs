using System;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    /// <summary>
    /// Manual leaves the scale rows as set; the others fix how many rows are shown.
    /// </summary>
    [Serializable]
    public enum TimeScaleRowPolicy
    {
        Manual,
        OneRow,
        TwoRows,
        ThreeRows,
        // Other names the files use for the default policy.
        Bounded = TwoRows, Invariant = TwoRows,
        Distribute = TwoRows, FormatDependent = TwoRows, Computed = TwoRows, Merge = TwoRows,
    }
}
