/*
 * Extends the Gantt row controller to fetch reservations by row index, the current reservation,
 * and all selected reservations as an array.
 */
using System.Windows.Forms;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public interface IReservationRowController : IGanttRowController
    {
        IReservation GetCurrentReservation();
        IReservation GetReservationAt( int rowIndex );
        IReservation[] GetSelectedReservations();
    }
}
