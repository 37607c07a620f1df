/*
 * Declares the handler signature for events that carry BeforeCreateConstraintEventArgs.
 */
using System.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public delegate void BeforeCreateConstraintEventHandler( object sender, BeforeCreateConstraintEventArgs e );
}
