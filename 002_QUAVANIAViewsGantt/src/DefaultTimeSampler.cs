using System;

namespace QUAVANIA.Views.Gantt
{
	/// <summary>
	/// The <code>DefaultTimeSampler</code> it's a simple implementation of the <code>ITimeSampler</code>
	/// interface.
	/// </summary>
	public class DefaultTimeSampler : TimeRange, ITimeSampler, IDisposable
	{
		#region Fields
		/// <summary>
		/// All stepping is delegated to this iterator; the sampler only adds the range and forwards
		/// its change events.
		/// </summary>
		private DefaultTimeIterator _timeIterator;
		#endregion

		#region Constructors
		/// <overloads>
		/// Initializes a new instance of the <code>DefaultTimeSampler</code> class.
		///  </overloads>
		///  <summary>
		/// <code>DefaultTimeSampler</code> default constructor. The instance is initialized with a time
		/// unit of <code>TimeUnit.Day</code> and one step.
		/// </summary>
		public DefaultTimeSampler()
			: this( DateTime.MinValue, DateTime.MaxValue, TimeUnit.Day )
		{
		}

		/// <summary>
		/// <code>DefaultTimeSampler</code> constructor. The instance is initialized with a time
		/// unit of <code>TimeUnit.Day</code> and one step.
		/// </summary>
		public DefaultTimeSampler( DateTime startTime, DateTime endTime )
			: this( startTime, endTime, TimeUnit.Day )
		{
		}

		/// <summary>
		/// <code>DefaultTimeSampler</code> constructor. The instance is initialized with a time
		/// unit and one step.
		/// </summary>
		public DefaultTimeSampler( DateTime startTime, DateTime endTime, TimeUnit timeUnit )
			: this( startTime, endTime, timeUnit, 1 )
		{
		}

		/// <summary>
		/// <code>DefaultTimeSampler</code> constructor. The instance is initialized with the given parameters.
		/// </summary>
		public DefaultTimeSampler( DateTime startTime, DateTime endTime, TimeUnit timeUnit, int steps )
			: base( startTime, endTime )
		{
			_timeIterator = new DefaultTimeIterator( timeUnit, steps );
			// The iterator's events are raised again with the sampler as sender, so listeners see
			// the sampler.
			_timeIterator.TimeIteratorChanged += new EventHandler( TimeIteratorHasChanged );
		}

		/// <summary>
		/// <code>DefaultTimeSampler constructor</code>. The instance is initialized with the given parameters.
		/// </summary>
		public DefaultTimeSampler( DateTime startTime, DateTime endTime, TimeSpan duration, int steps )
			: base( startTime, endTime )
		{
			_timeIterator = new DefaultTimeIterator( duration, steps );
			_timeIterator.TimeIteratorChanged += new EventHandler( TimeIteratorHasChanged );
		}
		#endregion

		#region Methods
		/// <summary>Releases the instance.</summary>
		public void Dispose()
		{
			// Detaches the iterator from its time line; the sampler's own handler is not removed.
			_timeIterator.Dispose();
		}

		/// <summary>
		/// Returns a <code>IEnumerator</code> which can be used to iterate through
		/// all the <code>DateTime</code> representation in the sequence.
		/// </summary>
		/// <returns>An instance of <code>IEnumerator</code>.</returns>
		public System.Collections.IEnumerator GetEnumerator()
		{
			return new TimeSamplerEnumerator( this );
		}

		/// <summary>Calculates the next time in the iteration from a given time.</summary>
		/// <param name="time">Time to iterate from.</param>
		/// <returns>A <code>DateTime</code> representing a diplay item in the axis.</returns>
		public DateTime GetNextTime( DateTime time )
		{
			return _timeIterator.GetNextTime( time );
		}

		/// <summary>Calculates the previous time in the iteration from a given time.</summary>
		/// <param name="time">Time to iterate from.</param>
		/// <returns>A <code>DateTime</code> representing a diplay item in the axis.</returns>
		public DateTime GetPreviousTime( DateTime time )
		{
			return _timeIterator.GetPreviousTime( time );
		}

		private void TimeIteratorHasChanged( object sender, EventArgs e )
		{
			if( TimeIteratorChanged != null )
				TimeIteratorChanged( this, e );
		}
		#endregion

		#region Properties
		/// <summary>
		/// A reference situated in the calendar plane that acts as the basis for
		/// the time iteration. 
		/// </summary>
		public DateTime ReferenceDate
		{
			get { return _timeIterator.ReferenceDate; }
			set { _timeIterator.ReferenceDate = value; }
		}

		/// <summary>
		/// Gets or sets the number of units in each step. Defaults to 1.
		/// </summary>
		public int Steps
		{
			get { return _timeIterator.Steps; }
			set { _timeIterator.Steps = value; }
		}

		/// <summary>
		/// Gets or sets the time line to use when the time iterator moves on the time axis.
		/// </summary>
		public ITimeLine TimeLine
		{
			get { return _timeIterator.TimeLine; }
			set { _timeIterator.TimeLine = value; }
		}

		/// <summary>
		/// Gets or sets the <code>TimeUnit</code> of the iteration.
		/// Defaults to <code>TimeUnit.Day</code>
		/// </summary>
		public TimeUnit TimeUnit
		{
			get { return _timeIterator.TimeUnit; }
			set { _timeIterator.TimeUnit = value; }
		}

		/// <summary>
		/// Gets or sets the duration of time between steps.
		/// Defaults to 1 Day. Note: DefaultTimeIterator ignores this property and
		/// uses the TimeUnit to calculate the intervals  when TimeUnit is different
		/// than TimeUnit.None.
		/// </summary>
		public TimeSpan UnitDuration
		{
			get { return _timeIterator.UnitDuration; }
			set { _timeIterator.UnitDuration = value; }
		}
		#endregion

		#region Events
		/// <summary>Occurs when a property changes, such as TimeUnit, TimeLine etc.</summary>
		public event EventHandler TimeIteratorChanged;
		#endregion
	}
}
