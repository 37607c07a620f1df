/*
 * Defines a time axis that converts between times and units or sizes, steps to the next or
 * previous time, fits a time interval into a width, and raises Changing and Changed events.
 */
using System;

namespace QUAVANIA.Views.Gantt
{
    public interface ITimeLine
    {
        event TimeLineChangeEventHandler TimeLineChanged;
        event TimeLineChangeEventHandler TimeLineChanging;

        DateTime GetNextTime(DateTime time);
        DateTime GetPreviousTime(DateTime time);

        double GetSizeOf(TimeSpan duration);
        DateTime GetTime(DateTime reference, double units);
        double GetUnits(DateTime startTime, DateTime endTime);

        void SetTimeInterval(DateTime startTime, DateTime endTime, float width);

        bool Adjusting { get; set; }
        DateTime FirstVisibleTime { get; set; }
        bool IsLinear { get; }
    }
}
