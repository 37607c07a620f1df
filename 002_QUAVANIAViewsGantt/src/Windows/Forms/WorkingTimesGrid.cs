using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// Represents the working time grid line of the timeline.
	/// </summary>
	public class WorkingTimesGrid : TimeGrid 
	{
		//---------------------------------------------------------------------------
		private static readonly Color DefaultNonWorkingTimeBackColor = 
			Color.Transparent;

		//---------------------------------------------------------------------------
		private static readonly Color DefaultNonWorkingTimeForeColor = 
			Color.Pink;

		//---------------------------------------------------------------------------
		private Color         _backColor;
		private WorkCalendar  _calendar;
		private Color         _foreColor;
		private HatchStyle    _hatchStyle;
		private int           _minSize;
		private bool          _useHatch;

		
		//---------------------------------------------------------------------------
		/// <summary>
		/// Initializes a new instance of the WorkingTimesGrid class with the standard 
		/// work calendar.
		/// </summary>
		public WorkingTimesGrid() 
		{
			_foreColor = DefaultNonWorkingTimeForeColor;
			_backColor = DefaultNonWorkingTimeBackColor;
            _hatchStyle = HatchStyle.Percent25;
			_minSize = 20;
 
			Calendar = WorkCalendar.Standard;
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Initializes a new instance of the WorkingTimesGrid class with the specified 
		/// calendar.
		/// </summary>
        /// <param name="calendar">A WorkCalendar that determines working and non-working time</param>
		public WorkingTimesGrid(WorkCalendar calendar) 
		{
			_foreColor = DefaultNonWorkingTimeForeColor;
			_backColor = DefaultNonWorkingTimeBackColor;
            _hatchStyle = HatchStyle.Percent25;
			_minSize = 20;

			Calendar = calendar;
		}

		//---------------------------------------------------------------------------
		private void CalendarChanged(object sender, EventArgs e) 
		{
			OnTimeGridChanged(EventArgs.Empty);
		}

		//---------------------------------------------------------------------------
		private void OnWorkCalendarDisposed(object sender, EventArgs e)
		{
			// When the calendar is disposed, the grid drops it, so Paint then draws nothing
			// instead of querying a disposed calendar.
			Calendar = null;
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Governs the appearance and layout of the time grid.
		/// </summary>
		/// <param name="g"><see cref="Graphics"/> object used to draw. It comes from the
		/// PaintEventArgs of a Paint event that belongs to <see cref="TimeLine"/></param>
		/// <param name="rect">Rectangle inside of <see cref="TimeLine"/> where the painting
		/// would take place. This rectangle is sometimes not the working rectangle of the
		/// <see cref="TimeLine"/> but a subregion of it. It may be the working rectangle of
		/// an <see cref="ITimeLineRow"/> (like <see cref="TimeSpan"/>).</param>
        protected internal override void Paint(Graphics g, RectangleF rect)
		{
			// Abort drawing if the calendar is null.
			if (Calendar != null) 
			{
                Color foreColor = this.ShouldSerializeForeColor() ?
                    _foreColor : Color.FromArgb(100, _foreColor);
                // When the fore color is left at its default, the solid brush uses it at alpha 100
                // so the default pink is translucent; a fore color that was set is used as is. The
                // hatch brush always takes the raw fore color.
                Brush brush = _useHatch ?
                    (Brush)new HatchBrush(_hatchStyle, _foreColor, _backColor) :
                    (Brush)new SolidBrush(foreColor);
                
                // we shift the hatched style according tot he current reference
                // date position so that the effect appears as a continuous stripe
                Point savedOrigin = g.RenderingOrigin;
                if (brush is HatchBrush)
                {
                    // The origin is the reference date's pixel position taken modulo 8, the width
                    // of a hatch pattern cell, so the pattern scrolls with the timeline instead of
                    // sitting still. For example, a location of 1003.7 floors to 1003 and gives an
                    // origin of 3.
                    int originX = (int)((long)Math.Floor(
                        this.TimeControl.GetLocation(this.TimeControl.ReferenceDate)) % 8L);
                    // The vertical offset is negated so the pattern moves up as the view scrolls
                    // down; C# keeps the sign in %, so the origin stays between -7 and 7.
                    int originY = -this.TimeControl.VerticalOffset % 8;
                    g.RenderingOrigin = new Point(originX, originY);
                }

                try
                {
                    // An InvalidOperationException from the calendar walk ends painting without an
                    // error, and the finally block still disposes the brush and restores the
                    // origin.
                    PaintNonWorkingTimeIntervals(g, brush, rect);
                }
                catch (System.InvalidOperationException)
                {
                    return;
                }
                finally
                {
                    brush.Dispose();
                    // The origin is restored because the Graphics object belongs to the caller's
                    // Paint event and other grids draw into it afterwards.
                    g.RenderingOrigin = savedOrigin;
                }
			}
		}

        //---------------------------------------------------------------------------
		/// <summary>
		/// Governs the appearance and layout of a time interval contained in the
		/// time grid.
		/// </summary>
		/// <param name="g"><see cref="Graphics"/> object used to draw. It comes from the
		/// PaintEventArgs of a Paint event that belongs to <see cref="TimeLine"/></param>
		/// <param name="brush"><see cref="Brush"/> object if any is being used, null otherwise.</param>
		/// <param name="interval">Nonworking look interval.</param>
		/// <param name="rect">Rectangle inside of <see cref="TimeLine"/> where the painting
		/// would take place. This rectangle is sometimes not the working rectangle of the
		/// <see cref="TimeLine"/> but a subregion of it. It may be the working rectangle of
		/// an <see cref="ITimeLineRow"/> (like <see cref="TimeSpan"/>).</param>
		protected virtual void PaintNonWorkingTime(
			Graphics g,
			Brush brush, 
			DateTimeInterval interval,
			RectangleF rect)
		{
			g.FillRectangle(brush, rect);
		}

		//---------------------------------------------------------------------------
		private void PaintNonWorkingTimeIntervals(
			Graphics g, 
			Brush brush,
			RectangleF rect)
		{
			double minSize = _minSize;
			double sizeOfOneDay = ((ITimeLine)TimeControl).GetSizeOf(TimeSpan.FromDays(1));
			// stepDays is the number of days spanned by minSize - 1 pixels. For example, with
			// minSize 20 and 5 pixels per day, it is 3.8 days. It is 1.0 or more only when a day
			// is narrower than the strip limit.
			double stepDays = (minSize - 1.0) / sizeOfOneDay;
			double stepSize = ((ITimeLine)TimeControl).GetSizeOf(TimeSpan.FromDays(stepDays));

			DateTime minStart;
			try
			{
				// The walk starts at the working time before the first visible time, so a
				// non-working period that begins off screen to the left is still found.
				if (Calendar.HasPreviousWorkingTime(TimeControl.FirstVisibleTime))
				{
					minStart = Calendar.PreviousWorkingTime(TimeControl.FirstVisibleTime);
				}
				else
				{
					minStart = TimeControl.FirstVisibleTime;
				}
			}
			catch (Exception)
			{
				// If the calendar throws while searching backwards, the walk falls back to the
				// earliest possible start instead of failing.
				minStart = DateTime.MinValue;
			}

			DateTime maxEnd;
			try
			{
				if (Calendar.HasNextWorkingTime(TimeControl.LastVisibleTime))
				{
					maxEnd = Calendar.NextWorkingTime(TimeControl.LastVisibleTime);
				}
				else
				{
					maxEnd = TimeControl.LastVisibleTime;
				}
			}
			catch (Exception)
			{
				// If the calendar throws while searching forwards, the walk falls back to the
				// latest possible end instead of failing.
				maxEnd = DateTime.MaxValue;
			}

			if (Calendar.HasNextNonWorkingTime(minStart))
			{
				DateTime pos1 = Calendar.NextNonWorkingTime(minStart);
				while (pos1 < maxEnd)
				{
					DateTime pos2;
				
					if (Calendar.HasNextWorkingTime(pos1))
					{
						pos2 = Calendar.NextWorkingTime(pos1);
					}
					else
					{
						pos2 = maxEnd; 
					}

					// Each period is clipped at maxEnd, so the final strip never goes past the
					// working time after the last visible time.
					if (pos2 > maxEnd)
					{
						pos2 = maxEnd;
					}
					
					DateTimeInterval nwInterval = new DateTimeInterval(pos1, pos2);
					
					// The duration check is applied before the strip is laid out, so a period
					// narrower than minSize pixels is never drawn.
					if (((ITimeLine)TimeControl).GetSizeOf(nwInterval.Duration) >= minSize)
					{
						// If the hours in this non-working day are larger than minSize, paint the non-working
						// hours interval.					
						RectangleF nwRect = TimeControl.GetIntervalBounds(nwInterval);
						// Only the horizontal extent comes from the interval; the vertical extent
						// is taken from the target rectangle, which may be a single row.
						nwRect.Y = rect.Y;
						nwRect.Height = rect.Height;

						// Bars narrower than a pixel are skipped, they are not visible anyway.
						if (nwRect.Width >= 1.0f && g.IsVisible(nwRect))
						{
							PaintNonWorkingTime(g, brush, nwInterval, nwRect);
						}
					}

					// When days are narrower than minSize, the walk jumps about stepDays ahead and
					// goes back to the nearest working time. This skips periods that would be
					// culled anyway and keeps the loop count bounded at wide zoom levels.
					if (stepDays >= 1.0 && stepSize < minSize)
					{
						// When the size of non-working day bar is smaller than the minimum size
						// of a nont-working day bar, we accelerate cycle. This means that
						// we jump several non-working days in one cycle.
						pos2 = Calendar.PreviousWorkingTime(pos2.AddDays(stepDays));
					}
					// This check must run after any jump, because NextNonWorkingTime is only
					// called once HasNextNonWorkingTime has succeeded.
					if (!Calendar.HasNextNonWorkingTime(pos2))
					{
						// If there are no more non-working times we finish the while cycle.
						break;
					}
					pos1 = Calendar.NextNonWorkingTime(pos2);
				} // while
			}
		}

		//---------------------------------------------------------------------------
		private void ResetBackColor()
		{
			BackColor = DefaultNonWorkingTimeBackColor;
		}

		//---------------------------------------------------------------------------
		private void ResetCalendar()
		{
			Calendar = WorkCalendar.Standard;
		}

		//---------------------------------------------------------------------------
		private void ResetForeColor()
		{
			ForeColor = DefaultNonWorkingTimeForeColor;
		}

		//---------------------------------------------------------------------------
		private bool ShouldSerializeBackColor()
		{
			return BackColor != DefaultNonWorkingTimeBackColor;
		}

		//---------------------------------------------------------------------------
		private bool ShouldSerializeCalendar()
		{
			return Calendar != WorkCalendar.Standard;
		}

		//---------------------------------------------------------------------------
		private bool ShouldSerializeForeColor()
		{
			return ForeColor != DefaultNonWorkingTimeForeColor;
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Establishes the color that the TimeControl displays to represent
		/// nonworking time.
		/// </summary>
		[
		Localizable(true),
		Category("Appearance"),
		Description("The background color of nonworking time areas.")
		]
		public Color BackColor 
		{
			get {return _backColor;}
			set 
			{
				if (_backColor != value)
				{
					_backColor = value;
					OnTimeGridChanged(EventArgs.Empty);
				}
			}
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the work calendar this grid uses to determine working and 
		/// non-working times.
		/// </summary>
        [
        Category("Data"),
        Description("The calendar object that defines working times."),
        TypeConverter("QUAVANIA.Views.Gantt.Windows.Forms.Design.CalendarReferenceConverter")
        ]
        public WorkCalendar Calendar 
		{
			get {return _calendar;}
			set 
			{
				if(_calendar != value) 
				{
                    // Predefined calendars are never subscribed to, so they are also never
                    // unsubscribed. The two conditions must stay the same to keep the handler
                    // count balanced.
                    if (_calendar != null && !_calendar.IsPredefinedCalendar)
                    {
                        _calendar.Changed -= new EventHandler(CalendarChanged);
                        _calendar.Disposed -= new EventHandler(OnWorkCalendarDisposed);
                    }
					
					_calendar = value;
					
					if (_calendar != null && !_calendar.IsPredefinedCalendar)
                    {
                        _calendar.Changed += new EventHandler(CalendarChanged);
                        _calendar.Disposed += new EventHandler(OnWorkCalendarDisposed);
                    }
					
					OnTimeGridChanged(EventArgs.Empty);
				}
			}
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the text foreground color.
		/// </summary>
		[
		Category("Appearance"),
		Description("The foreground color of nonworking time areas."),
		Localizable(true)
		]
		public Color ForeColor 
		{
			get { return _foreColor; }
			set
			{
				if (_foreColor != value)
				{
					_foreColor = value;
					OnTimeGridChanged(EventArgs.Empty);
				}
			}
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the HatchStyle used to paint nonworking time areas
		/// </summary>
		[
		DefaultValue(HatchStyle.Percent25),
		Category("Appearance"),
		Description("The hatch style for the nonworking time areas."),
		Localizable(true)
		]
		public HatchStyle HatchStyle 
		{
			get {return _hatchStyle;}
			
			set 
			{
				if (value != _hatchStyle)
				{
					_hatchStyle = value;
					OnTimeGridChanged(EventArgs.Empty);
				}
			}
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the minimum size in pixels for a non-working drawing 
		/// stripe.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">value is equal or
		/// lower than zero.</exception>
		[
		DefaultValue(20),
		Category("Appearance"),
        Description("The minimum size of non-working time strips."),
		Localizable(true)
		]
		public int MinStripSize 
		{
			get {return _minSize;}

			set 
			{
				// Zero or a negative size is rejected because the paint loop divides by the day
				// size and compares widths against this value.
				if (value < 1)
				{
					throw new ArgumentOutOfRangeException(
                        "value", value, "MinStripSize must be greater than 0.");
				}

				if (_minSize != value)
				{
					_minSize = value;
					OnTimeGridChanged(EventArgs.Empty);
				}
			}
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Gets or sets a value used to determine whether to use hatch brush to paint 
		/// non-working times.
		/// </summary>
		[
		DefaultValue(false),
		Category("Appearance"),
		Description("Indicates whether " +
			"to paint nonworking time area using a hatch brush."),
		Localizable(true)
		]
		public bool UseHatch
		{
			get {return _useHatch;}
			
			set 
			{
				if (_useHatch != value)
				{
					_useHatch = value;
					OnTimeGridChanged(EventArgs.Empty);
				}
			}
		}
	}
}
