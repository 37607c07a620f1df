/*
 * Declares the handler signature for events that carry RowLayoutStyleEventArgs.
 */
using QUAVANIA.Views.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public delegate void RowLayoutStyleEventHandler( object sender, RowLayoutStyleEventArgs e );
}
