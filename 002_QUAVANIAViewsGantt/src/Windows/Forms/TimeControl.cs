/*
 * Maps DateTime values to horizontal pixel positions inside a "time rectangle", which is the
 * client area minus the margins, and back again, by handing the unit arithmetic to a replaceable
 * ITimeLine. The control subscribes to the time line's changing and changed events. Before a
 * change is applied, it clamps a proposed first visible time so the visible range cannot run past
 * DateTime.MaxValue; after a change, it clears its location cache, repaints and re-raises the
 * events. Setting a print context switches every conversion to that context's time line, start
 * time and page rectangle. BeginUpdate/EndUpdate suppress invalidation, while BeginInit/EndInit
 * hold back a visible duration until a window handle exists; the nested Margins class reports each
 * inset change back to its owner.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using System.Collections;
    using System.Security.Permissions;
    using QUAVANIA.Views.Gantt.Windows.Forms.Printing;


    [DefaultProperty("TimeLine")]
    [DefaultEvent("TimeLineChanged")]
    public abstract class TimeControl : Control, ISupportInitialize, ITimeScrollable, ITimeLine
    {
        /// <summary>
        /// Occurs when the BackgroundColor property is changed on the control.
        /// </summary>
        [Category("Property Changed"), Description("Occurs when the BackgroundColor property is changed on the control.")]
        public event EventHandler BackgroundColorChanged;

        /// <summary>
        /// Occurs when the BorderStyle property is changed on the control.
        /// </summary>
        [Category("Property Changed"), Description("Occurs when the BorderStyle property is changed on the control.")]
        public event EventHandler BorderStyleChanged;

        /// <summary>
        /// Raised by TimeGridChanged after the control has been invalidated, so listeners can react
        /// to changes in grids owned by this control.
        /// </summary>
        internal event EventHandler GridsChanged;
        /// <summary>
        /// Occurs when the ReferenceDate property is changed on the control.
        /// </summary>
        [Category("Property Changed"), Description("Occurs when the ReferenceDate property is changed on the control.")]
        public event EventHandler ReferenceDateChanged;

        /// <summary>
        /// Occurs when the time line has changed.
        /// </summary>
        [Description("Occurs when the time line has changed."), Category("Time")]
        public event TimeLineChangeEventHandler TimeLineChanged;

        /// <summary>
        /// Occurs when the time line is changing.
        /// </summary>
        [Category("Time"), Description("Occurs when the time line is changing.")]
        public event TimeLineChangeEventHandler TimeLineChanging;

        /// <summary>
        /// Occurs when the rectangle displaying time related information has changed.
        /// </summary>
        [Category("Time"), Description("Occurs when the rectangle displaying time related information has changed.")]
        public event EventHandler TimeRectangleChanged;

        /// <summary>
        /// Occurs when the visible time duration has changed.
        /// </summary>
        [Category("Time"), Description("Occurs when the visible time duration has changed.")]
        public event EventHandler VisibleDurationChanged;

        /// <summary>
        /// Occurs when the visible width has changed.
        /// </summary>
        [Category("Time"), Description("Occurs when the visible width has changed.")]
        public event EventHandler VisibleWidthChanged;


        /// <summary>
        /// Initial value of ReferenceDate, the target of ResetReferenceDate, and the comparison
        /// value that decides whether ReferenceDate is serialized.
        /// </summary>
        private static DateTime DefaultReferenceDate = new DateTime(2000, 1, 1);

        /// <summary>
        /// Validated to be zero or more by ZoomAnimationSteps; this class only stores it.
        /// </summary>
        private int _animationSteps;
        /// <summary>
        /// Color.Empty means "not set"; BackgroundColor then returns BackColor instead.
        /// </summary>
        private Color _backgroundColor;
        private BorderStyle _borderStyle;
        /// <summary>
        /// True when TimeLine was assigned null and the control created its own LinearTimeLine. It
        /// decides whether the designer persists FirstVisibleTime/VisibleDuration (own time line)
        /// or the TimeLine reference (external one).
        /// </summary>
        private bool _defaultTimeLine;
        /// <summary>
        /// Pending visible duration requested before a handle exists or during initialization.
        /// EndInit or OnCreateControl applies it through VisibleDuration and then resets it to
        /// zero.
        /// </summary>
        private TimeSpan _duration;
        private DateTime _firstVisibleTime;
        /// <summary>
        /// First visible time that the cached locations were computed against. GetLocation only
        /// trusts _timeLocationCache while the time line's FirstVisibleTime has the same ticks.
        /// </summary>
        private DateTime _firstVisibleTimeCache;
        private bool _initializing;
        private Margins _margins;
        private PrintContext _printContext;
        /// <summary>
        /// Kept equal to (_printContext != null) by the PrintingContext setter; it selects
        /// print-mode behaviour throughout the class.
        /// </summary>
        internal bool _printing;
        private DateTime _referenceDate;
        private bool _rightToLeft;
        private ITimeLine _timeLine;
        /// <summary>
        /// Maps a DateTime to its floored pixel location (boxed double). It is cleared by
        /// ClearLocationCache whenever the time rectangle or the time line changes.
        /// </summary>
        private Hashtable _timeLocationCache;
        private Rectangle _timeRectangle;
        /// <summary>
        /// When false, the next TimeRectangle read recomputes the rectangle from ClientRectangle
        /// and the margins.
        /// </summary>
        private bool _timeRectangleValid;
        /// <summary>
        /// Nesting depth of BeginUpdate calls; InternalInvalidate does nothing while it is above
        /// zero.
        /// </summary>
        private int _updating;


        /// <summary>
        /// Passing null makes the TimeLine setter create a private LinearTimeLine and mark it as
        /// the default time line.
        /// </summary>
        protected TimeControl() : this(null)
        {
        }

        /// <summary>
        /// Every field, including the margins and the location cache, is initialised before the
        /// final TimeLine assignment. That setter hooks events and runs OnTimeLineChanged, which
        /// reads this state.
        /// </summary>
        protected TimeControl(ITimeLine timeLine)
        {
            _referenceDate = DefaultReferenceDate;
            _firstVisibleTime = DateTime.Now;
            _backgroundColor = Color.Empty;
            _borderStyle = BorderStyle.Fixed3D;
            _duration = TimeSpan.Zero;
            _timeLocationCache = new Hashtable();
            _firstVisibleTimeCache = DateTime.Now;
            _margins = new Margins(this);
            // Double-buffered user painting with no separate erase message. The control is not
            // selectable, so it does not take focus by selection.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.Selectable, false);
            // Cached orientation flag read by every location conversion; OnRightToLeftChanged
            // keeps it current.
            _rightToLeft = this.RightToLeft == RightToLeft.Yes;
            this.TimeLine = timeLine;
        }

        /// <summary>
        /// While initializing, the VisibleDuration setter only records the value (even a zero or
        /// negative one), and the Margins setters skip values equal to their defaults.
        /// </summary>
        public virtual void BeginInit()
        {
            _initializing = true;
        }

        /// <summary>
        /// Calls nest; invalidation resumes only after the matching number of EndUpdate calls.
        /// </summary>
        public void BeginUpdate()
        {
            _updating++;
        }



        /// <summary>
        /// Walks the chain formed by each object's "TimeLine" property, read through
        /// TypeDescriptor, starting at the proposed time line. Example: A.TimeLine = B and
        /// B.TimeLine = C; assigning A to C.TimeLine visits A, then B, then reaches C itself and
        /// throws. The walk ends without error at null or at an object that has no TimeLine
        /// property.
        /// </summary>
        internal static void CheckForTimeLineCycles(IComponent component, ITimeLine timeLine)
        {
            ITimeLine tl;

            // Start with timeLine and iterate over all its parents.
            // If any of them is the component itself, this means they form a cycle.
            while (timeLine != null && timeLine != component)
            {
                PropertyDescriptor descriptor = TypeDescriptor.GetProperties(timeLine.GetType())["TimeLine"];
                tl = descriptor != null ? descriptor.GetValue(timeLine) as ITimeLine : null;
                timeLine = tl;
            }
            if (timeLine != null)
            {
                // component must be in the chain already
                throw new ArgumentException("Cycle detected in the time line chain !");
            }
        }

        /// <summary>
        /// Also records the current first visible time as the new base for later cache hits in
        /// GetLocation.
        /// </summary>
        private void ClearLocationCache()
        {
            _timeLocationCache.Clear();
            _firstVisibleTimeCache = this.FirstVisibleTime;
        }

        /// <summary>
        /// Handler for the Disposed event of an external component time line; assigning null falls
        /// back to a fresh LinearTimeLine.
        /// </summary>
        private void DetachTimeLine(object sender, EventArgs e)
        {
            this.TimeLine = null;
        }

        /// <summary>
        /// Unhooks all three handlers from the current time line, then swaps in a new
        /// LinearTimeLine, so the released time line no longer holds delegates to this control and
        /// later calls still find a time line.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_timeLine is IComponent)
                {
                    ((IComponent)_timeLine).Disposed -= new EventHandler(this.DetachTimeLine);
                }
                _timeLine.TimeLineChanging -= new TimeLineChangeEventHandler(TimeLineIsChanging);
                _timeLine.TimeLineChanged -= new TimeLineChangeEventHandler(TimeLineHasChanged);
                _timeLine = new LinearTimeLine();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Clears the flag first so that the notifications below, and VisibleDuration, see the
        /// control as initialized. A pending duration is applied here only if the handle already
        /// exists; otherwise OnCreateControl applies it.
        /// </summary>
        public virtual void EndInit()
        {
            _initializing = false;
            this.OnTimeRectangleChanged(EventArgs.Empty);
            this.OnTimeLineChanged();
            if (this.IsHandleCreated && _duration > TimeSpan.Zero)
            {
                this.VisibleDuration = _duration;
                _duration = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Extra calls made while the count is already zero are ignored. Reaching zero repaints the
        /// control and its children.
        /// </summary>
        public void EndUpdate()
        {
            if (_updating > 0)
            {
                if (--_updating == 0)
                {
                    this.Invalidate(true);
                }
            }
        }

        /// <summary>
        /// Scrolls only when the time falls outside the time rectangle. A time before the range
        /// becomes the first visible time; a time after it becomes the last, through
        /// FirstVisibleTime = time - VisibleDuration. Times already inside cause no change.
        /// </summary>
        public void EnsureVisible(DateTime time)
        {
            double location = this.GetLocation(time);
            if (!_rightToLeft)
            {
                if (location < this.TimeRectangle.X)
                {
                    this.FirstVisibleTime = time;
                }
                else if (location > this.TimeRectangle.Right)
                {
                    this.FirstVisibleTime = time.Subtract(this.VisibleDuration);
                }
            }
            else if (location < this.TimeRectangle.X)
            {
                this.FirstVisibleTime = time.Subtract(this.VisibleDuration);
            }
            else if (location > this.TimeRectangle.Right)
            {
                this.FirstVisibleTime = time;
            }
        }

        /// <summary>
        /// Converts both ends through GetLocation and takes the left edge from the end time in
        /// right-to-left. Example: start at x 120 and end at x 180 gives X=120, Width=60; mirrored,
        /// the start maps to 180 and the end to 120, which again gives X=120, Width=60. The height
        /// always spans the time rectangle.
        /// </summary>
        public RectangleF GetIntervalBounds(DateTimeInterval interval)
        {
            float sx = (float)this.GetLocation(interval.Start);
            float ex = (float)this.GetLocation(interval.End);
            return new RectangleF(_rightToLeft ? ex : sx, this.TimeRectangle.Y, Math.Abs((float)(ex - sx)), (float)this.TimeRectangle.Height);
        }

        public RectangleF GetIntervalBounds(DateTime startTime, DateTime endTime)
        {
            return this.GetIntervalBounds(new DateTimeInterval(startTime, endTime));
        }

        /// <summary>
        /// Counts time-line units from the first visible time (the print start while printing),
        /// then offsets them from the rectangle's left edge, or subtracts them from its right edge
        /// in right-to-left, and floors the result. Example: X=10 and 42.7 units gives 52; with
        /// Right=500 in right-to-left it gives 457.
        /// </summary>
        public double GetLocation(DateTime time)
        {
            double num, location;
            if (_printing)
            {
                num = _printContext.GetUnits(_printContext.StartTime, time);
            }
            else
            {
                DateTime firstVisibleTime = _timeLine.FirstVisibleTime;
                // A cache hit is accepted only while the first visible time still matches the one
                // recorded by ClearLocationCache.
                if (_firstVisibleTimeCache.Ticks == firstVisibleTime.Ticks)
                {
                    object actual = _timeLocationCache[time];
                    if (actual != null)
                    {
                        return (double)actual;
                    }
                }
                num = _timeLine.GetUnits(firstVisibleTime, time);
            }
            num = _rightToLeft ? (this.TimeRectangle.Right - num) : (num + this.TimeRectangle.X);
            // Flooring snaps locations to whole pixels, so adjacent intervals share edges.
            location = Math.Floor(num);
            // Print results depend on the print context's start and rectangle, so they are kept
            // out of the screen cache.
            if (!_printing)
            {
                _timeLocationCache[time] = location;
            }
            return location;
        }

        public float GetSizeOf(DateTimeInterval interval)
        {
            return this.GetIntervalBounds(interval).Width;
        }

        public float GetSizeOf(DateTime startTime, DateTime endTime)
        {
            return this.GetIntervalBounds(startTime, endTime).Width;
        }

        /// <summary>
        /// Inverse of GetLocation without flooring: the pixel is turned into a unit distance from
        /// the leading edge. Example: X=10 and x=60 gives 50 units after FirstVisibleTime; in
        /// right-to-left the distance is measured leftward from Right.
        /// </summary>
        public DateTime GetTime(int x)
        {
            if (_rightToLeft)
            {
                x = this.TimeRectangle.Right - x;
            }
            else
            {
                x -= this.TimeRectangle.X;
            }
            return this.GetTime(this.FirstVisibleTime, (double)x);
        }

        /// <summary>
        /// Routes through the print context's time line while printing, and through the control's
        /// own time line otherwise.
        /// </summary>
        public DateTime GetTime(DateTime reference, double units)
        {
            if (!_printing)
            {
                return _timeLine.GetTime(reference, units);
            }
            return _printContext.GetTime(reference, units);
        }

        public double GetUnits(DateTime startTime, DateTime endTime)
        {
            if (!_printing)
            {
                return _timeLine.GetUnits(startTime, endTime);
            }
            return _printContext.GetUnits(startTime, endTime);
        }

        /// <summary>
        /// These explicit ITimeLine members always forward to the control's own time line, even
        /// while printing.
        /// </summary>
        DateTime ITimeLine.GetNextTime(DateTime time)
        {
            return _timeLine.GetNextTime(time);
        }

        DateTime ITimeLine.GetPreviousTime(DateTime time)
        {
            return _timeLine.GetPreviousTime(time);
        }

        double ITimeLine.GetSizeOf(TimeSpan duration)
        {
            return _timeLine.GetSizeOf(duration);
        }

        /// <summary>
        /// Every repaint request in this class goes through here so BeginUpdate can suppress it.
        /// </summary>
        internal void InternalInvalidate()
        {
            if (this.CanInvalidate)
            {
                this.Invalidate();
            }
        }

        internal void InternalInvalidate(Rectangle rect)
        {
            if (this.CanInvalidate)
            {
                this.Invalidate(rect);
            }
        }

        internal bool IsPrinting()
        {
            return _printing;
        }

        /// <summary>
        /// While BackgroundColor is unset it follows BackColor, so a BackColor change is also
        /// reported as a BackgroundColor change.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            if (_backgroundColor == Color.Empty)
            {
                this.InternalInvalidate();
                this.OnBackgroundColorChanged(EventArgs.Empty);
            }
        }

        protected virtual void OnBackgroundColorChanged(EventArgs e)
        {
            if (this.BackgroundColorChanged != null)
            {
                this.BackgroundColorChanged(this, e);
            }
        }

        /// <summary>
        /// A border changes the client area, so the time rectangle is invalidated before
        /// BorderStyleChanged is raised.
        /// </summary>
        protected virtual void OnBorderStyleChanged(EventArgs e)
        {
            this.OnTimeRectangleChanged(e);
            if (this.BorderStyleChanged != null)
            {
                this.BorderStyleChanged(this, e);
            }
        }

        /// <summary>
        /// Once the handle exists, a duration recorded earlier can be converted to a time interval;
        /// it is then reset so it is applied only once.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            if (!this.IsInitializing && _duration > TimeSpan.Zero)
            {
                this.VisibleDuration = _duration;
                _duration = TimeSpan.Zero;
            }
            this.OnTimeRectangleChanged(EventArgs.Empty);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        /// <summary>
        /// With margins, the whole client area is first filled with BackgroundColor. The time
        /// rectangle then gets the tiled background image (skipped in high-contrast mode) or
        /// BackColor. That second fill is left out only when margins exist and both colors are
        /// equal, since the first fill already covers it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pe)
        {
            Rectangle timeRectangle = this.TimeRectangle;
            Rectangle clientRectangle = this.ClientRectangle;
            bool hasMargins = timeRectangle != clientRectangle;
            bool colorDiffers = this.BackColor != this.BackgroundColor;
            Image backgroundImage = this.BackgroundImage;
            bool showImage = backgroundImage != null && !SystemInformation.HighContrast;

            if (hasMargins)
            {
                this.PaintBackground(pe.Graphics, clientRectangle, this.BackgroundColor);
            }
            if (showImage)
            {
                this.PaintBackgroundImage(pe.Graphics, timeRectangle, backgroundImage);
            }
            else if (!hasMargins || colorDiffers)
            {
                this.PaintBackground(pe.Graphics, timeRectangle, this.BackColor);
            }
        }

        protected virtual void OnReferenceDateChanged(EventArgs e)
        {
            if (this.ReferenceDateChanged != null)
            {
                this.ReferenceDateChanged(this, e);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.InternalInvalidate();
            this.OnTimeRectangleChanged(EventArgs.Empty);
        }

        /// <summary>
        /// The cached flag is refreshed before the base raises RightToLeftChanged, so handlers
        /// already convert with the new orientation. The margins swap sides, so the rectangle is
        /// invalidated.
        /// </summary>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            _rightToLeft = this.RightToLeft == RightToLeft.Yes;
            base.OnRightToLeftChanged(e);
            this.OnTimeRectangleChanged(EventArgs.Empty);
        }

        protected virtual void OnTimeLineChanged()
        {
            TimeLineChangeEventArgs e = new TimeLineChangeEventArgs();
            this.OnTimeLineChanged(e);
        }

        /// <summary>
        /// Calls from another thread are re-posted to the UI thread with BeginInvoke. While the
        /// time line is adjusting, Update paints immediately instead of waiting for a later paint
        /// message. VisibleDurationChanged fires only for conversion changes or any change on a
        /// non-linear time line.
        /// </summary>
        protected virtual void OnTimeLineChanged(TimeLineChangeEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<TimeLineChangeEventArgs>(this.OnTimeLineChanged), e);
                return;
            }
            this.InternalInvalidate();
            if (this.TimeLine.Adjusting)
            {
                this.Update();
            }
            if ((e.EventType == TimeLineEventType.ConversionChanged) ||
                (!this.TimeLine.IsLinear))
            {
                this.OnVisibleDurationChanged(EventArgs.Empty);
            }
            this.RaiseTimeLineChanged(e);
        }

        protected virtual void OnTimeLineChanging(TimeLineChangeEventArgs e)
        {
            if (this.TimeLineChanging != null)
            {
                this.TimeLineChanging(this, e);
            }
        }

        /// <summary>
        /// Marks the rectangle for recomputation and empties the location cache before any listener
        /// can ask for locations. It then chains into the width and duration notifications.
        /// </summary>
        protected virtual void OnTimeRectangleChanged(EventArgs e)
        {
            _timeRectangleValid = false;
            this.ClearLocationCache();
            this.OnVisibleWidthChanged(e);
            if (this.TimeRectangleChanged != null)
            {
                this.TimeRectangleChanged(this, e);
            }
        }

        /// <summary>
        /// Listeners are notified first, then the range is clamped. The tick sum cannot overflow a
        /// long, since both values are at most DateTime.MaxValue.Ticks. Example: a 10-day span
        /// starting 3 days before MaxValue moves back to start 10 days before it. If the duration
        /// is too long for any start to fit, LastVisibleTime is set to MaxValue instead.
        /// </summary>
        protected virtual void OnVisibleDurationChanged(EventArgs e)
        {
            if (this.VisibleDurationChanged != null)
            {
                this.VisibleDurationChanged(this, e);
            }
            if (this.FirstVisibleTime.Ticks + this.VisibleDuration.Ticks > DateTime.MaxValue.Ticks)
            {
                long num = DateTime.MaxValue.Ticks - this.VisibleDuration.Ticks;
                DateTime date2 = (num < DateTime.MinValue.Ticks) ? DateTime.MinValue : (DateTime.MaxValue - this.VisibleDuration);
                if (date2 > DateTime.MinValue)
                {
                    this.FirstVisibleTime = date2;
                    return;
                }
                this.LastVisibleTime = DateTime.MaxValue;
            }
        }

        /// <summary>
        /// A width change always raises the duration notification first, since the same span of
        /// pixels can cover a different amount of time.
        /// </summary>
        protected virtual void OnVisibleWidthChanged(EventArgs e)
        {
            this.OnVisibleDurationChanged(e);
            if (this.VisibleWidthChanged != null)
            {
                this.VisibleWidthChanged(this, e);
            }
        }

        /// <summary>
        /// Brushes for system colors come from SystemBrushes and are not disposed here; only a
        /// brush created in this method is disposed in the finally block.
        /// </summary>
        internal void PaintBackground(System.Drawing.Graphics g, Rectangle rect, Color color)
        {
            Brush brush;

            brush = (color.IsSystemColor ?
                     SystemBrushes.FromSystemColor(color) :
                     new SolidBrush(color));
            try
            {
                g.FillRectangle(brush, rect);
            }
            finally
            {
                if (!color.IsSystemColor)
                {
                    brush.Dispose();
                }
            }
        }

        /// <summary>
        /// The tile grid is anchored at the rectangle origin, shifted horizontally by the
        /// ReferenceDate location modulo the image width, and shifted vertically against
        /// VerticalOffset. Example: the reference date at x 250 with a 100-pixel image shifts the
        /// tiles by 50, so they scroll with the time axis. The modified matrix is assigned back to
        /// the brush before filling.
        /// </summary>
        internal void PaintBackgroundImage(Graphics g, Rectangle rect, Image img)
        {
            using (TextureBrush brush = new TextureBrush(img, WrapMode.Tile))
            {
                Matrix matrix = brush.Transform;
                matrix.Translate(rect.X, rect.Y);
                float x = (float)(GetLocation(ReferenceDate) % img.Width);
                float y = -VerticalOffset % img.Height;
                matrix.Translate(x, y);
                brush.Transform = matrix;
                g.FillRectangle(brush, rect);
            }
        }

        /// <summary>
        /// Raises TimeLineChanged without the repaint and duration logic of OnTimeLineChanged.
        /// </summary>
        internal void RaiseTimeLineChanged(TimeLineChangeEventArgs e)
        {
            if (this.TimeLineChanged != null)
            {
                this.TimeLineChanged(this, e);
            }
        }

        /// <summary>
        /// Reset/ShouldSerialize methods follow the designer naming pattern for properties; this
        /// one restores DefaultReferenceDate.
        /// </summary>
        private void ResetReferenceDate()
        {
            this.ReferenceDate = DefaultReferenceDate;
        }

        private void ResetTimeLine()
        {
            this.TimeLine = null;
        }

        /// <summary>
        /// Steps back one tenth of the visible duration; for example, a 10-day view moves by 1 day.
        /// If the result would fall before DateTime.MinValue, the arithmetic throws and the view is
        /// pinned at MinValue instead.
        /// </summary>
        public void ScrollLeft()
        {
            try
            {
                this.FirstVisibleTime = this.FirstVisibleTime - new TimeSpan(this.VisibleDuration.Ticks / 10);
            }
            catch (Exception)
            {
                this.FirstVisibleTime = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Steps forward one tenth of the visible duration. On overflow it pins the view so that it
        /// ends at DateTime.MaxValue.
        /// </summary>
        public void ScrollRight()
        {
            try
            {
                this.FirstVisibleTime = this.FirstVisibleTime + new TimeSpan(this.VisibleDuration.Ticks / 10);
            }
            catch (Exception)
            {
                this.FirstVisibleTime = DateTime.MaxValue - this.VisibleDuration;
            }
        }

        public void SetTimeInterval(DateTime startTime, DateTime endTime)
        {
            this.SetTimeInterval(startTime, endTime, false);
        }

        /// <summary>
        /// Without animation, the interval is fitted to the current time-rectangle width; with
        /// animation, a ZoomAnimator receives the target interval.
        /// </summary>
        public void SetTimeInterval(DateTime startTime, DateTime endTime, bool animate)
        {
            if(!animate)
                this.SetTimeInterval(startTime, endTime, (float)this.TimeRectangle.Width);
            else {
                ZoomAnimator animator = new ZoomAnimator(this);
                animator.SetTimeInterval(startTime, endTime);
            }
        }

        /// <summary>
        /// Always acts on the control's own time line, even while printing; the width is the pixel
        /// span the interval should fill.
        /// </summary>
        public void SetTimeInterval(DateTime startTime, DateTime endTime, float width)
        {
            _timeLine.SetTimeInterval(startTime, endTime, width);
        }

        /// <summary>
        /// BackgroundColor is persisted only when it has been set explicitly.
        /// </summary>
        internal bool ShouldSerializeBackgroundColor()
        {
            return _backgroundColor != Color.Empty;
        }

        /// <summary>
        /// With the default time line, the control persists its own FirstVisibleTime and
        /// VisibleDuration; with an external time line, only the TimeLine reference is persisted.
        /// </summary>
        private bool ShouldSerializeFirstVisibleTime()
        {
            return _defaultTimeLine;
        }

        private bool ShouldSerializeReferenceDate()
        {
            return _referenceDate != DefaultReferenceDate;
        }

        private bool ShouldSerializeTimeLine()
        {
            return !_defaultTimeLine;
        }

        private bool ShouldSerializeVisibleDuration()
        {
            return _defaultTimeLine;
        }

        /// <summary>
        /// Repaints the control, then tells GridsChanged listeners that one of the grids changed.
        /// </summary>
        internal virtual void TimeGridChanged(TimeGrid grid)
        {
            this.InternalInvalidate();
            if (this.GridsChanged != null)
            {
                this.GridsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The cache is emptied before forwarding, so the repaint and the handlers work with fresh
        /// locations.
        /// </summary>
        private void TimeLineHasChanged(object sender, TimeLineChangeEventArgs e)
        {
            this.ClearLocationCache();
            this.OnTimeLineChanged(e);
        }

        /// <summary>
        /// Adjusts the proposed first visible time inside the event args before the control's own
        /// TimeLineChanging listeners see it. The limit is computed from the current
        /// VisibleDuration, using the same clamp as OnVisibleDurationChanged.
        /// </summary>
        private void TimeLineIsChanging(object sender, TimeLineChangeEventArgs e)
        {
            if (e.EventType == TimeLineEventType.FirstVisibleTimeChanged)
            {
                long num = e.FirstVisibleTime.Ticks + this.VisibleDuration.Ticks;
                if (num > DateTime.MaxValue.Ticks)
                {
                    e.FirstVisibleTime = ((DateTime.MaxValue.Ticks - this.VisibleDuration.Ticks) < DateTime.MinValue.Ticks) ? DateTime.MinValue : (DateTime.MaxValue - this.VisibleDuration);
                }
            }
            this.OnTimeLineChanging(e);
        }

        public Image ToImage()
        {
            return ToImage(PixelFormat.Format32bppArgb);
        }

        /// <summary>
        /// Creates the control if needed so sizes and the time rectangle are meaningful, and
        /// returns null for a zero-sized client area. It then renders background and content into a
        /// new bitmap through the normal paint methods; the caller owns the returned image.
        /// </summary>
        public virtual Image ToImage(PixelFormat format)
        {
            if (!this.IsHandleCreated)
            {
                this.CreateControl();
            }
            if (this.ClientSize.Width == 0 || this.ClientSize.Height == 0)
            {
                return null;
            }
            Bitmap img = new Bitmap(this.ClientSize.Width, this.ClientSize.Height, format);
            Graphics g = Graphics.FromImage(img);
            using (PaintEventArgs pevent = new PaintEventArgs(g, this.ClientRectangle))
            {
                g.Clip = new Region(pevent.ClipRectangle);
                this.OnPaintBackground(pevent);
                this.OnPaint(pevent);
            }
            return img;
        }

        /// <summary>
        /// Zooms to the middle third of the visible width, in units counted from FirstVisibleTime.
        /// Example: width 600 gives units 200 to 400, using integer division. The change is
        /// animated.
        /// </summary>
        public void ZoomIn()
        {
            DateTime startTime = GetTime(FirstVisibleTime, TimeRectangle.Width / 3);
            DateTime endTime = GetTime(FirstVisibleTime, 2 * TimeRectangle.Width / 3);
            ZoomAnimator animator = new ZoomAnimator(this);
            animator.SetTimeInterval(startTime, endTime);
        }

        /// <summary>
        /// Zooms out to three times the current span, with the current view in the middle. Example:
        /// width 600 gives units -600 to 1200 from FirstVisibleTime.
        /// </summary>
        public void ZoomOut()
        {
            DateTime startTime = GetTime(FirstVisibleTime, -TimeRectangle.Width);
            DateTime endTime = GetTime(FirstVisibleTime, 2 * TimeRectangle.Width);
            ZoomAnimator animator = new ZoomAnimator(this);
            animator.SetTimeInterval(startTime, endTime);
        }

        /// <summary>
        /// The background color.
        /// </summary>
        [RefreshProperties(RefreshProperties.All), Description("The background color."), Localizable(true), Category("Colors")]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        /// <summary>
        /// Fills the margin area outside the time rectangle. Assigning Color.Empty makes it follow
        /// BackColor again.
        /// </summary>
        [Category("Colors"), Description("The color of the non-time rectangle area of the control."), AmbientValue(typeof(Color), ""), Localizable(true)]
        public Color BackgroundColor
        {
            get
            {
                if (_backgroundColor == Color.Empty)
                {
                    return this.BackColor;
                }
                return _backgroundColor;
            }
            set
            {
                if (_backgroundColor != value)
                {
                    _backgroundColor = value;
                    this.InternalInvalidate();
                    this.OnBackgroundColorChanged(EventArgs.Empty);
                }
            }
        }

        [Browsable(false)]
        public override ImageLayout BackgroundImageLayout
        {
            get
            {
                return base.BackgroundImageLayout;
            }
            set
            {
                base.BackgroundImageLayout = value;

            }
        }

        /// <summary>
        /// The border style of the control.
        /// </summary>
        [Description("The border style of the control."), DefaultValue(2), Category("Appearance"), Localizable(true)]
        public BorderStyle BorderStyle
        {
            // UpdateStyles re-reads CreateParams so the new border bits take effect, and
            // OnBorderStyleChanged recomputes the time rectangle. DefaultValue(2) is Fixed3D,
            // which matches the constructor.
            get
            {
                return _borderStyle;
            }
            set
            {
                if (_borderStyle != value)
                {
                    _borderStyle = value;
                    this.UpdateStyles();
                    this.InternalInvalidate();
                    this.OnBorderStyleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// False while any BeginUpdate is outstanding.
        /// </summary>
        internal bool CanInvalidate
        {
            get
            {
                return _updating == 0;
            }
        }

        /// <summary>
        /// FixedSingle adds a bit to the window style and Fixed3D adds one to the extended style;
        /// None leaves the parameters unchanged.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                switch (_borderStyle)
                {
                    case BorderStyle.FixedSingle:
                        createParams.Style |= 0x800000;
                        break;
                    case BorderStyle.Fixed3D:
                        createParams.ExStyle |= 0x200;
                        break;
                    default:
                        return createParams;
                }
                return createParams;
            }
        }

        /// <summary>
        /// The first visible time of the control.
        /// </summary>
        [Description("The first visible time of the control."), Category("Time"), Localizable(true)]
        public virtual DateTime FirstVisibleTime
        {
            // While printing, the getter returns the print start time; the setter always writes to
            // the control's own time line.
            get
            {
                if (!_printing)
                {
                    return _timeLine.FirstVisibleTime;
                }
                return _printContext.StartTime;
            }
            set
            {
                _timeLine.FirstVisibleTime = value;
            }
        }

        /// <summary>
        /// The foreground color.
        /// </summary>
        [Localizable(true), Category("Colors"), Description("The foreground color.")]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
            }
        }

        /// <summary>
        /// Adjusting is forwarded to the own time line; OnTimeLineChanged reads it to decide
        /// whether to paint at once.
        /// </summary>
        bool ITimeLine.Adjusting
        {
            get
            {
                return _timeLine.Adjusting;
            }
            set
            {
                _timeLine.Adjusting = value;
            }
        }

        bool ITimeLine.IsLinear
        {
            get
            {
                return _timeLine.IsLinear;
            }
        }

        /// <summary>
        /// The width in pixels of the time rectangle, which the scrolling interface uses as its
        /// visible width.
        /// </summary>
        int ITimeScrollable.VisibleWidth
        {
            get
            {
                return this.TimeRectangle.Width;
            }
        }

        protected internal bool IsInitializing
        {
            get
            {
                return _initializing;
            }
        }

        /// <summary>
        /// The last visible time for the control.
        /// </summary>
        [Description("The last visible time for the control."), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), RefreshProperties(RefreshProperties.All), Category("Time")]
        public DateTime LastVisibleTime
        {
            // Converts the trailing edge back to a time: Right in left-to-right and X in
            // right-to-left. Both cases make GetTime measure exactly TimeRectangle.Width units
            // from FirstVisibleTime. While printing it returns the print context's end time.
            get
            {
                if (_printing)
                {
                    return PrintingContext.EndTime;
                }
                int x = _rightToLeft ? this.TimeRectangle.X : this.TimeRectangle.Right;
                return this.GetTime(x);
            }
            set
            {
                // Values at or before the first visible time are ignored.
                if (value > this.FirstVisibleTime)
                {
                    this.SetTimeInterval(this.FirstVisibleTime, value);
                }
            }
        }

        /// <summary>
        /// A non-null value switches FirstVisibleTime, LastVisibleTime, TimeRectangle, TimeLine and
        /// the unit conversions to the print context; null returns them to screen mode.
        /// </summary>
        internal PrintContext PrintingContext
        {
            get
            {
                return _printContext;
            }
            set
            {
                _printContext = value;
                _printing = (value != null);
            }
        }

        /// <summary>
        /// A date used as a reference to compute date intervals.
        /// </summary>
        [Description("A date used as a reference to compute date intervals."), Category("Time")]
        public DateTime ReferenceDate
        {
            get
            {
                return _referenceDate;
            }
            // Only a real change raises ReferenceDateChanged and repaints, which matters because
            // the background texture offset depends on this date.
            set
            {
                if (_referenceDate != value)
                {
                    _referenceDate = value;
                    this.OnReferenceDateChanged(EventArgs.Empty);
                    this.InternalInvalidate();
                }
            }
        }


        [Browsable(false)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// The time controller for the control.
        /// </summary>
        [RefreshProperties(RefreshProperties.All), Description("The time controller for the control."), Category("Data")]
        public ITimeLine TimeLine
        {
            // While printing, the getter returns the print context's time line instead of the
            // control's own.
            get
            {
                if (!_printing)
                {
                    return _timeLine;
                }
                return this.PrintingContext.TimeLine;
            }
            set
            {
                // The cycle check runs only in design mode.
                if (this.DesignMode)
                {
                    CheckForTimeLineCycles(this, value);
                }
                // Detaches from the old time line before attaching to the new one. Null is
                // replaced by a fresh LinearTimeLine and recorded in _defaultTimeLine; assigning
                // null again therefore creates another new instance.
                if ((_timeLine == null) || (_timeLine != value))
                {
                    if (_timeLine is IComponent)
                    {
                        ((IComponent)_timeLine).Disposed -= new EventHandler(this.DetachTimeLine);
                    }
                    if (_timeLine != null)
                    {
                        _timeLine.TimeLineChanging -= new TimeLineChangeEventHandler(TimeLineIsChanging);
                        _timeLine.TimeLineChanged -= new TimeLineChangeEventHandler(TimeLineHasChanged);
                    }
                    _defaultTimeLine = (value == null);
                    _timeLine = (value == null) ? ((ITimeLine)new LinearTimeLine()) : value;

                    // Listening for Disposed lets the control drop a disposed component time line
                    // and fall back to a default one.
                    if(_timeLine is IComponent)
                    {
                        (_timeLine as IComponent).Disposed += new EventHandler(this.DetachTimeLine);
                    }
                    _timeLine.TimeLineChanging += new TimeLineChangeEventHandler(this.TimeLineIsChanging);
                    _timeLine.TimeLineChanged += new TimeLineChangeEventHandler(this.TimeLineHasChanged);
                    this.InternalInvalidate();
                    this.OnTimeLineChanged();
                }
            }
        }

        /// <summary>
        /// Read-only; the designer serializes the Margins object's contents, and each change to it
        /// recomputes the time rectangle.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter(typeof(MarginsConverter)), Localizable(true), Category("Appearance"), Description("The margins of the time rectangle.")]
        public Margins TimeMargins
        {
            get
            {
                return _margins;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Rectangle TimeRectangle
        {
            // While printing, it returns the page rectangle from the print context. Otherwise it
            // is computed lazily: width and height shrink by the margins and are clamped at zero,
            // and in right-to-left the right margin becomes the leading offset. Example: a 400x200
            // client area with L10 R20 T5 B5 gives (10,5,370,190), or X=20 in right-to-left.
            get
            {
                if (_printing)
                {
                    return _printContext.ClientRect;

                }
                if (!_timeRectangleValid)
                {
                    Rectangle clientRectangle = this.ClientRectangle;
                    clientRectangle.Width -= _margins.Left + _margins.Right;
                    if (clientRectangle.Width < 0)
                    {
                        clientRectangle.Width = 0;
                    }
                    clientRectangle.Height -= _margins.Top + _margins.Bottom;
                    if (clientRectangle.Height < 0)
                    {
                        clientRectangle.Height = 0;
                    }
                    clientRectangle.X += _rightToLeft ? _margins.Right : _margins.Left;
                    clientRectangle.Y += _margins.Top;
                    _timeRectangle = clientRectangle;
                    _timeRectangleValid = true;
                }

                return _timeRectangle;
            }
        }

        /// <summary>
        /// Zero here; used as the vertical offset of the background texture, and internal
        /// subclasses can override it.
        /// </summary>
        internal virtual int VerticalOffset
        {
            get { return 0; }
        }

        /// <summary>
        /// The visible duration of the control.
        /// </summary>
        [Localizable(true), Description("The visible duration of the control."), Category("Time")]
        public TimeSpan VisibleDuration
        {
            // With a handle and outside initialization, the value is measured from the visible
            // range; otherwise the pending _duration is returned.
            get
            {
                if (this.IsHandleCreated && !this.IsInitializing)
                {
                    return this.LastVisibleTime.Subtract(this.FirstVisibleTime);
                }
                return _duration;
            }
            set
            {
                // Values of zero or less are rejected only outside initialization.
                if ((value.Ticks <= 0L) && !this.IsInitializing)
                {
                    throw new ArgumentOutOfRangeException("value", "Visible Duration must be positive");
                }
                // Live: the interval is rebuilt from the current first visible time. Not live: the
                // value is stored for EndInit or OnCreateControl.
                if (this.IsHandleCreated && !this.IsInitializing)
                {
                    DateTime firstVisibleTime = this.FirstVisibleTime;
                    this.SetTimeInterval(firstVisibleTime, firstVisibleTime.Add(value));
                }
                else
                {
                    _duration = value;
                }
            }
        }

        /// <summary>
        /// Reads and writes the visible range as one interval; the setter fits it to the current
        /// time-rectangle width.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTimeInterval VisibleTimeInterval
        {
            get
            {
                return new DateTimeInterval(this.FirstVisibleTime, this.LastVisibleTime);
            }
            set
            {
                this.SetTimeInterval(value.Start, value.End);
            }
        }

        /// <summary>
        /// Negative values throw; zero is accepted.
        /// </summary>
        [DefaultValue(0), Browsable(true), Category("Behavior"), Description("The number of animation steps when zooming.")]
        public int ZoomAnimationSteps
        {
            get
            {
                return _animationSteps;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value", "Animation steps must be a positive integer");
                }
                _animationSteps = value;
            }
        }

        /// <summary>
        /// Holds the insets between the client area and the time rectangle, and reports each change
        /// back to the owning control. _all is true while all four sides were set together through
        /// All. That flag decides whether the designer persists All (when non-zero) or each
        /// non-zero side.
        /// </summary>
        public class Margins : ICloneable
        {
            private bool _all;
            private int _bottom;
            private int _left;
            private TimeControl _owner;
            private int _right;
            private int _top;

            /// <summary>
            /// Starts with all sides zero in the uniform state.
            /// </summary>
            internal Margins(TimeControl control)
            {
                _owner = control;
                _all = true;
                _left = _right = _top = _bottom = 0;
            }

            /// <summary>
            /// Compares the four sides only; the owner and the uniform flag are ignored.
            /// </summary>
            public override bool Equals(object o)
            {
                Margins margins = o as Margins;
                if (margins == null)
                {
                    return false;
                }
                return ((((margins._top == _top) && (margins._left == _left)) && (margins._bottom == _bottom)) && (margins._right == _right));
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// The rectangle is invalidated before the repaint, so painting uses the new insets.
            /// </summary>
            private void OnTimeMarginsChanged()
            {
                _owner.OnTimeRectangleChanged(EventArgs.Empty);
                _owner.InternalInvalidate();
            }

            private void ResetAll()
            {
                this.All = 0;
            }

            private void ResetBottom()
            {
                this.Bottom = 0;
            }

            private void ResetLeft()
            {
                this.Left = 0;
            }

            private void ResetRight()
            {
                this.Right = 0;
            }

            private void ResetTop()
            {
                this.Top = 0;
            }

            /// <summary>
            /// Sets all four sides with a single notification and always leaves the uniform state,
            /// even when the sides are equal.
            /// </summary>
            public void SetMargins(int left, int right, int top, int bottom)
            {
                _all = false;
                _left = left;
                _right = right;
                _top = top;
                _bottom = bottom;
                this.OnTimeMarginsChanged();
            }

            /// <summary>
            /// All is persisted only in the uniform state and only when non-zero.
            /// </summary>
            private bool ShouldSerializeAll()
            {
                if (_all)
                {
                    return (_top != 0);
                }
                return false;
            }

            private bool ShouldSerializeBottom()
            {
                if (_all)
                {
                    return false;
                }
                return (_bottom != 0);
            }

            private bool ShouldSerializeLeft()
            {
                if (_all)
                {
                    return false;
                }
                return (_left != 0);
            }

            private bool ShouldSerializeRight()
            {
                if (_all)
                {
                    return false;
                }
                return (_right != 0);
            }

            private bool ShouldSerializeTop()
            {
                if (_all)
                {
                    return false;
                }
                return (_top != 0);
            }

            /// <summary>
            /// The clone keeps the same owner, so setters called on the clone notify the same
            /// control.
            /// </summary>
            object ICloneable.Clone()
            {
                return new Margins(_owner) { 
                    _all = this._all, 
                    _bottom = this._bottom, 
                    _top = this._top, 
                    _left = this._left, 
                    _right = this._right 
                };
            }

            public override string ToString()
            {
                return string.Empty;
            }

            /// <summary>
            /// Returns 0 once any single side has been set individually.
            /// </summary>
            [Description("The left, right, top and bottom margins."), NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
            public int All
            {
                get
                {
                    if (!_all)
                    {
                        return 0;
                    }
                    return _top;
                }
                set
                {
                    // During initialization, assigning 0 is skipped. Otherwise the value applies
                    // whenever the margins are not uniform or the value differs. Example: All=5
                    // sets every side to 5; a later Left=10 gives L10 and T/R/B 5, and All then
                    // reads 0.
                    if (!_owner.IsInitializing || (value != 0))
                    {
                        if (!_all || (_top != value))
                        {
                            _all = true;
                            _bottom = _right = _left = _top = value;
                            this.OnTimeMarginsChanged();
                        }
                    }
                }
            }

            [RefreshProperties(RefreshProperties.All), NotifyParentProperty(true), Description("The bottom margin.")]
            public int Bottom
            {
                get
                {
                    return _bottom;
                }
                set
                {
                    // During initialization, a value equal to the uniform All value is skipped, so
                    // restored designer code keeps the uniform state. Otherwise any assignment
                    // made while uniform breaks the uniform state, even when the value is
                    // unchanged.
                    if (!_owner.IsInitializing || !_all || (value != this.All))
                    {
                        if (_all || (_bottom != value))
                        {
                            _all = false;
                            _bottom = value;
                            this.OnTimeMarginsChanged();
                        }
                    }
                }
            }

            [NotifyParentProperty(true), RefreshProperties(RefreshProperties.All), Description("The left margin.")]
            public int Left
            {
                get
                {
                    return _left;
                }
                set
                {
                    // Same rule as Bottom: equal values are skipped while initializing, and any
                    // assignment leaves the uniform state.
                    if (!_owner.IsInitializing || !_all || (value != this.All))
                    {
                        if (_all || (_left != value))
                        {
                            _all = false;
                            _left = value;
                            this.OnTimeMarginsChanged();
                        }
                    }
                }
            }

            [RefreshProperties(RefreshProperties.All), NotifyParentProperty(true), Description("The right margin.")]
            public int Right
            {
                get
                {
                    return _right;
                }
                set
                {
                    // Same rule as Bottom, applied to the right margin.
                    if (!_owner.IsInitializing || !_all || (value != this.All))
                    {
                        if (_all || (_right != value))
                        {
                            _all = false;
                            _right = value;
                            this.OnTimeMarginsChanged();
                        }
                    }
                }
            }

            [RefreshProperties(RefreshProperties.All), NotifyParentProperty(true), Description("The top margin.")]
            public int Top
            {
                get
                {
                    return _top;
                }
                set
                {
                    // Same rule as Bottom; note that All reads back _top, so this side changes
                    // what All reports.
                    if (!_owner.IsInitializing || !_all || (value != this.All))
                    {
                        if (_all || (_top != value))
                        {
                            _all = false;
                            _top = value;
                            this.OnTimeMarginsChanged();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes Margins expandable in the property grid and lists its properties in the fixed
        /// order All, Left, Top, Right, Bottom.
        /// </summary>
        internal class MarginsConverter : TypeConverter
        {
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(TimeControl.Margins), attributes);
                string[] propertyOrder = new string[] { "All", "Left", "Top", "Right", "Bottom" };
                return properties.Sort(propertyOrder);
            }

            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
        }

        /// <summary>
        /// Print-time state: the time context supplies the time line and the start and end times,
        /// while the client rectangle stands in for TimeRectangle during printing.
        /// </summary>
        internal class PrintContext
        {
            private Rectangle _clientRect;
            private int _rowCount;

            private TimePrintContext _timeContext;

            internal PrintContext(TimePrintContext timeContext, Rectangle clientRect, int rowCount)
            {
                _timeContext = timeContext;
                _clientRect = clientRect;
                _rowCount = rowCount;
            }

            internal DateTime GetTime(DateTime reference, double units)
            {
                return _timeContext.TimeLine.GetTime(reference, units);
            }
            /// <summary>
            /// The result is narrowed to float before GetLocation offsets and floors it.
            /// </summary>
            internal float GetUnits(DateTime reference, DateTime time)
            {
                return (float)_timeContext.TimeLine.GetUnits(reference, time);
            }
            internal Rectangle ClientRect
            {
                get
                {
                    return _clientRect;
                }
            }
            internal DateTime EndTime
            {
                get
                {
                    return _timeContext.EndTime;
                }
            }
            internal int RowCount
            {
                get
                {
                    return _rowCount;
                }
            }
            internal DateTime StartTime
            {
                get
                {
                    return _timeContext.StartTime;
                }
            }
            internal ITimeLine TimeLine
            {
                get
                {
                    return _timeContext.TimeLine;
                }
            }
        }
    }
}
