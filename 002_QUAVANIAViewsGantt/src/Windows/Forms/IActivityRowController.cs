/*
 * Extends the Gantt row controller with lookups for the activity at a row index, the current
 * activity, and the selected activities.
 */
using System.Windows.Forms;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public interface IActivityRowController : IGanttRowController
    {
        IActivity GetActivityAt( int rowIndex );
        IActivity GetCurrentActivity();
        IActivity[] GetSelectedActivities();
    }
}
