/*
 * Shows a Gantt sheet in which each row paints one reservation with its activity's bar styles, and
 * lets the mouse move or resize reservations and drag-select rows. The sheet subscribes to
 * resource, activity and reservation change events from the Gantt model and repaints or resets
 * style caches for only the affected reservations, or for the whole sheet when many change at
 * once. Mouse down records a pending interaction, mouse move past the system drag size turns it
 * into an edit or a row selection, and mouse up or a cancel message ends it. The interaction state
 * is kept in a small bit-flag field plus the fields for the moved reservation, so only one
 * interaction runs at a time. Edits are either written through to the reservation on every move
 * (instant editing) or previewed as a hatched ghost rectangle and written once on release.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    using QUAVANIA.Views.Gantt;
    using QUAVANIA.Views.Gantt.Data;
    using QUAVANIA.Views.Internal.Drawing;
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Security.Permissions;
    using System.Windows.Forms;

    [Description("Displays a chart where each line represents a reservation bar along the time. The component must be connected to a reservation table.")]
    public class ReservationSheet : GanttSheet
    {
        /// <summary>
        /// Edit action chosen by the bar style at the pointer on mouse down; it decides whether a
        /// drag moves the whole bar, moves only its start, or moves only its end.
        /// </summary>
        private ActivityBarStyle.EditAction _activityInteractionMode;
        /// <summary>
        /// Set when message 0x1f arrives during mouse-down handling so OnMouseDown does not start a
        /// new interaction after the base handler returns.
        /// </summary>
        private bool _cancelInteraction;
        /// <summary>
        /// Bounds of the pressed bar at mouse down; only its Y and Height are used, to give the
        /// ghost rectangle the bar's vertical extent.
        /// </summary>
        private RectangleF _clickedActivityBarBounds;
        /// <summary>
        /// Pixel position of the mouse down, compared with the current position to test the drag
        /// threshold.
        /// </summary>
        private Point _clickPoint;
        /// <summary>
        /// Time under the mouse down; the pixel distance from it to the current mouse X is the drag
        /// offset applied to the bar.
        /// </summary>
        private DateTime _clickTime;
        /// <summary>
        /// Bit set of interaction states, read and written only through GetFlag and SetFlag with
        /// the values of the three Flag constants.
        /// </summary>
        private ushort _flags;
        /// <summary>
        /// Interval drawn as the ghost preview when instant editing is off; it is what
        /// StopInteraction proposes as the new interval.
        /// </summary>
        private DateTimeInterval _ghostTimeInterval;
        /// <summary>
        /// Interval of the reservation when the drag began; new start and end pixels are computed
        /// relative to it rather than to the changing current interval.
        /// </summary>
        private DateTimeInterval _initialTimeInterval;
        /// <summary>
        /// Reservation being edited; it stays null during a row-selection drag, which is how
        /// OnMouseMove tells the two pending interactions apart.
        /// </summary>
        private IReservation _movedReservation;
        private ActivityBarStyle.HitTestInfo _movedReservationBarStyleInfo;
        /// <summary>
        /// TimeLine.Adjusting value saved on mouse down and restored when the interaction stops.
        /// </summary>
        private bool _oldTimeLineAdjusting;
        /// <summary>
        /// Row where a selection drag started, or -1 when there is none.
        /// </summary>
        private int _selectionAnchor;
        /// <summary>
        /// Set on mouse down while waiting to see whether the mouse moves past the drag size.
        /// </summary>
        private const ushort FlagInteractionStart = 2;
        /// <summary>
        /// Set while a reservation bar is being dragged.
        /// </summary>
        private const ushort FlagMovingActivity = 1;
        /// <summary>
        /// Set while rows are being drag-selected from the anchor row.
        /// </summary>
        private const ushort FlagSelectingRows = 4;

        public ReservationSheet()
        {
            // -1 means no selection anchor; it becomes a row index only when a click lands in the
            // time area.
            this._selectionAnchor = -1;
            this._rows = new ReservationSheetRowCollection(this);
        }

        /// <summary>
        /// Handles a finished activity change: with fewer than 20 reservations each one gets its
        /// style cache reset and its own area repainted; at 20 or more the whole style cache is
        /// dropped and the whole sheet repainted, so the per-reservation cost stays bounded.
        /// </summary>
        private void ActivitiesChanged(object sender, ActivitiesChangeEventArgs e)
        {
            if (e.Action == ActivitiesAction.Set)
            {
                if (e.Activity.Reservations.Count < 20)
                {
                    foreach (IReservation reservation in e.Activity.Reservations)
                    {
                        this.ResetActivityBarStyleCache(reservation);
                        this.InvalidateReservation(reservation);
                    }
                }
                else
                {
                    this.ResetActivityBarStylesCache();
                    this.InternalInvalidate();
                }
            }
        }

        /// <summary>
        /// Runs before an activity changes so the old bar areas are invalidated while their
        /// positions are still known; at 20 or more reservations nothing is done here because
        /// ActivitiesChanged then repaints the whole sheet anyway.
        /// </summary>
        private void ActivitiesChanging(object sender, ActivitiesChangeEventArgs e)
        {
            if (e.Action == ActivitiesAction.Set)
            {
                if (e.Activity.Reservations.Count < 20)
                {
                    foreach (IReservation reservation in e.Activity.Reservations)
                    {
                        this.InvalidateReservation(reservation);
                    }
                }
            }
        }

        /// <summary>
        /// Adds four default styles, a normal bar showing the Name field, a red overdue bar, a
        /// black summary bar and a milestone diamond, each picked by its StyleFor expression.
        /// </summary>
        protected override void CreateDefaultBarStyles()
        {
            ActivityBarStyle item = new ActivityBarStyle();
            item.InsideText.Value = "Name";
            item.Name = GanttResourceManager.GetString("ActivityStyleName");
            item.StyleFor = "Normal";
            this.ActivityBarStyles.Add(item);
            item = new ActivityBarStyle();
            item.Name = GanttResourceManager.GetString("OverdueStyleName");
            item.Bar.Color = Color.Red;
            // The overdue filter includes today's date as it is when the styles are created. It is
            // built with the "M/d/yyyy" pattern in the invariant culture, and it is not updated
            // afterwards.
            item.StyleFor = string.Format("Normal && (EndTime<=#{0}#) && (WorkComplete<1)", DateTime.Now.ToString("M/d/yyyy", CultureInfo.InvariantCulture));
            this.ActivityBarStyles.Add(item);
            item = new ActivityBarStyle();
            item.Name = GanttResourceManager.GetString("SummaryStyleName");
            item.StyleFor = "IsSummary";
            item.Bar.Color = Color.Black;
            item.Bar.BorderColor = Color.Black;
            // Bottom margin of 0.5 on the summary bar, together with the down-pentagon end
            // symbols, marks summaries apart from normal bars.
            item.Bar.BottomMargin = 0.5f;
            item.StartSymbol.Color = Color.Black;
            item.StartSymbol.BorderColor = Color.Black;
            item.EndSymbol.Color = Color.Black;
            item.EndSymbol.BorderColor = Color.Black;
            item.StartSymbol.Shape = BarSymbolShape.DownPentagon;
            item.EndSymbol.Shape = BarSymbolShape.DownPentagon;
            this.ActivityBarStyles.Add(item);
            item = new ActivityBarStyle();
            item.Name = GanttResourceManager.GetString("MilestoneStyleName");
            // The milestone style reads its end from StartTime, and its top margin of 1 together
            // with the diamond start symbol makes the symbol the visible mark.
            item.ToProperty = "StartTime";
            item.StyleFor = "Milestone";
            item.Bar.TopMargin = 1f;
            item.StartSymbol.Color = Color.Black;
            item.StartSymbol.BorderColor = Color.Black;
            item.StartSymbol.Shape = BarSymbolShape.Diamond;
            this.ActivityBarStyles.Add(item);
        }

        protected override ITimeRange CreateDefaultTimeRange()
        {
            // The default time range is built from the Gantt model's reservations.
            return new ReservationsTimeRange(GanttModel);
        }

        /// <summary>
        /// Looks up the delegate stored under the key in the component's Events list and invokes it
        /// with this sheet as sender; nothing happens when no handler is registered.
        /// </summary>
        private void FireEvent(object key, EventArgs e)
        {
            EventHandler handler = (EventHandler)base.Events[key];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Creates a temporary Graphics from this control and disposes it after measuring; callers
        /// that already have one should use the overload below to avoid that cost.
        /// </summary>
        public RectangleF GetActivityBarBounds(IReservation reservation)
        {
            using (Graphics graphics = CreateGraphics())
            {
                return this.GetActivityBarBounds(graphics, reservation);
            }
        }

        /// <summary>
        /// Returns the bar and symbol area of the reservation at its current row position, or an
        /// empty rectangle when no bar styles apply to it.
        /// </summary>
        public RectangleF GetActivityBarBounds(Graphics g, IReservation reservation)
        {
            ActivityBarStyleCollection activityBarStyles = GetActivityBarStyles(reservation);
            if (activityBarStyles != null)
            {
                // GetRowIndex gives -1 for a reservation not shown in any row; the row position of
                // that index is then passed on as is.
                return activityBarStyles.GetBarAndSymbolBounds(g, reservation, this, this.GetRowPosition(this.GetRowIndex(reservation)));
            }
            return RectangleF.Empty;
        }

        public RectangleF GetActivityBounds(IReservation reservation)
        {
            using (Graphics graphics = CreateGraphics())
            {
                return this.GetActivityBounds(graphics, reservation);
            }
        }

        /// <summary>
        /// Unlike GetActivityBarBounds this passes the control's font, so the result also covers
        /// text drawn by the styles; InvalidateReservation uses it for that reason.
        /// </summary>
        public RectangleF GetActivityBounds(Graphics g, IReservation reservation)
        {
            ActivityBarStyleCollection activityBarStyles = GetActivityBarStyles(reservation);
            if (activityBarStyles != null)
            {
                return activityBarStyles.GetBounds(g, reservation, this, this.Font, this.GetRowPosition(this.GetRowIndex(reservation)));
            }
            return RectangleF.Empty;
        }

        /// <summary>
        /// Builds the ghost rectangle from the ghost interval horizontally and from the clicked bar
        /// vertically, widened to at least 6 pixels so a very short interval stays visible.
        /// </summary>
        private Rectangle GetActivityGhostBounds()
        {
            RectangleF intervalBounds = GetIntervalBounds(this._ghostTimeInterval);
            intervalBounds.Y = this._clickedActivityBarBounds.Y;
            intervalBounds.Height = this._clickedActivityBarBounds.Height;
            Rectangle rectangle = DrawUtil.CropRectangle(intervalBounds);
            // Example: width 2 gives Inflate(2, 0) and a final width 6; width 5 gives (6-5)/2 = 0,
            // raised to 1, so width 7; width 0 gives Inflate(3, 0), width 6.
            if (rectangle.Width < 6)
            {
                rectangle.Inflate(Math.Max(1, (6 - rectangle.Width) / 2), 0);
            }
            return rectangle;
        }

        /// <summary>
        /// True when any bit of the given flag value is set in _flags.
        /// </summary>
        private bool GetFlag(ushort flag)
        {
            return ((this._flags & flag) != 0);
        }

        /// <summary>
        /// Returns null when no row controller is attached; otherwise the controller decides what
        /// each row index maps to.
        /// </summary>
        public IReservation GetReservationAt(int rowIndex)
        {
            IReservationRowController rowController = this.RowController;
            if (rowController == null)
            {
                return null;
            }
            return rowController.GetReservationAt(rowIndex);
        }

        /// <summary>
        /// Returns -1 when no row controller is attached or, as callers here treat it, when the
        /// reservation is not in a row.
        /// </summary>
        public int GetRowIndex(IReservation reservation)
        {
            IReservationRowController rowController = this.RowController;
            if (rowController == null)
            {
                return -1;
            }
            return rowController.IndexOfRow(reservation);
        }

        /// <summary>
        /// Measures one style's bar and symbol bounds at a given row, used at mouse down to capture
        /// the exact bar that was pressed.
        /// </summary>
        private RectangleF GetStrictReservationBounds(IReservation reservation, ActivityBarStyle style, int row)
        {
            using (Graphics graphics = this.CreateGraphics())
            {
                return style.GetBarAndSymbolBounds(graphics, reservation, this, this.GetRowPosition(row));
            }
        }

        /// <summary>
        /// The date is always filled from the X coordinate; the row index is -1 when the point lies
        /// outside the time rectangle, and the hit type becomes Reservation only when a bar style
        /// reports a hit on that row's reservation.
        /// </summary>
        public override QUAVANIA.Views.Gantt.Windows.Forms.GanttSheet.HitTestInfo HitTest(Point point)
        {
            QUAVANIA.Views.Gantt.Windows.Forms.GanttSheet.HitTestInfo info;
            info = new QUAVANIA.Views.Gantt.Windows.Forms.GanttSheet.HitTestInfo();
            info.type = QUAVANIA.Views.Gantt.Windows.Forms.GanttSheet.HitTestType.None;
            info.date = base.GetTime(point.X);
            info.rowIndex = base.TimeRectangle.Contains(point) ? base.RowFromPosition(point.Y) : -1;
            if (info.rowIndex != -1)
            {
                IReservation reservation = this.GetReservationAt(info.rowIndex);
                if (reservation == null)
                {
                    return info;
                }
                ActivityBarStyleCollection activityBarStyles = base.GetActivityBarStyles(reservation);
                if (activityBarStyles != null)
                {
                    using (Graphics graphics = base.CreateGraphics())
                    {
                        // The zero passed here and the row index feed the style collection's own
                        // hit test, which fills the style info used later for the edit action and
                        // cursor.
                        info.styleInfo = activityBarStyles.HitTest(graphics, reservation, this, info.rowIndex, 0, point);
                    }
                }
                if (info.styleInfo.Type != ActivityBarStyle.HitTestType.None)
                {
                    info.type = QUAVANIA.Views.Gantt.Windows.Forms.GanttSheet.HitTestType.Reservation;
                    info.reservation = reservation;
                }
            }
            return info;
        }

        /// <summary>
        /// True while any of the three interaction flags is set.
        /// </summary>
        private bool InInteraction()
        {
            return ((this.GetFlag(2) || this.GetFlag(1)) || this.GetFlag(4));
        }

        /// <summary>
        /// Repaints every reservation of the activity; skipped entirely when the control cannot
        /// invalidate.
        /// </summary>
        public void InvalidateActivity(IActivity activity)
        {
            if (base.CanInvalidate)
            {
                foreach (IReservation reservation in activity.Reservations)
                {
                    this.InvalidateReservation(reservation);
                }
            }
        }

        /// <summary>
        /// Invalidates one pixel beyond the ghost rectangle on each side so the 2-pixel hatched
        /// outline is fully erased or redrawn; it is called before and after each ghost change to
        /// clear the old and draw the new.
        /// </summary>
        private void InvalidateActivityGhost()
        {
            Rectangle activityGhostBounds = this.GetActivityGhostBounds();
            activityGhostBounds.Inflate(1, 1);
            base.Invalidate(activityGhostBounds);
        }

        /// <summary>
        /// Repaints only the visible part of a reservation: its full bounds are clipped to the time
        /// rectangle and nothing is invalidated when the clip is empty or the reservation has no
        /// row.
        /// </summary>
        public void InvalidateReservation(IReservation reservation)
        {
            if (base.CanInvalidate && (this.GetRowIndex(reservation) != -1))
            {
                RectangleF activityBounds = this.GetActivityBounds(reservation);
                activityBounds.Intersect(base.TimeRectangle);
                if ((activityBounds.Width != 0f) && (activityBounds.Height != 0f))
                {
                    Rectangle rect = DrawUtil.CropRectangle(activityBounds);
                    // Rounding to whole pixels can cut off a partial pixel, so one extra pixel on
                    // each side is invalidated.
                    rect.Inflate(1, 1);
                    base.Invalidate(rect);
                }
            }
        }

        /// <summary>
        /// Attaches the six model change handlers to the newly set model; OnGanttModelChanging
        /// removes the same six.
        /// </summary>
        protected override void OnGanttModelChanged()
        {
            base.OnGanttModelChanged();
            if (GanttModel != null)
            {
                GanttModel.ResourcesChanged += new ResourcesChangeEventHandler(this.ResourcesChanged);
                GanttModel.ResourcesChanging += new ResourcesChangeEventHandler(this.ResourcesChanging);
                GanttModel.ActivitiesChanged += new ActivitiesChangeEventHandler(this.ActivitiesChanged);
                GanttModel.ActivitiesChanging += new ActivitiesChangeEventHandler(this.ActivitiesChanging);
                GanttModel.ReservationsChanging += new ReservationsChangeEventHandler(this.ReservationsChanging);
                GanttModel.ReservationsChanged += new ReservationsChangeEventHandler(this.ReservationsChanged);
            }
        }

        /// <summary>
        /// Mirrors OnGanttModelChanged, removing the handlers from the current model after the base
        /// has run.
        /// </summary>
        protected override void OnGanttModelChanging()
        {
            base.OnGanttModelChanging();
            if (GanttModel != null)
            {
                GanttModel.ResourcesChanged -= new ResourcesChangeEventHandler(this.ResourcesChanged);
                GanttModel.ResourcesChanging -= new ResourcesChangeEventHandler(this.ResourcesChanging);
                GanttModel.ActivitiesChanged -= new ActivitiesChangeEventHandler(this.ActivitiesChanged);
                GanttModel.ActivitiesChanging -= new ActivitiesChangeEventHandler(this.ActivitiesChanging);
                GanttModel.ReservationsChanging -= new ReservationsChangeEventHandler(this.ReservationsChanging);
                GanttModel.ReservationsChanged -= new ReservationsChangeEventHandler(this.ReservationsChanged);
            }
        }

        /// <summary>
        /// Rejects any controller that is not an IReservationRowController before the base stores
        /// it, which the RowController property's cast depends on; null is allowed and detaches the
        /// controller.
        /// </summary>
        protected override void OnGanttRowControllerChanging(IGanttRowController rowController)
        {
            if ((rowController != null) && !(rowController is IReservationRowController))
            {
                throw new NotSupportedException("The row controller must implement IReservationRowController");
            }
            base.OnGanttRowControllerChanging(rowController);
        }

        /// <summary>
        /// Starts a pending interaction on a single left click: on a reservation bar it prepares an
        /// edit, and on empty time area with multi-select and no Shift or Ctrl it prepares a
        /// row-selection drag.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            try
            {
                this._cancelInteraction = false;
                // While an interaction is already running the base mouse-down handling is skipped.
                if (!this.InInteraction())
                {
                    base.OnMouseDown(e);
                }
                // _cancelInteraction may have been set by message 0x1f during base.OnMouseDown; in
                // that case no interaction is prepared.
                if ((!this._cancelInteraction && (e.Button == MouseButtons.Left)) && (e.Clicks == 1))
                {
                    this._clickPoint = new Point(e.X, e.Y);
                    QUAVANIA.Views.Gantt.Windows.Forms.GanttSheet.HitTestInfo info = this.HitTest(this._clickPoint);
                    this._clickTime = info.Date;
                    if (info.Type == QUAVANIA.Views.Gantt.Windows.Forms.GanttSheet.HitTestType.Reservation)
                    {
                        this.OnReservationMouseDown(e, info);
                    }
                    else if (base.TimeRectangle.Contains(this._clickPoint))
                    {
                        this._selectionAnchor = info.Row;
                        bool shiftPressed = (Control.ModifierKeys & Keys.Shift) != Keys.None;
                        bool controlPressed = (Control.ModifierKeys & Keys.Control) != Keys.None;
                        // Shift or Ctrl clicks are left to the base selection logic; only a plain
                        // click on a row arms the drag selection.
                        if (((this._selectionAnchor != -1) && base.MultiSelect) && (!shiftPressed && !controlPressed))
                        {
                            this.SetFlag(2, true);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                UnhandledExceptionEventArgs exceptionArgs = new UnhandledExceptionEventArgs(exception, false);
                this.OnInteractionException(exceptionArgs);
            }
        }

        /// <summary>
        /// Drives the three interaction states: a pending click becomes an edit or selection once
        /// the drag size is exceeded, an edit updates the bar or ghost, a selection extends the row
        /// range, and with no interaction the pointer's hit decides cursor and tooltip.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                base.OnMouseMove(e);
                if (this.GetFlag(2))
                {
                    base.EnsureVisible(base.GetTime(e.X));
                    int deltaX = Math.Abs((int)(e.X - this._clickPoint.X));
                    int deltaY = Math.Abs((int)(e.Y - this._clickPoint.Y));
                    Size dragSize = SystemInformation.DragSize;
                    // Movement up to SystemInformation.DragSize in both axes keeps the interaction
                    // pending, so small jitter during a click does not start a drag.
                    if ((deltaX > dragSize.Width) || (deltaY > dragSize.Height))
                    {
                        if (this._movedReservation != null)
                        {
                            // The edit is only started when the activity is editable and the
                            // chosen action is not None; otherwise the pending flag is simply
                            // cleared and nothing happens until mouse up.
                            bool editable = this.IsActivityEditable(this._movedReservation.Activity) && (this._activityInteractionMode != ActivityBarStyle.EditAction.None);
                            this.SetFlag(2, false);
                            if (editable)
                            {
                                if (this._activityInteractionMode == ActivityBarStyle.EditAction.FromAndToProperties)
                                {
                                    base.SetTemporaryCursor(this.MoveActivityCursor);
                                }
                                this.SetFlag(1, true);
                                // In instant mode the activity is marked as adjusting for the
                                // whole drag; otherwise the ghost is set to the bar's current
                                // interval and drawn.
                                if (this.InstantEditing)
                                {
                                    this._movedReservation.Activity.Adjusting = true;
                                }
                                else
                                {
                                    this.InvalidateActivityGhost();
                                    this._ghostTimeInterval = this._movedReservationBarStyleInfo.Style.GetTimeInterval(this._movedReservation);
                                    this.InvalidateActivityGhost();
                                }
                                base.OnBeginInteraction(EventArgs.Empty);
                            }
                        }
                        else
                        {
                            this.SetFlag(2, false);
                            this.SetFlag(4, true);
                            base.OnBeginInteraction(EventArgs.Empty);
                        }
                    }
                }
                else if (this.GetFlag(1))
                {
                    base.EnsureVisible(base.GetTime(e.X));
                    // Example: the click was at time pixel 130 and the mouse is now at 150, so
                    // offset is 20; a start initially at pixel 100 is moved to pixel 120 before
                    // snapping.
                    double location = base.GetLocation(this._clickTime);
                    double offset = ((double)e.X) - location;
                    // In instant mode the interval is re-read from the reservation because it
                    // changes on each move; in ghost mode the ghost holds the current proposal.
                    DateTimeInterval timeInterval = this.InstantEditing ? this._movedReservationBarStyleInfo.Style.GetTimeInterval(this._movedReservation) : this._ghostTimeInterval;
                    DateTime start = timeInterval.Start;
                    DateTime time = timeInterval.End;
                    switch (this._activityInteractionMode)
                    {
                        case ActivityBarStyle.EditAction.FromAndToProperties:
                        case ActivityBarStyle.EditAction.FromProperty:
                            {
                                double startLocation = base.GetLocation(this._initialTimeInterval.Start);
                                // Moving the whole bar or its start keeps the current duration, so
                                // the end is always the snapped start plus that duration.
                                start = base.SnapTime(base.GetTime((int)(startLocation + offset)), this._movedReservation, this._movedReservationBarStyleInfo.Style, this._activityInteractionMode);
                                time = start.Add(timeInterval.Duration);
                                break;
                            }
                        case ActivityBarStyle.EditAction.ToProperty:
                            {
                                double endLocation = base.GetLocation(this._initialTimeInterval.End);
                                time = base.SnapTime(base.GetTime((int)(endLocation + offset)), this._movedReservation, this._movedReservationBarStyleInfo.Style, this._activityInteractionMode);
                                start = timeInterval.Start;
                                // Only the ghost end is kept from passing the start; in instant
                                // mode the value goes to BeforeEditActivity and the style setter
                                // without that limit.
                                if (!this.InstantEditing && (time < start))
                                {
                                    time = start;
                                }
                                break;
                            }
                    }
                    DateTimeInterval newTimeInterval = new DateTimeInterval(start, time);
                    if (this.InstantEditing)
                    {
                        // Handlers of BeforeEditActivity can cancel the change or alter the action
                        // and interval; the switch applies whatever they leave.
                        BeforeEditActivityEventArgs args = new BeforeEditActivityEventArgs(this._movedReservation.Activity, timeInterval, newTimeInterval, this._movedReservationBarStyleInfo.Style, this._activityInteractionMode);
                        base.OnBeforeEditActivity(args);
                        if (!args.Cancel)
                        {
                            switch (args.Action)
                            {
                                case ActivityBarStyle.EditAction.FromAndToProperties:
                                    this._movedReservationBarStyleInfo.Style.SetFromAndToPropertyValue(this._movedReservation, args.NewTimeInterval);
                                    break;

                                case ActivityBarStyle.EditAction.FromProperty:
                                    this._movedReservationBarStyleInfo.Style.SetFromPropertyValue(this._movedReservation, args.NewTimeInterval.Start);
                                    break;

                                case ActivityBarStyle.EditAction.ToProperty:
                                    this._movedReservationBarStyleInfo.Style.SetToPropertyValue(this._movedReservation, args.NewTimeInterval.End);
                                    break;
                            }
                        }
                        // The interval is read back from the reservation so the tooltip shows what
                        // was actually stored, including the unchanged interval after a cancel.
                        newTimeInterval = this._movedReservationBarStyleInfo.Style.GetTimeInterval(this._movedReservation);
                    }
                    else
                    {
                        this.InvalidateActivityGhost();
                        this._ghostTimeInterval = newTimeInterval;
                        this.InvalidateActivityGhost();
                    }
                    EditingToolTip.Update((Control)this, this._activityInteractionMode, newTimeInterval);
                    if (base.CanInvalidate)
                    {
                        // Update paints the invalidated areas right away so the bar follows the
                        // mouse without waiting for the message queue.
                        this.Update();
                    }
                }
                else if (this.GetFlag(4))
                {
                    // Converts the pointer Y into a row index in content coordinates, then clamps
                    // it to the first or last row so dragging above or below the sheet still
                    // selects to the edge.
                    int index = this.RowIndexFromPosition((e.Y + this.VerticalOffset) - base.TimeRectangle.Y);
                    if (index < 0)
                    {
                        index = 0;
                    }
                    else if (index >= base.RowCount)
                    {
                        index = base.RowCount - 1;
                    }
                    this.RowController.SetSelectionInterval(this._selectionAnchor, index);
                    // FirstVisibleRowAdjusting is set only around EnsureRowVisible and then
                    // restored to its saved value, so scrolling during the drag is flagged as an
                    // adjustment.
                    bool firstVisibleRowAdjusting = this.RowController.FirstVisibleRowAdjusting;
                    this.RowController.FirstVisibleRowAdjusting = true;
                    this.EnsureRowVisible(index);
                    this.RowController.FirstVisibleRowAdjusting = firstVisibleRowAdjusting;
                    if (base.CanInvalidate)
                    {
                        this.Update();
                    }
                }
                else
                {
                    QUAVANIA.Views.Gantt.Windows.Forms.GanttSheet.HitTestInfo hitInfo = this.HitTest(new Point(e.X, e.Y));
                    switch (hitInfo.Type)
                    {
                        case QUAVANIA.Views.Gantt.Windows.Forms.GanttSheet.HitTestType.None:
                            // Off any bar, the tooltip, the remembered tooltip style and the
                            // cursor are all reset.
                            base._tooltip.SetToolTip(this, null);
                            base._tooltipObject = null;
                            base.RestoreCursor();
                            break;

                        case QUAVANIA.Views.Gantt.Windows.Forms.GanttSheet.HitTestType.Reservation:
                            this.OnReservationMouseMove(e, hitInfo);
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                UnhandledExceptionEventArgs exceptionArgs = new UnhandledExceptionEventArgs(exception, false);
                this.OnInteractionException(exceptionArgs);
            }
        }

        /// <summary>
        /// Ends any interaction on left button release and applies a ghost edit.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            try
            {
                base.OnMouseUp(e);
                if (e.Button == MouseButtons.Left)
                {
                    this.StopInteraction();
                }
            }
            catch (Exception exception)
            {
                UnhandledExceptionEventArgs exceptionArgs = new UnhandledExceptionEventArgs(exception, false);
                this.OnInteractionException(exceptionArgs);
            }
        }

        /// <summary>
        /// Paints the rows through the base, then overlays the ghost rectangle of a running edit.
        /// </summary>
        [SecurityPermission(SecurityAction.Assert, Unrestricted=true)]
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            this.PaintCurrentInteraction(pe.Graphics);
        }

        /// <summary>
        /// Prepares an edit on mouse down: makes the pressed row current, picks the edit action
        /// from the style at the hit point and, when editable, records the reservation, its style,
        /// its starting interval and the bar bounds.
        /// </summary>
        private void OnReservationMouseDown(MouseEventArgs e, QUAVANIA.Views.Gantt.Windows.Forms.GanttSheet.HitTestInfo hti)
        {
            if (base.CanEditActivities)
            {
                IReservation reservation = hti.Reservation;
                this.RowController.CurrentRow = this.RowController.IndexOfRow(reservation);
                this._activityInteractionMode = this.GetStyleEditAction(reservation, hti);
                if (this.IsActivityEditable(reservation.Activity) && (this._activityInteractionMode != ActivityBarStyle.EditAction.None))
                {
                    this._movedReservation = reservation;
                    this._movedReservationBarStyleInfo = hti.StyleInfo;
                    this._initialTimeInterval = this._movedReservationBarStyleInfo.Style.GetTimeInterval(this._movedReservation);
                    this._clickedActivityBarBounds = this.GetStrictReservationBounds(reservation, this._movedReservationBarStyleInfo.Style, hti.Row);
                    // The ghost starts at the current interval so a click without a drag leaves it
                    // unchanged.
                    this._ghostTimeInterval = this._initialTimeInterval;
                    if (!this.InstantEditing)
                    {
                        this.InvalidateActivityGhost();
                    }
                    this.SetFlag(2, true);
                    // The timeline is set to adjusting for the whole interaction; StopInteraction
                    // restores the saved value.
                    this._oldTimeLineAdjusting = this.TimeLine.Adjusting;
                    this.TimeLine.Adjusting = true;
                    if (this.ShowEditingToolTips && this._movedReservationBarStyleInfo.Style.ShowEditingToolTip)
                    {
                        // The editing tooltip is anchored at the mouse X and the pressed row's top
                        // position.
                        EditingToolTip.ShowToolTip(this, this._movedReservation, new Point(e.X, base.GetRowPosition(hti.Row)), this._movedReservationBarStyleInfo.Style, this._activityInteractionMode, this._initialTimeInterval);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the cursor from the style's edit action when the activity can be edited, and
        /// refreshes the tooltip only when the pointer moved onto a different style than the one
        /// last used.
        /// </summary>
        private void OnReservationMouseMove(MouseEventArgs e, QUAVANIA.Views.Gantt.Windows.Forms.GanttSheet.HitTestInfo hti)
        {
            IReservation reservation = hti.Reservation;
            IActivity activity = reservation.Activity;
            if (base.CanEditActivities && this.IsActivityEditable(activity))
            {
                ActivityBarStyle.EditAction styleEditAction = this.GetStyleEditAction(reservation, hti);
                Cursor styleCursor = this.GetStyleCursor(reservation, hti.StyleInfo.Style, styleEditAction);
                if (styleCursor != null)
                {
                    base.SetTemporaryCursor(styleCursor);
                }
                else
                {
                    base.RestoreCursor();
                }
            }
            else
            {
                base.RestoreCursor();
            }
            if (base.ShowTooltips && (base._tooltipObject != hti.StyleInfo.style))
            {
                base._tooltip.Active = false;
                string activityToolTip = null;
                // With style tooltips on, text comes from the style only if that style allows
                // tooltips; otherwise the activity's own tooltip text is used.
                if (base.EnableStyleToolTips)
                {
                    if (hti.StyleInfo.style.ShowToolTip)
                    {
                        activityToolTip = this.GetStyleToolTip(reservation, hti.StyleInfo.Style);
                    }
                }
                else
                {
                    activityToolTip = this.GetActivityToolTip(activity);
                }
                // A null or empty text clears the tooltip instead of showing an empty one.
                if ((activityToolTip != null) && (activityToolTip.Length != 0))
                {
                    base._tooltip.SetToolTip(this, activityToolTip);
                    base._tooltip.Active = true;
                }
                else
                {
                    base._tooltip.SetToolTip(this, null);
                }
                // Remembering the style avoids rebuilding the tooltip on every move over the same
                // bar.
                base._tooltipObject = hti.StyleInfo.style;
            }
        }

        private void PaintCurrentInteraction(Graphics g)
        {
            this.PaintEditInteractionGhost(g);
        }

        /// <summary>
        /// The ghost is drawn only in ghost mode, both while the click is pending and while
        /// dragging.
        /// </summary>
        private void PaintEditInteractionGhost(Graphics g)
        {
            if (this.GetFlag(2) || this.GetFlag(1))
            {
                if (!this.InstantEditing)
                {
                    Rectangle activityGhostBounds = this.GetActivityGhostBounds();
                    this.PaintHightLightedRectangle(g, activityGhostBounds);
                }
            }
        }

        /// <summary>
        /// Draws a 2-pixel, 50% hatched outline in the window text color; shrinking the rectangle
        /// by one pixel keeps the stroke inside it.
        /// </summary>
        private void PaintHightLightedRectangle(Graphics g, Rectangle rect)
        {
            using (Pen pen = new Pen(new HatchBrush(HatchStyle.Percent50, SystemColors.WindowText, Color.Transparent), 2f))
            {
                rect.Inflate(-1, -1);
                g.DrawRectangle(pen, rect);
            }
        }

        /// <summary>
        /// Paints one row by handing a paint context for its reservation to the style collection;
        /// rows without a reservation or without styles are left blank.
        /// </summary>
        protected internal override void PaintRow(Graphics g, int rowIndex, Rectangle rowBounds, Font font, Brush fore, Brush back, bool rightToLeft)
        {
            IReservation reservation = this.GetReservationAt(rowIndex);
            if (reservation != null)
            {
                ActivityBarStyleCollection activityBarStyles = base.GetActivityBarStyles(reservation);
                ActivityBarStyle.ActivityBarStylePaintContext context = new ActivityBarStyle.ActivityBarStylePaintContext(this, rowIndex, reservation, font, fore, back, rowBounds.Y);
                if (activityBarStyles != null)
                {
                    activityBarStyles.Paint(g, context);
                }
            }
        }

        /// <summary>
        /// Clears the remembered tooltip style first, because the reservation it referred to may
        /// have changed or gone.
        /// </summary>
        private void ReservationsChanged(object sender, ReservationsChangeEventArgs e)
        {
            this._tooltipObject = null;
            switch (e.Action)
            {
                case ReservationsAction.Add:
                    // Added reservations only get their style cache reset here; no area is
                    // invalidated for them in this handler.
                    foreach (IReservation reservation in e.Reservations)
                    {
                        this.ResetActivityBarStyleCache(reservation);
                    }
                    break;

                case ReservationsAction.Set:
                    this.ResetActivityBarStyleCache(e.Reservation);
                    this.InvalidateReservation(e.Reservation);
                    break;

                case ReservationsAction.Remove:
                    break;

                // Any other action resets the whole style cache and repaints the whole sheet.
                default:
                    this.ResetActivityBarStylesCache();
                    this.InternalInvalidate();
                    break;
            }
        }

        /// <summary>
        /// Invalidates the old area of a reservation before a set so its former position is
        /// repainted too.
        /// </summary>
        private void ReservationsChanging(object sender, ReservationsChangeEventArgs e)
        {
            if (e.Action == ReservationsAction.Set)
            {
                this.InvalidateReservation(e.Reservation);
            }
        }

        /// <summary>
        /// Same rule as ActivitiesChanged, applied to the reservations of a changed resource: fewer
        /// than 20 are handled one by one, 20 or more trigger a full reset and repaint.
        /// </summary>
        private void ResourcesChanged(object sender, ResourcesChangeEventArgs e)
        {
            if (e.Action == ResourcesAction.Set)
            {
                if (e.Resource.Reservations.Count < 20)
                {
                    foreach (IReservation reservation in e.Resource.Reservations)
                    {
                        this.ResetActivityBarStyleCache(reservation);
                        this.InvalidateReservation(reservation);
                    }
                }
                else
                {
                    this.ResetActivityBarStylesCache();
                    this.InternalInvalidate();
                }
            }
        }

        /// <summary>
        /// Before a resource changes, the old areas of up to 19 reservations are invalidated;
        /// larger sets rely on the full repaint in ResourcesChanged.
        /// </summary>
        private void ResourcesChanging(object sender, ResourcesChangeEventArgs e)
        {
            if (e.Action == ResourcesAction.Set)
            {
                if (e.Resource.Reservations.Count < 20)
                {
                    foreach (IReservation reservation in e.Resource.Reservations)
                    {
                        this.InvalidateReservation(reservation);
                    }
                }
            }
        }

        private void SetFlag(ushort flag, bool value)
        {
            if (value)
            {
                this._flags |= flag;
            }
            else
            {
                // Clears the bits by masking with the complement, cast back to ushort because the
                // operators work on int.
                this._flags = (ushort) (this._flags & ~flag);
            }
        }

        /// <summary>
        /// Stopping from a mouse release applies a pending ghost edit.
        /// </summary>
        private void StopInteraction()
        {
            this.StopInteraction(true);
        }

        /// <summary>
        /// Clears whichever interaction is active; validate false discards a ghost edit instead of
        /// proposing it through BeforeEditActivity.
        /// </summary>
        private void StopInteraction(bool validate)
        {
            bool endInteraction = false;
            try
            {
                // A click that never passed the drag size only undoes the mouse-down setup; no
                // edit is applied and no end event is raised, since no begin event was.
                if (this.GetFlag(2))
                {
                    this.SetFlag(2, false);
                    this.TimeLine.Adjusting = this._oldTimeLineAdjusting;
                    this.InvalidateActivityGhost();
                    this._movedReservation = null;
                    this._movedReservationBarStyleInfo.Reset();
                }
                else if (this.GetFlag(1))
                {
                    endInteraction = true;
                    this.SetFlag(1, false);
                    this.TimeLine.Adjusting = this._oldTimeLineAdjusting;
                    if (this.InstantEditing)
                    {
                        this._movedReservation.Activity.Adjusting = false;
                    }
                    else
                    {
                        this.InvalidateActivityGhost();
                        if (validate)
                        {
                            // The proposal goes from the interval at drag start to the final ghost
                            // interval, and handlers may cancel or change it before the style
                            // setter writes it.
                            BeforeEditActivityEventArgs args = new BeforeEditActivityEventArgs(this._movedReservation.Activity, this._initialTimeInterval, this._ghostTimeInterval, this._movedReservationBarStyleInfo.Style, this._activityInteractionMode);
                            base.OnBeforeEditActivity(args);
                            if (!args.Cancel)
                            {
                                switch (args.Action)
                                {
                                    case ActivityBarStyle.EditAction.FromAndToProperties:
                                        this._movedReservationBarStyleInfo.Style.SetFromAndToPropertyValue(this._movedReservation, args.NewTimeInterval);
                                        break;

                                    case ActivityBarStyle.EditAction.FromProperty:
                                        this._movedReservationBarStyleInfo.Style.SetFromPropertyValue(this._movedReservation, args.NewTimeInterval.Start);
                                        break;

                                    case ActivityBarStyle.EditAction.ToProperty:
                                        this._movedReservationBarStyleInfo.Style.SetToPropertyValue(this._movedReservation, args.NewTimeInterval.End);
                                        break;
                                }
                            }
                        }
                    }
                    this._movedReservation = null;
                    this._movedReservationBarStyleInfo.Reset();
                }
                else if (this.GetFlag(4))
                {
                    // Selection drags also raised a begin event, so an end event is raised for
                    // them.
                    endInteraction = true;
                    this._selectionAnchor = -1;
                    this.SetFlag(4, false);
                }
            }
            finally
            {
                // The editing tooltip is always hidden, and the end event is raised even if
                // applying the edit throws.
                EditingToolTip.HideToolTip(this);
                if (endInteraction)
                {
                    base.OnEndInteraction(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Message 0x1f aborts a running interaction without applying it, repaints the sheet and
        /// blocks a pending mouse down from starting one; message 0x7b is swallowed while an
        /// interaction runs.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x1f)
            {
                if (this.InInteraction())
                {
                    this.StopInteraction(false);
                    base.InternalInvalidate();
                }
                this._cancelInteraction = true;
            }
            else if ((m.Msg == 0x7b) && this.InInteraction())
            {
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Style hit information of the bar being edited; reset when the interaction stops.
        /// </summary>
        [Browsable(false)]
        public ActivityBarStyle.HitTestInfo InteractiveBarStyleInfo
        {
            get
            {
                return this._movedReservationBarStyleInfo;
            }
        }

        /// <summary>
        /// Reservation being edited, or null when no edit is prepared or running.
        /// </summary>
        [Browsable(false)]
        public IReservation InteractiveReservation
        {
            get
            {
                return this._movedReservation;
            }
        }

        /// <summary>
        /// Adds row heights from the first visible row and returns the first row whose bottom
        /// passes the time area height; if all rows fit it returns RowCount. Example: rows 20 high
        /// in a 50-pixel area from row 0 reach 20, 40, 60, so 2 is returned.
        /// </summary>
        private int LastVisibleRow
        {
            get
            {
                int height = base.TimeRectangle.Height;
                int totalHeight = 0;
                int rowCount = base.RowCount;
                int i;
                for (i = this.FirstVisibleRow; i < rowCount; i++)
                {
                    totalHeight += this.GetRowHeight(i);
                    if (totalHeight > height)
                    {
                        return i;
                    }
                }
                return i;
            }
        }

        /// <summary>
        /// Typed view of the base controller; the cast relies on OnGanttRowControllerChanging
        /// refusing controllers of other types.
        /// </summary>
        [Category("Data"), Description("The row controller for this reservation sheet."), DefaultValue((string) null)]
        public IReservationRowController RowController
        {
            get
            {
                return (IReservationRowController) base.RowController;
            }
            set
            {
                base.RowController = value;
            }
        }

        /// <summary>
        /// Row collection bound to this sheet, created in the constructor; it adds nothing to the
        /// base collection.
        /// </summary>
        private class ReservationSheetRowCollection : QUAVANIA.Views.Gantt.Windows.Forms.GanttSheet.GanttSheetRowCollection
        {
            public ReservationSheetRowCollection(ReservationSheet sheet) : base(sheet)
            {
            }
        }
    }
}
