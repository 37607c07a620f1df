/*
 * Declares the handler signature for events that carry DrawConstraintLinkEventArgs.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public delegate void DrawConstraintLinkEventHandler( object sender, DrawConstraintLinkEventArgs e );
}
