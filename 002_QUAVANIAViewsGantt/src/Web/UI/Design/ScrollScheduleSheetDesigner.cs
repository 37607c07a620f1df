/*
 * Specializes the Gantt sheet designer for schedule sheets. It supplies the schedule action list
 * and the resource row-controller converter, which the base PreFilterProperties attaches to
 * RowController.
 */
using System;

using QUAVANIA.Views.Gantt.Windows.Forms;	
using QUAVANIA.Views.Internal;

namespace QUAVANIA.Views.Gantt.Web.UI.Design
{
	internal class ScrollScheduleSheetDesigner : ScrollGanttSheetDesigner
	{
		public override ScrollGanttSheetActionList CreateActionList()
		{
			return new ScrollScheduleSheetActionList((ScrollGanttSheet)Component, this);
		}

		protected override Type GetRowControllerConverterType()
		{
			return typeof(ResourceRowControllerConverter);
		}
	}
}
