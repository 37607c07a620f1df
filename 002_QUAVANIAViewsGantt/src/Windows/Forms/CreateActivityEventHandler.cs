/*
 * Declares the handler signature for events that carry CreateActivityEventArgs.
 */
using System.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public delegate void CreateActivityEventHandler( object sender, CreateActivityEventArgs e );
}
