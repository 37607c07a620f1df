using QUAVANIA.Views.Gantt.Data;
using System;

namespace QUAVANIA.Views.Gantt
{
	/// <summary>
	/// ActivitiesTimeRange is a specialized TimeRange that ListenS a Gantt model for change in its
	/// activities time interval. Its StartTime and EndTime move as the total interval of activities
	/// moves. If StartTime or EndTime are set, the ActivitiesTimeRange doesn't listen to its Gantt model
	/// any more.
	/// Use the GanttModel property to set the Gantt model to be listened.
	/// </summary>
	/// <example>
	/// <code>
	/// System.Windows.Forms.Form form = new System.Windows.Forms.Form();
	/// form.Size = new System.Drawing.Size( 600, 300 );
	///
	/// // create a gantt view
	/// GanttView ganttView = new GanttView();
	/// ganttView.Parent = form;
	/// ganttView.Dock = DockStyle.Fill;
	///
	/// // create a gantt model and a time range
	/// GanttModel g = new GanttModel();
	/// ActivitiesTimeRange timeRange = new ActivitiesTimeRange( g );
	/// ganttView.TimeRange = timeRange;
	///
	/// // create a new activity
	/// Activity aNew = new Activity();
	/// // add the new activity at the Gantt model
	/// g.Activities.Add( aNew );
	/// // timeRange.StartTime and timeRange.EndTime both point to
	/// // the start and end of the new activity
	///
	/// // changes the activity
	/// DateTimeInterval ti = aNew.TimeInterval;
	///
	/// aNew.StartTime = ti.Start + new TimeSpan( -1 );
	/// // timeRange.StartTime and timeRange.EndTime now points to
	/// // the new start of the new activity
	///
	/// aNew.Duration = new TimeSpan( 120, 0, 0, 0 );
	/// // timeRange.StartTime and timeRange.EndTime now points to
	/// // 120 days after the new start of the new activity
	///
	/// aNew.TimeInterval = new DateTimeInterval( DateTime.Today , new TimeSpan( 20, 0, 0, 0 ) );
	/// // timeRange.StartTime now points to Today
	/// // timeRange.EndTime now points to 20 days after Today
	///
	/// // remove the activity
	/// g.Activities.RemoveAt( 0 );
	/// // timeRange.StartTime and timeRange.EndTime now points back to the initial
	/// // start and end of the new activity... phew!
	///
	/// // starts the application
	/// Application.EnableVisualStyles();
	/// Application.Run( form );
	/// </code>
	/// </example>
	public class ActivitiesTimeRange : GanttTimeRange
	{
		#region Constructors
		/// <summary>
		/// Constructs a new ActivitiesTimeRange with no GanttModel set.
		/// </summary>
		public ActivitiesTimeRange()
		{
		}

		/// <summary>
		/// <code>ActivitiesTimeRange</code> constructor.
		/// </summary>
		/// <param name="model">The Gantt model to listen to.</param>
		public ActivitiesTimeRange( IGanttModel model )
			: base( model )
		{
		}
		#endregion

