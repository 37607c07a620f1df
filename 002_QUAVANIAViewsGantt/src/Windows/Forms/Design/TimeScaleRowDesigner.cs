/*
 * Time scale rows use FilterCutCopyPasteDeleteDesigner's design-time behavior unchanged.
 */
using QUAVANIA.Views.Internal;


namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{
	internal class TimeScaleRowDesigner : FilterCutCopyPasteDeleteDesigner
	{
	}
}
