/*
 * Declares the reservation z-order handler, which takes a sender and
 * QueryReservationZOrderEventArgs.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public delegate void QueryReservationZOrderEventHandler( object sender, QueryReservationZOrderEventArgs e );
}
