/*
 * Renders a Gantt sheet in which each row shows one activity's bars, draws the constraint links
 * between activities, and turns mouse drags into edits of an activity's time interval, new
 * constraints or row selections. Model notifications flow into the ActivitiesChanged,
 * ConstraintsChanged and ReservationsChanged handlers and their Changing counterparts. These reset
 * style caches, keep the constraint cache in step and invalidate only the screen areas affected. A
 * mouse press records the click state and sets a pending flag. Once the drag passes the system
 * drag size, OnMouseMove turns it into a move, a constraint creation or a selection, and
 * StopInteraction commits or discards it on release. All interaction state lives in the _flags bit
 * set and the _interaction and _constraintCreation fields, which OnPaint reads to draw the ghost
 * rectangle and the rubber-band line above the rows and links.
 */
namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    using QUAVANIA.Views.Gantt.Data;
    using QUAVANIA.Views.Gantt.Windows.Forms.Printing;
    using QUAVANIA.Views.Internal.Drawing;
    using QUAVANIA.Views.Internal.Expressions;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Printing;
    using System.Globalization;
    using System.Security.Permissions;
    using System.Windows.Forms;

    /// <summary>
    /// A GanttSheet whose rows are activities supplied by an IActivityRowController; each row is
    /// painted by the activity's bar style collection, and links between rows come from the model's
    /// constraints.
    /// </summary>
    [Description("Displays a chart where each line displays an activity bar along the time. The component must be connected to an activity table.")]
    public class ActivitySheet : GanttSheet
    {
        /// <summary>
        /// Which part of the pressed bar the drag changes (both ends, start or end), taken from the
        /// style at mouse down; it selects the branch taken in OnMouseMove and in StopInteraction.
        /// </summary>
        private ActivityBarStyle.EditAction _activityInteractionMode;
        /// <summary>
        /// Holds constraints for painting and hit testing by visible row range; the constraint
        /// handlers keep it in step, and it is cleared whenever the model or the row collection
        /// changes.
        /// </summary>
        private ConstraintsCache _cache;
        /// <summary>
        /// Set by WndProc when its first handled message arrives and reset at the start of
        /// OnMouseDown; when it is set after base.OnMouseDown has run, the press does not start an
        /// interaction.
        /// </summary>
        private bool _cancelInteraction;
        /// <summary>
        /// Bounds of the pressed bar for its single style. The ghost rectangle reuses its Y and
        /// height, and a move counts as aborted once the pointer strays vertically more than three
        /// times this height.
        /// </summary>
        private RectangleF _clickedActivityBarBounds;
        /// <summary>
        /// Press point; drag distances are measured from it against SystemInformation.DragSize, and
        /// the rubber-band line starts at its Y.
        /// </summary>
        private Point _clickPoint;
        /// <summary>
        /// Time under the press point; the horizontal drag offset is measured from this time's
        /// current pixel location, so the offset stays right if the sheet scrolls during the drag.
        /// </summary>
        private DateTime _clickTime;
        /// <summary>
        /// VerticalOffset at press time, so the rubber-band line's start can be shifted by however
        /// far the sheet has scrolled since.
        /// </summary>
        private int _clickVerticalOffset;
        /// <summary>
        /// Activity under the pointer during constraint creation, never the source itself; null
        /// when there is none, and then the release creates nothing.
        /// </summary>
        private IActivity _constraintCreationDestination;
        private ActivityBarStyle.HitTestInfo _constraintCreationDestinationBarStyleInfo;
        /// <summary>
        /// Time and client Y under the pointer during constraint creation; together they give the
        /// end point of the rubber-band line.
        /// </summary>
        private DateTime _constraintCreationTime;
        private int _constraintCreationY;
        /// <summary>
        /// Default tooltip expression text, parsed by Expression and evaluated against the hovered
        /// constraint; ShouldSerializeConstraintToolTip compares the current text with it.
        /// </summary>
        private static string _defaultConstraintToolTip = "$constraint + ' : ' + Type + '\\n' + $from + ' : ' + FromActivity + '\\n' + $to + ' : ' + ToActivity";
        private ConstraintLinkStyle _constraintLinkStyle;
        private Color _constraintsColor;
        private bool _constraintsOwnerDraw;
        /// <summary>
        /// One args object per sheet, reused for every owner-drawn link; Initialize fills it before
        /// the event and Clean empties it after.
        /// </summary>
        private DrawConstraintLinkEventArgs _constraintsOwnerDrawArgs;
        private HitTestConstraintLinkEventArgs _constraintsOwnerHitTestArgs;
        private string _constraintTooltip;
        /// <summary>
        /// Evaluation context reused by every GetConstraintToolTip call; it is created on first use
        /// and points at a constraint only for the length of one evaluation.
        /// </summary>
        private GanttEvaluationContext _constraintTooltipContext;
        private Expression _constraintTooltipExpression;
        private Cursor _createConstraintCursor;
        /// <summary>
        /// Bit set for the Flag constants below: one bit holds the CanCreateConstraint setting, and
        /// the others hold the interaction state read by InInteraction, the paint methods and
        /// StopInteraction.
        /// </summary>
        private ushort _flags;
        /// <summary>
        /// Interval drawn as the hatched ghost when edits are not instant; StopInteraction commits
        /// this interval on release.
        /// </summary>
        private DateTimeInterval _ghostTimeInterval;
        /// <summary>
        /// Interval of the pressed style at mouse down. Drag positions are offset from its start or
        /// end, and it is passed as the old interval to BeforeEditActivity on release.
        /// </summary>
        private DateTimeInterval _initialTimeInterval;
        internal const float constraintLinkOffset = 10f;
        private IActivity _interactionActivity;
        private ActivityBarStyle.HitTestInfo _interactionActivityBarStyleInfo;
        /// <summary>
        /// Keys into the control's Events list for the property-changed events; each is a distinct
        /// object, so handlers for different events are never mixed.
        /// </summary>
        private static readonly object EventCanCreateConstraintChanged = new object();
        private static readonly object EventConstraintLinkStyleChanged = new object();
        private static readonly object EventConstraintsColorChanged = new object();
        private static readonly object EventConstraintsOwnerDrawChanged = new object();
        private static readonly object EventConstraintTooltipChanged = new object();
        private static readonly object EventCreateConstraintCursorChanged = new object();
        /// <summary>
        /// Bits of _flags. The code below uses the literal values: 1 moving an activity, 2 may
        /// create constraints, 4 creating a constraint, 8 press waiting for a drag, 0x10 move
        /// aborted, 0x20 selecting rows.
        /// </summary>
        private const ushort FlagCanCreateConstraint = 2;
        private const ushort FlagCreatingConstraint = 4;
        private const ushort FlagInteractionStart = 8;
        private const ushort FlagMoveAborted = 0x10;
        private const ushort FlagMovingActivity = 1;
        private const ushort FlagSelectingRows = 0x20;
        private const int HitTestLineDelta = 2;
        private const int linkArrowSize = 6;
        /// <summary>
        /// TimeLine.Adjusting as it was before a bar press set it to true; it is put back when the
        /// interaction stops.
        /// </summary>
        private bool _oldTimeLineAdjusting;
        /// <summary>
        /// Row where a row-selection drag began; -1 when no anchor is set.
        /// </summary>
        private int _selectionAnchor;

        [Category("Behavior"), Description("Event fired before a constraint is created using the mouse.")]
        public event BeforeCreateConstraintEventHandler BeforeCreateConstraint;

        /// <summary>
        /// Stored in the control's Events list under a private key instead of a delegate field;
        /// OnCanCreateConstraintChanged raises it through FireEvent, and the other property-changed
        /// events work the same way.
        /// </summary>
        [Description("Occurs when the CanCreateConstraint property is changed on the control."), Category("Property Changed")]
        public event EventHandler CanCreateConstraintChanged
        {
            add
            {
                this.Events.AddHandler(EventCanCreateConstraintChanged, value);
            }
            remove
            {
                this.Events.RemoveHandler(EventCanCreateConstraintChanged, value);
            }
        }

        [Description("Occurs when the ConstraintLinkStyle property is changed on the control."), Category("Property Changed")]
        public event EventHandler ConstraintLinkStyleChanged
        {
            add
            {
                this.Events.AddHandler(EventConstraintLinkStyleChanged, value);
            }
            remove
            {
                this.Events.RemoveHandler(EventConstraintLinkStyleChanged, value);
            }
        }

        [Description("Occurs when the ConstraintsColor property is changed on the control."), Category("Property Changed")]
        public event EventHandler ConstraintsColorChanged
        {
            add
            {
                this.Events.AddHandler(EventConstraintsColorChanged, value);
            }
            remove
            {
                this.Events.RemoveHandler(EventConstraintsColorChanged, value);
            }
        }

        [Description("Occurs when the ConstraintsOwnerDraw property is changed on the control."), Category("Property Changed")]
        public event EventHandler ConstraintsOwnerDrawChanged
        {
            add
            {
                this.Events.AddHandler(EventConstraintsOwnerDrawChanged, value);
            }
            remove
            {
                this.Events.RemoveHandler(EventConstraintsOwnerDrawChanged, value);
            }
        }

        [Category("Property Changed"), Description("Occurs when the ConstraintToolTip property is changed on the control.")]
        public event EventHandler ConstraintToolTipChanged
        {
            add
            {
                this.Events.AddHandler(EventConstraintTooltipChanged, value);
            }
            remove
            {
                this.Events.RemoveHandler(EventConstraintTooltipChanged, value);
            }
        }

        [Category("Property Changed"), Description("Occurs when the CreateConstraintCursor property is changed on the control.")]
        public event EventHandler CreateConstraintCursorChanged
        {
            add
            {
                this.Events.AddHandler(EventCreateConstraintCursorChanged, value);
            }
            remove
            {
                this.Events.RemoveHandler(EventCreateConstraintCursorChanged, value);
            }
        }

        [Category("Behavior"), Description("Occurs when the activity sheet draws constraint links in owner draw mode.")]
        public event DrawConstraintLinkEventHandler DrawConstraintLink;

        [Category("Behavior"), Description("Occurs when the activity sheet does hit testing on constraint links in owner draw mode.")]
        public event HitTestConstraintLinkEventHandler HitTestConstraintLink;

        /// <summary>
        /// Sets the defaults before any model is attached: blue links, the direct link style, the
        /// link cursor, no selection anchor, and the default tooltip already parsed into an
        /// expression. CanCreateConstraint is set through its property, which sets bit 2 and raises
        /// the changed event. _rows is replaced with a collection that clears the constraint cache
        /// on every change.
        /// </summary>
        public ActivitySheet()
        {
            this._constraintsColor = Color.Blue;
            this._constraintLinkStyle = ConstraintLinkStyle.Direct;
            this._createConstraintCursor = GanttSheet.LinkCursor;
            this._selectionAnchor = -1;
            this._constraintsOwnerDrawArgs = new DrawConstraintLinkEventArgs();
            this._constraintsOwnerHitTestArgs = new HitTestConstraintLinkEventArgs();
            this._rows = new ActivitySheetRowCollection(this);
            this._constraintTooltip = _defaultConstraintToolTip;
            this._constraintTooltipExpression = new Expression(this._constraintTooltip);
            this.CanCreateConstraint = true;
            this._cache = new ConstraintsCache(this);
        }

        /// <summary>
        /// Handles a model change after it has happened. The cached tooltip target is cleared so
        /// the next hover rebuilds the tooltip. An interaction whose activity has left the model is
        /// stopped with validation, which can still raise the before-create or before-edit events.
        /// </summary>
        private void ActivitiesChanged(object sender, ActivitiesChangeEventArgs e)
        {
            this._tooltipObject = null;
            if ((this._interactionActivity != null) && !this._interactionActivity.IsInModel)
            {
                this.StopInteraction();
            }
            switch (e.Action)
            {
                // Removal only drops cached bar styles, recursively for children; this branch
                // invalidates nothing.
                case ActivitiesAction.Remove:
                    this.ActivitiesRemoved(e.Children);
                    return;

                // A cell edit resets that activity's style cache so its styles are resolved again
                // on the next paint. Repainting is skipped while the activity is Adjusting; during
                // a move, Update paints at once so the bar follows the pointer.
                case ActivitiesAction.ModifyCell:
                    this.ResetActivityBarStyleCache(e.Activity);
                    if (!e.Activity.Adjusting)
                    {
                        this.InvalidateActivity(e.Activity);
                        if (this.GetFlag(1) && this.CanInvalidate)
                        {
                            base.Update();
                        }
                    }
                    return;

                case ActivitiesAction.Insert:
                    return;

                // Any other action resets all style caches and repaints the whole sheet.
                default:
                    this.ResetActivityBarStylesCache();
                    this.InternalInvalidate();
                    return;
            }
        }

        /// <summary>
        /// Runs before the model changes. A cell edit invalidates the activity's current area here,
        /// and ActivitiesChanged invalidates the new one, so both the old and the new position are
        /// repainted.
        /// </summary>
        private void ActivitiesChanging(object sender, ActivitiesChangeEventArgs e)
        {
            if (e.Action == ActivitiesAction.ModifyCell)
            {
                this.InvalidateActivity(e.Activity);
            }
        }

        /// <summary>
        /// Walks the removed activities and their children depth first, dropping cached styles; an
        /// empty child list ends the recursion.
        /// </summary>
        private void ActivitiesRemoved(ICollection activities)
        {
            foreach (IActivity activity in activities)
            {
                this.ResetActivityBarStyleCache(activity);
                if (((ICollection)activity.ChildActivities).Count != 0)
                {
                    this.ActivitiesRemoved(activity.ChildActivities);
                }
            }
        }

        /// <summary>
        /// Clamps every point in place to the time rectangle grown by 2 pixels and reports whether
        /// the whole polyline lay beyond one side. flag, flag2, flag3 and flag4 track all-left,
        /// all-above, all-right and all-below, and each turns false as soon as one point is not on
        /// that side. Example with Y in range and X running 0..500: points at X 600 and 700 keep
        /// all-right true, so the method returns true and the caller skips drawing. Points at 400
        /// and 700 return false, after 700 has been moved to 502.
        /// </summary>
        private bool ClipLinkPoints(PointF[] points)
        {
            bool flag = true;
            bool flag2 = true;
            bool flag3 = true;
            bool flag4 = true;
            Rectangle rect = base.TimeRectangle;
            rect.Inflate(2, 2);
            int num = points.Length;
            int x = rect.X;
            int y = rect.Y;
            int right = rect.Right;
            int bottom = rect.Bottom;
            for (int i = 0; i < num; i++)
            {
                if (points[i].X < x)
                {
                    points[i].X = x;
                    flag3 = false;
                }
                else
                {
                    flag = false;
                    if (points[i].X > right)
                    {
                        points[i].X = (float)right;
                    }
                    else
                    {
                        flag3 = false;
                    }
                }
                if (points[i].Y < y)
                {
                    points[i].Y = y;
                    flag4 = false;
                }
                else
                {
                    flag2 = false;
                    if (points[i].Y > bottom)
                    {
                        points[i].Y = (float)bottom;
                    }
                    else
                    {
                        flag4 = false;
                    }
                }
            }
            // Drawing goes ahead only when no single side holds every point, so a link that
            // crosses the rectangle is still drawn, with its points clamped.
            if (((!flag && !flag3) && !flag2) && !flag4)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Keeps the constraint cache and the screen in step after a model change. For batches of
        /// 20 or more, one full repaint replaces the per-link invalidations. For example, inserting
        /// 25 constraints adds 25 cache entries and repaints once, while inserting 5 adds 5 entries
        /// and invalidates 5 link areas.
        /// </summary>
        private void ConstraintsChanged(object sender, ConstraintsChangeEventArgs e)
        {
            this._tooltipObject = null;
            ConstraintsAction action = e.Action;
            switch (action)
            {
                case ConstraintsAction.Insert:
                    if (e.Constraints.Length >= 20)
                    {
                        this.InternalInvalidate();
                    }
                    foreach (IConstraint constraint2 in e.Constraints)
                    {
                        this._cache.Add(constraint2);
                        if (e.Constraints.Length < 20)
                        {
                            this.InvalidateConstraint(constraint2);
                        }
                    }
                    return;

                // A cell edit invalidates the link's new area; ConstraintsChanging already
                // invalidated the old one.
                case ConstraintsAction.ModifyCell:
                    this.InvalidateConstraint(e.Constraint);
                    return;

                // Clear empties the cache and repaints everything. Remove has no case here because
                // ConstraintsChanging handles it, and any other action is ignored.
                case ConstraintsAction.Clear:
                    this.InvalidateConstraintsCache();
                    this.InternalInvalidate();
                    return;
            }
        }

        /// <summary>
        /// Runs before a model change. A cell edit invalidates the link's current area. A removal
        /// invalidates each link, or the whole sheet for 20 or more, and then drops the link from
        /// the cache. Other actions do nothing here.
        /// </summary>
        private void ConstraintsChanging(object sender, ConstraintsChangeEventArgs e)
        {
            ConstraintsAction action = e.Action;
            if (action != ConstraintsAction.Remove)
            {
                if (action != ConstraintsAction.ModifyCell)
                {
                    return;
                }
                this.InvalidateConstraint(e.Constraint);
            }
            else
            {
                if (e.Constraints.Length >= 20)
                {
                    this.InternalInvalidate();
                }
                foreach (IConstraint constraint2 in e.Constraints)
                {
                    if (e.Constraints.Length < 20)
                    {
                        this.InvalidateConstraint(constraint2);
                    }
                    this._cache.Remove(constraint2);
                }
                return;
            }
        }

        /// <summary>
        /// Links are hidden only when the style is None; the bounds, hit-test and invalidation
        /// methods check this first, so hidden links cost no measuring.
        /// </summary>
        private bool ConstraintsVisible() => 
            (this.ConstraintLinkStyle != ConstraintLinkStyle.None);

        /// <summary>
        /// Adds five default styles in this order: a normal bar with reservations text, an overdue
        /// bar, a progress overlay, a summary bar and a milestone. The overdue condition embeds the
        /// date at the moment this runs, formatted M/d/yyyy with the invariant culture so the text
        /// does not depend on the current culture. The threshold is fixed in the string and does
        /// not advance afterwards.
        /// </summary>
        protected override void CreateDefaultBarStyles()
        {
            ActivityBarStyle style = new ActivityBarStyle();
            style.RightText.Value = "Reservations";
            style.Name = GanttResourceManager.GetString("ActivityStyleName");
            style.StyleFor = "Normal";
            base.ActivityBarStyles.Add(style);
            style = new ActivityBarStyle();
            style.Name = GanttResourceManager.GetString("OverdueStyleName");
            style.Bar.Color = Color.OrangeRed;
            style.StyleFor = string.Format("Normal && (EndTime<=#{0}#) && (WorkComplete<1)", DateTime.Now.ToString("M/d/yyyy", CultureInfo.InvariantCulture));
            base.ActivityBarStyles.Add(style);
            style = new ActivityBarStyle();
            style.Name = GanttResourceManager.GetString("ProgressStyleName");
            style.StyleFor = "Normal";
            // The progress overlay ends at the WorkComplete property and shows PercentCursor; its
            // start cannot be dragged, so only its end can be edited.
            style.ToProperty = "WorkComplete";
            style.Bar.Color = Color.LightGray;
            style.ToPropertyCursor = GanttSheet.PercentCursor;
            style.CanEditFromProperty = false;
            base.ActivityBarStyles.Add(style);
            style = new ActivityBarStyle();
            style.Name = GanttResourceManager.GetString("SummaryStyleName");
            style.StyleFor = "IsSummary";
            style.Bar.Color = Color.Brown;
            style.Bar.BorderColor = Color.Brown;
            style.Bar.BottomMargin = 0.5f;
            style.StartSymbol.Color = Color.Brown;
            style.StartSymbol.BorderColor = Color.Brown;
            style.EndSymbol.Color = Color.Brown;
            style.EndSymbol.BorderColor = Color.Brown;
            style.StartSymbol.Shape = BarSymbolShape.DownPentagon;
            style.EndSymbol.Shape = BarSymbolShape.DownPentagon;
            base.ActivityBarStyles.Add(style);
            style = new ActivityBarStyle();
            style.Name = GanttResourceManager.GetString("MilestoneStyleName");
            // A milestone's end is read from StartTime, and the diamond start symbol marks it; the
            // right text shows the start time.
            style.ToProperty = "StartTime";
            style.StyleFor = "Milestone";
            style.Bar.TopMargin = 1f;
            style.RightText.Value = "{StartTime:m}";
            style.StartSymbol.Color = Color.Brown;
            style.StartSymbol.BorderColor = Color.Brown;
            style.StartSymbol.Shape = BarSymbolShape.Diamond;
            base.ActivityBarStyles.Add(style);
        }

        protected override ITimeRange CreateDefaultTimeRange() => 
            new ActivitiesTimeRange(base.GanttModel);

        /// <summary>
        /// Looks up the handler stored under key in the Events list and invokes it with this sheet
        /// as sender; nothing happens when no handler is registered.
        /// </summary>
        private void FireEvent(object key, EventArgs e)
        {
            EventHandler handler = (EventHandler)this.Events[key];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Returns null when no row controller is set; otherwise the controller maps the row index
        /// to an activity.
        /// </summary>
        public IActivity GetActivityAt(int rowIndex)
        {
            IActivityRowController rowController = this.RowController;
            if (rowController == null)
            {
                return null;
            }
            return rowController.GetActivityAt(rowIndex);
        }

        /// <summary>
        /// Creates a Graphics for this control only for the measurement and disposes it afterwards;
        /// code that is already painting should call the overload that takes a Graphics.
        /// </summary>
        public RectangleF GetActivityBarBounds(IActivity activity)
        {
            using (Graphics graphics = base.CreateGraphics())
            {
                return this.GetActivityBarBounds(graphics, activity);
            }
        }

        /// <summary>
        /// Returns an empty rectangle when the activity has no row; otherwise it measures bar and
        /// symbols at that row's position.
        /// </summary>
        public RectangleF GetActivityBarBounds(Graphics g, IActivity activity)
        {
            int rowIndex = this.GetRowIndex(activity);
            if (rowIndex == -1)
            {
                return RectangleF.Empty;
            }
            return this.GetActivityBarBounds(g, activity, base.GetRowPosition(rowIndex));
        }

        /// <summary>
        /// Takes the row position directly, so callers that already know it skip the row lookup;
        /// the result is empty when no style collection applies.
        /// </summary>
        internal RectangleF GetActivityBarBounds(Graphics g, IActivity activity, int rowPosition)
        {
            ActivityBarStyleCollection activityBarStyles = this.GetActivityBarStyles(activity);
            if (activityBarStyles != null)
            {
                return activityBarStyles.GetBarAndSymbolBounds(g, activity, this, rowPosition);
            }
            return RectangleF.Empty;
        }

        public RectangleF GetActivityBounds(IActivity activity)
        {
            using (Graphics graphics = base.CreateGraphics())
            {
                return this.GetActivityBounds(graphics, activity);
            }
        }

        /// <summary>
        /// Measures with the control's font through the style collection's GetBounds, which differs
        /// from the bar-and-symbol measure used for links and invalidation of constraints.
        /// </summary>
        public RectangleF GetActivityBounds(Graphics g, IActivity activity)
        {
            ActivityBarStyleCollection activityBarStyles = this.GetActivityBarStyles(activity);
            if (activityBarStyles != null)
            {
                return activityBarStyles.GetBounds(g, activity, this, base.Font, base.GetRowPosition(this.GetRowIndex(activity)));
            }
            return RectangleF.Empty;
        }

        /// <summary>
        /// Builds the ghost rectangle for the dragged interval: its horizontal extent comes from
        /// _ghostTimeInterval and its vertical extent from the pressed bar. Narrow results are
        /// widened so a short ghost stays visible. A width of 2 grows by 2 on each side to 6, a
        /// width of 5 grows by 1 on each side to 7, and a width of 0 grows by 3 to 6.
        /// </summary>
        private Rectangle GetActivityGhostBounds()
        {
            RectangleF ef = base.GetIntervalBounds(this._ghostTimeInterval);
            ef.Y = this._clickedActivityBarBounds.Y;
            ef.Height = this._clickedActivityBarBounds.Height;
            Rectangle rectangle = DrawUtil.CropRectangle(ef);
            if (rectangle.Width < 6)
            {
                rectangle.Inflate(Math.Max(1, (6 - rectangle.Width) / 2), 0);
            }
            return rectangle;
        }

        /// <summary>
        /// Returns the bounds that link ends attach to; the result is empty when the activity has
        /// no row or no style collection applies.
        /// </summary>
        internal RectangleF GetBoundsForLinks(Graphics g, IActivity activity)
        {
            int rowIndex = this.GetRowIndex(activity);
            if (rowIndex == -1)
            {
                return RectangleF.Empty;
            }
            return this.GetBoundsForLinks(g, activity, base.GetRowPosition(rowIndex));
        }

        /// <summary>
        /// Overload that takes a row position, which lets the link path pass its own position on
        /// screen.
        /// </summary>
        internal RectangleF GetBoundsForLinks(Graphics g, IActivity activity, int rowPosition)
        {
            ActivityBarStyleCollection activityBarStyles = this.GetActivityBarStyles(activity);
            if (activityBarStyles != null)
            {
                return activityBarStyles.GetBoundsForLinks(g, activity, this, rowPosition);
            }
            return RectangleF.Empty;
        }

        /// <summary>
        /// Returns empty when links are hidden, before paying for a temporary Graphics.
        /// </summary>
        public RectangleF GetConstraintBounds(IConstraint constraint)
        {
            if (!this.ConstraintsVisible())
            {
                return RectangleF.Empty;
            }
            using (Graphics graphics = base.CreateGraphics())
            {
                return this.GetConstraintBounds(graphics, constraint);
            }
        }

        /// <summary>
        /// Returns a rectangle covering both bars plus the 10-pixel elbows drawn beyond them, used
        /// for invalidation. Example: a source bar at X 100..200 and a target at X 250..300 give X
        /// 90 to 310, with width 221; the extra pixel covers the right and bottom edges. The result
        /// is empty when links are hidden, when either end has no row, or when either bar has no
        /// bounds.
        /// </summary>
        public RectangleF GetConstraintBounds(Graphics g, IConstraint constraint)
        {
            if (!this.ConstraintsVisible())
            {
                return RectangleF.Empty;
            }
            if ((this.GetRowIndex(constraint.ToActivity) == -1) || (this.GetRowIndex(constraint.FromActivity) == -1))
            {
                return RectangleF.Empty;
            }
            RectangleF activityBarBounds = this.GetActivityBarBounds(g, constraint.FromActivity);
            RectangleF ef2 = this.GetActivityBarBounds(g, constraint.ToActivity);
            if (activityBarBounds.IsEmpty || ef2.IsEmpty)
            {
                return RectangleF.Empty;
            }
            float x = Math.Min(activityBarBounds.X, ef2.X);
            float y = Math.Min(activityBarBounds.Y, ef2.Y);
            float right = Math.Max(activityBarBounds.Right, ef2.Right);
            float bottom = Math.Max(activityBarBounds.Bottom, ef2.Bottom);
            x -= 10f;
            right += 10f;
            return new RectangleF(x, y, ((right - x) + 1f), ((bottom - y) + 1f));
        }

        /// <summary>
        /// Computes the link polyline and arrow triangle for drawing or custom hit testing. It
        /// culls against the part of the time rectangle inside the current clip and adds no pen
        /// width to the arrow.
        /// </summary>
        public bool GetConstraintLinkPath(Graphics g, IConstraint constraint, out PointF[] points, out PointF[] arrow)
        {
            RectangleF gRect = g.ClipBounds;
            gRect.Intersect(base.TimeRectangle);
            Rectangle rectangle = DrawUtil.CropRectangle(gRect);
            return this.GetConstraintLinkPath(g, rectangle.Top, rectangle.Bottom, constraint, out points, out arrow, 0f);
        }

        /// <summary>
        /// Builds the path from the source bar to the target bar. It returns false when either
        /// activity has no row, when both rows lie outside top..bottom, or when either bar has no
        /// link bounds. Each end attaches at the vertical middle of its bar, floored to whole
        /// pixels. The arrow is a triangle with its tip at the end point, 6 plus width pixels deep
        /// and 6 plus width tall, so thicker pens get a larger head.
        /// </summary>
        private bool GetConstraintLinkPath(Graphics g, int top, int bottom, IConstraint constraint, out PointF[] points, out PointF[] arrow, float width)
        {
            points = null;
            arrow = null;
            IActivity fromActivity = constraint.FromActivity;
            int rowIndex = this.GetRowIndex(fromActivity);
            if (rowIndex == -1)
            {
                return false;
            }
            IActivity toActivity = constraint.ToActivity;
            int num2 = this.GetRowIndex(toActivity);
            if (num2 == -1)
            {
                return false;
            }
            // When printing, row positions are rebased so that row 0 sits at zero.
            bool flag = base.IsPrinting();
            int rowPosition = base.GetRowPosition(rowIndex);
            int yEnd = base.GetRowPosition(num2);
            if (flag)
            {
                int num4 = base.GetRowPosition(0);
                rowPosition -= num4;
                yEnd -= num4;
            }
            // Skips the link when both rows start below bottom or both end above top; a link with
            // only one end in range is still built.
            if (((rowPosition > bottom) && (yEnd > bottom)) || (((rowPosition + base.GetRowHeight(rowIndex)) < top) && ((yEnd + base.GetRowHeight(num2)) < top)))
            {
                return false;
            }
            // When printing, bounds are measured at the unadjusted row position and then shifted
            // by row 0's position below, giving the same rebasing as the row positions above.
            RectangleF ef = flag ? this.GetBoundsForLinks(g, fromActivity) : this.GetBoundsForLinks(g, fromActivity, rowPosition);
            RectangleF ef2 = flag ? this.GetBoundsForLinks(g, toActivity) : this.GetBoundsForLinks(g, toActivity, yEnd);
            if (ef.IsEmpty || ef2.IsEmpty)
            {
                return false;
            }
            if (flag)
            {
                int num5 = base.GetRowPosition(0);
                ef.Offset(0f, (float)-num5);
                ef2.Offset(0f, (float)-num5);
            }
            // Y of the top of whichever row comes later in the sheet; detour paths run
            // horizontally along it between the two rows.
            int num6 = (rowIndex < num2) ? yEnd : rowPosition;
            float num7 = 0f;
            PointF tf = new PointF();
            PointF tf2 = new PointF();
            switch (constraint.Type)
            {
                // StartStart joins both start edges: out to 10 pixels beyond the outermost start,
                // then vertically, then in to the target start. Example left to right: starts at X
                // 100 and 140 give the points (100,y1), (90,y1), (90,y2), (140,y2), with the arrow
                // pointing right into X 140.
                case ConstraintType.StartStart:
                    // Right to left mirrors the layout: the starts are the right edges, and the
                    // elbow sits 10 pixels past the larger X.
                    if (this.IsRightToLeft())
                    {
                        tf.X = ef.Right;
                        tf.Y = ef.Y + ((float)Math.Floor((double)(ef.Height / 2f)));
                        tf2.X = ef2.Right;
                        tf2.Y = ef2.Y + ((float)Math.Floor((double)(ef2.Height / 2f)));
                        num7 = Math.Max(tf.X, tf2.X);
                        points = new PointF[] { new PointF(tf.X, tf.Y), new PointF(num7 + 10f, tf.Y), new PointF(num7 + 10f, tf2.Y), new PointF(tf2.X, tf2.Y) };
                        arrow = new PointF[] { new PointF(tf2.X, tf2.Y), new PointF((tf2.X + 6f) + width, (tf2.Y - 3f) - (width / 2f)), new PointF((tf2.X + 6f) + width, (tf2.Y + 3f) + (width / 2f)) };
                        break;
                    }
                    tf.X = ef.X;
                    tf.Y = ef.Y + ((float)Math.Floor((double)(ef.Height / 2f)));
                    tf2.X = ef2.X;
                    tf2.Y = ef2.Y + ((float)Math.Floor((double)(ef2.Height / 2f)));
                    num7 = Math.Min(tf.X, tf2.X);
                    points = new PointF[] { new PointF(tf.X, tf.Y), new PointF(num7 - 10f, tf.Y), new PointF(num7 - 10f, tf2.Y), new PointF(tf2.X, tf2.Y) };
                    arrow = new PointF[] { new PointF(tf2.X, tf2.Y), new PointF((tf2.X - 6f) - width, (tf2.Y - 3f) - (width / 2f)), new PointF((tf2.X - 6f) - width, (tf2.Y + 3f) + (width / 2f)) };
                    break;

                // StartEnd runs from the source start to the target end. When the target end plus
                // 10 passes the source start minus 10, the path detours along the later row's top
                // in six points; otherwise four points are enough. Example left to right: a source
                // start of 300 and a target end of 200 give 210, which does not pass 290, so the
                // path has four points via X 290.
                case ConstraintType.StartEnd:
                    if (this.IsRightToLeft())
                    {
                        tf.X = ef.Right;
                        tf.Y = ef.Y + ((float)Math.Floor((double)(ef.Height / 2f)));
                        tf2.X = ef2.X;
                        tf2.Y = ef2.Y + ((float)Math.Floor((double)(ef2.Height / 2f)));
                        if ((tf2.X - 10f) >= (tf.X + 10f))
                        {
                            points = new PointF[] { new PointF(tf.X, tf.Y), new PointF(tf.X + 10f, tf.Y), new PointF(tf.X + 10f, tf2.Y), new PointF(tf2.X, tf2.Y) };
                        }
                        else
                        {
                            points = new PointF[] { new PointF(tf.X, tf.Y), new PointF(tf.X + 10f, tf.Y), new PointF(tf.X + 10f, num6), new PointF(tf2.X - 10f, num6), new PointF(tf2.X - 10f, tf2.Y), new PointF(tf2.X, tf2.Y) };
                        }
                        arrow = new PointF[] { new PointF(tf2.X, tf2.Y), new PointF((tf2.X - 6f) - width, (tf2.Y - 3f) - (width / 2f)), new PointF((tf2.X - 6f) - width, (tf2.Y + 3f) + (width / 2f)) };
                        break;
                    }
                    tf.X = ef.X;
                    tf.Y = ef.Y + ((float)Math.Floor((double)(ef.Height / 2f)));
                    tf2.X = ef2.Right;
                    tf2.Y = ef2.Y + ((float)Math.Floor((double)(ef2.Height / 2f)));
                    if ((tf2.X + 10f) > (tf.X - 10f))
                    {
                        points = new PointF[] { new PointF(tf.X, tf.Y), new PointF(tf.X - 10f, tf.Y), new PointF(tf.X - 10f, num6), new PointF(tf2.X + 10f, num6), new PointF(tf2.X + 10f, tf2.Y), new PointF(tf2.X, tf2.Y) };
                    }
                    else
                    {
                        points = new PointF[] { new PointF(tf.X, tf.Y), new PointF(tf.X - 10f, tf.Y), new PointF(tf.X - 10f, tf2.Y), new PointF(tf2.X, tf2.Y) };
                    }
                    arrow = new PointF[] { new PointF(tf2.X, tf2.Y), new PointF((tf2.X + 6f) + width, (tf2.Y - 3f) - (width / 2f)), new PointF((tf2.X + 6f) + width, (tf2.Y + 3f) + (width / 2f)) };
                    break;

                // EndStart runs from the source end to the target start; the right-to-left branch
                // mirrors the left-to-right layout below.
                case ConstraintType.EndStart:
                    if (this.IsRightToLeft())
                    {
                        tf.X = ef.X;
                        tf.Y = ef.Y + ((float)Math.Floor((double)(ef.Height / 2f)));
                        tf2.X = ef2.Right;
                        tf2.Y = ef2.Y + ((float)Math.Floor((double)(ef2.Height / 2f)));
                        // num10 is the horizontal reach of the straight drop, at least 10 pixels.
                        float num10 = Math.Max((float)(-tf2.X + tf.X), (float)10f);
                        if ((this.ConstraintLinkStyle != ConstraintLinkStyle.Horizontal) && (tf.Y <= tf2.Y) && (fromActivity.EndTime <= toActivity.StartTime) && ((tf.X - num10) >= ef2.X))
                        {
                            points = new PointF[] { new PointF(tf.X, tf.Y), new PointF(tf.X - num10, tf.Y), new PointF(tf.X - num10, ef2.Y) };
                            arrow = new PointF[] { points[2], new PointF(points[2].X - (3f + (width / 2f)), (points[2].Y - 6f) - width), new PointF(points[2].X + (3f + (width / 2f)), (points[2].Y - 6f) - width) };
                        }
                        else
                        {
                            if ((tf2.X + 10f) > (tf.X - 10f))
                            {
                                points = new PointF[] { new PointF(tf.X, tf.Y), new PointF(tf.X - 10f, tf.Y), new PointF(tf.X - 10f, num6), new PointF(tf2.X + 10f, num6), new PointF(tf2.X + 10f, tf2.Y), new PointF(tf2.X, tf2.Y) };
                            }
                            else
                            {
                                points = new PointF[] { new PointF(tf.X, tf.Y), new PointF(tf.X - 10f, tf.Y), new PointF(tf.X - 10f, tf2.Y), new PointF(tf2.X, tf2.Y) };
                            }
                            arrow = new PointF[] { new PointF(tf2.X, tf2.Y), new PointF((tf2.X + 6f) + width, (tf2.Y - 3f) - (width / 2f)), new PointF((tf2.X + 6f) + width, (tf2.Y + 3f) + (width / 2f)) };
                        }
                        break;
                    }
                    tf.X = ef.Right;
                    tf.Y = ef.Y + ((float)Math.Floor((double)(ef.Height / 2f)));
                    tf2.X = ef2.X;
                    tf2.Y = ef2.Y + ((float)Math.Floor((double)(ef2.Height / 2f)));
                    // Left to right, num9 is the gap to the target start, at least 10. The link
                    // drops straight down onto the top of the target bar in three points when the
                    // style is not Horizontal, the source middle is not below the target middle,
                    // the source ends no later than the target starts, and the drop X lies left of
                    // the target's right edge. Example: a source end of 100 and a target start of
                    // 150 give num9 of 50 and a drop at X 150.
                    float num9 = Math.Max((float)(tf2.X - tf.X), (float)10f);
                    if ((this.ConstraintLinkStyle == ConstraintLinkStyle.Horizontal) || (tf.Y > tf2.Y) || (fromActivity.EndTime > toActivity.StartTime) || ((tf.X + num9) >= ef2.Right))
                    {
                        // Fallback elbow: four points when the target start is at least 20 pixels
                        // right of the source end; otherwise a six-point detour along the later
                        // row's top.
                        if ((tf2.X - 10f) < (tf.X + 10f))
                        {
                            points = new PointF[] { new PointF(tf.X, tf.Y), new PointF(tf.X + 10f, tf.Y), new PointF(tf.X + 10f, num6), new PointF(tf2.X - 10f, num6), new PointF(tf2.X - 10f, tf2.Y), new PointF(tf2.X, tf2.Y) };
                        }
                        else
                        {
                            points = new PointF[] { new PointF(tf.X, tf.Y), new PointF(tf.X + 10f, tf.Y), new PointF(tf.X + 10f, tf2.Y), new PointF(tf2.X, tf2.Y) };
                        }
                        arrow = new PointF[] { new PointF(tf2.X, tf2.Y), new PointF((tf2.X - 6f) - width, (tf2.Y - 3f) - (width / 2f)), new PointF((tf2.X - 6f) - width, (tf2.Y + 3f) + (width / 2f)) };
                    }
                    else
                    {
                        points = new PointF[] { new PointF(tf.X, tf.Y), new PointF(tf.X + num9, tf.Y), new PointF(tf.X + num9, ef2.Y) };
                        // The downward arrow has its tip on the target bar's top edge and its base
                        // 6 plus width pixels above it.
                        arrow = new PointF[] { points[2], new PointF(points[2].X - (3f + (width / 2f)), (points[2].Y - 6f) - width), new PointF(points[2].X + (3f + (width / 2f)), (points[2].Y - 6f) - width) };
                    }
                    break;

                // EndEnd joins both end edges through an elbow 10 pixels beyond the outermost end;
                // right to left mirrors it onto the left edges and the smaller X.
                case ConstraintType.EndEnd:
                    if (this.IsRightToLeft())
                    {
                        tf.X = ef.X;
                        tf.Y = ef.Y + ((float)Math.Floor((double)(ef.Height / 2f)));
                        tf2.X = ef2.X;
                        tf2.Y = ef2.Y + ((float)Math.Floor((double)(ef2.Height / 2f)));
                        num7 = Math.Min(tf.X, tf2.X);
                        points = new PointF[] { new PointF(tf.X, tf.Y), new PointF(num7 - 10f, tf.Y), new PointF(num7 - 10f, tf2.Y), new PointF(tf2.X, tf2.Y) };
                        arrow = new PointF[] { new PointF(tf2.X, tf2.Y), new PointF((tf2.X - 6f) - width, (tf2.Y - 3f) - (width / 2f)), new PointF((tf2.X - 6f) - width, (tf2.Y + 3f) + (width / 2f)) };
                        break;
                    }
                    tf.X = ef.Right;
                    tf.Y = ef.Y + ((float)Math.Floor((double)(ef.Height / 2f)));
                    tf2.X = ef2.Right;
                    tf2.Y = ef2.Y + ((float)Math.Floor((double)(ef2.Height / 2f)));
                    num7 = Math.Max(tf.X, tf2.X);
                    points = new PointF[] { new PointF(tf.X, tf.Y), new PointF(num7 + 10f, tf.Y), new PointF(num7 + 10f, tf2.Y), new PointF(tf2.X, tf2.Y) };
                    arrow = new PointF[] { new PointF(tf2.X, tf2.Y), new PointF((tf2.X + 6f) + width, (tf2.Y - 3f) - (width / 2f)), new PointF((tf2.X + 6f) + width, (tf2.Y + 3f) + (width / 2f)) };
                    break;
            }
            return true;
        }

        /// <summary>
        /// Evaluates the tooltip expression against the constraint using one reused context. Its
        /// Object is set for the call and cleared in finally, so the context holds no reference
        /// afterwards. Format, argument and cast errors raised during evaluation become the text
        /// Bad Format; any other exception propagates.
        /// </summary>
        public virtual string GetConstraintToolTip(IConstraint constraint)
        {
            if (this._constraintTooltipContext == null)
            {
                this._constraintTooltipContext = new GanttEvaluationContext(constraint);
            }
            else
            {
                this._constraintTooltipContext.Object = constraint;
            }
            try
            {
                return this._constraintTooltipExpression.EvalString(this._constraintTooltipContext);
            }
            catch (FormatException)
            {
                return "Bad Format";
            }
            catch (ArgumentException)
            {
                return "Bad Format";
            }
            catch (InvalidCastException)
            {
                return "Bad Format";
            }
            catch
            {
                throw;
            }
            finally
            {
                this._constraintTooltipContext.Object = null;
            }
        }

        /// <summary>
        /// True when any bit of flag is set in _flags.
        /// </summary>
        private bool GetFlag(ushort flag)
        {
            return ((this._flags & flag) != 0);
        }

        /// <summary>
        /// Returns -1 when there is no row controller; otherwise it returns whatever the
        /// controller's IndexOfRow gives, and callers here treat -1 as no row.
        /// </summary>
        public int GetRowIndex(IActivity activity)
        {
            IActivityRowController rowController = this.RowController;
            if (rowController == null)
            {
                return -1;
            }
            return rowController.IndexOfRow(activity);
        }

        /// <summary>
        /// Measures only the given style's bar and symbols, not the whole collection, so the ghost
        /// matches the style that was pressed.
        /// </summary>
        private RectangleF GetStrictActivityBounds(IActivity activity, ActivityBarStyle style, int row)
        {
            using (Graphics graphics = base.CreateGraphics())
            {
                return style.GetBarAndSymbolBounds(graphics, activity, this, base.GetRowPosition(row));
            }
        }

        /// <summary>
        /// Hit tests in order. A point outside the time rectangle gives None with row -1, and a row
        /// without an activity gives None with that row. A hit on a bar style of the row's activity
        /// gives Activity; otherwise, when links are shown, a link near the point gives Constraint.
        /// Date is filled from the X position in every case.
        /// </summary>
        public override GanttSheet.HitTestInfo HitTest(Point point)
        {
            GanttSheet.HitTestInfo info;
            info = new GanttSheet.HitTestInfo {
                type = GanttSheet.HitTestType.None,
                date = this.GetTime(point.X)
            };
            info.rowIndex = base.TimeRectangle.Contains(point) ? this.RowFromPosition(point.Y) : -1;
            if (info.rowIndex == -1)
            {
                return info;
            }
            IActivity activityAt = this.GetActivityAt(info.rowIndex);
            if (activityAt == null)
            {
                return info;
            }
            ActivityBarStyleCollection activityBarStyles = this.GetActivityBarStyles(activityAt);
            if (activityBarStyles != null)
            {
                using (Graphics graphics = base.CreateGraphics())
                {
                    info.styleInfo = activityBarStyles.HitTest(graphics, activityAt, this, info.rowIndex, 0, point);
                }
            }
            // Bars win over links, so a link passing under a bar cannot be picked at that spot.
            if (info.styleInfo.Type != ActivityBarStyle.HitTestType.None)
            {
                info.type = GanttSheet.HitTestType.Activity;
                info.activity = activityAt;
                return info;
            }
            if (this.ConstraintsVisible())
            {
                IConstraint constraint;
                if ((constraint = this.HitTestConstraints(point)) != null)
                {
                    info.type = GanttSheet.HitTestType.Constraint;
                    info.constraint = constraint;
                }
            }
            return info;
        }

        /// <summary>
        /// Hit tests one link against the path built for the current clip. Without owner draw, the
        /// point must lie within 2 pixels of a segment. With owner draw, the reused args are
        /// filled, the HitTestConstraintLink handler decides, and the result is read after Clean.
        /// </summary>
        internal bool HitTestConstraint(Graphics g, IConstraint constraint, Point p)
        {
            PointF[] tfArray;
            PointF[] tfArray2;
            if (!this.GetConstraintLinkPath(g, constraint, out tfArray, out tfArray2))
            {
                return false;
            }
            if (!this.ConstraintsOwnerDraw)
            {
                return HitTestPolyline(p, tfArray);
            }
            this._constraintsOwnerHitTestArgs.Initialize(this, constraint, tfArray, tfArray2, p);
            try
            {
                this.OnHitTestConstraintLink(this._constraintsOwnerHitTestArgs);
            }
            finally
            {
                this._constraintsOwnerHitTestArgs.Clean();
            }
            return this._constraintsOwnerHitTestArgs.HitTest;
        }

        /// <summary>
        /// Returns null when links are hidden or the sheet has no rows; otherwise the cache tests
        /// the links in the visible row range using a temporary Graphics.
        /// </summary>
        private IConstraint HitTestConstraints(Point p)
        {
            if (!this.ConstraintsVisible())
            {
                return null;
            }
            if (this.RowCount == 0)
            {
                return null;
            }
            IGanttModel ganttModel = base.GanttModel;
            using (Graphics graphics = base.CreateGraphics())
            {
                return this._cache.HitTestConstraint(this.FirstVisibleRow, this.LastVisibleRow, graphics, p);
            }
        }

        /// <summary>
        /// True when p lies within 2 pixels of the segment from..to. A hit on an endpoint returns
        /// at once, and a point outside the segment's box grown by 2 on each side is rejected
        /// cheaply. Otherwise the squared distance is taken to from, to to, or perpendicular to the
        /// segment, depending on where p projects. Example: for segment (0,0)-(10,0) and p (5,2),
        /// the cross term is 20, and 400/100 = 4 is a hit. p (5,3) already fails the box, whose Y
        /// range is -2..2.
        /// </summary>
        private static bool HitTestLine(Point p, PointF from, PointF to)
        {
            float x = p.X;
            float y = p.Y;
            float num3 = from.X;
            float num4 = from.Y;
            float num5 = to.X;
            float num6 = to.Y;
            if (((x == num3) && (y == num4)) || ((x == num5) && (y == num6)))
            {
                return true;
            }
            float num7 = Math.Min(num3, num5);
            float num8 = Math.Min(num4, num6);
            float num9 = (Math.Max(num3, num5) - num7) + 4f;
            float num10 = (Math.Max(num4, num6) - num8) + 4f;
            num7 -= 2f;
            num8 -= 2f;
            if (((x < num7) || (x > (num7 + num9))) || ((y < num8) || (y > (num8 + num10))))
            {
                return false;
            }
            double num11 = 0.0;
            if ((((x - num3) * (num5 - num3)) + ((y - num4) * (num6 - num4))) < 0.0)
            {
                num11 = ((x - num3) * (x - num3)) + ((y - num4) * (y - num4));
            }
            else if ((((num5 - x) * (num5 - num3)) + ((num6 - y) * (num6 - num4))) < 0.0)
            {
                num11 = ((x - num5) * (x - num5)) + ((y - num6) * (y - num6));
            }
            else
            {
                double num12 = ((y - num4) * (num5 - num3)) - ((x - num3) * (num6 - num4));
                num11 = (num12 * num12) / ((double)(((num5 - num3) * (num5 - num3)) + ((num6 - num4) * (num6 - num4))));
            }
            return (num11 <= 4.0);
        }

        /// <summary>
        /// True when p is near any segment of the polyline; a null polyline or one with fewer than
        /// two points never hits. Segments are checked in order, and the first hit returns.
        /// </summary>
        internal static bool HitTestPolyline(Point p, PointF[] polyline)
        {
            if (polyline != null)
            {
                int length = polyline.Length;
                if (length < 2)
                {
                    return false;
                }
                for (int i = 0; i < (length - 1); i++)
                {
                    PointF from = polyline[i];
                    PointF to = polyline[i + 1];
                    if (HitTestLine(p, from, to))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True while a press waits for a drag, a constraint is being created, an activity is
        /// moving or rows are being selected.
        /// </summary>
        private bool InInteraction()
        {
            return (this.GetFlag(8) || (this.GetFlag(4) || (this.GetFlag(1) || this.GetFlag(0x20))));
        }

        /// <summary>
        /// Invalidates the activity's whole row and, when links are shown, every link starting or
        /// ending at it, since those links are drawn from its bar. Does nothing when painting is
        /// suppressed or the activity has no row.
        /// </summary>
        public void InvalidateActivity(IActivity activity)
        {
            if (this.CanInvalidate)
            {
                int rowIndex = this.GetRowIndex(activity);
                if (rowIndex != -1)
                {
                    this.InvalidateRow(rowIndex);
                    if (this.ConstraintsVisible())
                    {
                        foreach (IConstraint constraint in activity.FromConstraints)
                        {
                            this.InvalidateConstraint(constraint);
                        }
                        foreach (IConstraint constraint2 in activity.ToConstraints)
                        {
                            this.InvalidateConstraint(constraint2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Invalidates only the activity's bounds, clipped to the time rectangle and grown by one
        /// pixel on each side; an empty intersection invalidates nothing.
        /// </summary>
        private void InvalidateActivityBar(IActivity activity)
        {
            if (this.CanInvalidate)
            {
                RectangleF barBounds = this.GetActivityBounds(activity);
                barBounds.Intersect(base.TimeRectangle);
                if ((barBounds.Width != 0f) && (barBounds.Height != 0f))
                {
                    Rectangle rc = DrawUtil.CropRectangle(barBounds);
                    rc.Inflate(1, 1);
                    base.Invalidate(rc);
                }
            }
        }

        /// <summary>
        /// Grown by one pixel on each side so the whole hatched outline of the ghost is repainted.
        /// </summary>
        private void InvalidateActivityGhost()
        {
            Rectangle ghostBounds = this.GetActivityGhostBounds();
            ghostBounds.Inflate(1, 1);
            base.Invalidate(ghostBounds);
        }

        /// <summary>
        /// Invalidates the link's bounding area clipped to the time rectangle, but only when
        /// painting is allowed, links are shown and IsConstraintVisible accepts the link.
        /// </summary>
        public void InvalidateConstraint(IConstraint constraint)
        {
            if ((this.CanInvalidate && this.ConstraintsVisible()) && this.IsConstraintVisible(constraint))
            {
                using (Graphics graphics = base.CreateGraphics())
                {
                    RectangleF constraintBounds = this.GetConstraintBounds(graphics, constraint);
                    constraintBounds.Intersect(base.TimeRectangle);
                    if ((constraintBounds.Width != 0f) && (constraintBounds.Height != 0f))
                    {
                        Rectangle rc = DrawUtil.CropRectangle(constraintBounds);
                        rc.Inflate(1, 1);
                        base.Invalidate(rc);
                    }
                }
            }
        }

        private void InvalidateConstraintsCache()
        {
            this._cache.Invalidate();
        }

        /// <summary>
        /// Returns false when either end has no row or both ends lie above the first visible row.
        /// Returns true when either end is at or above LastVisibleRow, which may be the partly
        /// visible row or RowCount. A link between rows 2 and 50, with rows 10..30 visible, counts
        /// as visible because row 2 passes the last check.
        /// </summary>
        private bool IsConstraintVisible(IConstraint constraint)
        {
            int rowIndex = this.GetRowIndex(constraint.FromActivity);
            if (rowIndex == -1)
            {
                return false;
            }
            int index = this.GetRowIndex(constraint.ToActivity);
            if (index == -1)
            {
                return false;
            }
            int firstVisibleRow = base.FirstVisibleRow;
            if ((rowIndex < firstVisibleRow) && (index < firstVisibleRow))
            {
                return false;
            }
            int lastVisibleRow = this.LastVisibleRow;
            return ((rowIndex <= lastVisibleRow) || (index <= lastVisibleRow));
        }

        /// <summary>
        /// Prepares a possible interaction on a bar. With Ctrl held and CanCreateConstraint on, the
        /// link cursor shows at once and the pressed row becomes the selection. State is captured
        /// only when the bar can be edited through a real edit action or constraints may be
        /// created; the pending flag then waits for OnMouseMove to detect a drag.
        /// </summary>
        private void OnActivityMouseDown(MouseEventArgs e, GanttSheet.HitTestInfo hti)
        {
            if (this.CanEditActivities || this.CanCreateConstraint)
            {
                bool flag = (Control.ModifierKeys & Keys.Control) != Keys.None;
                if (this.CanCreateConstraint && flag)
                {
                    base.SetTemporaryCursor(this.CreateConstraintCursor);
                    this.RowController.SetSelectionInterval(hti.Row, hti.Row);
                }
                IActivity activity = hti.Activity;
                this._interactionActivityBarStyleInfo = hti.StyleInfo;
                this._activityInteractionMode = this.GetStyleEditAction(activity, hti);
                // The && terms group before ||, so constraint creation being allowed is enough on
                // its own to capture the press.
                if ((this.CanEditActivities && this.IsActivityEditable(activity)) && (this._activityInteractionMode != ActivityBarStyle.EditAction.None) || this.CanCreateConstraint)
                {
                    this._interactionActivity = activity;
                    this._initialTimeInterval = this._interactionActivityBarStyleInfo.Style.GetTimeInterval(this._interactionActivity);
                    this._clickedActivityBarBounds = this.GetStrictActivityBounds(activity, this._interactionActivityBarStyleInfo.Style, hti.Row);
                    this.SetFlag(0x10, false);
                    // Without instant editing, the ghost appears at the current interval as soon
                    // as the bar is pressed.
                    if (!this.InstantEditing)
                    {
                        this._ghostTimeInterval = this._initialTimeInterval;
                        this.InvalidateActivityGhost();
                    }
                    this.SetFlag(8, true);
                    // Saved so StopInteraction can restore the time line; Adjusting stays true for
                    // the whole drag.
                    this._oldTimeLineAdjusting = base.TimeLine.Adjusting;
                    base.TimeLine.Adjusting = true;
                    // The editing tooltip is placed at the pointer's X and the pressed row's top.
                    if (this.ShowEditingToolTips && this._interactionActivityBarStyleInfo.Style.ShowEditingToolTip)
                    {
                        EditingToolTip.ShowToolTip(this, this._interactionActivity, new Point(e.X, this.GetRowPosition(hti.Row)), this._interactionActivityBarStyleInfo.Style, this._activityInteractionMode, this._initialTimeInterval, this.ShowEditingToolTipDates);
                    }
                }
            }
        }

        /// <summary>
        /// Hover over a bar shows the edit cursor the style gives for the part under the pointer,
        /// or the normal cursor otherwise. The tooltip is rebuilt only when the hovered style
        /// differs from the one _tooltipObject remembers. With style tooltips on, only styles with
        /// ShowToolTip give text; otherwise the sheet's activity tooltip is used. Empty text clears
        /// the tooltip.
        /// </summary>
        private void OnActivityMouseMove(MouseEventArgs e, GanttSheet.HitTestInfo hti)
        {
            IActivity activity = hti.Activity;
            if (this.CanEditActivities && this.IsActivityEditable(activity))
            {
                ActivityBarStyle.EditAction styleEditAction = this.GetStyleEditAction(activity, hti);
                Cursor styleCursor = this.GetStyleCursor(activity, hti.StyleInfo.Style, styleEditAction);
                if (styleCursor != null)
                {
                    base.SetTemporaryCursor(styleCursor);
                }
                else
                {
                    this.RestoreCursor();
                }
            }
            else
            {
                this.RestoreCursor();
            }
            if (this.ShowTooltips && (this._tooltipObject != hti.StyleInfo.style))
            {
                this._tooltip.Active = false;
                string toolTip = null;
                if (this.EnableStyleToolTips)
                {
                    if (hti.StyleInfo.style.ShowToolTip)
                    {
                        toolTip = this.GetStyleToolTip(activity, hti.StyleInfo.Style);
                    }
                }
                else
                {
                    toolTip = base.GetActivityToolTip(activity);
                }
                if (!string.IsNullOrEmpty(toolTip))
                {
                    this._tooltip.SetToolTip(this, toolTip);
                    this._tooltip.Active = true;
                }
                else
                {
                    this._tooltip.SetToolTip(this, null);
                }
                this._tooltipObject = hti.StyleInfo.style;
            }
        }

        /// <summary>
        /// Raises BeforeCreateConstraint; handlers can cancel the new link or change its
        /// ConstraintType through the args.
        /// </summary>
        protected virtual void OnBeforeCreateConstraint(BeforeCreateConstraintEventArgs e)
        {
            if (this.BeforeCreateConstraint != null)
            {
                this.BeforeCreateConstraint(this, e);
            }
        }

        protected virtual void OnCanCreateConstraintChanged(EventArgs e)
        {
            this.FireEvent(EventCanCreateConstraintChanged, e);
        }

        protected virtual void OnConstraintLinkStyleChanged(EventArgs e)
        {
            this.FireEvent(EventConstraintLinkStyleChanged, e);
        }

        /// <summary>
        /// Hover over a link shows the normal cursor; the tooltip text is evaluated only when the
        /// hovered constraint changes.
        /// </summary>
        private void OnConstraintMouseMove(MouseEventArgs e, GanttSheet.HitTestInfo hti)
        {
            this.RestoreCursor();
            if (this.ShowTooltips && (this._tooltipObject != hti.Constraint))
            {
                this._tooltip.Active = false;
                this._tooltip.SetToolTip(this, this.GetConstraintToolTip(hti.Constraint));
                this._tooltipObject = hti.Constraint;
                this._tooltip.Active = true;
            }
        }

        protected virtual void OnConstraintsColorChanged(EventArgs e)
        {
            this.FireEvent(EventConstraintsColorChanged, e);
        }

        protected virtual void OnConstraintsOwnerDrawChanged(EventArgs e)
        {
            this.FireEvent(EventConstraintsOwnerDrawChanged, e);
        }

        protected virtual void OnConstraintToolTipChanged(EventArgs e)
        {
            this.FireEvent(EventConstraintTooltipChanged, e);
        }

        protected virtual void OnCreateConstraintCursorChanged(EventArgs e)
        {
            this.FireEvent(EventCreateConstraintCursorChanged, e);
        }

        protected virtual void OnDrawConstraintLink(DrawConstraintLinkEventArgs e)
        {
            if (this.DrawConstraintLink != null)
            {
                this.DrawConstraintLink(this, e);
            }
        }

        /// <summary>
        /// When the link color follows ForeColor, because the stored color is empty, a fore color
        /// change also changes the effective link color, so links repaint and
        /// ConstraintsColorChanged fires.
        /// </summary>
        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            if (this._constraintsColor == Color.Empty)
            {
                if (this.ConstraintsVisible())
                {
                    this.InternalInvalidate();
                }
                this.OnConstraintsColorChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Subscribes to the new model's activity, constraint and reservation notifications;
        /// OnGanttModelChanging removes the same six handlers.
        /// </summary>
        protected override void OnGanttModelChanged()
        {
            base.OnGanttModelChanged();
            if (base.GanttModel != null)
            {
                base.GanttModel.ActivitiesChanged += new ActivitiesChangeEventHandler(this.ActivitiesChanged);
                base.GanttModel.ActivitiesChanging += new ActivitiesChangeEventHandler(this.ActivitiesChanging);
                base.GanttModel.ConstraintsChanged += new ConstraintsChangeEventHandler(this.ConstraintsChanged);
                base.GanttModel.ConstraintsChanging += new ConstraintsChangeEventHandler(this.ConstraintsChanging);
                base.GanttModel.ReservationsChanging += new ReservationsChangeEventHandler(this.ReservationsChanging);
                base.GanttModel.ReservationsChanged += new ReservationsChangeEventHandler(this.ReservationsChanged);
            }
        }

        /// <summary>
        /// Drops references into the current model before it is replaced: the tooltip target, the
        /// interaction source and destination with their style info, and the constraint cache. It
        /// then detaches the handlers added in OnGanttModelChanged.
        /// </summary>
        protected override void OnGanttModelChanging()
        {
            this._tooltipObject = null;
            this._interactionActivity = null;
            this._interactionActivityBarStyleInfo.Reset();
            this._constraintCreationDestination = null;
            this._constraintCreationDestinationBarStyleInfo.Reset();
            this.InvalidateConstraintsCache();
            base.OnGanttModelChanging();
            if (base.GanttModel != null)
            {
                base.GanttModel.ActivitiesChanged -= new ActivitiesChangeEventHandler(this.ActivitiesChanged);
                base.GanttModel.ActivitiesChanging -= new ActivitiesChangeEventHandler(this.ActivitiesChanging);
                base.GanttModel.ConstraintsChanged -= new ConstraintsChangeEventHandler(this.ConstraintsChanged);
                base.GanttModel.ConstraintsChanging -= new ConstraintsChangeEventHandler(this.ConstraintsChanging);
                base.GanttModel.ReservationsChanging -= new ReservationsChangeEventHandler(this.ReservationsChanging);
                base.GanttModel.ReservationsChanged -= new ReservationsChangeEventHandler(this.ReservationsChanged);
            }
        }

        /// <summary>
        /// A null controller is accepted; any other controller must implement
        /// IActivityRowController, which the RowController getter casts to.
        /// </summary>
        protected override void OnGanttRowControllerChanging(IGanttRowController rowController)
        {
            if ((rowController != null) && !(rowController is IActivityRowController))
            {
                throw new NotSupportedException("The row controller must implement IActivityRowController");
            }
            base.OnGanttRowControllerChanging(rowController);
        }

        protected virtual void OnHitTestConstraintLink(HitTestConstraintLinkEventArgs e)
        {
            if (this.HitTestConstraintLink != null)
            {
                this.HitTestConstraintLink(this, e);
            }
        }

        /// <summary>
        /// Handles only single left clicks. base.OnMouseDown runs only when no interaction is in
        /// progress, and if WndProc sets _cancelInteraction meanwhile, the press is ignored. A bar
        /// hit goes to OnActivityMouseDown. A press on the empty time area records the row as the
        /// selection anchor and, with MultiSelect and neither Shift nor Ctrl, arms a row-selection
        /// drag. Exceptions are passed to OnInteractionException as non-terminating instead of
        /// propagating.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            try
            {
                this._cancelInteraction = false;
                if (!this.InInteraction())
                {
                    base.OnMouseDown(e);
                }
                if (!this._cancelInteraction && ((e.Button == MouseButtons.Left) && (e.Clicks == 1)))
                {
                    this._clickPoint = new Point(e.X, e.Y);
                    GanttSheet.HitTestInfo info = this.HitTest(this._clickPoint);
                    this._clickTime = info.Date;
                    this._clickVerticalOffset = this.VerticalOffset;
                    if (info.Type == GanttSheet.HitTestType.Activity)
                    {
                        this.OnActivityMouseDown(e, info);
                    }
                    else if (base.TimeRectangle.Contains(this._clickPoint))
                    {
                        this._selectionAnchor = info.Row;
                        bool flag = (Control.ModifierKeys & Keys.Shift) != Keys.None;
                        bool flag2 = (Control.ModifierKeys & Keys.Control) != Keys.None;
                        if (((this._selectionAnchor != -1) && this.MultiSelect) && (!flag && !flag2))
                        {
                            // The pending flag is set with no _interactionActivity, which
                            // OnMouseMove treats as a selection drag.
                            this.SetFlag(8, true);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                UnhandledExceptionEventArgs args = new UnhandledExceptionEventArgs(exception, false);
                this.OnInteractionException(args);
            }
        }

        /// <summary>
        /// Drives the interaction by whichever _flags bit is set: pending press, creating a
        /// constraint, moving an activity, selecting rows, or plain hover when none is set. The
        /// first three branches scroll the pointer's time into view with EnsureVisible.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                base.OnMouseMove(e);
                // For a pending press, nothing changes until the pointer passes
                // SystemInformation.DragSize in X or in Y.
                if (this.GetFlag(8))
                {
                    base.EnsureVisible(this.GetTime(e.X));
                    int num = Math.Abs((int)(e.X - this._clickPoint.X));
                    int num2 = Math.Abs((int)(e.Y - this._clickPoint.Y));
                    Size dragSize = SystemInformation.DragSize;
                    if ((num > dragSize.Width) || (num2 > dragSize.Height))
                    {
                        if (this._interactionActivity != null)
                        {
                            bool flag = (this.CanEditActivities && this.IsActivityEditable(this._interactionActivity)) && (this._activityInteractionMode != ActivityBarStyle.EditAction.None);
                            bool flag2 = (Control.ModifierKeys & Keys.Control) != Keys.None;
                            this.SetFlag(8, false);
                            // Constraint creation wins when it is allowed and either the drag is
                            // mostly vertical without instant editing, the bar cannot be edited,
                            // or Ctrl is held. Example without instant editing: moving 3 pixels
                            // right and 8 down on an editable bar starts a link, while moving 8
                            // right and 3 down moves the bar.
                            if (this.CanCreateConstraint && (((num2 > num) && !this.InstantEditing) || (!flag | flag2)))
                            {
                                this.SetFlag(4, true);
                                base.SetTemporaryCursor(this.CreateConstraintCursor);
                                EditingToolTip.HideToolTip(this);
                                base.OnBeginInteraction(EventArgs.Empty);
                            }
                            else if (flag)
                            {
                                // Dragging the whole bar shows the move cursor; edge drags keep
                                // the cursor already showing.
                                if (this._activityInteractionMode == ActivityBarStyle.EditAction.FromAndToProperties)
                                {
                                    base.SetTemporaryCursor(this.MoveActivityCursor);
                                }
                                this.SetFlag(1, true);
                                // Instant editing marks the activity Adjusting, so
                                // ActivitiesChanged skips its repaints until release. Otherwise
                                // the ghost is re-read from the activity and both its old and new
                                // areas are invalidated.
                                if (this.InstantEditing)
                                {
                                    this._interactionActivity.Adjusting = true;
                                }
                                else
                                {
                                    this.InvalidateActivityGhost();
                                    this._ghostTimeInterval = this._interactionActivityBarStyleInfo.Style.GetTimeInterval(this._interactionActivity);
                                    this.InvalidateActivityGhost();
                                }
                                base.OnBeginInteraction(EventArgs.Empty);
                            }
                        }
                        else
                        {
                            this.SetFlag(8, false);
                            this.SetFlag(0x20, true);
                            base.OnBeginInteraction(EventArgs.Empty);
                        }
                    }
                }
                else if (this.GetFlag(4))
                {
                    base.EnsureVisible(this.GetTime(e.X));
                    int num3 = this.RowIndexFromPosition((e.Y + this.VerticalOffset) - this.TimeRectangle.Y);
                    if (num3 < 0)
                    {
                        num3 = 0;
                    }
                    else if (num3 >= this.RowCount)
                    {
                        num3 = this.RowCount - 1;
                    }
                    this.EnsureRowVisible(num3);
                    GanttSheet.HitTestInfo info = this.HitTest(new Point(e.X, e.Y));
                    this._constraintCreationTime = info.Date;
                    this._constraintCreationY = e.Y;
                    if ((info.Type == GanttSheet.HitTestType.Activity) && (info.Activity != this._interactionActivity))
                    {
                        this._constraintCreationDestination = info.Activity;
                        this._constraintCreationDestinationBarStyleInfo = info.StyleInfo;
                    }
                    else
                    {
                        this._constraintCreationDestination = null;
                        this._constraintCreationDestinationBarStyleInfo.Reset();
                    }
                    this.InternalInvalidate();
                    if (this.CanInvalidate)
                    {
                        base.Update();
                    }
                }
                else if (this.GetFlag(1))
                {
                    base.EnsureVisible(this.GetTime(e.X));
                    // Without instant editing, Ctrl or hovering over another activity switches the
                    // drag into constraint creation, and the ghost is dropped.
                    if (!this.InstantEditing)
                    {
                        if (this.CanCreateConstraint)
                        {
                            bool flag3 = (Control.ModifierKeys & Keys.Control) != Keys.None;
                            GanttSheet.HitTestInfo info2 = this.HitTest(new Point(e.X, e.Y));
                            if (flag3 || ((info2.Type == GanttSheet.HitTestType.Activity) && (info2.Activity != this._interactionActivity)))
                            {
                                this.SetFlag(1, false);
                                EditingToolTip.HideToolTip(this);
                                this.InvalidateActivityGhost();
                                this.SetFlag(4, true);
                                base.SetTemporaryCursor(this.CreateConstraintCursor);
                                this._constraintCreationTime = info2.Date;
                                this._constraintCreationY = e.Y;
                                this._constraintCreationDestination = info2.Activity;
                                this._constraintCreationDestinationBarStyleInfo = info2.StyleInfo;
                                this.InternalInvalidate();
                                return;
                            }
                        }
                        // Moving more than three bar heights away vertically aborts the move: the
                        // ghost disappears and the tooltip shows the unchanged interval. Coming
                        // back within range resumes the move. Example: a 12-pixel bar aborts
                        // beyond 36 pixels, and an aborted move is not committed on release.
                        if (Math.Abs((int)(e.Y - this._clickPoint.Y)) > (3f * this._clickedActivityBarBounds.Height))
                        {
                            if (!this.GetFlag(0x10))
                            {
                                this.SetFlag(0x10, true);
                                this.InvalidateActivityGhost();
                                EditingToolTip.Update(this, this._activityInteractionMode, this._interactionActivityBarStyleInfo.Style.GetTimeInterval(this._interactionActivity));
                            }
                        }
                        else if (this.GetFlag(0x10))
                        {
                            this.SetFlag(0x10, false);
                            this.InvalidateActivityGhost();
                        }
                    }
                    // The new position keeps the offset between the pointer and the click time's
                    // current pixel location. Example: with the click time now at X 200, the
                    // pointer at 230 and the initial start at X 150, the start becomes the snapped
                    // time at X 180. A whole-bar move then keeps the duration.
                    double num6 = this.GetLocation(this._clickTime);
                    double num7 = e.X - num6;
                    // Instant editing works from the activity's live interval; otherwise it works
                    // from the ghost.
                    DateTimeInterval interval = this.InstantEditing ? this._interactionActivityBarStyleInfo.Style.GetTimeInterval(this._interactionActivity) : this._ghostTimeInterval;
                    DateTime start = interval.Start;
                    DateTime end;
                    switch (this._activityInteractionMode)
                    {
                        case ActivityBarStyle.EditAction.FromAndToProperties:
                        {
                            double num8 = this.GetLocation(this._initialTimeInterval.Start);
                            start = this.SnapTime(this.GetTime((int) (num8 + num7)), this._interactionActivity, this._interactionActivityBarStyleInfo.Style, this._activityInteractionMode);
                            end = start.Add(interval.Duration);
                            break;
                        }
                        case ActivityBarStyle.EditAction.FromProperty:
                        {
                            double num9 = this.GetLocation(this._initialTimeInterval.Start);
                            start = this.SnapTime(this.GetTime((int) (num9 + num7)), this._interactionActivity, this._interactionActivityBarStyleInfo.Style, this._activityInteractionMode);
                            end = interval.End;
                            // Without instant editing, dragging an edge past the other end
                            // collapses the interval to zero length instead of inverting it.
                            if (!this.InstantEditing && (end < start))
                            {
                                end = start;
                            }
                            break;
                        }
                        case ActivityBarStyle.EditAction.ToProperty:
                        {
                            double num10 = this.GetLocation(this._initialTimeInterval.End);
                            end = this.SnapTime(this.GetTime((int) (num10 + num7)), this._interactionActivity, this._interactionActivityBarStyleInfo.Style, this._activityInteractionMode);
                            start = interval.Start;
                            if (!this.InstantEditing && (end < start))
                            {
                                end = start;
                            }
                            break;
                        }
                        // Any other action leaves the interval unchanged.
                        default:
                            start = interval.Start;
                            end = interval.End;
                            break;
                    }
                    DateTimeInterval interval2 = new DateTimeInterval(start, end);
                    // Instant editing commits on every move. BeforeEditActivity may cancel the
                    // edit or change its action and interval, and here a start-edge edit is
                    // written with SetFromAndToPropertyValue. AfterEditActivity then receives the
                    // interval computed in this method.
                    if (this.InstantEditing)
                    {
                        BeforeEditActivityEventArgs args = new BeforeEditActivityEventArgs(this._interactionActivity, interval, interval2, this._interactionActivityBarStyleInfo.Style, this._activityInteractionMode);
                        this.OnBeforeEditActivity(args);
                        if (!args.Cancel)
                        {
                            switch (args.Action)
                            {
                                case ActivityBarStyle.EditAction.FromAndToProperties:
                                case ActivityBarStyle.EditAction.FromProperty:
                                    this._interactionActivityBarStyleInfo.Style.SetFromAndToPropertyValue(this._interactionActivity, args.NewTimeInterval);
                                    break;

                                case ActivityBarStyle.EditAction.ToProperty:
                                    this._interactionActivityBarStyleInfo.Style.SetToPropertyValue(this._interactionActivity, args.NewTimeInterval.End);
                                    break;
                            }
                            AfterEditActivityEventArgs args2 = new AfterEditActivityEventArgs(this._interactionActivity, interval, interval2, this._interactionActivityBarStyleInfo.Style, this._activityInteractionMode);
                            this.OnAfterEditActivity(args2);
                        }
                    }
                    else
                    {
                        // Without instant editing, the old ghost is invalidated, the new interval
                        // is stored, and the new ghost is invalidated, so both areas repaint.
                        this.InvalidateActivityGhost();
                        this._ghostTimeInterval = interval2;
                        this.InvalidateActivityGhost();
                    }
                    // Unless the move is aborted, the editing tooltip shows the new interval; in
                    // instant mode the interval is read back from the activity, so it reflects
                    // what the handlers applied.
                    if (!this.GetFlag(0x10))
                    {
                        if (this.InstantEditing)
                        {
                            interval2 = this._interactionActivityBarStyleInfo.Style.GetTimeInterval(this._interactionActivity);
                        }
                        EditingToolTip.Update(this, this._activityInteractionMode, interval2, this.ShowEditingToolTipDates);
                    }
                    if (this.CanInvalidate)
                    {
                        base.Update();
                    }
                }
                else if (this.GetFlag(0x20))
                {
                    int num11 = this.RowIndexFromPosition((e.Y + this.VerticalOffset) - this.TimeRectangle.Y);
                    if (num11 < 0)
                    {
                        num11 = 0;
                    }
                    else if (num11 >= this.RowCount)
                    {
                        num11 = this.RowCount - 1;
                    }
                    this.RowController.SetSelectionInterval(this._selectionAnchor, num11);
                    bool firstVisibleRowAdjusting = this.RowController.FirstVisibleRowAdjusting;
                    this.RowController.FirstVisibleRowAdjusting = true;
                    this.EnsureRowVisible(num11);
                    this.RowController.FirstVisibleRowAdjusting = firstVisibleRowAdjusting;
                    if (this.CanInvalidate)
                    {
                        base.Update();
                    }
                }
                else
                {
                    GanttSheet.HitTestInfo info3 = this.HitTest(new Point(e.X, e.Y));
                    switch (info3.Type)
                    {
                        case GanttSheet.HitTestType.Activity:
                            this.OnActivityMouseMove(e, info3);
                            break;

                        case GanttSheet.HitTestType.Constraint:
                            this.OnConstraintMouseMove(e, info3);
                            break;

                        case GanttSheet.HitTestType.None:
                            this._tooltip.SetToolTip(this, null);
                            this._tooltipObject = null;
                            this.RestoreCursor();
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                UnhandledExceptionEventArgs args3 = new UnhandledExceptionEventArgs(exception, false);
                this.OnInteractionException(args3);
            }
        }

        /// <summary>
        /// Releasing the left button ends whatever interaction is running and commits it.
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
                UnhandledExceptionEventArgs args = new UnhandledExceptionEventArgs(exception, false);
                this.OnInteractionException(args);
            }
        }

        /// <summary>
        /// Rows are painted first, then links over them, then the drag ghost and the rubber-band
        /// line on top.
        /// </summary>
        [SecurityPermission(SecurityAction.Assert, Unrestricted=true)]
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            if (this.ConstraintLinkStyle != ConstraintLinkStyle.None)
            {
                this.PaintConstraints(pe.Graphics);
            }
            this.PaintCurrentInteraction(pe.Graphics);
        }

        /// <summary>
        /// Culls against the part of the time rectangle inside g's clip.
        /// </summary>
        internal void PaintConstraint(IConstraint constraint, Graphics g, Pen pen, Brush brush)
        {
            RectangleF gRect = g.ClipBounds;
            gRect.Intersect(base.TimeRectangle);
            Rectangle rectangle = DrawUtil.CropRectangle(gRect);
            this.PaintConstraint(constraint, g, rectangle.Top, rectangle.Bottom, pen, brush);
        }

        /// <summary>
        /// Draws the polyline with pen and fills the arrow with brush; each is skipped when null or
        /// when it lies wholly beyond one side of the time rectangle. ClipLinkPoints clamps the
        /// arrays in place, so callers see the clamped points afterwards.
        /// </summary>
        internal void PaintConstraint(Graphics g, Pen pen, Brush brush, PointF[] points, PointF[] arrow)
        {
            if ((pen != null) && !this.ClipLinkPoints(points))
            {
                g.DrawLines(pen, points);
            }
            if ((brush != null) && !this.ClipLinkPoints(arrow))
            {
                g.FillPolygon(brush, arrow);
            }
        }

        /// <summary>
        /// The pen width enlarges the arrowhead, so pen must not be null here. With owner draw, the
        /// reused args are filled, DrawConstraintLink handlers paint, and the args are cleaned;
        /// otherwise the default drawing runs.
        /// </summary>
        internal void PaintConstraint(IConstraint constraint, Graphics g, int top, int bottom, Pen pen, Brush brush)
        {
            PointF[] tfArray;
            PointF[] tfArray2;
            if (this.GetConstraintLinkPath(g, top, bottom, constraint, out tfArray, out tfArray2, pen.Width))
            {
                if (this.ConstraintsOwnerDraw)
                {
                    this._constraintsOwnerDrawArgs.Initialize(g, this, constraint, pen, brush, tfArray, tfArray2);
                    this.OnDrawConstraintLink(this._constraintsOwnerDrawArgs);
                    this._constraintsOwnerDrawArgs.Clean();
                }
                else
                {
                    this.PaintConstraint(g, pen, brush, tfArray, tfArray2);
                }
            }
        }

        /// <summary>
        /// Paints all links with one pen and one brush in ConstraintsColor, and a ConstraintsWidth
        /// of 0 keeps the pen's default width. Drawing is clipped to the time rectangle, and in
        /// finally the previous clip is restored and the pen and brush are disposed. Printing walks
        /// every constraint in the model; on screen, the cache paints only links in the visible row
        /// range.
        /// </summary>
        private void PaintConstraints(Graphics g)
        {
            IGanttModel ganttModel = base.GanttModel;
            if ((ganttModel != null) && (this.RowCount != 0))
            {
                Color constraintsColor = this.ConstraintsColor;
                Pen pen = new Pen(constraintsColor);
                if (this.ConstraintsWidth != 0f)
                {
                    pen.Width = this.ConstraintsWidth;
                }
                Brush brush = new SolidBrush(constraintsColor);
                Region clip = g.Clip;
                g.IntersectClip(base.TimeRectangle);
                try
                {
                    if (base.IsPrinting())
                    {
                        foreach (IConstraint constraint in ganttModel.Constraints)
                        {
                            this.PaintConstraint(constraint, g, pen, brush);
                        }
                    }
                    else
                    {
                        this._cache.Paint(base.FirstVisibleRow, this.LastVisibleRow, g, pen, brush);
                    }
                }
                finally
                {
                    g.Clip = clip;
                    pen.Dispose();
                    brush.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws the rubber-band line from the click time at the press height to the pointer, plus
        /// hatched outlines around the source and destination bars. The press Y is corrected for
        /// scrolling since the press: pressed at Y 100 with offset 0 and now at offset 40, the line
        /// starts at Y 60.
        /// </summary>
        private void PaintCreateConstraintInteractionGhost(Graphics g)
        {
            if (this.GetFlag(4))
            {
                int x = (int) this.GetLocation(this._clickTime);
                int num2 = (int) this.GetLocation(this._constraintCreationTime);
                int y = (this._clickPoint.Y + this._clickVerticalOffset) - this.VerticalOffset;
                g.DrawLine(SystemPens.WindowText, x, y, num2, this._constraintCreationY);
                this.PaintHighlightedActivity(g, this._interactionActivity, this._interactionActivityBarStyleInfo);
                if (this._constraintCreationDestination != null)
                {
                    this.PaintHighlightedActivity(g, this._constraintCreationDestination, this._constraintCreationDestinationBarStyleInfo);
                }
            }
        }

        /// <summary>
        /// The edit ghost and the constraint ghost each check their own flags, so each draws only
        /// in its own state.
        /// </summary>
        private void PaintCurrentInteraction(Graphics g)
        {
            this.PaintEditInteractionGhost(g);
            this.PaintCreateConstraintInteractionGhost(g);
        }

        /// <summary>
        /// Drawn while a press waits or an activity moves, unless the move is aborted or editing is
        /// instant, in which case the real bar moves instead.
        /// </summary>
        private void PaintEditInteractionGhost(Graphics g)
        {
            if (!this.GetFlag(0x10) && ((this.GetFlag(8) || this.GetFlag(1)) && !this.InstantEditing))
            {
                Rectangle ghostBounds = this.GetActivityGhostBounds();
                this.PaintHightLightedRectangle(g, ghostBounds);
            }
        }

        /// <summary>
        /// Outlines the bar of the style held in info, at the activity's row position.
        /// </summary>
        private void PaintHighlightedActivity(Graphics g, IActivity activity, ActivityBarStyle.HitTestInfo info)
        {
            RectangleF activityBarBounds = info.Style.GetBarAndSymbolBounds(g, activity, this, base.GetRowPosition(this.GetRowIndex(activity)));
            this.PaintHightLightedRectangle(g, DrawUtil.CropRectangle(activityBarBounds));
        }

        /// <summary>
        /// Outlines rect with a 2-pixel 50% hatch pen, inset by one pixel first.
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
        /// Paints one row by handing a paint context to the activity's style collection; a row
        /// without an activity or styles paints nothing here.
        /// </summary>
        protected internal override void PaintRow(Graphics g, int rowIndex, Rectangle rowBounds, Font font, Brush fore, Brush back, bool rightToLeft)
        {
            IActivity activityAt = this.GetActivityAt(rowIndex);
            if (activityAt != null)
            {
                ActivityBarStyleCollection activityBarStyles = this.GetActivityBarStyles(activityAt);
                ActivityBarStyle.ActivityBarStylePaintContext context = new ActivityBarStyle.ActivityBarStylePaintContext(this, rowIndex, activityAt, font, fore, back, rowBounds.Y);
                if (activityBarStyles != null)
                {
                    activityBarStyles.Paint(g, context);
                }
            }
        }

        /// <summary>
        /// Creates a printing context only when none exists and clears it in finally only in that
        /// case, so a caller that set one keeps it. Links are painted after the rows, as on screen.
        /// </summary>
        public override void Print(PrintPageEventArgs pe, TimePrintContext context, RectangleF bounds)
        {
            bool flag = false;
            if (!base.IsPrinting())
            {
                base.PrintingContext = new GanttSheet.GanttSheetPrintContext(context, bounds, this.RowCount);
                flag = true;
            }
            try
            {
                base.Print(pe, context, bounds);
                if (this.ConstraintLinkStyle != ConstraintLinkStyle.None)
                {
                    this.PaintConstraints(pe.Graphics);
                }
            }
            finally
            {
                if (flag)
                {
                    base.PrintingContext = null;
                }
            }
        }

        /// <summary>
        /// After a reservation change, Clear or a batch of 20 or more reservations repaints
        /// everything; smaller batches invalidate each reservation's activity row together with its
        /// links.
        /// </summary>
        private void ReservationsChanged(object sender, ReservationsChangeEventArgs e)
        {
            if ((e.Action == ReservationsAction.Clear) || (e.Reservations.Length >= 20))
            {
                this.InternalInvalidate();
            }
            else
            {
                foreach (IReservation reservation in e.Reservations)
                {
                    this.InvalidateActivity(reservation.Activity);
                }
            }
        }

        /// <summary>
        /// Before the change, batches of fewer than 20 reservations invalidate their activities'
        /// current areas so the old drawing is erased; Clear and larger batches rely on the full
        /// repaint in ReservationsChanged.
        /// </summary>
        private void ReservationsChanging(object sender, ReservationsChangeEventArgs e)
        {
            if ((e.Action != ReservationsAction.Clear) && (e.Reservations.Length < 20))
            {
                foreach (IReservation reservation in e.Reservations)
                {
                    this.InvalidateActivity(reservation.Activity);
                }
            }
        }

        /// <summary>
        /// Goes through the property, so the expression is reparsed and the change event fires.
        /// </summary>
        internal void ResetConstraintToolTip()
        {
            this.ConstraintToolTip = _defaultConstraintToolTip;
        }

        /// <summary>
        /// Sets the field directly, so no CreateConstraintCursorChanged event fires.
        /// </summary>
        internal void ResetCreateConstraintCursor()
        {
            this._createConstraintCursor = GanttSheet.LinkCursor;
        }

        /// <summary>
        /// Sets or clears the given bits; for example, _flags 9 with SetFlag(8, false) becomes 1.
        /// </summary>
        private void SetFlag(ushort flag, bool value)
        {
            if (value)
            {
                this._flags |= flag;
            }
            else
            {
                this._flags = (ushort) (this._flags & ~flag);
            }
        }

        /// <summary>
        /// Designer serialization writes a color only when one was set explicitly, not while the
        /// link color follows ForeColor.
        /// </summary>
        internal bool ShouldSerializeConstraintsColor()
        {
            return (this._constraintsColor != Color.Empty);
        }

        /// <summary>
        /// Designer serialization writes the tooltip only when it differs from the default
        /// expression text.
        /// </summary>
        internal bool ShouldSerializeConstraintToolTip()
        {
            return (this.ConstraintToolTip != _defaultConstraintToolTip);
        }

        internal bool ShouldSerializeCreateConstraintCursor()
        {
            return (this._createConstraintCursor != GanttSheet.LinkCursor);
        }

        private void StopInteraction()
        {
            this.StopInteraction(true);
        }

        /// <summary>
        /// Ends whichever interaction is running. A press that never became a drag only restores
        /// TimeLine.Adjusting and clears the ghost. With validate true, a constraint creation
        /// raises BeforeCreateConstraint with EndStart as the default type and adds the model's new
        /// constraint unless it is cancelled or null. A non-aborted, non-instant move commits the
        /// ghost interval through BeforeEditActivity. validate false discards both. EditingToolTip
        /// is hidden in every case, and OnEndInteraction fires only for the branches that raised
        /// OnBeginInteraction.
        /// </summary>
        private void StopInteraction(bool validate)
        {
            bool flag = false;
            try
            {
                if (this.GetFlag(8))
                {
                    this.SetFlag(8, false);
                    base.TimeLine.Adjusting = this._oldTimeLineAdjusting;
                    this.InvalidateActivityGhost();
                    this._interactionActivity = null;
                    this._interactionActivityBarStyleInfo.Reset();
                }
                else
                {
                    IActivity activity;
                    IActivity activity2;
                    IGanttModel ganttModel;
                    if (this.GetFlag(4))
                    {
                        flag = true;
                        this.SetFlag(4, false);
                        base.TimeLine.Adjusting = this._oldTimeLineAdjusting;
                        this.RestoreCursor();
                        // Source and destination are copied into locals and the fields are cleared
                        // before the event fires, so handlers see no interaction in progress.
                        activity = this._interactionActivity;
                        activity2 = this._constraintCreationDestination;
                        this._constraintCreationDestination = null;
                        this._constraintCreationDestinationBarStyleInfo.Reset();
                        this._interactionActivity = null;
                        this._interactionActivityBarStyleInfo.Reset();
                        this.InternalInvalidate();
                        if (validate)
                        {
                            ganttModel = base.GanttModel;
                            if ((activity != null) && (activity2 != null))
                            {
                                BeforeCreateConstraintEventArgs e = new BeforeCreateConstraintEventArgs(activity, activity2, ConstraintType.EndStart);
                                this.OnBeforeCreateConstraint(e);
                                if (!e.Cancel)
                                {
                                    IConstraint newConstraint = ganttModel.NewConstraint(activity, activity2, e.ConstraintType);
                                    if (newConstraint != null)
                                    {
                                        ganttModel.Constraints.Add(newConstraint);
                                    }
                                }
                            }
                        }
                    }
                    else if (this.GetFlag(1))
                    {
                        flag = true;
                        this.SetFlag(1, false);
                        base.TimeLine.Adjusting = this._oldTimeLineAdjusting;
                        // Instant edits were applied during the drag, so only Adjusting is cleared
                        // here.
                        if (this.InstantEditing)
                        {
                            this._interactionActivity.Adjusting = false;
                        }
                        else
                        {
                            this.InvalidateActivityGhost();
                            if (validate && !this.GetFlag(0x10))
                            {
                                BeforeEditActivityEventArgs args2 = new BeforeEditActivityEventArgs(this._interactionActivity, this._initialTimeInterval, this._ghostTimeInterval, this._interactionActivityBarStyleInfo.Style, this._activityInteractionMode);
                                this.OnBeforeEditActivity(args2);
                                if (!args2.Cancel)
                                {
                                    switch (args2.Action)
                                    {
                                        case ActivityBarStyle.EditAction.FromAndToProperties:
                                            this._interactionActivityBarStyleInfo.Style.SetFromAndToPropertyValue(this._interactionActivity, args2.NewTimeInterval);
                                            break;

                                        case ActivityBarStyle.EditAction.FromProperty:
                                            this._interactionActivityBarStyleInfo.Style.SetFromPropertyValue(this._interactionActivity, args2.NewTimeInterval.Start);
                                            break;

                                        case ActivityBarStyle.EditAction.ToProperty:
                                            this._interactionActivityBarStyleInfo.Style.SetToPropertyValue(this._interactionActivity, args2.NewTimeInterval.End);
                                            break;
                                    }
                                }
                            }
                        }
                        this._interactionActivity = null;
                        this._interactionActivityBarStyleInfo.Reset();
                    }
                    else if (this.GetFlag(0x20))
                    {
                        flag = true;
                        this._selectionAnchor = -1;
                        this.SetFlag(0x20, false);
                    }
                }
            }
            finally
            {
                EditingToolTip.HideToolTip(this);
                if (flag)
                {
                    base.OnEndInteraction(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Message 0x1f aborts any interaction without committing and sets _cancelInteraction, so a
        /// press being processed does not start one. Message 0x7b is swallowed during an
        /// interaction, so the base never sees it. All other messages pass through to the base.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x1f:
                    if (this.InInteraction())
                    {
                        this.StopInteraction(false);
                        this.InternalInvalidate();
                    }
                    this._cancelInteraction = true;
                    break;

                case 0x7b:
                    if (this.InInteraction())
                    {
                        return;
                    }
                    break;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Stored as bit 2 of _flags; the event fires only on an actual change.
        /// </summary>
        [DefaultValue(true), Description("Indicates whether constraints can be created using the mouse."), Category("Behavior")]
        public bool CanCreateConstraint
        {
            get
            {
                return this.GetFlag(2);
            }
            set
            {
                if (value != this.CanCreateConstraint)
                {
                    this.SetFlag(2, value);
                    this.OnCanCreateConstraintChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// None hides the links and makes link bounds and hit tests return empty; any change
        /// repaints the whole sheet.
        /// </summary>
        [Category("Appearance"), Description("The style of constraint links between activities."), DefaultValue(1)]
        public ConstraintLinkStyle ConstraintLinkStyle
        {
            get
            {
                return this._constraintLinkStyle;
            }
            set
            {
                if (this._constraintLinkStyle != value)
                {
                    this._constraintLinkStyle = value;
                    this.InternalInvalidate();
                    this.OnConstraintLinkStyleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Color.Empty means the getter returns ForeColor; the AmbientValue of an empty color gives
        /// the designer the same rule.
        /// </summary>
        [AmbientValue(typeof(Color), ""), Category("Colors"), Description("The color of constraint links.")]
        public Color ConstraintsColor
        {
            get
            {
                if (this._constraintsColor != Color.Empty)
                {
                    return this._constraintsColor;
                }
                return this.ForeColor;
            }
            set
            {
                if (this._constraintsColor != value)
                {
                    this._constraintsColor = value;
                    if (this.ConstraintsVisible())
                    {
                        this.InternalInvalidate();
                    }
                    this.OnConstraintsColorChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Plain auto-property: changing it does not repaint, and the next PaintConstraints reads
        /// it, with 0 keeping the pen's default width.
        /// </summary>
        [DefaultValue(0), Category("Behavior"), Description("The width of constraint links.")]
        public float ConstraintsWidth { get; set; }

        /// <summary>
        /// Switches painting and hit testing of links to the DrawConstraintLink and
        /// HitTestConstraintLink events; a change repaints the whole sheet.
        /// </summary>
        [Localizable(true), Description("Indicates if the user will handle the painting and hit testing of constraint links."), Category("Behavior"), DefaultValue(false)]
        public bool ConstraintsOwnerDraw
        {
            get
            {
                return this._constraintsOwnerDraw;
            }
            set
            {
                if (this._constraintsOwnerDraw != value)
                {
                    this._constraintsOwnerDraw = value;
                    this.InternalInvalidate();
                    this.OnConstraintsOwnerDrawChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Setting a new value reparses the expression; a null value is stored as null but parsed
        /// as empty text.
        /// </summary>
        [Description("The format of tooltip for constraints."), Category("Behavior")]
        public string ConstraintToolTip
        {
            get
            {
                return this._constraintTooltip;
            }
            set
            {
                if (value != this._constraintTooltip)
                {
                    this._constraintTooltip = value;
                    this._constraintTooltipExpression.Value = (value != null) ? value : "";
                    this._constraintTooltipExpression.Parse();
                    this.OnConstraintToolTipChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Equals is called on value, so a null value throws NullReferenceException; the event
        /// fires only on a change.
        /// </summary>
        [Browsable(true), Description("The Cursor displayed when creating a constraint."), Category("Appearance")]
        public Cursor CreateConstraintCursor
        {
            get
            {
                return this._createConstraintCursor;
            }
            set
            {
                if (!value.Equals(this._createConstraintCursor))
                {
                    this._createConstraintCursor = value;
                    this.OnCreateConstraintCursorChanged(EventArgs.Empty);
                }
            }
        }

        [Browsable(false)]
        public IActivity InteractiveActivity =>
            this._interactionActivity;

        [Browsable(false)]
        public ActivityBarStyle.HitTestInfo InteractiveBarStyleInfo =>
            this._interactionActivityBarStyleInfo;

        /// <summary>
        /// Index of the first row, counting from FirstVisibleRow, at which the cumulative height
        /// passes the time rectangle's height. That is the partly visible bottom row, or RowCount
        /// when all remaining rows fit. Example: a height of 50 with rows of 20 from row 0 gives
        /// 20, 40, then 60 &gt; 50, so the result is 2.
        /// </summary>
        private int LastVisibleRow
        {
            get
            {
                int height = base.TimeRectangle.Height;
                int num2 = 0;
                int rowCount = this.RowCount;
                int firstVisibleRow = this.FirstVisibleRow;
                while (firstVisibleRow < rowCount)
                {
                    num2 += this.GetRowHeight(firstVisibleRow);
                    if (num2 > height)
                    {
                        break;
                    }
                    firstVisibleRow++;
                }
                return firstVisibleRow;
            }
        }

        /// <summary>
        /// Hides the base property with the activity-specific type, casting the base value.
        /// </summary>
        [Category("Data"), Description("The row controller for this activity sheet."), DefaultValue((string) null)]
        public new IActivityRowController RowController
        {
            get
            {
                return (IActivityRowController)base.RowController;
            }
            set
            {
                base.RowController = value;
            }
        }

        /// <summary>
        /// Row collection that clears the constraint cache after each clear, insert or removal,
        /// because the cache is queried by ranges of row indices.
        /// </summary>
        private class ActivitySheetRowCollection : GanttSheet.GanttSheetRowCollection
        {
            public ActivitySheetRowCollection(ActivitySheet sheet) : base(sheet)
            {
            }

            protected override void OnClear()
            {
                base.OnClear();
                ((ActivitySheet) base.Sheet).InvalidateConstraintsCache();
            }

            protected override void OnInsertComplete(int index, object value)
            {
                base.OnInsertComplete(index, value);
                ((ActivitySheet) base.Sheet).InvalidateConstraintsCache();
            }

            protected override void OnInsertRangeComplete(int index, ICollection value)
            {
                base.OnInsertRangeComplete(index, value);
                ((ActivitySheet) base.Sheet).InvalidateConstraintsCache();
            }

            protected override void OnRemove(int index, object value)
            {
                base.OnRemove(index, value);
                ((ActivitySheet) base.Sheet).InvalidateConstraintsCache();
            }

            protected override void OnRemoveRange(int index, ICollection value)
            {
                base.OnRemoveRange(index, value);
                ((ActivitySheet) base.Sheet).InvalidateConstraintsCache();
            }
        }
    }
}
