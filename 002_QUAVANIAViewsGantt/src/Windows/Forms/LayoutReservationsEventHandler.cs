/*
 * Declares the handler signature for events that carry LayoutReservationsEventArgs.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public delegate void LayoutReservationsEventHandler( object sender, LayoutReservationsEventArgs e );
}
