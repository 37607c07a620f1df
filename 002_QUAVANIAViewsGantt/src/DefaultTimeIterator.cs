using System;
using System.Globalization;

namespace QUAVANIA.Views.Gantt
{
	/// <summary>
	/// A <code>DefaultTimeIterator</code> calculates the appropriate iteration steps on a given 
	/// <code>TimeLine</code> instance. It ensures that no DateTime in equal or less the boundaries
	/// will be iterated.
	/// </summary>
	public class DefaultTimeIterator : ITimeIterator, IDisposable
	{
		#region Fields
		private TimeSpan _duration = new TimeSpan();
		private DateTime _referenceDate;
		private int _steps;
		private ITimeLine _timeLine;
		private TimeUnit _timeUnit;
		#endregion

		#region Constructors
		/// <summary>
		/// DefaultTimeIterator default constructor. Initializes the instance with a
		/// <code>TimeUnit</code> value of Day and 1 step.
		/// </summary>
		public DefaultTimeIterator()
			: this( TimeUnit.Day, 1 )
		{
		}

		///<overloads>Initializes a new instance of the <code>DefaultTimeIterator</code> class.</overloads>
		///<summary>
		/// <code>DefaultTimeIterator</code> constructor. Create an instance to calculate
		/// days and weeks offset between dates.
		/// </summary>
		/// <param name="timeUnit"><code>TimeUnit</code> the iterator will use.</param>
		/// <param name="steps">Number of units in each step.</param>
		public DefaultTimeIterator( TimeUnit timeUnit, int steps )
		{
			// Steps are aligned to this fixed reference date, so tick positions do not depend on
			// the time passed in.
			_referenceDate = new DateTime( 2000, 1, 1 );
			if( steps < 1 )
				throw new ArgumentOutOfRangeException( "steps", "Steps must be greater than 0." );

			// These property setters also raise TimeIteratorChanged; no handler can be attached
			// yet, so nothing is notified during construction.
			this.TimeUnit = timeUnit;
			Steps = steps;
			// Set only so the property has a valid value; it is ignored while TimeUnit is not
			// None.
			UnitDuration = TimeSpan.FromDays( 1 );
		}

		/// <summary>
		/// <code>DefaultTimeIterator</code> constructor. Create an instance with given
		/// <code>duration</code> between time in the axis.
		/// </summary>
		/// <param name="duration">Amount of time between each item in the axis.</param>
		/// <param name="steps">Number of units in each step.</param>
		public DefaultTimeIterator( TimeSpan duration, int steps )
		{
			_referenceDate = new DateTime( 2000, 1, 1 );
			if( steps < 1 )
				throw new ArgumentOutOfRangeException( "steps", "Steps must be greater than 0." );

			this.TimeUnit = TimeUnit.None;
			UnitDuration = duration;
			Steps = steps;
		}
		#endregion

		#region Methods
		private void DetachTimeLine( object sender, EventArgs e )
		{
			TimeLine = null;
		}

		/// <summary>Releases the instance.</summary>
		public void Dispose()
		{
			TimeLine = null;
		}

		/// <summary>Calculates the next time in the sequence from a given time. </summary>
		/// <param name="time">Time to iterate from.</param>
		/// <returns>A <code>DateTime</code> representing a diplay item in the axis.</returns>
		public DateTime GetNextTime( DateTime time )
		{
			if( _timeUnit == TimeUnit.None )
			{
				// Trims to the step boundary at or before time and then adds one step, so the
				// result is always the next boundary.
				time = TimeUtil.AddTimeUnit( TimeUtil.TrimTimeUnit( _referenceDate, time, _duration, _steps ), _duration, _steps );
				// A non-linear time line can skip time, so its next visible time is snapped back
				// onto the step grid.
				if( ( TimeLine != null ) && ( !TimeLine.IsLinear ) )
					time = TimeUtil.TrimTimeUnit( _referenceDate, TimeLine.GetNextTime( time ), _duration, _steps );
			}
			else
			{
				DateTime tTime = TimeUtil.TrimTimeUnit( DateFormat, _referenceDate, time, _timeUnit, _steps );
				time = TimeUtil.AddTimeUnit( Calendar, tTime, _timeUnit, _steps );
				if( ( TimeLine != null ) && ( !TimeLine.IsLinear ) )
					time = TimeUtil.TrimTimeUnit( DateFormat, _referenceDate, TimeLine.GetNextTime( time ), _timeUnit, _steps );
			}
			return time;
		}

