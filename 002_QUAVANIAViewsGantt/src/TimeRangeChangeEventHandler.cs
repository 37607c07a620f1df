/*
 * Declares the handler signature for events that carry TimeRangeChangeEventArgs.
 */
namespace QUAVANIA.Views.Gantt
{
    public delegate void TimeRangeChangeEventHandler( object sender, TimeRangeChangeEventArgs e );
}
