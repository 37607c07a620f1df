/*
 * A reservation created for a ProjectSchedulingModel; it adds no state of its own and only
 * re-exposes GanttModel as the scheduling model type by casting the base value.
 */
using QUAVANIA.Views.Internal;

namespace QUAVANIA.Views.Gantt.Data
{
	/// <summary>
	/// Represents a schedulable reservation.
	/// </summary>
	public class SchedulingReservation : SimpleReservation
	{
		protected internal SchedulingReservation(ProjectSchedulingModel model, 
			SchedulingActivity activity, SchedulingResource resource)
			: base(model, activity, resource)
		{
		}

		[GanttProperty(false, false)]
		public new ProjectSchedulingModel GanttModel
		{
			get { return ( ProjectSchedulingModel ) base.GanttModel; }
		}
	}
}
