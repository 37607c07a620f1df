using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Drawing;
using QUAVANIA.Views.Util;
using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Internal.Drawing;
using QUAVANIA.Views.Gantt.Windows.Forms.Printing;
using System.Windows.Forms.VisualStyles;
using System.Drawing.Design;
using System.Drawing.Printing;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// A Windows control that display a time scale containing several rows.
	/// </summary>
	[
	Description("Displays a time scale with several rows."),
	Designer("QUAVANIA.Views.Gantt.Windows.Forms.TimeScaleDesigner"),
	DefaultProperty("RowPolicy")
	]
	public class TimeScale : TimeControl
	{
		//--------------------------------------------------------//
		#region Private class TimeScaleDateTimeFormatInfo.

		private class TimeScaleDateTimeFormatInfo : ExtendedDateTimeFormatInfo
		{
			#region Ctor.

			public TimeScaleDateTimeFormatInfo(TimeScale timeScale)
			{
				this._timeScale = timeScale;
			}

			#endregion

			#region Private methods.

			private string EscapeString(string str)
			{
				// Only a single character is escaped. A one-digit count would otherwise be read by
				// the later format pass as a format specifier. Longer counts are left as they are.
				if (str.Length == 1)
				{
					// Return '\' + str.

					return @"\" + str;
				}
				
				// No escape needed.

				return str;
			}

			#endregion

			#region Public methods.

			public override string Format(string format, object arg, IFormatProvider provider)
			{
				return base.Format(format, arg, provider);
			}

			/// <summary>
			/// Format a token (year, month, week, ...) preceded by its number.
			/// </summary>

			private string FormatToken(CultureInfo culture, DateTime time, char token, int count)
			{
				Calendar calendar = culture.DateTimeFormat.Calendar;

				// Formatting string.

				string formatting = this.GetFormatString(count);

				// Compute count tokens.

				int countToken = 0;

				switch (token)
				{
						// Months.
				
					case TOKEN_MONTH:
						const int LENGTH_YEAR = 12;
						// Month index counted from the reference month, e.g. reference 2020-11,
						// time 2021-02 gives 1*12 + 2 - 11 = 3. The result goes negative for times
						// before the reference date.
						int year = time.Year - this.ReferenceDate.Year;
						countToken = year*LENGTH_YEAR +  time.Month - this.ReferenceDate.Month;
						break;

						// Quarters.

					case TOKEN_QUARTER:
					case TOKEN_QUARTET:
						// The month part uses integer division, which truncates toward zero, so a
						// negative month gap rounds toward zero rather than down. E.g. reference
						// 2020-05, time 2021-02 gives 4 + (-3)/3 = 3.
						countToken = (time.Year-this.ReferenceDate.Year)*4 + (time.Month-this.ReferenceDate.Month)/3;
						break;

						// Days.

					case TOKEN_DAY:
					case TOKEN_DAYS:
						// 10000 ticks per millisecond, so this is one day in ticks. ReferenceDate
						// is already truncated to midnight, so days are counted from the start of
						// that day.
						const long LENGTH_DAY = 10000L*1000L*60L*60L*24L;
						TimeSpan tsDay = time-this.ReferenceDate;
						// Truncating division: a time 1.5 days before the reference gives -1, not
						// -2. The cast to int can overflow for very fine units over long spans.
						countToken = (int)(tsDay.Ticks/LENGTH_DAY);
						break;

						// Work weeks.

					case TOKEN_TWORKWEEK:
					case TOKEN_TWORKWEEKS:
						// A work week here is a fixed span of five days counted from the reference
						// date, with no calendar week alignment.
						const long LENGTH_WORKWEEK = 10000L*1000L*60L*60L*24L*5L;
						TimeSpan tsWorkWeek = time-this.ReferenceDate;
						countToken = (int)(tsWorkWeek.Ticks/LENGTH_WORKWEEK);
						break;

						// Half years.

					case TOKEN_HALFYEAR:
						// Same truncation rule as quarters, but with six-month halves. E.g.
						// reference 2020-01, time 2020-08 gives 0 + 7/6 = 1.
						countToken = (time.Year-this.ReferenceDate.Year)*2 + (time.Month-this.ReferenceDate.Month)/6;
						break;

						// Weeks.

					case TOKEN_WEEK:
					case TOKEN_WEEKS:
						const long LENGTH_WEEK = 10000L*1000L*60L*60L*24L*7L;
						TimeSpan tsWeek = time-this.ReferenceDate;
						countToken = (int)(tsWeek.Ticks/LENGTH_WEEK);
						break;

						// Years.

					case TOKEN_YEAR1:
					case TOKEN_YEAR2:
						countToken = time.Year - this.ReferenceDate.Year;
						break;

						// Milliseconds.

					case TOKEN_MILLISECOND:
						const long LENGTH_MILLISECOND = 10000L;
						TimeSpan tsMillisecond = time-this.ReferenceDate;
						// Counting milliseconds in an int overflows once the span passes about
						// 24.8 days, so this token only suits short ranges.
						countToken = (int)(tsMillisecond.Ticks/LENGTH_MILLISECOND);
						break;

						// Minutes.

					case TOKEN_MINUTE:
						const long LENGTH_MINUTE = 10000L*1000L*60L;
						TimeSpan tsMinute = time-this.ReferenceDate;
						countToken = (int)(tsMinute.Ticks/LENGTH_MINUTE);
						break;

						// Seconds.

					case TOKEN_SECOND:
						const long LENGTH_SECOND = 10000L*1000L;
						TimeSpan tsSecond = time-this.ReferenceDate;
						// Counting seconds in an int overflows after about 68 years from the
						// reference date.
						countToken = (int)(tsSecond.Ticks/LENGTH_SECOND);
						break;

						// Hours.

					case TOKEN_HOUR:
						const long LENGTH_HOUR = 10000L*1000L*60L*60L;
						TimeSpan tsHour = time-this.ReferenceDate;
						countToken = (int)(tsHour.Ticks/LENGTH_HOUR);
						break;

						// Unknown caracter => don't know what to do!

					default:
						// A null result makes the caller drop the whole token run, so an unknown
						// letter after '#' produces no output.
						return null;
				}

				// Format count.
				
				string countTokenString = countToken.ToString(formatting);

				// Escape special characters in the count.

				return this.EscapeString(countTokenString);
			}

			private string GetFormatString(int count)
			{
				switch (count)
				{
					case 1:
					{
						// An empty custom format gives the plain number with no padding. Larger
						// counts pad with zeros to that many digits, e.g. count 3 and value 7
						// gives "007".
						return "";
					}
					case 2:
					{
						return "00";
					}
					case 3:
					{
						return "000";
					}
					case 4:
					{
						return "0000";
					}
					default:
					{
						StringBuilder builder = new StringBuilder(64);

						// Counts above 4 build the zero pattern one character per repeat. The
						// count is always at least 1 here because tokens start at 1.
						while (count-- != 0)
						{
							builder.Append('0');
						}

						return builder.ToString();
					}
				}
			}

			/// <summary>
			/// Preformat a date appearing in the time scale. This will replace
			/// tokens (ie. things that depends on the time) by integer. All other
			/// things will be left unchanged.
			/// </summary>
			/// <param name="format">A DateTime format.</param>
			/// <param name="time">The date to be formatted.</param>
			/// <param name="culture">The current culture to be used when formatting.</param>
			/// <returns>The formatted string.</returns>

			protected override string PreFormatDate(string format, DateTime time, CultureInfo culture)
			{
				// Index in the format string.

				int index = 0;

				// String builder containing the result string.
				
				StringBuilder result = new StringBuilder(64);

				// Current count.

				int count = 0;

				// Current token.

				char token = '\0';

				// Is currently reading a token?

				bool readingToken = false;

				// While one char remains...

				while (index < format.Length)
				{
					// Read char.
					
					char c = format[index++];

					// Currently reading a token?

					if (count != 0)
					{
						// Yes => continue on this token if that is the same token.

						if (token == c)
						{
							count++;
							continue;
						}

						// No more... => Format what was already read.

						string formatToken = this.FormatToken(culture, time, token, count);

						// Append to the result string if any.

						if (formatToken != null)
						{
							result.Append(formatToken);
						}

						// Re-initialize.

						count = 0;
						// The '#' prefix applies to one token run only. A different character ends
						// the run, and that same character is then handled below as plain text,
						// not dropped.
						readingToken = false;
					}

					// Check if currently reading a token.

					if (readingToken)
					{
						// Is current char a token?

						if (TOKENS.IndexOf(c) != -1)
						{
							// Yes => start token.

							token = c;
							count = 1;
						}
					}
					else
					{
						// No => just analyze special cases.

						switch (c)
						{
								// Begin token.
							
							case '#':
							{
								readingToken = true;
								break;
							}

								// Something else.

							default:
							{
								result.Append(c);
								break;
							}
						}
					}
				}

				// Something to add?

				if (count != 0)
				{
					// Format what was already read.

					string formatToken = this.FormatToken(culture, time, token, count);

					// Append to the result string if any.

					if (formatToken != null)
					{
						result.Append(formatToken);
					}
				}

				// Return result.

				return result.ToString();
			}

			public void SetTimeScale(TimeScale timeScale)
			{
				this._timeScale = timeScale;
			}

			#endregion

			#region Properties.

			public DateTime ReferenceDate
			{
				get
				{
					// Counts are measured from midnight of the scale's reference date. Calling
					// this after SetTimeScale(null) would throw.
					return this._timeScale.ReferenceDate.Date;
				}
			}

			#endregion
			
			#region Fields.

			/// <summary>
			/// Letters allowed after '#'. Each must have a case in FormatToken, or it is dropped
			/// there.
			/// </summary>
			private static readonly string TOKENS = "yYHqQMWwdDTthmsl";

			#endregion

			#region Private fields.

			private TimeScale _timeScale;

			#endregion

			#region Private constants.
			// Year tokens.

			private const char TOKEN_YEAR1 = 'y';
			private const char TOKEN_YEAR2 = 'Y';

			// Half years.

			private const char TOKEN_HALFYEAR = 'H';

			// Quarter tokens.

			private const char TOKEN_QUARTER = 'q';
			private const char TOKEN_QUARTET = 'Q';

			// Month token.

			private const char TOKEN_MONTH = 'M';

			// Week tokens.

			private const char TOKEN_WEEK = 'w';
			private const char TOKEN_WEEKS = 'W';

			// Work week tokens.

			private const char TOKEN_TWORKWEEK = 't';
			private const char TOKEN_TWORKWEEKS = 'T';

			// Day tokens.

			private const char TOKEN_DAY = 'd';
			private const char TOKEN_DAYS = 'D';

			// Hour token.

			private const char TOKEN_HOUR = 'h';

			// Minute token.

			private const char TOKEN_MINUTE = 'm';

			// Second token.

			private const char TOKEN_SECOND = 's';

			// Millisecond token.

			private const char TOKEN_MILLISECOND = 'l';

			#endregion
		}

		#endregion
		//--------------------------------------------------------//
		#region Ctor.

		public TimeScale()
			: base((ITimeLine)null)
		{
			this._rowPolicy = TimeScaleRowPolicy.TwoRows;
			this._canZoom = true;
			this._canPan = true;
			this._flatStyle = FlatStyle.Standard;
			this._instantTimeScrolling = true;
			this._autoSize = true;
			this._paintTicks = true;
			this._tickColor = Color.Empty;
			// One event-args instance is reused for every owner-draw row, initialized and cleaned
			// around each DrawRow call. Handlers must not keep it.
			this._ownerDrawArgs = new DrawTimeScaleRowEventArgs();

			// -1 means "not set": UseCompatibleTextRendering then falls back to the library
			// default. 0 and 1 are explicit values.
			this._useCompatibleTextRendering = -1;

			// We do not want it to be selectable.
			SetStyle(ControlStyles.Selectable, false);
			// FixedHeight, together with AutoSize, keeps the height driven by the row fonts rather
			// than by docking or layout.
			SetStyle(ControlStyles.FixedHeight, true);

			this._rows = new TimeScaleRowCollection(this);
			this._firstVisibleTime = this.TimeLine.FirstVisibleTime;
		}

		#endregion

		#region Events.

		[Description("Occurs when the rows of the time scale must be recomputed.")]
		[Category("Behavior")]
		public event EventHandler AdjustRows;

		[Description("Occurs when the time scale draws rows in owner draw mode.")]
		[Category("Behavior")]
		public event DrawTimeScaleRowEventHandler DrawRow;

		[Description("Occurs when the rows of the time scale have changed.")]
		[Category("Property Changed")]
		public event EventHandler RowsChanged;

		#endregion

		#region Events methods.

		protected virtual void OnAdjustRows(EventArgs e)
		{
			// During initialization rows are not adjusted yet. EndInit or OnCreateControl runs
			// this later.
			if ((!this.IsInitializing) && (this._rows != null))
			{
				// Apply manager to rows.

				TimeScaleManager.AdjustRows(this);

				// Raise event.
				
				if (this.AdjustRows != null)
				{
					this.AdjustRows(this, e);
				}
				
				// Refresh text font.
				
				this.AdjustHeight();
			}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			if (!this.IsInitializing)
			{
				this.OnAdjustRows(EventArgs.Empty);
			}
		}

		protected virtual void OnDrawRow(DrawTimeScaleRowEventArgs e)
		{
			if (this.DrawRow != null)
			{
				this.DrawRow(this, e);
			}
		}
			
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);

			this.OnAdjustRows(EventArgs.Empty);
		}

		internal void OnImageClick(Point pt)
		{
			if (this.TimeRectangle.Contains(pt))
			{
				// Center the visible interval on the clicked time.

				long timeTicks = this.GetTime(pt.X).Ticks - this.VisibleDuration.Ticks/2L;

				if (timeTicks > 0L)
				{
					FirstVisibleTime = new DateTime(timeTicks);
					return;
				}

				// No room before => start at the minimum date.

				FirstVisibleTime = DateTime.MinValue;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// WM_CANCELMODE, which can arrive while the base handler runs, sets this flag so no
			// new pan or zoom starts.
			this._cancelInteraction = false;

			base.OnMouseDown(e);

			if (!this._cancelInteraction)
			{
				Rectangle rc = this.TimeRectangle;
				if ((e.Button == MouseButtons.Left) && (rc.Contains(e.X, e.Y)))
				{
					this._posDown = e.X;
					this._posCur = this._posDown;
					this._timeDown = this.FirstVisibleTime;

					Keys modifierKeys = ModifierKeys;

					if (modifierKeys == Keys.None)
					{
						// If double click => zoom.

						if (this.CanZoom && (e.Clicks == 2))
						{

							TimeScaleRow row = this.PositionToRow(e.Y);
							if (row != null)
							{
								// Get the time.

								this._zooming = true;
								DateTime mid = this.GetTime(e.X);
								ITimeSampler sampler = row.GetTimeSampler();
								// Snaps the zoom to the whole sampler unit of the clicked row
								// under the cursor, e.g. the full day that contains the click.
								DateTime start = sampler.GetPreviousTime(mid);
								DateTime end = sampler.GetNextTime(start);
								if (sampler is IDisposable)
								{
									((IDisposable)sampler).Dispose();
								}

								// Set visible interval.
								
								this.SetTimeInterval(start, end, true);
								this._zooming = false;
							}
						}
						else
						{
							if (this.CanPan)
							{
								this.StartPanning();
								this._oldCursor = this.Cursor;
								// Adjusting is restored from this saved value in StopInteraction
								// when the pan ends.
								this._oldAdjusting = this.TimeLine.Adjusting;
								this.TimeLine.Adjusting = true;
								this.Cursor = Cursors.Hand;
							}
						}
					}
						// Ctrl key => zoom.

					else if ((modifierKeys & Keys.Control) != 0)
					{
						if (this.CanZoom)
						{
							this._zooming = true;
							this._oldCursor = this.Cursor;
							this.Cursor = Cursors.Hand;
							DateTime pos = this.GetTime(this._posDown);
							// Starts with an empty interval, so nothing is painted or applied
							// until the mouse moves.
							this._zoomInInterval = new DateTimeInterval(pos, pos);
						}
					}
						// Shift key + double click => zoom out.

					else if ((modifierKeys & Keys.Shift) != 0)
					{
						if (this.CanZoom)
						{
							if (e.Clicks == 2)
							{
								this._zooming = true;
								this.ZoomOut();
								this._zooming = false;
							}
						}
					}
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			// Panning?

			if (this._panning)
			{
				// Offset.

				double dx = this._posDown-e.X;

				// Handle right to left.

				if (this.RightToLeft == RightToLeft.Yes)
				{
					// In right-to-left layout time runs the other way, so the drag direction is
					// mirrored.
					dx = -dx;
				}

				// Set the first visible time.

				this.FirstVisibleTime = this.GetTime(this._timeDown, dx);
			}
				// Zooming?

			else if (this._zooming)
			{
				this._posCur = e.X;
				DateTime time1 = this.GetTime(this._posDown);

				// In the bounds.

				if (time1 < this.FirstVisibleTime)
				{
					time1 = this.FirstVisibleTime;
				}

				// Second time.

				DateTime time2 = this.GetTime(this._posCur);

				// In the bounds.

				DateTime LastVisibleTime = this.LastVisibleTime;
				if (time2 > LastVisibleTime)
				{
					time2 = LastVisibleTime;
				}

				// Setup interval.

				this._zoomInInterval = new DateTimeInterval(time1, time2);

				// Invalidate.

				this.InternalInvalidate();
				if (this.CanInvalidate)
				{
					this.Update();
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (e.Button == MouseButtons.Left)
			{
				// Mouse-up always commits; only WM_CANCELMODE cancels.
				this.StopInteraction();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Empty?

			if (this.Rows.Count == 0)
			{
				this.PaintEmptyTimeScale(e.Graphics);
			}
			else
			{
				// All rows.

				this.PaintRows(e.Graphics);

				// Zooming in?

				if (this._zooming)
				{
					// Interval not empty.

					if (this._zoomInInterval.Duration > TimeSpan.Zero)
					{
						this.PaintZoomInInterval(e.Graphics);
					}
				}

				// Borders.

				this.PaintBorders(e.Graphics);
			}
			base.OnPaint(e);
		}

		protected override void OnPaintBackground(PaintEventArgs pe)
		{
			base.OnPaintBackground(pe);

			// Header renderer is completly transparent.

			if (this.FlatStyle == FlatStyle.System)
			{
				VisualStyleElement item = VisualStyleElement.Header.Item.Normal;
				if (Application.RenderWithVisualStyles && VisualStyleRenderer.IsElementDefined(item))
				{
					VisualStyleRenderer renderer = new VisualStyleRenderer(item);
					renderer.DrawBackground(pe.Graphics, this.TimeRectangle);
				}
			}
		}

		protected override void OnReferenceDateChanged(EventArgs e)
		{
			// Invalidate all rows.

			if (this._rows != null)
			{
				// Cached label texts depend on the reference date through the counted tokens, so
				// they are rebuilt.
				this._rows.InvalidateDateTextCaches();
			}

			base.OnReferenceDateChanged(e);
		}

		protected virtual void OnRowPolicyChanged()
		{
			this.OnAdjustRows(EventArgs.Empty);
		}

		protected virtual void OnRowsChanged()
		{
			if (this.RowsChanged != null)
			{
				this.RowsChanged(this, EventArgs.Empty);
			}
		}

		protected override void OnTimeLineChanged()
		{
			this.OnAdjustRows(EventArgs.Empty);
			// Rows are adjusted before the base raises its notifications, so handlers see the new
			// rows.
			base.OnTimeLineChanged();
		}

		protected override void OnTimeLineChanged(TimeLineChangeEventArgs e)
		{
			// Adjust.

			if (e.EventType != TimeLineEventType.FirstVisibleTimeChanged)
			{
				this.OnAdjustRows(EventArgs.Empty);
			}

			// Base.

			base.OnTimeLineChanged(e);
		}

		protected override void OnTimeRectangleChanged(EventArgs e)
		{
			// Base.

			base.OnTimeRectangleChanged(e);

			// Height.

			this.AdjustHeight();
		}

		#endregion

		#region Paint methods.

		private void PaintBorders(Graphics g)
		{
			if (this.FlatMode)
			{
				return;
			}
			
			// Printing ?

			if (this.IsPrinting())
			{
				using (Pen pen = new Pen(ControlPaint.ContrastControlDark))
				{
					g.DrawRectangle(pen, this.TimeRectangle);
				}
			}
			else
			{
				// 3D.

				Rectangle rc = this.TimeRectangle;

				ControlPaint.DrawBorder3D(g, rc, Border3DStyle.RaisedInner);
			}
		}

		private void PaintEmptyTimeScale(Graphics g)
		{
			if (this.DesignMode)
			{
				// Draw text.

				TextRenderer.DrawText(g, "TimeScale does not contain any visible row !", this.Font, this.TimeRectangle, this.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter);
			}
		}

		protected virtual void PaintRows(Graphics g)
		{
			Rectangle rcImage = this.TimeRectangle;
			int countRows = this.Rows.Count;
			
			// Clip.

			Region region = g.Clip;
			// Clip is restored in finally. Owner-drawn rows cannot paint outside the time
			// rectangle.
			g.IntersectClip(rcImage);

			// Resize.

			Pen pen = new Pen(this.TickColor);
			try
			{
				// Row-dependent height at 100%. factor scales row text heights when the control is
				// taller or shorter, e.g. preferred 40 with height 60 and offset 20 gives 40/20 =
				// 2.0. With zero font height this divides by zero.
				int height = this.PreferredHeight - this.FixedHeightOffset;
				float factor = (float)(this.Height - this.FixedHeightOffset)/(float)height;

				// Bounds.

				int tick = this.SeparatorSize;

				RectangleF rc = new RectangleF(rcImage.X, rcImage.Y, rcImage.Width, 0);

				// Font height.

				Font font = this.Font;
				// OnPaint and Print only call this when there is at least one row, so index
				// countRows-1 is valid.
				TimeScaleRow lastRow = this._rows[countRows-1];
				foreach (TimeScaleRow row in this._rows)
				{
					Font rowFont = row.TextFont;
					int fontHeight;
					if (Object.ReferenceEquals(rowFont, font))
					{
						// FontHeight is cached by the control, so it is used when the row shares
						// the control's font.
						fontHeight = FontHeight;
					}
					else
					{
						fontHeight = (int)rowFont.GetHeight();
					}
					// The margins are added unscaled, matching GetFixedHeightOffset, which counts
					// them as fixed height.
					rc.Height = (float)fontHeight*factor + TimeScale._RowMargin*2;

					if (this.OwnerDraw)
					{
						this._ownerDrawArgs.Initialize(g, row, rc);
						this.OnDrawRow(this._ownerDrawArgs);
						this._ownerDrawArgs.Clean();
					}
					else
					{
						row.Paint(g, rc);
					}

					// Next bounds.

					rc.Y += rc.Height;

					// Not the last or no tick => no separator.

					if (this._paintTicks && !ReferenceEquals(row, lastRow))
					{
						// Separator.

						this.PaintSeparator(g, pen, new PointF(rc.X, rc.Y), rc.Width);

						// Next bounds.

						rc.Y += tick;
					}
				}
			}
			finally
			{
				pen.Dispose();
				g.Clip = region;
			}
		}

		/// <summary>
		/// Paint a separator at the specified position and the specified width.
		/// </summary>
		protected virtual void PaintSeparator(Graphics g, Pen pen, PointF pos, float width)
		{
			if (this.FlatMode)
			{
				g.DrawLine(pen, pos.X, pos.Y, pos.X+width, pos.Y);
			}
			else
			{
				// Three lines: 3D!

				// Move to right.
				
				pos.X++;

				// Resize.

				width -= 3;
				if (width < 0F)
				{
					width = 0F;
				}

				// System renderer?

				VisualStyleElement element = VisualStyleElement.ToolBar.SeparatorVertical.Normal;
				if ((!this.IsPrinting()) && (this._flatStyle == FlatStyle.System) && Application.RenderWithVisualStyles && VisualStyleRenderer.IsElementDefined(element))
				{
					VisualStyleRenderer renderer = new VisualStyleRenderer(element);
					// The themed separator is drawn three pixels high, centred on the separator
					// line.
					renderer.DrawBackground(g, new Rectangle((int)pos.X, (int)pos.Y-1, (int)width, 3));
				}
				else
				{
					float dx = width;
					
					using (Pen darkPen = new Pen(ControlPaint.ContrastControlDark))
					{
						g.DrawLine(darkPen, pos.X, pos.Y, pos.X+dx, pos.Y);
					}
					Pen lightPen = SystemPens.ControlLightLight;
					g.DrawLine(lightPen, pos.X, pos.Y+1, pos.X+dx, pos.Y+1);
				}
			}
		}

		protected virtual void PaintZoomInInterval(Graphics g)
		{
			RectangleF bounds = this.GetIntervalBounds(this._zoomInInterval);
			if (!bounds.IsEmpty)
			{
				// The brush is built lazily from the current BackColor and disposed when zooming
				// ends. Back color changes are picked up on the next zoom.
				if (this._zoomInBrush == null)
				{
					this._zoomInBrush = this.CreateZoomInBrush();
				}

				g.FillRectangle(this._zoomInBrush, bounds);
			}
		}

		#endregion

		#region Height methods.

		private void AdjustHeight()
		{
			if (!this.IsInitializing)
			{
				// Marks the cached preferred height as stale whether or not autosizing, so
				// PaintRows and PositionToRow recompute it.
				this._validPreferredHeight = false;

				// Autosize?

				if (this._autoSize)
				{
					// Height.

					if (this.Height != this.PreferredHeight)
					{
						this.Height = this.PreferredHeight;
					}
				}
			}
		}

		private int GetFixedHeightOffset(int rowCount)
		{
			// Offset.

			int height = this.TimeMargins.Top + this.TimeMargins.Bottom;

			switch (this.BorderStyle)
			{
				case BorderStyle.FixedSingle:
				{
					height += SystemInformation.BorderSize.Height*2;
					break;
				}
				case BorderStyle.Fixed3D:
				{
					// Fixed3D counts two border widths on each side.
					height += SystemInformation.BorderSize.Height*4;
					break;
				}
			}

			// Offset for each row.

			if (rowCount != 0)
			{
				int tick = this.SeparatorSize;

				// n rows have n-1 separators: e.g. 3 rows with tick 2 gives 3*(4+2)-2 = 16.
				height += (rowCount*(_RowMargin*2 + tick)) - tick;
			}

			return height;
		}

		#endregion

		#region Private methods - Panning.

		private void EndPanning()
		{
			this._panning = false;

			// Show the new time.

			if (!this.InstantTimeScrolling)
			{
				// With delayed scrolling the time line only learns the final position here, once
				// the drag ends.
				this.TimeLine.FirstVisibleTime = this._firstVisibleTime;
			}
		}

		/// <summary>
		/// Start panning.
		/// </summary>

		private void StartPanning()
		{
			if (!this.InstantTimeScrolling)
			{
				// Seeds the deferred value so the FirstVisibleTime getter returns the current time
				// until the first move.
				this._firstVisibleTime = this.TimeLine.FirstVisibleTime;
			}
			this._panning = true;
		}

		#endregion

		#region Private methods - Zooming.

		/// <summary>
		/// Stop zooming or panning interactions.
		/// </summary>

		private void StopInteraction()
		{
			this.StopInteraction(true);
		}

		/// <summary>
		/// Stop zooming or panning interactions.
		/// </summary>
		/// <param name="validate">Validate or cancel</param>

		private void StopInteraction(bool validate)
		{
			// Restore cursor.

			if (this._panning || this._zooming)
			{
				// Restores the cursor saved when the interaction started.
				this.Cursor = this._oldCursor;
				this._oldCursor = null;
			}

			// Panning.

			if (this._panning)
			{
				this.EndPanning();
				this.TimeLine.Adjusting = this._oldAdjusting;
			}
				// Zooming.

			else if (this._zooming)
			{
				this._zooming = false;

				// Dispose brush.

				if (this._zoomInBrush != null)
				{
					this._zoomInBrush.Dispose();
					this._zoomInBrush = null;
				}

				if (validate)
				{
					// If the zoom leaves the interval unchanged, no change event repaints the
					// control, so the band would stay on screen; the invalidate below removes it.
					DateTimeInterval oldInterval = this.VisibleTimeInterval;

					// Validate.

					if (this._zoomInInterval.Duration > TimeSpan.Zero)
					{
						this.SetTimeInterval(this._zoomInInterval.Start, this._zoomInInterval.End, true);
					}

					// If interval has not changed => Invalidate !

					if (this.VisibleTimeInterval == oldInterval)
					{
						this.InternalInvalidate();
					}
				}

				// Not zooming any more.

				this._zoomInInterval = DateTimeInterval.Empty;
			}
		}

		#endregion

		#region Computing methods.

		public TimeScaleRow PositionToRow(int y)
		{
			Rectangle rcImage = this.TimeRectangle;
			// With no rows there is no row to hit, so null is returned.
			if ((y >= rcImage.Y) && (y <= rcImage.Bottom) && (this.Rows.Count != 0))
			{
				// Height.

				int height = this.PreferredHeight - this.FixedHeightOffset;
				float factor = (float)(this.Height - this.FixedHeightOffset)/(float)height;
				int tick = this.SeparatorSize;

				// Bounds.

				RectangleF rc = new RectangleF(rcImage.X, rcImage.Y, rcImage.Width, 0);

				// Font height.

				int count = this.Rows.Count;
				TimeScaleRow lastRow = this._rows[count-1];
				int index = 0;
				Font font = this.Font;
				// Walks rows in paint order with the same height rules as PaintRows, so hit
				// testing matches what is drawn. y on a separator gap returns null.
				while ((rc.Y <= y) && (index < count))
				{
					TimeScaleRow row = this.Rows[index];

					Font rowFont = row.TextFont;
					int fontHeight;
					if (Object.ReferenceEquals(rowFont, font))
					{
						fontHeight = FontHeight;
					}
					else
					{
						fontHeight = (int)rowFont.GetHeight();
					}
					rc.Height = (float)fontHeight*factor + TimeScale._RowMargin*2;

					// In the row?

					if ((y >= rc.Y) && (y <= rc.Bottom))
					{
						return row;
					}
					
					// Next row.

					rc.Y += rc.Height;

					// Not the last or no tick => no separator.

					if (this._paintTicks && !ReferenceEquals(row, lastRow))
					{
						// Next bounds.

						rc.Y += tick;
					}

					index++;
				}
			}

			return null;
		}

		#endregion

		#region Misc methods.

		public override void BeginInit()
		{
			base.BeginInit();

			// Rows are rebuilt after initialization.

			if (this._rows != null)
			{
				// Rows are cleared at BeginInit and rebuilt by EndInit through OnAdjustRows.
				this.Rows.Clear();
			}
		}

		private Brush CreateZoomInBrush()
		{
			GenericColor color = GenericColor.FromColor(this.BackColor);
			float lightness = color.GetColorComponent(ColorComponentType.Luminance);
			// A black background has lightness 0. Treating it as 1 sends it down the darkening
			// branch (0.33), so the band is never drawn fully black.
			if (lightness == 0.0)
			{
				lightness = 1.0F;
			}

			// Change lightness.

			color = color.SetColorComponent(ColorComponentType.Luminance, (lightness > 0.5)?(float)(lightness*0.33):Math.Min((float)(lightness*3), 1.0F));
			// Alpha 50 of 255 keeps the band translucent over the row labels. Dark colours are
			// lightened threefold, capped at 1, and light colours are darkened to a third.
			return new SolidBrush(Color.FromArgb(50, color.ToColor()));
		}

		/// <summary>
		/// Delete TimeScaleRows.
		/// </summary>

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Dispose all rows.

				foreach (TimeScaleRow row in this.Rows)
				{
					row.Dispose();
				}
			}
			
			base.Dispose(disposing);
		}

		public override void EndInit()
		{
			base.EndInit();

			// Without a handle, OnCreateControl does the adjustment later.
			if (this.IsHandleCreated)
			{
				this.OnAdjustRows(EventArgs.Empty);
			}
		}

		public virtual void Print(PrintPageEventArgs pe, TimePrintContext context, RectangleF bounds)
		{
			Graphics g = pe.Graphics;
			Rectangle nearestBounds = Rectangle.Round(bounds);

			try
			{
				// Set printing.

				this.PrintingContext = new TimeControl.PrintContext(context, nearestBounds, this._rows.Count);

				// Empty?

				if (this.Rows.Count == 0)
				{
					this.PaintEmptyTimeScale(g);
				}
				else
				{
					// Paint all rows.

					this.PaintRows(g);
				}

				// Borders.

				this.PaintBorders(g);
			}
			finally
			{
				this.PrintingContext = null;
			}
		}

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			if (!this.IsInitializing)
			{
				if (this._autoSize)
				{
					// Only height changes are overridden. A pure move or width change keeps the
					// current height.
					if (height != this.Height)
					{
						// Fixed height.

						height = this.PreferredHeight;
					}
				}
			}

			// Original method.

			base.SetBoundsCore(x, y, width, height, specified);
		}

		internal bool ShouldSerializeRows()
		{
			// Rows are persisted only in manual policy; other policies rebuild them.
			return (this._rowPolicy == TimeScaleRowPolicy.Manual);
		}

		private bool ShouldSerializeTickColor()
		{
			return !this._tickColor.IsEmpty;
		}

		/// <summary>
		/// A TimeScaleRow changed.
		/// </summary>

		internal void TimeScaleRowChanged(TimeScaleRow row)
		{
			this.AdjustHeight();
			this.InternalInvalidate();

			// Raise events.

			this.OnRowsChanged();
		}

		/// <summary>
		/// The row collection changed.
		/// </summary>

		internal void TimeScaleRowCollectionChanged()
		{
			this.AdjustHeight();
			this.InternalInvalidate();

			// Raise events.

			this.OnRowsChanged();
		}

		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case WM_CANCELMODE:
				{
					if (this.InInteraction)
					{
						// Cancelling drops a pending zoom instead of applying it. A pan's last
						// position is still committed by EndPanning.
						this.StopInteraction(false);
						this.InternalInvalidate();
					}
					// Set even when idle, so an OnMouseDown in progress does not start an
					// interaction.
					this._cancelInteraction = true;
					break;
				}
				case WM_CONTEXTMENU:
				{
					// No context menu during an interaction.

					if (this.InInteraction)
					{
						// Swallowing the message keeps a right-click menu from opening in
						// mid-drag.
						return;
					}
					break;
				}
			}

			// Base.
			
			base.WndProc(ref m);
		}

		#endregion
		//--------------------------------------------------------//
		#region Public properties.

		/// <summary>
		/// Indicates if the TimeScale automatically adjust its height to its font.
		/// </summary>

		[
		DefaultValue(true),
		Category("Behavior"),
		Description("Indicates whether the control automatically adjusts its height to the font height.")
		]
		public override bool AutoSize
		{
			get
			{
				return this._autoSize;
			}
			set
			{
				if (value != this._autoSize)
				{
					this._autoSize = value;
					this.AdjustHeight();
					// FixedHeight goes with AutoSize, so the layout engine only resizes height
					// when autosizing is off.
					this.SetStyle(ControlStyles.FixedHeight, value);
					this.OnAutoSizeChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Indicates if the user can pan by clicking and moving the mouse.
		/// </summary>
		
		[
		DefaultValue(true),
		Localizable(true),
		Category("Behavior"),
		Description("Indicates whether the user can pan the time scale with the mouse pointer.")
		]
		public bool CanPan
		{
			get
			{
				return this._canPan;
			}
			set
			{
				this._canPan = value;
			}
		}
		
		/// <summary>
		/// Indicates if the user can zoom by clicking or using the mouse wheel.
		/// </summary>
		
		[
		DefaultValue(true),
		Localizable(true),
		Category("Behavior"),
		Description("Indicates whether the user can modify the zoom level with the mouse pointer.")
		]
		public bool CanZoom
		{
			get
			{
				return this._canZoom;
			}
			set
			{
				this._canZoom = value;
			}
		}

		protected override Size DefaultSize
		{
			get
			{
				return new Size(400, 30);
			}
		}

		/// <summary>
		/// The first visible time.
		/// </summary>
		
		public override DateTime FirstVisibleTime
		{
			get
			{
				// Panning & not instant => old value.

				if (this._panning && !this.InstantTimeScrolling)
				{
					return this._firstVisibleTime;
				}
				
				// Base.

				return base.FirstVisibleTime;
			}
			set
			{
				// Panning & not instant => save value.

				if (this._panning && !this.InstantTimeScrolling)
				{
					this._firstVisibleTime = value;
					// Refresh repaints the scale at the pending position while the time line stays
					// unchanged.
					this.Refresh();
				}
				else
				{
					// Original method.

					base.FirstVisibleTime = value;
				}
			}
		}

		/// <summary>
		/// Height of row without time rows (if any).
		/// </summary>

		private int FixedHeightOffset
		{
			get
			{
				return this.GetFixedHeightOffset(this.Rows.Count);
			}
		}
		
		/// <summary>
		/// The drawing mode for buttons.
		/// </summary>

		[
		Localizable(true),
		DefaultValue(FlatStyle.Standard),
		Category("Appearance"),
		Description("The drawing mode for separators.")
		]
		public System.Windows.Forms.FlatStyle FlatStyle
		{
			get
			{
				return this._flatStyle;
			}
			set
			{
				if (this._flatStyle != value)
				{
					this._flatStyle = value;
					this.AdjustHeight();
					this.InternalInvalidate();
				}
			}
		}

		private bool FlatMode
		{
			get
			{
				return (this._flatStyle == FlatStyle.Flat || this._flatStyle == FlatStyle.Popup); 
			}
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public IFormatProvider FormatInfo
		{
			get
			{
				if (this._formatInfo == null)
				{
					this._formatInfo = new TimeScaleDateTimeFormatInfo(this);
				}

				return this._formatInfo;
			}
			set
			{
				// Comparing with Equals also fires when value is null. The getter then recreates a
				// default instance.
				if ((this._formatInfo == null) || (!this._formatInfo.Equals(value)))
				{
					// Old format info.

					IFormatProvider oldFormatInfo = this._formatInfo;
					if (oldFormatInfo is TimeScaleDateTimeFormatInfo)
					{
						((TimeScaleDateTimeFormatInfo)oldFormatInfo).SetTimeScale(null);
					}

					// Change format info.

					this._formatInfo = value;

					// Invalidate all rows.

					if (this._rows != null)
					{
						this._rows.InvalidateDateTextCaches();
					}

					// Invalidate.

					this.InternalInvalidate();
				}
			}
		}
		
		/// <summary>
		/// Are we in interaction mode: panning ore zooming.
		/// </summary>
		
		private bool InInteraction
		{
			get
			{
				return (this._panning || this._zooming);
			}
		}

		/// <summary>
		/// Indicates is sliding is instantaed or delayed until user validates.
		/// </summary>
		
		[
		DefaultValue(true),
		Localizable(true),
		Category("Behavior"),
		Description("Indicates whether scrolling is instantaneous or delayed until the user stops the interaction.")
		]
		public virtual bool InstantTimeScrolling
		{
			get
			{
				return this._instantTimeScrolling;
			}
			set
			{
				this._instantTimeScrolling = value;
			}
		}

		/// <summary>
		/// Indicates is the user wants to draw rows himself.
		/// </summary>
		
		[
		DefaultValue(false),
		Localizable(true),
		Category("Behavior"),
		Description("Indicates if the user will handle the painting of rows.")
		]
		public bool OwnerDraw
		{
			get
			{
				return this._ownerDraw;
			}
			set
			{
				if (this._ownerDraw != value)
				{
					this._ownerDraw = value;
					this.InternalInvalidate();
				}
			}
		}

		/// <summary>
		/// Indicates if the TimeScale should paint ticks.
		/// </summary>

		[
		DefaultValue(true),
		Localizable(true),
		Category("Appearance"),
		Description("Indicates whether the separators should be drawn.")
		]
		public bool PaintTicks
		{
			get
			{
				return this._paintTicks;
			}
			set
			{
				if (this._paintTicks != value)
				{
					this._paintTicks = value;
					this.AdjustHeight();
					this.InternalInvalidate();
				}
			}
		}

		/// <summary>
		/// Height of the image in a 100% zoom.
		/// </summary>

		internal int PreferredHeight
		{
			get
			{
				if (!this._validPreferredHeight)
				{
					// Height.

					int height = this.FixedHeightOffset;

					foreach (TimeScaleRow row in this._rows)
					{
						Font rowFont = row.TextFont;
						int fontHeight;
						if (Object.ReferenceEquals(rowFont, this.Font))
						{
							// The row margins are already counted in FixedHeightOffset, so only
							// font heights are added here.
							fontHeight = this.FontHeight;
						}
						else
						{
							fontHeight = (int)rowFont.GetHeight();
						}
						height += fontHeight;
					}

					// Save preferred height value.

					this._preferredHeight = height;
					this._validPreferredHeight = true;
				}
					
				return this._preferredHeight;
			}
		}

		/// <summary>
		/// Gets or sets value indicating the rules to use when managing the rows.
		/// </summary>
		
		[
		DefaultValue(TimeScaleRowPolicy.TwoRows),
		RefreshProperties(RefreshProperties.All),
		Category("Appearance"),
		Description("The policy used to handle the time scale rows.")
		]
		public TimeScaleRowPolicy RowPolicy
		{
			get
			{
				return this._rowPolicy;
			}
			set
			{
				if (this._rowPolicy != value)
				{
					this._rowPolicy = value;

					// Clean up the rows.

					if (!this.IsInitializing && (this._rows != null))
					{
						TimeScaleRow[] rows = new TimeScaleRow[this.Rows.Count];
						this.Rows.CopyTo(rows, 0);

						// Clear first (to allow to remove rows).

						this.Rows.Clear();

						// Delete.

						foreach (TimeScaleRow row in rows)
						{
							if (row.Site != null)
							{
								row.Dispose();
							}
						}
					}

					// Apply changes.

					this.OnRowPolicyChanged();
				}
			}
		}

		/// <summary>
		/// The collection of rows.
		/// </summary>
		
		[
		ReadOnly(true),
		MergableProperty(false),
		Category("Appearance"),
		Editor(typeof(TimeScaleRowCollectionEditor), typeof(UITypeEditor)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Description("The collection of rows of the time scale.")
		]
		public TimeScaleRowCollection Rows
		{
			get
			{
				return this._rows;
			}
		}

		/// <summary>
		/// Height of a tick (if any): this include margins.
		/// </summary>

		private int SeparatorSize
		{
			get
			{
				// Must match the gap PaintRows leaves: 0 with no ticks, 1 for a flat line, 2 for
				// the two-line 3D separator.
				if (!this._paintTicks)
				{
					return 0;
				}
				
				if (this.FlatMode)
				{
					return 1;
				}

				return 2;
			}
		}

		/// <summary>
		/// The color of the ticks.
		/// </summary>
		
		[
		AmbientValue(typeof(Color), ""),
		Category("Colors"),
		Description("The color of the ticks.")
		]
		public Color TickColor
		{
			get
			{
				// Empty => use fore color.
				
				if (this._tickColor.IsEmpty)
				{
					return this.ForeColor;
				}
				
				// Own tick color.

				return this._tickColor;
			}
			set
			{
				if (this._tickColor != value)
				{
					this._tickColor = value;
					this.InternalInvalidate();
				}
			}
		}

		/// <summary>
		/// Property to specify that the text rendering should be compatible with
		/// old version of Gantt for .NET.
		/// </summary>

		[
		DefaultValue(false),
		Category("Behavior"),
		Description("Specifies if the text rendering should be compatible with old version of Gantt for .NET")
		]
		public bool UseCompatibleTextRendering
		{
			get
			{
				// Printing compatible text renderer.

				if (this.IsPrinting())
				{
					return true;
				}

				// No setting => default.

				if (this._useCompatibleTextRendering == -1)
				{
					return DrawUtil.UseCompatibleTextRenderingDefault;
				}

				// Setting.

				return this._useCompatibleTextRendering != 0;
			}
			set
			{
				// Compares against the effective value, so setting the current default still
				// stores it as explicit.
				if (this.UseCompatibleTextRendering != value)
				{
					this._useCompatibleTextRendering = (value)?1:0;
					this.Invalidate();
				}
			}
		}

		#endregion
		//--------------------------------------------------------//
		#region Private fields.

		// Panning.

		private int _posDown;
		private int _posCur;
		private DateTime _timeDown;

		// interaction mode.

		private bool _panning, _zooming;
		private bool _cancelInteraction;

		// Old cursor.

		Cursor _oldCursor;
		bool _oldAdjusting;

		// First visible time.

		private DateTime _firstVisibleTime;
		
		// Zooming.

		private DateTimeInterval _zoomInInterval;
		private Brush _zoomInBrush;

		// Format.

		private bool _canZoom;
		private bool _canPan;
		private bool _autoSize;
		private IFormatProvider _formatInfo;

		// Preferred height.

		private bool _validPreferredHeight;
		private int _preferredHeight;
		
		// Time scale.

		private TimeScaleRowPolicy _rowPolicy;
		private TimeScaleRowCollection _rows;
		private bool _instantTimeScrolling;

		// Tick.

		private bool _paintTicks;
		private Color _tickColor;
		private FlatStyle _flatStyle;

		// Owner draw.
		
		private bool _ownerDraw;
		private DrawTimeScaleRowEventArgs _ownerDrawArgs;

		// Text drawing.
		
		private int _useCompatibleTextRendering;

		#endregion
		//--------------------------------------------------------//
		#region Private constants.

		/// <summary>
		/// Height above each time scale row.
		/// </summary>

		private static readonly int _RowMargin = 2;

		// Window messages.

		private const int WM_CANCELMODE = 0x001F;
		private const int WM_CONTEXTMENU = 0x007B;

		#endregion
	}
}
