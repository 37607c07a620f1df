/*
 * Defines an editable time range with start, end and interval properties, raising Changing and
 * Changed events around updates.
 */
using System;

namespace QUAVANIA.Views.Gantt
{
    public interface ITimeRange
    {
        event TimeRangeChangeEventHandler TimeRangeChanged;
        event TimeRangeChangeEventHandler TimeRangeChanging;

        DateTime EndTime { get; set; }
        DateTime StartTime { get; set; }
        DateTimeInterval TimeInterval { get; set; }
    }
}
