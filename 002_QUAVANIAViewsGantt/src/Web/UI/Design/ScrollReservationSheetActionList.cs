/*
 * Design-time action list for a reservation sheet. It reuses the Gantt sheet action list
 * unchanged, except that the RowController editor lists its choices through
 * ReservationRowControllerConverter.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI.Design;

using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Internal;

namespace QUAVANIA.Views.Gantt.Web.UI.Design
{
	//
	// This is a helper ActionList class to access Properties 
	// and Methods at DesignTime
	//
	internal class ScrollReservationSheetActionList : ScrollGanttSheetActionList
	{
	    /// <summary>
	    /// Reads and writes pass straight through to the base property; only the converter
	    /// attribute differs.
	    /// </summary>
	    [TypeConverter(typeof(ReservationRowControllerConverter))]
		public override string RowController
		{			
			get
			{
				return base.RowController;
			}			
			set
			{
				base.RowController = value;
			}
		}

		public ScrollReservationSheetActionList(ScrollGanttSheet ctrl, ScrollGanttSheetDesigner designer) : base(ctrl, designer)
		{			
		}
	}
}
