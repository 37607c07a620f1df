/*
 * Activity sheets use the scroll Gantt sheet designer's filtering, actions and associations
 * unchanged.
 */
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;


namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{
	internal class ScrollActivitySheetDesigner : ScrollGanttSheetDesigner
	{
	}
}
