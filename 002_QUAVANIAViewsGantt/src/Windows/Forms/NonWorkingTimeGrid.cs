/*
 * Shades the nonworking parts of each day on a time chart. Working hours are kept per day of week
 * in _workingHours. Each working-hours setter merges the given intervals, derives the gaps between
 * them into _nonWorkingHours and raises the time-grid changed notification, so the two tables
 * change together. Paint builds a solid or hatch brush and passes it to
 * PaintNonWorkingTimeIntervals, which places each visible day's gaps on real dates, joins gaps
 * that touch across days and fills one rectangle per joined span. Only the time of day of stored
 * intervals is used when painting.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using System.Xml.Serialization;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// Undocumented. Use <see cref="WorkingTimesGrid"/> instead.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Although the properties of this class always serialize to 
	/// XML with result values, none of these values are loaded back
	/// in form designer generated code.
	/// Use the WorkingTimesGrid class instead.
	/// </para>
	/// </remarks>
	[ Obsolete( "This class is obsolete. Please use the WorkingTimesGrid class instead." ) ]
	public class NonWorkingTimeGrid : TimeGrid
	{
		/// <summary>
		/// Default normal working hours for none week ends.
		/// </summary>
		private static readonly DateTimeInterval[] DefaultDailyWorkingHours = new DateTimeInterval[] 
		{ 
			new DateTimeInterval( DateTime.Today.Add( new TimeSpan( 8, 0, 0 ) ), new TimeSpan( 4, 0, 0 ) ), // 8 - 12
			new DateTimeInterval( DateTime.Today.Add( new TimeSpan( 13, 0, 0 ) ), new TimeSpan( 5, 0, 0 ) ) // 13 - 18
		};

		private static readonly Color DefaultNonWorkingTimeBackColor = Color.Transparent;
		/// <summary>
		/// While ForeColor still equals this value, Paint draws the solid brush with alpha 100, so
		/// the default shading is translucent; a color that was set explicitly is drawn as given.
		/// </summary>
		private static readonly Color DefaultNonWorkingTimeForeColor = SystemColors.ControlDark;

		/// <summary>
		/// Default working hours for week ends.
		/// </summary>
		private static readonly DateTimeInterval[] DefaultWeekEndWorkingHours = new DateTimeInterval[ 0 ];

		private Color _backColor = DefaultNonWorkingTimeBackColor;
		private Color _foreColor = DefaultNonWorkingTimeForeColor;
		private HatchStyle _hatchStyle = HatchStyle.Percent25;
		/// <summary>
		/// Maps each day of week to the gap intervals derived from _workingHours. Painting reads
		/// only this table, so it must be recomputed whenever a day's working hours change.
		/// </summary>
		private Hashtable _nonWorkingHours = new Hashtable( 7 );
		private bool _paintOnlyWeekEnds;
		private bool _useHatch;

		/// <summary>
		/// Maps each day of week to that day's working intervals, sorted and non-overlapping. The
		/// getters hand out these stored arrays directly.
		/// </summary>
		private Hashtable _workingHours = new Hashtable( 7 );

		/// <summary>
		/// Initialize a new instance of <see cref="NonWorkingTimeGrid"/>.
		/// </summary>
		public NonWorkingTimeGrid()
		{
			// All weekdays share the single default array, which the ShouldSerialize methods
			// compare by reference. Weekends get the empty array, which makes the whole day
			// nonworking.
			_workingHours[ DayOfWeek.Monday ] = DefaultDailyWorkingHours;
			_workingHours[ DayOfWeek.Tuesday ] = DefaultDailyWorkingHours;
			_workingHours[ DayOfWeek.Wednesday ] = DefaultDailyWorkingHours;
			_workingHours[ DayOfWeek.Thursday ] = DefaultDailyWorkingHours;
			_workingHours[ DayOfWeek.Friday ] = DefaultDailyWorkingHours;
			_workingHours[ DayOfWeek.Saturday ] = DefaultWeekEndWorkingHours;
			_workingHours[ DayOfWeek.Sunday ] = DefaultWeekEndWorkingHours;
			// This must run after the table above is filled, because these getters read from it.
			// With the defaults, each weekday gets the gaps 0-8, 12-13 and 18-24.
			_nonWorkingHours[ DayOfWeek.Monday ] = ComputeNonWorkingHours( MondayWorkingHours );
			_nonWorkingHours[ DayOfWeek.Tuesday ] = ComputeNonWorkingHours( TuesdayWorkingHours );
			_nonWorkingHours[ DayOfWeek.Wednesday ] = ComputeNonWorkingHours( WednesdayWorkingHours );
			_nonWorkingHours[ DayOfWeek.Thursday ] = ComputeNonWorkingHours( ThursdayWorkingHours );
			_nonWorkingHours[ DayOfWeek.Friday ] = ComputeNonWorkingHours( FridayWorkingHours );
			_nonWorkingHours[ DayOfWeek.Saturday ] = ComputeNonWorkingHours( SaturdayWorkingHours );
			_nonWorkingHours[ DayOfWeek.Sunday ] = ComputeNonWorkingHours( SundayWorkingHours );
		}

		/// <summary>
		/// Gets or sets the background <see cref="Color"/> of nonworking time areas.
		/// </summary>
		[
		Description( "The background color of nonworking time areas." ),
		Category( "Appearance" ),
		Localizable( true )
		]
		public Color BackColor
		{
			get { return _backColor; }
			set
			{
				// Only a real change notifies listeners. The working-hours setters, unlike this
				// one, notify even when the same value is assigned again.
				if ( _backColor != value )
				{
					_backColor = value;
					OnTimeGridChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Gets or sets the foreground <see cref="Color"/> of nonworking time areas.
		/// </summary>
		[
		Description( "The foreground color of nonworking time areas." ),
		Category( "Appearance" ),
		Localizable( true )
		]
		public Color ForeColor
		{
			get { return _foreColor; }
			set
			{
				if ( _foreColor != value )
				{
					_foreColor = value;
					OnTimeGridChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Gets or sets working hours for Fridays.
		/// </summary>
		[
		Category( "WorkingHours" ),
		Description( "The working hours for Fridays.")
		]
		public DateTimeInterval[] FridayWorkingHours
		{
			get { return (DateTimeInterval[]) _workingHours[ DayOfWeek.Friday ]; }
			set
			{
				// Null restores the shared weekday default unchanged. Any other value is moved
				// onto today and merged, so 8-12 plus 11-14 is stored as 8-14.
				if ( value == null )
					value = DefaultDailyWorkingHours;
				else
					value = CompactWorkingHours( value ) ;
				_workingHours[ DayOfWeek.Friday ] = value;
				// The gap table is rebuilt in the same setter, so painting never uses gaps from
				// the previous working hours.
				_nonWorkingHours[ DayOfWeek.Friday ] = ComputeNonWorkingHours( value );
				OnTimeGridChanged( EventArgs.Empty );
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="HatchStyle"/> to use to paint nonworking time areas.
		/// </summary>
		[
		Description( "The hatch style for the nonworking time areas." ),
		Category( "Appearance" ),
		DefaultValue( HatchStyle.Percent25 ),
		Localizable( true )
		]
		public HatchStyle HatchStyle
		{
			get { return _hatchStyle; }
			set
			{
				if ( value != _hatchStyle )
				{
					_hatchStyle = value;
					OnTimeGridChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Gets or sets working hours for Mondays.
		/// </summary>
		[
		Category( "WorkingHours" ),
		Description( "The working hours for Mondays.")
		]
		public DateTimeInterval[] MondayWorkingHours
		{
			get { return (DateTimeInterval[]) _workingHours[ DayOfWeek.Monday ]; }
			set
			{
				if ( value == null )
					value = DefaultDailyWorkingHours;
				else
					value = CompactWorkingHours( value ) ;
				_workingHours[ DayOfWeek.Monday ] = value;
				_nonWorkingHours[ DayOfWeek.Monday ] = ComputeNonWorkingHours( value );
				OnTimeGridChanged( EventArgs.Empty );
			}
		}

		/// <summary>
		/// Gets or sets a boolean value that indicates whether to paint
		/// only week-ends.
		/// </summary>
		/// <value>
		/// By default, the nonworking time intervals belonging to weekdays
		/// are painted only when a day is at least 100 pixels wide.
		/// Set this to true to have the time grid paint only the nonworking
		/// time intervals of week-ends.
		/// </value>
		/// <default value="false"/>
		[
		Description( "Indicates whether to paint only the week-ends." ),
		Category( "Appearance" ),
		Localizable( true ),
		DefaultValue( false )
		]
		public bool PaintOnlyWeekEnds
		{
			get { return _paintOnlyWeekEnds; }
			set
			{
				if ( _paintOnlyWeekEnds != value )
				{
					_paintOnlyWeekEnds = value;
					OnTimeGridChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Gets or sets working hours for Saturdays.
		/// </summary>
		[
		Category( "WorkingHours" ),
		Description( "The working hours for Saturdays.")
		]
		public DateTimeInterval[] SaturdayWorkingHours
		{
			get { return (DateTimeInterval[]) _workingHours[ DayOfWeek.Saturday ]; }
			set
			{
				// For Saturday and Sunday, null falls back to the empty weekend default, which
				// makes the whole day nonworking.
				if ( value == null )
					value = DefaultWeekEndWorkingHours;
				else
					value = CompactWorkingHours( value ) ;
				_workingHours[ DayOfWeek.Saturday ] = value;
				_nonWorkingHours[ DayOfWeek.Saturday ] = ComputeNonWorkingHours( value );
				OnTimeGridChanged( EventArgs.Empty );
			}
		}

		/// <summary>
		/// Gets or sets working hours for Sundays.
		/// </summary>
		[
		Category( "WorkingHours" ),
		Description( "The working hours for Sundays.")
		]
		public DateTimeInterval[] SundayWorkingHours
		{
			get { return (DateTimeInterval[]) _workingHours[ DayOfWeek.Sunday ]; }
			set
			{
				if ( value == null )
					value = DefaultWeekEndWorkingHours;
				else
					value = CompactWorkingHours( value ) ;
				_workingHours[ DayOfWeek.Sunday ] = value;
				_nonWorkingHours[ DayOfWeek.Sunday ] = ComputeNonWorkingHours( value );
				OnTimeGridChanged( EventArgs.Empty );
			}
		}

		/// <summary>
		/// Gets or sets working hours for Thursdays.
		/// </summary>
		[
		Category( "WorkingHours" ),
		Description( "The working hours for Thursdays.")
		]
		public DateTimeInterval[] ThursdayWorkingHours
		{
			get { return (DateTimeInterval[]) _workingHours[ DayOfWeek.Thursday ]; }
			set
			{
				if ( value == null )
					value = DefaultDailyWorkingHours;
				else
					value = CompactWorkingHours( value ) ;
				_workingHours[ DayOfWeek.Thursday ] = value;
				_nonWorkingHours[ DayOfWeek.Thursday ] = ComputeNonWorkingHours( value );
				OnTimeGridChanged( EventArgs.Empty );
			}
		}

		/// <summary>
		/// Gets or sets working hours for Tuesdays.
		/// </summary>
		[
		Category( "WorkingHours" ),
		Description( "The working hours for Tuesdays." )
		]
		public DateTimeInterval[] TuesdayWorkingHours
		{
			get { return (DateTimeInterval[]) _workingHours[ DayOfWeek.Tuesday ]; }
			set
			{
				if ( value == null )
					value = DefaultDailyWorkingHours;
				else
					value = CompactWorkingHours( value ) ;
				_workingHours[ DayOfWeek.Tuesday ] = value;
				_nonWorkingHours[ DayOfWeek.Tuesday ] = ComputeNonWorkingHours( value );
				OnTimeGridChanged( EventArgs.Empty );
			}
		}

		/// <summary>
		/// Gets or sets a boolean value that indicates whether to
		/// paint nonworking time area using a hatch brush.
		/// </summary>
		[
		Description( "Indicates whether to paint nonworking time area using a hatch brush." ),
		Category( "Appearance" ),
		Localizable( true ),
		DefaultValue( false )
		]
		public bool UseHatch
		{
			get { return _useHatch; }
			set
			{
				if ( _useHatch != value )
				{
					_useHatch = value;
					OnTimeGridChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Gets or sets working hours for Wednesdays.
		/// </summary>
		[
		Category( "WorkingHours" ),
		Description( "The working hours for Wednesdays.")
		]
		public DateTimeInterval[] WednesdayWorkingHours
		{
			get { return (DateTimeInterval[]) _workingHours[ DayOfWeek.Wednesday ]; }
			set
			{
				if ( value == null )
					value = DefaultDailyWorkingHours;
				else
					value = CompactWorkingHours( value ) ;
				_workingHours[ DayOfWeek.Wednesday ] = value;
				_nonWorkingHours[ DayOfWeek.Wednesday ] = ComputeNonWorkingHours( value );
				OnTimeGridChanged( EventArgs.Empty );
			}
		}

		/// <summary>
		/// Joins nonworking intervals that already carry dates into continuous spans, assuming they
		/// arrive in time order as PaintNonWorkingTimeIntervals builds them. An interval that
		/// starts at or before the end of the last span extends that span; otherwise it opens a new
		/// one. For example, Friday 18-24, Saturday 0-24, Sunday 0-24 and Monday 0-8 become one
		/// span from Friday 18:00 to Monday 08:00.
		/// </summary>
		private DateTimeInterval[] CompactContinuousWorkingTimes( ICollection intervals )
		{
			if ( intervals.Count == 0 ) return new DateTimeInterval[ 0 ];
			ArrayList al = new ArrayList( intervals.Count );
			DateTimeInterval interval = DateTimeInterval.Empty;
			foreach ( DateTimeInterval i in intervals )
			{
				if ( al.Count == 0 )
					al.Add( i );
				else if ( interval.End >= i.Start )
				{
					// An interval contained in the span leaves it unchanged. Only a later end
					// lengthens the span, by recomputing its duration from the span's own start.
					if ( i.End > interval.End )
					{
						interval.Duration = i.End - interval.Start;
						al[ al.Count - 1 ] = interval;
					}
				}
				else
					al.Add( i );
				// interval mirrors the last span in al, which, given the ordering, is the only
				// span a following interval can still touch.
				interval = (DateTimeInterval) al[ al.Count - 1 ];
			}
			return (DateTimeInterval[]) al.ToArray( typeof( DateTimeInterval ) );
		}

		/// <summary>
		/// Compact the intervals if possible.
		/// </summary>
		/// <param name="intervals">
		/// working hours. Each <see cref="DateTimeInterval"/> doesn't 
		/// need to have day values, as it will be discarded. Only the time
		/// portion will be taken into acount by this method.
		/// </param>
		/// <returns>compacted working hours.</returns>
		private DateTimeInterval[] CompactWorkingHours( ICollection intervals )
		{
			DateTimeInterval[] times = new DateTimeInterval[ intervals.Count ];
			int index = 0;
			foreach ( DateTimeInterval interval in intervals )
			{
				// Keeps the time of day and duration but moves every interval onto today, so
				// intervals given on different dates can be compared and merged. An interval
				// starting at 22:00 and lasting 4 h then ends tomorrow at 02:00.
				times[ index++ ] = new DateTimeInterval(
					DateTime.Today.Add( interval.Start.TimeOfDay ),
					interval.Duration
					);
				
			}
			return CompactWorkingTimes( times );
		}

		/// <summary>
		/// Merges overlapping intervals into a SortedList keyed by start time and returns them in
		/// ascending order. Each incoming interval is scanned against the entries to find the first
		/// entry it reaches (start) and the entry its end falls before or inside (end). If it
		/// touches no entry, it is inserted; otherwise it and every entry it covers are replaced by
		/// one interval.
		/// </summary>
		private DateTimeInterval[] CompactWorkingTimes( ICollection intervals )
		{
			if ( intervals.Count == 0 ) return new DateTimeInterval[ 0 ];
			SortedList sl = new SortedList( );
			foreach ( DateTimeInterval interval in intervals )
			{
				if ( sl.Count == 0 )
					sl.Add( interval.Start, interval );
				else
				{
					bool inside = false;
					bool found = false;
					int start = -1;
					int end = -1;
					// Example: with entries 8-12 and 13-18 and incoming 11-14, index 0 sets
					// start=0 with inside=true, and index 1 sets end=1 with found=true, so both
					// entries are replaced by 8-18.
					for ( int i = 0; i < sl.Count; ++i )
					{
						DateTimeInterval current = (DateTimeInterval) sl.GetByIndex( i );
						if ( start == -1 )
						{
							if ( interval.Start <= current.Start )
							{
								inside = false;
								start = i;
							}
							else if ( interval.Start < current.End )
							{
								inside = true;
								start = i;
							}
						}
						if ( start != -1 )
						{
							// This is checked on the same pass that set start, so an interval
							// ending at or before the entry it starts before yields start == end.
							if ( interval.End <= current.Start )
							{
								found = false;
								end = i;
								break;
							}
							else if ( interval.End < current.End )
							{
								found = true;
								end = i;
								break;
							}
						}
					}
					// Either the interval lies wholly in the gap before entry start, or both
					// indexes are still -1 because it starts after every entry. In both cases
					// nothing overlaps.
					if ( start == end && ! inside && ! found )
					{
						sl.Add( interval.Start, interval );
						continue;
					}
					// If no end was found, the interval runs past the last entry. When its end is
					// not inside an entry, end is stepped back to the last entry actually covered;
					// an exact duplicate of 8-12 gives start=end=0.
					if ( end == -1 ) end = sl.Count;
					if ( found == false ) --end;
					DateTimeInterval compacted = new DateTimeInterval(
						inside ? ((DateTimeInterval) sl.GetByIndex( start )).Start : interval.Start,
						found ? ((DateTimeInterval) sl.GetByIndex( end )).End : interval.End
						);
					// Removing from the highest index down keeps the lower indexes valid. Removing
					// before adding keeps the start-time key unique, since SortedList.Add rejects
					// a key that is already present.
					for ( int i = end; i >= start; --i )
						sl.RemoveAt( i );
					sl.Add( compacted.Start, compacted );
				}
			}
			DateTimeInterval[] hours = new DateTimeInterval[ sl.Count ];
			sl.GetValueList( ).CopyTo( hours, 0 );
			return hours;
		}

		/// <summary>
		/// Turns one day's sorted working intervals into the gaps between them, from midnight to
		/// midnight, using only the time of day. Working 8-12 and 13-18 gives 0-8, 12-13 and 18-24,
		/// and work starting at 0:00 yields a zero-length first gap.
		/// </summary>
		private DateTimeInterval[] ComputeNonWorkingHours( DateTimeInterval[] intervals )
		{
			// No working hours at all means a single gap covering the whole day.
			if ( intervals.Length == 0 )
				return new DateTimeInterval[] { new DateTimeInterval( DateTime.Today, DateTime.Today.AddDays( 1 ) ) };
			ArrayList ints = new ArrayList( );
			DateTime start = DateTime.Today;
			foreach ( DateTimeInterval i in intervals )
			{
				ints.Add( new DateTimeInterval( start, DateTime.Today.Add( i.Start.TimeOfDay ) ) );
				start = DateTime.Today.Add( i.Start.TimeOfDay ).Add( i.Duration );
			}
			DateTime dayEnd = DateTime.Today.AddDays( 1 );
			// If the last working interval ends after midnight, the final gap is clamped to a
			// zero-length interval at midnight.
			ints.Add( new DateTimeInterval( start < dayEnd ? start : dayEnd, dayEnd ) );
			return (DateTimeInterval[]) ints.ToArray( typeof( DateTimeInterval ) );
		}

		/// <summary>
		/// Paint nonworking time areas.
		/// </summary>
		protected internal override void Paint( Graphics g, RectangleF rect )
		{
			Brush brush;
			Color color = ( ShouldSerializeForeColor( ) ?
				_foreColor : Color.FromArgb( 100, _foreColor ) );
			if ( ! _useHatch )
				brush = new SolidBrush( color );
			else
				brush = new HatchBrush( _hatchStyle, _foreColor, _backColor );
			Point point2 = g.RenderingOrigin;
			if ( brush is HatchBrush )
			{
				// Hatch patterns repeat every 8 pixels. Anchoring the origin to the reference
				// date's x position and the vertical offset, both taken modulo 8, makes the
				// pattern move with the chart content.
				int xwidth = (int) ( Math.Floor( TimeControl.GetLocation( TimeControl.ReferenceDate ) ) % 8 );
				int yheight =  -TimeControl.VerticalOffset % 8;
				g.RenderingOrigin = new Point( xwidth, yheight );
			}
			try
			{
				PaintNonWorkingTimeIntervals( g, brush, rect );
			}
			catch ( InvalidOperationException )
			{
			}
			finally
			{
				// Disposal and the origin restore run even when painting stops on an
				// InvalidOperationException.
				brush.Dispose( );
				g.RenderingOrigin = point2;
			}
		}

		/// <summary>
		/// Paint nonworking time.
		/// </summary>
		protected virtual void PaintNonWorkingTime( Graphics g, Brush brush, DateTimeInterval interval, RectangleF rect )
		{
			// This is an override point for custom drawing. rect already spans the painted area's
			// full height and the interval's horizontal bounds.
			g.FillRectangle( brush, rect );
		}

		private void PaintNonWorkingTimeIntervals( Graphics g, Brush brush, RectangleF rect )
		{
			// Pixel width of one day; below 10 nothing is painted, and weekdays are included only
			// from 100 up.
			float xsize = (float) ( (ITimeLine) TimeControl ).GetSizeOf( TimeSpan.FromDays( 1.0 ) );
			if ( xsize < 10 ) return;
			try
			{
				// Sampling runs from two days before to two days after the visible range, so spans
				// that begin or end off screen are still joined and drawn to the edge.
				DateTime start = TimeUtil.AddTimeUnit( TimeControl.FirstVisibleTime, TimeUnit.Day, -2 );
				DateTime end = TimeUtil.AddTimeUnit( TimeControl.LastVisibleTime, TimeUnit.Day, 2 );
				DefaultTimeSampler sampler = new DefaultTimeSampler( start, end, TimeUnit.Day );
				ArrayList intervals = new ArrayList( );
				foreach ( DateTime time in sampler )
				{
					// && binds tighter than ||, so weekend days always qualify, while weekdays
					// qualify only when PaintOnlyWeekEnds is false and a day is at least 100
					// pixels wide.
					if ( ! PaintOnlyWeekEnds && xsize >= 100
						|| time.DayOfWeek == DayOfWeek.Saturday || time.DayOfWeek == DayOfWeek.Sunday )
					{
						DateTimeInterval[] wh = (DateTimeInterval[]) _nonWorkingHours[ time.DayOfWeek ];
						if ( wh != null )
						{
							foreach ( DateTimeInterval i in wh )
							{
								// Each stored gap is placed on the sampled date by its time of day
								// and duration, so 18-24 on a Friday becomes Friday 18:00 to
								// Saturday 00:00.
								start = time.Date;
								start = start.Add( i.Start.TimeOfDay );
								end = start.Add( i.Duration );
								intervals.Add( new DateTimeInterval( start, end ) );
							}
						}
					}
				}
				foreach ( DateTimeInterval interval in CompactContinuousWorkingTimes( intervals ) )
				{
					RectangleF r = TimeControl.GetIntervalBounds( interval );
					// Only the horizontal bounds come from the time control; the span is stretched
					// to the height of the painted area.
					r.Y = rect.Y;
					r.Height = rect.Height;
					if ( r.Width < 10 ) continue;
					if ( ! g.IsVisible( r ) )
						continue;
					PaintNonWorkingTime( g, brush, interval, r );
				}
			}
			catch ( InvalidOperationException )
			{
				return;
			}
		}

		/// <summary>
		/// The Windows Forms designer finds the Reset and ShouldSerialize pairs by name. Each Reset
		/// assigns the default through the property, so the gaps and the change notification
		/// follow.
		/// </summary>
		private void ResetBackColor( )
		{
			BackColor = DefaultNonWorkingTimeBackColor;
		}

		private void ResetForeColor( )
		{
			ForeColor = DefaultNonWorkingTimeForeColor;
		}

		private void ResetFridayWorkingHours( )
		{
			FridayWorkingHours = DefaultDailyWorkingHours;
		}

		private void ResetMondayWorkingHours( )
		{
			MondayWorkingHours = DefaultDailyWorkingHours;
		}

		private void ResetSaturdayWorkingHours( )
		{
			SaturdayWorkingHours = DefaultWeekEndWorkingHours;
		}

		private void ResetSundayWorkingHours( )
		{
			SundayWorkingHours = DefaultWeekEndWorkingHours;
		}

		private void ResetThursdayWorkingHours( )
		{
			ThursdayWorkingHours = DefaultDailyWorkingHours;
		}

		private void ResetTuesdayWorkingHours( )
		{
			TuesdayWorkingHours = DefaultDailyWorkingHours;
		}

		private void ResetWednesdayWorkingHours( )
		{
			WednesdayWorkingHours = DefaultDailyWorkingHours;
		}

		private bool ShouldSerializeBackColor( )
		{
			return BackColor != DefaultNonWorkingTimeBackColor;
		}

		private bool ShouldSerializeForeColor( )
		{
			return ForeColor != DefaultNonWorkingTimeForeColor;
		}

		/// <summary>
		/// Compares array references, so it returns false only while the day holds the shared
		/// default array itself. Every non-null assignment stores a newly built array.
		/// </summary>
		private bool ShouldSerializeFridayWorkingHours( )
		{
			return FridayWorkingHours != DefaultDailyWorkingHours;
		}

		private bool ShouldSerializeMondayWorkingHours( )
		{
			return MondayWorkingHours != DefaultDailyWorkingHours;
		}

		private bool ShouldSerializeSaturdayWorkingHours( )
		{
			return SaturdayWorkingHours != DefaultWeekEndWorkingHours;
		}

		private bool ShouldSerializeSundayWorkingHours( )
		{
			return SundayWorkingHours != DefaultWeekEndWorkingHours;
		}

		private bool ShouldSerializeThursdayWorkingHours( )
		{
			return ThursdayWorkingHours != DefaultDailyWorkingHours;
		}

		private bool ShouldSerializeTuesdayWorkingHours( )
		{
			return TuesdayWorkingHours != DefaultDailyWorkingHours;
		}

		private bool ShouldSerializeWednesdayWorkingHours( )
		{
			return WednesdayWorkingHours != DefaultDailyWorkingHours;
		}
	}
}
