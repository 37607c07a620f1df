/*
 * Shows one month of a WorkCalendar as a six-week grid, with a month title, a weekday header and a
 * vertical scroll bar, and lets the user select either a run of days or a weekday.
 * FirstVisibleDate is always the 1st of a month and is the shared state. The scroll bar, the mouse
 * wheel and callers change it, and its setter resynchronises the scroll bar and trims any period
 * selection. Painting and hit-testing map between grid cells and dates through GetDate and
 * ToFirstDayOfWeek. A period is stored as grid cells (start, end and anchor): mouse down starts
 * it, mouse move extends it, and mouse up ends it and raises SelectionChanged. Cell backgrounds
 * come from the calendar's working-day queries, and the calendar's Changed event triggers a
 * repaint.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using QUAVANIA;
using QUAVANIA.Views.Internal.Drawing;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// Displays a calendar object.
	/// </summary>
	[ToolboxItem(false)]
	internal class CalendarViewer : Control
	{
		/// <summary>
		/// Initializes a new instance of the CalendarViewer
		/// </summary>
		public CalendarViewer()
		{
			// The Calendar setter rejects null, so the control always holds a calendar, and this
			// assignment also subscribes to the calendar's Changed event.
			this.Calendar = new WorkCalendar("", null);
			SetStyle (ControlStyles.UserPaint|
						ControlStyles.ResizeRedraw|
						ControlStyles.Selectable|
						ControlStyles.SupportsTransparentBackColor|
						ControlStyles.AllPaintingInWmPaint|
						ControlStyles.DoubleBuffer, true);

			// The scroll bar must exist before FirstVisibleDate is set below, because that setter
			// calls UpdateVerticalScroll, which writes the scroll bar's Value.
			_vScrollBar = new InternalVScrollBar();
			_vScrollBar.Cursor = System.Windows.Forms.Cursors.Default;
			_vScrollBar.LargeChange = 0;
			// Scroll positions are day counts from _minScrollValue, and UpdateVerticalScroll
			// raises this maximum if a later month is shown.
			_vScrollBar.Maximum = 36500;
			_selectionType = SelectionType.None;
			
			_vScrollBar.Scroll += new ScrollEventHandler (this.HandleVerticalScrollBarScroll);

			// _firstVisibleTime starts at DateTime.MinValue, so this assignment always counts as a
			// change and runs the scroll sync and the repaint.
			this.FirstVisibleDate = DateTime.Now;
			this.Controls.Add (_vScrollBar);
		}

		/// <summary>
		/// Arrow and page clicks move by exactly one month. A thumb drag maps the scroll value back
		/// to a date, which the FirstVisibleDate setter snaps to the 1st of its month. Any other
		/// event type changes nothing.
		/// </summary>
		private void DoVerticalScroll(ScrollEventType type)
		{
			switch(type)
			{
				case ScrollEventType.SmallDecrement:
				case ScrollEventType.LargeDecrement:
					this.FirstVisibleDate = this.FirstVisibleDate.AddMonths (-1);
					break;

				case ScrollEventType.SmallIncrement:
				case ScrollEventType.LargeIncrement:
					this.FirstVisibleDate = this.FirstVisibleDate.AddMonths (1);
					break;

				case ScrollEventType.ThumbTrack:
					// For example, if _minScrollValue is 1 January and the value is 45, the result
					// is 15 February, so February is shown.
					this.FirstVisibleDate = _minScrollValue.AddDays (_vScrollBar.Value);
					break;
			}
		}

		/// <summary>
		/// Cells outside the displayed month get only a plain or weekday-highlight background and
		/// no number. Inside the month, an unselected cell's background shows its working-day
		/// state: window colour for a working day with standard times, hatching for a working day
		/// with other times, and ControlDark for a non-working day.
		/// </summary>
		private void DrawCell(Graphics g, DateTime time, Rectangle r)
		{
			if (Calendar != null)
			{
				time = time.Date;
				bool selected = this.IsSelected (time);
				if ((time.Month != this.FirstVisibleDate.Month))
				{
					if (this.SelectionType == SelectionType.DayOfWeek && time.DayOfWeek == this.SelectedDayOfWeek)
					{
						g.FillRectangle (SystemBrushes.Highlight, r);
					}
					else
					{
						g.FillRectangle (SystemBrushes.Window, r);
					}
				}
				else
					if (selected)
				{
					// The anchor cell of a period keeps its working-day background and gets a
					// highlight frame while the control has focus. Other selected cells, including
					// weekday selections and an unfocused anchor, are filled solid.
					if (this.IsSelectionAnchor (time) && Focused)
					{
						if (Calendar.IsWorkingDay (time))
						{
							if (Calendar.HasStandardWorkingTimes (time))
							{
								g.FillRectangle (SystemBrushes.Window, r);
							}
							else
							{
								System.Drawing.Drawing2D.HatchBrush hb = new HatchBrush (
									HatchStyle.DarkDownwardDiagonal, SystemColors.ControlDark, SystemColors.Window);
								g.FillRectangle (hb, r);
								hb.Dispose ();
							}
						}
						else
						{
							g.FillRectangle (SystemBrushes.ControlDark, r);
						}
						{
							Rectangle rr = r;
							// DrawRectangle covers Width+1 by Height+1 pixels, so shrinking by one
							// keeps the frame inside the cell. The second rectangle, inset by one,
							// makes the frame two pixels wide.
							rr.Width--;
							rr.Height--;
							g.DrawRectangle (SystemPens.Highlight, rr);
							rr.Inflate (-1,-1);
							g.DrawRectangle (SystemPens.Highlight, rr);
						}

						Font f = this.Font;
						// The bold, underlined font marks days for which IsModifiedPeriod returns
						// false.
						if (!Calendar.IsModifiedPeriod(time)) f = this.BoldFont;
						TextRenderer.DrawText (g, time.Day.ToString(),f, r, SystemColors.WindowText, TextFormatFlags.HorizontalCenter|TextFormatFlags.NoPrefix);
					}
					else
					{
						g.FillRectangle (SystemBrushes.Highlight, r);
						TextRenderer.DrawText (g, time.Day.ToString(), this.Font, r, SystemColors.HighlightText, TextFormatFlags.HorizontalCenter|TextFormatFlags.NoPrefix);
					}
				}
				else
				{
					if (Calendar.IsWorkingDay (time))
					{
						if (Calendar.HasStandardWorkingTimes (time))
						{
							g.FillRectangle (SystemBrushes.Window, r);
						}
						else
						{
							Brush b = new HatchBrush (
								HatchStyle.DarkDownwardDiagonal, SystemColors.ControlDark, SystemColors.Window);
							g.FillRectangle (b, r);
							b.Dispose ();
						}
					}
					else
					{
						g.FillRectangle (SystemBrushes.ControlDark, r);
					}
					Font f=this.Font;
					if (!Calendar.IsModifiedPeriod(time)) f = BoldFont;
					TextRenderer.DrawText (g, time.Day.ToString(), f, r, SystemColors.WindowText, TextFormatFlags.HorizontalCenter|TextFormatFlags.NoPrefix);
				}
			}
		}

		private void DrawHead(Graphics g, DayOfWeek dow, Rectangle r)
		{
			Font f = this.Font;
			// Takes the first letter of the culture's abbreviated day name, upper-cased. Indexing
			// by (int)dow works because that array starts with Sunday, as DayOfWeek does.
			string s = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames [(int)dow].Substring (0,1).ToUpper();

			// Weekdays that are not default working days get the bold font in the header.
			if (Calendar!=null && !Calendar.IsDefaultWorkingDay (dow))
			{
				f = BoldFont;
			}
			TextRenderer.DrawText (g, s, f, r, SystemColors.ControlText, TextFormatFlags.HorizontalCenter|TextFormatFlags.NoPrefix);
		}

		private void EndSelection()
		{
			_dragSelection = false;
			this.OnSelectionChanged (EventArgs.Empty);
		}

		/// <summary>
		/// Orders the anchor and the cell under the mouse in row-major order, so start never comes
		/// after end. For example, with the anchor at (2,3) and the cell at (1,5), the cell's row
		/// is above, so start becomes (1,5) and end (2,3). This method does not raise
		/// SelectionChanged; EndSelection does that on mouse up.
		/// </summary>
		private void ExtendSelection(int row, int col)
		{
			_selectionType = SelectionType.Period;
			bool forward;

			if (row == _selectionAnchorRow)
			{
				forward = col >= _selectionAnchorCol;
			}
			else
			{
				if (row > _selectionAnchorRow)
				{
					forward = true;
				}
				else
				{
					forward = false;
				}
			}

			if (forward)
			{
				_startSelectionCol = _selectionAnchorCol;
				_startSelectionRow = _selectionAnchorRow;

				_endSelectionCol = col;
				_endSelectionRow = row;
			}
			else
			{
				_startSelectionCol = col;
				_startSelectionRow = row;

				_endSelectionCol = _selectionAnchorCol;
				_endSelectionRow = _selectionAnchorRow;
			}
			Invalidate();
		}

		private void FireEvent(object key, EventArgs e)
		{
			// Handlers are stored in the Events list under the static key objects, so null means
			// nobody subscribed.
			EventHandler eh = (EventHandler)Events[key];

			if (eh!=null)
			{
				eh(this, e);
			}
		}

		private Rectangle GetCalendarRegion()
		{
			Rectangle r =  GetDrawingRegion();
			int headH = HeaderHeight;
			r.Height -= headH;
			r.Y += headH;
			return r;
		}

		/// <summary>
		/// Cells are counted from the week start on or before the 1st of the shown month. For
		/// example, if the 1st is a Wednesday and weeks start on Sunday, the origin is three days
		/// earlier, so cell (0,3) is the 1st and cell (1,0) is the 5th.
		/// </summary>
		private DateTime GetDate(int row, int col)
		{
			DateTime t = this.ToFirstDayOfWeek (FirstVisibleDate);
			int date = row*7+col;
			return t.AddDays (date);
		}

		/// <summary>
		/// The grid area is the client width less the scroll bar and one pixel on each side, minus
		/// the top FontHeight pixels, which are left for the month title drawn by PaintMonth.
		/// </summary>
		private Rectangle GetDrawingRegion()
		{
			Rectangle r = this.ClientRectangle;
			r.Width -= (2 + this.VScrollBarWidth);
			r.X ++;

			r.Height --;
			r.Height -= this.FontHeight;
			r.Y += this.FontHeight;

			int headH = HeaderHeight;

			// Trims the region so columns and rows divide evenly. A width of 213 loses 213 % 7 = 3
			// pixels, giving 30-pixel columns. With a height of 150 and a 16-pixel header,
			// (150-16) % 6 = 2 pixels are removed, leaving six 22-pixel rows. This also keeps the
			// mouse-computed row in 0..5 and column in 0..6.
			r.Width -= r.Width %7;
			r.Height -= (r.Height-headH) %6;

			return r;
		}

		private Rectangle GetHeaderRegion()
		{
			Rectangle r = GetDrawingRegion();
			int headH = HeaderHeight;
			r.Height = headH;
			return r;
		}

		/// <summary>
		/// Gets the selected period.
		/// </summary>
		/// <param name="from"></param>
		/// <param name="to"></param>
		public void GetSelectedPeriod (out DateTime from, out DateTime to)
		{
			// Both returned dates are inclusive: from is the first selected day and to is the
			// last.
			if (SelectionType!=SelectionType.Period)
			{
				throw new InvalidOperationException ("no period selected");
			}

			from = GetDate (_startSelectionRow, _startSelectionCol);
			to = GetDate (_endSelectionRow, _endSelectionCol);
		}

		/// <summary>
		/// Gets the first date of current selection.
		/// </summary>
		/// <returns></returns>
		public DateTime GetSelectionAnchor ()
		{
			if (SelectionType != SelectionType.Period)
			{
				throw new InvalidOperationException ("no period selected");
			}

			return GetDate (_selectionAnchorRow, _selectionAnchorCol);
		}

		private void HandleVerticalScrollBarScroll(object sender, ScrollEventArgs e)
		{
			// DoVerticalScroll reads _vScrollBar.Value for a thumb drag, so the pending new value
			// is stored first.
			if (e.Type == ScrollEventType.ThumbTrack)
			{
				_vScrollBar.Value = e.NewValue;
			}
			DoVerticalScroll(e.Type);
		}

		private bool IsRightToLeft ()
		{
			return (this.RightToLeft == RightToLeft.Yes);
		}

		/// <summary>
		/// Indicates whether the specified date is selected.
		/// </summary>
		/// <param name="time"></param>
		/// <returns></returns>
		public bool IsSelected (DateTime time)
		{
			// A weekday selection matches that weekday in every week, even outside the displayed
			// month.
			if (this.SelectionType==SelectionType.DayOfWeek)
			{
				return (time.Date.DayOfWeek==this.SelectedDayOfWeek);
			}
			if (this.SelectionType!=SelectionType.Period)
			{
				return false;
			}

			int row;
			int col;

			DateTime firstDate = ToFirstDayOfWeek (FirstVisibleDate);
			TimeSpan diff = time - firstDate;

			// Gives the date's row and column in the 6-by-7 grid, from whole days since the grid
			// origin.
			row = diff.Days/7;
			col = diff.Days%7;

			// On a single row, the columns from start to end are selected. Across rows, the start
			// row is selected from the start column on, middle rows are selected fully, and the
			// end row up to the end column. This relies on start not coming after end, which
			// ExtendSelection and NarrowSelection keep.
			if (_startSelectionRow == _endSelectionRow)
			{
				return (row == _startSelectionRow &&
					col >= _startSelectionCol &&
					col <= _endSelectionCol);
			}
			else
			{
				if (col >= _startSelectionCol && row == _startSelectionRow)
				{
					return true;
				}
				else
				{
					if (row > _startSelectionRow && row < _endSelectionRow)
					{
						return true;
					}
					else
					{
						if (col <= _endSelectionCol && row == _endSelectionRow)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Indicates whether the specified date is the anchor of the selection.
		/// </summary>
		/// <param name="time"></param>
		/// <returns></returns>
		public bool IsSelectionAnchor (DateTime time)
		{
			if (this.SelectionType != SelectionType.Period)
			{
				return false;
			}

			int row;
			int col;

			DateTime firstDate = ToFirstDayOfWeek (FirstVisibleDate);
			TimeSpan diff = time - firstDate;

			row = diff.Days/7;
			col = diff.Days%7;

			return (row == _selectionAnchorRow && col == _selectionAnchorCol);
		}

		private void LayoutScrollBars()
		{
			// The position depends on the client size, so layout is skipped until a handle exists;
			// OnCreateControl calls this again at that point.
			if ((_vScrollBar != null) && IsHandleCreated)
			{
				Size size = this.ClientSize;

				_vScrollBar.SuspendLayout();
				if (!IsRightToLeft())
				{
					// The scroll bar sits flush with the right edge, or with the left edge when
					// RightToLeft is Yes.
					_vScrollBar.Location = new Point(size.Width - SystemInformation.VerticalScrollBarWidth, 0);
				}
				else
				{
					_vScrollBar.Location = new Point(0, 0);
				}
				_vScrollBar.Height = Math.Max(0, size.Height);
				_vScrollBar.ResumeLayout();
			}
		}

		/// <summary>
		/// Runs after FirstVisibleDate changes. The stored cells are grid positions, so they are
		/// read against the new month's grid. A selection entirely outside the month is set to
		/// None, and ends that stick out are clamped to the month's first and last day.
		/// </summary>
		private void NarrowSelection()
		{
			if (SelectionType==SelectionType.Period)
			{
				DateTime anchor = GetDate (_startSelectionRow, _startSelectionCol);
				DateTime end = GetDate (_endSelectionRow, _endSelectionCol);

				bool a = GetDate (_selectionAnchorRow, _selectionAnchorCol)==anchor;

				bool narrow = false;

				if (anchor>=FirstVisibleDate.AddMonths (1) || end < FirstVisibleDate)
				{
					_selectionType = SelectionType.None;
					this.OnSelectionChanged (EventArgs.Empty);
				}

				if (anchor<FirstVisibleDate)
				{
					_startSelectionRow = 0;
					// The 1st is always in row 0, and its column is its offset from the grid
					// origin.
					_startSelectionCol = (FirstVisibleDate - ToFirstDayOfWeek (FirstVisibleDate)).Days;
					narrow = true;
				}

				if (end>=FirstVisibleDate.AddMonths (1))
				{
					DateTime lastday = FirstVisibleDate.AddMonths (1);
					// This is the offset of the month's last day. For example, with the origin
					// three days before a 30-day month, 3 + 30 - 1 = 32, which gives row 4, column
					// 4.
					int days = (lastday - ToFirstDayOfWeek (FirstVisibleDate)).Days -1;
					
					_endSelectionRow = days / 7;
					_endSelectionCol = days % 7;

					narrow = true;
				}

				if (narrow)
				{
					// The anchor stays on the end it was on; a records whether it was the start.
					if (a)
					{
						_selectionAnchorRow = this._startSelectionRow;
						_selectionAnchorCol = this._startSelectionCol;
					}
					else
					{
						_selectionAnchorRow = _endSelectionRow;
						_selectionAnchorCol = _endSelectionCol;
					}
				}
				OnSelectionChanged (EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raises the BorderstyleChanged event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnBorderStyleChanged (EventArgs e)
		{
			FireEvent (EventBorderStyleChanged, e);
		}

		private void OnCalendarChanged (object sender, EventArgs e)
		{
			Invalidate();
		}

		/// <summary>
		/// overridden.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl ();
			_vScrollBar.Width = this.VScrollBarWidth;
			LayoutScrollBars();
		}

		/// <summary>
		/// overridden.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnFontChanged(EventArgs e)
		{			
			base.OnFontChanged (e);
			// BoldFont is derived from Font, so the cached copy is dropped and rebuilt on next
			// use.
			_boldFont=null;
		}

		/// <summary>
		/// overridden.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnGotFocus(EventArgs e)
		{
			// Repaints because the anchor cell's frame is drawn only while the control is focused.
			this.Invalidate();
			base.OnGotFocus (e);
		}

		/// <summary>
		/// overridden.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLostFocus(EventArgs e)
		{
			this.Invalidate();
			base.OnLostFocus (e);
		}

		/// <summary>
		/// overridden.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			// Focus is requested first, and the Focused check below ignores the click if the
			// control did not take focus.
			Focus();
			if (Focused && e.Button == MouseButtons.Left)
			{
				Rectangle r = GetHeaderRegion();
				if (r.Contains (e.X, e.Y))
				{
					int dayWidth = r.Width / 7;
					// Header columns start at the culture's first day of the week. With Monday
					// first, column 2 gives (1 + 2) % 7 = 3, which is Wednesday.
					DayOfWeek dow = (DayOfWeek)(((int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek+(e.X-r.X) / dayWidth)%7);
					SelectDayOfWeek (dow);
				}
				r = GetCalendarRegion();
				if (r.Contains (e.X, e.Y))
				{    
					int dayWidth = r.Width/7;
					int dayHeight= r.Height/6;

					int col = (e.X-r.X) / dayWidth;
					int row = (e.Y-r.Y) / dayHeight;

					// Only days of the displayed month can start a selection; leading and trailing
					// days from other months are ignored.
					if (GetDate (row, col).Month == FirstVisibleDate.Month)
					{
						StartSelection (row, col);
					}
				}
			}
		}

		/// <summary>
		/// overridden.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_dragSelection)
			{
				Rectangle r = GetCalendarRegion();
				if (r.Contains (e.X, e.Y))
				{    
					int dayWidth = r.Width/7;
					int dayHeight= r.Height/6;

					int col = (e.X-r.X) / dayWidth;
					int row = (e.Y-r.Y) / dayHeight;

					// Cells outside the displayed month are skipped, so a dragged period stays
					// within the month.
					if (GetDate (row, col).Month == FirstVisibleDate.Month)
					{
						ExtendSelection (row, col);
					}
				}
			}
		}

		/// <summary>
		/// overridden.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
			if (_dragSelection)
			{
				EndSelection();
			}
		}

		/// <summary>
		/// overridden.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel (e);
			// A negative delta (wheel turned toward the user) shows the next month.
			if (e.Delta < 0)
			{
				this.FirstVisibleDate = this.FirstVisibleDate.AddMonths (1);
			}
			else
			{
				this.FirstVisibleDate = this.FirstVisibleDate.AddMonths (-1);
			}
		}

		/// <summary>
		/// Overridden.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			PaintMonth (e.Graphics);
			PaintDays (e.Graphics);
		}

		/// <summary>
		/// overridden.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnParentFontChanged(EventArgs e)
		{
			base.OnParentFontChanged (e);
			_boldFont=null;
		}

		/// <summary>
		/// Raises the SelectionChanged event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnSelectionChanged (EventArgs e)
		{
			FireEvent (EventSelectionChanged, e);
		}

		/// <summary>
		/// Draws the frame, the weekday header and 42 cells. Six weeks cover any month, because the
		/// 1st is at most six cells in and a month has at most 31 days, which gives at most 37
		/// cells.
		/// </summary>
		private void PaintDays(Graphics g)
		{
			Rectangle	monthRect	= GetDrawingRegion();
			Rectangle	r			= GetCalendarRegion();
			int			headH		= HeaderHeight;

			g.DrawRectangle (SystemPens.ControlText, monthRect);
			g.DrawLine (SystemPens.ControlText, monthRect.X, monthRect.Y+headH, monthRect.Right, monthRect.Y+headH);

			int dayWidth = r.Width/7;
			int dayHeight = r.Height/6;
			int left;

			left = r.X;

			DayOfWeek dow = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;

			for (int d=0; d<7; d++)
			{
				DrawHead (g, dow, new Rectangle (left+1, monthRect.Y+1, dayWidth-1, headH-1));
				dow = (DayOfWeek)(((int)dow+1)%7);
				left += dayWidth;
			}

			int top = r.Y;

			DateTime curDate = this.ToFirstDayOfWeek (FirstVisibleDate);

			for (int week = 0; week<6; week++)
			{
				left = r.X;
				for (int day=0;day<7; day++)
				{
					// Each cell is inset by one pixel so that the grid lines drawn afterwards are
					// not painted over.
					DrawCell (g, curDate, new Rectangle (left+1, top+1, dayWidth-1, dayHeight-1));
					curDate = curDate.AddDays (1);
					left += dayWidth;
				}
				top += dayHeight;
			}

			left = r.X + dayWidth;
			// Draws six inner vertical lines through both the header and the body, then five
			// horizontal lines through the body only.
			for (int f=0;f<6;f++)
			{
				g.DrawLine (SystemPens.ControlText, left, monthRect.Y, left, monthRect.Bottom);
				left+=dayWidth;
			}

			top = r.Y + dayHeight;
			for (int w=0; w<5; w++)
			{
				g.DrawLine (SystemPens.ControlText, r.X, top, r.Right, top);
				top+=dayHeight;
			}
		}

		private void PaintMonth(Graphics g)
		{
			string month = FirstVisibleDate.ToString("MMMM yyyy");
			// left is clamped to zero and then halved to centre the title, so a title wider than
			// the control starts at the left edge.
			int left = Math.Max(0, ClientRectangle.Width-TextRenderer.MeasureText (month, Font).Width);
			TextRenderer.DrawText (g, month, Font, new Point (left/2,0), SystemColors.ControlText);
		}

		private void SelectDayOfWeek(DayOfWeek day)
		{
			_selectedDay = day;
			// Unlike a period selection, a weekday selection raises SelectionChanged at once.
			_selectionType = SelectionType.DayOfWeek;
			Invalidate();
			OnSelectionChanged (EventArgs.Empty);
		}

		/// <summary>
		/// Overriden.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="specified"></param>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			base.SetBoundsCore(x, y, width, height, specified);
			LayoutScrollBars();
		}

		private void StartSelection(int row, int col)
		{
			// Start, end and anchor collapse to one cell, and _dragSelection lets OnMouseMove
			// extend the selection until mouse up.
			_dragSelection = true;
			_selectionType = SelectionType.Period;
			_selectionAnchorRow = _startSelectionRow = _endSelectionRow = row;
			_selectionAnchorCol = _startSelectionCol = _endSelectionCol = col;
			Invalidate();
		}

		/// <summary>
		/// Steps back to the culture's first day of the week and returns the date without its time.
		/// With Monday first and d a Sunday, off = -1 + 0 = -1, which wraps to 6, so the result is
		/// six days back.
		/// </summary>
		private DateTime ToFirstDayOfWeek (DateTime d)
		{
			DayOfWeek firstDay = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;

			if (d.DayOfWeek != firstDay)
			{
				int off = -(int)firstDay+(int)d.DayOfWeek;
				if (off<0)
				{
					off = 7+off;
				}

				d = d.AddDays (-off);
			}

			return d.Date;
		}

		private void UpdateVerticalScroll()
		{
			TimeSpan tsp;
			int diff;

			// _minScrollValue only ever moves earlier, so the day offset is never negative, and
			// Maximum grows for later dates so that Value stays in range.
			if (_minScrollValue>this.FirstVisibleDate)
			{
				_minScrollValue = this.FirstVisibleDate;
			}

			tsp = this.FirstVisibleDate-_minScrollValue;

			diff = tsp.Days;

			if (diff>_vScrollBar.Maximum)
			{
				_vScrollBar.Maximum = diff+1;
			}
			_vScrollBar.Value = diff;
		}

		private System.Drawing.Font BoldFont
		{
			get
			{
				if (_boldFont==null)
				{
					// The bold, underlined font is created once per font and reset by the
					// font-change handlers.
					_boldFont = new Font (this.Font, FontStyle.Bold | FontStyle.Underline);
				}
				return _boldFont;
			}
		}

		/// <summary>
		/// BorderStylechanged event.
		/// </summary>
		[Category("Property Changed")]
		[Description("Occurs when the BorderStyle property is changed on the control.")]
		public event EventHandler BorderStyleChanged
		{
			add {Events.AddHandler (EventBorderStyleChanged, value);}
			remove { Events.RemoveHandler (EventBorderStyleChanged, value); }
		}

		/// <summary>
		/// The border style.
		/// </summary>
		[DefaultValue(BorderStyle.Fixed3D)]
		[Localizable(true)]
		[Category("Appearance")]
		[Description("The border style of the control.")]
		public BorderStyle BorderStyle
		{
			get
			{
				return _borderStyle;
			}
			set
			{
				if (_borderStyle != value)
				{
					_borderStyle = value;
					// UpdateStyles makes the control re-read CreateParams, where the border style
					// becomes a window style.
					base.UpdateStyles();
					this.LayoutScrollBars();
					this.Invalidate();
					this.OnBorderStyleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The calendar displayed by this control.
		/// </summary>
		public WorkCalendar Calendar
		{
			get
			{
				return this.calendar;
			}
			set
			{
				// A new calendar clears the selection and raises SelectionChanged, and only the
				// current calendar's Changed event is subscribed.
				if (value==null)
				{
					throw new ArgumentException ("calendar cannot be null");
				}
				if (calendar!=value)
				{
					if (calendar!=null)
					{
						calendar.Changed -= new EventHandler(this.OnCalendarChanged);
					}
					calendar = value;

					if (calendar!=null)
					{
						calendar.Changed += new EventHandler (this.OnCalendarChanged);
					}
					_selectionType = SelectionType.None;
					Invalidate();
					OnSelectionChanged (EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// overridden.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				const int WS_EX_CLIENTEDGE = 0x00000200, WS_BORDER = 0x00800000;
				CreateParams cp = base.CreateParams;
				// FixedSingle adds the plain window border and Fixed3D the sunken client edge;
				// None adds nothing.
				switch (_borderStyle)
				{
					case BorderStyle.FixedSingle:
						cp.Style |= WS_BORDER;
						break;
					case BorderStyle.Fixed3D:
						cp.ExStyle |= WS_EX_CLIENTEDGE;
						break;
				}
				return cp;
			}
		}

		/// <summary>
		/// The first visible date.
		/// </summary>
		[Localizable(true)]
		[Category("Appearance")]
		[Description("The first visible date.")]
		public DateTime FirstVisibleDate
		{
			get
			{
				return this._firstVisibleTime;
			}
			set
			{
				// The stored value is always midnight on the 1st of a month. Setting another day
				// of the same month, for example 28 March after 17 March, does nothing.
				DateTime oldFirst = FirstVisibleDate;

				this._firstVisibleTime = new DateTime (value.Year, value.Month, 1);

				if (FirstVisibleDate != oldFirst)
				{
					this.UpdateVerticalScroll();
					this.NarrowSelection();

					Invalidate ();
				}
			}
		}

		/// <summary>
		/// The height of the day header.
		/// </summary>
		private int HeaderHeight
		{
			get
			{
				// The header is one line of the control's font plus three pixels.
				return this.FontHeight + 3;
			}
		}

		/// <summary>
		/// overridden.
		/// </summary>
		public override RightToLeft RightToLeft
		{
			set
			{
				base.RightToLeft = value;
				this.LayoutScrollBars();
			}
		}

		/// <summary>
		/// The selected day of week.
		/// </summary>
		public DayOfWeek SelectedDayOfWeek
		{
			get
			{
				return this._selectedDay;
			}
		}

		/// <summary>
		/// Selectionchanged event.
		/// </summary>
		[Category("Property Changed")]
		public event EventHandler SelectionChanged
		{
			add {Events.AddHandler (EventSelectionChanged, value);}
			remove { Events.RemoveHandler (EventSelectionChanged, value); }
		}

		/// <summary>
		/// The type of the selection.
		/// </summary>
		public SelectionType SelectionType
		{
			get
			{
				return this._selectionType;
			}
		}

		/// <summary>
		/// The width of the vertical scroll bar.
		/// </summary>
		private int VScrollBarWidth
		{
			get
			{
				return SystemInformation.VerticalScrollBarWidth;
			}
		}

		private static readonly Object EventBorderStyleChanged = new Object();
		private static readonly Object EventSelectionChanged = new Object();
		private BorderStyle _borderStyle = BorderStyle.Fixed3D;

		/// <summary>
		/// This is the scroll origin: 1 January fifty years before the current year.
		/// </summary>
		private DateTime _minScrollValue = new DateTime (DateTime.Now.Year-50, 1, 1);
		private Font _boldFont;
		/// <summary>
		/// Selection cells are grid positions relative to ToFirstDayOfWeek(FirstVisibleDate), not
		/// dates, so they shift when the month changes until NarrowSelection adjusts them.
		/// </summary>
		private int _startSelectionRow;
		private int _startSelectionCol;
		private int _endSelectionRow;
		private int _endSelectionCol;
		private bool _dragSelection;
		private SelectionType _selectionType;

		/// <summary>
		/// The anchor is the cell where the drag started, and it stays at one end of the period.
		/// </summary>
		private int _selectionAnchorRow;
		private int _selectionAnchorCol;
		private DayOfWeek _selectedDay;
		private VScrollBar _vScrollBar;
		private DateTime _firstVisibleTime;
		private WorkCalendar calendar;
	}
}
