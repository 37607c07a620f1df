/*
 * Declares a serializable set of five fill styles for activity bars, with Hatch as the zero value.
 */
using System;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    [Serializable]
    public enum ActivityBarFillStyle
    {
        Hatch,
        HorizontalGradient,
        VerticalGradient,
        VerticalGradientWithMargin,
        VerticalReliefGradient,
    }
}
