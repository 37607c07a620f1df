/*
 * Declares the handler signature for events that carry DrawBarStyleEventArgs.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public delegate void DrawBarStyleEventHandler( object sender, DrawBarStyleEventArgs e );
}
