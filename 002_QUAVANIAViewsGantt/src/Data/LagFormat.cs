/*
 * Names four lag formats, valued 0 to 3, with Duration as the default zero value.
 */
namespace QUAVANIA.Views.Gantt.Data
{
    public enum LagFormat
    {
        Duration,
        EllapsedDuration,
        Percentage,
        EllapsedPercentage,
    }
}
