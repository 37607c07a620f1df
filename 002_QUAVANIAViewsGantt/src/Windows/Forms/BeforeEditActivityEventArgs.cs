/*
 * Declares the handler signature for events that carry BeforeEditActivityEventArgs.
 */
using System.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public delegate void BeforeEditActivityEventHandler( object sender, BeforeEditActivityEventArgs e );
}