		#region Methods
		/// <summary>
		/// Runs on every change of the listened model's activities; it widens the range cheaply
		/// where it can and rescans all activities only when a bound may have shrunk.
		/// </summary>
		private void ActivitiesChanged( object sender, ActivitiesChangeEventArgs e )
		{
			//adjust the time range to fit the new activity interval

			if( EmptyInterval )
			{
				// An empty range has no bounds to merge with, so it is rebuilt from the whole
				// activity collection.
				ComputeTimeInterval();
				return;
			}

			if( e.Action == ActivitiesAction.Added )
			{
				if( e.Children.Length > 0 )
				{
					// Added activities can only widen the range, so merging their interval with
					// the current bounds is enough and no rescan is needed.
					DateTimeInterval di = GanttModelUtil.MergeActivityIntervals( e.Children );
					ComputeTimeInterval( di );
				}
				return;
			}

			if( e.Action == ActivitiesAction.Removed )
			{
				//see if one of the bounds of the interval of the activities is a bound
				//of the interval of the removed activities
				if( e.Children.Length > 0 )
				{
					// A removal can shrink the range only if the removed activities touched a
					// current bound; otherwise the bounds stay as they are.
					DateTimeInterval di = GanttModelUtil.MergeActivityIntervals( e.Children );
					if( RealBounds.Start == di.Start || RealBounds.End == di.End )
						ComputeTimeInterval();
				}
				return;
			}

			if( e.Action == ActivitiesAction.Changed )
			{
				if( e.TimeEvent )
				{
					//find out what changed
					DateTimeInterval oldInterval;
					int activityChange;

					// The activity's interval after the change; it is compared with the old one to
					// decide whether a bound moved.
					DateTimeInterval ti = e.Activity.TimeInterval;

					if( e.Property == "Duration" )
					{
						// A duration change keeps the start, so the old interval is rebuilt from
						// the current start and the old duration.
						oldInterval = new DateTimeInterval( e.Activity.StartTime, ( TimeSpan )e.OldValue );
						activityChange = 0;
					}
					else
						if( e.Property == "TimeInterval" )
					{
						oldInterval = ( DateTimeInterval )e.OldValue;
						activityChange = 1;
					}
					else
					{
						// StartTime not implemented
						activityChange = -1;
						// Any other time property gives no old interval, so a full recomputation
						// is forced.
						oldInterval = DateTimeInterval.Empty;
					}

					bool forceStartTime = false;
					bool forceEndTime = false;
					bool forceIntervalComputation = ( activityChange == -1 );

					//check if a bound has to be changed
					if( !forceIntervalComputation )
					{
						// new interval start is less than the old one
						if( activityChange == 1 )
						{
							// A start that moved later shrinks the range only if the old start was
							// the range's start; a start that moved earlier widens it only if it
							// passes the current start.
							if( ti.Start > oldInterval.Start )
							{
								if( oldInterval.Start == RealBounds.Start )
									forceIntervalComputation = true;
							}
							else if( ti.Start < RealBounds.Start )
								forceStartTime = true;
						}
					}

					if( !forceIntervalComputation )
					{
						// new interval end is greater than the old one
						if( ti.End < oldInterval.End )
						{
							// The same rule for the end: a shrinking end matters only if it was
							// the range's end; a growing end only if it passes the current end.
							if( oldInterval.End == RealBounds.End )
								forceIntervalComputation = true;
						}
						else if( ti.End > RealBounds.End )
							forceEndTime = true;
					}

					if( forceIntervalComputation )
					{
						ComputeTimeInterval();
						return;
					}

					if( forceStartTime || forceEndTime )
					{
						// Only widening is needed here, so the new interval is merged with the
						// current bounds.
						ComputeTimeInterval( ti );
						return;
					}
				}
				// Changes to properties that are not time-related never move the range.
				return;
			}

			// Any other action, such as a reset of the collection, rebuilds the range from
			// scratch.
			ComputeTimeInterval();
		}

		private void ComputeTimeInterval()
		{
			// Without a model the range becomes empty.
			DateTimeInterval interval = ( GanttModel == null ) ? DateTimeInterval.Empty :
			GanttModelUtil.ComputeActivityCollectionInterval( GanttModel.Activities );

			SetTimeInterval( interval, false );
		}

		private void ComputeTimeInterval( DateTimeInterval interval )
		{
			// Union keeps the current bounds, so this form can widen the range but never shrink
			// it.
			interval.Union( RealBounds );
			SetTimeInterval( interval, false );
		}

		protected override void OnGanttModelChanged()
		{
			if( GanttModel != null )
			{
				// Subscribing happens after the model is stored; OnGanttModelChanging removes the
				// handler from the previous model first, so events are never received from two
				// models.
				GanttModel.ActivitiesChanged +=
				new ActivitiesChangeEventHandler( ActivitiesChanged );
			}

			ComputeTimeInterval();
		}

		/// <summary>
		/// Called before the model reference is replaced, while it still points to the old model,
		/// so the handler can be removed from it.
		/// </summary>
		protected override void OnGanttModelChanging()
		{
			if( GanttModel != null )
			{
				GanttModel.ActivitiesChanged -=
				new ActivitiesChangeEventHandler( ActivitiesChanged );
			}
		}
		#endregion
	}
}
