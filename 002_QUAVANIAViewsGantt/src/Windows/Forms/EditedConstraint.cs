/*
 * Holds an editable copy of a constraint's source activity, type and lag, and keeps the original
 * constraint for later comparison. Setting Activity, Lag or Type calls EditedConstraintChanged on
 * the Parent list when one is assigned, even if the new value equals the old.
 */
using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	internal class EditedConstraint
	{
		public EditedConstraintList Parent;
		private IActivity _activity;
		private IConstraint _constraint;
		private Lag _lag;
		private PrettyConstraintType _type;

		public EditedConstraint()
		{
			_type = PrettyConstraintType.EndToStart;
			// A new constraint defaults to end-to-start with a zero lag in duration format.
			_lag = new Lag(0, LagFormat.Duration);
		}

		public EditedConstraint(IConstraint constraint)
		{
			_type = PrettyConstraintType.EndToStart;
			_constraint = constraint;
			_activity = constraint.FromActivity;
			_type = PrettyConstraintType.FromConstraintType(constraint.Type);
			// The lag is read only from a SchedulingConstraint; for any other constraint this
			// constructor leaves the lag field unassigned.
			if (constraint is SchedulingConstraint)
			{
				_lag = Lag.FromConstraint(constraint as SchedulingConstraint);
			}
		}

		/// <summary>
		/// Delegates to the held Lag, which computes the numeric lag against the given scheduling
		/// constraint.
		/// </summary>
		public double GetLag(SchedulingConstraint c)
		{
			return _lag.GetLag(c);
		}

		public IActivity Activity 
		{
			get 
			{
				return _activity;
			}
			set 
			{
				_activity = value;
				if (Parent != null)
				{
					Parent.EditedConstraintChanged(this);
				}
			}
		}

		public Lag Lag 
		{
			get 
			{
				return _lag;
			}
			set 
			{
				_lag = value;
				if (Parent != null)
				{
					Parent.EditedConstraintChanged(this);
				}
			}
		}

		public LagFormat LagFormat
		{
			get 
			{
				return _lag._format;
			}
		}

		public IConstraint OriginalConstraint 
		{
			get 
			{
				return _constraint;
			}
		}

		public PrettyConstraintType Type 
		{
			get 
			{
				return _type;
			}
			set 
			{
				_type = value;
				if (Parent != null)
				{
					Parent.EditedConstraintChanged(this);
				}
			}
		}
	}
}
