using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace QUAVANIA.Views.Gantt
{
	/// <summary>
	/// Working and non-working times: a week pattern (one WorkingDay per day of the week) and
	/// exception periods. A base calendar holds all seven days; a calendar built on a base
	/// calendar holds only what it changes and takes the rest from its base.
	/// </summary>
	[ToolboxItem( false )]
	public class WorkCalendar : Component, ICloneable
	{
		#region Fields

		/// <summary>The length of one day in ticks.</summary>
		public const long OneDay = TimeSpan.TicksPerDay;

		// Walks over days stop after this many days without finding the work asked for.
		private const int MaxDays = 366 * 100;

		internal System.Globalization.Calendar _calendar = new GregorianCalendar();

		private WorkCalendar _baseCalendar;
		private WorkingDay[] _days = new WorkingDay[ 7 ];
		private string _name;
		private ArrayList _periods = new ArrayList();
		private bool _predefined;

		private static WorkCalendar _standard;
		private static WorkCalendar _nightShift;
		private static WorkCalendar _twentyFourHours;

		public event EventHandler Changed;

		#endregion

		#region Constructors

		public WorkCalendar() : this( "Standard", null )
		{
		}

		/// <summary>
		/// Creates a base calendar (baseCalendar null, Monday to Friday 8:00-12:00 and
		/// 13:00-17:00) or a calendar built on the given base calendar.
		/// </summary>
		public WorkCalendar( string name, WorkCalendar baseCalendar )
		{
			if( baseCalendar != null && !baseCalendar.IsBaseCalendar )
				throw new ArgumentException( "calendar must be a base calendar" );
			_name = name;
			_baseCalendar = baseCalendar;
			if( baseCalendar == null )
			{
				for( int i = 0; i < 7; i++ )
				{
					DayOfWeek dow = (DayOfWeek) i;
					_days[ i ] = new WorkingDay( this, dow != DayOfWeek.Saturday && dow != DayOfWeek.Sunday, dow );
				}
			}
		}

		#endregion

		#region Predefined calendars

		private static WorkCalendar CreatePredefined( string name )
		{
			WorkCalendar calendar = new WorkCalendar( name, null );
			calendar._predefined = true;
			return calendar;
		}

		private static WorkingTime[] Times( params int[] hours )
		{
			WorkingTime[] times = new WorkingTime[ hours.Length / 2 ];
			for( int i = 0; i < times.Length; i++ )
				times[ i ] = new WorkingTime( TimeSpan.FromHours( hours[ 2 * i ] ), TimeSpan.FromHours( hours[ 2 * i + 1 ] ) );
			return times;
		}

		/// <summary>Monday to Friday, 8:00-12:00 and 13:00-17:00.</summary>
		public static WorkCalendar Standard
		{
			get
			{
				if( _standard == null )
					_standard = CreatePredefined( "Standard" );
				return _standard;
			}
		}

		/// <summary>Nights from Monday 23:00 to Saturday 8:00, with a break from 3:00 to 4:00.</summary>
		public static WorkCalendar NightShift
		{
			get
			{
				if( _nightShift == null )
				{
					WorkCalendar calendar = CreatePredefined( "Night Shift" );
					calendar._predefined = false;
					calendar.SetNonWorking( DayOfWeek.Sunday );
					calendar.SetWorkingTimes( DayOfWeek.Monday, Times( 23, 24 ) );
					foreach( DayOfWeek dow in new DayOfWeek[] { DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday } )
						calendar.SetWorkingTimes( dow, Times( 0, 3, 4, 8, 23, 24 ) );
					calendar.SetWorkingTimes( DayOfWeek.Saturday, Times( 0, 3, 4, 8 ) );
					calendar._predefined = true;
					_nightShift = calendar;
				}
				return _nightShift;
			}
		}

		/// <summary>Every day, all day.</summary>
		public static WorkCalendar TwentyFourHours
		{
			get
			{
				if( _twentyFourHours == null )
				{
					WorkCalendar calendar = CreatePredefined( "24 Hours" );
					calendar._predefined = false;
					for( int i = 0; i < 7; i++ )
						calendar.SetWorkingTimes( (DayOfWeek) i, Times( 0, 24 ) );
					calendar._predefined = true;
					_twentyFourHours = calendar;
				}
				return _twentyFourHours;
			}
		}

		#endregion

		#region Editing

		private void CheckEditable()
		{
			if( _predefined )
				throw new InvalidOperationException( "A predefined calendar cannot be changed; clone it first" );
		}

		protected virtual void OnChanged( EventArgs e )
		{
			if( Changed != null && !_initializing )
				Changed( this, e );
		}

		private static void SetTimes( CalendarPeriod period, WorkingTime[] times )
		{
			period.WorkingTimes.Clear();
			ArrayList sorted = new ArrayList( times );
			sorted.Sort( new WorkingTimeComparer() );
			for( int i = 0; i < sorted.Count; i++ )
			{
				WorkingTime wt = (WorkingTime) sorted[ i ];
				if( i > 0 && wt.StartTime < ( (WorkingTime) sorted[ i - 1 ] ).EndTime )
					throw new ArgumentException( "working times overlap" );
				period.WorkingTimes.Add( wt.Clone() );
			}
		}

		private class WorkingTimeComparer : IComparer
		{
			public int Compare( object x, object y )
			{
				return ( (WorkingTime) x ).StartTime.CompareTo( ( (WorkingTime) y ).StartTime );
			}
		}

		public void SetNonWorking( DayOfWeek dow )
		{
			CheckEditable();
			_days[ (int) dow ] = new WorkingDay( this, false, dow );
			OnChanged( EventArgs.Empty );
		}

		public void SetWorkingTimes( DayOfWeek dow, WorkingTime[] times )
		{
			CheckEditable();
			WorkingDay day = new WorkingDay( this, true, dow );
			SetTimes( day, times );
			_days[ (int) dow ] = day;
			OnChanged( EventArgs.Empty );
		}

		/// <summary>
		/// Makes a day of a calendar built on a base calendar follow its base again.
		/// </summary>
		public void ResetToDefault( DayOfWeek dow )
		{
			CheckEditable();
			if( IsBaseCalendar )
				_days[ (int) dow ] = new WorkingDay( this, dow != DayOfWeek.Saturday && dow != DayOfWeek.Sunday, dow );
			else
				_days[ (int) dow ] = null;
			OnChanged( EventArgs.Empty );
		}

		public void SetNonWorking( DateTime start, DateTime end )
		{
			CheckEditable();
			AddPeriod( new Period( this, false, start, end ) );
		}

		public void SetWorkingTimes( DateTime start, DateTime end, WorkingTime[] times )
		{
			CheckEditable();
			Period period = new Period( this, true, start, end );
			SetTimes( period, times );
			AddPeriod( period );
		}

		/// <summary>
		/// A new exception period replaces the days it covers in the periods already set; those
		/// are cut or split around it.
		/// </summary>
		private void AddPeriod( Period period )
		{
			ArrayList periods = new ArrayList();
			foreach( Period p in _periods )
			{
				if( !p.Intersects( period ) )
				{
					periods.Add( p );
					continue;
				}
				if( p.StartDate < period.StartDate )
				{
					Period before = (Period) p.Clone();
					before.EndDate = period.StartDate.AddDays( -1 );
					periods.Add( before );
				}
				if( p.EndDate > period.EndDate )
				{
					Period after = (Period) p.Clone();
					after.StartDate = period.EndDate.AddDays( 1 );
					periods.Add( after );
				}
			}
			periods.Add( period );
			periods.Sort( new PeriodComparer() );
			_periods = periods;
			OnChanged( EventArgs.Empty );
		}

		private class PeriodComparer : IComparer
		{
			public int Compare( object x, object y )
			{
				return ( (Period) x ).StartDate.CompareTo( ( (Period) y ).StartDate );
			}
		}

		#endregion

		#region Queries

		/// <summary>
		/// The day of the week as this calendar sees it: its own definition, or its base's.
		/// </summary>
		private WorkingDay GetDay( DayOfWeek dow )
		{
			WorkingDay day = _days[ (int) dow ];
			if( day == null && _baseCalendar != null )
				return _baseCalendar.GetDay( dow );
			return day;
		}

		private Period FindPeriod( DateTime date )
		{
			foreach( Period p in _periods )
			{
				if( p.StartDate <= date && date <= p.EndDate )
					return p;
			}
			return null;
		}

		/// <summary>
		/// The definition that rules the day holding the given time: an exception period of this
		/// calendar, then one of its base, then the day of the week.
		/// </summary>
		internal CalendarPeriod GetPeriod( DateTime time )
		{
			DateTime date = time.Date;
			CalendarPeriod period = FindPeriod( date );
			if( period == null && _baseCalendar != null )
				period = _baseCalendar.FindPeriod( date );
			if( period == null )
				period = GetDay( time.DayOfWeek );
			return period;
		}

		public WorkingPeriod[] GetPeriods()
		{
			WorkingPeriod[] periods = new WorkingPeriod[ _periods.Count ];
			for( int i = 0; i < periods.Length; i++ )
			{
				Period p = (Period) _periods[ i ];
				periods[ i ] = new WorkingPeriod( p.StartDate, p.EndDate, p.IsWorking, p.IsWorking ? p.GetWorkingTimes() : null );
			}
			return periods;
		}

		public WorkingTime[] GetWorkingTimes( DayOfWeek dow )
		{
			return GetDay( dow ).GetWorkingTimes();
		}

		/// <summary>
		/// True when the day follows the default: for a calendar built on a base calendar, when it
		/// takes the day from its base; for a base calendar, when the day is the standard one.
		/// </summary>
		public bool IsDefaultDayOfWeek( DayOfWeek dow )
		{
			WorkingDay day = _days[ (int) dow ];
			if( !IsBaseCalendar )
				return day == null;
			return day.Equals( new WorkingDay( this, dow != DayOfWeek.Saturday && dow != DayOfWeek.Sunday, dow ) );
		}

		public bool IsDefaultWorkingDay( DayOfWeek dow )
		{
			return IsDefaultDayOfWeek( dow );
		}

		public bool IsModifiedFromBaseCalendar()
		{
			if( IsBaseCalendar )
				return false;
			if( _periods.Count != 0 )
				return true;
			for( int i = 0; i < 7; i++ )
			{
				if( _days[ i ] != null )
					return true;
			}
			return false;
		}

		public bool IsWorkingDay( DayOfWeek dow )
		{
			return GetDay( dow ).IsWorking;
		}

		#endregion

		#region Time arithmetic

		/// <summary>
		/// The first working time at or after the given time.
		/// </summary>
		public DateTime NextWorkingTime( DateTime time )
		{
			for( int i = 0; i < MaxDays; i++ )
			{
				bool working;
				DateTime next = GetPeriod( time ).NextWorkingTimeFromWT( time, out working );
				if( working )
					return next;
				time = next;
			}
			throw new InvalidOperationException( "The calendar has no working time" );
		}

		/// <summary>
		/// The last working time at or before the given time, a time at which work ends.
		/// </summary>
		public DateTime PreviousWorkingTime( DateTime time )
		{
			for( int i = 0; i < MaxDays; i++ )
			{
				// Midnight ends the previous day.
				DateTime day = time.TimeOfDay == TimeSpan.Zero ? time.AddTicks( -1 ) : time;
				bool working;
				DateTime previous = GetPeriod( day ).PreviousWorkingTimeFromWT( time, out working );
				if( working )
					return previous;
				time = previous;
			}
			throw new InvalidOperationException( "The calendar has no working time" );
		}

		/// <summary>
		/// The time at which the given amount of work, started at the given time, ends.
		/// </summary>
		public DateTime Add( DateTime time, TimeSpan work )
		{
			if( work < TimeSpan.Zero )
				return Remove( time, work.Negate() );
			long duration = work.Ticks;
			for( int i = 0; duration > 0; i++ )
			{
				if( i > MaxDays )
					throw new InvalidOperationException( "The calendar has no working time" );
				DateTime before = time;
				time = GetPeriod( time ).Add( time, ref duration );
				// Work left over goes on at the next midnight.
				if( duration > 0 && ( time.TimeOfDay != TimeSpan.Zero || time <= before ) )
					time = time.Date.AddDays( 1 );
			}
			return time;
		}

		/// <summary>
		/// The time at which the given amount of work must start to end at the given time.
		/// </summary>
		public DateTime Remove( DateTime time, TimeSpan work )
		{
			if( work < TimeSpan.Zero )
				return Add( time, work.Negate() );
			long duration = work.Ticks;
			for( int i = 0; duration > 0; i++ )
			{
				if( i > MaxDays )
					throw new InvalidOperationException( "The calendar has no working time" );
				DateTime before = time;
				DateTime day = time.TimeOfDay == TimeSpan.Zero ? time.AddTicks( -1 ) : time;
				time = GetPeriod( day ).Remove( time, ref duration );
				// Work left over goes on before the start of the day just used.
				if( duration > 0 )
				{
					if( time.TimeOfDay != TimeSpan.Zero )
						time = time.Date;
					else if( time >= before )
						time = day.Date;
				}
			}
			return time;
		}

		/// <summary>
		/// The working time between two times; negative when end is before start.
		/// </summary>
		public TimeSpan WorkBetween( DateTime start, DateTime end )
		{
			if( start > end )
				return WorkBetween( end, start ).Negate();
			long work = 0;
			DateTime time = start;
			while( time < end )
			{
				DateTime next = time.Date.AddDays( 1 );
				if( next > end )
					next = end;
				CalendarPeriod period = GetPeriod( time );
				work += period.WorkBetweenHours( time, next );
				time = next;
			}
			return new TimeSpan( work );
		}

		#endregion

		#region Properties

		/// <summary>
		/// The base calendar this one is built on; null for a base calendar.
		/// </summary>
		[Browsable( false )]
		public WorkCalendar BaseCalendar
		{
			get { return _baseCalendar; }
			set
			{
				if( IsBaseCalendar )
					throw new InvalidOperationException( "a base calendar has no base calendar" );
				if( value == null || !value.IsBaseCalendar )
					throw new ArgumentException( "calendar must be a base calendar" );
				if( value != _baseCalendar )
				{
					_baseCalendar = value;
					OnChanged( EventArgs.Empty );
				}
			}
		}

		public string CalendarName
		{
			get { return _name; }
			set
			{
				if( _name != value )
				{
					_name = value;
					OnChanged( EventArgs.Empty );
				}
			}
		}

		[Browsable( false )]
		public bool IsBaseCalendar
		{
			get { return _baseCalendar == null; }
		}

		[Browsable( false )]
		public bool IsPredefinedCalendar
		{
			get { return _predefined; }
		}

		#endregion

		#region Members the Windows Forms calendar views use

		private bool _initializing;

		public void BeginInit()
		{
			_initializing = true;
		}

		public void EndInit()
		{
			_initializing = false;
			OnChanged( EventArgs.Empty );
		}

		/// <summary>
		/// Makes this calendar a copy of the days and periods of source (its name and base stay).
		/// </summary>
		public void CopyFrom( WorkCalendar source )
		{
			CheckEditable();
			WorkCalendar copy = (WorkCalendar) source.Clone();
			for( int i = 0; i < 7; i++ )
			{
				WorkingDay day = source._days[ i ] == null && source._baseCalendar != null && _baseCalendar == null ? source.GetDay( (DayOfWeek) i ) : copy._days[ i ];
				if( day != null )
				{
					WorkingDay own = new WorkingDay( this, day.IsWorking, (DayOfWeek) i );
					SetTimes( own, day.GetWorkingTimes() );
					day = own;
				}
				_days[ i ] = day;
			}
			ArrayList periods = new ArrayList();
			foreach( Period p in copy._periods )
			{
				Period period = new Period( this, p.IsWorking, p.StartDate, p.EndDate );
				SetTimes( period, p.GetWorkingTimes() );
				periods.Add( period );
			}
			_periods = periods;
			OnChanged( EventArgs.Empty );
		}

		/// <summary>
		/// Removes the periods set on the days from start to end, so those days follow the days
		/// of the week again.
		/// </summary>
		public void ResetToDefault( DateTime start, DateTime end )
		{
			CheckEditable();
			Period range = new Period( this, false, start.Date, end.Date );
			ArrayList periods = new ArrayList();
			foreach( Period p in _periods )
			{
				if( !p.Intersects( range ) )
				{
					periods.Add( p );
					continue;
				}
				if( p.StartDate < range.StartDate )
				{
					Period before = (Period) p.Clone();
					before.EndDate = range.StartDate.AddDays( -1 );
					periods.Add( before );
				}
				if( p.EndDate > range.EndDate )
				{
					Period after = (Period) p.Clone();
					after.StartDate = range.EndDate.AddDays( 1 );
					periods.Add( after );
				}
			}
			_periods = periods;
			OnChanged( EventArgs.Empty );
		}

		public WorkingTime[] GetWorkingTimes( DateTime date )
		{
			return GetPeriod( date.Date ).GetWorkingTimes();
		}

		public bool IsWorkingDay( DateTime date )
		{
			return GetPeriod( date.Date ).IsWorking;
		}

		/// <summary>
		/// True when no period of this calendar changes the date and its day of the week is the
		/// default one.
		/// </summary>
		public bool IsDefaultWorkingDay( DateTime date )
		{
			return FindPeriod( date.Date ) == null && IsDefaultDayOfWeek( date.DayOfWeek );
		}

		/// <summary>
		/// True when a period of this calendar sets the date.
		/// </summary>
		public bool IsModifiedPeriod( DateTime date )
		{
			return FindPeriod( date.Date ) != null;
		}

		/// <summary>
		/// True when the date has the working times of a default working day.
		/// </summary>
		public bool HasStandardWorkingTimes( DateTime date )
		{
			return GetPeriod( date.Date ).SameWorkingTimes( new WorkingDay( this, true, DayOfWeek.Monday ) );
		}

		public bool HasNextWorkingTime( DateTime time )
		{
			return HasTime( time, true, true );
		}

		public bool HasPreviousWorkingTime( DateTime time )
		{
			return HasTime( time, false, true );
		}

		public bool HasNextNonWorkingTime( DateTime time )
		{
			return HasTime( time, true, false );
		}

		private bool HasTime( DateTime time, bool next, bool working )
		{
			try
			{
				if( working )
				{
					if( next ) NextWorkingTime( time ); else PreviousWorkingTime( time );
				}
				else
					NextNonWorkingTime( time );
				return true;
			}
			catch( InvalidOperationException )
			{
				return false;
			}
			catch( ArgumentOutOfRangeException )
			{
				return false;
			}
		}

		/// <summary>
		/// The first time at or after time that is not working time.
		/// </summary>
		public DateTime NextNonWorkingTime( DateTime time )
		{
			for( int i = 0; i < MaxDays; i++ )
			{
				CalendarPeriod period = GetPeriod( time );
				if( !period.IsWorking || period.WorkingTimes.Count == 0 )
					return time;
				bool nonworking;
				DateTime next = period.NextNonWorkingTimeFromWT( time, out nonworking );
				if( nonworking && next < time.Date.AddTicks( OneDay ) )
					return next;
				time = time.Date.AddTicks( OneDay );
			}
			throw new InvalidOperationException( "The calendar has no non-working time" );
		}

		#endregion

		#region Object

		/// <summary>
		/// A copy that can be changed: not predefined, with no Changed handlers.
		/// </summary>
		public object Clone()
		{
			WorkCalendar calendar = new WorkCalendar( _name, _baseCalendar );
			for( int i = 0; i < 7; i++ )
			{
				if( _days[ i ] != null )
				{
					WorkingDay day = new WorkingDay( calendar, _days[ i ].IsWorking, (DayOfWeek) i );
					SetTimes( day, _days[ i ].GetWorkingTimes() );
					calendar._days[ i ] = day;
				}
			}
			foreach( Period p in _periods )
			{
				Period period = new Period( calendar, p.IsWorking, p.StartDate, p.EndDate );
				SetTimes( period, p.GetWorkingTimes() );
				calendar._periods.Add( period );
			}
			return calendar;
		}

		/// <summary>
		/// Two calendars are equal when they have the same name, base and content.
		/// </summary>
		public override bool Equals( object obj )
		{
			WorkCalendar other = obj as WorkCalendar;
			if( other == null )
				return false;
			if( ReferenceEquals( this, other ) )
				return true;
			if( other._name != _name || other._baseCalendar != _baseCalendar || other._periods.Count != _periods.Count )
				return false;
			for( int i = 0; i < 7; i++ )
			{
				if( !Equals( _days[ i ], other._days[ i ] ) )
					return false;
			}
			for( int i = 0; i < _periods.Count; i++ )
			{
				if( !_periods[ i ].Equals( other._periods[ i ] ) )
					return false;
			}
			return true;
		}

		public override int GetHashCode()
		{
			return _name == null ? 0 : _name.GetHashCode();
		}

		public override string ToString()
		{
			return _name;
		}

		#endregion
	}
}
