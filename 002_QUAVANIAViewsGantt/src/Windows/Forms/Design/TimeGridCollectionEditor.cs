/*
 * Collection editor for time grid lists. Items are typed as TimeGrid, and the Add button offers
 * DefaultTimeGrid, WorkingTimesGrid and TimeRangeGrid as the types it can create.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;



namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{ 
	internal class TimeGridCollectionEditor : CollectionEditor
	{
		public TimeGridCollectionEditor( Type type ) : base(type)
		{
		}

		protected override Type CreateCollectionItemType() 
		{
			return typeof(TimeGrid);
		}

		protected override Type[] CreateNewItemTypes()
		{
			return new Type[] { typeof(DefaultTimeGrid), 
								 typeof(WorkingTimesGrid),
								 typeof(TimeRangeGrid) };
		}
	}
}
