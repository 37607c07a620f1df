/*
 * Shows a borderless, double-buffered form near the pointer while an activity bar or a reservation
 * is edited, with the item's name as title and either its start and end values or its duration in
 * days. A single static instance is shared: the ShowToolTip overloads create it on first use,
 * store the edited object, sheet, style and interval, size and place it, then start a timer that
 * reveals it after the double-click time. Update repaints with a new interval only while the
 * instance is visible for the same sheet, and shows it at once if the timer is still pending.
 * HideToolTip stops the timer and hides the form; ResetInstance disposes it so that the next show
 * builds a new one.
 */
using QUAVANIA.Views.Internal.Drawing;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Util;
using QUAVANIA.Views.Internal;
using System;
using System.Drawing;
using System.Globalization;
using System.Security.Permissions;
using System.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{

    [UIPermission(SecurityAction.Assert, Unrestricted = true), 
     SecurityPermission(SecurityAction.Assert, Unrestricted = true)]
    internal class EditingToolTip : Form
    {

        private static readonly Font _boldFont = new Font(Control.DefaultFont, FontStyle.Bold);

        // Strings
        private static readonly string _createLabel = GanttResourceManager.GetString(GanttResourceManager.EditingToolTipCreateTask);
        /// <summary>
        /// The format is read once, for the culture current when the type is first used, while
        /// values are later formatted with whatever culture is current at paint time.
        /// </summary>
        private static readonly string _dateFormat = GanttResourceManager.GetString(CultureInfo.CurrentCulture, GanttResourceManager.EditingToolTipDateFormat);
        private static readonly string _durationLabel = GanttResourceManager.GetString(GanttResourceManager.Duration) + ":";
        private static readonly string _durationins = QUAVANIA.Views.Internal.ViewsResourceManager.GetString(QUAVANIA.Views.Internal.ViewsResourceManager.Days);
        private static readonly string _endLabel = GanttResourceManager.GetString(GanttResourceManager.EndTime) + ":";
        private static readonly string _startLabel = GanttResourceManager.GetString(GanttResourceManager.StartTime) + ":";

        private ActivityBarStyle.EditAction _action;
        private object _editedObject;
        /// <summary>
        /// Interval given when the tooltip was shown; painting compares it with the current
        /// interval to choose the bold font while the edit has not yet moved anything.
        /// </summary>
        private DateTimeInterval _initialInterval;
        private static EditingToolTip _Instance;
        private DateTimeInterval _interval;
        /// <summary>
        /// Working area of the monitor under the mouse, boxed as object so that null means not yet
        /// read; it stays cached until the tooltip is hidden.
        /// </summary>
        private object _screen;
        /// <summary>
        /// Control that owns the current display; IsVisible and HideTooltipInternal compare against
        /// it, so a call from another sheet cannot hide or update this tooltip.
        /// </summary>
        private Control _sheet;
        private bool _showDates;
        private ActivityBarStyle _style;
        /// <summary>
        /// Non-null only while a delayed show is pending.
        /// </summary>
        private Timer _timer;

        /// <summary>
        /// Marked non-selectable and painted entirely in OnPaint with double buffering; the manual
        /// start position lets UpdateTooltipBounds place it.
        /// </summary>
        private EditingToolTip()
        {
            this.ShowInTaskbar = false;

            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            FormBorderStyle = FormBorderStyle.None;
            BackColor = SystemColors.Info;
            ForeColor = SystemColors.InfoText;
            StartPosition = FormStartPosition.Manual;
        }

        /// <summary>
        /// Turns the value of the style's To property into text: DateTime uses the tooltip date
        /// format, TimeSpan the extended time span format, and numbers are shown as whole
        /// percentages with "p0", which multiplies by 100. Double and float are passed through
        /// unchanged, so 0.75 shows as 75 %, while decimal, int and short are first divided by 100
        /// like long. Any other type falls back to ToString.
        /// </summary>
        private string ConvertToString(object value)
        {
            if (value is DateTime)
            {
                return ((DateTime)value).ToString(_dateFormat, CultureInfo.CurrentCulture);
            }
            else if (value is TimeSpan)
            {
                return string.Format(ExtendedTimeSpanFormatInfo.GetInstance((IFormatProvider)CultureInfo.CurrentCulture), "{0:G}", new object[] { (TimeSpan)value });
            }
            else
            {
                double num;
                if (value is double)
                {
                    num = (double)value;
                }
                else if (value is float)
                {
                    num = (float)value;
                }
                else if (value is decimal)
                {
                    num = (double)((decimal)value) / 100.0;
                }
                else if (value is long)
                {
                    // Division is done in double, so fractions are kept: 150 gives 1.5, shown as
                    // 150 %.
                    num = ((long)value) / 100.0;
                }
                else if (value is int)
                {
                    num = ((int)value) / 100.0;
                }
                else
                {
                    if (!(value is short))
                    {
                        return value.ToString();
                    }
                    num = ((short)value) / 100.0;
                }
                return string.Format(CultureInfo.CurrentCulture, "{0:p0}", new object[] { num });
            }
        }

        internal static void HideToolTip(Control parent)
        {
            if (_Instance != null)
            {
                _Instance.HideTooltipInternal(parent);
            }
        }

        /// <summary>
        /// Clearing _screen makes the next show read the working area again. The form is hidden and
        /// the owner released only when it is visible for this sheet; otherwise only the timer and
        /// the state are reset.
        /// </summary>
        private void HideTooltipInternal(Control sheet)
        {
            StopTimer();
            this._screen = null;
            this._editedObject = null;
            if (IsVisible(sheet))
            {
                this._sheet = null;
                this.Hide();
            }
        }

        /// <summary>
        /// Maps the three known property names to localized labels ending in a colon; any other
        /// name is returned unchanged.
        /// </summary>
        private string GetPropertyNameTranslation(string propertyName)
        {
            switch (propertyName)
            {
                case "StartTime":
                    return _startLabel;
                case "EndTime":
                    return _endLabel;
                case "Duration":
                    return _durationLabel;
            }
            return propertyName;
        }

        /// <summary>
        /// True only when an instance exists, is currently shown, and was last shown for this same
        /// control.
        /// </summary>
        internal static bool IsVisible(Control sheet)
        {
            return ((_Instance != null) && (_Instance._sheet == sheet) && _Instance.Visible);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Bold is used only when there is an activity and the current interval still equals
            // the one given at show time, so the text turns regular once a drag changes the
            // interval.
            Font font = ((this._editedObject is IReservation) ? ((IReservation)this._editedObject).Activity : ((IActivity)this._editedObject)) == null 
                ? Control.DefaultFont : (this._initialInterval == this._interval ? _boldFont : Control.DefaultFont);
            Rectangle rect = base.ClientRectangle;
            Graphics g = e.Graphics;
            // The outline rectangle is shrunk by one pixel because DrawRectangle covers width plus
            // one pixels; without this the right and bottom edges would fall outside the client
            // area.
            --rect.Width;
            --rect.Height;
            e.Graphics.DrawRectangle(SystemPens.ControlText, rect);
            Rectangle textBounds = base.ClientRectangle;
            textBounds.Inflate(-1, -1);
            // Each text row is one font height plus two pixels tall, the same row height
            // UpdateTooltipBounds uses to size the form.
            textBounds.Height = font.Height + 2;
            bool isRightToLeft = this._sheet.RightToLeft == RightToLeft.Yes;
            Brush brush = new SolidBrush(SystemColors.InfoText);
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            try
            {
                if (isRightToLeft)
                {
                    format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                }
                format.Alignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                // The title is inset 10 pixels on each side and trimmed with an ellipsis; trimming
                // is switched off again for the value rows.
                Rectangle rectangle2 = textBounds;
                rectangle2.Inflate(-10, 0);
                string title = this.ToolTipTitle;
                g.DrawString(title, font, brush, rectangle2, format);
                format.Trimming = StringTrimming.None;
                g.DrawLine(SystemPens.ControlText, 0, textBounds.Bottom, textBounds.Right, textBounds.Bottom);
                // Date mode draws two rows, each with its label at the near edge and its value at
                // the far edge of the same rectangle; the first row after the separator is moved
                // down one extra pixel.
                if (this._showDates)
                {
                    textBounds.Y += textBounds.Height + 1;
                    textBounds.Inflate(-5, 0);
                    format.Alignment = StringAlignment.Near;
                    g.DrawString(this.FromLabel, font, brush, textBounds, format);
                    format.Alignment = StringAlignment.Far;
                    g.DrawString(this._interval.Start.ToString(_dateFormat, CultureInfo.CurrentCulture), font, brush, textBounds, format);
                    textBounds.Y += textBounds.Height;
                    format.Alignment = StringAlignment.Near;
                    g.DrawString(this.ToLabel, font, brush, textBounds, format);
                    format.Alignment = StringAlignment.Far;
                    // Without a style the raw end time is shown; with one, the style supplies the
                    // value of its To property for this object, which ConvertToString formats by
                    // type.
                    object value = (this._style == null) ? ((object)this._interval.End) : this._style.GetToPropertyValue(this._editedObject, this._interval.End);
                    g.DrawString(this.ConvertToString(value), font, brush, textBounds, format);
                }
                else
                {
                    // Duration mode shows a single row with whole days only, so an interval of 2
                    // days and 12 hours shows as 2.
                    textBounds.Y += textBounds.Height;
                    format.Alignment = StringAlignment.Near;
                    g.DrawString(this.DurationLabel, font, brush, textBounds, format);
                    format.Alignment = StringAlignment.Far;
                    g.DrawString(string.Format("{0} {1}", this._interval.Duration.Days, _durationins), font, brush, textBounds, format);
                }
            }
            finally
            {
                brush.Dispose();
                format.Dispose();
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            this.ShowToolTip();
        }

        /// <summary>
        /// Refreshes the colours through OnSystemColorsChanged, cancels any pending timer, shows
        /// the window through a native call rather than Form.Show, then paints at once with Update.
        /// </summary>
        private void ShowToolTip()
        {
            this.OnSystemColorsChanged(EventArgs.Empty);
            this.StopTimer();
            if (!this.Visible)
            {
                QUAVANIA.Views.Internal.UnsafeNativeMethods.ShowWindow(base.Handle, 8);
            }
            base.Update();
        }

        internal static void ShowToolTip(Control owner, object obj, Point p, ActivityBarStyle.EditAction action, DateTimeInterval interval)
        {
            ShowToolTip(owner, obj, p, action, interval, true);
        }

        internal static void ShowToolTip(Control owner, object obj, Point p, ActivityBarStyle style, ActivityBarStyle.EditAction action, DateTimeInterval interval)
        {
            ShowToolTip(owner, obj, p, style, action, interval, true);
        }

        /// <summary>
        /// This overload passes no style, so the labels fall back to the fixed start, duration and
        /// end strings.
        /// </summary>
        internal static void ShowToolTip(Control owner, object obj, Point p, ActivityBarStyle.EditAction action, DateTimeInterval interval, bool showdates)
        {
            if (_Instance == null)
            {
                _Instance = new EditingToolTip();
            }
            _Instance.ShowTooltipInternal(obj, owner, p, null, action, interval, showdates);
        }

        internal static void ShowToolTip(Control owner, object obj, Point p, ActivityBarStyle style, ActivityBarStyle.EditAction action, DateTimeInterval interval, bool showdates)
        {
            if (_Instance == null)
            {
                _Instance = new EditingToolTip();
            }
            _Instance.ShowTooltipInternal(obj, owner, p, style, action, interval, showdates);
        }

        /// <summary>
        /// Сброс экземпляра данного типа. 
        /// </summary>
        public static void ResetInstance()
        {
            if (_Instance != null)
            {
                _Instance.StopTimer();
                _Instance.Dispose();
                _Instance = null;
            }
        }

        /// <summary>
        /// Both intervals get the same value, so the title starts bold; the bounds are computed
        /// before the timer starts, so the form is placed before it appears.
        /// </summary>
        private void ShowTooltipInternal(object obj, Control owner, Point p, ActivityBarStyle style, ActivityBarStyle.EditAction action, DateTimeInterval interval, bool showdates)
        {
            this._editedObject = obj;
            this._sheet = owner;
            this._style = style;
            this._action = action;
            this._interval = interval;
            this._initialInterval = interval;
            this._showDates = showdates;
            this.UpdateTooltipBounds(p);
            this.StartTimer();
        }

        /// <summary>
        /// Any earlier timer is disposed first, so repeated shows restart the delay rather than
        /// stacking timers.
        /// </summary>
        private void StartTimer()
        {
            this.StopTimer();
            this._timer = new Timer();
            this._timer.Interval = SystemInformation.DoubleClickTime;
            this._timer.Tick += new EventHandler(this.OnTimerTick);
            this._timer.Start();
        }

        private void StopTimer()
        {
            if (this._timer != null)
            {
                this._timer.Stop();
                this._timer.Dispose();
                this._timer = null;
            }
        }

        internal static void Update(Control sheet, ActivityBarStyle.EditAction action, DateTimeInterval interval)
        {
            Update(sheet, action, interval, true);
        }

        internal static void Update(Control sheet, ActivityBarStyle.EditAction action, DateTimeInterval interval, bool showdates)
        {
            if (_Instance != null)
            {
                _Instance.UpdateInternal(sheet, action, interval, showdates);
            }
        }

        /// <summary>
        /// A pending timer is cut short so the tooltip appears on the first update instead of after
        /// the delay; new values are applied only when it is visible for the same sheet, and
        /// Invalidate followed by Update repaints synchronously.
        /// </summary>
        private void UpdateInternal(Control sheet, ActivityBarStyle.EditAction action, DateTimeInterval interval, bool dates)
        {
            if (this._timer != null)
            {
                this.ShowToolTip();
            }
            if (IsVisible(sheet))
            {
                this._showDates = dates;
                this._interval = interval;
                this._action = action;
                this.Invalidate();
                base.Update();
            }
        }

        /// <summary>
        /// The form sits above and to the left of the point: with a 13 pixel font and dates shown,
        /// the height is (13 + 2) * 3 + 3 = 48 and the top is p.Y - 48 - 5. Its width is the wider
        /// of the From and To labels measured with DateTime.MinValue in the date format, plus 100
        /// pixels.
        /// </summary>
        private void UpdateTooltipBounds(Point p)
        {
            Rectangle bounds;
            // At the only call site both intervals have just been set from the same argument, so
            // the bold font is used for measuring.
            Font font = (this._initialInterval == this._interval) ? _boldFont : Control.DefaultFont;
            Rectangle workingArea;
            using (Graphics g = base.CreateGraphics())
            {
                int height = ((font.Height + 2) * (this._showDates ? 3 : 2)) + 3;
                int width = (int)Math.Max((float)g.MeasureString(this.FromLabel + DateTime.MinValue.ToString(_dateFormat, CultureInfo.CurrentCulture), font).Width, (float)g.MeasureString(this.ToLabel + DateTime.MinValue.ToString(_dateFormat, CultureInfo.CurrentCulture), font).Width);
                width += 100;
                bounds = new Rectangle(p.X - width, (p.Y - height) - 5, width, height);
            }
            // The bounds are computed in sheet coordinates and converted to screen coordinates
            // before they are clamped.
            bounds = this._sheet.RectangleToScreen(bounds);
            // The working area is taken for the monitor under the mouse, not under p, and is kept
            // until HideTooltipInternal clears it.
            if (this._screen == null)
            {
                this._screen = QUAVANIA.Views.Internal.UnsafeNativeMethods.GetWorkingArea(Control.MousePosition);
            }
            workingArea = (Rectangle)this._screen;
            // Clamped against the top, left and right edges of the working area; the right check
            // comes last, so a form wider than the area ends up aligned to its right edge.
            if (bounds.Top < workingArea.Top)
            {
                bounds.Y = workingArea.Top;
            }
            if (bounds.X < workingArea.X)
            {
                bounds.X = workingArea.X;
            }
            if (bounds.Right > workingArea.Right)
            {
                bounds.X = workingArea.Right - bounds.Width;
            }
            this.Location = new Point(bounds.X, bounds.Y);
            this.Size = new System.Drawing.Size(bounds.Width, bounds.Height);
        }

        // Properties
        protected override CreateParams CreateParams
        {
            get
            {
                // Adds an extra window class style bit when DrawUtil.UseDropShadows is true; the
                // value takes effect when the window handle is created.
                CreateParams createParams = base.CreateParams;
                if (DrawUtil.UseDropShadows)
                {
                    createParams.ClassStyle |= 0x20000;
                }
                return createParams;
            }
        }

        /// <summary>
        /// With a style, the From and To labels come from the style's property names passed through
        /// GetPropertyNameTranslation; without one, fixed labels are returned.
        /// </summary>
        private string FromLabel
        {
            get
            {
                if (this._style != null)
                {
                    return GetPropertyNameTranslation(this._style.FromProperty);
                }
                return _startLabel;
            }
        }

        private string ToLabel
        {
            get
            {
                if (this._style != null)
                {
                    return GetPropertyNameTranslation(this._style.ToProperty);
                }
                return _durationLabel;
            }
        }

        private string DurationLabel
        {
            get
            {
                if (this._style != null)
                {
                    return GetPropertyNameTranslation("Duration");
                }
                return _endLabel;
            }
        }

        private string ToolTipTitle
        {
            get
            {
                // A null activity, from a reservation without one or a null edited object, gives
                // the create label; otherwise the activity name is used, then the style name, then
                // the activity ID.
                IActivity activity = (this._editedObject is IReservation) ? ((IReservation)this._editedObject).Activity : ((IActivity)this._editedObject);
                if (activity == null)
                {
                    return _createLabel;
                }
                if (!string.IsNullOrEmpty(activity.Name))
                {
                    return activity.Name;
                }
                if (this._style != null)
                {
                    return this._style.Name;
                }
                return activity.ID;
            }
        }
    }
}
