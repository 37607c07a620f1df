/*
 * Declares the time-line change handler and the two kinds of time-line change.
 */
namespace QUAVANIA.Views.Gantt
{
    public delegate void TimeLineChangeEventHandler( object sender, TimeLineChangeEventArgs e );

    public enum TimeLineEventType
    {
        FirstVisibleTimeChanged,
        ConversionChanged,
    }
}
