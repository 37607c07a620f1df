/*
 * Lists time units from Century down to Millisecond, largest first, with None placed last.
 */
namespace QUAVANIA.Views.Gantt
{
    public enum TimeUnit
    {
        Century,
        Decade,
        Year,
        HalfYear,
        Quarter,
        Month,
        Week,
        Day,
        HalfDay,
        Hour,
        Minute,
        Second,
        Millisecond,
        None,
    }
}
