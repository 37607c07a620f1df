using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace QUAVANIA.Views.Gantt
{
	/// <summary>
	/// A CalendarPeriod is a range which is working or non-working. 
	/// This class also provides the management of working times for a day. 
	/// A day in this class may be the regular dat (aware of 24hours/day) or a day of a defined length in Ticks.
	/// </summary>
	internal abstract class CalendarPeriod : ICloneable
	{
		#region Fields
		/// <summary>The calendar instance this CalendarPeriod belongs to.</summary>
		protected WorkCalendar _calendar;
		/// <summary>If true this period is working or if false a non-working period.</summary>
		protected bool _isWorking;

		// "statdard" points that if the PeriodTime is one day long and it begins at 0
		private bool _standard;

		/// <summary>
		/// WorkingTime entries are expected in ascending order without overlap; the day-walking
		/// methods below scan them in order and depend on that.
		/// </summary>
		private IList _workingTimes;
		#endregion

		#region Constructors & destructors
		/// <summary>Creates a period; a working period gets the working times 8:00-12:00 and 13:00-17:00.</summary>
		public CalendarPeriod( WorkCalendar calendar, bool working )
		{
			_calendar = calendar;
			_workingTimes = new ArrayList( 2 ); // cache values
			_isWorking = working;
			if( working )
			{
				WorkingTime from1 = new WorkingTime( new TimeSpan( 8, 0, 0 ), new TimeSpan( 12, 0, 0 ) );
				WorkingTime from2 = new WorkingTime( new TimeSpan( 13, 0, 0 ), new TimeSpan( 17, 0, 0 ) );
				_workingTimes.Add( from1 );
				_workingTimes.Add( from2 );
			}
		}
		#endregion

		#region Methods, public
		/// <summary>Adds duration to time. Duration decreases as work is calculated.</summary>
		/// <param name="time"></param>
		/// <param name="duration">When the method returns time includes the full duration. When this method returns 0L duration includes the remaining work to represent in the returned time.</param>
		/// <returns>The DateTime that ends the period, i.e. previous period end.</returns>
		internal abstract DateTime Add( DateTime time, ref long duration );

		/// <summary>Removes duration from time. Duration decreases as work is calculated.</summary>
		/// <param name="time">The time to count back from.</param>
		/// <param name="duration">Remaining work duration.</param>
		internal abstract DateTime Remove( DateTime time, ref long duration );

		/// <summary>Gets the work between two DateTime values.</summary>
		internal abstract long WorkBetween( DateTime time, DateTime end );

		/// <summary>Adds work to time within the working times of the day of time.</summary>
		/// <param name="time">If duration is 0 this will be returned.</param>
		/// <param name="duration">Consumed work</param>
		internal DateTime AddWorkInDay( DateTime time, ref long duration )
		{
			if( duration == 0L )
				return time;

			long ttime = time.Ticks;
			// Rounds down to midnight, e.g. 10:30 on a day becomes that day's 00:00 in ticks.
			long tday = ttime - ( ttime % TimeSpan.TicksPerDay ); // also the start of the DateTime day
			// A non-working day uses up no work; the result is the next midnight, with duration
			// unchanged.
			if( !_isWorking )
				return new DateTime( tday + WorkCalendar.OneDay );

			long tfirst = ttime - tday; // if we are adding, we need to start adding at tfirst
			long tresult = WorkCalendar.OneDay;
			bool needsAdding = true;
			int countTimes = _workingTimes.Count;
			for( int i = 0; i < countTimes; i++ )
			{
				WorkingTime times = ( WorkingTime )_workingTimes[ i ];
				long startTime = times._startTime;
				if( needsAdding )
				{
					// Skips the intervals that end before the starting time of day; the first one
					// left is entered at the later of the time and its start.
					if( tfirst > times._endTime )
						continue; // check following work interval
					needsAdding = false;
					if( tfirst < startTime )
						tfirst = startTime;
				}
				else
					tfirst = startTime;

				if( duration != 0L )
				{
					// Takes what is left of this interval, capped at the remaining duration. With
					// the default times, 10:00 plus 3h uses 2h up to 12:00, then 1h from 13:00,
					// and ends at 14:00.
					long amountToAdd = times._endTime - tfirst;
					if( duration < amountToAdd )
						amountToAdd = duration;
					duration -= amountToAdd;
					tresult = tfirst + amountToAdd;
				}
				if( duration == 0L )
					break;
			}
			// If duration is still above zero, tresult is the end of the last interval used, or a
			// full day when none was used, and the caller carries the rest into the next day.
			return new DateTime( tday + tresult );
		}

		public virtual object Clone()
		{
			CalendarPeriod newPeriod = ( CalendarPeriod )this.MemberwiseClone();
			// MemberwiseClone would share the list, so the clone gets its own list of copied
			// WorkingTime entries.
			newPeriod._workingTimes = new ArrayList( 2 ); // cache values
			foreach( WorkingTime wt in _workingTimes )
				newPeriod._workingTimes.Add( wt.Clone() );
			return newPeriod;
		}

		/// <summary>A list of WorkingTime.</summary>
		public WorkingTime[] GetWorkingTimes()
		{
			WorkingTime[] times = new WorkingTime[ _workingTimes.Count ];
			int count = 0;
			foreach( WorkingTime n in _workingTimes )
				times[ count++ ] = ( WorkingTime )n.Clone();
			return times;
		}

		public bool Is24HoursWork()
		{
			if( !_isWorking )
				return false;

			if( _workingTimes.Count != 1 )
				return false;

			WorkingTime interval = ( WorkingTime )_workingTimes[ 0 ];
			return interval._startTime == 0 && interval._endTime == WorkCalendar.OneDay;
		}

		internal DateTime NextNonWorkingTimeFromWT( DateTime d, out bool nonworking )
		{
			DateTime midnight = d.Date;
			TimeSpan ts = d - midnight;

			// find next working time which includes the given rime intervall
			foreach( WorkingTime wt in _workingTimes )
			{
				// The first interval not yet finished decides the answer: before its start the
				// time is already non-working, inside it the next non-working moment is its end.
				if( ts >= wt.EndTime )
					continue;
				nonworking = true;
				if( ts < wt.StartTime )
					return d;
				return ( midnight + wt.EndTime );
			}

			// the given time is outside working times
			if( _workingTimes.Count > 0 && ( ( WorkingTime )_workingTimes[ _workingTimes.Count - 1 ] )._endTime == WorkCalendar.OneDay )
			{
				nonworking = false;
				return d;
			}
			nonworking = true;
			return d;
		}

		/// <summary>Call the find the next working time using current calendar interval as start time.</summary>
		/// <param name="dateTime">Any DateTime in the calendar time interval.</param>
		/// <param name="working">True if there is a working time.</param>
		/// <returns>A greater or equal DateTime, because both may be the same thing, i.e. the current DateTime is already a working time.</returns>
		internal DateTime NextWorkingTimeFromWT( DateTime dateTime, out bool working )
		{
			// PeriodTime = tod + duration
			// The working time container will tell if the d is a working time.
			// In case it doesnt a another pass is needed to find the next working time.

			// get the remainder of the day
			long ticks = dateTime.Ticks;
			// The time of day in ticks, counted from midnight of the given day.
			long himidnight = ticks - ( ticks % TimeSpan.TicksPerDay );
			long stod = ( ticks - himidnight );
			int count = _workingTimes.Count;
			for( int i = 0; i < count; i++ )
			{
				WorkingTime wt = ( WorkingTime )_workingTimes[ i ];
				if( stod >= wt._endTime )
					continue;
				working = true;
				long startTime = wt._startTime;
				// Before an interval's start the answer moves forward to that start, e.g. 12:30
				// gives 13:00 with the default times; inside an interval the time itself is
				// returned.
				if( stod < startTime )
					return new DateTime( himidnight + startTime );
				return dateTime;
			}
			working = false;
			// With no interval left in the day the next midnight is returned and working is false,
			// so the caller goes on with the next day.
			return new DateTime( himidnight + WorkCalendar.OneDay ); // if not working, next midnight
		}

		internal DateTime PreviousWorkingTimeFromWT( DateTime d, out bool working )
		{
			long ticks = d.Ticks;
			long himidnight = ( ticks - ( ticks % TimeSpan.TicksPerDay ) );
			long stod = ticks - himidnight;

			// "special" case if the given time is at midnight (00:00h). In this case the value
			// is associated to the next day and the given day is expected to be a non-working one.
			// The day earlier (now the current day from the user's perspective) may include working
			// times at the end of day.
			if( stod == 0 )
			{
				// Midnight is treated as 24:00 of the previous day, so work ending at the end of
				// that day can be found.
				stod = WorkCalendar.OneDay;
				himidnight -= WorkCalendar.OneDay;
			}

			for( int i = _workingTimes.Count - 1; i >= 0; i-- )
			{
				WorkingTime wt = ( WorkingTime )_workingTimes[ i ];
				if( stod <= wt._startTime )
					continue;
				working = true;
				// After an interval's end the answer moves back to that end, e.g. 12:30 gives
				// 12:00.
				if( stod >= wt._endTime )
					return new DateTime( himidnight + wt._endTime );
				return d;
			}
			working = false;
			return new DateTime( himidnight );
		}

		/// <summary>Removes work from time within the working times of the day of time.</summary>
		/// <param name="time">If duration is 0 this will be returned.</param>
		/// <param name="duration">Remaining work duration.</param>
		internal DateTime RemoveWorkInDay( DateTime time, ref long duration )
		{
			if( duration == 0L )
				return time;

			if( !_isWorking )
				return time.Date;

			DateTime timeMidnight = time.Date;
			TimeSpan daytime = time - timeMidnight;
			long overlapTicks = daytime.Ticks; // begining of what to include
			// Midnight counts as the end of the previous day, so the work is taken from that day's
			// intervals.
			if( overlapTicks == 0 ) // midnight actually begins (is the end time) of the previous day
			{
				overlapTicks = WorkCalendar.OneDay;
				timeMidnight = timeMidnight.AddDays( -1.0D ); // now the current day
			}
			long tresult = 0L; // increases while removing, when it reaches duration this is the solution (always count from the midnight)

			// In this loop we process the end of work time, from late work interval, to early work interval.
			// For the first work time we verify whether it contains the overlap (tod), once this is determined,
			// if yes, for each new work time we simple substract the counter stored in overlap time... Note
			// that we use a special flag to skip the first work interval that surely does not contain the
			// 'overlap' point, and use it for all subsequent work periods. If it does contain the overlap point
			// we use it for the first one.
			bool skipFirstWorkInterval = true;
			for( int i = _workingTimes.Count - 1; i >= 0; i-- ) // from the end because overlap is at the end
			{
				WorkingTime wt = ( WorkingTime )_workingTimes[ i ];
				if( skipFirstWorkInterval )
				{
					// if overlap is not within work interval skip this one
					if( overlapTicks <= wt._startTime )
						continue;
					skipFirstWorkInterval = false;
					if( overlapTicks > wt._endTime )
						overlapTicks = wt._endTime;
				}
				else
					overlapTicks = wt._endTime;

				// will rem amount of work to substract
				if( duration != 0L )
				{
					// Works backwards from the overlap point to the interval's start, capped at
					// the remaining duration. With the default times, 14:00 minus 3h uses 1h back
					// to 13:00, then 2h from 12:00, and ends at 10:00.
					long amountToRemove = overlapTicks - wt._startTime;
					if( duration < amountToRemove )
						amountToRemove = duration;
					duration -= amountToRemove;
					tresult = overlapTicks - amountToRemove;
				}

				// when duration reaches 0L we found the start
				if( duration == 0L )
					break;
			}
			// If duration is still above zero, tresult is the start of the earliest interval used,
			// and the caller carries the rest into the previous day.
			return timeMidnight.AddTicks( tresult );
		}

		/// <summary>True if the CalendarPeriod object has the same work times.</summary>
		internal bool SameWorkingTimes( CalendarPeriod p )
		{
			int n = _workingTimes.Count;
			// Entries are compared in order, so the same times in a different order count as
			// different.
			if( n != p.WorkingTimes.Count )
				return false; // by default, different
			for( int i = 0; i < n; i++ )
			{
				WorkingTime wt1 = ( WorkingTime )_workingTimes[ i ];
				WorkingTime wt2 = ( WorkingTime )p._workingTimes[ i ];
				if( wt1.StartTime != wt2.StartTime || wt1.EndTime != wt2.EndTime )
					return false;
			}
			return true;
		}

		/// <summary>Get work between two DateTime within time of day.</summary>
		/// <param name="t1"></param>
		/// <param name="t2"></param>
		internal long WorkBetweenHours( DateTime t1, DateTime t2 )
		{
			DateTime mid = t1.Date; // the midnight in the middle of t1
			// Both times must fall on one day; the only exception is an end at the next midnight,
			// which allows a range up to 24:00.
			if( mid != t2.Date && ( mid.AddDays( 1.0 ) != t2 ) ) // if not same day or period ends the next day at midnight (t1 < t2)
				throw new ArgumentException();
			if( t1 > t2 )
				throw new ArgumentException();
			if( !_isWorking || ( t1 == t2 ) )
				return 0L;
			long p1 = ( t1 - mid ).Ticks;
			long p2 = ( t2 - mid ).Ticks;
			long sum = 0L;
			int count = _workingTimes.Count;
			for( int i = 0; i < count; i++ ) // t1 <= t2 by design
			{
				WorkingTime cwts = ( WorkingTime )_workingTimes[ i ];
				long wts = cwts._startTime;
				long wte = cwts._endTime;
				// Each interval is clipped to [p1, p2]. With the default times, 10:00 to 14:00
				// gives 2h plus 1h, which is 3h.
				if( p1 < wte )
				{
					if( p1 < wts )
						p1 = wts;
					if( p2 < wts )
						p2 = wts;
					// Once p2 falls inside the current interval the later intervals cannot add
					// anything, so the sum is returned here.
					if( p2 <= wte )
						return sum + ( p2 - p1 );
					sum += ( wte - p1 );
					p1 = wte;
				}
			}
			return sum;
		}
		#endregion

		#region Properties
		/// <summary>The associated System.Globalization.Calendar instance all dayT methods use.</summary>
		public System.Globalization.Calendar Calendar
		{
			get { return _calendar._calendar; }
		}

		public bool IsWorking
		{
			get { return _isWorking; }
			set { _isWorking = value; }
		}

		internal bool Standard
		{
			get { return _standard; }
			set { _standard = value; }
		}

		public IList WorkingTimes
		{
			get { return _workingTimes; }
		}

		public long WorkInOneDay
		{
			get
			{
				// Non-working periods count no work even if they keep working times.
				if( !_isWorking )
					return 0L;
				long r = 0L;
				int count = _workingTimes.Count;
				for( int i = 0; i < count; i++ )
					r += ( ( WorkingTime )_workingTimes[ i ] ).Duration;
				return r;
			}
		}
		#endregion
	}
}
