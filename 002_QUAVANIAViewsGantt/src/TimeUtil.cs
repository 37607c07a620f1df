/*
 * Provides static helpers for time scales: choosing a time unit from a span, stepping a time by a
 * unit or a fixed span, and rounding a time down to the start of a step. The public TrimTimeUnit
 * for units first rounds to the unit start with the private overload. It then uses CountUnits and
 * AddTimeUnit to fall back to a multiple of steps counted from the reference. Calendar stepping
 * uses the current culture's calendar unless a calendar is passed.
 */
using System;
using System.Globalization;

namespace QUAVANIA.Views.Gantt
{
	/// <summary>
	/// Date and duration helpers: the earlier or later of two values, stepping a time by time
	/// units and trimming a time down to the step grid that starts at a reference date.
	/// </summary>
	internal sealed class TimeUtil
	{
		/// <summary>
		/// The private constructor keeps the class from being instantiated, since it holds only
		/// static members.
		/// </summary>
		private TimeUtil()
		{
		}

		public static DateTime Max( DateTime t1, DateTime t2 )
		{
			// DateTime comparison looks only at ticks, so when both hold the same ticks t2 is
			// returned even if its Kind differs.
			return t1 > t2 ? t1 : t2;
		}

		public static DateTime Min( DateTime t1, DateTime t2 )
		{
			return t1 < t2 ? t1 : t2;
		}

		public static TimeSpan Max( TimeSpan t1, TimeSpan t2 )
		{
			return t1 > t2 ? t1 : t2;
		}

		public static TimeSpan Min( TimeSpan t1, TimeSpan t2 )
		{
			return t1 < t2 ? t1 : t2;
		}

		/// <summary>
		/// The largest unit whose nominal length (a month of 30 days, a year of 365) fits in
		/// duration; None for a zero or negative duration.
		/// </summary>
		public static TimeUnit GetTimeUnit( TimeSpan duration )
		{
			// Example: 10 days passes the 7-day test but not the 28-day one, so it gives Week; 40
			// days gives Month and 200 days gives HalfYear. Any positive span under one second
			// gives Millisecond.
			long ticks = duration.Ticks;
			if( ticks <= 0 ) return TimeUnit.None;
			if( ticks >= 36500 * TimeSpan.TicksPerDay ) return TimeUnit.Century;
			if( ticks >= 3650 * TimeSpan.TicksPerDay ) return TimeUnit.Decade;
			if( ticks >= 365 * TimeSpan.TicksPerDay ) return TimeUnit.Year;
			if( ticks >= 182 * TimeSpan.TicksPerDay ) return TimeUnit.HalfYear;
			if( ticks >= 90 * TimeSpan.TicksPerDay ) return TimeUnit.Quarter;
			if( ticks >= 28 * TimeSpan.TicksPerDay ) return TimeUnit.Month;
			if( ticks >= 7 * TimeSpan.TicksPerDay ) return TimeUnit.Week;
			if( ticks >= TimeSpan.TicksPerDay ) return TimeUnit.Day;
			if( ticks >= 12 * TimeSpan.TicksPerHour ) return TimeUnit.HalfDay;
			if( ticks >= TimeSpan.TicksPerHour ) return TimeUnit.Hour;
			if( ticks >= TimeSpan.TicksPerMinute ) return TimeUnit.Minute;
			if( ticks >= TimeSpan.TicksPerSecond ) return TimeUnit.Second;
			return TimeUnit.Millisecond;
		}

		public static DateTime AddTimeUnit( DateTime time, TimeSpan duration, int steps )
		{
			// A negative steps value moves backwards. AddTicks throws ArgumentOutOfRangeException
			// when the result leaves the DateTime range.
			return time.AddTicks( duration.Ticks * steps );
		}

		public static DateTime AddTimeUnit( DateTime time, TimeUnit unit, int steps )
		{
			// Results depend on the calling thread's culture, whose calendar does the adding.
			return AddTimeUnit( CultureInfo.CurrentCulture.DateTimeFormat.Calendar, time, unit, steps );
		}

		public static DateTime AddTimeUnit( Calendar calendar, DateTime time, TimeUnit unit, int steps )
		{
			switch( unit )
			{
				// Calendar arithmetic clamps the day: with the Gregorian calendar, Jan 31 plus one
				// Month gives the last day of February. None and unknown units return the time
				// unchanged.
				case TimeUnit.Century: return calendar.AddYears( time, 100 * steps );
				case TimeUnit.Decade: return calendar.AddYears( time, 10 * steps );
				case TimeUnit.Year: return calendar.AddYears( time, steps );
				case TimeUnit.HalfYear: return calendar.AddMonths( time, 6 * steps );
				case TimeUnit.Quarter: return calendar.AddMonths( time, 3 * steps );
				case TimeUnit.Month: return calendar.AddMonths( time, steps );
				case TimeUnit.Week: return calendar.AddWeeks( time, steps );
				case TimeUnit.Day: return calendar.AddDays( time, steps );
				case TimeUnit.HalfDay: return calendar.AddHours( time, 12 * steps );
				case TimeUnit.Hour: return calendar.AddHours( time, steps );
				case TimeUnit.Minute: return calendar.AddMinutes( time, steps );
				case TimeUnit.Second: return calendar.AddSeconds( time, steps );
				case TimeUnit.Millisecond: return calendar.AddMilliseconds( time, steps );
				default: return time;
			}
		}

