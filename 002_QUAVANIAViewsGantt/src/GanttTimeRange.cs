using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt
{
	/// <summary>
	/// Base class for all time ranges that ListenS a Gantt model.
	/// </summary>
	[System.ComponentModel.DefaultProperty( "GanttModel" )]
	public abstract class GanttTimeRange : TimeRange
	{
		private bool _emptyInterval;
		private DateTimeInterval _ganttBounds;
		private System.TimeSpan _margin;
		private IGanttModel _model;

		/// <summary>
		/// <code>GanttTimeRange</code> constructor with no model.
		/// </summary>
		protected GanttTimeRange()
			: this( null )
		{
		}

		/// <summary>
		/// <code>GanttTimeRange</code> constructor.
		/// </summary>
		/// <param name="model">The Gantt model to listen to.</param>
		protected GanttTimeRange( IGanttModel model )
		{
			_emptyInterval = true;
			_ganttBounds = DateTimeInterval.Empty;
			_margin = System.TimeSpan.Zero;
			// The range starts with no length until a model fills it.
			EndTime = StartTime;
			GanttModel = model;
		}

		/// <summary>Is called whenever the GanttModel of the GanttTimeRange has changed.</summary>
		protected virtual void OnGanttModelChanged()
		{
		}

		/// <summary>Is called whenever the GanttModel of the GanttTimeRange is about to change.</summary>
		protected virtual void OnGanttModelChanging()
		{
		}

		internal void SetTimeInterval( DateTimeInterval interval, bool force )
		{
			// A force recomputation is needed when only the margin changed, because the bounds are
			// then the same.
			if( _ganttBounds != interval || force )
			{
				_ganttBounds = interval;
				// Zero or negative bounds mark the range as empty, which makes ActivitiesTimeRange
				// rescan on the next change.
				_emptyInterval = _ganttBounds.Duration <= System.TimeSpan.Zero;
				try
				{
					// The margin is added on both sides, e.g. bounds of 1 to 10 with a 1-day
					// margin become 0 to 11. If that would go beyond DateTime's range, the
					// exception is dropped and the bounds without margin are used.
					interval.SetInterval( interval.Start - _margin, interval.Duration + _margin + _margin );
				}
				catch( System.Exception )
				{
				}
				finally
				{
					// An empty interval shrinks the range to its current start, so the view keeps
					// its position instead of jumping.
					TimeInterval = ( interval.Duration == System.TimeSpan.Zero ) ?
					new DateTimeInterval( TimeInterval.Start, TimeInterval.Start ) : interval;
				}
			}
		}

		internal bool EmptyInterval
		{
			get { return _emptyInterval; }
		}

		/// <summary>The original <code>DateTime</code> of a moment in time in a ruler.</summary>
		[System.ComponentModel.Browsable( false ),
		System.ComponentModel.RefreshProperties( System.ComponentModel.RefreshProperties.All ),
		System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
		public new System.DateTime EndTime
		{
			get { return base.EndTime; }
			set { base.EndTime = value; }
		}

		/// <summary>The Gantt model to listen to.</summary>
		[System.ComponentModel.RefreshProperties( System.ComponentModel.RefreshProperties.All ),
		System.ComponentModel.DefaultValue( null ),
		System.ComponentModel.Description( "The Gantt model to listen to." )]
		public IGanttModel GanttModel
		{
			get { return _model; }
			set
			{
				if( _model != value )
				{
					// The order matters: subclasses detach from the old model, the field is
					// replaced, then they attach to the new one.
					OnGanttModelChanging();
					_model = value;
					OnGanttModelChanged();
				}
			}
		}

		/// <summary>The interval in terms of bounds of the Gantt model.</summary>
		public DateTimeInterval RealBounds
		{
			get { return _ganttBounds; }
		}

		/// <summary>The original <code>DateTime</code> of a moment in time in a ruler.</summary>
		[System.ComponentModel.Browsable( false ),
		System.ComponentModel.RefreshProperties( System.ComponentModel.RefreshProperties.All ),
		System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
		public new System.DateTime StartTime
		{
			get { return base.StartTime; }
			set { base.StartTime = value; }
		}

		/// <summary>The margin that will be added to the bounds of the Gantt model.</summary>
		[System.ComponentModel.Category( "Time" ),
		System.ComponentModel.DefaultValue( typeof( System.TimeSpan ), "0" ),
		System.ComponentModel.RefreshProperties( System.ComponentModel.RefreshProperties.All ),
		System.ComponentModel.Description( "The margin that will be added to the bounds of the Gantt model." )]
		public System.TimeSpan TimeMargin
		{
			get { return _margin; }
			set
			{
				// Negative margins are ignored without an error.
				if( value.Ticks >= 0 )
				{
					_margin = value;
					SetTimeInterval( _ganttBounds, true );
				}
			}
		}
	}
}
