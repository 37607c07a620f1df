/*
 * Time grids use FilterCutCopyPasteDeleteDesigner's design-time behavior unchanged.
 */
using QUAVANIA.Views.Internal;


namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{
	internal class TimeGridDesigner : FilterCutCopyPasteDeleteDesigner
	{
	}
}