		/// <summary>Calculates the previous time in the sequence from a given time. </summary>
		/// <param name="time">Time to iterate from.</param>
		/// <returns>A <code>DateTime</code> representing a diplay item in the axis.</returns>
		public DateTime GetPreviousTime( DateTime time )
		{
			if( _timeUnit == TimeUnit.None )
			{
				// Going back only trims, so a time already on a boundary comes back unchanged.
				time = TimeUtil.TrimTimeUnit( _referenceDate, time, _duration, _steps );
			}
			else
			{
				time = TimeUtil.TrimTimeUnit( DateFormat, _referenceDate, time, _timeUnit, _steps );
			}
			return time;
		}

		/// <summary>Raises the <see cref="TimeIteratorChanged"/> event.</summary>
		protected virtual void OnTimeIteratorChanged( EventArgs e )
		{
			if( TimeIteratorChanged != null )
				TimeIteratorChanged( this, EventArgs.Empty );
		}

		private void TimeLineHasChanged( object sender, TimeLineChangeEventArgs args )
		{
			if( args.EventType == TimeLineEventType.ConversionChanged )
				OnTimeIteratorChanged( EventArgs.Empty );
		}
		#endregion

		#region Properties
		private Calendar Calendar
		{
			// Read on each call, so a change of the current culture shows up in the next step
			// calculation.
			get { return CultureInfo.CurrentCulture.DateTimeFormat.Calendar; }
		}

		private DateTimeFormatInfo DateFormat
		{
			get { return CultureInfo.CurrentCulture.DateTimeFormat; }
		}

		/// <summary>
		/// A reference situated in the calendar plane that acts as the basis for
		/// the time iteration. 
		/// </summary>
		public DateTime ReferenceDate
		{
			get { return _referenceDate; }
			set
			{
				_referenceDate = value;
				OnTimeIteratorChanged( EventArgs.Empty );
			}
		}

		/// <summary>
		/// Gets or sets the number of units in each step. Defaults to 1.
		/// </summary>
		[System.ComponentModel.DefaultValue( 1 )]
		public int Steps
		{
			get { return _steps; }
			set
			{
				if( value < 1 )
					throw new ArgumentOutOfRangeException( "value", "Steps must be greater than 0." );

				_steps = value;
				OnTimeIteratorChanged( EventArgs.Empty );
			}
		}

		/// <summary>
		/// Gets or sets the time line to use when the time iterator moves on the time axis.
		/// </summary>
		public ITimeLine TimeLine
		{
			get { return _timeLine; }
			set
			{
				// Code's generally safe... as long its not a infinite recursive loop
				if( _timeLine != value )
				{
					// Both subscriptions are moved from the old time line to the new one, so
					// events never come from a time line that was replaced.
					if( _timeLine is System.ComponentModel.IComponent )
						( ( System.ComponentModel.IComponent )_timeLine ).Disposed -=
					new EventHandler( DetachTimeLine );

					if( _timeLine != null )
						_timeLine.TimeLineChanged -= new TimeLineChangeEventHandler( TimeLineHasChanged );

					_timeLine = value;

					if( _timeLine != null )
						_timeLine.TimeLineChanged += new TimeLineChangeEventHandler( TimeLineHasChanged );

					// Once the time line component is disposed it is detached, and the reference
					// is dropped.
					if( _timeLine is System.ComponentModel.IComponent )
						( ( System.ComponentModel.IComponent )_timeLine ).Disposed +=
					new EventHandler( DetachTimeLine );

					OnTimeIteratorChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Gets or sets the <code>TimeUnit</code> of the iteration.
		/// Defaults to <code>TimeUnit.Day</code>
		/// </summary>
		[System.ComponentModel.DefaultValue( TimeUnit.Day )]
		public TimeUnit TimeUnit
		{
			get { return _timeUnit; }
			set
			{
				_timeUnit = value;
				OnTimeIteratorChanged( EventArgs.Empty );
			}
		}

		/// <summary>
		/// Gets or sets the duration of time between steps.
		/// Defaults to 1 Day. Note: DefaultTimeIterator ignores this property and
		/// uses the TimeUnit to calculate the intervals  when TimeUnit is different
		/// than TimeUnit.None.
		/// </summary>
		public TimeSpan UnitDuration
		{
			get
			{
				return _duration;
			}
			set
			{
				// Zero or negative durations are refused, since a step of that size could never
				// advance.
				if( value.Ticks < 1 )
					throw new ArgumentOutOfRangeException( "value", "UnitDuration must be greater than 0." );
				_duration = value;
				OnTimeIteratorChanged( EventArgs.Empty );
			}
		}
		#endregion

		#region Events
		/// <summary>Occurs when a property changes, such as TimeUnit, TimeLine etc.</summary>
		public event EventHandler TimeIteratorChanged;
		#endregion
	}
}
