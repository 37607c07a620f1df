/*
 * Implements an abstract, time-scaled WinForms control that paints one horizontal band per row,
 * with the rows supplied by an IGanttRowController. Rows are copied into a local list in which
 * each entry caches its cumulative pixel position, so a binary search can map between pixel
 * offsets and row indexes. Vertical scrolling always snaps to a row top and is kept in sync with
 * the controller's FirstVisibleRow. Painting runs in a fixed order (row backgrounds, grids below,
 * row content, grids on top, date indicators), and Print reuses that order under a temporary print
 * context. Boolean options share one ushort bit field, and style lookups are cached per object
 * until styles or the model change. Setting RowController subscribes to its events and rebuilds
 * the rows; scroll bar ranges are only computed once a window handle exists.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using System.Windows.Forms;
using System.Windows.Forms.Design;

using System.Collections;
using System.Security.Permissions;

using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Windows.Forms.Design;
using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Internal.Drawing;
using QUAVANIA.Views.Internal.Expressions;
using QUAVANIA.Views.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
[ Designer(typeof(Windows.Forms.Design.GanttSheetDesigner)) ]
[ DefaultProperty("RowController") ]
public abstract class GanttSheet : TimeControl
{
/// <summary>
/// Default tooltip expression. It joins $-prefixed terms with the activity's Name, ID, StartTime,
/// EndTime and Duration fields, and shows ID when Name is empty. The constructor parses it into an
/// Expression. ShouldSerializeActivityToolTip compares the current format against this exact string
/// to decide whether the designer must persist it.
/// </summary>
internal static string _defaultActivityToolTipFormat = "$activity + ' : ' + ((Name != '')? Name : ID) + '\\n' + $startTime + ' : ' + StartTime + '\\n' + $endTime + ' : ' + EndTime+ '     ' + $duration + ' : ' + Duration";

/// <summary>
/// Each shared cursor is loaded once per process from an embedded resource and is used by every
/// instance. The constructor and the Reset*Cursor methods assign these exact objects, and the
/// ShouldSerialize*Cursor methods test reference inequality against them to detect a customized
/// cursor.
/// </summary>
public static readonly System.Windows.Forms.Cursor CrossCursor = GanttResourceManager.GetCursor("QUAVANIA.Views.Gantt.Windows.Forms.Data.Cursors.CreateActivityCursor.cur");
public static readonly System.Windows.Forms.Cursor LinkCursor = GanttResourceManager.GetCursor("QUAVANIA.Views.Gantt.Windows.Forms.Data.Cursors.Link.cur");
public static readonly System.Windows.Forms.Cursor PercentCursor = GanttResourceManager.GetCursor("QUAVANIA.Views.Gantt.Windows.Forms.Data.Cursors.PercentCursor.cur");
public static readonly System.Windows.Forms.Cursor SizeAllCursor = GanttResourceManager.GetCursor("QUAVANIA.Views.Gantt.Windows.Forms.Data.Cursors.MoveCursor.cur");
public static readonly System.Windows.Forms.Cursor SizeECursor = GanttResourceManager.GetCursor("QUAVANIA.Views.Gantt.Windows.Forms.Data.Cursors.ResizeE.cur");
public static readonly System.Windows.Forms.Cursor SizeEWCursor = GanttResourceManager.GetCursor("QUAVANIA.Views.Gantt.Windows.Forms.Data.Cursors.MoveActivityCursor.cur");
public static readonly System.Windows.Forms.Cursor SizeNSCursor = GanttResourceManager.GetCursor("QUAVANIA.Views.Gantt.Windows.Forms.Data.Cursors.MoveReservationCursor.cur");
public static readonly System.Windows.Forms.Cursor SizeNSPlusCursor = GanttResourceManager.GetCursor("QUAVANIA.Views.Gantt.Windows.Forms.Data.Cursors.CopyReservationCursor.cur");
public static readonly System.Windows.Forms.Cursor SizeWCursor = GanttResourceManager.GetCursor("QUAVANIA.Views.Gantt.Windows.Forms.Data.Cursors.ResizeW.cur");

/// <summary>
/// When true, a right click in OnMouseDown matches neither selection branch and falls into the
/// branch that leaves the selection and current row untouched.
/// </summary>
public bool DenySelectByRightButton { get; set; }

/// <summary>
/// Subclasses map a client point to a HitTestInfo. GetStyleEditAction reads the StyleInfo of the
/// result to decide which edit a drag would perform.
/// </summary>
public abstract HitTestInfo HitTest(Point point);

#region Constants

/// <summary>
/// Each flag is a distinct power of two packed into _flags through SetFlag and GetFlag. The highest
/// bit used is 8192, so any new flag must take an unused bit that still fits in a ushort, such as
/// 16384 or 32768.
/// </summary>
const ushort FlagCanEditActivities = 128;
/// <summary>
/// Set by SetTemporaryCursor and cleared by RestoreCursor, so only the cursor in place before the
/// first temporary change is remembered.
/// </summary>
const ushort FlagCursorNeedRestore = 8;
const ushort FlagEnableStyleToolTip = 8192;
const ushort FlagHScrollBarVisible = 4;
const ushort FlagInstantEditing = 256;
const ushort FlagMultiSelect = 4096;
/// <summary>
/// Backs VerticalGridToBottom. When it is set, GetGridTimeRectangle lets the grids extend below the
/// last row.
/// </summary>
const ushort FlagPaintGridToBottom = 1;
const ushort FlagRightToLeft = 16;
/// <summary>
/// Raised while code writes to the vertical scroll bar, so HandleVerticalScroll ignores the
/// ValueChanged events those writes trigger instead of scrolling a second time.
/// </summary>
const ushort FlagSettingVerticalScrollbarValues = 64;
const ushort FlagShowEditingTooltips = 2048;
const ushort FlagShowSelectedRows = 1024;
const ushort FlagShowTooltips = 512;
/// <summary>
/// Marks the cached _timeRectangle as current. OnTimeRectangleChanged clears it so the next read of
/// TimeRectangle recomputes the scroll bar cut-outs.
/// </summary>
const ushort FlagTimeRectangleValid = 32;
const ushort FlagVScrollBarVisible = 2;

/// <summary>
/// The standard Windows message asking a window to abandon modes such as mouse capture. WndProc
/// uses it to cancel the current mouse interaction.
/// </summary>
const int WM_CANCELMODE = 0x001F;

internal const int activityStartDelta = 3;

#endregion

#region Events

/// <summary>
/// These objects serve only as identity keys into the inherited Events handler list. The keyed
/// events below store their handlers there instead of in per-event fields, and FireEvent looks them
/// up by the same key.
/// </summary>
static readonly object EventActivityBarHeightChanged = new object();
static readonly object EventActivityToolTipChanged = new object();
static readonly object EventAlternatingBackColorChanged = new object();
static readonly object EventBeginInteraction = new object();
static readonly object EventCanEditActivitiesChanged = new object();
static readonly object EventEnableStyleToolTipsChanged = new object();
static readonly object EventEndInteraction = new object();
static readonly object EventGridLineColorChanged = new object();
static readonly object EventGridLineStyleChanged = new object();
static readonly object EventInstantEditingChanged = new object();
static readonly object EventMoveCursorChanged = new object();
static readonly object EventMultiSelectChanged = new object();
static readonly object EventOwnerDrawChanged = new object();
static readonly object EventSelectionBackColorChanged = new object();
static readonly object EventSelectionForeColorChanged = new object();
static readonly object EventShowEditingToolTipsChanged = new object();
static readonly object EventShowSelectedRowsChanged = new object();
static readonly object EventShowToolTipsChanged = new object();
static readonly object EventSizeEastCursorChanged = new object();
static readonly object EventSizeWestCursorChanged = new object();
static readonly object EventVerticalGridToBottomChanged = new object();

/// <summary>
/// Each property-changed event follows the same pattern. The add and remove accessors go through
/// this.Events, and the matching protected On…Changed method raises the event through FireEvent.
/// </summary>
[ Category("Property Changed"), Description("Occurs when the ActivityBarHeight property is changed on the control.") ]
public event System.EventHandler ActivityBarHeightChanged
{
	add
	{
		this.Events.AddHandler(EventActivityBarHeightChanged, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventActivityBarHeightChanged, value);
	}
}

[ Category("Property Changed"), Description("Occurs when the ActivityToolTip property is changed on the control.") ]
public event System.EventHandler ActivityToolTipChanged
{
	add
	{
		this.Events.AddHandler(EventActivityToolTipChanged, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventActivityToolTipChanged, value);
	}
}

[ Category("Property Changed"), Description("Occurs when the AlternatingBackColor property is changed on the control.") ]
public event System.EventHandler AlternatingBackColorChanged
{
	add
	{
		this.Events.AddHandler(EventAlternatingBackColorChanged, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventAlternatingBackColorChanged, value);
	}
}

/// <summary>
/// Unlike the keyed events, this one and AfterEditActivity are plain delegate fields.
/// OnBeforeEditActivity and OnAfterEditActivity invoke them only when at least one handler is
/// attached.
/// </summary>
[ Category("Behavior"), Description("Event fired before the time interval of an activity is changed using the mouse pointer.") ]
public event BeforeEditActivityEventHandler BeforeEditActivity;

[ Category("Behavior"), Description("Event fired after the time interval of an activity is changed using the mouse pointer.") ]
public event AfterEditActivityEventHandler AfterEditActivity;

[ Category("Behavior"), Description("Occurs when an interaction starts on the control.") ]
public event System.EventHandler BeginInteraction
{
	add
	{
		this.Events.AddHandler(EventBeginInteraction, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventBeginInteraction, value);
	}
}

[ Category("Property Changed"), Description("Occurs when the CanEditActivities property is changed on the control.") ]
public event System.EventHandler CanEditActivitiesChanged
{
	add
	{
		this.Events.AddHandler(EventCanEditActivitiesChanged, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventCanEditActivitiesChanged, value);
	}
}

/// <summary>
/// Raised twice per painted row when OwnerDraw is true: once from PaintBackgroundRows with the
/// background flag set and no foreground brush or font, and once from PaintRows with the foreground
/// brush and font.
/// </summary>
[ Category("Behavior"), Description("Occurs when the Gantt sheet draws rows in owner draw mode.") ]
public event DrawGanttSheetRowEventHandler DrawRow;

[ Category("Property Changed"), Description("Occurs when the EnableStyleToolTips property is changed on the control.") ]
public event System.EventHandler EnableStyleToolTipsChanged
{
	add
	{
		this.Events.AddHandler(EventEnableStyleToolTipsChanged, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventEnableStyleToolTipsChanged, value);
	}
}

[ Category("Behavior"), Description("Occurs when an interaction ends on the control.") ]
public event EventHandler EndInteraction
{
	add
	{
		this.Events.AddHandler(EventEndInteraction, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventEndInteraction, value);
	}
}

[ Category("Property Changed"), Description("Occurs when the GridLineColor property is changed on the control.") ]
public event System.EventHandler GridLineColorChanged
{
	add
	{
		this.Events.AddHandler(EventGridLineColorChanged, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventGridLineColorChanged, value);
	}
}

[ Category("Property Changed"), Description("Occurs when the GridLineStyle property is changed on the control.") ]
public event System.EventHandler GridLineStyleChanged
{
	add
	{
		this.Events.AddHandler(EventGridLineStyleChanged, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventGridLineStyleChanged, value);
	}
}

[ Category("Property Changed"), Description("Occurs when the InstantEditing property is changed on the control.") ]
public event System.EventHandler InstantEditingChanged
{
	add
	{
		this.Events.AddHandler(EventInstantEditingChanged, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventInstantEditingChanged, value);
	}
}

/// <summary>
/// The key, mouse, wheel and vertical scroll handlers catch every exception and pass it here,
/// flagged as non-terminating. The exception is not rethrown, so with no handler attached it is
/// simply dropped.
/// </summary>
[ Category("Behavior"), Description("Occurs when an exception is being thrown during an interaction in the control.") ]
public event UnhandledExceptionEventHandler InteractionException;

[ Category("Property Changed"), Description("Occurs when the MoveCursor property is changed on the control.") ]
public event System.EventHandler MoveCursorChanged
{
	add
	{
		this.Events.AddHandler(EventMoveCursorChanged, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventMoveCursorChanged, value);
	}
}

[ Category("Property Changed"), Description("Occurs when the MultiSelect property is changed on the control.") ]
public event System.EventHandler MultiSelectChanged
{
	add
	{
		this.Events.AddHandler(EventMultiSelectChanged, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventMultiSelectChanged, value);
	}
}

[ Category("Property Changed"), Description("Occurs when the OwnerDraw property is changed on the control.") ]
public event System.EventHandler OwnerDrawChanged
{
	add
	{
		this.Events.AddHandler(EventOwnerDrawChanged, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventOwnerDrawChanged, value);
	}
}

/// <summary>
/// Raised by IsActivityEditable with a default taken from _nonEditableActivities. A handler can
/// overwrite CanEditActivity in the arguments, and that value becomes the result.
/// </summary>
[ Category("Behavior"), Description("Event fired before the time interval of an activity is changed using the mouse pointer to check if the activity can be edited.") ]
public event QueryActivityEditableEventHandler QueryActivityEditable;

[ Category("Property Changed"), Description("Occurs when the SelectionBackColor property is changed on the control.") ]
public event System.EventHandler SelectionBackColorChanged
{
	add
	{
		this.Events.AddHandler(EventSelectionBackColorChanged, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventSelectionBackColorChanged, value);
	}
}

[ Category("Property Changed"), Description("Occurs when the SelectionForeColor property is changed on the control.") ]
public event System.EventHandler SelectionForeColorChanged
{
	add
	{
		this.Events.AddHandler(EventSelectionForeColorChanged, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventSelectionForeColorChanged, value);
	}
}

[ Category("Property Changed"), Description("Occurs when the ShowEditingToolTips property is changed on the control.") ]
public event System.EventHandler ShowEditingToolTipsChanged
{
	add
	{
		this.Events.AddHandler(EventShowEditingToolTipsChanged, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventShowEditingToolTipsChanged, value);
	}
}

[ Category("Property Changed"), Description("Occurs when the ShowSelectedRows property is changed on the control.") ]
public event System.EventHandler ShowSelectedRowsChanged
{
	add
	{
		this.Events.AddHandler(EventShowSelectedRowsChanged, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventShowSelectedRowsChanged, value);
	}
}

[ Category("Property Changed"), Description("Occurs when the ShowTooltips property is changed on the control.") ]
public event System.EventHandler ShowToolTipsChanged
{
	add
	{
		this.Events.AddHandler(EventShowToolTipsChanged, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventShowToolTipsChanged, value);
	}
}

[ Category("Property Changed"), Description("Occurs when the SizeEastCursor property is changed on the control.") ]
public event System.EventHandler SizeEastCursorChanged
{
	add
	{
		this.Events.AddHandler(EventSizeEastCursorChanged, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventSizeEastCursorChanged, value);
	}
}

[ Category("Property Changed"), Description("Occurs when the SizeWestCursor property is changed on the control.") ]
public event System.EventHandler SizeWestCursorChanged
{
	add
	{
		this.Events.AddHandler(EventSizeWestCursorChanged, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventSizeWestCursorChanged, value);
	}
}

[ Category("Property Changed"), Description("Occurs when the VerticalGridToBottom property is changed on the control.") ]
public event System.EventHandler VerticalGridToBottomChanged
{
	add
	{
		this.Events.AddHandler(EventVerticalGridToBottomChanged, value);
	}
	remove
	{
		this.Events.RemoveHandler(EventVerticalGridToBottomChanged, value);
	}
}

#endregion

/// <summary>
/// The order of steps matters here. The caches exist before any style or grid code runs. The scroll
/// bars are created before the grids and before TimeBounds is assigned, because the TimeBounds
/// setter writes into _hScrollBar. Default bar styles are added before the CollectionChanged
/// subscription, and _stylesModified is forced back to false so the defaults are never treated as
/// user changes needing serialization.
/// </summary>
internal GanttSheet() : base(null)
{
	// A value of -1 is a sentinel. _fontHeight -1 means "not cached yet", _activityBarHeight -1
	// means "follow the font height", and _useCompatibleTextRendering -1 means "use the library
	// default".
	this._fontHeight = -1;
	this._activityBarHeight = -1;

	this._stylesCache = new Hashtable();

	this._ownerDrawArgs = new DrawGanttSheetRowEventArgs();
	this._useCompatibleTextRendering = -1;
	this._nonEditableActivities = new Hashtable();

	// UserPaint with AllPaintingInWmPaint and DoubleBuffer lets OnPaint and OnPaintBackground draw
	// everything into one buffer without flicker. ResizeRedraw repaints the whole control on every
	// size change.
	this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
	// RightToLeft is cached as a flag because painting, layout and cursor choice read it often.
	// OnRightToLeftChanged keeps the flag current.
	this.SetFlag(FlagRightToLeft, this.RightToLeft == RightToLeft.Yes);

	this.SetFlag(FlagCanEditActivities, true);
	this.SetFlag(FlagInstantEditing, true);
	this.SetFlag(FlagMultiSelect, true);
	this.SetFlag(FlagEnableStyleToolTip, true);

	this._moveCursor = SizeAllCursor;
	this._moveActivityCursor = SizeEWCursor;
	this._resizeEastCursor = SizeECursor;
	this._resizeWestCursor = SizeWCursor;
	this._tooltip = new ToolTip();

	this._activityTooltip = GanttSheet._defaultActivityToolTipFormat;
	this._activityTooltipExpression = new Expression(this._activityTooltip);

	this._activityBarStyles = new ActivityBarStyleCollection();
	// The collection is told to report changes made inside individual styles, not only additions
	// and removals, so BarStylesChanged also fires when a style's properties are edited.
	this._activityBarStyles.ListenToStylesModifications = true;
	this.CreateDefaultBarStyles();
	this._activityBarStyles.CollectionChanged += this.BarStylesChanged;
	this._stylesModified = false;

	// The vertical bar starts hidden and the horizontal bar visible. Both are added as child
	// controls before any code that touches TimeBounds or the scroll state.
	this.CreateScrollBars();
	this._grids = new TimeGridCollection(this);
	this.CreateDefaultGrids();
	this._gridsModified = false;
	this._gridLineStyle = GridLineStyle.Solid;

	this.InitColors();

	// Assigning null makes the TimeBounds setter install CreateDefaultTimeRange() and mark the
	// bounds as default, which ShouldSerializeTimeBounds reports as not needing serialization.
	this.TimeBounds = null;

	// Setting SnapUnit also creates the matching DefaultTimeIterator, so snapping to whole hours
	// is active from the start.
	this.SnapUnit = TimeUnit.Hour;

	// The setters compare against the current flag, which is still clear at this point, so these
	// assignments both set the bit and raise the matching change event.
	this.ShowTooltips = true;
	this.ShowEditingToolTips = true;

	this.ShowSelectedRows = true;

	this._timeIndicators = new DateIndicatorCollection(this);
	this.ShowEditingToolTipDates = true;
}

/// <summary>
/// Added activities need no work, because an activity missing from _nonEditableActivities is
/// editable by default. Removed activities and all their descendants are dropped from the table.
/// Any other change prunes entries that no longer belong to the current model while keeping the
/// rest.
/// </summary>
void ActivitiesChanged(object sender, ActivitiesChangeEventArgs e)
{
	switch (e.Action)
	{
	case ActivitiesAction.Add:
		break;
	case ActivitiesAction.Remove:
		this.ActivitiesRemoved(e.Children);
		break;
	default:
		this.ResetNonEditableActivities(true);
		break;
	}
}

/// <summary>
/// Recurses into ChildActivities, so a removed summary activity also clears the non-editable marks
/// of every nested child. The recursion depth equals the depth of the activity tree.
/// </summary>
void ActivitiesRemoved(ICollection activities)
{
	foreach (IActivity activity in activities)
	{
		this.ResetNonEditableActivities(activity);
		if (activity.ChildActivities.Count != 0)
		{
			this.ActivitiesRemoved(activity.ChildActivities);
		}
	}
}

private void AddActivityBarStylesToCache(object obj, ActivityBarStyleCollection styles)
{
	this._stylesCache[obj] = styles;
}

/// <summary>
/// Any style change marks the styles for designer serialization, empties the per-object cache
/// because the filtered lists may now be wrong, and repaints with the new styles.
/// </summary>
void BarStylesChanged(object sender, EventArgs e)
{
	this._stylesModified = true;
	this.ResetActivityBarStylesCache();
	this.InternalInvalidate();
}

internal int ComputeStyleLines()
{
	return this.ActivityBarStyles.NumberOfLines();
}

/// <summary>
/// Counts the local row mirror, not the controller, so it only reflects controller changes after
/// RowControllerChanged has processed them.
/// </summary>
[ Browsable(false) ]
public int RowCount
{
	get
	{
		return this._rows.Count;
	}
}

/// <summary>
/// Empty hook that subclasses fill with their built-in styles. It runs from the constructor and
/// from ResetActivityBarStyles, each time on an empty collection.
/// </summary>
protected virtual void CreateDefaultBarStyles()
{
}

/// <summary>
/// Adds the two default vertical grids. ResetTimeGrids clears the collection and calls this again,
/// so an override defines what "default grids" means for reset and serialization.
/// </summary>
protected virtual void CreateDefaultGrids()
{
	TimeGrid grid = new DefaultTimeGrid();
	this.TimeGrids.Add(grid);

	grid = new WorkingTimesGrid();
	this.TimeGrids.Add(grid);
}

protected virtual ITimeRange CreateDefaultTimeRange()
{
	return new TimeRange();
}

/// <summary>
/// ValueChanged moves the content, through HandleVerticalScroll. Scroll lets
/// HandleVerticalScrollBarScroll rewrite the target value to a row boundary before it is applied.
/// Both bars use the default cursor so the sheet's editing cursors do not show over them.
/// </summary>
void CreateScrollBars()
{
	this.SetFlag(FlagVScrollBarVisible, false);
	this._vScrollBarVisibility = ScrollBarVisibility.Auto;
	this._vScrollBar = new InternalVScrollBar();
	this._vScrollBar.Cursor = Cursors.Default;
	this._vScrollBar.ValueChanged += this.HandleVerticalScroll;
	this._vScrollBar.Scroll += this.HandleVerticalScrollBarScroll;

	this.SetFlag(FlagHScrollBarVisible, true);
	this._hScrollBarVisibility = ScrollBarVisibility.Auto;
	this._hScrollBar = new TimeScrollBar(this);
	this._hScrollBar.Cursor = Cursors.Default;

	this.Controls.AddRange(new Control[] { this._vScrollBar, this._hScrollBar });
}

/// <summary>
/// True when the distance GetUnits reports between the two times is a whole number to within 1e-9.
/// In that case OnTimeLineChanged can shift the existing pixels by an integer amount. For example,
/// 37.0 allows a blit, while 37.4 forces a full repaint.
/// </summary>
private bool DateTimeAreCompatible(DateTime d1, DateTime d2)
{
	double diff = this.GetUnits(d2, d1);
	return System.Math.Abs(System.Math.Round(diff) - diff) < 1E-09;
}

/// <summary>
/// Hooked to the controller's Disposed event, so a controller that is disposed first is detached
/// through the RowController setter and its event subscriptions are removed.
/// </summary>
private void DetachRowController(object sender, EventArgs e)
{
	this.RowController = null;
}

/// <summary>
/// Calls OnGanttRowControllerChanging(null) before clearing the field so every controller and model
/// subscription is removed. It then disposes the owned grids and scroll bars, and resets the shared
/// EditingToolTip instance.
/// </summary>
protected override void Dispose(bool disposing)
{
	if (disposing)
	{
		if (this._rowController != null)
		{
			if (this._rowController is IComponent)
			{
				((IComponent) this._rowController).Disposed -= this.DetachRowController;
			}
			this.OnGanttRowControllerChanging(null);
			this._rowController = null;
		}

		foreach (TimeGrid grid in this.TimeGrids)
		{
			grid.Dispose();
		}

		if (this._vScrollBar != null)
		{
			this._vScrollBar.Dispose();
		}

		if (this._hScrollBar != null)
		{
			this._hScrollBar.Dispose();
		}
		EditingToolTip.ResetInstance();
	}

	base.Dispose(disposing);
}

/// <summary>
/// Scrolls only as far as needed. A row whose top is at or above the viewport top becomes the first
/// row. A row whose bottom is past the viewport bottom is brought up until its bottom lands at the
/// bottom edge, and the top is then moved to the next row start. Example with 20px rows, a 50px
/// viewport and offset 0, for row 3: pos is 60, so the new top is 60-50+20=30. That falls inside
/// row 1, so 10 is added, giving 40, the top of row 2, and rows 2 and 3 are shown whole.
/// </summary>
public void EnsureRowVisible(int rowIndex)
{
	if (rowIndex < 0 || rowIndex >= this.RowCount)
		throw new IndexOutOfRangeException("rowIndex is not a valid index");

	int pos = this.PositionFromRowIndex(rowIndex);
	int startRow = pos - this._verticalOffset;
	int newFirstRowPos = 0;
	if (startRow <= 0)
	{
		newFirstRowPos = pos;
	}
	else
	{
		int height = this.GetRowHeight(rowIndex);
		int endRow = startRow + height;
		int visibleHeight = this.GetVisibleHeight();

		// When the viewport has no height, or the row already fits, nothing moves.
		if (visibleHeight > 0 && endRow > visibleHeight)
		{
			this.GetRowHeightSum();
			newFirstRowPos = pos - visibleHeight + height;
			int newFirstRow = this.RowIndexFromPosition(newFirstRowPos);
			if (newFirstRow != rowIndex)
				newFirstRowPos += System.Math.Max(0, this.GetRowHeight(newFirstRow) - (newFirstRowPos - this.PositionFromRowIndex(newFirstRow)));
		}
		else
		{
			return;
		}
	}

	this.VerticalScrollTo(newFirstRowPos, true);
}

/// <summary>
/// Only valid for keys whose handlers are plain EventHandler delegates, because the stored delegate
/// is cast to that type.
/// </summary>
void FireEvent(object key, EventArgs e)
{
	EventHandler handler = (EventHandler) this.Events[key];
	if (handler != null)
		handler(this, e);
}

/// <summary>
/// While true, TimeGridChanged neither marks the grids as modified nor adds them to the designer
/// container. ResetTimeGrids sets it around its rebuild.
/// </summary>
bool _forgetGridModif;

internal void ForgetGridModification(bool forget)
{
	this._forgetGridModif = forget;
}

void GanttModelChanged(object sender, EventArgs e)
{
	this.OnGanttModelChanged();
}

void GanttModelChanging(object sender, EventArgs e)
{
	this.OnGanttModelChanging();
}

/// <summary>
/// Returns a new array each call, so a caller can reorder or clear it without touching the cached
/// collection. The style objects inside are shared.
/// </summary>
public ActivityBarStyle[] GetActivityStyle(IActivity act)
{
	ActivityBarStyleCollection styles = this.GetActivityBarStyles(act);

	ActivityBarStyle[] result = new ActivityBarStyle[styles.Count];
	styles.CopyTo(result, 0);
	return result;
}

/// <summary>
/// Filters the sheet's styles by Accept(obj) once per object and caches the result in a Hashtable
/// keyed by the object's own equality, keeping the original style order. An object that matches no
/// style caches an empty collection, so it is not filtered again.
/// </summary>
protected virtual ActivityBarStyleCollection GetActivityBarStyles(object obj)
{
	ActivityBarStyleCollection result = this.GetCachedActivityBarStyles(obj);
	if (result == null)
	{
		result = new ActivityBarStyleCollection();
		foreach (ActivityBarStyle style in this._activityBarStyles)
		{
			if (style.Accept(obj))
				result.Add(style);
		}

		this.AddActivityBarStylesToCache(obj, result);
	}

	return result;
}

/// <summary>
/// Reuses a single evaluation context across calls, setting its Object before evaluating and
/// clearing it in finally so the context keeps no reference to the last activity. Format, argument
/// and cast errors in the expression give the literal text "Bad Format"; any other exception
/// propagates to the caller.
/// </summary>
public virtual string GetActivityToolTip(IActivity activity)
{
	if (this._activityTooltipContext == null)
		this._activityTooltipContext = new ActivityEvaluationContext(activity);
	else
		this._activityTooltipContext.Object = activity;
	
	try
	{
		return this._activityTooltipExpression.EvalString(this._activityTooltipContext);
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
	finally
	{
		this._activityTooltipContext.Object = null;
	}
}

private ActivityBarStyleCollection GetCachedActivityBarStyles(object obj)
{
	return (ActivityBarStyleCollection) this._stylesCache[obj];
}

bool GetFlag(ushort flag)
{
	return (this._flags & flag) != 0;
}

/// <summary>
/// Caches Control.FontHeight on first use. OnFontChanged resets the cache to -1 so the next call
/// reads the new font.
/// </summary>
internal int GetFontHeight()
{
	if (this._fontHeight == -1)
		this._fontHeight = this.FontHeight;
	return this._fontHeight;
}

/// <summary>
/// Resolves a GanttSheet, or one of the listed WinForms or Web wrapper controls around one, to the
/// inner GanttSheet. Returns null for null or for any other type.
/// </summary>
static GanttSheet GetGanttSheet(object instance)
{
	if (instance != null)
	{
		if (instance is GanttSheet)
		{
			return (GanttSheet) instance;
		}

		if (instance is ScrollGanttSheet)
		{
			return ((ScrollGanttSheet) instance).GanttSheet;
		}

		if (instance is HierarchyChart)
		{
			return ((HierarchyChart) instance).GanttSheet;
		}

		if (instance is QUAVANIA.Views.Gantt.Web.UI.GanttSheet)
		{
			return ((QUAVANIA.Views.Gantt.Web.UI.GanttSheet) instance).InnerControl;
		}

		if (instance is QUAVANIA.Views.Gantt.Web.UI.ScrollGanttSheet)
		{
			return ((QUAVANIA.Views.Gantt.Web.UI.ScrollGanttSheet) instance).InnerControl.GanttSheet;
		}

		if (instance is QUAVANIA.Views.Gantt.Web.UI.HierarchyChart)
		{
			return ((QUAVANIA.Views.Gantt.Web.UI.HierarchyChart) instance).InnerControl.GanttSheet;
		}
	}
	return null;
}

/// <summary>
/// Gives the area in which grids and date indicators are drawn. When printing or with
/// VerticalGridToBottom, it is the whole time rectangle. Otherwise its height is cut to the bottom
/// of the last row as GetRowPosition reports it, which includes the rectangle's top and the scroll
/// offset. Example: 10 rows of 20px, offset 40, top 0 gives 180-40+20=160.
/// </summary>
private Rectangle GetGridTimeRectangle()
{
	if (this.IsPrinting() || this.GetFlag(FlagPaintGridToBottom))
		return this.TimeRectangle;
	// With no rows the grid area is empty, so PaintDateIndicators skips drawing and the grids
	// receive an empty rectangle.
	if (this.RowCount == 0)
		return Rectangle.Empty;
	Rectangle rect = this.TimeRectangle;

	int height = this.GetRowPosition(this.RowCount-1) + this.GetRowHeight(this.RowCount-1);
	rect.Height = System.Math.Min(rect.Height, height);
	return rect;
}

/// <summary>
/// Converts a scroll request into a row-aligned bar value, or -1 to keep the value Windows
/// proposed. With rows of 20, 30 and 40px and a value of 20 (the top of row 1), SmallIncrement
/// gives 20+30=50 and SmallDecrement gives 20-20=0. SmallIncrement is capped at
/// Maximum-LargeChange+1, the largest value the bar can scroll to.
/// </summary>
int GetNewVScrollBarValue(ScrollEventType type)
{
	switch (type)
	{
	case ScrollEventType.SmallDecrement:
	{
		int rowIndex = this.RowIndexFromPosition(this._vScrollBar.Value);
		if (rowIndex > 0)
			return System.Math.Max(0, this._vScrollBar.Value - this.GetRowHeight(rowIndex - 1));
		return 0;
	}
	case ScrollEventType.SmallIncrement:
	{
		int rowIndex = this.RowIndexFromPosition(this._vScrollBar.Value);
		if (rowIndex < this.RowCount - 1)
			return System.Math.Min(this._vScrollBar.Value + this.GetRowHeight(rowIndex), this._vScrollBar.Maximum - this._vScrollBar.LargeChange + 1);
		// Already on the last row, so there is no row-aligned step down; the caller keeps the
		// proposed value.
		return -1;
	}
	case ScrollEventType.EndScroll:
	case ScrollEventType.First:
	case ScrollEventType.LargeDecrement:
	case ScrollEventType.LargeIncrement:
	case ScrollEventType.Last:
	case ScrollEventType.ThumbPosition:
	case ScrollEventType.ThumbTrack:
		{
			// Every other event type snaps to the top of the row under the current value, with the
			// index clamped into 0..RowCount-1.
			int rowIndex = System.Math.Max(0, System.Math.Min(this.RowIndexFromPosition(this._vScrollBar.Value), this.RowCount-1));
			return this.PositionFromRowIndex(rowIndex);
		}
	default:
		return -1;
	}
}

internal GanttSheetRow GetRow(int index)
{
	return this._rows[index];
}

/// <summary>
/// Returns client coordinates. Y is the time rectangle top plus the row's content position minus
/// the scroll offset, so rows scrolled out of view get a Y outside the visible area.
/// </summary>
public Rectangle GetRowBounds(int rowIndex)
{
	Rectangle rect = this.TimeRectangle;

	int y = rect.Y + this.PositionFromRowIndex(rowIndex) - this._verticalOffset;
	return new Rectangle(rect.X, y, rect.Width, this.GetRowHeight(rowIndex));
}

public int GetRowHeight(int rowIndex)
{
	if (rowIndex < 0 || rowIndex >= this.RowCount)
		throw new IndexOutOfRangeException("rowIndex must be between 0 and RowCount-1");
	return this.GetRow(rowIndex).Height;
}

/// <summary>
/// The total content height, which is the bottom edge of the last row, or 0 with no rows. It is
/// used for the scroll range and to decide whether the vertical bar is needed.
/// </summary>
int GetRowHeightSum()
{
	int height = 0;
	int count = this.RowCount;
	if (count != 0)
	{
		height = this.PositionFromRowIndex(count-1) + this.GetRowHeight(count-1);
	}
	return height;
}

/// <summary>
/// Performs no range check of its own. An index equal to RowCount is allowed and yields the bottom
/// of the last row, through PositionFromRowIndex.
/// </summary>
public int GetRowPosition(int rowIndex)
{
	return this.TimeRectangle.Y + this.PositionFromRowIndex(rowIndex) - this._verticalOffset;
}

/// <summary>
/// The style may supply its own cursor. Otherwise a whole-bar move uses MoveCursor, and edge drags
/// pick west or east by layout. In right-to-left layout time runs from right to left, so the start
/// ("From") edge uses the east cursor and the end ("To") edge uses the west cursor.
/// </summary>
public virtual Cursor GetStyleCursor(object obj, ActivityBarStyle style, ActivityBarStyle.EditAction action)
{
	Cursor result = style.GetCursor(obj, action);
	if (result != null)
		return result;

	switch (action)
	{
	case ActivityBarStyle.EditAction.FromAndToProperties:
		{
			return this.MoveCursor;
		}
	case ActivityBarStyle.EditAction.FromProperty:
		{
			if (!this.IsRightToLeft())
				return this.SizeWestCursor;
			return this.SizeEastCursor;
		}
	case ActivityBarStyle.EditAction.ToProperty:
		{
			if (this.IsRightToLeft())
				return this.SizeWestCursor;
			return this.SizeEastCursor;
		}
	default:
		return null;
	}
}

/// <summary>
/// Passes the two Can… switches so the style can refuse drag-resize or completion edits for the hit
/// area that HitTest found.
/// </summary>
public virtual ActivityBarStyle.EditAction GetStyleEditAction(object obj, HitTestInfo hti)
{
	return hti.StyleInfo.Style.GetEditAction(obj, hti.StyleInfo, this.CanResizeTableColumnsByMove, this.CanEditComplete);
}

public virtual string GetStyleToolTip(object obj, ActivityBarStyle style)
{
	return style.GetToolTip(obj);
}

internal int GetStyleHeight()
{
	return this.GetStyleHeight(0);
}
/// <summary>
/// The first style line is ActivityBarHeight tall and each extra line is one font height, with the
/// margin added per line. Example: 3 lines, font 13, bar 13, margin 2 gives (13+2)*2+13+2 = 45.
/// </summary>
internal int GetStyleHeight(int margin)
{
	int nblines = this.ComputeStyleLines();
	return (this.FontHeight + margin) * (nblines - 1) + this.ActivityBarHeight + margin;
}

/// <summary>
/// Clamped at 0 because the time rectangle can become negative in height when the control is
/// smaller than its scroll bars.
/// </summary>
private int GetVisibleHeight()
{
	return System.Math.Max(0, this.TimeRectangle.Height);
}

/// <summary>
/// Applies a scroll bar value change from the user, blitting the content. If scrolling throws, the
/// exception is reported and the bar is moved back to the current _verticalOffset so the thumb
/// again matches what is drawn.
/// </summary>
void HandleVerticalScroll(object sender, EventArgs e)
{
	if (!this.GetFlag(FlagSettingVerticalScrollbarValues))
	{
		try
		{
			this.VerticalScrollTo(this._vScrollBar.Value, true);
		}
		catch (Exception exception)
		{
			UnhandledExceptionEventArgs data = new UnhandledExceptionEventArgs(exception, false);
			this.OnInteractionException(data);
			this.VerticalScrollTo(this._verticalOffset, true);
		}
	}
}

/// <summary>
/// Small steps and the end of a scroll are rewritten to row-aligned values. Thumb drags, page
/// steps, First and Last instead switch the controller into FirstVisibleRowAdjusting, saving the
/// previous state in _oldAdjusting. EndScroll restores that state. While adjusting,
/// VerticalScrollTo blits and repaints immediately so dragging stays live.
/// </summary>
void HandleVerticalScrollBarScroll(object sender, ScrollEventArgs e)
{
	switch (e.Type)
	{
	case ScrollEventType.EndScroll:
	case ScrollEventType.SmallDecrement:
	case ScrollEventType.SmallIncrement:
		int newValue = this.GetNewVScrollBarValue(e.Type);
		if (newValue >= 0)
			e.NewValue = newValue;
		if (e.Type == ScrollEventType.EndScroll && this.RowController != null && this.RowController.FirstVisibleRowAdjusting)
		{
			this.RowController.FirstVisibleRowAdjusting = _oldAdjusting;
		}
		break;
	default:
		if (this.RowController != null && !this.RowController.FirstVisibleRowAdjusting)
		{
			_oldAdjusting = this.RowController.FirstVisibleRowAdjusting;
			this.RowController.FirstVisibleRowAdjusting = true;
		}
		break;
	}
}

/// <summary>
/// An empty AlternatingBackColor means "same as BackColor", which the AlternatingBackColor getter
/// and OnBackColorChanged rely on.
/// </summary>
void InitColors()
{
	this._gridLineColor = SystemColors.Control;
	this.BackColor = SystemColors.Window;
	this.BackgroundColor = SystemColors.AppWorkspace;
	this.ForeColor = SystemColors.WindowText;
	this._alternatingBackColor = Color.Empty;
	this._selectionBackColor = SystemColors.Highlight;
	this._selectionForeColor = SystemColors.HighlightText;
}

/// <summary>
/// The controller must already contain the new rows, because each height is read from the
/// controller at the row's new index. After insertion, positions are recomputed from the insertion
/// point down, because every later row has moved.
/// </summary>
void InsertRows(int index, object[] nodes)
{
	int position = index;
	ArrayList rows = new ArrayList(nodes.Length);
	foreach (object node in nodes)
	{
		int height = this._rowController.GetRowHeight(position);
		GanttSheetRow row = this._rows.NewInstance(height, node);
		rows.Add(row);
		position++;
	}

	this._rows.InsertRange(index, rows);
	this.RecomputeRowPositions(index);
	this.UpdateScroll();
	this.InternalInvalidate();
}

internal ActivityBarStyleCollection InternalGetActivityBarStyles(object obj)
{
	return this.GetActivityBarStyles(obj);
}

/// <summary>
/// Intersecting with the time rectangle means a row scrolled out of view, or one covered by a
/// scroll bar, yields an empty rectangle and invalidates nothing.
/// </summary>
public void InvalidateRow(int rowIndex)
{
	if (this.CanInvalidate)
	{
		Rectangle rect = this.GetRowBounds(rowIndex);
		rect.Intersect(this.TimeRectangle);
		if (rect.Width != 0 && rect.Height != 0)
			this.Invalidate(rect);
	}
}

/// <summary>
/// Starts from the per-activity table (absent means editable) and lets QueryActivityEditable
/// handlers overrule it. CanEditActivities is not consulted here.
/// </summary>
public virtual bool IsActivityEditable(IActivity activity)
{
	bool canEditActivity = this._nonEditableActivities[activity] == null;
	QueryActivityEditableEventArgs args = new QueryActivityEditableEventArgs(activity, canEditActivity);
	this.OnQueryActivityEditable(args);

	return args.CanEditActivity;
}

internal bool IsGridsModified()
{
	return this._gridsModified;
}

/// <summary>
/// Always returns true, so in Auto mode the horizontal time bar is shown whenever scroll bar
/// visibility is recomputed.
/// </summary>
private bool IsHorizontalScrollBarNeeded()
{
	return true;
}

/// <summary>
/// Declaring the arrow keys as input keys routes them to OnKeyDown instead of letting the form use
/// them to move focus.
/// </summary>
protected override bool IsInputKey(Keys key)
{
	switch (key)
	{
	case Keys.Up:
	case Keys.Right:
	case Keys.Left:
	case Keys.Down:
		return true;
	default:
		return base.IsInputKey(key);
	}
}

internal bool IsRightToLeft()
{
	return this.GetFlag(FlagRightToLeft);
}

/// <summary>
/// Uses base.TimeRectangle, which does not yet subtract the scroll bars, and subtracts the
/// horizontal bar height only if that bar's flag is currently set. This is why
/// UpdateScrollBarVisibility asks again after turning the horizontal bar on.
/// </summary>
private bool IsVerticalScrollBarNeeded()
{
	if (this.RowCount == 0)
		return false;
	int visibleHeight = base.TimeRectangle.Height - this.HScrollBarHeight;
	return visibleHeight > 0 && this.GetRowHeightSum() > visibleHeight;
}

/// <summary>
/// Docks the horizontal bar along the bottom and the vertical bar on the right, or on the left in
/// right-to-left layout. A hidden bar has a zero width or height from VScrollBarWidth or
/// HScrollBarHeight, so hiding is done purely by size. Nothing happens before the handle exists.
/// </summary>
void LayoutScrollBars()
{
	if (this._vScrollBar == null || this._hScrollBar == null || !this.IsHandleCreated)
		return;

	Size size = this.ClientSize;
	this._vScrollBar.SuspendLayout();
	this._hScrollBar.SuspendLayout();
	{
		if (!this.IsRightToLeft())
		{
			this._hScrollBar.Location = new Point(0, size.Height - this.HScrollBarHeight);
			this._vScrollBar.Location = new Point(size.Width - this.VScrollBarWidth, 0);
		}
		else
		{
			this._hScrollBar.Location = new Point(this.VScrollBarWidth, size.Height - this.HScrollBarHeight);
			this._vScrollBar.Location = new Point(0, 0);
		}

		this._hScrollBar.Width = System.Math.Max(0, size.Width - this.VScrollBarWidth);
		this._vScrollBar.Height = System.Math.Max(0, size.Height - this.HScrollBarHeight);
	}
	this._vScrollBar.ResumeLayout();
	this._hScrollBar.ResumeLayout();
}

protected virtual void OnActivityBarHeightChanged(EventArgs e)
{
	this.FireEvent(EventActivityBarHeightChanged, e);
}

protected virtual void OnActivityToolTipChanged(EventArgs e)
{
	this.FireEvent(EventActivityToolTipChanged, e);
}

protected virtual void OnAfterEditActivity(AfterEditActivityEventArgs e)
{
	if (this.AfterEditActivity != null)
	{
		this.AfterEditActivity(this, e);
	}
}

protected virtual void OnAlternatingBackColorChanged(EventArgs e)
{
	this.FireEvent(EventAlternatingBackColorChanged, e);
}

/// <summary>
/// While AlternatingBackColor follows BackColor, a back color change is also an alternating color
/// change, so the sheet repaints and raises that event too.
/// </summary>
protected override void OnBackColorChanged(EventArgs e)
{
	base.OnBackColorChanged(e);

	if (this._alternatingBackColor == Color.Empty)
	{
		this.InternalInvalidate();
		this.OnAlternatingBackColorChanged(System.EventArgs.Empty);
	}
}

protected virtual void OnBeforeEditActivity(BeforeEditActivityEventArgs e)
{
	if (this.BeforeEditActivity != null)
	{
		this.BeforeEditActivity(this, e);
	}
}

protected virtual void OnBeginInteraction(EventArgs args)
{
	this.FireEvent(EventBeginInteraction, args);
}

/// <summary>
/// A new border changes the client size, so the scroll bars must be repositioned and everything
/// repainted.
/// </summary>
protected override void OnBorderStyleChanged(EventArgs e)
{
	base.OnBorderStyleChanged(e);

	this.LayoutScrollBars();
	this.InternalInvalidate();
}

protected virtual void OnCanEditActivitiesChanged(EventArgs e)
{
	this.FireEvent(EventCanEditActivitiesChanged, e);
}

/// <summary>
/// LayoutScrollBars does nothing before the handle exists, so the bars are sized and placed here,
/// once the control is created.
/// </summary>
protected override void OnCreateControl()
{
	base.OnCreateControl();

	this._vScrollBar.Width = this.VScrollBarWidth;
	this._hScrollBar.Height = this.HScrollBarHeight;
	this.LayoutScrollBars();
}

protected virtual void OnDrawRow(DrawGanttSheetRowEventArgs e)
{
	if (this.DrawRow != null)
	{
		this.DrawRow(this, e);
	}
}

protected virtual void OnEnableStyleToolTipsChanged(EventArgs e)
{
	this.FireEvent(EventEnableStyleToolTipsChanged, e);
}

protected virtual void OnEndInteraction(EventArgs args)
{
	this.FireEvent(EventEndInteraction, args);
}

/// <summary>
/// Drops the cached font height. When the bar height follows the font (a negative stored value),
/// the effective ActivityBarHeight has changed too, so listeners are told and the sheet repaints.
/// </summary>
protected override void OnFontChanged(EventArgs e)
{
	base.OnFontChanged(e);
	this._fontHeight = -1;

	if (this._activityBarHeight < 0)
	{
		this.OnActivityBarHeightChanged(System.EventArgs.Empty);
		this.InternalInvalidate();
	}
}

/// <summary>
/// Clears both per-object caches for the new model and rebinds the default time range so it tracks
/// that model. It then subscribes to activity changes so non-editable entries follow removals.
/// OnGanttModelChanging undoes the subscription for the old model.
/// </summary>
protected virtual void OnGanttModelChanged()
{
	this.ResetActivityBarStylesCache();
	this.ResetNonEditableActivities(false);

	if (this._defaultTimeBounds && this.TimeBounds is GanttTimeRange)
		(this.TimeBounds as GanttTimeRange).GanttModel = this.GanttModel;

	if (this.GanttModel != null)
		this.GanttModel.ActivitiesChanged += this.ActivitiesChanged;
}

/// <summary>
/// Runs while the old model is still current, so the detach and unsubscribe reach the right
/// instance.
/// </summary>
protected virtual void OnGanttModelChanging()
{
	if (this._defaultTimeBounds && this.TimeBounds is GanttTimeRange)
		(this.TimeBounds as GanttTimeRange).GanttModel = null;

	if (this.GanttModel != null)
		this.GanttModel.ActivitiesChanged -= this.ActivitiesChanged;
}

/// <summary>
/// Rebuilds the row mirror before subscribing and before copying FirstVisibleRow, because the
/// FirstVisibleRow setter checks the index against RowCount.
/// </summary>
protected virtual void OnGanttRowControllerChanged()
{
	this.RefreshFromRowController();

	if (this._rowController != null)
	{
		this._rowController.RowControllerChanged += this.RowControllerChanged;
		this._rowController.GanttModelChanging += this.GanttModelChanging;
		this._rowController.GanttModelChanged += this.GanttModelChanged;
		this.FirstVisibleRow = this._rowController.FirstVisibleRow;
	}

	this.OnGanttModelChanged();
}

/// <summary>
/// Unsubscribes from the outgoing controller and then from its model. The RowController setter
/// calls this before replacing the field.
/// </summary>
protected virtual void OnGanttRowControllerChanging(IGanttRowController rowController)
{
	if (this._rowController != null)
	{
		this._rowController.RowControllerChanged -= this.RowControllerChanged;
		this._rowController.GanttModelChanging -= this.GanttModelChanging;
		this._rowController.GanttModelChanged -= this.GanttModelChanged;
	}

	this.OnGanttModelChanging();
}

protected virtual void OnGridLineColorChanged(EventArgs e)
{
	this.FireEvent(EventGridLineColorChanged, e);
}

protected virtual void OnGridLineStyleChanged(EventArgs e)
{
	this.FireEvent(EventGridLineStyleChanged, e);
}

/// <summary>
/// Replays a click made on a rendered image of the control. Points on a visible scroll bar are
/// translated into that bar's coordinates and hit-tested through a ScrollBarWrapper: horizontal
/// steps scroll the time bar, and vertical small steps use the row-aligned values. Other bar areas
/// are forwarded to the wrapper. Anywhere else becomes a synthetic left button down and up.
/// </summary>
internal void OnImageClick(Point pt)
{
	if (this._hScrollBar != null && this.GetFlag(FlagHScrollBarVisible) && this._hScrollBar.Bounds.Contains(pt))
	{
		using (ScrollBarWrapper wrapper = new ScrollBarWrapper(this._hScrollBar))
		{
			pt.Offset(-this._hScrollBar.Left, -this._hScrollBar.Top);
			switch (wrapper.HitTest(pt))
			{
			case ScrollEventType.SmallDecrement:
			case ScrollEventType.SmallIncrement:
			case ScrollEventType.LargeDecrement:
			case ScrollEventType.LargeIncrement:
				this._hScrollBar.DoScroll(wrapper.HitTest(pt));
				break;
			default:
				wrapper.OnClick(pt);
				break;
			}
		}
	}
	else if (this._vScrollBar != null && this.GetFlag(FlagVScrollBarVisible) && this._vScrollBar.Bounds.Contains(pt))
	{
		using (ScrollBarWrapper wrapper = new ScrollBarWrapper(this._vScrollBar))
		{
			pt.Offset(-this._vScrollBar.Left, -this._vScrollBar.Top);
			switch (wrapper.HitTest(pt))
			{
			case ScrollEventType.SmallDecrement:
			case ScrollEventType.SmallIncrement:
				int newValue = this.GetNewVScrollBarValue(wrapper.HitTest(pt));
				if (newValue >= 0)
					this._vScrollBar.Value = newValue;
				break;
			default:
				wrapper.OnClick(pt);
				break;
			}
		}
	}
	else
	{
		MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0);
		this.OnMouseDown(e);
		this.OnMouseUp(e);
	}
}

protected virtual void OnInstantEditingChanged(EventArgs e)
{
	this.FireEvent(EventInstantEditingChanged, e);
}

protected virtual void OnInteractionException(UnhandledExceptionEventArgs args)
{
	if (this.InteractionException != null)
	{
		this.InteractionException(this, args);
	}
}

/// <summary>
/// Page Up and Page Down move the viewport while the current row stays the same. Home, End, Up and
/// Down move the current row and scroll it into view. Left and Right are only consumed. Every
/// listed key is marked handled before base.OnKeyDown runs, so KeyDown handlers see Handled already
/// set.
/// </summary>
protected override void OnKeyDown(KeyEventArgs e)
{
try
{
	Keys key = e.KeyCode;
	switch (key)
	{
	case Keys.Prior:
	{
		if (this.RowCount != 0)
		{
			int visibleHeight = this.GetVisibleHeight();
			// Chooses a new top so the current row's bottom ends at the viewport bottom. Example:
			// 20px rows, 100px viewport, current row 10 at 200 and offset 200: max(0,
			// 200+20-100)=120, which is row 6.
			int newTopPos = System.Math.Max(0, this.PositionFromRowIndex(this.CurrentRow) + this.GetRow(this.CurrentRow).Height - visibleHeight);
			int newTop = this.RowIndexFromPosition(newTopPos);
			// If that row begins above the current viewport top and is neither the first nor the
			// last row, the next row is used instead. In the example, 120-200<0 gives row 7, and
			// EnsureRowVisible then scrolls to 140, keeping row 10 visible.
			if (newTop != this.RowCount - 1 && newTop != 0 && this.PositionFromRowIndex(newTop) - this._verticalOffset < 0)
				newTop++;
			this.EnsureRowVisible(newTop);
		}

		e.Handled = true;
		break;
	}
	case Keys.Next:
	{
		if (this.RowCount != 0)
		{
			int visibleHeight = this.GetVisibleHeight();
			// Looks one viewport height below the current row's top. If the row found there ends
			// below the viewport, measured from the current offset, one row less is taken before
			// asking EnsureRowVisible to bring it in.
			int newBottomPos = this.PositionFromRowIndex(this.CurrentRow) + visibleHeight;
			int newBottom = System.Math.Min(this.RowCount-1, this.RowIndexFromPosition(newBottomPos));
			if (newBottom != this.RowCount - 1 && newBottom != 0 && this.PositionFromRowIndex(newBottom) + this.GetRow(newBottom).Height - this._verticalOffset > visibleHeight)
				newBottom--;
			this.EnsureRowVisible(newBottom);
		}

		e.Handled = true;
		break;
	}
	case Keys.End:
	{
		if (this.RowCount != 0)
		{
			this.CurrentRow = this.RowCount - 1;
			this.EnsureRowVisible(this.CurrentRow);
		}

		e.Handled = true;
		break;
	}
	case Keys.Home:
	{
		if (this.RowCount != 0)
		{
			this.CurrentRow = 0;
			this.EnsureRowVisible(0);
		}

		e.Handled = true;
		break;
	}
	case Keys.Left:
	case Keys.Right:
	{
		e.Handled = true;
		break;
	}
	case Keys.Up:
	{
		if (this.CurrentRow > 0)
		{
			this.CurrentRow--;
			this.EnsureRowVisible(this.CurrentRow);
		}

		e.Handled = true;
		break;
	}
	case Keys.Down:
	{
		if (this.CurrentRow < this.RowCount - 1)
		{
			this.CurrentRow++;
			this.EnsureRowVisible(this.CurrentRow);
		}

		e.Handled = true;
		break;
	}
	}
	base.OnKeyDown(e);

}
catch (Exception exception)
{
	UnhandledExceptionEventArgs data = new UnhandledExceptionEventArgs(exception, false);
	this.OnInteractionException(data);
}
}

/// <summary>
/// _cancelInteraction is cleared before base.OnMouseDown raises MouseDown, so a handler or a
/// WM_CANCELMODE arriving during it can stop the selection change. Only single clicks inside the
/// time rectangle on an existing row change the selection.
/// </summary>
protected override void OnMouseDown(MouseEventArgs e)
{
try
{
	this._cancelInteraction = false;
	base.OnMouseDown(e);

	if (!this._cancelInteraction)
	{
		Rectangle rect = this.TimeRectangle;
		if (e.Clicks == 1 && rect.Contains(e.X, e.Y))
		{
			int rowNum = this.RowFromPosition(e.Y);
			if (rowNum != -1)
			{
				bool invalidateRow = true;
				if (e.Button == MouseButtons.Right && !this.DenySelectByRightButton)
				{
					// A right click keeps an existing multi-row selection if the clicked row is
					// already in it, and otherwise selects just that row. Either way the clicked
					// row becomes current and the new anchor.
					if (!this.RowController.IsSelected(rowNum))
						this.RowController.SetSelectionInterval(rowNum, rowNum);

					this.RowController.CurrentRow = rowNum;
					this._selectionAnchor = rowNum;
				}
				else
					if (e.Button == MouseButtons.Left)
				{
					// Shift-click selects from the anchor to the clicked row in either direction
					// without moving the anchor. Example: anchor 2, shift-click on 5 selects 2..5,
					// then shift-click on 1 selects 1..2.
					if (this.MultiSelect && (ModifierKeys & Keys.Shift) != 0 && this.ValidSelectionAnchor())
					{
						int start = this._selectionAnchor < rowNum ?
							this._selectionAnchor :
							rowNum;
						int end = this._selectionAnchor > rowNum ?
							this._selectionAnchor :
							rowNum;

						this.RowController.SetSelectionInterval(start, end);
						this.RowController.CurrentRow = rowNum;
					}
					else
					{
						// Ctrl-click toggles the row, but with MultiSelect off it replaces the
						// selection instead of adding to it.
						if ((ModifierKeys & Keys.Control) != 0)
						{
							if (this.RowController.IsSelected(rowNum))
								this.RowController.RemoveSelectionInterval(rowNum, rowNum);
							else if (this.MultiSelect)
								this.RowController.AddSelectionInterval(rowNum, rowNum);
							else
								this.RowController.SetSelectionInterval(rowNum, rowNum);
						}
						else
						{
							this.RowController.SetSelectionInterval(rowNum, rowNum);
						}

						this.RowController.CurrentRow = rowNum;
						this._selectionAnchor = rowNum;
					}
				}
				else
				{
					invalidateRow = false;
				}

				if (invalidateRow)
				{
					// Forces the controller, when it is itself a control, to paint its new
					// selection synchronously so both views change together.
					if (this.RowController is Control)
						((Control) this.RowController).Update();
				}
			}
		}
	}

}
catch (Exception exception)
{
	UnhandledExceptionEventArgs data = new UnhandledExceptionEventArgs(exception, false);
	this.OnInteractionException(data);
}
}

/// <summary>
/// Ctrl plus the wheel zooms. A wheel with no modifier scrolls by whole rows: the count is the
/// system lines-per-notch times whole notches, so integer division turns any partial notch (|Delta|
/// &lt; 120) into 0. Example: 3 lines and Delta -120 scroll down three rows; from row 0 with
/// heights 20, 30 and 40 the offset grows by 90. Other modifier combinations do nothing.
/// </summary>
protected override void OnMouseWheel(MouseEventArgs e)
{
try
{
	base.OnMouseWheel(e);
	if ((Control.ModifierKeys & Keys.Control) != 0)
	{
		if (e.Delta > 0)
			this.ZoomIn();
		else
			this.ZoomOut();
	}
	else
		if (Control.ModifierKeys == 0 && this.RowCount != 0)
	{
		int verticalOffset = this._verticalOffset;
		int delta = SystemInformation.MouseWheelScrollLines * (e.Delta / 120);
		int rowIndex = this.RowIndexFromPosition(verticalOffset);

		for (int i = 0; i < System.Math.Abs(delta); i++)
		{
			if (delta < 0)
			{
				// Stops at the last row or the first row, so the loop never asks for a height
				// outside the row range.
				if (rowIndex >= this.RowCount -1)
					break;
				verticalOffset += this.GetRowHeight(rowIndex++);
			}
			else
			{
				if (rowIndex == 0)
					break;
				verticalOffset -= this.GetRowHeight(rowIndex = (rowIndex - 1));
			}
		}

		this.VerticalScrollTo(verticalOffset, true);
	}

}
catch (Exception exception)
{
	UnhandledExceptionEventArgs data = new UnhandledExceptionEventArgs(exception, false);
	this.OnInteractionException(data);
}
}

protected virtual void OnMoveCursorChanged(EventArgs e)
{
	this.FireEvent(EventMoveCursorChanged, e);
}

protected virtual void OnMultiSelectChanged(EventArgs e)
{
	this.FireEvent(EventMultiSelectChanged, e);
}

protected virtual void OnOwnerDrawChanged(EventArgs e)
{
	this.FireEvent(EventOwnerDrawChanged, e);
}

/// <summary>
/// Fills the square where the two scroll bars meet, then clips to the time rectangle for the
/// layered paint and restores the original clip before the base class paints.
/// </summary>
protected override void OnPaint(PaintEventArgs pe)
{
	Graphics g = pe.Graphics;
	this.PaintRectangleBetweenScrollBars(g);

	Region oldClip = g.Clip;
	g.IntersectClip(this.TimeRectangle);
	try
	{
		this.PaintBackgroundRows(g);
		this.PaintGrids(g, false);
		this.PaintRows(g);
		this.PaintGrids(g, true);
		this.PaintDateIndicators(g);
	}
	finally
	{
		g.Clip = oldClip;
	}

	base.OnPaint(pe);
}

/// <summary>
/// The whole client area gets BackgroundColor whenever the time rectangle is smaller than the
/// client area (bars or border present) or there is no image. The image is confined to the time
/// rectangle and skipped in high-contrast mode.
/// </summary>
protected override void OnPaintBackground(PaintEventArgs pe)
{
	Rectangle timeRect = this.TimeRectangle;
	Rectangle rect = this.ClientRectangle;
	bool rectLarger = timeRect != rect;
	Image image = this.BackgroundImage;
	bool drawImage = image != null && !SystemInformation.HighContrast;
	if (rectLarger || !drawImage)
		this.PaintBackground(pe.Graphics, rect, this.BackgroundColor);
	if (drawImage)
		this.PaintBackgroundImage(pe.Graphics, timeRect, image);
}

protected virtual void OnQueryActivityEditable(QueryActivityEditableEventArgs args)
{
	if (this.QueryActivityEditable != null)
	{
		this.QueryActivityEditable(this, args);
	}
}

/// <summary>
/// The flag is updated before layout, because LayoutScrollBars and TimeRectangle read it to choose
/// the side for the vertical bar.
/// </summary>
protected override void OnRightToLeftChanged(EventArgs e)
{
	this.SetFlag(FlagRightToLeft, this.RightToLeft == RightToLeft.Yes);
	this.LayoutScrollBars();
	base.OnRightToLeftChanged(e);
}

protected virtual void OnSelectionBackColorChanged(EventArgs e)
{
	this.FireEvent(EventSelectionBackColorChanged, e);
}

protected virtual void OnSelectionForeColorChanged(EventArgs e)
{
	this.FireEvent(EventSelectionForeColorChanged, e);
}

protected virtual void OnShowEditingToolTipsChanged(EventArgs e)
{
	this.FireEvent(EventShowEditingToolTipsChanged, e);
}

protected virtual void OnShowSelectedRowsChanged(EventArgs e)
{
	this.FireEvent(EventShowSelectedRowsChanged, e);
}

protected virtual void OnShowToolTipsChanged(EventArgs e)
{
	this.FireEvent(EventShowToolTipsChanged, e);
}

protected virtual void OnSizeEastCursorChanged(EventArgs e)
{
	this.FireEvent(EventSizeEastCursorChanged, e);
}

protected virtual void OnSizeWestCursorChanged(EventArgs e)
{
	this.FireEvent(EventSizeWestCursorChanged, e);
}

/// <summary>
/// System metric changes can change the scroll bar sizes. Bars currently hidden report 0 and keep
/// their zero size. The time rectangle is then announced as changed so its cached value and the
/// scroll ranges are recomputed.
/// </summary>
protected override void OnSystemColorsChanged(EventArgs e)
{
	base.OnSystemColorsChanged(e);

	if (this._hScrollBar != null && this._vScrollBar != null)
	{
		if (this.HScrollBarHeight != 0)
			this._hScrollBar.Height = this.HScrollBarHeight;
		if (this.VScrollBarWidth != 0)
			this._vScrollBar.Width = this.VScrollBarWidth;

		this.UpdateScroll();
		this.LayoutScrollBars();

		this.OnTimeRectangleChanged(EventArgs.Empty);
	}
}

/// <summary>
/// Hides any tooltip, then chooses between blitting and repainting. A scale change, an unknown
/// previous time, a non-integer shift or a missing handle repaints everything. A whole-pixel shift
/// smaller than the width moves the existing pixels with ScrollWindow, with the direction flipped
/// in right-to-left layout. A larger shift repaints.
/// </summary>
protected override void OnTimeLineChanged(TimeLineChangeEventArgs e)
{
	if (this._tooltip != null)
	{
		this._tooltip.SetToolTip(this, null);
		this._tooltipObject = null;
		this._tooltip.Active = false;
	}
	if (e.EventType == TimeLineEventType.ConversionChanged || !this._previousVisibleTimeIsValid || !this.DateTimeAreCompatible(this._previousVisibleTime, e.FirstVisibleTime) || !this.IsHandleCreated)
	{
		this.InternalInvalidate();
	}
	else
	{
		long delta = (long) System.Math.Round(this.GetUnits(e.FirstVisibleTime, this._previousVisibleTime));
		if (delta != 0)
		{
			Rectangle rect = this.TimeRectangle;
			if (System.Math.Abs(delta) < rect.Width)
			{
				if (this.IsRightToLeft())
					delta = -delta;
				RECT rc = new RECT(rect);
				UnsafeNativeMethods.ScrollWindow(this.Handle, (int) delta, 0, ref rc, ref rc);
			}
			else
			{
				this.InternalInvalidate();
			}
		}
	}
	// While the time line is being dragged, the exposed strip is painted immediately instead of
	// waiting for a later WM_PAINT.
	if (this.TimeLine.Adjusting)
		this.Update();

	// The saved time is only valid for the change it was captured for, so it is cleared here.
	this._previousVisibleTimeIsValid = false;
	if (e.EventType == TimeLineEventType.ConversionChanged)
		this.OnVisibleDurationChanged(EventArgs.Empty);

	this.RaiseTimeLineChanged(e);
}

/// <summary>
/// Records the first visible time before a pan so OnTimeLineChanged can compute the pixel shift.
/// Any other kind of change invalidates the record and leads to a full repaint.
/// </summary>
protected override void OnTimeLineChanging(TimeLineChangeEventArgs e)
{
	base.OnTimeLineChanging(e);
	if (e.EventType == TimeLineEventType.FirstVisibleTimeChanged)
	{
		this._previousVisibleTime = this.FirstVisibleTime;
		this._previousVisibleTimeIsValid = true;
	}
	else
	{
		this._previousVisibleTimeIsValid = false;
	}
}

/// <summary>
/// Clears the cached rectangle before base code or UpdateScroll reads TimeRectangle. The visible
/// height may have changed, so the vertical range is recomputed.
/// </summary>
protected override void OnTimeRectangleChanged(EventArgs e)
{
	this.SetFlag(FlagTimeRectangleValid, false);
	base.OnTimeRectangleChanged(e);

	this.UpdateScroll();
}

protected virtual void OnVerticalGridToBottomChanged(EventArgs e)
{
	this.FireEvent(EventVerticalGridToBottomChanged, e);
}

/// <summary>
/// Alternation follows the absolute row index, so colors stay attached to rows while scrolling.
/// When a BackgroundImage is set, only selected rows are filled, so the image shows through the
/// others. Painting starts at the rectangle top with the first visible row, which relies on the
/// scroll offset being a row top.
/// </summary>
private void PaintBackgroundRows(Graphics g)
{
	int rowCount = this.RowCount;
	if (rowCount != 0)
	{
		int firstVisibleRow = this.IsPrinting() ?
			this.GanttSheetPrintingContext.FirstVisibleRow :
			this.FirstVisibleRow;

		// System colors map to shared SystemBrushes that must not be disposed. Other colors get
		// new brushes, which the finally block disposes using the same IsSystemColor test.
		Brush backBrush = this.BackColor.IsSystemColor ?
			SystemBrushes.FromSystemColor(this.BackColor) : new SolidBrush(this.BackColor);
		Brush alternateBrush = this.AlternatingBackColor.IsSystemColor ?
			SystemBrushes.FromSystemColor(this.AlternatingBackColor) : new SolidBrush(this.AlternatingBackColor);
		Brush selBackBrush = this.SelectionBackColor.IsSystemColor ?
			SystemBrushes.FromSystemColor(this.SelectionBackColor) : new SolidBrush(this.SelectionBackColor);

		Rectangle clipRect = DrawUtil.CropRectangle(g.ClipBounds);
		clipRect.Inflate(1, 1);

		bool drawNarrowText = this.BackgroundImage != null;
		Rectangle rowBounds = this.TimeRectangle;
		try
		{
			for (int i = firstVisibleRow; i < rowCount; i++)
			{
				Brush brush;
				bool draw = !drawNarrowText;

				int rowHeight = this.GetRowHeight(i);
				rowBounds.Height = rowHeight;

				if (!this.IsPrinting() && this.ShowSelectedRows && this.RowController.IsSelected(i))
				{
					brush = selBackBrush;
					draw = true;
				}
				else if (i % 2 == 0)
				{
					brush = backBrush;
				}
				else
				{
					brush = alternateBrush;
				}

				if (draw)
				{
					if (this.OwnerDraw)
					{
						this._ownerDrawArgs.Initialize(g, this, i, rowBounds, brush, null, null, true, this.IsRightToLeft());
						this.OnDrawRow(this._ownerDrawArgs);
						this._ownerDrawArgs.Clean();
					}
					else
					{
						this.PaintRowBackground(g, i, rowBounds, brush);
					}
				}

				rowBounds.Y += rowHeight;
				// Stops after the first row that starts below the clip area, which was inflated by
				// one pixel on each side.
				if (rowBounds.Y > clipRect.Bottom)
					break;
			}
		}
		finally
		{
			if (!this.BackColor.IsSystemColor)
				backBrush.Dispose();
			if (!this.AlternatingBackColor.IsSystemColor)
				alternateBrush.Dispose();
			if (!this.SelectionBackColor.IsSystemColor)
				selBackBrush.Dispose();
		}
	}
}

private void PaintDateIndicators(Graphics g)
{
	// Returns before touching the clip when there is nothing to draw or the grid area is empty, so
	// there is nothing to restore on that path.
	if (this.DateIndicators.Count == 0)
		return;
	Region oldClip = g.Clip;
	RectangleF timeRect = this.GetGridTimeRectangle();
	if (timeRect.Height == 0 || timeRect.Width == 0)
		return;
	g.IntersectClip(timeRect);
	try
	{
		foreach (DateIndicator indicator in this.DateIndicators)
		{
			indicator.Paint(g, timeRect);
		}
	}
	finally
	{
		g.Clip = oldClip;
	}
}

/// <summary>
/// Called twice per paint: showOnTop false draws the grids under the rows, and true draws the grids
/// meant to appear over row content.
/// </summary>
void PaintGrids(Graphics g, bool showOnTop)
{
	this._grids.Paint(g, this.GetGridTimeRectangle(), showOnTop);
}

void PaintRectangleBetweenScrollBars(Graphics g)
{
	int width = this.VScrollBarWidth;
	int height = this.HScrollBarHeight;
	if (width != 0 && height != 0)
	{
		Size size = this.ClientSize;

		if (this.IsRightToLeft())
		{
			g.FillRectangle(SystemBrushes.Control, 0, size.Height - height, width, height);
		}
		else
		{
			g.FillRectangle(SystemBrushes.Control, size.Width - width, size.Height - height, width, height);
		}
	}

}

/// <summary>
/// Empty hook where subclasses draw a row's content. It is called only when OwnerDraw is false.
/// </summary>
protected internal virtual void PaintRow(Graphics g, int rowIndex, Rectangle rowBounds, Font font, Brush fore, Brush back, bool rightToLeft)
{
}

protected internal virtual void PaintRowBackground(Graphics g, int rowIndex, Rectangle rowBounds, Brush brush)
{
	g.FillRectangle(brush, rowBounds);
}

/// <summary>
/// Draws each visible row clipped to its own bounds, through the DrawRow event or PaintRow,
/// followed by a bottom grid line. Rows above the clip area are skipped but their heights still
/// advance the running Y.
/// </summary>
private void PaintRows(Graphics g)
{
	int rowCount = this.RowCount;
	if (rowCount != 0)
	{
		Rectangle rect = this.TimeRectangle;
		int firstVisibleRow = this.IsPrinting() ?
			this.GanttSheetPrintingContext.FirstVisibleRow :
			this.FirstVisibleRow;
		int width = this.IsPrinting() ?
			this.GanttSheetPrintingContext.Width - rect.X :
			rect.Width;

		Rectangle clipRect = DrawUtil.CropRectangle(g.ClipBounds);
		Rectangle rowBounds = new Rectangle(rect.X, rect.Y, width, 0);

		bool rightToLeftLayout = this.IsRightToLeft();

		Region oldClip = g.Clip;
		Brush backBrush = this.BackColor.IsSystemColor ?
			SystemBrushes.FromSystemColor(this.BackColor) : new SolidBrush(this.BackColor);
		Brush foreStringBrush = this.ForeColor.IsSystemColor ?
			SystemBrushes.FromSystemColor(this.ForeColor) : new SolidBrush(this.ForeColor);
		Brush alternateBrush = this.AlternatingBackColor.IsSystemColor ?
			SystemBrushes.FromSystemColor(this.AlternatingBackColor) : new SolidBrush(this.AlternatingBackColor);
		Brush selBackBrush = this.SelectionBackColor.IsSystemColor ?
			SystemBrushes.FromSystemColor(this.SelectionBackColor) : new SolidBrush(this.SelectionBackColor);
		Brush selForeStringBrush = this.SelectionForeColor.IsSystemColor ?
			SystemBrushes.FromSystemColor(this.SelectionForeColor) : new SolidBrush(this.SelectionForeColor);

		// SystemPens.Control only fills the variable when GridLineStyle is None. It is never drawn
		// or disposed in that case, because both uses test the style.
		Pen pen = SystemPens.Control;
		int offset = 0;
		if (this.GridLineStyle != GridLineStyle.None)
		{
			pen = new Pen(this._gridLineColor);
			switch (this.GridLineStyle)
			{
			case GridLineStyle.Dash:
				pen.DashStyle = DashStyle.Dash;
				break;
			case GridLineStyle.Dot:
				pen.DashStyle = DashStyle.Dot;
				break;
			case GridLineStyle.DashDot:
				pen.DashStyle = DashStyle.DashDot;
				break;
			case GridLineStyle.DashDotDot:
				pen.DashStyle = DashStyle.DashDotDot;
				break;
			}

			// Sums the dash pattern into one cycle length and shifts each line's start by the
			// reference date's location modulo that cycle, so dashes stay fixed to the time axis
			// during horizontal scrolling. Example: cycle 4 and location 10.5 give floor(-10.5) =
			// -11, -11 % 4 = -3, normalized to 1, so lines start 1px to the left.
			int dashCycles = 0;
			if (pen.DashStyle != DashStyle.Solid)
			{
				float[] pattern = pen.DashPattern;
				foreach (float f in pattern)
				{
					dashCycles += (int) f;
				}
			}
			if (dashCycles != 0)
			{
				offset = (int) System.Math.Floor(-this.GetLocation(this.ReferenceDate)) % dashCycles;
				if (offset < 0)
					offset = dashCycles + offset;
			}
		}

		Font rowFont = this.Font;
		try
		{
			int rowYPos = rowBounds.Y;
			for (int row = firstVisibleRow; row < rowCount; row++)
			{
				int height = this.GetRowHeight(row);

				rowBounds.Y = rowYPos;
				rowBounds.Height = height;

				if (rowYPos <= clipRect.Bottom &&
					rowYPos + height >= clipRect.Y)
				{
					g.Clip = oldClip;
					g.IntersectClip(rowBounds);

					Brush rowBackBrush, rowForeStringBrush;
					if (!this.IsPrinting() && this.ShowSelectedRows && this.RowController.IsSelected(row))
					{
						rowBackBrush = selBackBrush;
						rowForeStringBrush = selForeStringBrush;
					}
					else
					{
						rowForeStringBrush = foreStringBrush;

						if (row % 2 == 0)
						{
							rowBackBrush = backBrush;
						}
						else
						{
							rowBackBrush = alternateBrush;
						}
					}

					if (this.OwnerDraw)
					{
						this._ownerDrawArgs.Initialize(g, this, row, rowBounds, rowBackBrush, rowForeStringBrush, this.Font, false, rightToLeftLayout);
						this.OnDrawRow(this._ownerDrawArgs);
						this._ownerDrawArgs.Clean();
					}
					else
					{
						this.PaintRow(g, row, rowBounds, rowFont, rowForeStringBrush, rowBackBrush, rightToLeftLayout);
					}

					if (this.GridLineStyle != GridLineStyle.None)
					{
						// Drawn on the row's last pixel line, inside the row clip, so adjacent
						// rows never paint over each other's grid line.
						g.DrawLine(pen, rowBounds.X - offset, rowBounds.Bottom-1, rowBounds.Right, rowBounds.Bottom-1);
					}

				}

				rowYPos += height;
				if (rowYPos > clipRect.Bottom)
					break;
			}
		}
		finally
		{
			if (this.GridLineStyle != GridLineStyle.None)
				pen.Dispose();
			if (!this.BackColor.IsSystemColor)
				backBrush.Dispose();
			if (!this.ForeColor.IsSystemColor)
				foreStringBrush.Dispose();
			if (!this.AlternatingBackColor.IsSystemColor)
				alternateBrush.Dispose();
			if (!this.SelectionBackColor.IsSystemColor)
				selBackBrush.Dispose();
			if (!this.SelectionForeColor.IsSystemColor)
				selForeStringBrush.Dispose();
			g.Clip = oldClip;
		}
	}
}

/// <summary>
/// Returns a row's top in content pixels. An index equal to RowCount gives the bottom of the last
/// row, and an empty sheet gives 0. Other out-of-range indexes fail in the collection indexer.
/// </summary>
private int PositionFromRowIndex(int rowIndex)
{
	int count = this.RowCount;
	if (count == 0)
		return 0;
	if (rowIndex == count)
	{
		GanttSheetRow row = this.GetRow(count-1);
		return row.position + row.Height;
	}
	else
	{
		GanttSheetRow row = this.GetRow(rowIndex);
		return row.position;
	}
}

/// <summary>
/// Installs a print context only if none is active, and removes only a context it installed itself.
/// While it is active, TimeRectangle returns the page area and the paint methods start from the
/// context's first row (0), so the printout begins at the first row regardless of scrolling.
/// </summary>
public virtual void Print(System.Drawing.Printing.PrintPageEventArgs pe, Printing.TimePrintContext context, RectangleF bounds)
{
	Graphics g = pe.Graphics;
	bool setPrintingContext = false;
	if (!this.IsPrinting())
	{
		this.PrintingContext = new GanttSheetPrintContext(context, bounds, this.RowCount);
		setPrintingContext = true;
	}
	try
	{
		this.PaintBackgroundRows(g);

		this.PaintGrids(g, false);
		this.PaintRows(g);
		this.PaintGrids(g, true);

		this.PaintDateIndicators(g);
	}
	finally
	{
		if (setPrintingContext)
			this.PrintingContext = null;
	}
}

/// <summary>
/// Rebuilds the running sum of heights from index onward, using the preceding row as the base.
/// Example: heights 20, 30 and 40 give positions 0, 20 and 50.
/// </summary>
private void RecomputeRowPositions(int index)
{
	int count = this.RowCount;
	GanttSheetRow previous = index == 0 ? null : this._rows[index - 1];
	for (int i = index; i < count; i++)
	{
		GanttSheetRow row = this._rows[i];
		row.position = previous == null ? 0 : previous.position + previous.Height;
		previous = row;
	}
}

/// <summary>
/// Rebuilds the mirror from scratch, assigning positions while reading heights so no second pass is
/// needed. Capacity is raised up front to avoid repeated growth. The list is trimmed when there is
/// no controller, or when the controller's row count is below three times the capacity; with 10
/// rows and capacity 10, 10 &lt; 30, so it trims.
/// </summary>
private void RefreshFromRowController()
{
	this.RemoveAllRows();

	IGanttRowController controller = this.RowController;
	if (controller != null)
	{
		int count = controller.RowCount;
		if (count != 0)
		{
			int pos = 0;
			if (this._rows.Capacity < count)
				this._rows.Capacity = count;

			ArrayList rows = new ArrayList(count);
			for (int i = 0; i < count; i++)
			{
				object node = controller.GetValueAt(i);
				int height = controller.GetRowHeight(i);
				GanttSheetRow row = this._rows.NewInstance(height, node);
				rows.Add(row);
				row.position = pos;
				pos += height;
			}
			this._rows.AddRange(rows);
		}
	}

	if (controller == null || controller.RowCount < 3 * this._rows.Capacity)
		this._rows.TrimToSize();

	this.UpdateScroll();
	this.InternalInvalidate();
}

private void RemoveAllRows()
{
	this._rows.Clear();

	this.UpdateScroll();
	this.InternalInvalidate();
}

/// <summary>
/// Positions are recomputed from index, because every row after the removed range has moved up.
/// </summary>
private void RemoveRows(int index, int length)
{
	this._rows.RemoveRange(index, length);
	this.RecomputeRowPositions(index);
	this.UpdateScroll();
	this.InternalInvalidate();
}

/// <summary>
/// Lets callers drop the cached style lists of specific objects whose data changed, without
/// clearing the whole cache.
/// </summary>
internal void ResetActivityBarStyleCache(ICollection collection)
{
	foreach (object obj in collection)
		this._stylesCache.Remove(obj);
}

internal void ResetActivityBarStyleCache(object obj)
{
	this._stylesCache.Remove(obj);
}

public void ResetActivityBarStyles()
{
	this.ResetActivityBarStyles(this.DesignMode);
}

/// <summary>
/// Clears the collection and refills it through CreateDefaultBarStyles, so the styles count as
/// defaults and are not serialized.
/// </summary>
internal void ResetActivityBarStyles(bool design)
{
	this.ActivityBarStyles.NumberOfLines();
	this.ActivityBarStyles.Clear();
	this.CreateDefaultBarStyles();
	this.ActivityBarStyles.NumberOfLines();
	this._stylesModified = false;
}
 
/// <summary>
/// Also resets each style's property descriptors, which are presumably bound to the current data,
/// so they are looked up again.
/// </summary>
internal void ResetActivityBarStylesCache()
{
	this._stylesCache.Clear();
	foreach (ActivityBarStyle style in this._activityBarStyles)
	{
		style.ResetPropertyDescriptors();
	}
}

internal void ResetActivityToolTip()
{
	this.ActivityToolTip = GanttSheet._defaultActivityToolTipFormat;
}

internal void ResetDateIndicators()
{
	this.DateIndicators.Clear();
}

internal void ResetMoveActivityCursor()
{
	this._moveActivityCursor = SizeEWCursor;
}
internal void ResetMoveCursor()
{
	this._moveCursor = SizeAllCursor;
}

void ResetNonEditableActivities(IActivity activity)
{
	if (this._nonEditableActivities[activity] != null)
		this._nonEditableActivities.Remove(activity);
}

/// <summary>
/// With keepState false or no model, every mark is dropped. Otherwise only entries now in another
/// model or no longer in any model are removed. They are collected first because a Hashtable cannot
/// be changed while its Keys are enumerated.
/// </summary>
void ResetNonEditableActivities(bool keepState)
{
	if (!keepState || this.GanttModel == null)
	{
		this._nonEditableActivities.Clear();
		return;
	}

	ArrayList removed = null;
	foreach (IActivity key in this._nonEditableActivities.Keys)
	{
		if (key.GanttModel != this.GanttModel || !key.IsInModel)
		{
			if (removed == null)
				removed = new ArrayList();
			removed.Add(key);
		}
	}
	if (removed != null)
	{
		foreach (IActivity key in removed)
		{
			this._nonEditableActivities.Remove(key);
		}
	}
}

internal void ResetSizeEastCursor()
{
	this._resizeEastCursor = SizeECursor;
}
internal void ResetSizeWestCursor()
{
	this._resizeWestCursor = SizeWCursor;
}

internal void ResetTimeBounds()
{
	this.TimeBounds = null;
}

/// <summary>
/// Suppresses modification tracking while it rebuilds the default grids. In design mode it disposes
/// the old sited grids and removes the new default grids from the designer container so they are
/// not saved as components. The finally block restores tracking even if a step throws.
/// </summary>
internal void ResetTimeGrids()
{
	this.ForgetGridModification(true);
	try
	{
		TimeGrid[] backupGrids = new TimeGrid[this.TimeGrids.Count];
		this.TimeGrids.CopyTo(backupGrids, 0);

		this.TimeGrids.Clear();
		this.CreateDefaultGrids();

		this._gridsModified = false;

		if (this.InternalDesignMode)
		{
			foreach (TimeGrid grid in backupGrids)
			{
				if (grid.Site != null)
					grid.Dispose();
			}
			foreach (TimeGrid grid in this.TimeGrids)
			{
				if (grid.Site != null)
					grid.Site.Container.Remove(grid);
			}
		}
	}
	finally
	{
		this.ForgetGridModification(false);
	}
}

/// <summary>
/// Restores the cursor saved by the first SetTemporaryCursor call and clears the flag, so a second
/// call without an intervening SetTemporaryCursor does nothing.
/// </summary>
internal void RestoreCursor()
{
	if (this.GetFlag(FlagCursorNeedRestore))
	{
		this.SetFlag(FlagCursorNeedRestore, false);
		this.Cursor = this._restoreCursor;
	}
}

/// <summary>
/// Events raised on another thread are re-posted asynchronously to the UI thread before any rows
/// are touched. Each action is then applied incrementally: the first visible row is copied, rows
/// are inserted or removed with their positions recomputed, a height is updated, only the affected
/// rows are invalidated for a selection change, or the whole mirror is rebuilt after
/// deserialization.
/// </summary>
private void RowControllerChanged(object sender, RowControllerChangeEventArgs e)
{
	if (this.InvokeRequired)
	{
		this.BeginInvoke(new RowControllerChangeEventHandler(this.RowControllerChanged), new object[] { sender, e });
		return;
	}

	switch (e.Action)
	{
	case RowControllerAction.FirstVisibleRowChanged:
		this.FirstVisibleRow = this.RowController.FirstVisibleRow;
		break;
	case RowControllerAction.RowInserted:
		{
			if (e.RowCount == 0)
				break;
			object[] nodes = new object[e.RowCount];
			for (int i = 0; i < e.RowCount; i++)
			{
				// Values are read from the controller, which must already hold the inserted rows
				// at e.Row onward.
				nodes[i] = this.RowController.GetValueAt(e.Row + i);
			}

			this.InsertRows(e.Row, nodes);
			break;
		}
	case RowControllerAction.RowRemoved:
		{
			if (e.RowCount == 0)
				break;
			this.RemoveRows(e.Row, e.RowCount);
			break;
		}
	case RowControllerAction.RowHeightChanged:
		this.SetRowHeight(e.Row, e.Height);
		break;
	case RowControllerAction.SelectionChanged:
		{
			if (!this.ShowSelectedRows)
				break;
			for (int i = 0; i < e.RowCount; i++)
			{
				this.InvalidateRow(e.Row + i);
			}
			// While the controller is still adjusting the selection (during a drag, for example),
			// the invalidated rows are painted immediately instead of waiting.
			if (!this.RowController.SelectionAdjusting)
				break;
			this.Update();
			break;
		}
	case RowControllerAction.RowChanged:
		break;
	case RowControllerAction.RowsDeserialized:
		this.RefreshFromRowController();
		break;
	default:
		return;
	}
}

/// <summary>
/// The getter returns the row that contains the scroll offset.
/// </summary>
[ Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
public int FirstVisibleRow
{
	get
	{
		return this.RowIndexFromPosition(this._verticalOffset);
	}
	set
	{
		// An empty sheet accepts 0. The target offset is capped at the largest scrollable value,
		// so asking for one of the last rows scrolls only until the content fills the viewport.
		if (value < 0 || (this.RowCount != 0 && value >= this.RowCount))
			throw new IndexOutOfRangeException("FirstVisibleRow must be " + " between 0 and the row count-1");

		int offset = System.Math.Min(this.PositionFromRowIndex(value), this._vScrollBar.Maximum - this._vScrollBar.LargeChange + 1);
		if (offset != this._verticalOffset)
		{
			this.VerticalScrollTo(offset, true);
		}
	}
}

/// <summary>
/// Converts a client Y into a row index, or -1 when the point maps past the last row.
/// </summary>
public int RowFromPosition(int position)
{
	int rowIndex = this.RowIndexFromPosition(position + this._verticalOffset - this.TimeRectangle.Y);
	if (rowIndex < 0)
		return -1;
	if (rowIndex >= this.RowCount)
		return -1;
	return rowIndex;
}

/// <summary>
/// Binary search for the first row whose bottom edge is greater than position. A row's bottom is
/// the next row's top, or top plus height for the last row. It returns RowCount past the end, and 0
/// when there are no rows. With heights 20, 30 and 40 (bottoms 20, 50, 90): 25 gives 1, 50 gives 2,
/// and 95 gives 3.
/// </summary>
internal int RowIndexFromPosition(int position)
{
	int count = this.RowCount;
	if (count == 0)
		return 0;
	int low = 0;
	int high = count;
	while (high > low)
	{
		int mid = (low + high) / 2;
		int pos = (mid + 1) >= count ?
			this.GetRow(mid).position + this.GetRow(mid).Height :
			this.GetRow(mid + 1).position;
		if (position < pos)
		{
			high = mid;
		}
		else
		{
			low = mid + 1;
		}
	}

	return low;
}

/// <summary>
/// Native blit limited to the time rectangle, so the scroll bars and the corner square are not
/// moved.
/// </summary>
private void ScrollWindow(int x, int y)
{
	RECT rc = new RECT(this.TimeRectangle);
	UnsafeNativeMethods.ScrollWindow(this.Handle, x, y, ref rc, ref rc);
}

/// <summary>
/// The activity must belong to the current model. Non-editable activities are stored as both key
/// and value, so a non-null lookup in IsActivityEditable means "not editable".
/// </summary>
public void SetActivityEditable(IActivity activity, bool editable)
{
	if (activity == null)
		throw new ArgumentNullException("activity");
	if (activity.GanttModel != this.GanttModel || !activity.IsInModel)
		throw new ArgumentException("The activity is not in the edited model");
	if (editable)
	{
		this._nonEditableActivities.Remove(activity);
	}
	else
	{
		this._nonEditableActivities[activity] = activity;
	}
}

/// <summary>
/// Every bounds change can move the docking edges, so the scroll bars are laid out again.
/// </summary>
protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
{
	base.SetBoundsCore(x, y, width, height, specified);
	this.LayoutScrollBars();
}

Control _designHost;

internal void SetDesignHost(Control host)
{
	this._designHost = host;
}

/// <summary>
/// Copies the designer's collection into the live one with Set. NumberOfLines is called on both
/// collections first.
/// </summary>
internal static void SetDesignTimeBarStyles(object instance, ActivityBarStyleCollection styles, ActivityBarStyleCollection collection)
{
	styles.NumberOfLines();
	collection.NumberOfLines();

	styles.Set(collection);
}

/// <summary>
/// The complement of a ushort is an int in C#, hence the cast back before masking.
/// </summary>
void SetFlag(ushort flag, bool value)
{
	if (value)
		this._flags |= flag;
	else
		this._flags &= (ushort) ~flag;
}

/// <summary>
/// Zero is allowed. The change is pushed to the controller last. If the controller echoes it as
/// RowHeightChanged, this method runs again with an equal height and stops at the equality check,
/// so there is no loop.
/// </summary>
public void SetRowHeight(int rowIndex, int newHeight)
{
	if (rowIndex < 0 || rowIndex >= this.RowCount)
		throw new IndexOutOfRangeException("rowIndex must be between 0 and RowCount-1");
	if (newHeight < 0)
		throw new ArgumentOutOfRangeException("newHeight", "row height must be a positive integer");
	if (this.GetRowHeight(rowIndex) != newHeight)
	{
		this._rows[rowIndex].Height = newHeight;
		this.RecomputeRowPositions(rowIndex + 1);
		this.UpdateScroll();
		this.InternalInvalidate();
		this._rowController.SetRowHeight(rowIndex, newHeight);
	}
}

/// <summary>
/// Saves the cursor only if no temporary cursor is active, so chained calls still restore the
/// cursor that was in place before the first one.
/// </summary>
internal void SetTemporaryCursor(Cursor c)
{
	if (!this.GetFlag(FlagCursorNeedRestore))
	{
		this.SetFlag(FlagCursorNeedRestore, true);
		this._restoreCursor = this.Cursor;
	}
	this.Cursor = c;
}

/// <summary>
/// A negative stored height means "follow the font", which is the default and is not written out.
/// </summary>
internal bool ShouldSerializeActivityBarHeight()
{
	return this._activityBarHeight >= 0;
}

internal bool ShouldSerializeActivityBarStyles()
{
	return this._stylesModified;
}

internal bool ShouldSerializeActivityToolTip()
{
	return this.ActivityToolTip != GanttSheet._defaultActivityToolTipFormat;
}

bool ShouldSerializeAlternatingBackColor()
{
	return this._alternatingBackColor != Color.Empty;
}

internal bool ShouldSerializeDateIndicators()
{
	return this.DateIndicators.Count != 0;
}

/// <summary>
/// The cursor tests compare object references with the shared defaults, so a cursor that merely
/// looks the same as the default is still serialized.
/// </summary>
internal bool ShouldSerializeMoveActivityCursor()
{
	return this._moveActivityCursor != SizeEWCursor;
}

internal bool ShouldSerializeMoveCursor()
{
	return this._moveCursor != SizeAllCursor;
}

internal bool ShouldSerializeSizeEastCursor()
{
	return this._resizeEastCursor != SizeECursor;
}

internal bool ShouldSerializeSizeWestCursor()
{
	return this._resizeWestCursor != SizeWCursor;
}

internal bool ShouldSerializeTimeBounds()
{
	return !this._defaultTimeBounds;
}

internal bool ShouldSerializeTimeGrids()
{
	return this._gridsModified;
}

/// <summary>
/// Picks whichever iterator boundary is nearer, and the later one on a tie. If an hourly iterator
/// yields 10:00 and 11:00, then 10:20 snaps to 10:00 and 10:30 snaps to 11:00. With SnapUnit set to
/// None there is no iterator, and times pass through unchanged.
/// </summary>
protected virtual DateTime SnapTime(DateTime time)
{
	if (this._snapController != null)
	{
		DateTime previousTime = this._snapController.GetPreviousTime(time);
		DateTime nextTime = this._snapController.GetNextTime(time);

		TimeSpan span2 = time - previousTime;
		TimeSpan span = nextTime - time;

		time = (span2 < span ? previousTime : nextTime);
	}

	return time;
}

/// <summary>
/// The style gets the first chance to snap; it returns true when it has adjusted time itself, and
/// only otherwise is the sheet-wide snapping applied.
/// </summary>
protected virtual DateTime SnapTime(DateTime time, object obj, ActivityBarStyle style, ActivityBarStyle.EditAction action)
{
	if (style == null || !style.SnapTime(obj, action, ref time))
	{
		time = this.SnapTime(time);
	}
	return time;
}

/// <summary>
/// In design mode, unsited grids are placed in the designer container. Every change marks the grids
/// as needing serialization, unless ForgetGridModification is active.
/// </summary>
internal override void TimeGridChanged(TimeGrid grid)
{
	if (!this._forgetGridModif)
	{
		ISite site = this.DesignSite;
		if (site != null)
		{
			// we add grids in the container
			// that way, the collection editor will not create new grids when removing one
			foreach (TimeGrid g in this.TimeGrids)
			{
				if (g.Site == null)
				{
					site.Container.Add(g);
				}
			}
		}

		this._gridsModified = true;
	}

	base.TimeGridChanged(grid);
}

/// <summary>
/// The base image does not include the child scroll bars, so visible ones are painted over it at
/// their own locations through ScrollBarWrapper.
/// </summary>
public override Image ToImage(PixelFormat format)
{
	Image image = base.ToImage(format);
	if (image == null || (!this.GetFlag(FlagHScrollBarVisible) && !this.GetFlag(FlagVScrollBarVisible)))
		return image;
	using (Graphics g = Graphics.FromImage(image))
	{
		if (this._hScrollBar != null && this.GetFlag(FlagHScrollBarVisible))
		{
			using (ScrollBarWrapper wrapper = new ScrollBarWrapper(this._hScrollBar))
			{
				wrapper.Paint(g, this._hScrollBar.Location);
			}
		}
		if (this._vScrollBar != null && this.GetFlag(FlagVScrollBarVisible))
		{
			using (ScrollBarWrapper wrapper = new ScrollBarWrapper(this._vScrollBar))
			{
				wrapper.Paint(g, this._vScrollBar.Location);
				return image;
			}
		}
	}
	return image;
}

/// <summary>
/// Pushes the sheet's first visible row to the controller only when the two differ, which avoids a
/// notification that would come straight back.
/// </summary>
void UpdateControllerScroll()
{
	if (this.RowController != null && this.RowController.FirstVisibleRow != this.FirstVisibleRow)
	{
		this.RowController.FirstVisibleRow = this.FirstVisibleRow;
	}
}

/// <summary>
/// Does nothing until both bars and the handle exist. Visibility is decided first, because it
/// changes the time rectangle height that the vertical range depends on.
/// </summary>
internal void UpdateScroll()
{
	if (this._vScrollBar == null || this._hScrollBar == null || !this.IsHandleCreated)
		return;

	this.UpdateScrollBarVisibility();
	this.UpdateVerticalScroll();
}

/// <summary>
/// Applies AlwaysVisible or Hidden to the given flag. Auto is left to the caller, which measures
/// the need.
/// </summary>
private void UpdateScrollBarForcedVisibility(ScrollBarVisibility visibility, ushort flag)
{
	switch (visibility)
	{
	case ScrollBarVisibility.AlwaysVisible:
		this.SetFlag(flag, true);
		break;
	case ScrollBarVisibility.Hidden:
		this.SetFlag(flag, false);
		break;
	}
}

/// <summary>
/// With both bars on Auto, both flags are cleared and the need is re-measured. Because the
/// horizontal bar is always reported as needed, the vertical need is then checked again with that
/// bar's height counted. Any change resizes the bars (zero when hidden), re-lays them out and
/// announces a new time rectangle. That announcement re-enters UpdateScroll, where the flags are
/// now stable and the recursion ends.
/// </summary>
void UpdateScrollBarVisibility()
{
	if (this._vScrollBar != null && this._hScrollBar != null)
	{
		bool vVisible = this.GetFlag(FlagVScrollBarVisible);
		bool hVisible = this.GetFlag(FlagHScrollBarVisible);
		if (this._hScrollBarVisibility == ScrollBarVisibility.Auto &&
			this._vScrollBarVisibility == ScrollBarVisibility.Auto)
		{
			this.SetFlag(FlagVScrollBarVisible, false);
			this.SetFlag(FlagHScrollBarVisible, false);

			bool needH = this.IsHorizontalScrollBarNeeded();
			bool needV = this.IsVerticalScrollBarNeeded();
			if (needH || needV)
			{
				if (needH && needV)
				{
					this.SetFlag(FlagVScrollBarVisible, true);
					this.SetFlag(FlagHScrollBarVisible, true);
				}
				else if (needH)
				{
					this.SetFlag(FlagHScrollBarVisible, true);
					this.SetFlag(FlagVScrollBarVisible, this.IsVerticalScrollBarNeeded());
				}
				else if (needV)
				{
					this.SetFlag(FlagVScrollBarVisible, true);
					this.SetFlag(FlagHScrollBarVisible, this.IsHorizontalScrollBarNeeded());
				}
			}
		}
		else if (this._hScrollBarVisibility == ScrollBarVisibility.Auto)
		{
			this.UpdateScrollBarForcedVisibility(this._vScrollBarVisibility, FlagVScrollBarVisible);
			this.SetFlag(FlagHScrollBarVisible, this.IsHorizontalScrollBarNeeded());
		}
		else if (this._vScrollBarVisibility == ScrollBarVisibility.Auto)
		{
			this.UpdateScrollBarForcedVisibility(this._hScrollBarVisibility, FlagHScrollBarVisible);
			this.SetFlag(FlagVScrollBarVisible, this.IsVerticalScrollBarNeeded());
		}
		else
		{
			this.UpdateScrollBarForcedVisibility(this._vScrollBarVisibility, FlagVScrollBarVisible);
			this.UpdateScrollBarForcedVisibility(this._hScrollBarVisibility, FlagHScrollBarVisible);
		}

		if (vVisible != this.GetFlag(FlagVScrollBarVisible) ||
			hVisible != this.GetFlag(FlagHScrollBarVisible))
		{
			this._vScrollBar.Width = this.VScrollBarWidth;
			this._hScrollBar.Height = this.HScrollBarHeight;

			this.LayoutScrollBars();
			this.OnTimeRectangleChanged(EventArgs.Empty);
			this.InternalInvalidate();
		}
	}
}

/// <summary>
/// Sets the bar range so its largest value is a row top. Example: ten 20px rows (200px) and a 50px
/// viewport: 150px lie beyond the viewport, and row 7 (140–160) contains 150. Adding 20-150+140-1=9
/// gives Maximum 209 and LargeChange 50, so the last value is 209-50+1=160, the top of row 8. When
/// everything fits, LargeChange becomes Maximum+1 and the bar is disabled.
/// </summary>
void UpdateVerticalScroll()
{
	int n = this.RowCount;
	int minimum = 0;
	int value = this._vScrollBar.Value;
	int visibleHeight = this.GetVisibleHeight();
	int virtualHeight = this.GetRowHeightSum();
	int maximum = virtualHeight;
	int largeChange = visibleHeight;

	if (virtualHeight > visibleHeight)
	{
		int remainingHeight = virtualHeight - visibleHeight;
		int rowIndex = this.RowIndexFromPosition(remainingHeight);
		if (n != 0 && rowIndex < n)
		{
			maximum += System.Math.Max(0, this.GetRowHeight(rowIndex) - remainingHeight + this.PositionFromRowIndex(rowIndex) - 1);
		}
	}
	if (largeChange > maximum + 1)
		largeChange = maximum + 1;
	if (value > maximum-largeChange + 1)
		value = maximum-largeChange + 1;
	value = System.Math.Max(minimum, System.Math.Min(maximum, value));

	this.SetFlag(FlagSettingVerticalScrollbarValues, true);
	if (this._vScrollBar.Minimum != minimum)
		this._vScrollBar.Minimum = minimum;
	if (this._vScrollBar.Maximum != maximum)
		this._vScrollBar.Maximum = maximum;
	if (this._vScrollBar.LargeChange != largeChange)
		this._vScrollBar.LargeChange = largeChange;
	if (this._vScrollBar.Value != value)
		this._vScrollBar.Value = value;
	// SmallChange is 0 because arrow-button steps are replaced by row heights in
	// HandleVerticalScrollBarScroll.
	this._vScrollBar.SmallChange = 0;
	this._vScrollBar.Enabled = largeChange != maximum + 1;

	// Re-snaps the scroll offset to the row containing the clamped value without blitting, while
	// the guard flag is still set.
	int rowNum = this.RowIndexFromPosition(value);
	this.VerticalScrollTo(this.PositionFromRowIndex(rowNum));
	this.SetFlag(FlagSettingVerticalScrollbarValues, false);
}

/// <summary>
/// The anchor can point past the end after rows are removed, so shift-click range selection is only
/// used while it is inside the current rows.
/// </summary>
private bool ValidSelectionAnchor()
{
	return this._selectionAnchor >= 0 && this._selectionAnchor < this.RowCount;
}

void VerticalScrollTo(int value)
{
	this.VerticalScrollTo(value, false);
}

/// <summary>
/// Clamps the value to the bar's scrollable range and writes it with the guard flag set, so
/// HandleVerticalScroll does not re-enter. It then snaps the offset to a row top. Does nothing when
/// there is no controller.
/// </summary>
void VerticalScrollTo(int value, bool blit)
{
	if (this._rowController == null)
		return;
		
	if (this._tooltip != null)
	{
		this._tooltip.SetToolTip(this, null);
		this._tooltipObject = null;
		this._tooltip.Active = false;
	}

	value = System.Math.Max(this._vScrollBar.Minimum, value);
	value = System.Math.Min(this._vScrollBar.Maximum - this._vScrollBar.LargeChange + 1, value);

	this.SetFlag(FlagSettingVerticalScrollbarValues, true);
	try
	{
		this._vScrollBar.Value = value;
	}
	finally
	{
		this.SetFlag(FlagSettingVerticalScrollbarValues, false);
	}

	int rowIndex = System.Math.Max(0, System.Math.Min(this.RowIndexFromPosition(value), this.RowCount-1));
	int newTopPos = this.PositionFromRowIndex(rowIndex);
	int oldTopPos = this._verticalOffset;
	if (newTopPos != oldTopPos)
	{
		// The controller is told about the new first row. If it throws, the old offset is restored
		// before rethrowing, so the offset and the controller do not disagree.
		try
		{
			this._verticalOffset = newTopPos;
			this._rowController.FirstVisibleRow = this.FirstVisibleRow;
		}
		catch (Exception)
		{
			this._verticalOffset = oldTopPos;
			throw;
		}

		// For a blit, the existing pixels are shifted by old minus new, and Update paints the
		// exposed strip at once. Example: old 40 and new 100 shift by -60. Otherwise the whole
		// sheet is invalidated and repainted later.
		if (blit || this._rowController.FirstVisibleRowAdjusting)
			this.ScrollWindow(0, oldTopPos - newTopPos);
		else
			this.InternalInvalidate();
		if (blit || this._rowController.FirstVisibleRowAdjusting)
			this.Update();
	}
}

/// <summary>
/// On WM_CANCELMODE, sets the cancel flag read by OnMouseDown, restores any temporary cursor and
/// hides both tooltips before normal processing.
/// </summary>
protected override void WndProc(ref Message m)
{
	if (m.Msg == WM_CANCELMODE)
	{
		this._cancelInteraction = true;
		this.RestoreCursor();
		if (this._tooltip != null)
		{
			this._tooltip.SetToolTip(this, null);
			this._tooltipObject = null;
			this._tooltip.Active = false;
		}
		EditingToolTip.HideToolTip(this);
	}
	base.WndProc(ref m);
}

/// <summary>
/// On a linear time line, solves for an interval in which TimeBounds sits exactly TimeMargin pixels
/// inside each edge. The padding is d = m(E-S)/(w-2m). Example: width 500, margin 50 and bounds
/// 0..400 ticks give d=50, so the interval is -50..450. A result outside the DateTime range is
/// ignored. Otherwise the scroll bar's margin-extended times are applied five times in a row.
/// </summary>
public void ZoomToFit(bool animate)
{
	if (this.TimeLine.IsLinear)
	{
		double margin = this._hScrollBar.TimeMargin;
		double width = this.TimeRectangle.Width;
		double endTicks = this.TimeBounds.EndTime.Ticks;
		double startTicks = this.TimeBounds.StartTime.Ticks;
		double start = (margin * endTicks + (margin - width) * startTicks) / (2.0 * margin - width);
		double end = endTicks + startTicks - start;
		if (start >= DateTime.MinValue.Ticks && end <= DateTime.MaxValue.Ticks)
		{
			this.SetTimeInterval(new DateTime((long) start), new DateTime((long) end), animate);
		}
	}
	else
	{
		for (int i = 0; i < 5; i++)
		{
			this.SetTimeInterval(this._hScrollBar.MinimumTimeWithMargin, this._hScrollBar.MaximumTimeWithMargin);
		}
	}
}

/// <summary>
/// Storing a negative value means "follow the font". The setter compares effective heights, so
/// switching between an explicit 13 and following a 13px font raises no event, although
/// serialization stops.
/// </summary>
[ Category("Layout"), AmbientValue(-1),
  Description("The height of activity bars.") ]
public int ActivityBarHeight
{
	set
	{
		int oldValue = this.ActivityBarHeight;
		this._activityBarHeight = value;
		if (this.ActivityBarHeight != oldValue)
		{
			this.InternalInvalidate();
			this.OnActivityBarHeightChanged(System.EventArgs.Empty);
		}
	}
	get
	{
		if (this._activityBarHeight >= 0)
			return this._activityBarHeight;
		else
			return this.GetFontHeight();
	}
}

[ Category("Appearance"), Editor("QUAVANIA.Views.Gantt.Windows.Forms.Design.ActivityBarStyleCollectionEditor", typeof(System.Drawing.Design.UITypeEditor)), 
  DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
  Description("The collection of styles for activities."), MergableProperty(false) ]
public ActivityBarStyleCollection ActivityBarStyles
{
	get
	{
		return this._activityBarStyles;
	}
}

/// <summary>
/// Null is stored as the empty string. The new format is parsed before either field changes, so if
/// Parse throws, the previous format and expression stay in effect.
/// </summary>
[ Category("Behavior"), Description("The format of tooltip for activities.") ]
public string ActivityToolTip
{
	get
	{
		return this._activityTooltip;
	}
	set
	{
		if (value == null)
			value = "";
		if (value != this._activityTooltip)
		{
			Expression expression = new Expression(value);
			expression.Parse();

			this._activityTooltip = value;
			this._activityTooltipExpression = expression;

			this.OnActivityToolTipChanged(System.EventArgs.Empty);
		}
	}
}

/// <summary>
/// The getter substitutes BackColor while the stored color is Empty, so every row looks the same
/// until an explicit color is set.
/// </summary>
[ Category("Colors"), Localizable(true), AmbientValue(typeof(Color), ""), 
  Description("The alternating background color.") ]
public Color AlternatingBackColor
{
	set
	{
		if (this._alternatingBackColor != value)
		{
			this._alternatingBackColor = value;
			this.InternalInvalidate();
			this.OnAlternatingBackColorChanged(System.EventArgs.Empty);
		}
	}
	
	get
	{
		if (this._alternatingBackColor == Color.Empty)
			return this.BackColor;
		return this._alternatingBackColor;
	}
}

[ RefreshProperties(RefreshProperties.All), Localizable(true), DefaultValue(typeof(Color), "Window"), 
  Description("The background color."), Category("Colors") ]
public override Color BackColor
{
	set
	{
		base.BackColor = value;
	}
	get
	{
		return base.BackColor;
	}
}

[ Localizable(true), DefaultValue(typeof(Color), "AppWorkspace"), 
  Description("The color of the non-row area of the sheet."), Category("Colors") ]
public new Color BackgroundColor
{
	set
	{
		base.BackgroundColor = value;
	}
	get
	{
		return base.BackgroundColor;
	}
}

/// <summary>
/// Passed to the style's GetEditAction by GetStyleEditAction, where it governs edits by dragging.
/// </summary>
[ DefaultValue(true), Description("Разрешить изменять размеры при помощи перетаскивания."), Category("Behavior") ]
public bool CanResizeTableColumnsByMove { get; set; } = true;

/// <summary>
/// Also passed to GetEditAction, where it governs edits of the completion value.
/// </summary>
[ DefaultValue(true), Description("Разрешить изменять процесс выполнения."), Category("Behavior") ]
public bool CanEditComplete { get; set; } = true;

[ DefaultValue(true), Category("Behavior"), 
  Description("Indicates whether the user can modify the start time, end time or duration of the displayed activities with the mouse pointer.") ]
public bool CanEditActivities
{
	get
	{
		return this.GetFlag(FlagCanEditActivities);
	}
	set
	{
		if (value != this.CanEditActivities)
		{
			this.SetFlag(FlagCanEditActivities, value);
			this.OnCanEditActivitiesChanged(System.EventArgs.Empty);
		}
	}
}

/// <summary>
/// Delegates to the controller. Reads return 0 and writes are ignored while no controller is set.
/// </summary>
int CurrentRow
{
	get
	{
		if (this._rowController != null)
		{
			return this._rowController.CurrentRow;
		}
		else
		{
			return 0;
		}
	}
	set
	{
		if (this._rowController != null)
		{
			this._rowController.CurrentRow = value;
		}
	}
}

[ Editor(typeof(Windows.Forms.Design.DateIndicatorCollectionEditor), typeof(UITypeEditor)), 
  DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
  Description("The collection of date indicators."), MergableProperty(false), Category("Appearance") ]
public DateIndicatorCollection DateIndicators
{
	get
	{
		return this._timeIndicators;
	}
}

protected override Size DefaultSize
{
	get
	{
		return new Size(260, 160);
	}
}

/// <summary>
/// When another control hosts this sheet in the designer, that host's site is used for design-mode
/// checks and for the grid container.
/// </summary>
ISite DesignSite
{
	get
	{
		if (this._designHost != null)
			return this._designHost.Site;
		return this.Site;
	}
}

[ DefaultValue(true), Category("Behavior"), 
  Description("Indicates whether tooltips should be displayed using activity bar styles.") ]
public bool EnableStyleToolTips
{
	get
	{
		return this.GetFlag(FlagEnableStyleToolTip);
	}
	set
	{
		if (value != this.EnableStyleToolTips)
		{
			this.SetFlag(FlagEnableStyleToolTip, value);
			this.OnEnableStyleToolTipsChanged(System.EventArgs.Empty);
		}
	}
}

[ Category("Colors"), Localizable(true), DefaultValue(typeof(Color), "WindowText"), 
  Description("The foreground color.") ]
public override Color ForeColor
{
	set
	{
		base.ForeColor = value;
	}
	get
	{
		return base.ForeColor;
	}
}

[ Browsable(false) ]
public IGanttModel GanttModel
{
	get
	{
		if (this._rowController == null)
			return null;
		return this._rowController.GanttModel;
	}
}

GanttSheetPrintContext GanttSheetPrintingContext
{
	get
	{
		return (GanttSheetPrintContext) this.PrintingContext;
	}
}

[ Category("Colors"), Localizable(true), DefaultValue(typeof(Color), "Control"), 
  Description("The color of grid lines.") ]
public Color GridLineColor
{
	set
	{
		if (this._gridLineColor != value)
		{
			this._gridLineColor = value;
			this.InternalInvalidate();
			this.OnGridLineColorChanged(System.EventArgs.Empty);
		}
	}
	
	get
	{
		return this._gridLineColor;
	}
}

[ Category("Appearance"), Localizable(true), DefaultValue(GridLineStyle.Solid), 
  Description("The style of horizontal grid lines.") ]
public GridLineStyle GridLineStyle
{
	set
	{
		if (this._gridLineStyle != value)
		{
			this._gridLineStyle = value;
			this.InternalInvalidate();
			this.OnGridLineStyleChanged(System.EventArgs.Empty);
		}
	}
	
	get
	{
		return this._gridLineStyle;
	}
}

/// <summary>
/// Hidden also detaches the bar from this control as its scroll target, so it stops following the
/// time line. Any other value reattaches it.
/// </summary>
[ Browsable(true), Category("Layout"), Localizable(true), DefaultValue(ScrollBarVisibility.Auto), 
  Description("The visibility of the horizontal scrollbar.") ]
public ScrollBarVisibility HScrollBar
{
	set
	{
		this._hScrollBarVisibility = value;
		if (this._hScrollBarVisibility == ScrollBarVisibility.Hidden)
			this._hScrollBar.TimeScrollable = null;
		else
			this._hScrollBar.TimeScrollable = this;
		this.UpdateScroll();
	}
	get
	{
		return this._hScrollBarVisibility;
	}
}

/// <summary>
/// Reports 0 while the bar is hidden, so layout arithmetic can use it without checking visibility.
/// </summary>
int HScrollBarHeight
{
get
{
	if (!this.GetFlag(FlagHScrollBarVisible))
		return 0;
	return SystemInformation.HorizontalScrollBarHeight;
}
}

[ Category("Behavior"), Description("Indicates whether the modification of the time interval of an activity with the mouse pointer is instantaneous."), DefaultValue(true) ]
public bool InstantEditing
{
	get
	{
		return this.GetFlag(FlagInstantEditing);
	}
	set
	{
		if (value != this.InstantEditing)
		{
			this.SetFlag(FlagInstantEditing, value);
			this.OnInstantEditingChanged(System.EventArgs.Empty);
		}
	}
}

[ Category("Behavior"), Localizable(true), DefaultValue(true),
  Description("Indicates if scrolling with the time scrollbar is instantaneous or delayed until the user releases the thumb.") ]
public bool InstantTimeScrolling
{
	get
	{
		return this._hScrollBar.InstantTimeScrolling;
	}
	set
	{
		this._hScrollBar.InstantTimeScrolling = value;
	}
}

bool InternalDesignMode
{
	get
	{
		ISite site = this.DesignSite;
		return site != null && site.DesignMode;
	}
}

[ Browsable(true), Category("Appearance"), Description("The cursor used to move an activity.") ]
public Cursor MoveActivityCursor
{
	set
	{
		if (!value.Equals(this._moveActivityCursor))
		{
			this._moveActivityCursor = value;
		}
	}
	get
	{
		return this._moveActivityCursor;
	}
}

[ Browsable(true), Category("Appearance"), Description("The cursor displayed to indicate that an activity can be moved.") ]
public Cursor MoveCursor
{
	set
	{
		if (!value.Equals(this._moveCursor))
		{
			this._moveCursor = value;
			this.OnMoveCursorChanged(System.EventArgs.Empty);
		}
	}
	get
	{
		return this._moveCursor;
	}
}

[ Browsable(true), Category("Behavior"), DefaultValue(true), Localizable(true), 
  Description("Allows multiple rows to be selected.") ]
public bool MultiSelect
{
	set
	{
		if (this.MultiSelect != value)
		{
			this.SetFlag(FlagMultiSelect, value);
			this.OnMultiSelectChanged(System.EventArgs.Empty);
		}
	}
	get
	{
		return this.GetFlag(FlagMultiSelect);
	}
}

[ DefaultValue(false), Category("Behavior"), Localizable(true), 
  Description("Indicates if the user will handle the painting of rows.") ]
public bool OwnerDraw
{
	set
	{
		if (this._ownerDraw != value)
		{
			this._ownerDraw = value;
			this.InternalInvalidate();
			this.OnOwnerDrawChanged(System.EventArgs.Empty);
		}
	}
	get
	{
		return this._ownerDraw;
	}
}

/// <summary>
/// The order of steps matters: unhook the old Disposed handler, let OnGanttRowControllerChanging
/// unsubscribe, swap the field, hook Disposed, then let OnGanttRowControllerChanged rebuild the
/// rows and subscribe. Setting null leaves the sheet with no rows.
/// </summary>
[ DefaultValue(null), Category("Data"), 
  Description("The row controller.") ]
public IGanttRowController RowController
{
	set
	{
		if (value != this._rowController)
		{
			if (this._rowController is IComponent)
			{
				((IComponent) this._rowController).Disposed -= this.DetachRowController;
			}

			this.OnGanttRowControllerChanging(value);
			this._rowController = value;

			if (this._rowController is IComponent)
			{
				((IComponent) this._rowController).Disposed += this.DetachRowController;
			}

			this.OnGanttRowControllerChanged();	
		}
	}
	get
	{
		return this._rowController;
	}
}

[ Description("The background color of selected rows."), DefaultValue(typeof(Color), "Highlight"), 
  Category("Colors"), Localizable(true) ]
public Color SelectionBackColor
{
	set
	{
		if (this._selectionBackColor != value)
		{
			this._selectionBackColor = value;
			this.InternalInvalidate();
			this.OnSelectionBackColorChanged(System.EventArgs.Empty);
		}
	}
	
	get
	{
		return this._selectionBackColor;
	}
}

[ DefaultValue(typeof(Color), "HighlightText"), Description("The foreground color of selected rows."), 
  Category("Colors"), Localizable(true) ]
public Color SelectionForeColor
{
	set
	{
		if (this._selectionForeColor != value)
		{
			this._selectionForeColor = value;
			this.InternalInvalidate();
			this.OnSelectionForeColorChanged(System.EventArgs.Empty);
		}
	}
	
	get
	{
		return this._selectionForeColor;
	}
}

[ Category("Behavior"), Description("Показывать даты в подсказке редактирования."), DefaultValue(true) ]
public bool ShowEditingToolTipDates { get; set; }

[ DefaultValue(true), Category("Behavior"), 
  Description("Indicates whether tooltips should be displayed on activities.") ]
public bool ShowEditingToolTips
{
	get
	{
		return this.GetFlag(FlagShowEditingTooltips);
	}
	set
	{
		if (value != this.ShowEditingToolTips)
		{
			this.SetFlag(FlagShowEditingTooltips, value);
			this.OnShowEditingToolTipsChanged(System.EventArgs.Empty);
		}
	}
}

[ DefaultValue(true), Description("Indicates whether selected rows should be painted."), Category("Appearance") ]
public bool ShowSelectedRows
{
	get
	{
		return this.GetFlag(FlagShowSelectedRows);
	}
	set
	{
		if (value != this.ShowSelectedRows)
		{
			this.SetFlag(FlagShowSelectedRows, value);
			this.InternalInvalidate();
			this.OnShowSelectedRowsChanged(System.EventArgs.Empty);
		}
	}
}

[ DefaultValue(true), Category("Behavior"), 
  Description("Indicates whether tooltips should be displayed on activities.") ]
public bool ShowTooltips
{
	get
	{
		return this.GetFlag(FlagShowTooltips);
	}
	set
	{
		if (value != this.ShowTooltips)
		{
			this.SetFlag(FlagShowTooltips, value);
			this.OnShowToolTipsChanged(System.EventArgs.Empty);
		}
	}
}

[ Browsable(true), Category("Appearance"), 
  Description("The cursor used to resize an activity to the east.") ]
public Cursor SizeEastCursor
{
	set
	{
		if (!value.Equals(this._resizeEastCursor))
		{
			this._resizeEastCursor = value;
			this.OnSizeEastCursorChanged(System.EventArgs.Empty);
		}
	}
	
	get
	{
		return this._resizeEastCursor;
	}
}

[ Browsable(true), Category("Appearance"), 
  Description("The cursor used to resize an activity to the west.") ]
public Cursor SizeWestCursor
{
	set
	{
		if (!value.Equals(this._resizeWestCursor))
		{
			this._resizeWestCursor = value;
			this.OnSizeWestCursorChanged(System.EventArgs.Empty);
		}
	}
	
	get
	{
		return this._resizeWestCursor;
	}
}

/// <summary>
/// Setting this directly leaves SnapUnit unchanged. The next SnapUnit assignment replaces it with a
/// fresh DefaultTimeIterator.
/// </summary>
[ Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
public ITimeIterator SnapController
{
	set
	{
		this._snapController = value;
	}
	get
	{
		return this._snapController;
	}
}

/// <summary>
/// TimeUnit.None removes the snap iterator, so SnapTime returns times unchanged unless a style
/// snaps them.
/// </summary>
[ DefaultValue(TimeUnit.Hour), Category("Behavior"), 
  Description("The time unit used for snapping date and time values.") ]
public TimeUnit SnapUnit
{
	set
	{
		this._snapUnit = value;
		this._snapController = (this._snapUnit != TimeUnit.None ? new DefaultTimeIterator(this._snapUnit, 1) : null);
	}
	
	get
	{
		return this._snapUnit;
	}
}

[ Category("Data"), RefreshProperties(RefreshProperties.All),
  Description("The scrolling time bounds of the Gantt sheet.") ]
public ITimeRange TimeBounds
{
	// A default range bound to the model is detached before it is replaced. Null installs a new
	// default range and records it as default, so ShouldSerializeTimeBounds returns false.
	set
	{
		if (this._defaultTimeBounds && this.TimeBounds is GanttTimeRange)
			(this.TimeBounds as GanttTimeRange).GanttModel = null;

		this._defaultTimeBounds = value == null;
		if (this._defaultTimeBounds)
			value = this.CreateDefaultTimeRange();
		this._hScrollBar.TimeRange = value;
	}
	get
	{
		return this._hScrollBar.TimeRange;
	}
}

[ Editor(typeof(Windows.Forms.Design.TimeGridCollectionEditor), typeof(UITypeEditor)), 
  Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
  Description("The collection of vertical grids."), MergableProperty(false) ]
public TimeGridCollection TimeGrids
{
	get
	{
		return this._grids;
	}
}

[ Category("Behavior"), DefaultValue(50), Localizable(true), RefreshProperties(RefreshProperties.All), 
  Description("The right and left margin for time scrolling.") ]
public int TimeMargin
{
	set
	{
		this._hScrollBar.TimeMargin = value;
	}
	get
	{
		return this._hScrollBar.TimeMargin;
	}
}

/// <summary>
/// While printing, the page rectangle from the context is used. Otherwise the result is cached
/// until OnTimeRectangleChanged. Visible bars are subtracted, and in right-to-left layout X moves
/// past the left-hand vertical bar. Example: 300×200 with two 17px bars gives 283×183, at X 17 in
/// right-to-left layout.
/// </summary>
public override Rectangle TimeRectangle
{
	get
	{
		if (this._printing)
			return this.PrintingContext.ClientRect;

		if ((this._flags & FlagTimeRectangleValid) == 0)
		{
			Rectangle rect = base.TimeRectangle;
			if (this._hScrollBar != null && this.GetFlag(FlagHScrollBarVisible))
			{
				rect.Height = System.Math.Max(0, rect.Height-this._hScrollBar.Height);
			}
			if (this._vScrollBar != null && this.GetFlag(FlagVScrollBarVisible))
			{
				if (this.IsRightToLeft())
					rect.X = this._vScrollBar.Width;
				rect.Width = System.Math.Max(0, rect.Width - this._vScrollBar.Width);
			}

			this._timeRectangle = rect;
			this.SetFlag(FlagTimeRectangleValid, true);
		}
		
		return this._timeRectangle;
	}
}

[ Browsable(false) ]
public TimeScrollBar TimeScrollBar
{
	get
	{
		return this._hScrollBar;
	}
}

[ Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
public ToolTip ToolTip
{
	get
	{
		return this._tooltip;
	}
}

/// <summary>
/// Tri-state storage: -1 uses DrawUtil's default, and 1 or 0 are explicit. Printing always reports
/// true.
/// </summary>
[ DefaultValue(false), Description("Specifies if the text rendering should be compatible with old version of Gantt for .NET"), Category("Behavior") ]
public bool UseCompatibleTextRendering
{
	get
	{
		if (this.IsPrinting())
			return true;
		if (this._useCompatibleTextRendering == -1)
			return DrawUtil.UseCompatibleTextRenderingDefault;
		return this._useCompatibleTextRendering == 1;
	}
	set
	{
		if (this.UseCompatibleTextRendering != value)
		{
			this._useCompatibleTextRendering = value ? 1 : 0;
			this.Invalidate();
		}
	}
}

[ Browsable(true), DefaultValue(false), 
  Description("Indicates whether the vertical grid should be painted on the non-row area of the sheet."), Category("Appearance") ]
public bool VerticalGridToBottom
{
	set
	{
		if (value != this.VerticalGridToBottom)
		{
			this.SetFlag(FlagPaintGridToBottom, value);
			this.OnVerticalGridToBottomChanged(System.EventArgs.Empty);
			this.InternalInvalidate();
		}
	}
	get
	{
		return this.GetFlag(FlagPaintGridToBottom);
	}
}

/// <summary>
/// The pixel distance from the top of the content to the viewport top. VerticalScrollTo only ever
/// stores a row's top position here.
/// </summary>
internal override int VerticalOffset
{
	get
	{
		return this._verticalOffset;
	}
}

[ Browsable(true), Category("Layout"), Localizable(true), DefaultValue(ScrollBarVisibility.Auto), 
  Description("The visibility of the vertical scrollbar.") ]
public ScrollBarVisibility VScrollBar
{
	set
	{
		this._vScrollBarVisibility = value;
		this.UpdateScroll();
	}
	get
	{
		return this._vScrollBarVisibility;
	}
}

/// <summary>
/// Reports 0 while the bar is hidden, which also gives the hidden bar zero width in
/// UpdateScrollBarVisibility.
/// </summary>
int VScrollBarWidth
{
get
{
	if (!this.GetFlag(FlagVScrollBarVisible))
		return 0;
	return SystemInformation.VerticalScrollBarWidth;
}
}

#region Fields
int _activityBarHeight;
readonly ActivityBarStyleCollection _activityBarStyles;
string _activityTooltip;
ActivityEvaluationContext _activityTooltipContext;
Expression _activityTooltipExpression;
Color _alternatingBackColor;
bool _cancelInteraction;
bool _defaultTimeBounds;
/// <summary>
/// Bit set for the Flag* constants, read and written only through GetFlag and SetFlag.
/// </summary>
ushort _flags;
int _fontHeight;
Color _gridLineColor;
GridLineStyle _gridLineStyle;
readonly TimeGridCollection _grids;
bool _gridsModified;
TimeScrollBar _hScrollBar;
ScrollBarVisibility _hScrollBarVisibility;
Cursor _moveActivityCursor;
Cursor _moveCursor;
/// <summary>
/// Maps each non-editable activity to itself; presence alone is the mark. It is pruned on model
/// changes and activity removals.
/// </summary>
Hashtable _nonEditableActivities;
/// <summary>
/// The controller's FirstVisibleRowAdjusting value from before a thumb drag or page scroll,
/// restored when EndScroll arrives.
/// </summary>
bool _oldAdjusting;
bool _ownerDraw;
/// <summary>
/// One argument object reused for every DrawRow call. Clean is called after each row.
/// </summary>
DrawGanttSheetRowEventArgs _ownerDrawArgs;
DateTime _previousVisibleTime;
bool _previousVisibleTimeIsValid;
Cursor _resizeEastCursor;
Cursor _resizeWestCursor;
Cursor _restoreCursor;
internal IGanttRowController _rowController;
/// <summary>
/// Local mirror of the controller's rows, in display order. Each row's position must equal the sum
/// of the heights before it, which RecomputeRowPositions maintains after every insert, removal or
/// height change.
/// </summary>
internal GanttSheetRowCollection _rows;
/// <summary>
/// The row that shift-click ranges are measured from. It is set by plain, Ctrl and right clicks,
/// but not by shift-clicks.
/// </summary>
int _selectionAnchor;
Color _selectionBackColor;
Color _selectionForeColor;
ITimeIterator _snapController;
TimeUnit _snapUnit;
/// <summary>
/// Object-to-filtered-styles cache filled by GetActivityBarStyles and cleared on style or model
/// changes.
/// </summary>
Hashtable _stylesCache;
bool _stylesModified;
readonly DateIndicatorCollection _timeIndicators;
Rectangle _timeRectangle;
internal ToolTip _tooltip;
internal object _tooltipObject;
int _useCompatibleTextRendering;
int _verticalOffset;
VScrollBar _vScrollBar;
ScrollBarVisibility _vScrollBarVisibility;
#endregion

#region Nested types

/// <summary>
/// FirstVisibleRow is always 0, so printed pages start at the first row. Width is the page's client
/// width.
/// </summary>
internal class GanttSheetPrintContext : TimeControl.PrintContext
{
	public GanttSheetPrintContext(Printing.TimePrintContext timeContext, RectangleF clientRect, int rowCount)
		: base(timeContext, Rectangle.Round(clientRect), rowCount)
	{
	}

	public int FirstVisibleRow
	{
		get
		{
			return 0;
		}
	}

	public int Width
	{
		get
		{
			return this.ClientRect.Width;
		}
	}
}

/// <summary>
/// Holds one row's height and node plus its cached content position, which the sheet keeps up to
/// date. Setting the same height again does nothing, and a real change calls the OnRowHeightChanged
/// hook.
/// </summary>
internal class GanttSheetRow
{
	public GanttSheetRow(GanttSheet sheet, int height, object node)
	{
		this.sheet = sheet;
		this.node = node;
		this.height = height;
	}

	protected virtual void OnRowHeightChanged()
	{
	}

	public int Height
	{
		set
		{
			if (value == this.height)
				return;
			this.height = value;
			this.OnRowHeightChanged();
		}
		get
		{
			return this.height;
		}
	}

	public GanttSheet sheet;
	public int position;
	public object node;
	int height;
}

/// <summary>
/// Creates rows through NewInstance so a subclass can supply its own row type bound to the owning
/// sheet.
/// </summary>
internal class GanttSheetRowCollection : Views.Util.Collections.SimpleCollectionBase
{
	public GanttSheetRowCollection(GanttSheet sheet)
	{
		this._sheet = sheet;
	}

	public virtual GanttSheetRow NewInstance(int height, object node)
	{
		return new GanttSheetRow(this._sheet, height, node);
	}

	/// <summary>
	/// Shrinks the underlying list's capacity to its count after large removals.
	/// </summary>
	public void TrimToSize()
	{
		this.InnerList.TrimToSize();
	}

	public GanttSheetRow this[int index]
	{
		get
		{
			return (GanttSheetRow) this.List[index];
		}
		set
		{
			this.List[index] = value;
		}
	}

	public GanttSheet Sheet
	{
		get
		{
			return this._sheet;
		}
	}

	GanttSheet _sheet;
}

/// <summary>
/// Type decides which reference is exposed. Each getter returns null unless Type matches, and
/// setting Activity also switches Type. Because Activity is the first enum member, a default
/// instance reports Type Activity with a null activity.
/// </summary>
public struct HitTestInfo
{
	public ActivityBarStyle.HitTestInfo StyleInfo
	{
		get
		{
			return this.styleInfo;
		}
	}

	public HitTestType Type
	{
	get
	{
		return this.type;
	}
	}

	public IActivity Activity
	{
	get
	{
		if (this.type != HitTestType.Activity)
			return null;
		return this.activity;
	}
	set
	{
		if (this.type != HitTestType.Activity)
			this.type = HitTestType.Activity;
		this.activity = value;
	}
	}

	public IReservation Reservation
	{
	get
	{
		if (this.type != HitTestType.Reservation)
			return null;
		return this.reservation;
	}
	}

	public IConstraint Constraint
	{
	get
	{
		if (this.type != HitTestType.Constraint)
			return null;
		return this.constraint;
	}
	}

	public int Row
	{
	get
	{
		return this.rowIndex;
	}
	}

	public DateTime Date
	{
	get
	{
		return this.date;
	}
	}

	internal IActivity activity;
	internal IReservation reservation;
	internal IConstraint constraint;
	internal HitTestType type;

	internal int rowIndex;
	internal DateTime date;
	internal ActivityBarStyle.HitTestInfo styleInfo;
}

/// <summary>
/// Activity is the zero value, so an uninitialized HitTestInfo counts as an activity hit rather
/// than None.
/// </summary>
public enum HitTestType
{
	Activity,
	Constraint,
	Reservation,
	None,
}

#endregion
}
}
