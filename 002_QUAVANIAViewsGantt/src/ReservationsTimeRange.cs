/*
 * Keeps a GanttTimeRange spanning the merged intervals of all reservations in the attached Gantt
 * model. It subscribes to the model's activity and reservation events when the model is attached
 * and unsubscribes before the model is replaced. A change that could shrink the span triggers a
 * full recomputation over all reservations; a change that only grows it is merged into the current
 * bounds.
 */
using System;
using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt
{
	public class ReservationsTimeRange : GanttTimeRange
	{
		public ReservationsTimeRange()
			: base()
		{
		}

		public ReservationsTimeRange(IGanttModel model)
			: base(model)
		{
		}

		private void ActivitiesChanged(object sender, ActivitiesChangeEventArgs e)
		{
            // Only time-related property changes count, and only for activities that have at least
            // one reservation with a resource.
            if (e.TimeEvent && (e.Action == ActivitiesAction.PropertyChanged) && HasAValidReservation(e.Activity))
			{
				DateTimeInterval oldBounds;
				int oldBoundsStart;
                DateTimeInterval newBounds = e.Activity.TimeInterval;

				if (e.Property == nameof(IActivity.Duration))
				{
					// Only the duration changed, so the old interval is rebuilt from the current
					// start and the old duration.
					oldBounds = new DateTimeInterval(e.Activity.StartTime, (TimeSpan)e.OldValue);
					oldBoundsStart = 0;
				}
				else if (e.Property == nameof(IActivity.TimeInterval))
				{
					oldBounds = (DateTimeInterval)e.OldValue;
					oldBoundsStart = 1;
				}
				else
				{
					// For other properties the old bounds are unknown, so the range is recomputed
					// in full.
					oldBoundsStart = -1;
					oldBounds = DateTimeInterval.Empty;
				}

				bool failStart = false;
				bool forceCompute = oldBoundsStart == -1;

				if (!forceCompute && oldBoundsStart == 1)
				{
					// A start moved later can shrink the range only if the old start was the
					// range's start; a start before the range widens it.
					if (newBounds.Start > oldBounds.Start)
					{
						if (oldBounds.Start == RealBounds.Start)
						{
							forceCompute = true;
						}
					}
					else if (newBounds.Start < RealBounds.Start)
					{
						failStart = true;
					}
				}

				if (!forceCompute)
				{
					// The end works the same way. Example: in a range from day 1 to day 10, an end
					// moved from day 10 to day 8 forces a recomputation, while an end moved to day
					// 12 widens the range to day 12.
					if (newBounds.End < oldBounds.End)
					{
						if (oldBounds.End == RealBounds.End)
						{
							forceCompute = true;
						}
					}
					else if (newBounds.End > RealBounds.End)
					{
						failStart = true;
					}
				}
                
				if (forceCompute)
				{
					ComputeTimeInterval();
					return;
				}

				// failStart marks growth at either end; the new interval is merged with the
				// current bounds.
				if (failStart)
				{
					ComputeTimeInterval(newBounds);
				}
			}
		}

        
		private void ComputeTimeInterval()
		{
			// With no model the range becomes empty.
			DateTimeInterval timeInterval = GanttModel != null ? 
				GanttModelUtil.MergeReservationIntervals(GanttModel.Reservations) 
				: DateTimeInterval.Empty;

			SetTimeInterval(timeInterval, false);
		}

		private void ComputeTimeInterval(DateTimeInterval interval)
		{
			// Combines the interval with the current bounds before applying it.
			interval.Union(RealBounds);

			SetTimeInterval(interval, false);
		}

		private static bool HasAValidReservation(IActivity activity)
		{
			foreach (IReservation reservation in activity.Reservations)
			{
				if (reservation.Resource != null)
				{
					return true;
				}
			}

			return false;
		}

		protected override void OnGanttModelChanged()
		{
			if (GanttModel != null)
			{
				// Removing a new delegate later still works, because delegates built from the same
				// target and method compare equal.
				GanttModel.ActivitiesChanged += new ActivitiesChangeEventHandler(ActivitiesChanged);
				GanttModel.ReservationsChanged += new ReservationsChangeEventHandler(ReservationsChanged);
			}

			// Also runs when the model is set to null, which empties the range.
			ComputeTimeInterval();
		}

		protected override void OnGanttModelChanging()
		{
			if (GanttModel != null)
			{
				GanttModel.ActivitiesChanged -= new ActivitiesChangeEventHandler(ActivitiesChanged);
				GanttModel.ReservationsChanged -= new ReservationsChangeEventHandler(ReservationsChanged);
			}
		}

		private void ReservationsChanged(object sender, ReservationsChangeEventArgs e)
		{
            // An empty range has no bounds to widen, so it is rebuilt from all reservations.
            if (EmptyInterval)
            {
				ComputeTimeInterval();
            }
            else
            {
				switch (e.Action)
				{
					case ReservationsAction.Added:
						if (e.Reservations.Length == 0)
						{
							break;
						}

						ComputeTimeInterval(GanttModelUtil.MergeReservationIntervals(e.Reservations));
						break;
					case ReservationsAction.Removed:
					{
						if (e.Reservations.Length == 0)
						{
							break;
						}

						DateTimeInterval mergeResult = GanttModelUtil.MergeReservationIntervals(e.Reservations);

						// Removed reservations can shrink the range only if their merged interval
						// touches one of its bounds; otherwise nothing changes.
						if (RealBounds.Start == mergeResult.Start || RealBounds.End == mergeResult.End)
						{
							ComputeTimeInterval();
						}
						break;
					}
					case ReservationsAction.Cleared:
						break;
					// Any other action triggers a full recomputation.
					default:
						ComputeTimeInterval();
						break;
				}
			}
		}
	}
}
