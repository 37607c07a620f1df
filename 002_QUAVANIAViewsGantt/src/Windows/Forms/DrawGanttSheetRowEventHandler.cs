/*
 * Declares the handler signature for events that carry DrawGanttSheetRowEventArgs.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    public delegate void DrawGanttSheetRowEventHandler( object sender, DrawGanttSheetRowEventArgs e );
}
