/*
 * A model that creates the Simple activity, constraint, reservation and resource objects, each
 * bound to this model.
 */
using System.ComponentModel;

namespace QUAVANIA.Views.Gantt.Data
{
	/// <summary>
	/// Represents a in-memory Gantt data model
	/// </summary>
	[Description("Represents a in-memory Gantt data model")]
	public class SimpleGanttModel : BaseGanttModel
	{
		public bool AddDayInDurationCalc { get; set; }

		public override IActivity NewActivity()
		{
			return new SimpleActivity(this);
		}

		public override IConstraint NewConstraint(IActivity fromActivity, IActivity toActivity, ConstraintType type)
		{
			// The as casts turn activities of other types into null, and those nulls are passed on
			// to the constructor as they are.
			return new SimpleConstraint(this, fromActivity as SimpleActivity, toActivity as SimpleActivity, type);
		}

		public override IReservation NewReservation(IActivity activity, IResource resource)
		{
			return new SimpleReservation(this, activity as SimpleActivity, resource as SimpleResource);
		}

		public override IResource NewResource()
		{
			return new SimpleResource(this);
		}
	}
}
