/*
 * Extends ITimeLine with an integer visible width and an event raised when that width changes.
 */
using System;

namespace QUAVANIA.Views.Gantt
{
    public interface ITimeScrollable : ITimeLine
    {
        event EventHandler VisibleWidthChanged;

        int VisibleWidth { get; }
    }
}
