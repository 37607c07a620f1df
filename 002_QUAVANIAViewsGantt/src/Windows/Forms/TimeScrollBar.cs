/*
 * Maps a horizontal scrollbar's integer range onto a span of time, so that moving the scrollbar
 * scrolls an ITimeScrollable view through time. The time bounds come from an ITimeRange. They are
 * widened on each side by TimeMargin pixels of the view and kept in _interval. That interval,
 * joined with the view's current window, gives the minimum and maximum times used for every
 * conversion between value and time. A change of range, margin, view or visible width always leads
 * to UpdateIntervalWithMargin and then UpdateValues, which re-derive Value, LargeChange and
 * SmallChange. Arrow and page clicks move the view by pixels in DoScroll, thumb moves map Value
 * back to a time in OnValueChanged, and a shared nested form shows the current time while
 * dragging.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Globalization;
using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Internal.Drawing;

namespace QUAVANIA.Views.Gantt.Windows.Forms {
	/// <summary>
	/// Displays an horizontal scrollbar that allows to scroll over a period of time.
	/// </summary>
	/// <remarks>The TimeScrollBar allows to scroll over a time range with the 
	/// minimum being MinimumTime and the maximum being MaximumTime.</remarks>
	[DefaultProperty("TimeScrollable")]
	[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Assert, Unrestricted=true)]
	[Designer("QUAVANIA.Views.Gantt.Windows.Forms.Design.TimeScrollBarDesigner")]
	[Description("Displays an horizontal scrollbar that allows to scroll over a period of time.")]
	public class TimeScrollBar: HScrollBar {

		/// <summary>
		/// Maximum is set to this value in UpdateValues, and every conversion between value and
		/// time scales by Maximum - Minimum.
		/// </summary>
		private static readonly int MaxScrollBarValue = 214748364;

		/// <summary>
		/// Set during arrow and page events, because DoScroll has already moved the view and
		/// OnValueChanged must not map the resulting Value change back to a time; it is cleared at
		/// EndScroll.
		/// </summary>
		private bool _arrowScrolling;
		private string _dateFormat;
		/// <summary>
		/// True when the current range is the internal default created for a null assignment; the
		/// ShouldSerialize methods read it.
		/// </summary>
		private bool _defaultTimeRange;
		/// <summary>
		/// Buffered first visible time, used instead of the view's own value when
		/// InstantTimeScrolling is false; it is committed to the view at EndScroll.
		/// </summary>
		private DateTime _firstVisibleTime;
		private bool _instantScrolling;
		/// <summary>
		/// The range's bounds pushed outward by the margin, recomputed by UpdateIntervalWithMargin.
		/// </summary>
		private DateTimeInterval _interval;
		/// <summary>
		/// The view's Adjusting flag as it was before a drag set it to true; EndScroll restores it.
		/// </summary>
		private bool _oldAdjusting;
		private const int DefaultSmallIncrement = 0;
		private const int DefaultTimeMargin = 50;
		private bool _showTooltip;
		private int _smallIncrement;
		private int _timeMargin;
		private ITimeRange _timeRange;
		private ITimeScrollable _timeScrollable;
		/// <summary>
		/// While true, OnValueChanged does not turn Value changes into time, so a Value set from
		/// code does not scroll the view again.
		/// </summary>
		private bool _updating;

		/// <summary>
		/// Initializes a new instance of the TimeScrollBar class.
		/// </summary>
		public TimeScrollBar(): this(null) { }

		/// <summary>
		/// Initializes a new instance of the TimeScrollBar class.
		/// </summary>
		/// <param name="timeScrollable">The object to scroll in time accordingly the the scrollbar.</param>
		public TimeScrollBar(ITimeScrollable timeScrollable) {
			_interval = DateTimeInterval.Empty;
			_timeMargin = DefaultTimeMargin;
			_instantScrolling = true;
			_showTooltip = true;			
			_dateFormat = "D";
			// Assigning null installs and subscribes to a new internal TimeRange, so _timeRange is
			// non-null from here on; this must come first because the scrollable's change handler
			// reads MinimumTime and MaximumTime.
			TimeRange = null;
			TimeScrollable = timeScrollable;
		}

		/// <summary>
		/// When an external range component is disposed, the scrollbar falls back to a new default
		/// range.
		/// </summary>
		private void DetachTimeRange(object sender, EventArgs e) {
			TimeRange = null;
		}

		/// <summary>
		/// When the scrollable component is disposed, its reference and event subscriptions are
		/// dropped.
		/// </summary>
		private void DetachTimeScrollable(object sender, EventArgs e) {
			TimeScrollable = null;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the TimeScrollBar and 
		/// optionally releases the managed resources.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// Unsubscribes from both peers so that they stop calling into this control after
			// disposal.
			if (disposing) {
				if (_timeScrollable is IComponent) {
					((IComponent) _timeScrollable).Disposed -= new EventHandler(DetachTimeScrollable);
				}
				if (_timeScrollable != null) {
					_timeScrollable.TimeLineChanged -= new TimeLineChangeEventHandler(TimeLineHasChanged);
					_timeScrollable.VisibleWidthChanged -= new EventHandler(VisibleWidthChanged);
					_timeScrollable = null;
				}
				if (_timeRange is IComponent) {
					((IComponent) _timeRange).Disposed -= new EventHandler(DetachTimeRange);
				}
				if (_timeRange != null) {
					_timeRange.TimeRangeChanged -= new TimeRangeChangeEventHandler(TimeRangeHasChanged);
					_timeRange = new TimeRange();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The date format for the tooltip.
		/// </summary>
		[Category("Appearance")]
		[Description("The date format for the tooltip.")]
		[DefaultValue("D")]
		public string DateFormat {
			get { return _dateFormat; }
			set { _dateFormat = value; }
		}

        /// <summary>
        /// In instant mode, reads and writes go straight to the view, so each change scrolls it at
        /// once; otherwise they use the buffered field. Instant mode needs a non-null
        /// _timeScrollable.
        /// </summary>
        private DateTime FirstVisibleTime
        {
            get
            {
                if (this.InstantTimeScrolling)
                {
                    return _timeScrollable.FirstVisibleTime;
                }
                else
                {
                    return _firstVisibleTime;
                }
            }
            set
            {
                if (this.InstantTimeScrolling)
                {
                    _timeScrollable.FirstVisibleTime = value;
                }
                else
                {
                    _firstVisibleTime = value;
                }
            }
        }
        [DefaultValue(true)]
		[Category("Behavior")]
		[Description("Indicates whether the scrolling occurs every time the user moves the thumb or only when the thumb is released.")]
		public bool InstantTimeScrolling {
			get { return _instantScrolling; }
			set { _instantScrolling = value; }
		}

	

		/// <summary>
		/// Gets or sets the value to be added or subtracted from the current scrollbar value when the large scrollbar arrows are clicked.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected int LargeChange {
			get { return base.LargeChange; }
			set { base.LargeChange = value; }
		}

		/// <summary>
		/// Gets the last visible time.
		/// </summary>
		private DateTime LastVisibleTime {
			// Time at the right edge of the view: the first visible time advanced by the visible
			// width in pixels.
			get { return _timeScrollable.GetTime(FirstVisibleTime, _timeScrollable.VisibleWidth); }
		}

		/// <summary>
		/// Gets or sets the upper limit for the thumb position.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected int Maximum {
			get { return base.Maximum; }
			set { base.Maximum = value; }
		}

		/// <summary>
		/// The maximum time for the thumb.
		/// </summary>
		[Description("The maximum time for the thumb.")]
		[Category("Behavior")]
		public DateTime MaximumTime {
			get { return _timeRange.EndTime; }
			set { _timeRange.EndTime = value; }
		}

		/// <summary>
		/// Gets the maximum time with the time margin.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal DateTime MaximumTimeWithMargin {
			get {
				// Returns the later of the widened end and the last visible time, so the span
				// always covers the current window. Example: the interval ends at 10:00 but the
				// view shows up to 11:00, so 11:00 is returned.
				if (_interval.End >= LastVisibleTime) {
					return _interval.End;
				} else {
					return LastVisibleTime;
				}
			}
		}

		/// <summary>
		/// Gets or sets the lower limit for the thumb position.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		protected int Minimum {
			get { return base.Minimum; }
			set { base.Minimum = value; }
		}

		/// <summary>
		/// The minimum time for the thumb.
		/// </summary>
		[Description("The minimum time for the thumb.")]
		[Category("Behavior")]
		public DateTime MinimumTime {
			get { return _timeRange.StartTime; }
			set { _timeRange.StartTime = value; }
		}

		/// <summary>
		/// Gets the minimum time with the time margin.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal DateTime MinimumTimeWithMargin {
			get {
				// Returns the earlier of the widened start and the first visible time, mirroring
				// MaximumTimeWithMargin.
				if (_interval.Start >= FirstVisibleTime) {
					return FirstVisibleTime;
				} else {
					return _interval.Start;
				}
			}
		}
	

		/// <summary>
		/// Gets or sets the value to be added or subtracted from the current scrollbar value when the small scrollbar arrows are clicked.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		protected int SmallChange {
			get { return base.SmallChange; }
			set { base.SmallChange = value; }
		}

		

		/// <summary>
		/// Indicates whether to show a tooltip when moving the thumb.
		/// </summary>		
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Indicates whether a tooltip will be displayed when moving the thumb.")]		
		public bool ShowToolTip {
			get { return _showTooltip; }
			set { _showTooltip = value; }
		}

		/// <summary>
		/// The number of pixels added or removed to the current scrollbar value when the arrows are pressed.
		/// </summary>
		[DefaultValue(DefaultSmallIncrement)]
		[Category("Behavior")]
		[Description("The number of pixels added or removed to the current scrollbar value when the arrows are pressed.")]
		[Localizable(true)]
		public int SmallIncrement {
			get {
				return _smallIncrement;
			}
			set {
				if (_smallIncrement < 0) {
					throw new ArgumentOutOfRangeException("value", "Cannot set a negative increment !");
				}
				// Zero, the default, makes GetSmallIncrement derive a step from the visible width.
				_smallIncrement = value;
			}
		}
		[Browsable(false)]
		public DateTimeInterval TimeBounds {
			get {
				// Forwards to the range; ShouldSerializeTimeBounds keeps it out of designer code.
				return _timeRange.TimeInterval;
			}
			set {
				_timeRange.TimeInterval = value;
			}
		}

		/// <summary>
		/// The time margin in pixels.
		/// </summary>	
		[DefaultValue(DefaultTimeMargin)]
		[Localizable(true)]
		[Category("Behavior")]
		[Description("The margin in pixels added to the interval of the time range.")]	
		[RefreshProperties(RefreshProperties.All)]
		public int TimeMargin {
			get {
				return _timeMargin;
			}
			set {
				if (_timeMargin < 0) {
					throw new ArgumentOutOfRangeException("value", "Cannot set a negative margin !");
				}
				// Only a real change recomputes the interval and the scrollbar values.
				if (_timeMargin != value) {
					_timeMargin = value;
					OnTimeMarginChanged();
				}
			}
		}

		/// <summary>
		/// The time range of this scrollbar. All the times returned or set by this scrollbar 
		/// are between this range. [MinimumTime, MaximumTime]
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public ITimeRange TimeRange {
			get { return _timeRange; }
			set {
				// A null field always passes this test, which is how the constructor installs the
				// first range; assigning null later replaces the current range with a new default
				// one.
				if ((_timeRange == null) || (_timeRange != value)) {
					if (_timeRange is IComponent) {
						((IComponent) _timeRange).Disposed -= new EventHandler(DetachTimeRange);
					}
					if (_timeRange != null) {
						_timeRange.TimeRangeChanged -= new TimeRangeChangeEventHandler(TimeRangeHasChanged);
					}
					// The flag is recorded before the replacement, so serialization knows whether
					// the range came from outside.
					_defaultTimeRange = value == null;
					_timeRange = (value == null) ? new TimeRange() : value;
					if (_timeRange is IComponent) {
						((IComponent) _timeRange).Disposed += new EventHandler(DetachTimeRange);
					}
					// Subscribes to the new range and then recomputes at once, so the scrollbar
					// reflects the new bounds without waiting for an event.
					_timeRange.TimeRangeChanged += new TimeRangeChangeEventHandler(TimeRangeHasChanged);
					OnTimeRangeChanged();
				}
			}
		}

		/// <summary>
		/// The object to scroll in time accordingly to the scrollbar.
		/// </summary>
		[Description("The object to scroll in time accordingly to the scrollbar.")]
		[Category("Data")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(null)]
		public ITimeScrollable TimeScrollable {
			get {
				return _timeScrollable;
			}
			set {
				// Moves the event subscriptions from the old view to the new one. Null is allowed;
				// DoScroll, GetTime, GetValue, OnScroll and UpdateValues check for it first.
				if (_timeScrollable != value) {
					if (_timeScrollable is IComponent) {
						((IComponent) _timeScrollable).Disposed -= new EventHandler(DetachTimeScrollable);
					}
					if (_timeScrollable != null) {
						_timeScrollable.TimeLineChanged -= new TimeLineChangeEventHandler(TimeLineHasChanged);
						_timeScrollable.VisibleWidthChanged -= new EventHandler(VisibleWidthChanged);
					}
					_timeScrollable = value;
					if (_timeScrollable is IComponent) {
						((IComponent) _timeScrollable).Disposed += new EventHandler(DetachTimeScrollable);
					}
					if (_timeScrollable != null) {
						_timeScrollable.TimeLineChanged += new TimeLineChangeEventHandler(TimeLineHasChanged);
						_timeScrollable.VisibleWidthChanged += new EventHandler(VisibleWidthChanged);
					}
					OnTimeScrollableChanged();
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected int Value {
			get { return base.Value; }
			set { base.Value = value; }
		}

		
		/// <summary>
		/// Moves the view by pixels rather than by scrollbar value: a page is the visible width and
		/// an arrow step is GetSmallIncrement, negated when decreasing. Page moves are clamped so
		/// the window stays within the widened span, while arrow steps are not. Example: with a
		/// width of 500, a page right from T targets GetTime(T, 500); if that target plus 500
		/// pixels passes MaximumTimeWithMargin, the start becomes the maximum minus 500 pixels.
		/// </summary>
		internal void DoScroll(ScrollEventType type) {
			if (_timeScrollable != null) {
				bool largeScrolling = (type == ScrollEventType.LargeIncrement) || (type == ScrollEventType.LargeDecrement);
				bool decreasing = (type == ScrollEventType.LargeDecrement) || (type == ScrollEventType.SmallDecrement);
				try {
					int scroll = (largeScrolling) ? _timeScrollable.VisibleWidth : GetSmallIncrement();
					if (decreasing) {
						scroll = -scroll;
					}
					DateTime endTime = _timeScrollable.GetTime(FirstVisibleTime, scroll);
					if (largeScrolling) {
						if (decreasing) {
							if (endTime < this.MinimumTimeWithMargin) {
								endTime = this.MinimumTimeWithMargin;
							}
						} else {
							if (_timeScrollable.GetTime(endTime, _timeScrollable.VisibleWidth) > this.MaximumTimeWithMargin) {
								endTime = _timeScrollable.GetTime(this.MaximumTimeWithMargin, -_timeScrollable.VisibleWidth);
							}
						}
					}
					DateTime begin = FirstVisibleTime;
					// The move is applied again as a whole number of units from the current start;
					// GetUnits is truncated to an int, so the new start lands on a unit step from
					// the old one.
					FirstVisibleTime = _timeScrollable.GetTime(begin, (int) _timeScrollable.GetUnits(begin, endTime));
				} catch (Exception) {
					if (decreasing) {
						FirstVisibleTime = DateTime.MinValue;
					} else {
						FirstVisibleTime = _timeScrollable.GetTime(DateTime.MaxValue, -_timeScrollable.VisibleWidth);
					}
				}
			}
		}

		/// <summary>
		/// Converts a pixel width into scrollbar units as its share of the widened span, scaled to
		/// Maximum - Minimum. Example: 500 of 5000 units over a range of 1000 gives 100.
		/// </summary>
		private int GetExtent(int width) {
			double units = _timeScrollable.GetUnits(MinimumTimeWithMargin, MaximumTimeWithMargin);
			return (int)Math.Floor(width / units * (Maximum - Minimum));
		}

		private int GetSmallIncrement() {
			// An explicit increment wins; otherwise the step is a tenth of the visible width and
			// at least 1. Example: a width of 25 gives 2 and a width of 5 gives 1.
			if (_smallIncrement != 0) {
				return _smallIncrement;
			} else if (_timeScrollable == null) {
				return 0;
			} else {
				return Math.Max(1, _timeScrollable.VisibleWidth / 10);
			}
		}


		/// <summary>
		/// Inverse of GetValue: value / (Maximum - Minimum) gives a fraction of the widened span,
		/// and that fraction of its units is added to MinimumTimeWithMargin. Example: a value
		/// halfway through the range maps to the span's midpoint.
		/// </summary>
		public DateTime GetTime(int value) {
			if (_timeScrollable == null) {
				return DateTime.MinValue;
			} else {
				double ratio = ((double) value) / (Maximum - Minimum);
				double units = _timeScrollable.GetUnits(MinimumTimeWithMargin, MaximumTimeWithMargin);
				return _timeScrollable.GetTime(MinimumTimeWithMargin, (units * ratio));
			}
		}

		/// <summary>
		/// Measures the text, adds 4 pixels of padding, centres the rectangle over the scrollbar 10
		/// pixels above its top, and returns it in screen coordinates.
		/// </summary>
		protected virtual Rectangle GetTooltipRectangle(string tooltipText, Font font, DateTime time) {
			using (Graphics g = this.CreateGraphics()) {
				SizeF size = g.MeasureString(tooltipText, font);
				Size textSize = new Size((int) (size.Width + 4), (int) (size.Height + 4));
				Rectangle r = ClientRectangle;
				Point point = new Point(r.X + r.Width / 2 - textSize.Width / 2, r.Top - 10 - textSize.Height);
				return RectangleToScreen(new Rectangle(point, textSize));
			}
		}

		/// <summary>
		/// Returns the tooltip text displayed the user is moving the thumb.
		/// </summary>
		/// <param name="time">The time of the current thumb (scrollbar value).</param>
		/// <returns></returns>
		protected virtual string GetTooltipText(DateTime time) {
			// Formats with DateFormat under the current culture; the default "D" is the long date
			// pattern.
			return time.ToString(DateFormat, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Gives the position of FirstVisibleTime as a fraction of the widened span, scaled to
		/// Maximum - Minimum and floored; without a view it returns Minimum.
		/// </summary>
		public int GetValue(DateTime time) {
			if (_timeScrollable == null) {
				return Minimum;
			} else {
				double units = _timeScrollable.GetUnits(MinimumTimeWithMargin, MaximumTimeWithMargin);
				return (int) Math.Floor(_timeScrollable.GetUnits(MinimumTimeWithMargin, FirstVisibleTime) / units * (Maximum - Minimum));
			}
		}



		/// <summary>
		/// Raises the Scroll event.
		/// </summary>
		protected override void OnScroll(ScrollEventArgs e) {
			// The base event is raised first, so handlers see the event before the view is moved.
			base.OnScroll(e);
			if (_timeScrollable != null) {
				switch (e.Type) {
					case ScrollEventType.LargeDecrement:
					case ScrollEventType.LargeIncrement :
					case ScrollEventType.SmallDecrement:
					case ScrollEventType.SmallIncrement :
						// DoScroll moves the view, and NewValue is then taken from the new start
						// so that the thumb follows the time and not the raw step.
						_arrowScrolling = true;
						DoScroll(e.Type);
						e.NewValue = GetValue(FirstVisibleTime);
						break;
					case ScrollEventType.EndScroll:
						// The drag is over: the earlier Adjusting state is restored, the buffered
						// time is committed in non-instant mode, and the tooltip is hidden.
						if (_timeScrollable.Adjusting) {
							_timeScrollable.Adjusting = _oldAdjusting;
						}
						_arrowScrolling = false;
						if (!this.InstantTimeScrolling) {
							_timeScrollable.FirstVisibleTime = _firstVisibleTime;
						}                        
                        if (this.ShowToolTip)
                        {
                            TimeScrollBar.ToolTipWindow.HideTooltip(this);
                        }
						break;
					default:
						// The flag is saved only when it is not already set, so the saved value is
						// the state from before the drag.
						if (!_timeScrollable.Adjusting) {
							_oldAdjusting = _timeScrollable.Adjusting;
							_timeScrollable.Adjusting = true;
						}
						if (this.ShowToolTip && !TimeScrollBar.ToolTipWindow.IsVisible(this)) {
							TimeScrollBar.ToolTipWindow.ShowTooltip(this);
						}
						// Off Windows (Mono) a thumb drag has already moved Value, without calling
						// OnValueChanged, when the event comes: the view follows it here.
						if (e.Type == ScrollEventType.ThumbTrack && e.NewValue == Value) {
							OnValueChanged(EventArgs.Empty);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Called when the time margin is changed and updates the scrollbar.
		/// </summary>
		protected virtual void OnTimeMarginChanged() {
			// Marshals itself to the UI thread when called from another thread, because it sets
			// control properties; the two handlers below do the same.
			if (this.InvokeRequired) {
				this.BeginInvoke(new Action(this.OnTimeMarginChanged));
				return;
			}

			UpdateIntervalWithMargin();
			UpdateValues();
		}

		/// <summary>
		/// Runs after the range's bounds change or a new range is assigned.
		/// </summary>
		protected virtual void OnTimeRangeChanged() {
			if (this.InvokeRequired) {
				this.BeginInvoke(new Action(this.OnTimeRangeChanged));
				return;
			}

			UpdateIntervalWithMargin();
			UpdateValues();
		}

		/// <summary>
		/// Called when the object to scroll is changed and updates the scrollbar.
		/// </summary>
		protected virtual void OnTimeScrollableChanged() {
			if (this.InvokeRequired) {
				this.BeginInvoke(new Action(this.OnTimeScrollableChanged));
				return;
			}

			UpdateIntervalWithMargin();
			UpdateValues();
		}

		/// <summary>
		/// Raises the ValueChanged event.
		/// </summary>
		protected override void OnValueChanged(EventArgs e) {
			// Maps a thumb-driven Value to a time, moving from the current start by a whole number
			// of units as DoScroll does. It is skipped during arrow scrolling and while _updating
			// is set. The flag is also raised around the write, so any Value change caused while
			// the view moves is not mapped back again.
			if ((_timeScrollable != null) && !(_arrowScrolling || _updating)) {
				DateTime oldFirst = FirstVisibleTime;
				_updating = true;
				DateTime to = GetTime(Value);
				FirstVisibleTime = _timeScrollable.GetTime(oldFirst, (int) _timeScrollable.GetUnits(oldFirst, to));
				// A visible tooltip owned by this scrollbar is refreshed with the new time.
				if (TimeScrollBar.ToolTipWindow.IsVisible(this)) {
					TimeScrollBar.ToolTipWindow.ShowTooltip(this);
				}
				_updating = false;
			}
			base.OnValueChanged(e);
		}

		/// <summary>
		/// Serialized only for the internal default range and only when it differs from the
		/// defaults; an external range is handled through TimeRange.
		/// </summary>
		private bool ShouldSerializeMaximumTime() {
			return _defaultTimeRange && (QUAVANIA.Views.Gantt.TimeRange.DefaultEndTime != this.MaximumTime);
		}

		private bool ShouldSerializeMinimumTime() {
			return _defaultTimeRange && (QUAVANIA.Views.Gantt.TimeRange.DefaultStartTime != this.MinimumTime);
		}

		private bool ShouldSerializeTimeBounds() {
			return false;
		}

		private bool ShouldSerializeTimeRange() {
			return !_defaultTimeRange;
		}

		/// <summary>
		/// A change of time line is treated like a change of the scrollable, so a full recompute
		/// follows.
		/// </summary>
		private void TimeLineHasChanged(object sender, TimeLineChangeEventArgs e) {
			OnTimeScrollableChanged();
		}

		private void TimeRangeHasChanged(object sender, TimeRangeChangeEventArgs e) {
			OnTimeRangeChanged();
		}
		/// <summary>
		/// Updates the time interval of the time range with the time margin.
		/// </summary>
		/// <returns>True if the interval with the margin had changed.</returns>
		private bool UpdateIntervalWithMargin() {
			// Without a view, pixels cannot be turned into time, so the raw bounds are used.
			// Otherwise each bound moves out by TimeMargin pixels; for example, a margin of 50
			// starts 50 pixels before MinimumTime and ends 50 pixels after MaximumTime. Returns
			// whether the interval changed.
			if (_timeScrollable == null) {
				_interval = this.TimeBounds;
				return true;
			} else {
				DateTime begin = _timeScrollable.GetTime(MinimumTime, -this.TimeMargin);
				DateTime end = _timeScrollable.GetTime(MaximumTime, _timeMargin);
				if ((_interval.Start != begin) || (_interval.End != end)) {
					_interval = new DateTimeInterval(begin, end);
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Reloads the buffered start from the view, resets the range, and then places and sizes
		/// the thumb. _updating keeps OnValueChanged from scrolling the view while Value is set.
		/// </summary>
		private void UpdateValues() {
			if (this._timeScrollable != null) {
				_updating = true;
				_firstVisibleTime = _timeScrollable.FirstVisibleTime;
				Minimum = 0;
				Maximum = MaxScrollBarValue;

				int currentValue = GetValue(FirstVisibleTime);
				// Clamped because the base Value setter throws for values outside Minimum through
				// Maximum.
				if (currentValue < this.Minimum) {
					currentValue = this.Minimum;
				} else if (currentValue > this.Maximum) {
					currentValue = this.Maximum;
				}

				// The thumb's size is the visible width's share of the span, at least 1, and
				// SmallChange is a tenth of it, also at least 1.
				LargeChange = Math.Max(1, GetExtent(_timeScrollable.VisibleWidth));
				SmallChange = Math.Max(1, LargeChange / 10);
				base.Value = currentValue;

				_updating = false;
			}
		}

		/// <summary>
		/// A new visible width changes the page size and LastVisibleTime, so everything is
		/// recomputed.
		/// </summary>
		private void VisibleWidthChanged(object sender, EventArgs e) {
			OnTimeScrollableChanged();
		}

		protected override void WndProc(ref Message m) {
			// Releases mouse capture and recreates the handle, which drops any drag in progress.
			if (m.Msg == 0x1F) { // WM_CANCELMODE
				Capture = false;
				RecreateHandle();
				return;
			}

			// Width of the track between the two arrow buttons.
			int workArea = Width - 2 * SystemInformation.HorizontalScrollBarArrowWidth;

            if (m.Msg == 0x201 || m.Msg == 0x203) // WM_LBUTTONDOWN || WM_LBUTTONDBLCLK
            {
                // x is the low word of lParam. A click in the track is swallowed when the range is
                // empty or the thumb would fill the track, because no paging is possible. The
                // thumb is LargeChange / (max - min) of the track plus 1 pixel; for example, on a
                // 200-pixel track a thumb of half the range gives 101, so the click goes through.
                int x = (int)m.LParam & 0xFFFF;
                if (x >= SystemInformation.HorizontalScrollBarArrowWidth && workArea > 0 && x < Width - SystemInformation.HorizontalScrollBarArrowWidth)
                {
                    int max = this.Maximum;
                    int min = this.Minimum;
                    int largeChange = this.LargeChange;

                    if (min == max || max - min == largeChange - 1)
                    {
                        return;
                    }
                    if ((int)((float)largeChange / (max - min) * workArea) + 1 >= workArea)
                    {
                        return;
                    }
                }
            }
            base.WndProc(ref m);
        }


        /// <summary>
        /// One borderless form shared by all scrollbars and created at the first ShowTooltip.
        /// _scrollbar records the owner, so IsVisible and HideTooltip act only for the scrollbar
        /// that last showed it.
        /// </summary>
        [UIPermission(SecurityAction.Assert, Unrestricted = true)]
        internal class ToolTipWindow : Form
        {
            private const int CS_DROPSHADOW = 0x20000;
            private const short SW_SHOWNA = 8;

            private static ToolTipWindow _Instance;

            private Label _label;
            /// <summary>
            /// Working area of the screen, boxed so that null means not yet captured; it is taken
            /// at the first show and reset on hide.
            /// </summary>
            private object _screen;
            private TimeScrollBar _scrollbar;

            private ToolTipWindow()
            {
                this.ShowInTaskbar = false;
                // Not selectable, so the tooltip does not take focus away from the scrollbar.
                this.SetStyle(ControlStyles.Selectable, false);

                this.FormBorderStyle = FormBorderStyle.None;
                this.BackColor = SystemColors.Info;
                this.ForeColor = SystemColors.InfoText;

                this.StartPosition = FormStartPosition.Manual;

                _label = new Label();
                _label.AutoSize = false;
                _label.Dock = DockStyle.Fill;
                _label.BorderStyle = BorderStyle.FixedSingle;
                _label.TextAlign = ContentAlignment.MiddleCenter;
                this.Controls.Add(_label);
            }

            protected override CreateParams CreateParams
            {
                get
                {
                    CreateParams cp = base.CreateParams;

                    // The class style applies when the handle is created, adding a drop shadow
                    // when DrawUtil.UseDropShadows allows it.
                    if (DrawUtil.UseDropShadows)
                    {
                        cp.ClassStyle |= CS_DROPSHADOW;
                    }
                    return cp;
                }
            }

            internal static void HideTooltip(TimeScrollBar scrollbar)
            {
                if (_Instance != null)
                {
                    _Instance.HideTooltipInternal(scrollbar);
                }
            }

            private void HideTooltipInternal(TimeScrollBar scrollbar)
            {
                // The cached screen is cleared for any caller, but the window is hidden only for
                // its current owner.
                _screen = null;
                if (IsVisible(scrollbar))
                {
                    _scrollbar = null;
                    this.Hide();
                }
            }

            internal static bool IsVisible(TimeScrollBar scrollbar)
            {
                return (_Instance != null && _Instance._scrollbar == scrollbar && _Instance.Visible);
            }

            internal static void ShowTooltip(TimeScrollBar scrollbar)
            {
                if (_Instance == null)
                {
                    _Instance = new ToolTipWindow();
                }
                _Instance.ShowTooltipInternal(scrollbar);
            }

            private void ShowTooltipInternal(TimeScrollBar scrollbar)
            {
                // Any scrollbar that shows the tooltip takes ownership of it.
                this._scrollbar = scrollbar;
                if (this._scrollbar.TimeScrollable != null)
                {
                    this.UpdateLabel();
                    this.UpdateTooltipBounds();
                    if (!this.Visible)
                    {
                        // SW_SHOWNA shows the window without activating it, so the scrollbar keeps
                        // focus and the drag continues.
                        UnsafeNativeMethods.ShowWindow(this.Handle, SW_SHOWNA);
                    }
                    else
                    {
                        this.Update();
                    }
                }
            }

            private void UpdateLabel()
            {
                // Uses the scrollbar's first visible time, which is the buffered value when
                // scrolling is not instant.
                _label.Text = _scrollbar.GetTooltipText(_scrollbar.FirstVisibleTime);
            }

            private void UpdateTooltipBounds()
            {
                // Reading Handle creates the window, if needed, before its bounds are set.
                IntPtr handle1 = this.Handle;
                Rectangle tooltipRectangle = _scrollbar.GetTooltipRectangle(_label.Text, _label.Font, _scrollbar.FirstVisibleTime);
                if (_screen == null)
                {
                    // Working area of the screen under the mouse, fetched once until the tooltip
                    // is hidden.
                    _screen = UnsafeNativeMethods.GetWorkingArea(MousePosition);
                }
                Rectangle screen = (Rectangle)_screen;
                if (tooltipRectangle.Top < screen.Top)
                {
                    tooltipRectangle.Y = screen.Top;
                }
                if (tooltipRectangle.X < screen.X)
                {
                    tooltipRectangle.X = screen.X;
                }
                if (tooltipRectangle.Right > screen.Right)
                {
                    tooltipRectangle.X = screen.Right - tooltipRectangle.Width;
                }

                if (this.Visible)
                {
                    // While shown, the tooltip never shrinks and keeps its X. Example: text
                    // narrowing from 120 to 100 pixels leaves the window at 120, so it does not
                    // jitter.
                    Rectangle tooltipBounds = this.Bounds;
                    if (tooltipRectangle.Width < tooltipBounds.Width)
                    {
                        tooltipRectangle.Width = tooltipBounds.Width;
                        tooltipRectangle.X = tooltipBounds.X;
                    }
                }

                this.Location = new Point(tooltipRectangle.X, tooltipRectangle.Y);
                this.Size = new Size(tooltipRectangle.Width, tooltipRectangle.Height);

                if (this.Visible)
                {
                    this.UpdateBounds();
                }
            }
        }
	}
}
