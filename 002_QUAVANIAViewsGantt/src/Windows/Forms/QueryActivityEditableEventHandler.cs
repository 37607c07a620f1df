/*
 * Declares the handler signature for events that carry QueryActivityEditableEventArgs.
 */
using System.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public delegate void QueryActivityEditableEventHandler( object sender, QueryActivityEditableEventArgs e );
}
