/*
 * Declares the handler signature for events that carry HitTestConstraintLinkEventArgs.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public delegate void HitTestConstraintLinkEventHandler( object sender, HitTestConstraintLinkEventArgs e );
}
