/*
 * Declares the handler signature for events that carry AfterEditActivityEventArgs.
 */
using System.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public delegate void AfterEditActivityEventHandler( object sender, AfterEditActivityEventArgs e );
}
