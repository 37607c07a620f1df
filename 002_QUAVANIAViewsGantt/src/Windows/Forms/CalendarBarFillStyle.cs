/*
 * Offers two fill styles for calendar bars: Hatch, which is zero and the default, and Solid.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public enum CalendarBarFillStyle
    {
        Hatch,
        Solid,
    }
}
