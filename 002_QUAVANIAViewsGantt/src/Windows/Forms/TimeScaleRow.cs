/*
 * Draws one horizontal band of a timescale header: the visible time range is cut into sample
 * intervals, with a tick at each boundary and a formatted date label in each cell. A row works
 * either in calendar mode, with a TimeUnit, or in duration mode, with TimeUnit.None plus
 * UnitDuration, and its default format, alignment and truncation come from that unit. Rows get
 * their timescale only through TimeScaleRowCollection, which attaches them on insert and set and
 * detaches them on remove and clear. Colors, font and format fall back to defaults while a row is
 * detached, but painting needs an attached row. Each property change calls OnTimeScaleRowChanged,
 * which notifies the owning timescale and then RowChanged subscribers, and changes that affect
 * labels also drop the per-row label cache.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;

using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using QUAVANIA.Views.Util;
using QUAVANIA.Views.Internal;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// Hidden from the toolbox and from the designer surface as a standalone item; Clone goes
	/// through the copy constructor.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	[DefaultProperty("TimeUnit")]
	[Designer("QUAVANIA.Views.Gantt.Windows.Forms.Design.TimeScaleRowDesigner")]
	public class TimeScaleRow :
	Component, ICloneable
	{
		// private attributes
		private StringAlignment _alignment;
		private Color           _backColor;
		private string          _displayFormat;
		private Font            _font;
        private IFormatProvider _formatInfo;
		/// <summary>
		/// Text joined to the label of the partial interval before the first visible sample: put in
		/// front in left-to-right layout, after it in right-to-left. The setter rejects null.
		/// </summary>
		private string          _leftopen;
		/// <summary>
		/// Three-state tick setting: -1 inherits TimeScale.PaintTicks, or true when detached; 0 is
		/// off and 1 is on.
		/// </summary>
		private int             _paintTicks;
		/// <summary>
		/// Maps a sample DateTime to its formatted label. It is replaced with an empty table
		/// whenever the format, format provider, unit, duration or timescale changes.
		/// </summary>
		private Hashtable       _textCache;
		private Color           _textColor;
		private Color           _tickColor;
		/// <summary>
		/// Owning timescale, set only through SetTimeScale by the row collection; null while
		/// detached.
		/// </summary>
		private TimeScale       _timescale;
		/// <summary>
		/// TimeUnit.None switches the row to duration mode, where _unitDuration defines the
		/// interval.
		/// </summary>
		private TimeUnit        _timeUnit;
		private bool            _truncateLabels;
		/// <summary>
		/// Interval length used in duration mode; the UnitDuration setter replaces non-positive
		/// values with one day.
		/// </summary>
		private TimeSpan        _unitDuration;

		[Category("Property Changed")]
		[Description("Occurs when the row has changed.")]
		public event EventHandler RowChanged = null;

		/// <summary>
		/// Number of units per sample interval, passed to the time sampler; the setter keeps it at
		/// 1 or more.
		/// </summary>
		private int _steps=1;

		public TimeScaleRow():
			this(TimeUnit.Day)
		{
		}

		public TimeScaleRow(TimeUnit timeUnit):
			this(timeUnit, 1)
		{
		}

		/// <summary>
		/// Used by Clone. The copy takes the source's unit, duration, steps, format, provider,
		/// font, text color, alignment, truncation and additional string. Back color, tick color
		/// and tick setting start unset, the label cache starts empty, and the copy is detached, so
		/// it can be inserted into any collection.
		/// </summary>
		public TimeScaleRow(TimeScaleRow source)
		{
			_backColor       = Color.Empty;
			_leftopen        = "";
			_paintTicks      = -1;
			_tickColor       = Color.Empty;
			_textColor       = Color.Empty;
			_displayFormat   = "";
			_textCache       = new Hashtable();
			_truncateLabels  = source._truncateLabels;
			_timeUnit        = source._timeUnit;
			_textColor		 = source._textColor;
			_font			 = source._font;
			_alignment		 = source._alignment;
			_leftopen		 = source._leftopen;
			_truncateLabels	 = source._truncateLabels;
			_formatInfo		 = source._formatInfo;
			_displayFormat	 = source._displayFormat;
			_unitDuration	 = source._unitDuration;
			_steps			 = source._steps;
			_timeUnit        = source._timeUnit;
		}

		public TimeScaleRow(TimeSpan duration):
			this(duration, 1)
		{
		}

		public TimeScaleRow(TimeUnit timeUnit, int steps):
			this(timeUnit, steps, GetDefaultDisplayFormat(timeUnit))
		{
		}

		public TimeScaleRow(TimeUnit timeUnit, string displayFormat):
			this(timeUnit, 1, displayFormat)
		{
		}

		public TimeScaleRow(TimeSpan duration, int steps):
			this(duration, steps, GetDefaultDisplayFormat(duration))
		{
		}

		public TimeScaleRow(TimeSpan duration, string displayFormat):
			this(duration, 1, displayFormat)
		{
		}

		/// <summary>
		/// Calendar-mode constructor. The unit duration is set to one day but matters only if the
		/// row later switches to duration mode. Truncation and alignment go through their setters
		/// after all fields are set; nothing is attached yet, so no timescale is notified.
		/// </summary>
		public TimeScaleRow(TimeUnit timeUnit, int steps, string displayFormat)
		{
			_textCache      = new Hashtable();
			_backColor      = Color.Empty;
			_leftopen       = "";
			_paintTicks     = -1;
			_tickColor      = Color.Empty;
			_textColor      = Color.Empty;
			_displayFormat  = "";
			_steps          = 1;
			_textCache      = new Hashtable();
			_unitDuration   = TimeSpan.FromDays(1);
			_timeUnit       = timeUnit;
			_steps          = steps;
			_displayFormat  = displayFormat;

			TruncateLabels = GetDefaultTruncateLabels(_timeUnit);
			TextAlign      = GetDefaultTextAlign(_timeUnit);
		}

		/// <summary>
		/// Duration-mode constructor: TimeUnit.None marks the row as duration based. The truncation
		/// and alignment defaults come from the calendar unit that TimeUtil maps the duration to.
		/// </summary>
		public TimeScaleRow(TimeSpan duration, int steps, string displayFormat)
		{
			_textCache      = new Hashtable();
			_backColor      = Color.Empty;
			_leftopen       = "";
			_paintTicks     = -1;
			_tickColor      = Color.Empty;
			_textColor      = Color.Empty;
			_displayFormat  = "";
			_steps          = 1;
			_textCache      = new Hashtable();
			_unitDuration   = duration;
			_timeUnit       = TimeUnit.None;
			_steps          = steps;
			_displayFormat  = displayFormat;

			TruncateLabels = GetDefaultTruncateLabels(duration);
			TextAlign      = GetDefaultTextAlign(duration);
		}

		public object Clone()
		{
			return new TimeScaleRow(this);
		}

		/// <summary>
		/// Returns an empty label when no format is set. When the provider rejects the pattern it
		/// returns the single character X, so a bad format shows a marker in each cell instead of
		/// throwing during paint.
		/// </summary>
		protected virtual string ComputeDateText(DateTime time)
		{
			if (_displayFormat.Length == 0)
			{
				return string.Empty;
			}

			string displayFormat = this.ComputeDisplayFormat(time);
			try
			{
				// Wrapping the pattern as a composite item lets string.Format apply FormatInfo to
				// the DateTime; for example, yyyy becomes {0:yyyy}.
				string format = "{0:" + displayFormat + "}";
				return string.Format(FormatInfo, format, time);
			}
			catch (FormatException)
			{
				return "X";
			}
		}

		/// <summary>
		/// Calendar rows use the format unchanged. Duration rows replace each ## with the whole
		/// number of unit durations between the timescale's reference date and the time, using
		/// integer division that truncates toward zero. Example: with a one-day duration and a time
		/// 3.5 days after the reference, Day ## becomes Day 3. Needs an attached timescale.
		/// </summary>
		private string ComputeDisplayFormat(DateTime time)
		{
			if (_timeUnit != TimeUnit.None)
			{
				return _displayFormat;
			}

			string data = _displayFormat.Replace(
				"##",
				((time.Ticks - _timescale.ReferenceDate.Ticks) / _unitDuration.Ticks).ToString());

			// A one-character pattern would be read as a standard DateTime format specifier, and a
			// digit there throws; the backslash makes it a literal, so ## with a result of 7
			// becomes \7 and prints 7.
			if (data.Length == 1)
			{
				data = "\\" + data;
			}

			return data;
		}

		/// <summary>
		/// Memoizes ComputeDateText per DateTime so repaints reuse labels. The cache stays valid
		/// only because every member that affects formatting replaces the table.
		/// </summary>
		private string GetDateText(ITimeSampler timeSampler, DateTime time)
		{
			object o = _textCache[time];
			if (o == null)
			{
				DateTime date = time;
				o = ComputeDateText(date);
				_textCache[time] = o;
			}
			return o.ToString();
		}

		private string GetDefaultDisplayFormat()
		{
			return GetDefaultDisplayFormat(InternalTimeUnit);
		}

		/// <summary>
		/// Default pattern per calendar unit. Century and decade rows show the year like year rows,
		/// and units not listed, such as TimeUnit.None, yield null.
		/// </summary>
		private static string GetDefaultDisplayFormat(TimeUnit timeUnit)
		{
			switch (timeUnit)
			{
				case TimeUnit.Century:
				case TimeUnit.Decade:
				case TimeUnit.Year:
					return "yyyy";

				case TimeUnit.HalfYear:
					return "YY";

				case TimeUnit.Quarter:
					return "QQ";

				case TimeUnit.Month:
					return "MMM";

				case TimeUnit.Week:
					return "WW";

				case TimeUnit.Day:
					return "dd";

				case TimeUnit.HalfDay:
					return "TTT";

				case TimeUnit.Hour:
					return "HHH";

				case TimeUnit.Minute:
					return "mm";

				case TimeUnit.Second:
					return "ss";

				case TimeUnit.Millisecond:
					return "l";
			}
			return null;
		}

		private static string GetDefaultDisplayFormat(TimeSpan duration)
		{
			return GetDefaultDisplayFormat(TimeUtil.GetTimeUnit(duration));
		}

		private StringAlignment GetDefaultTextAlign() 
		{
			return GetDefaultTextAlign(InternalTimeUnit);
		}

		/// <summary>
		/// Units of half a day or shorter centre their labels in the cell; day and longer units
		/// align them to the near edge.
		/// </summary>
		private static StringAlignment GetDefaultTextAlign(TimeUnit timeUnit)
		{
			switch (timeUnit)
			{
				case TimeUnit.HalfDay:
				case TimeUnit.Hour:
				case TimeUnit.Minute:
				case TimeUnit.Second:
				case TimeUnit.Millisecond:
					return StringAlignment.Center;
			}
			return StringAlignment.Near;
		}


		private static StringAlignment GetDefaultTextAlign(TimeSpan duration)
		{
			return GetDefaultTextAlign(TimeUtil.GetTimeUnit(duration));
		}

		private bool GetDefaultTruncateLabels()
		{
			return GetDefaultTruncateLabels(InternalTimeUnit);
		}

		/// <summary>
		/// Day and shorter units default to hiding labels that don't fit, and longer units to
		/// cutting them with an ellipsis, as PaintText applies it.
		/// </summary>
		private static bool GetDefaultTruncateLabels(TimeUnit timeUnit)
		{
			switch (timeUnit)
			{
				case TimeUnit.Day:
				case TimeUnit.HalfDay:
				case TimeUnit.Hour:
				case TimeUnit.Minute:
				case TimeUnit.Second:
				case TimeUnit.Millisecond:
					return false;
			}
			return true;
		}

		private static bool GetDefaultTruncateLabels(TimeSpan duration)
		{
			return GetDefaultTruncateLabels(TimeUtil.GetTimeUnit(duration));
		}

		/// <summary>
		/// Converts a time to a horizontal pixel position on the owning timescale; throws when the
		/// row is detached.
		/// </summary>
		private double GetLocation(DateTime time)
		{
			if (_timescale == null)
			{
				throw new InvalidOperationException("TimeScaleRow not connected to a TimeScale!");
			}

			return _timescale.GetLocation(time);
		}

		/// <summary>
		/// Samples the currently visible range of the owning timescale; throws when detached.
		/// </summary>
		public ITimeSampler GetTimeSampler()
		{
			if (_timescale == null)
			{
				throw new InvalidOperationException("TimeScaleRow not connected to a TimeScale!");
			}

			return GetTimeSampler(_timescale.FirstVisibleTime, _timescale.LastVisibleTime);
		}

		/// <summary>
		/// Builds a duration-mode or calendar-mode sampler depending on _timeUnit and gives it the
		/// timescale's reference date, the same origin ComputeDisplayFormat counts units from.
		/// InternalPaintRow sets EndTime on the result.
		/// </summary>
		protected virtual ITimeSampler GetTimeSampler(DateTime startTime, DateTime endTime)
		{
			DefaultTimeSampler timeSampler = _timeUnit == TimeUnit.None
				? new DefaultTimeSampler(startTime, endTime, _unitDuration, _steps)
				: new DefaultTimeSampler(startTime, endTime, _timeUnit, _steps);

			timeSampler.ReferenceDate = _timescale.ReferenceDate;
            timeSampler.TimeLine      = this.TimeScale;
			return timeSampler;
		}

		/// <summary>
		/// Fills the background, then walks the sampler's times once, drawing a tick at each
		/// boundary and a label in the cell between samples. Labels are painted one iteration late,
		/// once the next sample fixes the cell's far edge. Example, left to right with rect.X at 0
		/// and samples at 10, 60 and 110 px: the first sample makes cell 0..10; the second ticks at
		/// 10 and paints cell 10..60; the third ticks at 60 and paints cell 60..110.
		/// </summary>
		internal void InternalPaintRow(Graphics g, Brush backBrush, Brush textBrush, Font font, Pen tickPen, RectangleF rect)
		{
			if (backBrush != null)
			{
				g.FillRectangle(backBrush, rect);
			}

			// Text is drawn only when the row is taller than one line of the font; the height
			// check is skipped if the brush or font is null.
			bool paintText = textBrush == null || font == null || rect.Height > font.GetHeight(g);
			bool paintTick = PaintTicks && tickPen != null;

			if (paintTick || paintText)
			{
				string text = "";
				bool firstTick = true;
				RectangleF cell = new RectangleF(0, 0, 0, 0);

				bool isRightToLeft = IsRightToLeft;

				ITimeSampler timeSampler = GetTimeSampler();
				try
				{
                    var firstTime = _timescale.FirstVisibleTime;
                    // Moves the sampler's end onto a sample boundary: the end becomes the first
                    // sample after the last one before the old end.
                    var lastTime  = timeSampler.GetPreviousTime(timeSampler.EndTime);
                    timeSampler.EndTime = timeSampler.GetNextTime(lastTime);
                    // Skips ticks and labels entirely when one sample interval is 4 pixels wide or
                    // less.
                    if (this.TimeScale.TimeLine.GetSizeOf(timeSampler.EndTime - lastTime)> 4)
					{
						bool smart = TimeScale.UseCompatibleTextRendering;
						foreach (DateTime time in timeSampler)
						{
							// The first sample only fixes the leading edge: the cell covers the
							// part of the row before it, holding the tail of an interval that
							// began off screen.
							if (firstTick)
							{
								float pos = (float) GetLocation(time);

								if (isRightToLeft)
								{
									cell = new RectangleF(pos, rect.Y, rect.Width - pos, rect.Height);
								}
								else
								{
									cell = new RectangleF(rect.X, rect.Y, pos - rect.X, rect.Height);
								}

								// When the first sample isn't exactly the first visible time, this
								// partial interval gets the label of the sample before the first
								// visible time, marked with AdditionalString. It is drawn, clipped
								// to the row, only if it fits with 4 pixels to spare.
								if (paintText && time != firstTime)
								{
									string other = this.GetDateText(timeSampler, timeSampler.GetPreviousTime(firstTime));

									if (isRightToLeft)
									{
										other += _leftopen;
									}
									else
									{
										other = _leftopen + other;
									}

									SizeF otherSize;

									if (smart)
									{
										otherSize = g.MeasureString(other, font);
									}
									else
									{
                                        otherSize = TextRenderer.MeasureText(g, other, font);
									}

									if (otherSize.Width + 4 < cell.Width)
									{
										RectangleF clip = cell;
										clip.Intersect(rect);
										this.PaintText(g, textBrush, clip, TextAlign, other);
									}
								}

								firstTick = false;
							}
							else
							{
								// The tick goes on the boundary between the previous cell and the
								// new one: the cell's right edge left to right, its left edge
								// right to left.
								PointF pos = new PointF(isRightToLeft ? cell.X : cell.Right, rect.Y);

								if (paintTick)
								{
									PaintTick(g, tickPen, pos, rect.Height);
								}

								// Right to left the cell grows leftward: its old left edge becomes
								// the new right edge and this sample's location the new left edge.
								if (isRightToLeft)
								{
                                    float right   = cell.X;
									cell.X        = (float) GetLocation(time);
									cell.Width    = right - cell.X;
								}
								else
								{
									cell.X     = cell.Right;
									cell.Width = (float) GetLocation(time) - cell.X;
								}

                                // Cells of 1 pixel or less get no label; PaintText applies its own
                                // stricter width check.
                                if (paintText && cell.Width > 1)
								{
									PaintText(g, textBrush, cell, TextAlign, text);
								}
							}

							// Prepares the label for the cell that starts at this sample; it is
							// painted on the next iteration, and the last sample's label is never
							// drawn.
							text = this.GetDateText(timeSampler, this.TimeScale.TimeLine.GetNextTime(time));
						}
					}
				}
				finally
				{
					// Disposes the sampler only if it implements IDisposable, and does so even
					// when painting throws.
					IDisposable disposable = timeSampler as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Drops all cached labels by replacing the table; the collection calls this on every row
		/// through InvalidateDateTextCaches.
		/// </summary>
		protected internal void InvalidateDateTextCache()
		{
			_textCache = new Hashtable();
		}

		/// <summary>
		/// Notifies the owning timescale first, then RowChanged subscribers; a detached row only
		/// raises the event.
		/// </summary>
		protected virtual void OnTimeScaleRowChanged()
		{
			if (_timescale != null)
			{
				_timescale.TimeScaleRowChanged(this);
			}

			if (RowChanged != null)
			{
				RowChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Resolves the effective colors and font, creates the drawing objects and hands them to
		/// InternalPaintRow. System colors map to the shared SystemBrushes and SystemPens, which
		/// must not be disposed, so only objects made here for other colors are disposed
		/// afterwards. Needs an attached timescale.
		/// </summary>
		public virtual void Paint(Graphics g, RectangleF rect)
		{
			Color c = BackColor;
			Brush backBrush = null;

			// Only paint the background if we're not using FlatStyle.System or we're printing
			// Or FlatStyle.System is selected but there are no visual styles
			if (TimeScale.FlatStyle != FlatStyle.System || TimeScale.IsPrinting() || 
				!Application.RenderWithVisualStyles)
			{
				// A background brush is made only for a set color, or always when printing.
				if (!c.IsEmpty || TimeScale.IsPrinting())
				{
					backBrush = c.IsSystemColor ? SystemBrushes.FromSystemColor(c) : new SolidBrush(c);
				}
			}

			Color textColor = TextColor;
			Brush textBrush = textColor.IsSystemColor ? SystemBrushes.FromSystemColor(textColor) : new SolidBrush(textColor);

			Color tickColor = TickColor;
			Pen tickPen = tickColor.IsSystemColor ? SystemPens.FromSystemColor(tickColor) : new Pen(tickColor);

			Font tempFont = TextFont;

			try
			{
				InternalPaintRow(g, backBrush, textBrush, tempFont, tickPen, rect);
			}
			finally
			{
				if (backBrush != null && !BackColor.IsSystemColor)
				{
					backBrush.Dispose();
				}

				if (!tickColor.IsSystemColor)
				{
					tickPen.Dispose();
				}

				if (!textColor.IsSystemColor)
				{
					textBrush.Dispose();
				}
			}
		}

        /// <summary>
        /// Draws one label inside its cell, inset 1 pixel on each side, moved 2 pixels in the
        /// reading direction and centred vertically. Without TruncateLabels a label wider than the
        /// cell is skipped rather than clipped; with it the end becomes an ellipsis. GDI+
        /// DrawString is used when the timescale asks for compatible text rendering, GDI
        /// TextRenderer otherwise.
        /// </summary>
        protected void PaintText(Graphics g, Brush brush, RectangleF rect, StringAlignment alignment, string text)
        {
            // Even if labels are truncated we won't draw labels that are sufficiently narrow
            if (rect.Width > 4)
            {
                rect.Inflate(-1, 0);
                if (IsRightToLeft)
                {
                    rect.X -= 2;
                }
                else
                {
                    rect.X += 2;
                }

                if (TimeScale.UseCompatibleTextRendering)
                {
                    using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
                    {
                        if (_truncateLabels)
                        {
                            format.Trimming = StringTrimming.EllipsisCharacter;
                        }
                        else if (g.MeasureString(text, TextFont).Width > rect.Width)
                        {
                            return;
                        }

                        if (IsRightToLeft)
                        {
                            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                        }

                        format.Alignment = alignment;
                        format.LineAlignment = StringAlignment.Center;

                        g.DrawString(text, TextFont, brush, rect, format);
                    }
                }
                else
                {
                    TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.TextBoxControl | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;

                    if (_truncateLabels)
                    {
                        flags |= TextFormatFlags.EndEllipsis;
                    }
                    else if (TextRenderer.MeasureText(g, text, TextFont).Width > rect.Width)
                    {
                        return;
                    }

                    if (IsRightToLeft)
                    {
                        flags |= TextFormatFlags.RightToLeft;
                    }

                    // Near and far map to opposite edge flags in left-to-right and right-to-left
                    // rows; centre is the same in both.
                    switch (alignment)
                    {
                        case StringAlignment.Near:
                            if (IsRightToLeft)
                            {
                                flags |= TextFormatFlags.Right;
                            }

                            break;

                        case StringAlignment.Center:
                            flags |= TextFormatFlags.HorizontalCenter;
                            break;

                        case StringAlignment.Far:
                            if (!IsRightToLeft)
                            {
                                flags |= TextFormatFlags.Right;
                            }

                            break;
                    }

                    flags |= TextFormatFlags.VerticalCenter;

                    // TextRenderer takes a color, not a brush, so labels are drawn here only when
                    // the brush is a SolidBrush.
                    SolidBrush sBrush = brush as SolidBrush;
                    if (sBrush != null)
                    {
                        TextRenderer.DrawText(g, text, TextFont, Rectangle.Ceiling(rect), sBrush.Color, flags);
                    }
                }
            }
        }


		/// <summary>
		/// Draws one vertical boundary mark of the given height from pos, styled by the timescale's
		/// FlatStyle.
		/// </summary>
		protected void PaintTick(Graphics g, Pen pen, PointF pos, float height)
		{
			FlatStyle fs = TimeScale.FlatStyle;

			switch (fs)
			{
				case FlatStyle.Flat:
				case FlatStyle.Popup:
					g.DrawLine(pen, pos.X, pos.Y, pos.X, pos.Y + height);
					break;

				case FlatStyle.Standard:
				case FlatStyle.System:
				default:
                    VisualStyleElement element = VisualStyleElement.ToolBar.SeparatorHorizontal.Normal;
                    
                    // The themed separator is used only on screen, with visual styles active and
                    // the element defined; printing and unthemed systems fall through to the drawn
                    // lines.
                    if (!TimeScale.IsPrinting() && fs == FlatStyle.System && 
						Application.RenderWithVisualStyles &&
						VisualStyleRenderer.IsElementDefined(element))
					{
						VisualStyleRenderer r = new VisualStyleRenderer(element);
						// A 3-pixel-wide strip centred on pos.X.
						r.DrawBackground(g, new Rectangle((int)pos.X - 1, (int)pos.Y, 3, (int)height));
						break;
					}

					// Draw the 3D looking lines.
					pos.Y += 1;
					// The line pair starts 1 pixel lower and ends 2 pixels above the bottom; rows
					// under 3 pixels tall give a zero-length line.
					height -= 3;
					if (height < 0)
					{
						height = 0;
					}

					using (Pen darkPen = new Pen(ControlPaint.ContrastControlDark))
					{
						g.DrawLine(darkPen, pos.X, pos.Y, pos.X, pos.Y + height);
					}

					// A light line one pixel right of the dark one gives the raised edge; the
					// system pen is shared and not disposed.
					Pen lightPen = SystemPens.ControlLightLight;
					g.DrawLine(lightPen, pos.X + 1, pos.Y, pos.X + 1, pos.Y + height);
					break;
			}
		}

		/// <summary>
		/// The designer and property grid find Reset and ShouldSerialize methods by name through
		/// reflection. This one returns the row to inheriting the timescale's tick setting.
		/// </summary>
		private void ResetPaintTicks()
		{
			if (_paintTicks != -1)
			{
				_paintTicks = -1;
				OnTimeScaleRowChanged();
			}
		}

		/// <summary>
		/// Resets to the default alignment for the effective unit, which in duration mode is
		/// derived from UnitDuration.
		/// </summary>
		private void ResetTextAlign()
		{
			TextAlign = GetDefaultTextAlign();
		}

		private void ResetTruncateLabels()
		{
			TruncateLabels = GetDefaultTruncateLabels();
		}

		/// <summary>
		/// Only the duration changes, except in design mode, where the UnitDuration setter also
		/// switches the row to duration mode.
		/// </summary>
		private void ResetUnitDuration()
		{
			UnitDuration = TimeSpan.FromDays(1);
		}

		/// <summary>
		/// Called by the row collection to attach a row, or detach it with null. Labels are dropped
		/// because the format provider and reference date can come from the new timescale.
		/// </summary>
		internal void SetTimeScale(TimeScale value)
		{
			_timescale = value;
			this.InvalidateDateTextCache();
		}

		private bool ShouldSerializeBackColor() 
		{
			return !_backColor.IsEmpty;
		}

		private bool ShouldSerializePaintTicks()
		{
			return (_paintTicks != -1);
		}

		private bool ShouldSerializeTextAlign()
		{
			return (TextAlign != GetDefaultTextAlign());
		}

		private bool ShouldSerializeTextColor()
		{
			return !_textColor.IsEmpty;
		}

		private bool ShouldSerializeTextFont() 
		{
			return _font != null;
		}

		private bool ShouldSerializeTickColor()
		{
			return !_tickColor.IsEmpty;
		}

		/// <summary>
		/// TimeUnit is always written, including TimeUnit.None.
		/// </summary>
		private bool ShouldSerializeTimeUnit()
		{
			return true;
		}

		private bool ShouldSerializeTruncateLabels()
		{
			return (TruncateLabels != GetDefaultTruncateLabels());
		}

		/// <summary>
		/// The duration is written only in duration mode; calendar-mode sampling ignores it.
		/// </summary>
		private bool ShouldSerializeUnitDuration()
		{
			return _timeUnit == TimeUnit.None;
		}

		/// <summary>
		/// Reapplies the default format, alignment and truncation for the effective unit by writing
		/// the fields directly, so no event fires per field; TimeUnit and UnitDuration call it and
		/// then raise one notification. Custom values of these three are overwritten.
		/// </summary>
		private void UpdateParameters()
		{
			TimeUnit timeUnit = InternalTimeUnit;
			
			_displayFormat = GetDefaultDisplayFormat(timeUnit);
			_alignment     = GetDefaultTextAlign(timeUnit);
			_truncateLabels = GetDefaultTruncateLabels(timeUnit);
		}

		// properties

		/// <summary>
		/// Gets or sets the string displayed before a truncated label.
		/// </summary>
		[Category("Appearance")]
		[Description("The string displayed before a truncated label.")]
		[DefaultValue("")]
		public string AdditionalString
		{
			get
			{ 
				return _leftopen; 
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("AdditionalString");
				}

				if (_leftopen != value)
				{
					_leftopen = value;
					OnTimeScaleRowChanged();
				}
			}
		}


		/// <summary>
		/// Gets or sets the background color of the row.
		/// </summary>
		[AmbientValue(typeof(Color), "")]
		[Category("Colors")]
		[Description("The background color of the row.")]
		public Color BackColor
		{
			// An unset color follows the owning timescale's back color, or SystemColors.Control
			// when detached.
			get
			{
				if (!_backColor.IsEmpty)
				{
					return _backColor;
				}

				return TimeScale == null ? SystemColors.Control : TimeScale.BackColor;
			}
			set
			{
				if (_backColor != value)
				{
					_backColor = value;
					OnTimeScaleRowChanged();
				}
			}
		}


		/// <summary>
		/// Gets or sets the display format of the row.
		/// </summary>
		[Category("Appearance")]
		[Description("The display format of the row.")]
		public string DisplayFormat
		{
			get
			{
				return _displayFormat;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("DisplayFormat");
				}

				if (_displayFormat != value)
				{
					_displayFormat = value;
					InvalidateDateTextCache();
					OnTimeScaleRowChanged();
				}
			}
		}


		/// <summary>
		/// Gets or sets the FormatInfo.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[AmbientValue(null)]
		public IFormatProvider FormatInfo
		{
			// Uses the row's own provider if set, otherwise the timescale's, otherwise
			// ExtendedDateTimeFormatInfo.GetInstance(null) when detached.
			get
			{
				if (this._formatInfo != null)
				{
					return this._formatInfo;
				}

				return TimeScale == null ?
                    ExtendedDateTimeFormatInfo.GetInstance(null) : TimeScale.FormatInfo;
			}
			set
			{
				// While no own provider is set, any assignment, including null, clears the cache
				// and notifies.
				if (this._formatInfo == null || !_formatInfo.Equals(value))
				{
					this._formatInfo = value;
					InvalidateDateTextCache();
					OnTimeScaleRowChanged();
				}
			}
		}


		/// <summary>
		/// Calendar unit used for defaults: the explicit TimeUnit, or in duration mode the unit
		/// TimeUtil maps UnitDuration to.
		/// </summary>
		private TimeUnit InternalTimeUnit 
		{
			get
			{
				return _timeUnit == TimeUnit.None ? TimeUtil.GetTimeUnit(_unitDuration) : _timeUnit;
			}
		}


		private bool IsRightToLeft
		{
			get
			{ 
				// Right to left only when attached to a timescale whose RightToLeft is Yes;
				// Inherit counts as left to right here.
				if (TimeScale == null)
				{
					return false;
				}
				return RightToLeft.Yes == TimeScale.RightToLeft;
			}
		}


		/// <summary>
		/// Gets or sets a value that indicates whether the ticks should be drawn.
		/// </summary>
		[Category("Appearance")]
		[Description("Indicates whether the ticks should be drawn.")]
		[Localizable(true)]
		public bool PaintTicks
		{
			get
			{
				return (_paintTicks == -1) ? (TimeScale == null ? true : TimeScale.PaintTicks) : (_paintTicks != 0);
			}
			set
			{
				// Compares with the effective value, so setting the value the row already inherits
				// keeps it inheriting. Example: with the timescale showing ticks, setting true on
				// an unset row changes nothing.
				if (this.PaintTicks != value)
				{
					_paintTicks = (value ? 1 : 0);
					OnTimeScaleRowChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the unit steps of the row.
		/// </summary>
		[Category("Appearance")]
		[Description("The unit steps of the row.")]
		[DefaultValue(1)]
		public int Steps
		{
			get
			{ 
				return _steps; 
			}
			set
			{
				if (_steps != value)
				{
					// Values below 1 are stored as 1; for example, 0 or -3 give 1.
					_steps = Math.Max(1, value);
					OnTimeScaleRowChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the alignment of the labels.
		/// </summary>
		[Category("Appearance")]
		[Description("The alignment of the labels.")]
		public StringAlignment TextAlign
		{
			get
			{
				return _alignment; 
			}
			set
			{
				if (_alignment != value)
				{
					_alignment = value;
					OnTimeScaleRowChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the alignment of the labels.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Obsolete("Please use TextAlign instead")]
		public StringAlignment TextAlignment
		{
			get
			{
				return this.TextAlign; 
			}
			set
			{
				// Obsolete alias; TextAlign raises the change notification.
				if (_alignment != value)
				{
					TextAlign = value;
				}
			}
		}


		/// <summary>
		/// Gets or sets the color of the labels.
		/// </summary>
		[AmbientValue(typeof(Color), "")]
		[Category("Colors")]
		[Description("The color of the labels.")]
		public Color TextColor
		{
			get
			{
				if (!_textColor.IsEmpty)
				{
					return _textColor;
				}

				return this.TimeScale == null ? SystemColors.ControlText : this.TimeScale.ForeColor;
			}
			set
			{
				if (_textColor != value)
				{
					_textColor = value;
					OnTimeScaleRowChanged();
				}
			}
		}


		/// <summary>
		/// Gets or sets the font used on the labels.
		/// </summary>
		[AmbientValue(null)]
		[Category("Appearance")]
		[Description("The font of the labels.")]
		public Font TextFont
		{
			get
			{
				if (_font != null)
				{
					return _font;
				}

				// An unset font follows the timescale's font, or Control.DefaultFont when
				// detached.
				return TimeScale == null ? Control.DefaultFont : TimeScale.Font;
			}
			set
			{
				// Checks the reference first, then Equals, so an equal but distinct Font instance
				// neither replaces the stored one nor notifies; null clears the override.
				if ((object)_font != (object)value)
				{
					if (value == null || (_font == null || !_font.Equals(value)))
					{
						_font = value;
						OnTimeScaleRowChanged();
					}
				}
			}
		}


		/// <summary>
		/// Gets or sets the color of the ticks.
		/// </summary>
		[AmbientValue(typeof(Color), "")]
		[Category("Colors")]
		[Description("The color of the ticks.")]
		public Color TickColor
		{
			get
			{
				if (!_tickColor.IsEmpty)
				{
					return _tickColor;
				}

				return TimeScale == null ? SystemColors.ControlText : TimeScale.TickColor;
			}
			set
			{
				if (_tickColor != value)
				{
					_tickColor = value;
					OnTimeScaleRowChanged();
				}
			}
		}


		/// <summary>
		/// Gets the TimeScale of this row.
		/// </summary>
		[Browsable(false)]
		public TimeScale TimeScale
		{
			get
			{
				return _timescale;
			}
		}


		/// <summary>
		/// Gets or sets the time unit of this row.
		/// </summary>
		[Category("Appearance")]
		[Description("The time unit of this row.")]
		[RefreshProperties(RefreshProperties.All)]
		public TimeUnit TimeUnit
		{
			get
			{
				return _timeUnit;
			}
			set
			{
				if (_timeUnit != value)
				{
					_timeUnit = value;
					
					// Defaults are reapplied only while attached and not during the timescale's
					// initialization, so values set during initialization aren't replaced by
					// defaults.
					if (_timescale != null && !_timescale.IsInitializing)
					{
						UpdateParameters();
					}
					
					InvalidateDateTextCache();
					OnTimeScaleRowChanged();
				}
			}
		}


		/// <summary>
		/// Gets or sets a value indicating whether to truncate the labels.
		/// </summary>
		[Category("Appearance")]
		[Description("Indicates whether the labels should be truncated.")]
		public bool TruncateLabels
		{
			get
			{
				return _truncateLabels;
			}
			set
			{
				if (_truncateLabels != value)
				{
					_truncateLabels = value;
					OnTimeScaleRowChanged();
				}
			}
		}


		/// <summary>
		/// Gets or sets the unit duration of this row.
		/// </summary>
		[Category("Appearance")]
		[Description("The unit duration of this row.")]
		[RefreshProperties(RefreshProperties.All)]
		public TimeSpan UnitDuration
		{
			get
			{
				return _unitDuration;
			}
			set
			{
				if (_unitDuration != value)
				{
					// In design mode, editing the duration also switches the row to duration mode;
					// that raises its own notification before the duration is stored.
					if (DesignMode)
					{
						this.TimeUnit = TimeUnit.None;
					}

					// Zero or negative durations become one day, keeping the division in
					// ComputeDisplayFormat and the sampling interval positive.
					_unitDuration = (value.Ticks <= 0) ? TimeSpan.FromDays(1) : value;
					
					if (_timescale != null && !_timescale.IsInitializing)
					{
						UpdateParameters();
					}
					
					InvalidateDateTextCache();
					OnTimeScaleRowChanged();
				}
			}
		}
	}

	/// <summary>
	/// Holds a timescale's rows and keeps each row's owner in step with membership: insert and set
	/// attach, remove and clear detach, and each completed change notifies the owning timescale.
	/// </summary>
	[Serializable]
	public class TimeScaleRowCollection :
	CollectionBase
	{
		/// <summary>
		/// Owning timescale. It is null after the parameterless constructor; rows inserted then are
		/// attached to null and no change is reported.
		/// </summary>
		private TimeScale _owner;

		internal TimeScaleRowCollection()
		{
			_owner = null;
		}

		internal TimeScaleRowCollection(TimeScale scale)
		{
			if (scale == null)
			{
				throw new ArgumentNullException("scale");
			}

			_owner = scale;
		}

		public int Add(TimeScaleRow value)
		{
			return List.Add(value);
		}

		/// <summary>
		/// Validates and attaches each row through OnValidate and OnInsert, then appends them all
		/// to the inner list at once, so the owner gets one change notification instead of one per
		/// row. An empty array does nothing.
		/// </summary>
		public void AddRange(TimeScaleRow[] value)
		{
            if (value.Length > 0)
            {
                int index = 0;

                foreach (object o in value)
                {
                    OnValidate(o);
                    OnInsert(index++, o);
                }

                InnerList.AddRange(value);
                OnCollectionChanged();
            }
		}

		public bool Contains(TimeScaleRow value)
		{
			return List.Contains(value);
		}

		public void CopyTo(TimeScaleRow[] array, int index)
		{
			List.CopyTo(array, index);
		}

		public int IndexOf(TimeScaleRow value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, TimeScaleRow value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Clears the label cache of every row, so each row recomputes its labels on its next
		/// paint.
		/// </summary>
		internal void InvalidateDateTextCaches()
		{
			foreach (TimeScaleRow row in List)
			{
				row.InvalidateDateTextCache();
			}
		}

		/// <summary>
		/// Detaches every row before CollectionBase empties the list; OnClearComplete then notifies
		/// the owner.
		/// </summary>
		protected override void OnClear()
		{
			foreach (TimeScaleRow row in InnerList)
			{
				row.SetTimeScale(null);
			}
		}

		protected override void OnClearComplete()
		{
			OnCollectionChanged();
		}

		protected virtual void OnCollectionChanged()
		{
			if (_owner != null)
			{
				_owner.TimeScaleRowCollectionChanged();
			}
		}

		/// <summary>
		/// A row belongs to one timescale at a time: adding an attached row throws, so it must be
		/// removed first or a Clone added instead.
		/// </summary>
		protected override void OnInsert(int index, object value)
		{
			TimeScaleRow row = (TimeScaleRow)value;

			if (row.TimeScale != null)
			{
				throw new ArgumentException("The TimeScaleRow being added is already in a TimeScale !");
			}

			row.SetTimeScale(_owner);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			OnCollectionChanged();
		}

		/// <summary>
		/// Detaches the row before it leaves the list.
		/// </summary>
		protected override void OnRemove(int index, object value)
		{
			((TimeScaleRow)value).SetTimeScale(null);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			OnCollectionChanged();
		}

		/// <summary>
		/// The new row is checked first, so a rejected row leaves the old one attached.
		/// </summary>
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			TimeScaleRow row = (TimeScaleRow)newValue;

			if (row.TimeScale != null)
			{
				throw new ArgumentException("The TimeScaleRow being added is already in a TimeScale !");
			}

			((TimeScaleRow)oldValue).SetTimeScale(null);
			row.SetTimeScale(_owner);
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			OnCollectionChanged();
		}

		/// <summary>
		/// Rejects anything that isn't a TimeScaleRow; base.OnValidate rejects null.
		/// </summary>
		protected override void OnValidate(object value)
		{
			base.OnValidate(value);
			if (!(value is TimeScaleRow))
			{
				throw new InvalidCastException("Object is not a TimeScaleRow instance !");
			}
		}

		public void Remove(TimeScaleRow value)
		{
			List.Remove(value);
		}

		/// <summary>
		/// Replaces all rows with the given array, raising one change notification, or none when
		/// the array is empty.
		/// </summary>
		public void Set(TimeScaleRow[] collection)
		{
			// InnerList.Clear skips OnClear, so the rows being replaced are detached from this
			// timescale first.
			OnClear();
			InnerList.Clear();
			AddRange(collection);
		}

		public TimeScaleRow this[int index]
		{
			get
			{ 
				return (TimeScaleRow) List[index]; 
			}
			set
			{ 
				List[index] = value; 
			}
		}

		internal TimeScale TimeScale
		{
			get
			{ 
				return _owner; 
			}
		}
    }
}
