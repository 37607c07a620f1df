/*
 * Keeps a GanttTimeRange spanning the reservations of a single resource. The Gantt model is not
 * set directly; it always follows the Resource setter, which takes it from the resource. As with
 * the model-wide range, model events either force a full recomputation when the span may shrink or
 * widen the current bounds when it only grows. Only activities and reservations that belong to
 * this resource are considered.
 */
using System;
using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt
{
	public class ResourceTimeRange : GanttTimeRange
	{
		public ResourceTimeRange()
		{
		}

		/// <summary>
		/// Passes a null model to the base, then attaches the resource's model through the Resource
		/// setter.
		/// </summary>
		public ResourceTimeRange(IResource resource)
			: base((IGanttModel)null)
		{
			Resource = resource;
		}

		private void ActivitiesChanged(object sender, ActivitiesChangeEventArgs e)
		{
            // Skips events from activities that have no reservation on this resource.
            if (e.TimeEvent && e.Action == ActivitiesAction.PropertyChanged && HasAValidReservation(e.Activity))
            {
				DateTimeInterval oldBounds;
				int oldBoundsStart;

                DateTimeInterval newBounds = e.Activity.TimeInterval;

				if (e.Property == nameof(IActivity.Duration))
				{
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
					oldBoundsStart = -1;
					oldBounds = DateTimeInterval.Empty;
				}

				bool failStart = false;
				bool forceCompute = oldBoundsStart == -1;

				// Example: in a range starting at 09:00, an activity whose start moves from 09:00
				// to 11:00 may have been holding that bound, so the range is rebuilt.
				if (!forceCompute && oldBoundsStart == 1)
				{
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

				if (failStart)
				{
					ComputeTimeInterval(newBounds);
				}
			}
		}

		private void ComputeTimeInterval()
		{
			// Recomputes from every interval of the resource, or empties the range when there is
			// no resource.
			DateTimeInterval timeInterval = Resource != null ? GanttModelUtil.MergeResourceIntervals(Resource) : DateTimeInterval.Empty;
			SetTimeInterval(timeInterval, false);
		}

		private void ComputeTimeInterval(DateTimeInterval interval)
		{
			interval.Union(RealBounds);
			SetTimeInterval(interval, false);
		}

		private bool HasAValidReservation(IActivity activity)
		{
            foreach (IReservation reservation in activity.Reservations)
            {
                // Compares by reference, so only the same resource instance matches.
                if (reservation.Resource == Resource)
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
				GanttModel.ActivitiesChanged += new ActivitiesChangeEventHandler(ActivitiesChanged);
				GanttModel.ReservationsChanged += new ReservationsChangeEventHandler(ReservationsChanged);
			}
			ComputeTimeInterval();
		}

		protected override void OnGanttModelChanging()
		{
			// The flag is true only while the Resource setter swaps the model, so any other change
			// of GanttModel throws here.
			if (!_resourceChanging)
			{
				throw new InvalidOperationException("Cannot change the GanttModel property of a ResourceTimeRange !");
			}

			if (GanttModel != null)
			{
				GanttModel.ActivitiesChanged -= new ActivitiesChangeEventHandler(ActivitiesChanged);
				GanttModel.ReservationsChanged -= new ReservationsChangeEventHandler(ReservationsChanged);
			}
		}

		private void ReservationsChanged(object sender, ReservationsChangeEventArgs e)
		{
			if (EmptyInterval)
			{
				ComputeTimeInterval();
			}
			else
			{
                switch (e.Action)
                {
					case ReservationsAction.Added:
					{
						// Reservations of other resources in the same model are ignored.
						IReservation[] reservationsForResource = GanttModelUtil.GetReservations(e.Reservations, Resource);

						if (reservationsForResource.Length == 0)
						{
							break;
						}

						ComputeTimeInterval(GanttModelUtil.MergeReservationIntervals(reservationsForResource));
						break;
					}
					case ReservationsAction.Removed:
					{
						IReservation[] reservationsForResource = GanttModelUtil.GetReservations(e.Reservations, Resource);

						if (reservationsForResource.Length == 0)
						{
							break;
						}
                        
						DateTimeInterval mergeResult = GanttModelUtil.MergeReservationIntervals(reservationsForResource);

                        // The range is rebuilt only if a removed reservation of this resource sat
                        // on one of its bounds.
                        if (RealBounds.Start == mergeResult.Start || RealBounds.End == mergeResult.End)
                        {
                            ComputeTimeInterval();
                        }

						break;
					}
					case ReservationsAction.Cleared:
						break;
					default:
						ComputeTimeInterval();
						break;
				}
			}
		}

		public IResource Resource
		{
			get
			{
				return _resource;
			}

            set
            {
				// A different model triggers the base's change hooks: unsubscribe, subscribe and
				// then recompute. With the same model no hook runs, so the range is recomputed
				// here for the new resource.
				_resource = value;

                IGanttModel ganttModel = _resource != null ? _resource.GanttModel : null;

                if (ganttModel != GanttModel)
                {
					_resourceChanging = true;
					GanttModel = ganttModel;
					_resourceChanging = false;
				}
                else
                {
					ComputeTimeInterval();
				}
			}
		}

		private IResource _resource;
		/// <summary>
		/// True only while the Resource setter assigns GanttModel.
		/// </summary>
		private bool _resourceChanging;
	}
}
