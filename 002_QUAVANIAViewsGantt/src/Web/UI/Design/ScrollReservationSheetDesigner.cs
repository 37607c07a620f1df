/*
 * Specializes the Gantt sheet designer for reservation sheets. It supplies the reservation action
 * list and the reservation row-controller converter, which the base PreFilterProperties attaches
 * to RowController.
 */
using System;

using QUAVANIA.Views.Gantt.Windows.Forms;	
using QUAVANIA.Views.Internal;

namespace QUAVANIA.Views.Gantt.Web.UI.Design
{
	internal class ScrollReservationSheetDesigner : ScrollGanttSheetDesigner
	{
		public override ScrollGanttSheetActionList CreateActionList()
		{
			return new ScrollReservationSheetActionList((ScrollGanttSheet)Component, this);
		}

		protected override Type GetRowControllerConverterType()
		{
			return typeof(ReservationRowControllerConverter);
		}
	}
}
