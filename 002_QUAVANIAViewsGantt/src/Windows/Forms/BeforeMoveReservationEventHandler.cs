/*
 * Declares the handler signature for events that carry BeforeMoveReservationEventArgs.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public delegate void BeforeMoveReservationEventHandler( object sender, BeforeMoveReservationEventArgs e );
}