		/// <summary>
		/// The start of the step of the grid (reference + k * steps * duration) holding the time.
		/// </summary>
		public static DateTime TrimTimeUnit( DateTime reference, DateTime time, TimeSpan duration, int steps )
		{
			// A zero duration, or steps of zero or less, gives a step that is not positive, and
			// the time is returned as it is.
			long step = duration.Ticks * steps;
			if( step <= 0 )
				return time;
			long offset = time.Ticks - reference.Ticks;
			long k = offset / step;
			// Integer division truncates toward zero, so a time before the reference moves down
			// one more step. Example with reference 00:00 and a 15-minute step: 00:40 gives k = 2,
			// so 00:30. For 23:50 the day before, the offset is -10 minutes, k = 0 becomes -1, so
			// 23:45.
			if( offset < 0 && offset % step != 0 )
				k--;
			// new DateTime(ticks) has Kind Unspecified whatever the Kind of the inputs.
			return new DateTime( reference.Ticks + k * step );
		}

		/// <summary>
		/// The start of the unit holding the time (the week starts on the format's first day);
		/// with several steps, the unit counted in steps from the unit of the reference date.
		/// </summary>
		public static DateTime TrimTimeUnit( DateTimeFormatInfo format, DateTime reference, DateTime time, TimeUnit unit, int steps )
		{
			DateTime start = TrimTimeUnit( format, time, unit );
			if( steps <= 1 )
				return start;
			// Both dates are trimmed first, so CountUnits counts whole units. Example with Month
			// and steps 3: reference Feb 10 gives Feb 1, time Jun 20 gives Jun 1, count is 4 and k
			// is 1, so the result is May 1.
			DateTime refStart = TrimTimeUnit( format, reference, unit );
			int count = CountUnits( format.Calendar, refStart, start, unit );
			int k = count / steps;
			if( count < 0 && count % steps != 0 )
				k--;
			return AddTimeUnit( format.Calendar, refStart, unit, k * steps );
		}

		private static DateTime TrimTimeUnit( DateTimeFormatInfo format, DateTime time, TimeUnit unit )
		{
			switch( unit )
			{
				// Example: the year 1999 gives Jan 1, 1900 for Century and Jan 1, 1990 for Decade.
				// These cases build a fresh date, so its Kind is Unspecified.
				case TimeUnit.Century: return new DateTime( time.Year - time.Year % 100, 1, 1 );
				case TimeUnit.Decade: return new DateTime( time.Year - time.Year % 10, 1, 1 );
				case TimeUnit.Year: return new DateTime( time.Year, 1, 1 );
				case TimeUnit.HalfYear: return new DateTime( time.Year, time.Month <= 6 ? 1 : 7, 1 );
				case TimeUnit.Quarter: return new DateTime( time.Year, ( time.Month - 1 ) / 3 * 3 + 1, 1 );
				case TimeUnit.Month: return new DateTime( time.Year, time.Month, 1 );
				case TimeUnit.Week:
					// Counts the days back to the format's first day of the week. Example with
					// FirstDayOfWeek Monday (1) and a time on Sunday (0): (7 + 0 - 1) % 7 = 6, so
					// six days back to Monday.
					int diff = ( 7 + (int) time.DayOfWeek - (int) format.FirstDayOfWeek ) % 7;
					return time.Date.AddDays( -diff );
				case TimeUnit.Day: return time.Date;
				case TimeUnit.HalfDay: return time.Date.AddHours( time.Hour < 12 ? 0 : 12 );
				case TimeUnit.Hour: return new DateTime( time.Year, time.Month, time.Day, time.Hour, 0, 0 );
				case TimeUnit.Minute: return new DateTime( time.Year, time.Month, time.Day, time.Hour, time.Minute, 0 );
				case TimeUnit.Second: return new DateTime( time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second );
				case TimeUnit.Millisecond: return new DateTime( time.Ticks - time.Ticks % TimeSpan.TicksPerMillisecond );
				default: return time;
			}
		}

		private static int CountUnits( Calendar calendar, DateTime from, DateTime to, TimeUnit unit )
		{
			// months is computed for every unit but read only by HalfYear, Quarter and Month. Both
			// dates arrive as unit starts, so every division here is exact.
			int months = ( to.Year - from.Year ) * 12 + to.Month - from.Month;
			switch( unit )
			{
				case TimeUnit.Century: return ( to.Year - from.Year ) / 100;
				case TimeUnit.Decade: return ( to.Year - from.Year ) / 10;
				case TimeUnit.Year: return to.Year - from.Year;
				case TimeUnit.HalfYear: return months / 6;
				case TimeUnit.Quarter: return months / 3;
				case TimeUnit.Month: return months;
				case TimeUnit.Week: return (int) ( ( to - from ).Ticks / ( 7 * TimeSpan.TicksPerDay ) );
				case TimeUnit.Day: return (int) ( ( to - from ).Ticks / TimeSpan.TicksPerDay );
				case TimeUnit.HalfDay: return (int) ( ( to - from ).Ticks / ( TimeSpan.TicksPerHour * 12 ) );
				case TimeUnit.Hour: return (int) ( ( to - from ).Ticks / TimeSpan.TicksPerHour );
				case TimeUnit.Minute: return (int) ( ( to - from ).Ticks / TimeSpan.TicksPerMinute );
				case TimeUnit.Second: return (int) ( ( to - from ).Ticks / TimeSpan.TicksPerSecond );
				case TimeUnit.Millisecond: return (int) ( ( to - from ).Ticks / TimeSpan.TicksPerMillisecond );
				default: return 0;
			}
		}
	}
}
