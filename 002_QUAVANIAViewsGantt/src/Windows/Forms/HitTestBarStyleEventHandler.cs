/*
 * Declares the handler signature for events that carry HitTestBarStyleEventArgs.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public delegate void HitTestBarStyleEventHandler( object sender, HitTestBarStyleEventArgs e );
}
