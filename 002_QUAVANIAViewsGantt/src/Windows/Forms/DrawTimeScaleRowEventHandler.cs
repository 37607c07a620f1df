/*
 * Declares the handler signature for events that carry DrawTimeScaleRowEventArgs.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public delegate void DrawTimeScaleRowEventHandler( object sender, DrawTimeScaleRowEventArgs e );
}
