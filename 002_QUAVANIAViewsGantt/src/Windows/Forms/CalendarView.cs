/*
 * A Windows Forms control that draws the activities of a Gantt model as bars on a grid of day
 * cells, one week per row, and lets the user create, move and resize those bars with the mouse.
 * Data passes through stages, each guarded by a validity bit in _flags: the activity list
 * (resource filter plus first matching bar style), its start-time sort, slot assignment in
 * LayoutActivities, and the per-day cell cache that IterateActivities walks to compute bar
 * rectangles for both painting and hit testing. Invalidating a stage also clears the bits of every
 * later stage and wakes the background layout thread; when no thread exists, painting and HitTest
 * run the stages inline. A mouse press runs HitTest and starts at most one interaction, recorded
 * as a flag, and later move and release events dispatch on that flag until it ends or a
 * cancel-mode message clears it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Globalization;

using QUAVANIA.Views.Internal.Drawing;
using QUAVANIA.Views.Internal.Expressions;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
  
  /// <summary>
  /// Displays the activities in a calendar control. 
  /// </summary>
  /// <example>
  /// This example demonstrates how to set a CalendarView in order to display the
  /// activities of a GanttModel.
  /// <code lang="CS">
  /// using System.Drawing;
  /// using System.Windows.Forms;
  /// using QUAVANIA.Views.Gantt.Data;
  /// using QUAVANIA.Views.Gantt.Windows.Forms;
  /// 
  /// public class MainForm : Form {
  /// 
  ///     public MainForm() {
  ///       Text = "Calendar View Example";
  ///       calendar = new CalendarView();
  ///       calendar.Dock = DockStyle.Fill;
  /// 
  ///       GanttModel model = new GanttModel();
  ///       model.Add(new SchedulingActivity("T1", new TimeSpan(2, 6, 0 ,0)));
  ///       model.Add(new SchedulingActivity("T2", new TimeSpan(2, 3, 0 ,0)));
  ///       model.Add(new SchedulingActivity("T3", new TimeSpan(1, 4, 0 ,0)));
  ///       model.Add(new SchedulingActivity("T4", new TimeSpan(3, 0, 0 ,0)));
  ///       model.Add(new SchedulingActivity("T5", new TimeSpan(0, 5, 0 ,0)));
  /// 
  ///       calendar.GanttModel = model;
  ///       Controls.Add(calendar);
  ///     }
  /// 
  ///     protected override void OnLoad(EventArgs e) {
  ///       Size = new Size(350, 200);
  ///     }
  /// 
  ///     public static void Main(string[] args) {
  ///       Application.Run(new MainForm());
  ///     }
  /// 
  ///     private CalendarView calendar;
  /// }
  /// </code>
  /// <code lang="VB">
  /// Imports System
  /// Imports System.Drawing 
  /// Imports System.Windows.Forms 
  /// Imports QUAVANIA.Views.Gantt.Data
  /// Imports QUAVANIA.Views.Gantt.Windows.Forms
  /// 
  /// Public Class MainForm 
  /// Inherits Form 
  /// 
  ///      Public Sub New() 
  ///       Text = "Calendar View Example" 
  ///       calendar = New CalendarView()  
  ///       calendar.Dock = DockStyle.Fill 
  /// 
  ///       Dim model As New GanttModel() 
  ///       model.Add(New SchedulingActivity("T1", New TimeSpan(2, 6, 0 ,0)))  
  ///       model.Add(New SchedulingActivity("T2", New TimeSpan(2, 3, 0 ,0)))  
  ///       model.Add(New SchedulingActivity("T3", New TimeSpan(1, 4, 0 ,0)))  
  ///       model.Add(New SchedulingActivity("T4", New TimeSpan(3, 0, 0 ,0)))  
  ///       model.Add(New SchedulingActivity("T5", New TimeSpan(0, 5, 0 ,0))) 
  /// 
  ///       calendar.GanttModel = model 
  ///       Controls.Add(calendar) 
  /// End Sub 
  /// 
  ///       Protected Overrides Sub OnLoad(ByVal e As EventArgs) 
  ///         Size = New Size(350, 200) 
  ///       End Sub 
  /// 
  ///         Public Shared Sub Main(ByVal args() As String)
  ///             Application.Run(New MainForm())
  ///         End Sub
  /// 
  ///       Private calendar As CalendarView 
  /// End Class 
  /// </code>
  /// </example>
  [Designer("QUAVANIA.Views.Gantt.Windows.Forms.Design.CalendarViewDesigner")]
  [DefaultProperty("GanttModel")]
  [Description("Displays the activities in a calendar control.")]
  public class CalendarView : Control, ISupportInitialize {

    /// <summary>
    /// Keys into the control's Events handler list. Handlers are stored and looked up by the
    /// identity of these objects, so each event needs its own distinct instance.
    /// </summary>
    private static readonly object EventActivityToolTipChanged = new object();
    private static readonly object EventAlternatingBackColorChanged = new object();
    private static readonly object EventAscendingSortChanged = new object();
    private static readonly object EventAutoFitChanged = new object();
    private static readonly object EventBackgroundColorChanged = new object();
    private static readonly object EventBorderStyleChanged = new object();
    private static readonly object EventCanCreateActivityChanged = new object();
    private static readonly object EventCanEditActivitiesChanged = new object();
    private static readonly object EventCellHeaderColorChanged = new object();
    private static readonly object EventCellHeaderDateFormatChanged = new object();
    private static readonly object EventColumnWidthChanged = new object();
    private static readonly object EventCompactLayoutChanged = new object();
    private static readonly object EventCompactWeekEndChanged = new object();
    private static readonly object EventCreateActivityCursorChanged = new object();
    private static readonly object EventDayGridLineColorChanged = new object();
    private static readonly object EventDayGridLineStyleChanged = new object();
    private static readonly object EventFirstVisibleDateChanged = new object();
    private static readonly object EventFlatStyleChanged = new object();
    private static readonly object EventGanttModelChanged = new object();
    private static readonly object EventHeaderBackColorChanged = new object();
    private static readonly object EventHeaderFontChanged = new object();
    private static readonly object EventHeaderForeColorChanged = new object();
    private static readonly object EventLayoutDone = new object();
    private static readonly object EventLayoutStarted = new object();
    private static readonly object EventMoveCursorChanged = new object();
    private static readonly object EventNonWorkingBackColorChanged = new object();
    private static readonly object EventResizeCursorChanged = new object();
    private static readonly object EventResourceChanged = new object();
    private static readonly object EventRowHeightChanged = new object();
    private static readonly object EventShowEditingToolTipsChanged = new object();
    private static readonly object EventShowToolTipsChanged = new object();
    private static readonly object EventSortByChanged = new object();
    private static readonly object EventWeekGridLineColorChanged = new object();
    private static readonly object EventWeekGridLineStyleChanged = new object();


    /// <summary>
    /// Raw tooltip expression text. _activityTooltipExpression holds the parsed form, and the
    /// ActivityToolTip setter keeps the two in step.
    /// </summary>
    private string _activityTooltip;
    /// <summary>
    /// Created on the first tooltip request and then reused; its Object points at an activity only
    /// while one evaluation runs.
    /// </summary>
    private ActivityEvaluationContext _activityTooltipContext = null;
    private Expression _activityTooltipExpression = null;
    private Color _alternatingBackColor;
    /// <summary>
    /// Non-null only while a drag is past the left or right edge. StartHorizontalAutoScroll creates
    /// it, and StopHorizontalAutoScroll stops it, disposes it and clears the field.
    /// </summary>
    private ScrollRightLeftTimer _autoHScrollTimer = null;
    private ScrollUpDownTimer _autoVScrollTimer = null;
    private Color _backgroundColor;
    private CalendarViewBarStyleCollection _barStyles;
    private BorderStyle _borderStyle;
    /// <summary>
    /// Reset in OnMouseDown just before Focus() and set by WndProc on the cancel-mode message. If
    /// that message arrives during the focus change, the press starts no interaction.
    /// </summary>
    private bool _cancelInteraction = false;
    private Color _cellHeaderColor;
    private string _cellHeaderDateFormat;
    /// <summary>
    /// One Cell per visible day, indexed by days after FirstVisibleDate (0 is the top-left cell).
    /// RecomputeCellCache rebuilds it, and ClearCellCache nulls it.
    /// </summary>
    internal Cell[] _cells = null;
    private int _columnWidth;
    private Cursor _createCursor;
    private Color _dayGridLineColor;
    private GridLineStyle _dayGridLineStyle;
    /// <summary>
    /// Activities that pass the Resource filter and have a matching bar style, sorted by start
    /// time. It is null while ComputeActivitiesList runs and after it fails.
    /// </summary>
    private ActivityData[] _displayedActivities;
    /// <summary>
    /// Together with _firstScrollTime, bounds the vertical scroll range. Each scroll bar unit is
    /// one week after _firstScrollTime.
    /// </summary>
    private DateTime _endScrollTime;
    private DateTime _firstScrollTime;
    /// <summary>
    /// Raw value assigned to FirstVisibleDate. The getter always rounds it back to the first
    /// displayed day of its week, so any day of a week selects that week.
    /// </summary>
    private DateTime _firstVisibleTime;
    /// <summary>
    /// Bit set of the Flag constants below. SetFlag writes it under _flagsLock because the layout
    /// thread changes validity bits concurrently; GetFlag reads it without locking.
    /// </summary>
    private uint _flags;
    private readonly object _flagsLock = new object();
    private FlatStyle _flatStyle;
    private IGanttModel _ganttModel;
    private Color _headerBackColor;
    private Font _headerFont;
    private Color _headerForeColor;
    /// <summary>
    /// Pixels the grid is scrolled sideways. Left-to-right geometry subtracts it from x, and
    /// right-to-left geometry adds it.
    /// </summary>
    private int _horizontalOffset;
    private HScrollBar _hScrollBar;
    /// <summary>
    /// Activity being moved or resized. It is null during creation and is cleared when the edit
    /// ends.
    /// </summary>
    private IActivity _interactionActivity;
    /// <summary>
    /// The style's BarRounding captured at mouse down. GetEditionInterval uses it to put the
    /// activity's original time of day back on a day-rounded drag result.
    /// </summary>
    private bool _interactionActivityRounded;
    /// <summary>
    /// Bar slot at mouse down. The drag outline returns to it when resizing the end or when the
    /// pointer is over a cell header.
    /// </summary>
    private int _interactionInitialRow;
    /// <summary>
    /// Interval shown as a hatched outline by PaintInteraction during creation or editing, and the
    /// source of the final edit.
    /// </summary>
    private DateTimeInterval _interactionInterval;
    private int _interactionRow; // the top row
    /// <summary>
    /// Point of the last press, the origin for the column and row resize deltas.
    /// </summary>
    private Point _lastMouseDown;
    /// <summary>
    /// During editing, the date under the pointer at the previous move, so each move applies only
    /// the delta since then. During creation, it stays at the snapped press date and serves as the
    /// fixed end of the new interval.
    /// </summary>
    private DateTime _lastMoveDate;
    private Thread _layoutThread = null;
    private Point _mouseDownPos;
    private Cursor _moveCursor;
    private Color _nonWorkingBackColor;
    /// <summary>
    /// When editing, the activity's rounded start, which stays fixed while the end is dragged. When
    /// creating, the date of the pressed day cell.
    /// </summary>
    private DateTime _pivotDate;
    /// <summary>
    /// Current x of the reversible guide line drawn while a column boundary is dragged.
    /// </summary>
    private int _resizeColumnPos;
    private Cursor _resizeCursor;
    private int _resizeRowPos;
    private IResource _resource;
    private Cursor _restoreCursor;
    private int _rowHeight;
    /// <summary>
    /// Source of the time grid SnapTime rounds to. Setting SnapUnit replaces it with a one-unit
    /// DefaultTimeIterator.
    /// </summary>
    private ITimeIterator _snapController;
    private TimeUnit _snapUnit;
    private string _sortBy;
    /// <summary>
    /// Maps each displayed IActivity to its ActivityData. It is filled together with
    /// _displayedActivities so that mouse and change handlers can find an activity's style and
    /// slot.
    /// </summary>
    private Hashtable _tasksHash;
    /// <summary>
    /// Follows the model's overall time span. Its TimeRangeChanged event resets the vertical scroll
    /// bounds.
    /// </summary>
    private ActivitiesTimeRange _timeRange;
    internal ToolTip _tooltip;
    /// <summary>
    /// Activity whose text the hover tooltip currently holds. OnMouseMove compares it by reference,
    /// so the expression is evaluated again only when the pointer reaches a different activity;
    /// model and activity changes clear it.
    /// </summary>
    internal Object _tooltipObject;
    /// <summary>
    /// Three states: -1 defers to DrawUtil.UseCompatibleTextRenderingDefault, 1 means true and 0
    /// means false.
    /// </summary>
    private int _useCompatibleTextRendering = -1;
    private VScrollBar _vScrollBar;
    private Color _weekGridLineColor;
    private GridLineStyle _weekGridLineStyle;
    private WorkCalendar _workCalendar;

    /// <summary>
    /// Default tooltip expression. It shows Name, or ID when Name is empty, then start time, end
    /// time and duration, each after a label term.
    /// </summary>
    internal static string _defaultActivityToolTipFormat = "$activity + ' : ' + ((Name != '')? Name : ID) + '\\n' + "
      + "$startTime + ' : ' + StartTime + '\\n' + " 
      + "$endTime + ' : ' + EndTime+ '     ' + " 
      + "$duration + ' : ' + Duration";

    /// <summary>
    /// Pixels trimmed from a bar's side where the activity actually starts or ends inside a cell.
    /// The constructor sets it to 2.
    /// </summary>
    private readonly int horizontalTaskMargin;

    /// <summary>
    /// Pixel tolerance around a bar's end edge. A press within it counts as a click on the end,
    /// which resizes instead of moving.
    /// </summary>
    private const int activityStartDelta = 3;

    /// <summary>
    /// Set once the pointer has moved half the system drag size after a press on an empty day.
    /// Until then a press draws nothing and creates nothing.
    /// </summary>
    private const uint FlagActivityCreationStarted = 0x00400000;

    /// <summary>
    /// Cleared when a time change may reorder activities; SortActivities sets it again.
    /// </summary>
    private const uint FlagActivitySortValid = 0x00000200;

    private const uint FlagAscendingSort = 0x00001000;

    private const uint FlagAutoFit = 0x00000040;

    private const uint FlagCanCreateActivity = 0x00080000;

    private const uint FlagCanEditActivities = 0x00020000;

    /// <summary>
    /// Set when _cells matches the current first date, size and slot assignment; RecomputeCellCache
    /// sets it.
    /// </summary>
    private const uint FlagCellCacheValid = 0x00000010;

    /// <summary>
    /// The current edit started on a bar's end edge, so dragging changes the end instead of moving
    /// the whole bar.
    /// </summary>
    private const uint FlagChangingEndTime = 0x01000000;

    private const uint FlagCompactLayout = 0x00000100;

    private const uint FlagCompactWeekEnd = 0x00000400;

    private const uint FlagCreatingActivity = 0x00100000;

    /// <summary>
    /// SetTemporaryCursor has saved the original cursor in _restoreCursor, and RestoreCursor still
    /// has to put it back.
    /// </summary>
    private const uint FlagCursorNeedRestore = 0x00200000;

    private const uint FlagEditingActivity = 0x00000004;

    private const uint FlagHScrollBarVisible = 0x00000001;

    private const uint FlagInitializing = 0x00000002;

    /// <summary>
    /// Set when every ActivityData.position reflects the current list, sort order, sort settings
    /// and layout mode.
    /// </summary>
    private const uint FlagLayoutValid = 0x00000080;

    /// <summary>
    /// Set when _displayedActivities and _tasksHash match the model, resource and styles.
    /// </summary>
    private const uint FlagListOfActivitiesValid = 0x00000800;

    /// <summary>
    /// The last layout ran out of slots and merged the remaining activities into the last row.
    /// Taller rows or a new font can then fit more, so they trigger a new layout.
    /// </summary>
    private const uint FlagNonLayoutedRows = 0x00008000;

    private const uint FlagResizingColumn = 0x00002000;

    private const uint FlagResizingRow = 0x00004000;

    private const uint FlagRoundActivities = 0x00000020;

    /// <summary>
    /// Set while UpdateHorizontalScroll writes scroll bar properties, so that
    /// HandleHorizontalScroll ignores the resulting ValueChanged instead of feeding the value back.
    /// </summary>
    private const uint FlagScrollingHorizontally = 0x00800000;

    private const uint FlagShowEditingTooltips = 0x00040000;

    private const uint FlagShowTooltips = 0x00010000;

    /// <summary>
    /// Set when the bar style collection has changed since the defaults were built;
    /// ShouldSerializeBarStyles returns it.
    /// </summary>
    private const uint FlagStyleModified = 0x00000008;

    /// <summary>
    /// Areas HitTest reports. OnMouseDown starts column resize, row resize, creation or editing
    /// from the first four of these types.
    /// </summary>
    public enum HitTestType {
      ColumnHeader,
      ColumnResize,
      RowResize,
      Day,
      Activity,
      DayHeader,
      None
    }
    
    /// <summary>
    /// Number of ticks in one day (24 × 3600 × 10,000,000). It is used to turn a fraction of a
    /// cell's width into a time of day and back.
    /// </summary>
    private const long OneDay = 864000000000;

    /// <summary>
    /// Drawn in a cell's header when the cell's last bar slot does not fit below the header. Its
    /// black pixels are drawn in ForeColor.
    /// </summary>
    private static readonly Image OverflowImage = GanttResourceManager.GetImage("QUAVANIA.Views.Gantt.Windows.Forms.more.png");

    /// <summary>
    /// Gap between stacked bar slots. Slot n starts at CellHeaderHeight + n × (ActivityBarHeight +
    /// verticalTaskMargin) from the cell top.
    /// </summary>
    private readonly int verticalTaskMargin;

    /// <summary>
    /// Occurs when the ActivityToolTip property is changed on the control.
    /// </summary>
    [Description("Occurs when the ActivityToolTip property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler ActivityToolTipChanged {
      // These property-changed events keep their handlers in the control's Events list under the
      // matching key, and FireEvent raises them.
      add {
        Events.AddHandler(EventActivityToolTipChanged, value);
      }
      remove {
        Events.RemoveHandler(EventActivityToolTipChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the AlternatingBackColor property is changed on the control.
    /// </summary>
    [Description("Occurs when the AlternatingBackColor property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler AlternatingBackColorChanged {
      add {
        Events.AddHandler(EventAlternatingBackColorChanged, value);
      }
      remove {
        Events.RemoveHandler(EventAlternatingBackColorChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the AscendingSort property is changed on the control.
    /// </summary>
    [Description("Occurs when the AscendingSort property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler AscendingSortChanged {
      add {
        Events.AddHandler(EventAscendingSortChanged, value);
      }
      remove {
        Events.RemoveHandler(EventAscendingSortChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the AutoFit property is changed on the control.
    /// </summary>
    [Description("Occurs when the AutoFit property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler AutoFitChanged {
      add {
        Events.AddHandler(EventAutoFitChanged, value);
      }
      remove {
        Events.RemoveHandler(EventAutoFitChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the BackgroundColor property is changed on the control.
    /// </summary>
    [Description("Occurs when the BackgroundColor property is changed on the control.")]
    [Category("Property Changed")]
    public event System.EventHandler BackgroundColorChanged {
      add {
        Events.AddHandler(EventBackgroundColorChanged, value);
      }
      remove {
        Events.RemoveHandler(EventBackgroundColorChanged, value);
      }
    }

    /// <summary>
    /// Event fired before the time interval of an activity is changed using the mouse pointer. 
    /// </summary>
    [Description("Event fired before the time interval of an activity is changed using the mouse pointer.")]
    [Category("Behavior")]
    public event BeforeEditActivityEventHandler BeforeEditActivity;

    /// <summary>
    /// Occurs when the BorderStyle property is changed on the control.
    /// </summary>
    [Description("Occurs when the BorderStyle property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler BorderStyleChanged {
      add {
        Events.AddHandler(EventBorderStyleChanged, value);
      }
      remove {
        Events.RemoveHandler(EventBorderStyleChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the CanCreateActivities property is changed on the control.
    /// </summary>
    [Description("Occurs when the CanCreateActivities property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler CanCreateActivitiesChanged {
      add {
        Events.AddHandler(EventCanCreateActivityChanged, value);
      }
      remove {
        Events.RemoveHandler(EventCanCreateActivityChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the CanEditActivities property is changed on the control.
    /// </summary>
    [Description("Occurs when the CanEditActivities property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler CanEditActivitiesChanged {
      add {
        Events.AddHandler(EventCanEditActivitiesChanged, value);
      }
      remove {
        Events.RemoveHandler(EventCanEditActivitiesChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the CellHeaderColor property is changed on the control.
    /// </summary>
    [Description("Occurs when the CellHeaderColor property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler CellHeaderColorChanged {
      add {
        Events.AddHandler(EventCellHeaderColorChanged, value);
      }
      remove {
        Events.RemoveHandler(EventCellHeaderColorChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the CellHeaderDateFormat property is changed on the control.
    /// </summary>
    [Description("Occurs when the CellHeaderDateFormat property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler CellHeaderDateFormatChanged {
      add {
        Events.AddHandler(EventCellHeaderDateFormatChanged, value);
      }
      remove {
        Events.RemoveHandler(EventCellHeaderDateFormatChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the ColumnWidth property is changed on the control.
    /// </summary>
    [Description("Occurs when the ColumnWidth property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler ColumnWidthChanged {
      add {
        Events.AddHandler(EventColumnWidthChanged, value);
      }
      remove {
        Events.RemoveHandler(EventColumnWidthChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the CompactLayout property is changed on the control.
    /// </summary>
    [Description("Occurs when the CompactLayout property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler CompactLayoutChanged {
      add {
        Events.AddHandler(EventCompactLayoutChanged, value);
      }
      remove {
        Events.RemoveHandler(EventCompactLayoutChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the CompactWeekEnd property is changed on the control.
    /// </summary>
    [Description("Occurs when the CompactWeekEnd property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler CompactWeekEndChanged {
      add {
        Events.AddHandler(EventCompactWeekEndChanged, value);
      }
      remove {
        Events.RemoveHandler(EventCompactWeekEndChanged, value);
      }
    }

    /// <summary>
    /// Occurs when an activity is created using the mouse pointer.
    /// </summary>
    [Description("Occurs when an activity is created using the mouse pointer.")]
    [Category("Behavior")]
    public event CreateActivityEventHandler CreateActivity;

    /// <summary>
    /// Occurs when the CreateActivityCursor property is changed on the control.
    /// </summary>
    [Description("Occurs when the CreateActivityCursor property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler CreateActivityCursorChanged {
      add {
        Events.AddHandler(EventCreateActivityCursorChanged, value);
      }
      remove {
        Events.RemoveHandler(EventCreateActivityCursorChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the DayGridLineColor property is changed on the control.
    /// </summary>
    [Description("Occurs when the DayGridLineColor property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler DayGridLineColorChanged {
      add {
        Events.AddHandler(EventDayGridLineColorChanged, value);
      }
      remove {
        Events.RemoveHandler(EventDayGridLineColorChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the DayGridLineStyle property is changed on the control.
    /// </summary>
    [Description("Occurs when the DayGridLineStyle property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler DayGridLineStyleChanged {
      add {
        Events.AddHandler(EventDayGridLineStyleChanged, value);
      }
      remove {
        Events.RemoveHandler(EventDayGridLineStyleChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the FirstVisibleDate property is changed on the control.
    /// </summary>
    [Description("Occurs when the FirstVisibleDate property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler FirstVisibleDateChanged {
      add {
        Events.AddHandler(EventFirstVisibleDateChanged, value);
      }
      remove {
        Events.RemoveHandler(EventFirstVisibleDateChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the FlatStyle property is changed on the control.
    /// </summary>
    [Description("Occurs when the FlatStyle property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler FlatStyleChanged {
      add {
        Events.AddHandler(EventFlatStyleChanged, value);
      }
      remove {
        Events.RemoveHandler(EventFlatStyleChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the GanttModel property is changed on the control.
    /// </summary>
    [Description("Occurs when the GanttModel property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler GanttModelChanged {
      add {
        Events.AddHandler(EventGanttModelChanged, value);
      }
      remove {
        Events.RemoveHandler(EventGanttModelChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the HeaderBackColor property is changed on the control.
    /// </summary>
    [Description("Occurs when the HeaderBackColor property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler HeaderBackColorChanged {
      add {
        Events.AddHandler(EventHeaderBackColorChanged, value);
      }
      remove {
        Events.RemoveHandler(EventHeaderBackColorChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the HeaderFont property is changed on the control.
    /// </summary>
    [Description("Occurs when the HeaderFont property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler HeaderFontChanged {
      add {
        Events.AddHandler(EventHeaderFontChanged, value);
      }
      remove {
        Events.RemoveHandler(EventHeaderFontChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the HeaderForeColor property is changed on the control.
    /// </summary>
    [Description("Occurs when the HeaderForeColor property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler HeaderForeColorChanged {
      add {
        Events.AddHandler(EventHeaderForeColorChanged, value);
      }
      remove {
        Events.RemoveHandler(EventHeaderForeColorChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the CalendarView has finished the layout of activities. 
    /// </summary>
    [Description("Occurs when the CalendarView has finished the layout of activities.")]
    [Category("Appearance")]
    public event EventHandler LayoutDone {
      // Raised through EndLayout at the end of each layout pass. When the background thread does
      // the layout, it is posted to the UI thread with BeginInvoke.
      add {
        Events.AddHandler(EventLayoutDone, value);
      }
      remove {
        Events.RemoveHandler(EventLayoutDone, value);
      }
    }

    /// <summary>
    /// Occurs when the CalendarView starts the layout of activities. 
    /// </summary>
    [Description("Occurs when the CalendarView starts the layout of activities.")]
    [Category("Appearance")]
    public event EventHandler LayoutStarted {
      // Raised through StartLayout at the start of each layout pass, including passes that find
      // nothing to recompute.
      add {
        Events.AddHandler(EventLayoutStarted, value);
      }
      remove {
        Events.RemoveHandler(EventLayoutStarted, value);
      }
    }

    /// <summary>
    /// Occurs when the MoveCursor property is changed on the control.
    /// </summary>
    [Description("Occurs when the MoveCursor property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler MoveCursorChanged {
      add {
        Events.AddHandler(EventMoveCursorChanged, value);
      }
      remove {
        Events.RemoveHandler(EventMoveCursorChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the NonWorkingBackColor property is changed on the control.
    /// </summary>
    [Description("Occurs when the NonWorkingBackColor property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler NonWorkingBackColorChanged {
      add {
        Events.AddHandler(EventNonWorkingBackColorChanged, value);
      }
      remove {
        Events.RemoveHandler(EventNonWorkingBackColorChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the ResizeCursor property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the ResizeCursor property is changed on the control.")]
    public event EventHandler ResizeCursorChanged {
      add {
        Events.AddHandler(EventResizeCursorChanged, value);
      }
      remove {
        Events.RemoveHandler(EventResizeCursorChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the Resource property is changed on the control.
    /// </summary>
    [Description("Occurs when the Resource property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler ResourceChanged {
      add {
        Events.AddHandler(EventResourceChanged, value);
      }
      remove {
        Events.RemoveHandler(EventResourceChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the RowHeight property is changed on the control.
    /// </summary>
    [Description("Occurs when the RowHeight property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler RowHeightChanged {
      add {
        Events.AddHandler(EventRowHeightChanged, value);
      }
      remove {
        Events.RemoveHandler(EventRowHeightChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the ShowEditingToolTips property is changed on the control.
    /// </summary>
    [Description("Occurs when the ShowEditingToolTips property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler ShowEditingToolTipsChanged {
      add {
        Events.AddHandler(EventShowEditingToolTipsChanged, value);
      }
      remove {
        Events.RemoveHandler(EventShowEditingToolTipsChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the ShowTooltips property is changed on the control.
    /// </summary>
    [Description("Occurs when the ShowTooltips property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler ShowToolTipsChanged {
      add {
        Events.AddHandler(EventShowToolTipsChanged, value);
      }
      remove {
        Events.RemoveHandler(EventShowToolTipsChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the SortBy property is changed on the control.
    /// </summary>
    [Description("Occurs when the SortBy property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler SortByChanged {
      add {
        Events.AddHandler(EventSortByChanged, value);
      }
      remove {
        Events.RemoveHandler(EventSortByChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the WeekGridLineColor property is changed on the control.
    /// </summary>
    [Description("Occurs when the WeekGridLineColor property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler WeekGridLineColorChanged {
      add {
        Events.AddHandler(EventWeekGridLineColorChanged, value);
      }
      remove {
        Events.RemoveHandler(EventWeekGridLineColorChanged, value);
      }
    }

    /// <summary>
    /// Occurs when the WeekGridLineStyle property is changed on the control.
    /// </summary>
    [Description("Occurs when the WeekGridLineStyle property is changed on the control.")]
    [Category("Property Changed")]
    public event EventHandler WeekGridLineStyleChanged {
      add {
        Events.AddHandler(EventWeekGridLineStyleChanged, value);
      }
      remove {
        Events.RemoveHandler(EventWeekGridLineStyleChanged, value);
      }
    }


    /// <summary>
    /// The public constructor always creates the background layout thread.
    /// </summary>
    public CalendarView()
      : this(true) {
    }

    /// <summary>
    /// Fields are set before the layout thread starts at the very end, because LayoutCallback reads
    /// the flags, styles and scroll state. When the argument is false, no thread is created,
    /// _layoutThread stays null, and paint and HitTest lay out inline through SynchroneLayout.
    /// </summary>
    internal CalendarView(bool syncLayout) {

      _barStyles = new CalendarViewBarStyleCollection();

      _flatStyle = FlatStyle.Standard;
      _borderStyle = BorderStyle.Fixed3D;
      _sortBy = string.Empty;
      // An empty array instead of null, so the layout and cell cache code can read Length before
      // the first list is built.
      _displayedActivities = new ActivityData[0]; 
      _tasksHash = new Hashtable(); 
      _useCompatibleTextRendering = -1;
      verticalTaskMargin = 3;
      horizontalTaskMargin = 2;
      _mouseDownPos = Point.Empty;

      SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
      _moveCursor = GanttSheet.SizeAllCursor;
      _createCursor = GanttSheet.CrossCursor;
      _resizeCursor = GanttSheet.SizeECursor;
      CanEditActivities = true;
      CanCreateActivities = true;
      SnapUnit = TimeUnit.Hour;
      // Initial scroll range: from the start of the current week to 140 days (20 weeks) ahead.
      // UpdateVerticalScrollBounds replaces it once a model supplies a time range.
      _firstScrollTime = ToFirstDayOfWeek(DateTime.Now);
      _endScrollTime = DateTime.Now.AddDays(140);
      _timeRange = new ActivitiesTimeRange();
      _timeRange.TimeRangeChanged += new TimeRangeChangeEventHandler(OnTimeRangeChanged);
      _tooltip = new ToolTip();

      _activityTooltip = _defaultActivityToolTipFormat;
      _activityTooltipExpression = new Expression(_activityTooltip);


      // Starts with the list, sort and layout marked valid: with no model, the empty list is
      // already consistent, so there is nothing to compute.
      SetFlag(FlagRoundActivities, true);
      SetFlag(FlagLayoutValid, true);
      SetFlag(FlagActivitySortValid, true);
      SetFlag(FlagListOfActivitiesValid, true);
      SetFlag(FlagAscendingSort, true);

      _rowHeight = DefaultRowHeight;
      _columnWidth = 100;

      // The thread is only created here; it starts at the end of the constructor.
      if (syncLayout) {
        _layoutThread = new Thread(new ThreadStart(LayoutCallback));
        _layoutThread.IsBackground = true;
        _layoutThread.Name = "Layout Calendar";
      }
      // Handlers are attached after InitDefaultStyles fills the collection, so building the
      // defaults does not fire BarStylesCollectionChanged or mark the styles as modified.
      _barStyles.ListenToStylesModifications = true;
      InitDefaultStyles();
      _barStyles.CollectionChanged += new EventHandler(BarStylesCollectionChanged);
      _barStyles.LayoutChanged += new EventHandler(BarStylesCollectionChanged);
      _barStyles.StyleChanged += new EventHandler(BarStylesChanged);

      _firstVisibleTime = DateTime.Now;

      SetFlag(FlagInitializing, false);

      // CreateScrollBars calls UpdateVerticalScroll, which reads FirstVisibleDate, RowCount and
      // the scroll bounds, so it must follow their setup.
      CreateScrollBars();
      _dayGridLineStyle = GridLineStyle.Solid;
      _weekGridLineStyle = GridLineStyle.Solid;
      _cellHeaderDateFormat = "%d";

      ShowEditingToolTips = true;
      ShowTooltips = true;

      InitColors();

      // UpdateScroll does nothing until the window handle exists; OnCreateControl runs it again
      // then.
      UpdateScroll();

      if (_layoutThread != null) {
        _layoutThread.Start();
      }

    }

    /// <summary>
    /// Model events may arrive on another thread, so each branch posts to the UI thread with
    /// BeginInvoke when InvokeRequired. Added, moved and removed activities rebuild the whole list.
    /// A changing property goes to OnActivityPropertyChanged, which picks the narrowest
    /// invalidation. The tooltip object is cleared so the next hover evaluates the text again.
    /// </summary>
    private void ActivitiesChanged(object source, ActivitiesChangeEventArgs e) {
      _tooltipObject = null;
      switch (e.Action) {
        case ActivitiesAction.Added:
        case ActivitiesAction.Moved:
          if (InvokeRequired) {
            BeginInvoke(new MethodInvoker(InvalidateActivityList));
            break;
          }
          InvalidateActivityList();
          break;
        case ActivitiesAction.Changing:
          if (InvokeRequired) {
            BeginInvoke(new ActivitiesChangeEventHandler(OnActivityPropertyChanged), new object[] { this, e });
            break;
          }
          OnActivityPropertyChanged(this, e);
          break;
        case ActivitiesAction.Removed:
          if (InvokeRequired) {
            BeginInvoke(new MethodInvoker(InvalidateActivityList));
            break;
          }
          InvalidateActivityList();
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// A change inside a style only needs a repaint. Collection or layout changes go to
    /// BarStylesCollectionChanged instead, because they can change which style each activity gets.
    /// </summary>
    private void BarStylesChanged(object sender, EventArgs e) {
      SetFlag(FlagStyleModified, true);
      Invalidate();
    }

    /// <summary>
    /// Which style matches an activity can change, so the whole activity list is rebuilt, on the UI
    /// thread when called from elsewhere.
    /// </summary>
    private void BarStylesCollectionChanged(object sender, System.EventArgs e) {
      SetFlag(FlagStyleModified, true);

      if (InvokeRequired) {
        BeginInvoke(new MethodInvoker(InvalidateActivityList));
        return;
      }
      InvalidateActivityList();
    }

    /// <summary>
    /// Signal the beginning of the initialization of the control.
    /// </summary>
    /// <seealso cref="EndInit"/>
    /// <seealso cref="IsInitializing"/>
    public void BeginInit() {
      // Only sets the initializing flag; IsInitializing exposes it.
      if (!IsInitializing()) {
        SetFlag(FlagInitializing, true);
      }
    }

    /// <summary>
    /// A created activity must last at least three hours. For example, a drag from 09:00 to 11:00
    /// (two hours) creates nothing, and the editing tooltip receives false for it.
    /// </summary>
    private bool CanCreateActivity(DateTimeInterval interval) {
      return (interval.Duration >= TimeSpan.FromHours(3));
    }

    /// <summary>
    /// Empties each cell's list before dropping the array, so no old ActivityData stay referenced
    /// through cells that are still held elsewhere.
    /// </summary>
    private void ClearCellCache() {
      if (_cells != null) {
        int count = _cells.Length;
        for (int i = 0; i < count; i++) {
          _cells[i].tasks.Clear();
        }
        _cells = null;
      }
    }

    /// <summary>
    /// Draws a black reversible line in screen coordinates; drawing the same line again erases it.
    /// Callers therefore draw at the old position before the new one. Update() first flushes
    /// pending paints so they cannot overwrite half of the line.
    /// </summary>
    private void ColumnResizeDrawLine() {
      Update();
      ControlPaint.DrawReversibleLine(
        PointToScreen(new Point(_resizeColumnPos, 0)),
        PointToScreen(new Point(_resizeColumnPos, ClientSize.Height - HScrollBarHeight)),
        Color.Black);
    }

    /// <summary>
    /// Walks the model's activities depth first and numbers each accepted one in visit order;
    /// LayoutSorter uses that number as the default order and as its tiebreak. Thread.Sleep(0)
    /// yields the layout thread on each activity. If the model's collections change during
    /// enumeration (InvalidOperationException), the list is marked invalid, so the next layout pass
    /// builds it again.
    /// </summary>
    private void ComputeActivitiesList() {
      _displayedActivities = null;
      _tasksHash.Clear();
      try {
        ArrayList tasks = new ArrayList();
        if (GanttModel != null) {
          int id = 0;
          foreach (IActivity a in GanttModel.Activities) {
            Thread.Sleep(0);
            id = ComputeActivitiesList(a, id, tasks);
          }
        }
        _displayedActivities = (ActivityData[])tasks.ToArray(typeof(ActivityData));
        SortActivities();
        SetFlag(FlagListOfActivitiesValid, true);
      }
      catch (System.InvalidOperationException) {
        _displayedActivities = null;
        _tasksHash.Clear();
        SetFlag(FlagListOfActivitiesValid, false);
      }
    }

    /// <summary>
    /// Children are visited even when their parent is not displayed, so a child that reserves the
    /// Resource still appears under a parent that does not. The number advances only for activities
    /// that are added.
    /// </summary>
    private int ComputeActivitiesList(IActivity activity, int id, ArrayList tasks) {
      if (ShouldDisplay(activity)) {
        CalendarViewBarStyle style = GetStyle(activity);
        if (style != null) {
          ActivityData t = new ActivityData(activity, style, id++);
          tasks.Add(t);
          _tasksHash[activity] = t;
        }
      }

      foreach (IActivity child in activity.ChildActivities) {
        Thread.Sleep(0);
        id = ComputeActivitiesList(child, id, tasks);
      }
      return id;
    }

    /// <summary>
    /// Slots kept per layout: the bars that fit in one row height, plus two, with at least 10. For
    /// example, RowHeight 100 with 15-pixel bars and a 3-pixel margin gives 100/18 + 2 = 7, which
    /// is raised to 10.
    /// </summary>
    private int ComputeMaxLines() {
      return Math.Max((RowHeight / (ActivityBarHeight + verticalTaskMargin)) + 2, 10);
    }

    /// <summary>
    /// The horizontal bar reports through ValueChanged, and the vertical bar through Scroll, so the
    /// handler can see the scroll type. With the visibility flag clear, HScrollBarHeight is 0, and
    /// that is the height OnCreateControl and UpdateScrollBarVisibility give the bar.
    /// </summary>
    private void CreateScrollBars() {
      _hScrollBar = new InternalHScrollBar();
      _hScrollBar.Cursor = Cursors.Default;
      _hScrollBar.ValueChanged += new EventHandler(HandleHorizontalScroll);

      _vScrollBar = new InternalVScrollBar();
      _vScrollBar.Cursor = Cursors.Default;
      _vScrollBar.LargeChange = 0; // don't scroll more than one week at a time
      UpdateVerticalScroll();

      SetFlag(FlagHScrollBarVisible, false);
      _vScrollBar.Scroll += new ScrollEventHandler(HandleVerticalScrollBarScroll);
      Controls.AddRange(new Control[] { _vScrollBar, _hScrollBar });
    }

    /// <summary>
    /// Only a single left click on a day starts creation, and only when creation is allowed and a
    /// model is set. Nothing is drawn until the pointer passes the drag threshold. GetDate supplies
    /// the slot under the pointer for the outline, and the snapped press date becomes the fixed end
    /// of the new interval.
    /// </summary>
    private void CreatingActivityMouseDown(MouseEventArgs e, HitTestInfo hti) {
      if ((e.Button == MouseButtons.Left) && (e.Clicks == 1) && CanCreateActivities) {
        if (GanttModel != null) {
          _mouseDownPos = new Point(e.X, e.Y);

          _pivotDate = hti.Date;

          SetTemporaryCursor(CreateActivityCursor);
          _interactionActivity = null;
          bool valid;
          _lastMoveDate = GetDate(_mouseDownPos, out valid, out _interactionRow);

          _lastMoveDate = SnapTime(_lastMoveDate);
          _interactionInterval = new DateTimeInterval(_lastMoveDate, _lastMoveDate);

          SetFlag(FlagCreatingActivity, true);
          SetFlag(FlagActivityCreationStarted, false);
        }
      }
    }

    /// <summary>
    /// After the threshold, the interval spans the fixed press date and the snapped date under the
    /// pointer, in whichever order keeps start before end. With a 4 by 4 system drag size, the
    /// threshold is a 2-pixel move.
    /// </summary>
    private void CreatingActivityMouseMove(MouseEventArgs e) {
      bool interactionStarted = false;
      Point p = new Point(e.X, e.Y);
      Size dragSize = SystemInformation.DragSize;

      // interaction is started after a delay
      if (!GetFlag(FlagActivityCreationStarted)) {
        if ((Math.Abs(p.X - _mouseDownPos.X) >= (dragSize.Width / 2)) || (Math.Abs(p.Y - _mouseDownPos.Y) >= (dragSize.Height / 2))) {
          SetFlag(FlagActivityCreationStarted, true);
          interactionStarted = true;
        }
      }

      // vertical auto-scroll ?
      if (p.Y < ColumnHeaderHeight || p.Y > ClientRectangle.Height) {
        StartVerticalAutoScroll(p.Y < ColumnHeaderHeight);
      }
      else {
        StopVerticalAutoScroll();
      }

      // horizontal auto-scroll ?
      if (p.X < 0 || p.X > (ClientRectangle.Width - VScrollBarWidth)) {
        StartHorizontalAutoScroll(IsRightToLeft() ? p.X < 0 : p.X > (ClientRectangle.Width - VScrollBarWidth));
      }
      else {
        StopHorizontalAutoScroll();
      }

      if (GetFlag(FlagActivityCreationStarted)) {
        bool valid;
        int row;
        DateTime date = GetDate(p, out valid, out row);

        // update pointer shape
        SetTemporaryCursor(valid ? CreateActivityCursor : Cursors.No);

        if (valid) {
          date = SnapTime(date);
          if (date > _lastMoveDate) {
            _interactionInterval = new DateTimeInterval(_lastMoveDate, date);
          }
          else {
            _interactionInterval = new DateTimeInterval(date, _lastMoveDate);
          }
        }

        // The tooltip opens on the move that crosses the threshold, and later moves only update
        // it. Its anchor is just above the slot's top in the pressed cell, 5 pixels left of the
        // press.
        if (interactionStarted && ShowEditingToolTips) {
          Point pp = _mouseDownPos;
          pp.Y = GetCellRectangle(GetCellIndex(_pivotDate)).Y + CellHeaderHeight + _interactionRow * (ActivityBarHeight + verticalTaskMargin) - verticalTaskMargin;
          pp.X -= 5;
          EditingToolTip.ShowToolTip(this, _interactionActivity, pp, ActivityBarStyle.EditAction.FromAndToProperties, _interactionInterval, CanCreateActivity(_interactionInterval));
        }
        else if (valid) {
          EditingToolTip.Update(this, ActivityBarStyle.EditAction.FromAndToProperties, _interactionInterval, CanCreateActivity(_interactionInterval));
        }
        
        Invalidate();
      }
    }

    /// <summary>
    /// The creation state is cleared first. An activity is requested only if the drag actually
    /// started and the interval passes CanCreateActivity. Invalidate and Update run first so the
    /// outline is gone from the screen before the creation handlers run.
    /// </summary>
    private void CreatingActivityMouseUp(MouseEventArgs e) {
      if (GetFlag(FlagCreatingActivity)) {
        StopVerticalAutoScroll();
        StopHorizontalAutoScroll();

        RestoreCursor();
        EditingToolTip.HideToolTip(this);
        SetFlag(FlagCreatingActivity, false);

        if (GetFlag(FlagActivityCreationStarted)) {
          Invalidate();
          Update();
          if (CanCreateActivity(_interactionInterval)) {
            OnCreateActivity(new CreateActivityEventArgs(GanttModel, _interactionInterval, Resource));
          }
        }
      }
    }

    /// <summary>
    /// Runs when a model that is a component is disposed. Assigning null through the setter also
    /// removes the event handlers.
    /// </summary>
    private void DetachGanttModel(object source, EventArgs e) {
      GanttModel = null;
    }

    /// <summary>
    /// Stops the layout thread before base disposal. Abort raises ThreadAbortException, which
    /// LayoutCallback catches to leave its loop, and Join waits until it has ended.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (_layoutThread != null) {
        _layoutThread.Abort();
        _layoutThread.Join();
        _layoutThread = null;
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// A small step moves one week. A large step moves CellCount - 7 days, all visible weeks but
    /// one; with 4 rows, 28 cells give 21 days. ThumbPosition is handled by the caller.
    /// </summary>
    private void DoVerticalScroll(ScrollEventType type) {
      switch (type) {
        case ScrollEventType.SmallDecrement:
          FirstVisibleDate -= TimeSpan.FromDays(7);
          break;

        case ScrollEventType.SmallIncrement:
          FirstVisibleDate += TimeSpan.FromDays(7);
          break;

        case ScrollEventType.LargeDecrement:
          FirstVisibleDate -= TimeSpan.FromDays(Math.Max(0, CellCount-7)); 
          break;
        case ScrollEventType.LargeIncrement:
          FirstVisibleDate += TimeSpan.FromDays(Math.Max(0, CellCount-7));
          break;
        
        case ScrollEventType.ThumbPosition:
          break;
      }
    }

    /// <summary>
    /// Fills one day cell: background, header band, date text, and an overflow marker when not all
    /// of the cell's bar slots fit.
    /// </summary>
    private void DrawCalendarCell(Graphics g, Rectangle rect, DateTime date, bool first, Brush fore) {
      string text;
      Color color;


      bool rightToLeft = IsRightToLeft();
      // The custom format is used for every cell except the top-left cell and each first of a
      // month, and only while the format is the default "%d". For example, the top-left cell shows
      // "March 3", the next shows "4", and April 1 shows "April 1", shortened to "Apr 1" if wider
      // than the cell.
      if ((!first) && (date.Day != 1) || ((CellHeaderDateFormat != "%d"))) {
        text = date.ToString(CellHeaderDateFormat);
      }
      else {
        text = date.ToString("MMMM d");
        if (UseCompatibleTextRendering && (g.MeasureString(text, Font).Width > rect.Width)) {
            text = date.ToString("MMM d");
        }
        else if (!UseCompatibleTextRendering && (TextRenderer.MeasureText(g, text, Font).Width > rect.Width)) {
            text = date.ToString("MMM d");
        }
      }
      // Non-working days in the attached calendar take NonWorkingBackColor. Other days alternate
      // by month parity: even months use AlternatingBackColor, which falls back to BackColor while
      // unset, so by default there is no alternation.
      if (Calendar != null && !Calendar.IsWorkingDay(date)) {
        color = NonWorkingBackColor;
      }
      else {
        color = (date.Month % 2 == 0) ? AlternatingBackColor : BackColor;
      }


      Rectangle r = rect;
      r.Height++;
      r.Width++;
      // System colors use the shared system brush, which must not be disposed; only a brush
      // created here is disposed.
      Brush back = color.IsSystemColor ? SystemBrushes.FromSystemColor(color) : new SolidBrush(color);
      try {
        g.FillRectangle(back, r);
      }
      finally {
        if (!color.IsSystemColor)
          back.Dispose();
      }

      using (Brush cellBrush = new SolidBrush(CellHeaderColor)) {
        // The coloured header band is FontHeight tall, while bars start below CellHeaderHeight,
        // which is 4 pixels taller.
        g.FillRectangle(cellBrush, new Rectangle(rect.X, rect.Y, rect.Width, FontHeight));
      }
      if (UseCompatibleTextRendering) {
        StringFormat format = new StringFormat();
        format.Alignment = StringAlignment.Far;
        format.FormatFlags = StringFormatFlags.NoWrap;
       
        if (rightToLeft) {
          format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        g.DrawString(text, Font, fore, (RectangleF)rect, format);

      }
      else {
        TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;

        if (rightToLeft) {
          flags |= TextFormatFlags.RightToLeft;
        }
        else {
          flags |= TextFormatFlags.Right;
        }

        TextRenderer.DrawText(g, text, Font, rect, ForeColor, flags);

      }
      // Runs only when the layout and cell cache are valid, so the positions in the cell's list
      // are current. The list is sorted by slot, so its last entry has the deepest slot. Example:
      // cell height 100, header 17, bars 15, margin 3 gives 83 pixels; slot 4 ends at 5 × 15 + 4 ×
      // 3 = 87, so the marker is drawn.
      if (GetFlag(FlagLayoutValid) && GetFlag(FlagCellCacheValid)) {
        Cell cell = GetCell(date);
        if (cell.tasks.Count > 0) {
          int position = ((ActivityData)cell.tasks[cell.tasks.Count - 1]).position;

          if (rect.Height - CellHeaderHeight <= ((position + 1) * (ActivityBarHeight) + position * verticalTaskMargin)) {
            int imx = rect.X;
            if (rightToLeft) {
              // In right-to-left layout the marker sits at the cell's right edge instead of its
              // left.
              imx = rect.Right - OverflowImage.Width;
            }
            ColorMap map1 = new ColorMap();
            map1.OldColor = Color.Black;
            map1.NewColor = ForeColor;
            ImageAttributes attrs = new ImageAttributes();
            attrs.SetRemapTable(new ColorMap[] { map1 });
            g.DrawImage(OverflowImage, new Rectangle(imx, rect.Y + (FontHeight - OverflowImage.Height) / 2, OverflowImage.Width, OverflowImage.Height), 0, 0, OverflowImage.Width, OverflowImage.Height, GraphicsUnit.Pixel, attrs);
          }
        }
      }
    }

    /// <summary>
    /// Signals the end of the initialization of the control.
    /// </summary>
    /// <seealso cref="BeginInit"/>
    /// <seealso cref="IsInitializing"/>
    public void EndInit() {
      // Only clears the initializing flag; no pending work is replayed here.
      if (IsInitializing()) {
        SetFlag(FlagInitializing, false);
      }
    }

    private void EndLayout() {
      OnLayoutDone(EventArgs.Empty);
    }

    /// <summary>
    /// Raises an event for which exists eventually listeners.
    /// </summary>
    /// <param name="key">The event key.</param>
    /// <param name="e">The EventArgs instance.</param>
    private void FireEvent(object key, EventArgs e) {
      // Every key is registered through an EventHandler event, so the cast holds for all of them.
      EventHandler handler = (EventHandler)Events[key];
      if (handler != null) {
        handler(this, e);
      }
    }

    /// <summary>
    /// Gets the tooltip for an activity.
    /// </summary>
    /// <param name="activity">The activity for which to retrieve the tooltip.</param>
    /// <returns>Returns the tooltip for the specified activity.</returns>
    public virtual string GetActivityToolTip(IActivity activity) {
      // One evaluation context is reused for every call. Format, argument and cast errors during
      // evaluation give the text "Bad Format", and any other exception propagates. The finally
      // block detaches the activity from the context again.
      if (_activityTooltipContext == null) {
        _activityTooltipContext = new ActivityEvaluationContext(activity);
      }
      else {
        _activityTooltipContext.Object = activity;
      }
      try {
        return _activityTooltipExpression.EvalString(_activityTooltipContext);
      }
      catch (FormatException) {
        return "Bad Format";
      }
      catch (ArgumentException) {
        return "Bad Format";
      }
      catch (InvalidCastException) {
        return "Bad Format";
      }
      catch {
        throw;
      }
      finally {
        _activityTooltipContext.Object = null;
      }
    }

    /// <summary>
    /// Does not clamp: the date must be a visible day. The index is the whole days between the date
    /// and FirstVisibleDate.
    /// </summary>
    private Cell GetCell(DateTime date) {
      TimeSpan t = date - FirstVisibleDate;
      return _cells[t.Days];
    }

    /// <summary>
    /// Clamps to the visible cells: earlier dates give 0, later dates give the last cell. For
    /// example, with 28 cells a date 40 days after the first gives 27. This clamping lets bars that
    /// start before the view be drawn from the first cell.
    /// </summary>
    private int GetCellIndex(DateTime date) {
      TimeSpan t = date.Date - FirstVisibleDate;
      int daydelta = t.Days;
      if (daydelta < 0) return 0;
      if (daydelta > CellCount - 1) return CellCount - 1;
      return daydelta;
    }

    /// <summary>
    /// Maps a cell index to its rectangle: the row is index / 7 and the column is index % 7. With
    /// CompactWeekEnd the first day is Monday, so index 5 (Saturday) takes the top half of the
    /// sixth column and index 6 (Sunday) the bottom half. For RowHeight 101, Saturday is 50 pixels
    /// tall and Sunday starts 50 pixels down and is 51 tall.
    /// </summary>
    private Rectangle GetCellRectangle(int index) {
      int i = index;

      bool rightToLeft = IsRightToLeft();

      // retrieve the drawing area
      Rectangle drawingRect = GetDrawingRect();

      // compute the column and row
      int column = i % 7;

      // Compute the width, height, x and y of the cell.
      Rectangle result = new Rectangle();
      int columnw = ColumnWidth;
      int rowh = RowHeight;
      int lastRowh = rowh;

      int row = i / 7;

      if (CompactWeekEnd && column == 6) {
        if (rightToLeft) {
          // Sunday uses column - 1 so that it shares Saturday's x position in the merged column.
          result.X = drawingRect.Right - (column - 1) * columnw - LastColumnWidth;
        }
        else {
          result.X = drawingRect.X + (column - 1) * columnw;
        }
        result.Y = drawingRect.Y + row * rowh + rowh / 2;
        result.Width = LastColumnWidth;
        result.Height = rowh / 2 + rowh % 2;
      }
      else if (CompactWeekEnd && column == 5) {

        if (rightToLeft) {
          result.X = drawingRect.Right - column * columnw - LastColumnWidth;
        }
        else {
          result.X = drawingRect.X + column * columnw;
        }

        result.Y = drawingRect.Y + row * rowh;
        result.Width = LastColumnWidth;
        result.Height = rowh / 2;
      }
      else {

        // The last column takes LastColumnWidth, which absorbs the pixels left over when AutoFit
        // divides the width.
        result.Width = ((column == ColumnCount - 1) ? LastColumnWidth : columnw);
        if (rightToLeft) {
          result.X = drawingRect.Right - column * columnw - result.Width;
        }
        else {
          result.X = drawingRect.X + column * columnw;
        }

        result.Y = drawingRect.Y + row * rowh;
        result.Height = (row == RowCount - 1) ? lastRowh : rowh;

      }
      // Scrolling sideways shifts every cell by the offset, in the direction that matches the
      // layout.
      if (rightToLeft) {
        result.Offset(_horizontalOffset, 0);
      }
      else {
        result.Offset( -_horizontalOffset, 0);
      }

      return result;
    }

    private DateTime GetDate(Point p) {
      bool valid;
      int row;
      return GetDate(p, out valid, out row);
    }

    /// <summary>
    /// Scans the cells for the one containing the point; the time of day is proportional to x
    /// within that cell, and in right-to-left layout it is measured from the right edge. Example:
    /// in a 100-pixel cell, 25 pixels in gives 0.25 day, 06:00. row is the slot under the pointer,
    /// or -1 over the cell header. With no cell hit, valid is false and FirstVisibleDate is
    /// returned.
    /// </summary>
    private DateTime GetDate(Point p, out bool valid, out int row) {
      row = -1;
      valid = true;
      DateTime start = FirstVisibleDate;
      for (int i = 0; i < RowCount * 7; i++) {
        Rectangle rect = GetCellRectangle(i);
        if (rect.Contains(p)) {
          long ticks;
          if (IsRightToLeft()) {
            ticks = (long)((-(double)(p.X) + rect.Right) / rect.Width * OneDay);
          }
          else {
            ticks = (long)((double)(p.X - rect.X) / (double)rect.Width * OneDay);
          }
          start = FirstVisibleDate.AddDays(i).AddTicks(ticks);
          int y = p.Y - rect.Y - CellHeaderHeight;
          if (y >= 0) {
            row = y / (ActivityBarHeight + verticalTaskMargin);
          }
          return start;
        }
      }
      valid = false;
      return start;
    }

    private Rectangle GetDrawingRect() {
      return CellsRectangle;
    }

    /// <summary>
    /// Turns the dragged interval into the activity's new interval. A move keeps the duration and
    /// takes the dragged start; for day-rounded bars, it takes the day from the drag and the time
    /// of day from the original start. A resize keeps the start and takes the dragged end in the
    /// same way. A drag back past the start gives a zero-length interval at the pivot. The result
    /// is snapped.
    /// </summary>
    private DateTimeInterval GetEditionInterval(ActivityBarStyle.EditAction action) {
      if (action == ActivityBarStyle.EditAction.StartProperty) {
        DateTime start = _interactionInterval.Start;
        if (_interactionActivityRounded) {
          DateTime astart = _interactionActivity.StartTime;
          DateTime tmp = start.Date;
          start = tmp.AddTicks(astart.Ticks - astart.Date.Ticks);
        }
        return new DateTimeInterval(SnapTime(start), _interactionActivity.Duration);
      }
      else {
        if (_interactionInterval.Start < _pivotDate)
          return new DateTimeInterval(_pivotDate, TimeSpan.Zero);

        DateTime end = _interactionInterval.End;
        if (_interactionActivityRounded) {
          DateTime astart = _interactionActivity.EndTime;
          DateTime tmp = end.Date;
          end = tmp.AddTicks(astart.Ticks - astart.Date.Ticks);
        }
        return new DateTimeInterval(_interactionActivity.StartTime, SnapTime(end));
      }
    }

    private bool GetFlag(uint flag) {
      return (_flags & flag) != 0;
    }

    /// <summary>
    /// The square between the two scroll bars exists only when the horizontal bar is visible, since
    /// the vertical width is always the system width. It sits bottom right, or bottom left in
    /// right-to-left layout.
    /// </summary>
    private Rectangle GetRectangleBetweenScrollBars() {
      int width = VScrollBarWidth;
      int height = HScrollBarHeight;
      if ((width == 0) || (height == 0)) {
        return Rectangle.Empty;
      }
      Size size = ClientSize;
      if (!IsRightToLeft()) {
        return new Rectangle(size.Width - width, size.Height - height, width, height);
      }
      else {
        return new Rectangle(0, size.Height - height, VScrollBarWidth, HScrollBarHeight);
      }
    }

    /// <summary>
    /// Styles are tried in collection order, and the first that accepts the activity wins. Null
    /// means the activity is not displayed.
    /// </summary>
    private CalendarViewBarStyle GetStyle(IActivity activity) {
      foreach (CalendarViewBarStyle style in BarStyles) {
        if (style.Accept(activity))
          return style;
      }
      return null;
    }

    /// <summary>
    /// Values without a matching dash style map to Custom; callers skip None before calling.
    /// </summary>
    private DashStyle GridLineStyleToDash(GridLineStyle style) {
      switch (style) {
        case GridLineStyle.Solid: return DashStyle.Solid;
        case GridLineStyle.Dash: return DashStyle.Dash;
        case GridLineStyle.Dot: return DashStyle.Dot;
        case GridLineStyle.DashDot: return DashStyle.DashDot;
        case GridLineStyle.DashDotDot: return DashStyle.DashDotDot;
        default: return DashStyle.Custom;
      }
    }

    /// <summary>
    /// Ignores the ValueChanged raised while UpdateHorizontalScroll sets the bar, which would
    /// otherwise re-enter the update.
    /// </summary>
    private void HandleHorizontalScroll(object sender, EventArgs e) {
      if (!GetFlag(FlagScrollingHorizontally)) {
        _horizontalOffset = _hScrollBar.Value;
        Invalidate();
      }
    }

    /// <summary>
    /// A thumb drop selects week NewValue after _firstScrollTime; for example, 3 gives 21 days
    /// later. Other scroll types step through DoVerticalScroll, and NewValue is then replaced by
    /// the bar value that UpdateVerticalScroll has just set, so the bar shows the recomputed
    /// position.
    /// </summary>
    private void HandleVerticalScrollBarScroll(object sender, ScrollEventArgs e) {
      if (e.Type == ScrollEventType.ThumbPosition) {
        DateTime t = _firstScrollTime.Date.AddDays(e.NewValue * 7);

        FirstVisibleDate = t;
      }
      else {
        DoVerticalScroll(e.Type);
        e.NewValue = _vScrollBar.Value;
      }
    }

    /// <summary>
    /// Hit-test callback for IterateActivities: it returns true to keep iterating, and false at the
    /// first bar segment containing the point, which makes IterateActivities return that activity.
    /// </summary>
    internal class HitTestActivitiesHandler {
      public HitTestActivitiesHandler(Point point, CalendarView calendar) {
        _point = point;
        _rightToLeft = calendar.IsRightToLeft();
      }

      public bool HitTestActivity(ActivityData ad, Rectangle cellRect, Rectangle activityRect, bool drawingStart, bool drawingEnd) {
        if (!cellRect.Contains(_point))
          return true;
        if (!activityRect.Contains(_point))
          return true;

        // A click counts as on the end when the segment carries the drawingEnd flag and the point
        // is within activityStartDelta pixels of the edge: the left edge in right-to-left layout,
        // otherwise the right edge.
        if (_rightToLeft) {
          _clickAtEnd = (drawingEnd && !(Math.Abs(activityRect.X - _point.X) > activityStartDelta));
        }
        else {
          _clickAtEnd = (drawingEnd && !(Math.Abs(activityRect.Right - _point.X) > activityStartDelta));
        }

        return false;
      }

      public bool ClickAtEnd {
        get {
          return _clickAtEnd;
        }
      }

      private bool _clickAtEnd = false;
      private Point _point;
      private bool _rightToLeft;
    }

    /// <summary>
    /// Filled by HitTest. The column is set only for header and day hits, and clickAtEnd only for
    /// activity hits.
    /// </summary>
    public struct HitTestInfo {
      public DateTime Date {
        get {
          return date;
        }
      }

      public HitTestType Type {
        get {
          return type;
        }
      }

      public IActivity Activity {
        get {
          return activity;
        }
      }

      public override string ToString() {
        if (type == HitTestType.None)
          return type.ToString();
        else
          return "type: " + type + " date:" + date + " column:" + column;
      }

      internal int column;
      internal HitTestType type;
      internal IActivity activity;
      internal DateTime date;
      internal bool clickAtEnd;
    }

    /// <summary>
    /// Lays out first when no layout thread exists. It tests, in order: the column header (with
    /// resize zones at column boundaries), bars when the layout is valid, and then day cells (row
    /// and column resize borders, the day header, or the day itself). Anything else is None.
    /// </summary>
    public HitTestInfo HitTest(Point point) {
      if (IsSynchroneLayout()) {
        SynchroneLayout();
      }

      HitTestInfo result = new HitTestInfo();
      result.type = HitTestType.None;

      if (ClientRectangle.Contains(point)) {
        if (point.Y < ColumnHeaderHeight) {
          // mouse in column header
          result.type = HitTestType.ColumnHeader;

          // The column index divides the scrolled x by the column width, except that anything past
          // the last boundary is the last column. Example: width 100 and 7 columns: x 250 gives
          // column 2, and x 650 gives 6.
          point.X += _horizontalOffset;
          result.column = point.X < (ColumnCount - 1) * ColumnWidth ? point.X / ColumnWidth : ColumnCount - 1;

          // Boundaries fall at 0, then each cumulative column width; a point within 2 pixels of
          // any boundary, including the left edge, is a resize hit.
          int w = 0;
          for (int i = 0; i <= ColumnCount; i++) {
            if (Math.Abs(point.X - w) <= 2) {
              result.type = HitTestType.ColumnResize;
              break;
            }
            w += i == ColumnCount - 1 ? LastColumnWidth : ColumnWidth;
          }

        }
        else {
          Rectangle drawingRect = GetDrawingRect();

          if (drawingRect.Contains(point)) {
            // compute the column/row to know which one was clicked

            if (GetFlag(FlagLayoutValid)) {
              ValidateCellCache();

              HitTestActivitiesHandler hits = new HitTestActivitiesHandler(point, this);

              IActivity activity = IterateActivities(new IterateActivityCallback(hits.HitTestActivity));
              if (activity != null) {
                result.type = HitTestType.Activity;
                result.activity = activity;
                result.date = GetDate(point);
                result.clickAtEnd = hits.ClickAtEnd;
                return result;
              }
            }
            for (int i = 0; i < RowCount * 7; i++) {

              Rectangle rect = GetCellRectangle(i);
              if (rect.Contains(point)) {
                result.type = HitTestType.Day;

                result.date = FirstVisibleDate.AddDays(i);

                // retrieve the column
                result.column = (i % 7);
                result.column = CompactWeekEnd && result.column == 6 ? 5 : result.column;

                // detect if the click was in the top of bottom border of a day
                if ((i / 7 != 0) && ((!CompactWeekEnd || (i % 7) != 6) && (point.Y - rect.Y <= 2)) || ((!CompactWeekEnd || (i % 7) != 5) && rect.Bottom - point.Y <= 2)) {
                  result.type = HitTestType.RowResize;
                  break;
                }
                // The left border of the first column and the right border of any cell count as
                // column resize zones.
                if ((result.column != 0 && point.X - rect.X <= 2) || (rect.Right - point.X <= 2)) {
                  result.type = HitTestType.ColumnResize;
                  break;
                }

                // The strip of CellHeaderHeight at the top of a cell reports DayHeader, which
                // OnMouseDown does not act on.
                if (point.Y < rect.Y + CellHeaderHeight) {
                  result.type = HitTestType.DayHeader;
                }
                break;
              }
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// True while any mouse interaction is in progress. The mouse wheel and WndProc check it.
    /// </summary>
    private bool InInteraction() {
      return GetFlag(FlagEditingActivity)
        || GetFlag(FlagCreatingActivity)
        || GetFlag(FlagResizingColumn)
        || GetFlag(FlagResizingRow);
    }

    /// <summary>
    /// These values match the DefaultValue attributes on the colour properties. An empty
    /// AlternatingBackColor means it follows BackColor.
    /// </summary>
    private void InitColors() {
      _backgroundColor = SystemColors.AppWorkspace;
      BackColor = SystemColors.Window;
      _dayGridLineColor = SystemColors.Control;
      _weekGridLineColor = SystemColors.Control;
      _nonWorkingBackColor = SystemColors.ControlLight;
      _alternatingBackColor = Color.Empty;
      ForeColor = SystemColors.WindowText;
      _headerBackColor = SystemColors.Control;
      _headerForeColor = SystemColors.ControlText;
      _cellHeaderColor = SystemColors.Control;
    }

    private void InitDayData() {
      _cells = new Cell[CellCount];
      for (int i = 0; i < _cells.Length; i++) {
        _cells[i] = new Cell();
      }
    }

    /// <summary>
    /// Builds four default styles. GetStyle takes the first one that accepts an activity, so their
    /// order matters: unfinished activities matching Normal that end after today are pale green,
    /// finished ones are grey, unfinished ones ending by today are orange-red, and Milestone
    /// activities are brown. Today's date is fixed into the expressions when the styles are built,
    /// in invariant M/d/yyyy form.
    /// </summary>
    private void InitDefaultStyles() {
      _barStyles.Clear();
      CalendarViewBarStyle style = new CalendarViewBarStyle();
      style.FillStyle = CalendarBarFillStyle.Solid;
      style.BorderColor = SystemColors.WindowText;
      style.Color = Color.PaleGreen;
      style.StyleFor = string.Format("Normal && ((EndTime>#{0}#) && (WorkComplete<1))", DateTime.Now.ToString("M/d/yyyy", CultureInfo.InvariantCulture));
      style.ForeColor = SystemColors.WindowText;
      style.DisplayedText = "(Name==\"\"?ID:Name)+\",\"+Duration";
      _barStyles.Add(style);

      style = new CalendarViewBarStyle();
      style.FillStyle = CalendarBarFillStyle.Solid;
      style.BorderColor = SystemColors.WindowText;
      style.Color = Color.LightGray;
      style.StyleFor = "Normal && (WorkComplete==1)";
      style.ForeColor = SystemColors.WindowText;
      style.DisplayedText = "(Name==\"\"?ID:Name)+\",\"+Duration";
      _barStyles.Add(style);

      style = new CalendarViewBarStyle();
      style.FillStyle = CalendarBarFillStyle.Solid;
      style.BorderColor = SystemColors.WindowText;
      style.Color = Color.OrangeRed;
      style.StyleFor = string.Format("Normal && (EndTime<=#{0}#) && (WorkComplete<1)", DateTime.Now.ToString("M/d/yyyy", CultureInfo.InvariantCulture));
      style.ForeColor = SystemColors.WindowText;
      style.DisplayedText = "(Name==\"\"?ID:Name)+\",\"+Duration";
      _barStyles.Add(style);

      style = new CalendarViewBarStyle();
      style.FillStyle = CalendarBarFillStyle.Solid;
      style.BorderColor = Color.Brown;
      style.Color = Color.Brown;
      style.StyleFor = "Milestone";
      style.ForeColor = SystemColors.Window;
      style.DisplayedText = "Name==\"\"?ID:Name";

      _barStyles.Add(style);

      // The defaults count as unmodified, so ShouldSerializeBarStyles does not persist them.
      SetFlag(FlagStyleModified, false);
    }

    /// <summary>
    /// Clears the list bit, then everything after it through InvalidateLayout.
    /// </summary>
    private void InvalidateActivityList() {
      SetFlag(FlagListOfActivitiesValid, false);
      InvalidateLayout();
    }

    /// <summary>
    /// Clears the sort bit and everything after it; the list itself is kept.
    /// </summary>
    private void InvalidateActivityOrder() {
      SetFlag(FlagActivitySortValid, false);
      InvalidateLayout();
    }

    /// <summary>
    /// Invalidate the cell cache and forces the layout of activities.
    /// </summary>
    /// <seealso cref="InvalidateLayout"/>
    /// <seealso cref="InvalidateActivityList"/>
    private void InvalidateCellCache() {
      SetFlag(FlagCellCacheValid, false);
    }

    /// <summary>
    /// Invalidate the layout of activities.
    /// </summary>
    /// <seealso cref="InvalidateCellCache"/>
    /// <seealso cref="InvalidateActivityList"/>
    private void InvalidateLayout() {
      // Interrupt wakes the layout thread from its infinite sleep. If the thread is busy, the
      // interrupt is delivered at its next blocking call, so this invalidation still causes
      // another pass.
      SetFlag(FlagLayoutValid, false);
      InvalidateCellCache();
      if (_layoutThread != null) {
        _layoutThread.Interrupt();
      }
    }

    /// <summary>
    /// Needed when the columns are at least as wide as the space left of the vertical bar. For
    /// example, 7 × 100 = 700 against 600 - 17 = 583 shows the bar.
    /// </summary>
    private bool IsHorizontalScrollBarNeeded() {
      if (AutoFit) {
        return false;
      }
      else {
        int neededWidth = ColumnWidth * ColumnCount;
        return (ClientSize.Width - VScrollBarWidth) <= neededWidth;
      }
    }

    /// <summary>
    /// Returns true if the control is being initialized.
    /// </summary>
    /// <seealso cref="EndInit"/>
    /// <seealso cref="BeginInit"/>
    public bool IsInitializing() {
      return GetFlag(FlagInitializing);
    }

    private bool IsRightToLeft() {
      return ((RightToLeft == RightToLeft.Yes));
    }

    /// <summary>
    /// True when no layout thread exists; painting and HitTest then run SynchroneLayout themselves.
    /// </summary>
    private bool IsSynchroneLayout() {
      return (_layoutThread == null);
    }

    /// <summary>
    /// Receives each bar segment's span of cells and its bar rectangle; returning false stops the
    /// walk.
    /// </summary>
    internal delegate bool IterateActivityCallback(ActivityData ad, Rectangle cellRect, Rectangle activityRect, bool drawingStart, bool drawingEnd);

    /// <summary>
    /// Per-activity layout record: id is the visit order from ComputeActivitiesList, position is
    /// the slot from LayoutActivities, and OnActivityPropertyChanged may swap the style in place.
    /// </summary>
    internal class ActivityData {
      public ActivityData(IActivity a, CalendarViewBarStyle s, int i) {
        activity = a;
        style = s;
        id = i;
      }

      public IActivity activity;
      public int id;
      public int position;
      public CalendarViewBarStyle style;
    }

    /// <summary>
    /// Walks the cell cache and handles each bar only in the cell where it starts, clamped to the
    /// view. Each bar is split into one segment per week row (or per weekend half in compact mode),
    /// and its rectangle is trimmed by time of day at the real start and end. Painting and hit
    /// testing share this walk, so they agree on geometry.
    /// </summary>
    internal IActivity IterateActivities(IterateActivityCallback callback) {
      int cellCount = _cells.Length;
      int firstRowHeight = CellHeaderHeight;
      int taskHeight = ActivityBarHeight;
      bool rightToLeft = IsRightToLeft();

      for (int i = 0; i < cellCount; i++) {
        ArrayList tasks = _cells[i].tasks;
        int s = tasks.Count;
        if (s != 0) {
          Rectangle r = GetCellRectangle(i);

          // Draw each tasks
          for (int j = 0; j < s; j++) {
            int lastLine;
            ActivityData ad = (ActivityData)tasks[j];
            IActivity t = ad.activity;
            DateTimeInterval ti = RoundInterval(t.TimeInterval, ad.style.BarRounding);
            DateTime start = ti.Start;
            DateTime end = ti.End;
            bool startsBeforeView = start < FirstVisibleDate;
            bool endsAfterView = end.Date > LastVisibleDate;

            // Each cell's list is sorted by slot, so once one slot lies below the cell, all later
            // slots do too.
            int y = firstRowHeight + ad.position * (taskHeight + verticalTaskMargin);

            if (y > r.Height) {
              break;
            }

            // If task's starting day is the day being drawn, draws it
            if (GetCellIndex(start) == i) {

              // the last day's column which the activity overlaps
              int lastDay = GetCellIndex(end);

              // loop on activity lines
              int p = i;
              // Without compact weekend, a segment runs to the end of p's week row. With it,
              // Saturday and Sunday are separate segment ends and weekdays stop at Saturday.
              // Example: p = 9 gives lastLine 12; then p = 13 is a one-cell Sunday segment; then p
              // = 14 starts the next week.
              while (true) {

                // the current line is the week of p
                if (p % 7 == 6) {
                  lastLine = p;
                }
                else if (p % 7 == 5 && CompactWeekEnd) {
                  lastLine = p;
                }
                else if (CompactWeekEnd) {
                  lastLine = (p / 7) * 7 + 5;
                }
                else {
                  lastLine = (p / 7) * 7 + 6;
                }

                // the day to draw until
                int lastEnd = Math.Min(lastLine, lastDay);

                // get the rectangle of starting and ending days
                Rectangle rect1 = GetCellRectangle(p);
                Rectangle rect2 = GetCellRectangle(lastEnd);
                bool draw = true;
                // In compact mode a Saturday or Sunday half cell may be too short for the slot. A
                // segment ending on Saturday then ends a day earlier, or is skipped if that leaves
                // nothing; a segment starting on Saturday is skipped.
                if (CompactWeekEnd) {
                  if ((lastEnd % 7) == 5 && (y + taskHeight >= rect2.Height)) {
                    if (lastEnd -1 >= p) {        
                      lastEnd--;
                      rect2 = GetCellRectangle(lastEnd);
                    }
                    else {
                      draw = false;
                    }
                  }
                  if ((p % 7) == 5 && (y + taskHeight >= rect2.Height)) {
                    draw = false;   
                  }
                }
                if (draw) {
                  // Start and end are only marked where the activity really starts or ends inside
                  // the view, so bars continuing off screen stay open on that side.
                  bool drawingStart = p == i && !startsBeforeView;
                  bool drawingEnd = lastDay == lastEnd && !endsAfterView;

                  // After the swap, rect1 is the leftmost cell, and drawingStart and drawingEnd
                  // mean the segment's left and right sides, so the trimming below works in screen
                  // terms.
                  if (rightToLeft) {
                    Rectangle tmp = rect1;
                    rect1 = rect2;
                    rect2 = tmp;
                    bool tmpBool = drawingStart;
                    drawingStart = drawingEnd;
                    drawingEnd = tmpBool;
                  }


                  Rectangle rdst = new Rectangle(rect1.X, rect1.Y, rect2.Right - rect1.Left, rect1.Height);

                  Rectangle r1 = new Rectangle(rdst.X, rdst.Y + y, rdst.Width, taskHeight);
                  // The left side moves right by the margin plus the elapsed part of the day.
                  // Example: 100-pixel cell, start 06:00: add = 25, so the bar begins 27 pixels
                  // into the cell.
                  if (drawingStart) {
                    DateTime tmp = rightToLeft ? end : start;
                    int add = (int)((rect1.Width * tmp.Subtract(tmp.Date).Ticks) / OneDay);
                    if (rightToLeft)
                      add = rect1.Width - add;
                    r1.X += horizontalTaskMargin + add;
                    r1.Width -= horizontalTaskMargin + add;
                  }
                  // The right side loses the remaining part of the day plus the margin. Example:
                  // end 18:00 leaves 6 hours, so 25 + 2 pixels come off a 100-pixel cell.
                  if (drawingEnd) {
                    DateTime tmp = rightToLeft ? start : end;
                    int add = (int)((rect2.Width * (tmp.Date.AddDays(1) - tmp).Ticks) / OneDay);
                    if (rightToLeft)
                      add = rect2.Width - add;
                    r1.Width -= add + horizontalTaskMargin;
                  }

                  // Keeps at least one pixel, so very short activities stay visible and clickable.
                  r1.Width = Math.Max(1, r1.Width);
                  if (!callback(ad, rdst, r1, drawingStart, drawingEnd))
                    return t;
                }

                // If last day, end
                if (lastEnd == lastDay)
                  break;

                // Continue at the beginning of next cell or week
                p = lastEnd + 1;
              }
            }
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Assigns each displayed activity a vertical slot. Activities are taken in LayoutSorter order,
    /// and each Row keeps the start-sorted intervals it already holds. Compact mode takes the first
    /// row where the interval fits. Otherwise the interval goes just below the lowest row where it
    /// conflicts, so it never sits above an earlier activity it overlaps. Example: row 0 holds
    /// Monday and row 1 Wednesday; a new Wednesday bar gets row 0 in compact mode but a new row 2
    /// otherwise.
    /// </summary>
    private void LayoutActivities() {
      SetFlag(FlagNonLayoutedRows, false);
      if (_displayedActivities != null && _displayedActivities.Length != 0) {
        int maxLines = ComputeMaxLines();
        ActivityData[] sorted = new ActivityData[_displayedActivities.Length];
        _displayedActivities.CopyTo(sorted, 0);
        MergeSort.Sort(sorted, new LayoutSorter(this));
        int count = sorted.Length;
        Row[] rows = new Row[maxLines];
        int rowCount = 0;
        for (int i = 0; i < count; i++) {
          Thread.Sleep(0);
          ActivityData ad = sorted[i];
          DateTimeInterval interval = RoundInterval(ad.activity.TimeInterval, ad.style.BarRounding);
          int insertIndex = -1;
          int rowIndex;
          if (CompactLayout) {
            // first row where the activity fits
            rowIndex = rowCount;
            for (int j = 0; j < rowCount; j++) {
              Thread.Sleep(0);
              if (rows[j].CanInsert(interval, out insertIndex)) {
                rowIndex = j;
                break;
              }
            }
          }
          else {
            // the row below the last row where the activity does not fit
            rowIndex = 0;
            // If no row conflicts, the loop finishes at row 0 and insertIndex keeps the index
            // CanInsert computed there.
            int lastInsertIndex = -1;
            for (int j = rowCount - 1; j >= 0; j--) {
              Thread.Sleep(0);
              if (!rows[j].CanInsert(interval, out insertIndex)) {
                rowIndex = j + 1;
                insertIndex = lastInsertIndex;
                break;
              }
              lastInsertIndex = insertIndex;
            }
          }

          bool merge = false;
          Row row;
          if (rowIndex == rowCount) {
            // When all slots are used, the activity joins the last row with merge set, and the
            // flag records that some activities have no slot of their own.
            if (rowCount == maxLines) {
              merge = true;
              SetFlag(FlagNonLayoutedRows, true);
              row = rows[rowCount - 1];
            }
            else {
              insertIndex = 0;
              row = new Row(this);
              rows[rowCount] = row;
              rowCount++;
            }
          }
          else {
            row = rows[rowIndex];
          }
          row.Add(interval, insertIndex, merge);
          ad.position = rowIndex;
        }
      }
      SetFlag(FlagLayoutValid, true);
    }

    /// <summary>
    /// Each pass posts StartLayout, rebuilds the list or only the sort as needed, lays out, posts a
    /// repaint and EndLayout, and then sleeps until InvalidateLayout interrupts it. If the list
    /// could not be built, the pass skips the sleep and starts over at once. Posts happen only once
    /// the window handle exists, and an abort ends the loop.
    /// </summary>
    private void LayoutCallback() {
      try {
        while (true) {
          try {
            if (IsHandleCreated) {
              BeginInvoke(new MethodInvoker(StartLayout));
            }
            if (!GetFlag(FlagListOfActivitiesValid)) {
              ComputeActivitiesList();
            }
            else if (!GetFlag(FlagActivitySortValid)) {
              SortActivities();
            }

            if (GetFlag(FlagListOfActivitiesValid)) {
              if (!GetFlag(FlagLayoutValid)) {
                LayoutActivities();
              }
              if (IsHandleCreated) {
                BeginInvoke(new MethodInvoker(Invalidate));
              }
              if (IsHandleCreated) {
                BeginInvoke(new MethodInvoker(EndLayout));
              }
              // wait until the layout is invalidated
              Thread.Sleep(Timeout.Infinite);
            }
          }
          catch (ThreadInterruptedException) {
          }
        }
      }
      catch (ThreadAbortException) {
      }
    }

    /// <summary>
    /// In left-to-right layout the vertical bar is at the right and the horizontal bar starts at x
    /// 0. In right-to-left layout the vertical bar is at the left and the horizontal bar starts
    /// after it. The lengths leave out the corner square.
    /// </summary>
    private void LayoutScrollBars() {
      if (_vScrollBar != null && _hScrollBar != null && IsHandleCreated) {
        Size size = ClientSize;
        _vScrollBar.SuspendLayout();
        _hScrollBar.SuspendLayout();
        if (!IsRightToLeft()) {
          _hScrollBar.Location = new Point(0, size.Height - HScrollBarHeight);
          _vScrollBar.Location = new Point(size.Width - SystemInformation.VerticalScrollBarWidth, 0);
        }
        else {
          _hScrollBar.Location = new Point(VScrollBarWidth, size.Height - HScrollBarHeight);
          _vScrollBar.Location = new Point(0, 0);
        }
        _hScrollBar.Width = Math.Max(0, size.Width - VScrollBarWidth);
        _vScrollBar.Height = Math.Max(0, size.Height - HScrollBarHeight);
        _vScrollBar.ResumeLayout();
        _hScrollBar.ResumeLayout();
      }
    }

    /// <summary>
    /// Orders activities for slot assignment: by the SortBy property when one is set, with equal
    /// values ordered by ascending id; otherwise by id. AscendingSort reverses the property order,
    /// or the id order when no property is used. The property is resolved once, from the first
    /// activity compared. Values that are not IComparable, that are null, or that differ in type
    /// throw InvalidCastException.
    /// </summary>
    private class LayoutSorter : IComparer {
      public LayoutSorter(CalendarView cal) {
        this.calendar = cal;
        this.ascending = cal.AscendingSort;
      }

      public int Compare(object x, object y) {
        ActivityData ax = (ActivityData)x;
        ActivityData ay = (ActivityData)y;
        if (!sortPropset) {
          if (calendar.SortBy.Length != 0) {
            sortProp = TypeDescriptor.GetProperties(ax.activity)[calendar.SortBy];
          }
          sortPropset = true;
        }

        if (sortProp != null) {
          object propx = sortProp.GetValue(ax.activity);
          object propy = sortProp.GetValue(ay.activity);
          if (!(propx is IComparable) || propy == null || propy.GetType() != propx.GetType()) {
            throw new InvalidCastException("Cannot compare objects of different types !");
          }
          int propres = ((IComparable)propx).CompareTo(propy);
          if (propres == 0) {
            return ax.id.CompareTo(ay.id);
          }
          else {
            return ascending ? propres : -propres;
          }
        }
        else {
          int idres = ax.id.CompareTo(ay.id);
          return (ascending ? idres : -idres);
        }

      }

      private bool ascending;
      private CalendarView calendar;
      private PropertyDescriptor sortProp;
      private bool sortPropset;
    }

    /// <summary>
    /// Paint callback for IterateActivities. It creates a fill brush, border pen and text brush
    /// again each time the style changes from the previous segment.
    /// </summary>
    internal class PaintActivitiesHandler : IDisposable {
      public PaintActivitiesHandler(Graphics graphics, CalendarView calendar) {
        _useCompatibleTextRendering = calendar.UseCompatibleTextRendering;
        _graphics = graphics;
        _font = calendar.Font;
        if (_useCompatibleTextRendering) {
          _format = new StringFormat();
          _format.Alignment = StringAlignment.Center;
          _format.LineAlignment = StringAlignment.Center;
        }

      }

      public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
      }

      protected virtual void Dispose(bool disposing) {
        if (disposing) {
          if (_format != null)
            _format.Dispose();
          if (_barback != null)
            _barback.Dispose();
          if (_textBrush != null)
            _textBrush.Dispose();
          if (_barBorderPen != null)
            _barBorderPen.Dispose();
        }
      }

      /// <summary>
      /// The clip is limited to the segment's span of cells, so the fill, border and text stay
      /// inside the week row. The fill is one pixel wider because DrawRectangle covers one more
      /// pixel column than FillRectangle for the same rectangle.
      /// </summary>
      public bool IterateActivity(ActivityData ad, Rectangle cellRect, Rectangle activityRect, bool drawingStart, bool drawingEnd) {

        CalendarViewBarStyle style = ad.style;
        if (!ReferenceEquals(_oldStyle, style)) {
          _oldStyle = style;
          _barback = style.FillStyle != CalendarBarFillStyle.Solid ?
            (Brush)new HatchBrush(style.HatchStyle, style.Color, style.HatchBackColor) :
            new SolidBrush(style.Color);

          _barBorderPen = new Pen(style.BorderColor);
          _textBrush = new SolidBrush(style.ForeColor);

        }
        Region oldClip = null;


        oldClip = _graphics.Clip;
        _graphics.SetClip(cellRect);
        try {
          activityRect.Width++;
          _graphics.FillRectangle(_barback, activityRect);
          activityRect.Width--;
          // A closed frame only when both ends are in this segment. Otherwise the top and bottom
          // edges are drawn, plus the side or sides where the activity really starts or ends.
          if (drawingStart & drawingEnd) {
            _graphics.DrawRectangle(_barBorderPen, activityRect);
          }
          else {

            _graphics.DrawLine(_barBorderPen, activityRect.X, activityRect.Y, activityRect.Right, activityRect.Y);
            _graphics.DrawLine(_barBorderPen, activityRect.X, activityRect.Bottom, activityRect.Right, activityRect.Bottom);

            if (drawingStart) {
              _graphics.DrawLine(_barBorderPen, activityRect.X, activityRect.Y, activityRect.X, activityRect.Bottom);
            }

            if (drawingEnd) {
              _graphics.DrawLine(_barBorderPen, activityRect.Right, activityRect.Y, activityRect.Right, activityRect.Bottom);
            }
          }

          if (_useCompatibleTextRendering) {
            _graphics.DrawString(style.GetText(ad.activity), _font, _textBrush, (RectangleF)activityRect, _format);
          }
          else {
            TextRenderer.DrawText(_graphics, style.GetText(ad.activity), _font, activityRect, style.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
          }

        }
        finally {
          _graphics.Clip = oldClip;
        }

        // Always true, so painting visits every segment.
        return true;
      }

      private Brush _barback;
      private Pen _barBorderPen;
      private Font _font;
      private StringFormat _format;
      private Graphics _graphics;
      private CalendarViewBarStyle _oldStyle;
      private Brush _textBrush;
      private bool _useCompatibleTextRendering;
    }

    /// <summary>
    /// Activities overlapping one visible day, sorted by slot after RecomputeCellCache.
    /// </summary>
    internal sealed class Cell {
      public ArrayList tasks = new ArrayList();
    }

    private class PositionComparer : IComparer {
      public int Compare(object x, object y) {
        int p1 = ((ActivityData)x).position;
        int p2 = ((ActivityData)y).position;
        if (p1 == p2)
          return 0;

        return p1 < p2 ? -1 : 1;
      }
    }

    /// <summary>
    /// One layout slot: intervals sorted by start and not overlapping each other, so a binary
    /// search by start finds a new interval's place.
    /// </summary>
    private sealed class Row : IComparer {
      public Row(CalendarView cal) {
        this.cal = cal;
      }

      /// <summary>
      /// An empty row simply takes the interval. A normal add inserts at the index CanInsert
      /// returned. A merge combines the interval with an overlapping predecessor and every
      /// overlapping successor into one span, or drops it when an existing interval already
      /// contains it, so the row stays sorted and disjoint.
      /// </summary>
      public void Add(DateTimeInterval act, int insertIndex, bool merge) {
        if (tasks.Count == 0) {
          tasks.Add(act);
        }
        else if (!merge) {
          tasks.Insert(insertIndex, act);
        }
        else {
          // look for a busy activity just before activity
          DateTimeInterval newact;
          int beginIndex;
          int index = tasks.BinarySearch(act, this);
          if (index < 0) {
            index = ~index;
            if (index != 0) {
              DateTimeInterval before = (DateTimeInterval)tasks[index - 1];
              if (before.Contains(act))
                return;
              if (before.Overlaps(act)) {
                newact = new DateTimeInterval(before.Start, act.End);
                beginIndex = index - 1;
              }
              else {
                newact = act;
                beginIndex = index;
              }
            }
            else {
              newact = act;
              beginIndex = 0;
            }
          }
          else {
            DateTimeInterval indexact = (DateTimeInterval)tasks[index];
            if (indexact.Contains(act))
              return;
            if (indexact.Overlaps(act)) {
              newact = new DateTimeInterval(indexact.Start, act.End);
              beginIndex = index;
            }
            else {
              newact = act;
              beginIndex = index + 1;
            }
            index++;
          }

          // merge the following activities that overlap
          int i = index;
          for (; i < tasks.Count; i++) {
            DateTimeInterval t = (DateTimeInterval)tasks[i];
            if (!t.Overlaps(newact))
              break;
            newact.Union(t);
          }
          int endIndex = i;
          tasks.RemoveRange(beginIndex, endIndex - beginIndex);
          tasks.Insert(beginIndex, newact);

        }
      }

      /// <summary>
      /// An identical start conflicts. Otherwise the interval fits if it ends no later than the
      /// next one starts and starts no earlier than the previous one ends, so touching intervals
      /// fit. Example: with 08–12 and 14–18 held, 12–14 fits at index 1. Daily bars never touch,
      /// because RoundInterval ends them one tick before midnight.
      /// </summary>
      public bool CanInsert(DateTimeInterval interval, out int insertIndex) {
        insertIndex = 0;
        if (tasks.Count == 0)
          return true;
        int index = tasks.BinarySearch(interval, this);
        if (index >= 0)
          return false;
        index = ~index;
        if (index != tasks.Count) {
          DateTimeInterval after = (DateTimeInterval)tasks[index];
          if (interval.End > after.Start)
            return false;
        }

        if (index != 0) {
          DateTimeInterval before = (DateTimeInterval)tasks[index - 1];
          if (interval.Start < before.End)
            return false;
        }
        insertIndex = index;
        return true;
      }

      public int Compare(object x, object y) {
        DateTimeInterval t1 = (DateTimeInterval)x;
        DateTimeInterval t2 = (DateTimeInterval)y;
        return t1.Start.CompareTo(t2.Start);
      }

      public ArrayList tasks = new ArrayList();

      private CalendarView cal;
    }

    /// <summary>
    /// Each tick, every 250 ms as set by StartHorizontalAutoScroll, shifts the view one column
    /// width; UpdateHorizontalScroll clamps the result.
    /// </summary>
    private class ScrollRightLeftTimer : System.Windows.Forms.Timer {
      public ScrollRightLeftTimer(CalendarView v) {
        this.v = v;
      }

      protected override void OnTick(EventArgs e) {
        if (right) {
          v._horizontalOffset += v.ColumnWidth;
        }
        else {
          v._horizontalOffset -= v.ColumnWidth;
        }
        v.UpdateHorizontalScroll();
      }

      internal bool right = false;
      private CalendarView v;
    }

    /// <summary>
    /// Each tick moves the view one week, earlier when up is set.
    /// </summary>
    private class ScrollUpDownTimer : System.Windows.Forms.Timer {

      public ScrollUpDownTimer(CalendarView v) {
        this.v = v;
      }

      protected override void OnTick(EventArgs e) {
        v.FirstVisibleDate = v.FirstVisibleDate.AddDays(up ? -7 : 7);
      }

      internal bool up = false;

      private CalendarView v;
    }



    /// <summary>
    /// Start-time order used by SortActivities; RecomputeCellCache relies on it to stop early.
    /// </summary>
    private class StartTimeComparer : IComparer {
      public int Compare(object x, object y) {
        DateTime t1 = ((ActivityData)x).activity.StartTime;
        DateTime t2 = ((ActivityData)y).activity.StartTime;
        return t1.CompareTo(t2);
      }
    }

    /// <summary>
    /// Auto-scrolls like creation, then applies the tick difference between the pointer's date and
    /// the previous one. A move shifts the start and follows the pointer's slot. A resize moves the
    /// end and keeps the initial slot. Once a resize drags the end before the pivot, the interval
    /// becomes [end, pivot] and _lastMoveDate is pinned to the pivot, so the next move places the
    /// end exactly at the pointer's date. Outside every cell only the cursor changes.
    /// </summary>
    private void MovingActivityMouseMove(MouseEventArgs e) {
      bool valid;
      int row;
      Point p = new Point(e.X, e.Y);

      // vertical auto-scroll ?
      if (p.Y < ColumnHeaderHeight || p.Y > ClientRectangle.Height) {
        StartVerticalAutoScroll(p.Y < ColumnHeaderHeight);
      }
      else {
        StopVerticalAutoScroll();
      }

      // horizontal auto-scroll ?
      if (p.X < 0 || p.X > (ClientRectangle.Width - VScrollBarWidth)) {
        StartHorizontalAutoScroll(IsRightToLeft() ? p.X < 0 : p.X > (ClientRectangle.Width - VScrollBarWidth));
      }
      else {
        StopHorizontalAutoScroll();
      }

      DateTime date = GetDate(p, out valid, out row);
      ActivityBarStyle.EditAction action = GetFlag(FlagChangingEndTime) ? ActivityBarStyle.EditAction.ToProperty : ActivityBarStyle.EditAction.StartProperty;
      if (valid) {
        SetTemporaryCursor(action == ActivityBarStyle.EditAction.ToProperty ? ResizeCursor : MoveCursor);
        if (row != -1 && !GetFlag(FlagChangingEndTime)) {
          _interactionRow = row;
        }
        else {
          _interactionRow = _interactionInitialRow;
        }

        if (action == ActivityBarStyle.EditAction.ToProperty) {
          DateTime end = _interactionInterval.End.AddTicks(date.Ticks - _lastMoveDate.Ticks);
          if (end <= _pivotDate) {
            _interactionInterval.SetInterval(end, _pivotDate);
            _lastMoveDate = _pivotDate;
          }
          else {
            _interactionInterval.SetInterval(_pivotDate, end);
            _lastMoveDate = date;
          }
        }
        else {
          _interactionInterval.Start = _interactionInterval.Start.AddTicks(date.Ticks - _lastMoveDate.Ticks);
          _lastMoveDate = date;
        }
        EditingToolTip.Update(this, action, GetEditionInterval(action));
        Invalidate();
      }
      else {
        SetTemporaryCursor(Cursors.No);
      }
    }

    /// <summary>
    /// Ends the drag first, then computes the new interval for the activity if it is still in the
    /// model and passes it to BeforeEditActivity. Unless the edit is cancelled or unchanged, a
    /// SchedulingActivity gets a new StartTime for a move, or for a resize a Duration equal to the
    /// working time between start and end under its own calendar or the model's. Other activities
    /// get the interval directly.
    /// </summary>
    private void MovingActivityMouseUp(MouseEventArgs e) {
      if (GetFlag(FlagEditingActivity)) {
        StopVerticalAutoScroll();
        StopHorizontalAutoScroll();
        EditingToolTip.HideToolTip(this);
        RestoreCursor();
        SetFlag(FlagEditingActivity, false);
        Invalidate();
        Update();

        if (_interactionActivity.IsInModel) {
          ActivityBarStyle.EditAction action = GetFlag(FlagChangingEndTime) ? ActivityBarStyle.EditAction.ToProperty : ActivityBarStyle.EditAction.StartProperty;
          BeforeEditActivityEventArgs args = new BeforeEditActivityEventArgs(_interactionActivity, GetEditionInterval(action), GetEditionInterval(action), null, action);
          OnBeforeEditActivity(args);
          if (!args.Cancel && args.NewTimeInterval != _interactionActivity.TimeInterval) {
            SchedulingActivity schedulingActivity = _interactionActivity as SchedulingActivity;
            if (schedulingActivity != null) {
              if (args.Action == ActivityBarStyle.EditAction.StartProperty) {
                schedulingActivity.StartTime = args.NewTimeInterval.Start;
              }
              else if (args.Action == ActivityBarStyle.EditAction.ToProperty) {
                WorkCalendar calendar = schedulingActivity.Calendar;
                if (calendar == null) {
                  calendar = schedulingActivity.GanttModel.Calendar;
                }
                TimeSpan work = calendar.WorkBetween(args.NewTimeInterval.Start, args.NewTimeInterval.End);
                schedulingActivity.Duration = work;
              }
            }
            else {
              _interactionActivity.TimeInterval = args.NewTimeInterval;
            }
          }
        }
        SetFlag(FlagChangingEndTime, false);
        _interactionActivity = null;
      }
    }

    /// <summary>
    /// Only a single left click with editing allowed. The style and slot come from _tasksHash, and
    /// the pivot is the rounded start, so an end drag stays anchored to the bar as drawn.
    /// </summary>
    private void OnActivityMouseDown(MouseEventArgs e, HitTestInfo hti) {
      if ((e.Button == MouseButtons.Left) && (e.Clicks == 1) && (CanEditActivities)) {
        _mouseDownPos = new Point(e.X, e.Y);

        if (hti.clickAtEnd) {
          SetFlag(FlagChangingEndTime, true);
          SetTemporaryCursor(ResizeCursor);
        }
        else {
          SetTemporaryCursor(MoveCursor);
        }

        _interactionActivity = hti.Activity;

        CalendarViewBarStyle style = ((ActivityData)_tasksHash[_interactionActivity]).style;

        _interactionRow = _interactionInitialRow = ((ActivityData)_tasksHash[_interactionActivity]).position;

        _interactionActivityRounded = style.BarRounding;

        _interactionInterval = RoundInterval(_interactionActivity.TimeInterval, style.BarRounding);
        _pivotDate = _interactionInterval.Start;
        _lastMoveDate = hti.Date;

        SetFlag(FlagEditingActivity, true);
        Invalidate();

        if (ShowEditingToolTips) {
          Point pp = _mouseDownPos;
          // The tooltip is anchored like the creation tooltip: just above the bar's slot in the
          // pressed day cell, 5 pixels left of the press.
          pp.Y = GetCellRectangle(GetCellIndex(hti.Date)).Y + CellHeaderHeight + _interactionRow * (ActivityBarHeight + verticalTaskMargin) - verticalTaskMargin;
          pp.X -= 5;
          EditingToolTip.ShowToolTip(this, _interactionActivity, pp, GetFlag(FlagChangingEndTime) ? ActivityBarStyle.EditAction.ToProperty : ActivityBarStyle.EditAction.StartProperty, _interactionActivity.TimeInterval);
        }

      }
    }

    /// <summary>
    /// Chooses the cheapest invalidation for a property change. The "Adjusting" property, and time
    /// changes while the activity is adjusting, are ignored. If the activity starts or stops being
    /// displayed, the list is rebuilt. A time change re-sorts, a new style is swapped in and laid
    /// out again, a change to the SortBy property is laid out again, and any other change repaints
    /// only when the activity overlaps the view.
    /// </summary>
    private void OnActivityPropertyChanged(object source, ActivitiesChangeEventArgs e) {

      if (e.Property != ("Adjusting")) {
        if (!e.TimeEvent || (!e.Activity.Adjusting)) {
          // While the list is already invalid, _tasksHash may be stale, so the list is simply
          // invalidated again.
          if (!GetFlag(FlagListOfActivitiesValid))
            InvalidateActivityList();
          else {
            IActivity a = e.Activity;
            ActivityData ad = (ActivityData)_tasksHash[a];
            CalendarViewBarStyle older = ((ad == null) ? null : ad.style);
            CalendarViewBarStyle newer = (ShouldDisplay(a) ? GetStyle(a) : null);
            if ((older != null) || (newer != null)) {
              // one of them is not null
              if ((older == null) || (newer == null)) {
                InvalidateActivityList();
              }
              else {
                if (e.TimeEvent) {
                  InvalidateActivityOrder();
                }
                else {
                  if (!ReferenceEquals(older, newer)) {
                    ad.style = newer;
                    InvalidateLayout();
                  }
                  else if (e.Property == (SortBy)) {
                    InvalidateLayout();
                  }
                  else if ((a.EndTime.Date >= FirstVisibleDate) && (a.StartTime.Date <= LastVisibleDate)) {
                    Invalidate();
                  }
                }
              }
            }
          }
        }
      }
    }


    /// <summary>
    /// Raises the ActivityToolTipChanged event.
    /// Occurs when the ActivityToolTip property is changed on the control.
    /// </summary>
    /// <param name="e">The EventArgs instance.</param>
    protected virtual void OnActivityToolTipChanged(EventArgs e) {
      FireEvent(EventActivityToolTipChanged, e);
    }


    /// <summary>
    /// Raises the AlternatingBackColorChanged event.
    /// Occurs when the AlternatingBackColor property is changed on the control.
    /// </summary>
    /// <param name="e">The EventArgs instance.</param>
    protected virtual void OnAlternatingBackColorChanged(EventArgs e) {
      FireEvent(EventAlternatingBackColorChanged, e);
    }

    protected virtual void OnAscendingSortChanged(EventArgs e) {
      FireEvent(EventAscendingSortChanged, e);
    }

    protected virtual void OnAutoFitChanged(EventArgs e) {
      FireEvent(EventAutoFitChanged, e);
    }

    protected override void OnBackColorChanged(System.EventArgs e) {
      base.OnBackColorChanged(e);
    }


    /// <summary>
    /// Raises the BackgroundColorChanged event.
    /// Occurs when the BackgroundColor property is changed on the control.
    /// </summary>
    /// <param name="e">The EventArgs instance.</param>
    protected virtual void OnBackgroundColorChanged(EventArgs e) {
      FireEvent(EventBackgroundColorChanged, e);
    }

    /// <summary>
    /// Handlers may cancel the edit or change NewTimeInterval and Action, which
    /// MovingActivityMouseUp then applies.
    /// </summary>
    protected virtual void OnBeforeEditActivity(BeforeEditActivityEventArgs e) {
      if (BeforeEditActivity != null) {
        BeforeEditActivity(this, e);
      }
    }

    protected virtual void OnBorderStyleChanged(EventArgs e) {
      FireEvent(EventBorderStyleChanged, e);
    }

    protected virtual void OnCanCreateActivitiesChanged(EventArgs e) {
      FireEvent(EventCanCreateActivityChanged, e);
    }

    protected virtual void OnCanEditActivitiesChanged(EventArgs e) {
      FireEvent(EventCanEditActivitiesChanged, e);
    }

    /// <summary>
    /// Raises the CellHeaderColorChanged event.
    /// Occurs when the CellHeaderColor property is changed on the control.
    /// </summary>
    /// <param name="e">The EventArgs instance.</param>
    protected virtual void OnCellHeaderColorChanged(EventArgs e) {
      FireEvent(EventCellHeaderColorChanged, e);
    }

    /// <summary>
    /// Raises the CellHeaderDateFormatChanged event.
    /// Occurs when the CellHeaderDateFormat property is changed on the control.
    /// </summary>
    /// <param name="e">The EventArgs instance.</param>
    protected virtual void OnCellHeaderDateFormatChanged(EventArgs e) {
      FireEvent(EventCellHeaderDateFormatChanged, e);
    }

    protected virtual void OnColumnWidthChanged(EventArgs e) {
      FireEvent(EventColumnWidthChanged, e);
    }

    protected virtual void OnCompactLayoutChanged(EventArgs e) {
      FireEvent(EventCompactLayoutChanged, e);
    }

    protected virtual void OnCompactWeekEndChanged(EventArgs e) {
      FireEvent(EventCompactWeekEndChanged, e);
    }

    /// <summary>
    /// Without handlers, the event arguments create a default activity. When any handler is
    /// attached, only the handlers run.
    /// </summary>
    protected virtual void OnCreateActivity(CreateActivityEventArgs e) {
      if (CreateActivity == null) {
        e.DefaultCreateActivity();
      }
      else {
        CreateActivity(this, e);
      }
    }

    /// <summary>
    /// Raises the CreateActivityCursorChanged event.
    /// Occurs when the CreateActivityCursor property is changed on the control.
    /// </summary>
    /// <param name="e">The EventArgs instance.</param>
    protected virtual void OnCreateActivityCursorChanged(EventArgs e) {
      FireEvent(EventCreateActivityCursorChanged, e);
    }

    /// <summary>
    /// The scroll bars get their sizes and positions here, because UpdateScroll and
    /// LayoutScrollBars do nothing before the handle exists.
    /// </summary>
    protected override void OnCreateControl() {
      base.OnCreateControl();
      _vScrollBar.Width = VScrollBarWidth;
      _hScrollBar.Height = HScrollBarHeight;

      UpdateScroll();
      LayoutScrollBars();
    }


    /// <summary>
    /// Raises the DayGridLineColorChanged event.
    /// Occurs when the DayGridLineColor property is changed on the control.
    /// </summary>
    /// <param name="e">The EventArgs instance.</param>
    protected virtual void OnDayGridLineColorChanged(EventArgs e) {
      FireEvent(EventDayGridLineColorChanged, e);
    }

    /// <summary>
    /// Raises the DayGridLineStyleChanged event.
    /// Occurs when the DayGridLineStyle property is changed on the control.
    /// </summary>
    /// <param name="e">The EventArgs instance.</param>
    protected virtual void OnDayGridLineStyleChanged(EventArgs e) {
      FireEvent(EventDayGridLineStyleChanged, e);
    }

    /// <summary>
    /// Raises the FirstVisibleDateChanged event.
    /// Occurs when the FirstVisibleDate property is changed on the control.
    /// </summary>
    /// <param name="e">The EventArgs instance.</param>
    protected virtual void OnFirstVisibleDateChanged(EventArgs e) {
      FireEvent(EventFirstVisibleDateChanged, e);
    }

    /// <summary>
    /// Raises the FlatStyleChanged event.
    /// Occurs when the FlatStyle property is changed on the control.
    /// </summary>
    /// <param name="e">The EventArgs instance.</param>
    protected virtual void OnFlatStyleChanged(EventArgs e) {
      FireEvent(EventFlatStyleChanged, e);
    }

    /// <summary>
    /// The font sets the bar height and thus how many slots fit. Existing positions are kept unless
    /// the layout is already invalid or activities were merged, which is the case where more room
    /// could change the result. While HeaderFont is unset it follows Font, so its event is raised
    /// too.
    /// </summary>
    protected override void OnFontChanged(EventArgs e) {
      base.OnFontChanged(e);
      if (!GetFlag(FlagLayoutValid) || GetFlag(FlagNonLayoutedRows)) {
        InvalidateLayout();
      }
      if (_headerFont == null) {
        OnHeaderFontChanged(EventArgs.Empty);
      }
      Invalidate();
    }

    protected virtual void OnGanttModelChanged(EventArgs e) {
      FireEvent(EventGanttModelChanged, e);
    }

    /// <summary>
    /// Raises the HeaderBackColorChanged event.
    /// Occurs when the HeaderBackColor property is changed on the control.
    /// </summary>
    /// <param name="e">The EventArgs instance.</param>
    protected virtual void OnHeaderBackColorChanged(EventArgs e) {
      FireEvent(EventHeaderBackColorChanged, e);
    }

    /// <summary>
    /// Raises the HeaderFontChanged event.
    /// Occurs when the HeaderFont property is changed on the control.
    /// </summary>
    /// <param name="e">The EventArgs instance.</param>
    protected virtual void OnHeaderFontChanged(EventArgs e) {
      FireEvent(EventHeaderFontChanged, e);
    }

    /// <summary>
    /// Raises the HeaderForeColorChanged event.
    /// Occurs when the HeaderForeColor property is changed on the control.
    /// </summary>
    /// <param name="e">The EventArgs instance.</param>
    protected virtual void OnHeaderForeColorChanged(EventArgs e) {
      FireEvent(EventHeaderForeColorChanged, e);
    }

    /// <summary>
    /// Takes a point in control coordinates. For the horizontal bar it passes the point on as a
    /// click; for the vertical bar it turns the point into a scroll type and applies it through
    /// DoVerticalScroll, as a user scroll would.
    /// </summary>
    internal void OnImageClick(Point pt) {
      if (_hScrollBar != null && GetFlag(FlagHScrollBarVisible)) {
        if (_hScrollBar.Bounds.Contains(pt)) {
          using (ScrollBarWrapper hbar = new ScrollBarWrapper(_hScrollBar)) {
            pt.Offset(-_hScrollBar.Left, -_hScrollBar.Top);
            hbar.OnClick(pt);
          }
          return;
        }
      }
      if (_vScrollBar != null) {
        if (_vScrollBar.Bounds.Contains(pt)) {
          using (ScrollBarWrapper vbar = new ScrollBarWrapper(_vScrollBar)) {
            pt.Offset(-_vScrollBar.Left, -_vScrollBar.Top);
            ScrollEventType type = vbar.HitTest(pt);
            DoVerticalScroll(type);
          }
        }
      }
    }

    /// <summary>
    /// Raises the LayoutDone event.
    /// Occurs when the CalendarView has finished the layout of activities.
    /// </summary>
    /// <param name="e">The EventArgs instance.</param>
    protected virtual void OnLayoutDone(EventArgs e) {
      FireEvent(EventLayoutDone, e);
    }

    /// <summary>
    /// Raises the LayoutStarted event.
    /// Occurs when the CalendarView starts the layout of activities.
    /// </summary>
    /// <param name="e">The EventArgs instance.</param>
    protected virtual void OnLayoutStarted(EventArgs e) {
      FireEvent(EventLayoutStarted, e);
    }

    /// <summary>
    /// Inside a top-level control, the press first takes focus; if focus is refused or a
    /// cancel-mode message arrived during the focus change, the press is ignored. Otherwise HitTest
    /// decides which interaction to start. Day headers and column headers start nothing.
    /// </summary>
    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e) {


      if (TopLevelControl != null) {
        _cancelInteraction = false;

        Focus();

        if (!Focused || _cancelInteraction) {
          return;
        }
      }

      _lastMouseDown.X = e.X;
      _lastMouseDown.Y = e.Y;
      HitTestInfo hti = HitTest(_lastMouseDown);
      switch (hti.Type) {
        case HitTestType.ColumnResize:
          ResizingColumnMouseDown(e);
          break;

        case HitTestType.RowResize:
          ResizingRowMouseDown(e);
          break;

        case HitTestType.Day:
          CreatingActivityMouseDown(e, hti);
          break;

        case HitTestType.Activity:
          OnActivityMouseDown(e, hti);
          break;

        default:
          // not handled
          break;

      }
      base.OnMouseDown(e);
    }

    /// <summary>
    /// During an interaction, moves go to its handler. Otherwise the pointer only gets hover
    /// feedback: resize cursors on borders (column borders only without AutoFit), move or resize
    /// cursors on bars, and the activity tooltip.
    /// </summary>
    protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e) {
      // resizing controls
      if (GetFlag(FlagCreatingActivity)) {
        CreatingActivityMouseMove(e);
      }
      else if (GetFlag(FlagEditingActivity)) {
        MovingActivityMouseMove(e);
      }
      else if (GetFlag(FlagResizingColumn)) {
        ResizingColumnMouseMove(e);
      }
      else if (GetFlag(FlagResizingRow)) {
        ResizingRowMouseMove(e);
      }
      else {

        HitTestInfo hti = HitTest(new Point(e.X, e.Y));
        if (!AutoFit && (hti.Type == HitTestType.ColumnResize)) {
          SetTemporaryCursor(Cursors.SizeWE);
        }
        else if (hti.Type == HitTestType.RowResize) {
          SetTemporaryCursor(Cursors.SizeNS);
        }
        else if (hti.Type == HitTestType.Activity) {
          if (CanEditActivities) {
            if (hti.clickAtEnd) {
              SetTemporaryCursor(ResizeCursor);
            }
            else {
              SetTemporaryCursor(MoveCursor);
            }
          }
          else {
            RestoreCursor();
          }
          IActivity activity = hti.Activity;

          // The tooltip text is evaluated again only when the pointer reaches a different
          // activity. The tooltip is deactivated while its text is replaced.
          if (ShowTooltips && !ReferenceEquals(_tooltipObject, activity)) {
            _tooltip.Active = false;
            _tooltip.SetToolTip(this, GetActivityToolTip(activity));

            _tooltip.Active = true;
            _tooltipObject = activity;
          }
        }
        else {
          RestoreCursor();
          _tooltip.SetToolTip(this, null);
          _tooltipObject = null;
        }
      }
      base.OnMouseMove(e);
    }

    protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e) {
      if (GetFlag(FlagCreatingActivity)) {
        CreatingActivityMouseUp(e);
      }
      else if (GetFlag(FlagEditingActivity)) {
        MovingActivityMouseUp(e);
      }
      else if (GetFlag(FlagResizingColumn)) {
        ResizingColumnMouseUp(e);
      }
      else if (GetFlag(FlagResizingRow)) {
        ResizingRowMouseUp(e);
      }

      base.OnMouseUp(e);
    }

    /// <summary>
    /// The wheel scrolls weeks only while focused and idle, so it cannot shift the view under a
    /// drag.
    /// </summary>
    protected override void OnMouseWheel(MouseEventArgs e) {
      base.OnMouseWheel(e);
      if (Focused && !InInteraction()) {
        ProcessMouseWheel(e);
      }
    }

    protected virtual void OnMoveCursorChanged(EventArgs e) {
      FireEvent(EventMoveCursorChanged, e);
    }

    /// <summary>
    /// Raises the NonWorkingBackColorChanged event.
    /// Occurs when the NonWorkingBackColor property is changed on the control.
    /// </summary>
    /// <param name="e">The EventArgs instance.</param>
    protected virtual void OnNonWorkingBackColorChanged(EventArgs e) {
      FireEvent(EventNonWorkingBackColorChanged, e);
    }

    /// <summary>
    /// Raises the Paint event.
    /// </summary>
    /// <param name="pe">A PaintEventArgs that contains the event data.</param>
    protected override void OnPaint(PaintEventArgs pe) {
      Graphics g = pe.Graphics;
      PaintColumnHeaders(g);
      PaintContent(g);
      PaintInteraction(g);
      PaintRectangleBetweenScrollBars(g);
      base.OnPaint(pe);
    }

    /// <summary>
    /// Raises the PaintBackground event.
    /// </summary>
    /// <param name="pe">A PaintEventArgs that contains the event data.</param>
    protected override void OnPaintBackground(PaintEventArgs pe) {
      // Fills the whole clip with BackgroundColor; it shows where no cell covers the client area.
      Color c = BackgroundColor;
      Brush back = c.IsSystemColor ? SystemBrushes.FromSystemColor(c) : new SolidBrush(c);
      try {
        pe.Graphics.FillRectangle(back, pe.ClipRectangle);
      }
      finally {
        if (!c.IsSystemColor)
          back.Dispose();
      }
    }

    protected virtual void OnResizeCursorChanged(EventArgs e) {
      FireEvent(EventResizeCursorChanged, e);
    }

    protected virtual void OnResourceChanged(EventArgs e) {
      FireEvent(EventResourceChanged, e);
    }

    protected virtual void OnRowHeightChanged(EventArgs e) {
      FireEvent(EventRowHeightChanged, e);
    }

    protected virtual void OnShowEditingToolTipsChanged(EventArgs e) {
      FireEvent(EventShowEditingToolTipsChanged, e);
    }

    protected virtual void OnShowToolTipsChanged(EventArgs e) {
      FireEvent(EventShowToolTipsChanged, e);
    }

    protected virtual void OnSortByChanged(EventArgs e) {
      FireEvent(EventSortByChanged, e);
    }

    /// <summary>
    /// Re-reads the system scroll bar sizes and lays the bars out again.
    /// </summary>
    protected override void OnSystemColorsChanged(EventArgs e) {
      base.OnSystemColorsChanged(e);
      if (_hScrollBar != null && _vScrollBar != null) {
        if (HScrollBarHeight != 0)
          _hScrollBar.Height = HScrollBarHeight;
        if (VScrollBarWidth != 0)
          _vScrollBar.Width = VScrollBarWidth;
        UpdateScroll();
        LayoutScrollBars();
      }
    }

    private void OnTimeRangeChanged(object sender, TimeRangeChangeEventArgs e) {
      UpdateVerticalScrollBounds();
    }

    /// <summary>
    /// Raises the WeekGridLineColorChanged event.
    /// Occurs when the WeekGridLineColor property is changed on the control.
    /// </summary>
    /// <param name="e">The EventArgs instance.</param>
    protected virtual void OnWeekGridLineColorChanged(EventArgs e) {
      FireEvent(EventWeekGridLineColorChanged, e);
    }

    /// <summary>
    /// Raises the WeekGridLineStyleChanged event.
    /// Occurs when the WeekGridLineStyle property is changed on the control.
    /// </summary>
    /// <param name="e">The EventArgs instance.</param>
    protected virtual void OnWeekGridLineStyleChanged(EventArgs e) {
      FireEvent(EventWeekGridLineStyleChanged, e);
    }

    private void OnWorkCalendarChanged(object sender, EventArgs e) {
      Invalidate();
    }

    private void OnWorkCalendarDisposed(object sender, EventArgs e) {
      Calendar = null;
    }

    /// <summary>
    /// With FlatStyle.System and visual styles available, a themed header item is drawn. Otherwise
    /// the rectangle is filled and, outside flat modes, given a raised inner border on all four
    /// sides.
    /// </summary>
    private void Paint3DRect(Graphics g, Rectangle r, Brush back) {
      // draw colored area
      VisualStyleElement element = VisualStyleElement.Header.Item.Normal;
      if (_flatStyle == System.Windows.Forms.FlatStyle.System && Application.RenderWithVisualStyles && VisualStyleRenderer.IsElementDefined(element)) {
        VisualStyleRenderer renderer = new VisualStyleRenderer(element);
        renderer.DrawBackground(g, r);
      }
      else {

        g.FillRectangle(back, r);

        if (!FlatMode) {
          ControlPaint.DrawBorder3D(g, r, Border3DStyle.RaisedInner, Border3DSide.Bottom);
          ControlPaint.DrawBorder3D(g, r, Border3DStyle.RaisedInner, Border3DSide.Left);
          ControlPaint.DrawBorder3D(g, r, Border3DStyle.RaisedInner, Border3DSide.Right);
          ControlPaint.DrawBorder3D(g, r, Border3DStyle.RaisedInner, Border3DSide.Top);
        }
      }
    }

    private void PaintActivities(Graphics g) {
      // draw the activities
      using (PaintActivitiesHandler handler = new PaintActivitiesHandler(g, this)) {
        IterateActivities(new IterateActivityCallback(handler.IterateActivity));
      }
    }

    /// <summary>
    /// Day names are measured first; if any of DayNames indices 1 to 5 (Monday to Friday), or 1 to
    /// 6 without compact weekend, is as wide as a column, every header uses the abbreviated names.
    /// The header row then starts at FirstDisplayedDay and scrolls with the offset.
    /// </summary>
    private void PaintColumnHeaders(Graphics g) {
      Rectangle r = ClientRectangle;
      r.Width = Math.Max(r.Width - VScrollBarWidth, 0);
      if (IsRightToLeft())
        r.X += _vScrollBar.Width;
      r.Height = ColumnHeaderHeight;

      // draw column headers

      int width = ColumnWidth;

      DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;
      string[] names = format.DayNames;

      for (int i = 0; i < (CompactWeekEnd ? 5 : 6); i++) {
        if (UseCompatibleTextRendering) {
          if (g.MeasureString(names[(i + 1) % 7], HeaderFont).Width >= width) {
            names = format.AbbreviatedDayNames;
            break;
          }
        }
        else if (TextRenderer.MeasureText(names[(i + 1) % 7], HeaderFont).Width >= width) {
          names = format.AbbreviatedDayNames;
          break;
        }
      }

      Brush back = new SolidBrush(HeaderBackColor);
      Brush fore = new SolidBrush(HeaderForeColor);
      Pen pen = new Pen(HeaderForeColor);
      StringFormat sf = null;
      if (UseCompatibleTextRendering) {
        sf = new StringFormat();
        sf.LineAlignment = StringAlignment.Center;
        sf.Alignment = StringAlignment.Center;
        sf.FormatFlags = StringFormatFlags.NoWrap;
      }
      int firstDay = (int)FirstDisplayedDay;
      try {
        int count = ColumnCount;
        for (int i = 0; i < count; i++) {
          int ww = (i == count - 1) ? LastColumnWidth : width;
          Rectangle r2;
          if (IsRightToLeft()) {
            // Right-to-left headers are placed from the right edge, with the offset added, to
            // match GetCellRectangle.
            r2 = new Rectangle(r.Right - (width * i) - ww + _horizontalOffset, r.Y, ww, r.Height);
          }
          else {
            r2 = new Rectangle(r.X + (width * i) - _horizontalOffset, r.Y, ww, r.Height);
          }

          Paint3DRect(g, r2, back);

          if (FlatMode) {
            g.DrawLine(pen, r2.X, r2.Bottom - 1, r2.Right, r2.Bottom - 1);
            if (i != 0) {
              g.DrawLine(pen, r2.X, r2.Y, r2.X, r2.Bottom - 1);
            }
          }


          // In compact mode the last header reads as abbreviated Saturday and Sunday joined by a
          // slash. Other headers take names at (i + firstDay) % 7; with Monday first, i = 0 gives
          // index 1, Monday.
          string text = ((i == count - 1) && CompactWeekEnd) ? (format.AbbreviatedDayNames[6] + "/" + format.AbbreviatedDayNames[0]) : names[(i + firstDay) % 7];
          if (UseCompatibleTextRendering) {
            g.DrawString(text, HeaderFont, fore, (RectangleF)r2, sf);
          }
          else {
            TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
            TextRenderer.DrawText(g, text, HeaderFont, r2, HeaderForeColor, flags);
          }
        }
      }
      finally {
        pen.Dispose();
        back.Dispose();
        fore.Dispose();
        if (sf != null) {
          sf.Dispose();
        }
      }

    }

    /// <summary>
    /// Lays out inline when there is no layout thread, then draws cell backgrounds, day and week
    /// grid lines, and finally the bars when the layout is valid.
    /// </summary>
    private void PaintContent(Graphics g) {
      if (IsSynchroneLayout()) {
        SynchroneLayout();
      }

      // DrawCalendarCell reads the cache through GetCell for the overflow marker, so it must be
      // current before the cells are drawn.
      if (GetFlag(FlagLayoutValid)) {
        ValidateCellCache();
      }

      // retrieve the drawing area
      Rectangle drawingRect = GetDrawingRect();

      // retrieve the columnCount, rowCount and dayCount
      int columnCount = ColumnCount;
      int rowCount = RowCount;

      int columnw = ColumnWidth;
      int lastColumnw = LastColumnWidth;
      int rowh = RowHeight;

      // If there is room enough, draws the column content : column day, column background, column grid eventually...
      if (rowh > 2 && columnw > 2) {
        // draws the columns content

        // start is the date of the first day displayed in left
        DateTime start = FirstVisibleDate;

        using (Brush dayForeColor = new SolidBrush(ForeColor)) {

          // draws columns content

          for (int y = 0; y < rowCount; y++) {
            for (int x = 0; x < 7; x++) {

              Rectangle cell = GetCellRectangle(y * 7 + x);

              // Draw the day rectangle only if it's visible

              if (g.IsVisible(cell)) {

                // backup the initial clip area of graphics
                Region oldClip = g.Clip;

                try {

                  g.SetClip(cell);

                  // Only the top-left cell counts as first, so it shows the month name even when
                  // it is not the first of a month.
                  DrawCalendarCell(g, cell, start, (((x == 0) && (y == 0))), dayForeColor);
                }
                finally {
                  // restore the clip
                  g.Clip = oldClip;
                }
              }

              // next day 

              start = start.Add(new TimeSpan(1, 0, 0, 0, 0));
            }
          }
        }

        // draws columns content, column by column
        if (DayGridLineStyle != GridLineStyle.None) {
          using (Pen dayGridLinePen = new Pen(_dayGridLineColor)) {
            dayGridLinePen.DashStyle = GridLineStyleToDash(DayGridLineStyle);
            // Draw the column separators
            for (int i = 0; i < columnCount; i++) {
              int xPos;
              int width = ((i == columnCount - 1) ? lastColumnw : columnw);
              if (IsRightToLeft()) {
                xPos = drawingRect.Right - (i + 1) * width + _horizontalOffset;
              }
              else {
                xPos = drawingRect.X + ((i + 1) * width) - _horizontalOffset;
              }
              g.DrawLine(dayGridLinePen, xPos, drawingRect.Y, xPos, drawingRect.Bottom);
            }
            // Compact weekend adds a short line across the merged column between Saturday and
            // Sunday. For an even RowHeight of 100, it falls 50 pixels into each row, at Sunday's
            // top edge.
            if (CompactWeekEnd) {
              for (int r = 0; r < rowCount; r++) {
                int x1, x2;
                int y = drawingRect.Y + (r + 1) * rowh - rowh / 2;
                if (IsRightToLeft()) {
                  x1 = drawingRect.Right - 5 * (columnw) + _horizontalOffset;
                  x2 = x1 - lastColumnw;
                }
                else {
                  x1 = drawingRect.X + 5 * (columnw) - _horizontalOffset;
                  x2 = x1 + lastColumnw;
                }
                g.DrawLine(dayGridLinePen, x1, y, x2, y);
              }
            }
          }
        }

        // draws rows content, line by line

        if (WeekGridLineStyle != GridLineStyle.None) {
          using (Pen weekGridLinPen = new Pen(_weekGridLineColor)) {
            weekGridLinPen.DashStyle = GridLineStyleToDash(WeekGridLineStyle);
            // Lines go only between week rows, so rowCount - 1 of them, and they span the full
            // scrolled width.
            for (int j = 0; j < rowCount - 1; j++) {
              // Draw the lines between cells
              int y = drawingRect.Y + (j + 1) * rowh;
              if (IsRightToLeft()) {
                g.DrawLine(weekGridLinPen, drawingRect.Right + _horizontalOffset, y,
                  drawingRect.Right + _horizontalOffset - columnw * (columnCount - 1) - lastColumnw, y);
              }
              else {
                g.DrawLine(weekGridLinPen, drawingRect.X - _horizontalOffset, y,
                  drawingRect.X - _horizontalOffset + columnw * (columnCount - 1) + lastColumnw, y);
              }
            }
          }
        }
      }

      if (GetFlag(FlagLayoutValid)) {
        ValidateCellCache();
        PaintActivities(g);
      }

    }

    /// <summary>
    /// Draws the interval being created or edited as a 2-pixel hatched outline, using the same
    /// segment splitting and time-of-day trimming as IterateActivities, but with
    /// _interactionInterval and _interactionRow. The outline is inset by one pixel. Nothing is
    /// drawn when the interval lies wholly outside the view.
    /// </summary>
    private void PaintInteraction(Graphics g) {
      if (GetFlag(FlagEditingActivity)
        || GetFlag(FlagCreatingActivity) && GetFlag(FlagActivityCreationStarted)) {
        // compute the row height
        int row = _interactionRow;
        int firstRowHeight = CellHeaderHeight;
        int taskHeight = ActivityBarHeight;

        DateTimeInterval ti = _interactionInterval;
        DateTime start = ti.Start;
        DateTime end = ti.End;

        if (!((start.Date > LastVisibleDate) || (end.Date < FirstVisibleDate))) {

          int y = firstRowHeight + row * (taskHeight + verticalTaskMargin);

          bool startsBeforeView = start < FirstVisibleDate;
          bool endsAfterView = end.Date > LastVisibleDate;
          int firstDay = GetCellIndex(start);
          bool rightToLeft = IsRightToLeft();

          int day = firstDay;

          int lastLine;
          int lastDay = GetCellIndex(end);

          using (Pen pen = new Pen(new HatchBrush(HatchStyle.Percent50, SystemColors.WindowText, Color.Transparent), 2)) {

            // loop on activity lines
            int p = day;

            while (true) {
              // the current line is the week of p
              if (p % 7 == 6) {
                lastLine = p;
              }
              else if (p % 7 == 5 && CompactWeekEnd) {
                lastLine = p;
              }
              else if (CompactWeekEnd) {
                lastLine = (p / 7) * 7 + 5;
              }
              else {
                lastLine = (p / 7) * 7 + 6;
              }

              // the day to draw until
              int lastEnd = Math.Min(lastLine, lastDay);

              Region oldClip = g.Clip;
              // get the rectangle of starting and ending days
              Rectangle rect1 = GetCellRectangle(p);
              Rectangle rect2 = GetCellRectangle(lastEnd);
              bool draw = true;

              if (CompactWeekEnd) {
                if ((lastEnd % 7) == 5 && (y + taskHeight >= rect2.Height)) {
                  if (lastEnd - 1 >= p) {
                    lastEnd--;
                    rect2 = GetCellRectangle(lastEnd);
                  }
                  else {
                    draw = false;
                  }
                }
                if ((p % 7) == 5 && (y + taskHeight >= rect2.Height)) {
                  draw = false;
                }
              }
              if (draw) {
                bool drawingStart = p == firstDay && !startsBeforeView;
                bool drawingEnd = lastDay == lastEnd && !endsAfterView;
                if (rightToLeft) {
                  Rectangle tmp = rect1;
                  rect1 = rect2;
                  rect2 = tmp;
                  bool tmpBool = drawingStart;
                  drawingStart = drawingEnd;
                  drawingEnd = tmpBool;
                }


                Rectangle rdst = new Rectangle(rect1.X, rect1.Y, rect2.Right - rect1.Left, rect1.Height);
                g.SetClip(rdst);

                Rectangle r1 = new Rectangle(rdst.X, rdst.Y + y, rdst.Width, taskHeight);
                if (drawingStart) {
                  DateTime tmp = rightToLeft ? end : start;
                  int add = (int)((rect1.Width * tmp.Subtract(tmp.Date).Ticks) / OneDay);
                  if (rightToLeft)
                    add = rect1.Width - add;
                  r1.X += horizontalTaskMargin + add;
                  r1.Width -= horizontalTaskMargin + add;
                }
                if (drawingEnd) {
                  DateTime tmp = rightToLeft ? start : end;
                  int add = (int)((rect2.Width * (tmp.Date.AddDays(1) - tmp).Ticks) / OneDay);
                  if (rightToLeft)
                    add = rect2.Width - add;
                  r1.Width -= add + horizontalTaskMargin;
                }
                r1.Inflate(-1, -1);
                r1.Height++;
                r1.Width = Math.Max(1, r1.Width);
                if (drawingStart && drawingEnd) {
                  g.DrawRectangle(pen, r1);
                }
                else {
                  g.DrawLine(pen, r1.X, r1.Y, r1.Right, r1.Y);
                  g.DrawLine(pen, r1.X, r1.Bottom, r1.Right, r1.Bottom);
                  if (drawingStart) {
                    g.DrawLine(pen, r1.X, r1.Y, r1.X, r1.Bottom);
                  }
                  if (drawingEnd) {
                    g.DrawLine(pen, r1.Right, r1.Y, r1.Right, r1.Bottom);
                  }
                }
                g.Clip = oldClip;
              }

              // If last day, end
              if (lastEnd == lastDay)
                break;

              // Continue at the beginning of next cell or week
              p = lastEnd + 1;
            }
          }
        }
      }
    }

    private void PaintRectangleBetweenScrollBars(Graphics g) {
      Rectangle r = GetRectangleBetweenScrollBars();

      if (!r.IsEmpty)
        g.FillRectangle(SystemBrushes.Control, r);
    }

    /// <summary>
    /// Each 120 units of wheel delta is one notch, and each scroll line is one week; a forward turn
    /// moves to earlier weeks. Example: 3 lines per notch and one forward notch gives 21 days
    /// earlier. Deltas under 120 do nothing.
    /// </summary>
    private void ProcessMouseWheel(MouseEventArgs e) {
      if (ModifierKeys == Keys.None) {
        int scrollLines = SystemInformation.MouseWheelScrollLines * (e.Delta / 120);
        FirstVisibleDate = FirstVisibleDate - new TimeSpan(scrollLines * 7, 0, 0, 0);
      }
    }

    /// <summary>
    /// Recompute the cell cache.
    /// </summary>
    private void RecomputeCellCache() {
      ClearCellCache();
      InitDayData();

      IComparer comparer;

      DateTime firstDate = FirstVisibleDate;
      DateTime lastDate = LastVisibleDate;

      // fill dayTasks
      {
        int tcount = _displayedActivities.Length;
        for (int i = 0; i < tcount; i++) {
          ActivityData ad = _displayedActivities[i];
          DateTimeInterval interval = RoundInterval(ad.activity.TimeInterval, ad.style.BarRounding);

          DateTime end = interval.End;
          DateTime start = interval.Start;

          if (end.Date >= firstDate) {
            if (start.Date > lastDate) {
              break;
            }

            // Both ends are clamped, so an activity reaching past the view fills the cells up to
            // the edge.
            for (int j = GetCellIndex(end); j >= GetCellIndex(start); j--) {
              _cells[j].tasks.Add(ad);
            }
          }
        }
      }

      comparer = new PositionComparer();
      // sort
      {
        int count = _cells.Length;
        for (int i = 0; i < count; i++) {
          MergeSort.Sort(_cells[i].tasks, comparer);
        }
      }

      SetFlag(FlagCellCacheValid, true);

    }


    /// <summary>
    /// Only matters when a Resource filters the view. Any added, changed or removed reservation on
    /// that resource rebuilds the list, and a Clear always does.
    /// </summary>
    private void ReservationsChanged(object sender, ReservationsChangeEventArgs e) {
      ReservationsAction action = e.Action;
      switch (action) {
        case ReservationsAction.Added:
        case ReservationsAction.Changed:
        case ReservationsAction.Removed:
          IResource res = Resource;
          if (res != null) {
            foreach (IReservation rs in e.Reservations) {
              if (rs.Resource == res) {
                InvalidateActivityList();
                break;
              }
            }
          }
          break;

        case ReservationsAction.Clear:
          if (Resource != null) {
            InvalidateActivityList();
          }
          break;
      }
    }

    /// <summary>
    /// The Reset and ShouldSerialize members follow the component model naming convention, which
    /// designers use to reset a property and to decide whether to persist it.
    /// </summary>
    internal void ResetActivityToolTip() {
      ActivityToolTip = _defaultActivityToolTipFormat;
    }

    private void ResetAlternatingBackColor() {
      AlternatingBackColor = Color.Empty;
    }

    public override void ResetBackColor() {
      BackColor = SystemColors.Window;
    }

    private void ResetBarStyles() {
      InitDefaultStyles();
    }

    internal void ResetCreateActivityCursor() {
      _createCursor = GanttSheet.CrossCursor;
    }

    public override void ResetForeColor() {
      ForeColor = SystemColors.WindowText;
    }

    internal void ResetMoveCursor() {
      _moveCursor = GanttSheet.SizeAllCursor;
    }

    internal void ResetResizeCursor() {
      _resizeCursor = GanttSheet.SizeECursor;
    }

    private void ResetRowHeight() {
      RowHeight = DefaultRowHeight;
    }

    /// <summary>
    /// Column resizing is refused under AutoFit, where widths come from the client size.
    /// </summary>
    private void ResizingColumnMouseDown(MouseEventArgs e) {
      if (!AutoFit && ((e.Button == MouseButtons.Left))) {
        SetFlag(FlagResizingColumn, true);
        _resizeColumnPos = e.X;
        ColumnResizeDrawLine();
      }
    }

    /// <summary>
    /// Erases the old guide line, clamps the new position so the resulting width stays at least 10,
    /// and draws the line again. Example: width 100, press at 300, pointer at 180 would give -20,
    /// so the position becomes 10 + 300 - 100 = 210, a width of 10.
    /// </summary>
    private void ResizingColumnMouseMove(MouseEventArgs e) {
      ColumnResizeDrawLine();
      _resizeColumnPos = e.X;
      int currwidth = ColumnWidth;

      if (IsRightToLeft()) {
        _resizeColumnPos = Math.Min(_resizeColumnPos, ClientSize.Width + 2);
        if ((currwidth - _resizeColumnPos + _lastMouseDown.X) < 10) {
          _resizeColumnPos = _lastMouseDown.X + currwidth - 10;
        }
      }
      else {
        _resizeColumnPos = Math.Max(_resizeColumnPos, 2);
        if ((currwidth - _lastMouseDown.X + _resizeColumnPos) < 10) {
          _resizeColumnPos = 10 + _lastMouseDown.X - currwidth;
        }
      }
      ColumnResizeDrawLine();
    }

    /// <summary>
    /// The new width is the old width plus the horizontal drag, mirrored in right-to-left layout,
    /// and at least 4. It applies to all columns, whichever border was dragged.
    /// </summary>
    private void ResizingColumnMouseUp(MouseEventArgs e) {
      if (GetFlag(FlagResizingColumn)) {
        ColumnResizeDrawLine();
        SetFlag(FlagResizingColumn, false);
        int currwidth;
        if (IsRightToLeft()) {
          currwidth = Math.Max(4, ColumnWidth - (_resizeColumnPos - _lastMouseDown.X));
        }
        else {
          currwidth = Math.Max(4, ColumnWidth + (_resizeColumnPos - _lastMouseDown.X));
        }
        ColumnWidth = currwidth;
      }
    }

    private void ResizingRowMouseDown(MouseEventArgs e) {
      if (((e.Button == MouseButtons.Left))) {
        SetFlag(FlagResizingRow, true);
        _resizeRowPos = e.Y;
        RowResizeDrawLine();
      }
    }

    /// <summary>
    /// Keeps the guide line above the horizontal bar and the resulting height between FontHeight +
    /// 10 and the space under the header. Example: RowHeight 100, press at 250, FontHeight 13: the
    /// minimum is 23, so a drag to 150 is clamped to 173.
    /// </summary>
    private void ResizingRowMouseMove(MouseEventArgs e) {
      RowResizeDrawLine();
      _resizeRowPos = Math.Min(e.Y, ClientSize.Height - HScrollBarHeight - 3);
      if ((RowHeight + _resizeRowPos - _lastMouseDown.Y) < FontHeight + 10) {
        _resizeRowPos = (FontHeight + 10) + _lastMouseDown.Y - RowHeight;
      }
      if ((RowHeight + _resizeRowPos - _lastMouseDown.Y) > ClientSize.Height - ColumnHeaderHeight - HScrollBarHeight - 3) {
        _resizeRowPos = ClientSize.Height - ColumnHeaderHeight - HScrollBarHeight - 3 + _lastMouseDown.Y - RowHeight;
      }
      RowResizeDrawLine();
    }

    /// <summary>
    /// The result is clamped again to at least 4 and to the space below the header and above the
    /// horizontal bar.
    /// </summary>
    private void ResizingRowMouseUp(MouseEventArgs e) {
      if (GetFlag(FlagResizingRow)) {
        RowResizeDrawLine();
        SetFlag(FlagResizingRow, false);
        int currheight = Math.Min(Math.Max(4, RowHeight + _resizeRowPos - _lastMouseDown.Y), ClientSize.Height - HScrollBarHeight - ColumnHeaderHeight);

        RowHeight = currheight;
      }
    }

    /// <summary>
    /// Restores only after SetTemporaryCursor has saved a cursor, so repeated calls are harmless.
    /// </summary>
    internal void RestoreCursor() {
      if (GetFlag(FlagCursorNeedRestore)) {
        SetFlag(FlagCursorNeedRestore, false);
        Cursor = _restoreCursor;
      }
    }

    /// <summary>
    /// Normalizes an activity's interval for display. A zero-length interval covers its whole day.
    /// With rounding, the interval runs from the start's day to the end of the end's day, and an
    /// end exactly at midnight belongs to the previous day. Without rounding, only a midnight end
    /// moves back one tick. Example with rounding: Mon 10:00 to Wed 00:00 becomes Mon 00:00 to one
    /// tick before Wed 00:00.
    /// </summary>
    private static DateTimeInterval RoundInterval(DateTimeInterval i, bool rounding) {
      DateTime start = i.Start;
      DateTime end = i.End;
      if (start == end) {
        start = start.Date;
        end = start.AddTicks(OneDay - 1);
        return new DateTimeInterval(start, end);
      }
      else if (rounding) {
        if (end.Date == end) {
          end = new DateTime(end.Ticks - 1);
        }
        return new DateTimeInterval(start.Date, end.Date.AddTicks(OneDay - 1));
      }
      else {
        if (end.Date == end) {
          return new DateTimeInterval(start, new DateTime(end.Ticks - 1));
        }
        else {
          return i;
        }
      }
    }

    private void RowResizeDrawLine() {
      Update();
      ControlPaint.DrawReversibleLine(
        PointToScreen(new Point(0, _resizeRowPos)),
        PointToScreen(new Point(ClientSize.Width - VScrollBarWidth, _resizeRowPos)),
        Color.Black);
    }

    /// <summary>
    /// A size change alters the row count, AutoFit widths and scroll ranges, so all are recomputed
    /// and the cell cache is rebuilt on the next paint.
    /// </summary>
    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
      base.SetBoundsCore(x, y, width, height, specified);
      UpdateScroll();
      UpdateVerticalScroll();
      LayoutScrollBars();
      InvalidateCellCache();
    }

    private void SetFlag(uint flag, bool value) {
      lock (_flagsLock) {
        if (value) {
          _flags |= flag;
        }
        else {
          _flags &= ~flag;
        }
      }
    }

    /// <summary>
    /// Set a temporary cursor for the control.
    /// </summary>
    /// <param name="c">The temporary cursor.</param>
    internal void SetTemporaryCursor(Cursor c) {
      // Saves the cursor only when no temporary cursor is active, so a chain of temporary cursors
      // still restores the original one.
      if (!GetFlag(FlagCursorNeedRestore)) {
        SetFlag(FlagCursorNeedRestore, true);
        _restoreCursor = Cursor;
      }
      Cursor = c;
    }

    /// <summary>
    /// Without a Resource every activity is shown. Otherwise an activity is shown only if one of
    /// its reservations is on that resource.
    /// </summary>
    private bool ShouldDisplay(IActivity activity) {
      IResource res = Resource;
      if (res == null)
        return true;

      foreach (IReservation rs in activity.Reservations) {
        if (rs.Resource == res) {
          return true;
        }
      }
      return false;
    }

    internal bool ShouldSerializeActivityToolTip() {
      return ActivityToolTip != _defaultActivityToolTipFormat;
    }

    private bool ShouldSerializeAlternatingBackColor() {
      return _alternatingBackColor != Color.Empty;
    }

    private bool ShouldSerializeBarStyles() {
      return GetFlag(FlagStyleModified);
    }

    internal bool ShouldSerializeCreateActivityCursor() {
      return !_createCursor.Equals(GanttSheet.CrossCursor);
    }

    private bool ShouldSerializeHeaderFont() {
      return _headerFont != null;
    }

    internal bool ShouldSerializeMoveCursor() {
      return !_moveCursor.Equals(GanttSheet.SizeAllCursor);
    }

    internal bool ShouldSerializeResizeCursor() {
      return !_resizeCursor.Equals(GanttSheet.SizeECursor);
    }

    private bool ShouldSerializeRowHeight() {
      return (RowHeight != DefaultRowHeight);
    }

    /// <summary>
    /// Rounds to the nearer of the iterator's previous and next times; on a tie the next time wins.
    /// Without an iterator, the time is returned unchanged.
    /// </summary>
    protected virtual DateTime SnapTime(DateTime time) {
      if (_snapController != null) {
        DateTime previous = _snapController.GetPreviousTime(time);
        DateTime next = _snapController.GetNextTime(time);
        TimeSpan spanp = time - previous;
        TimeSpan spann = next - time;
        return (spanp < spann) ? previous : next;
      }
      return time;
    }

    private void SortActivities() {
      MergeSort.Sort(_displayedActivities, new StartTimeComparer());
      SetFlag(FlagActivitySortValid, true);
    }

    /// <summary>
    /// Only one timer exists at a time; later calls just change its direction.
    /// </summary>
    private void StartHorizontalAutoScroll(bool right) {
      if (_autoHScrollTimer == null) {
        _autoHScrollTimer = new ScrollRightLeftTimer(this);
        _autoHScrollTimer.right = right;
        _autoHScrollTimer.Interval = 250;
        _autoHScrollTimer.Start();
      }
      else {
        _autoHScrollTimer.right = right;
      }
    }

    private void StartLayout() {
      OnLayoutStarted(EventArgs.Empty);
    }

    private void StartVerticalAutoScroll(bool up) {
      if (_autoVScrollTimer == null) {
        _autoVScrollTimer = new ScrollUpDownTimer(this);
        _autoVScrollTimer.up = up;
        _autoVScrollTimer.Interval = 250;
        _autoVScrollTimer.Start();
      }
      else {
        _autoVScrollTimer.up = up;
      }
    }

    private void StopHorizontalAutoScroll() {
      if (_autoHScrollTimer != null) {
        _autoHScrollTimer.Stop();
        _autoHScrollTimer.Dispose();
        _autoHScrollTimer = null;
      }
    }

    private void StopVerticalAutoScroll() {
      if (_autoVScrollTimer != null) {
        _autoVScrollTimer.Stop();
        _autoVScrollTimer.Dispose();
        _autoVScrollTimer = null;
      }
    }

    /// <summary>
    /// Runs the same steps as one background pass, on the calling thread, raising LayoutStarted and
    /// LayoutDone directly.
    /// </summary>
    private void SynchroneLayout() {
      StartLayout();
      if (!GetFlag(FlagListOfActivitiesValid)) {
        ComputeActivitiesList();
      }
      else if (!GetFlag(FlagActivitySortValid)) {
        SortActivities();
      }

      if (!GetFlag(FlagLayoutValid)) {
        LayoutActivities();
      }

      EndLayout();
    }
    /// <summary>
    /// Steps back to the most recent FirstDisplayedDay and drops the time. Example with Monday
    /// first: Thursday is 3 days back, and Sunday gives -1, wrapped to 6 days back.
    /// </summary>
    private DateTime ToFirstDayOfWeek(DateTime d) {
      DayOfWeek firstDay = FirstDisplayedDay;
      if (d.DayOfWeek != firstDay) { //optimisation
        int day = -((int)firstDay) + ((int)d.DayOfWeek);
        if (day < 0)
          day = 7 + day;
        d = d.AddDays(-day);
      }
      return d.Date;
    }

    /// <summary>
    /// Create an image that represents the calendar.
    /// </summary>
    public Image ToImage() {
      return ToImage(PixelFormat.Format32bppArgb);
    }

    /// <summary>
    /// Allows to create an image that represents the calendar, specifying the PixelFormat for the image.
    /// </summary>
    /// <param name="format">The pixel format to use for the image.</param>
    public virtual Image ToImage(PixelFormat format) {

      if (!IsHandleCreated) {
        CreateControl();
      }

      if (ClientSize.Width == 0 || ClientSize.Height == 0)
        return null;
      Bitmap img = new Bitmap(ClientSize.Width, ClientSize.Height, format);
      Graphics g = Graphics.FromImage(img);
      using (PaintEventArgs args = new PaintEventArgs(g, ClientRectangle)) {
        g.Clip = new Region(args.ClipRectangle);
        OnPaintBackground(args);
        OnPaint(args);

        if (_hScrollBar != null && GetFlag(FlagHScrollBarVisible)) {
          using (ScrollBarWrapper vbar = new ScrollBarWrapper(_hScrollBar)) {
            vbar.Paint(g, _hScrollBar.Location);
          }
        }
        if (_vScrollBar != null) {
          using (ScrollBarWrapper vbar = new ScrollBarWrapper(_vScrollBar)) {
            vbar.Paint(g, _vScrollBar.Location);
          }
        }
        return img;
      }
    }

    /// <summary>
    /// The range is 0 to ColumnCount × ColumnWidth, and LargeChange is the visible width, capped at
    /// the range plus one. The offset is clamped to the largest value a scroll bar can reach,
    /// Maximum - LargeChange + 1. Example: 700 against 583 visible allows offsets up to 118. The
    /// bar is disabled when everything fits.
    /// </summary>
    private void UpdateHorizontalScroll() {
      int minValue = 0;
      int maxValue = ColumnCount * ColumnWidth;
      int visibleRange = Math.Max(0, ClientSize.Width - VScrollBarWidth);
      if (visibleRange > (maxValue + 1))
        visibleRange = maxValue + 1;

      if (_horizontalOffset < minValue)
        _horizontalOffset = minValue;
      if (_horizontalOffset > (maxValue - visibleRange + 1))
        _horizontalOffset = (maxValue - visibleRange) + 1;

      SetFlag(FlagScrollingHorizontally, true);
      _hScrollBar.Minimum = minValue;
      _hScrollBar.Maximum = maxValue;
      _hScrollBar.LargeChange = visibleRange;
      _hScrollBar.Value = _horizontalOffset;
      _hScrollBar.SmallChange = 10;
      _hScrollBar.Enabled = !(visibleRange == (maxValue + 1));

      SetFlag(FlagScrollingHorizontally, false);
      Invalidate();
    }

    internal void UpdateScroll() {
      if (_vScrollBar != null && _hScrollBar != null && IsHandleCreated) {
        UpdateScrollBarVisibility();
        UpdateHorizontalScroll();
      }
    }

    /// <summary>
    /// Sizes and positions the bars only when the horizontal bar's visibility actually changes.
    /// </summary>
    private void UpdateScrollBarVisibility() {
      bool vis = GetFlag(FlagHScrollBarVisible);

      SetFlag(FlagHScrollBarVisible, IsHorizontalScrollBarNeeded());
      if (vis != GetFlag(FlagHScrollBarVisible)) {
        _vScrollBar.Width = VScrollBarWidth;
        _hScrollBar.Height = HScrollBarHeight;
        LayoutScrollBars();
      }
    }

    /// <summary>
    /// Scroll units are weeks after _firstScrollTime. The maximum is the weeks in range minus the
    /// visible rows beyond the first, and at least 20; the value is clamped into range. Example:
    /// 140 days and 4 rows give 20 - 3 = 17, which is raised to 20.
    /// </summary>
    private void UpdateVerticalScroll() {
      _vScrollBar.Minimum = 0;
      TimeSpan delta = _endScrollTime - _firstScrollTime;
      int weekCount = Math.Max(20, delta.Days / 7 - (RowCount - 1));
      _vScrollBar.Maximum = weekCount;
      TimeSpan span = FirstVisibleDate - _firstScrollTime;

      int currentWeek = span.Days / 7;
      currentWeek = Math.Min(Math.Max(0, currentWeek), weekCount);
      _vScrollBar.Value = currentWeek;
    }

    /// <summary>
    /// The range starts at the week of the model's start. It ends a week after the week of the
    /// model's end when that lies more than 140 days out; otherwise it covers 140 days.
    /// </summary>
    private void UpdateVerticalScrollBounds() {
      _firstScrollTime = ToFirstDayOfWeek(_timeRange.StartTime);
      if (_timeRange.EndTime.Date > (_firstScrollTime.AddDays(140))) {
        _endScrollTime = ToFirstDayOfWeek(_timeRange.EndTime).AddDays(7);
      }
      else {
        _endScrollTime = _firstScrollTime.AddDays(140);
      }

      UpdateVerticalScroll();
    }

    private void ValidateCellCache() {
      if (!GetFlag(FlagCellCacheValid)) {
        RecomputeCellCache();
      }
    }

    protected override void WndProc(ref Message m) {
      // The cancel-mode message ends whatever interaction is running without applying it, and
      // marks the press as cancelled for OnMouseDown.
      if (m.Msg == 0x001F /* WM_QUERYCANCELMODE */) {
        if (InInteraction()) {
          StopVerticalAutoScroll();
          StopHorizontalAutoScroll();
          RestoreCursor();
          EditingToolTip.HideToolTip(this);
          SetFlag(FlagEditingActivity, false);
          SetFlag(FlagCreatingActivity, false);
          SetFlag(FlagResizingColumn, false);
          SetFlag(FlagResizingRow, false);
          Invalidate();
        }
        _cancelInteraction = true;
      }
      else if (m.Msg == 0x7B) {
        // While an interaction is in progress, message 0x7B is not passed to the base control.
        if (InInteraction()) {
          return;
        }
      }
      base.WndProc(ref m);
    }

    /// <summary>
    /// Bars are two pixels taller than the font.
    /// </summary>
    private int ActivityBarHeight { get { return FontHeight + 2; } }

    /// <summary>
    /// Gets or sets the format of tooltip for activities.
    /// </summary>
    /// <value>The format of tooltip for activities.</value>
    [Browsable(true)]
    [Category("Behavior")]
    [Description("The format of tooltip for activities.")]
    public string ActivityToolTip {
      get {
        return _activityTooltip;
      }
      // A null value is parsed as an empty expression, while the property keeps returning null.
      set {
        if (value != _activityTooltip) {
          _activityTooltip = value;
          _activityTooltipExpression.Value = (value != null) ? value : "";
          _activityTooltipExpression.Parse();
          OnActivityToolTipChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets the alternating background color.
    /// </summary>
    /// <value>The alternating background color.</value>
    [Category("Colors")]
    [Description("The alternating background color.")]
    [Localizable(true)]
    public Color AlternatingBackColor {
      get {
        // An empty colour means that even months look like odd ones.
        return (_alternatingBackColor == Color.Empty) ? BackColor : _alternatingBackColor;
      }
      set {
        if (_alternatingBackColor != value) {
          _alternatingBackColor = value;
          Invalidate();
          OnAlternatingBackColorChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets whether the activities of a day are sorted in ascending or descending order.
    /// </summary>
    /// <value><c>true</c> if the activities are sorted in ascending order; otherwise, <c>false</c>.</value>
    [Category("Appearance")]
    [Description("Indicates whether the sorting of activities in a day is done in ascending or descending order.")]
    [Localizable(true)]
    [DefaultValue(true)]
    public bool AscendingSort {
      get {
        return GetFlag(FlagAscendingSort);
      }
      // Only the slot order changes, so the layout is invalidated while the list is kept.
      set {
        if (value != AscendingSort) {
          SetFlag(FlagAscendingSort, value);
          InvalidateLayout();
          OnAscendingSortChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets if the column width is automatically adjusted so that all columns are visible.
    /// </summary>
    /// <value><c>true</c> if the column width is automatically adjusted; otherwise, <c>false</c>.</value>
    /// <remarks>If <c>AutoFit</c> is false, you can use the <see cref="ColumnWidth"/> property to set the width of columns.</remarks>
    [Category("Layout")]
    [Description("Indicates if the column width is automatically adjusted so that all columns are visible.")]
    [Localizable(true)]
    [DefaultValue(false)]
    public bool AutoFit {
      get {
        return GetFlag(FlagAutoFit);
      }
      // When AutoFit is switched off, the width it was computing is kept, read before the flag
      // clears, so the columns do not jump back to the old fixed width.
      set {
        if (AutoFit != value) {
          if (!value) {
            _columnWidth = ColumnWidth;
          }
          SetFlag(FlagAutoFit, value);
          UpdateScroll();
          OnAutoFitChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets the background color.
    /// </summary>
    /// <value>The background color.</value>
    [Category("Colors")]
    [Description("The background color.")]
    [RefreshProperties(RefreshProperties.All)]
    [Localizable(true)]
    [DefaultValue(typeof(Color), "Window")]
    public override Color BackColor {
      get {
        return base.BackColor;
      }
      set {
        base.BackColor = value;
      }
    }

    /// <summary>
    /// Gets or sets the color of the non-row area of the calendar.
    /// </summary>
    /// <value>The color of the background.</value>
    [Category("Colors")]
    [Description("The color of the non-row area of the calendar.")]
    [Localizable(true)]
    [DefaultValue(typeof(Color), "AppWorkspace")]
    public Color BackgroundColor {
      get {
        return _backgroundColor;
      }
      set {
        if (_backgroundColor != value) {
          _backgroundColor = value;
          Invalidate();
          OnBackgroundColorChanged(EventArgs.Empty);
        }
      }
    }

    [Browsable(false)]
    public override System.Drawing.Image BackgroundImage {
      get {
        return base.BackgroundImage;
      }
      set {
        base.BackgroundImage = value;
      }
    }

    [Browsable(false)]
    public override System.Windows.Forms.ImageLayout BackgroundImageLayout {
      get {
        return base.BackgroundImageLayout;
      }
      set {
        base.BackgroundImageLayout = value;
      }
    }

    /// <summary>
    /// Gets the collection of styles for activities.
    /// </summary>
    /// <value>The collection of styles.</value>
    [Category("Appearance")]
    [Description("The collection of styles for activities.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CalendarViewBarStyleCollection BarStyles {
      get {
        return _barStyles;
      }
    }

    /// <summary>
    /// Gets or sets the border style of the control.
    /// </summary>
    /// <value>The border style of the control.</value>
    [Category("Appearance")]
    [Description("The border style of the control.")]
    [Localizable(true)]
    [DefaultValue(BorderStyle.Fixed3D)]
    public BorderStyle BorderStyle {
      get {
        return _borderStyle;
      }
      // UpdateStyles makes the window re-read CreateParams, where the border style is turned into
      // window style bits.
      set {
        if (_borderStyle != value) {
          _borderStyle = value;
          UpdateStyles();
          UpdateScroll();
          LayoutScrollBars();
          Invalidate();
          OnBorderStyleChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets the calendar defining the working and non-working times to display
    /// </summary>
    /// <value>The calendar.</value>
    [Category("Data")]
    [Description("The calendar defining the working and non-working times to display")]
    [TypeConverter("QUAVANIA.Views.Gantt.Windows.Forms.Design.CalendarReferenceConverter")]
    [DefaultValue(null)]
    public WorkCalendar Calendar {
      get {
        return _workCalendar;
      }
      // Handlers are attached only to calendars that are not predefined. When the calendar is
      // disposed, the property is reset to null.
      set {
        if (!ReferenceEquals(value, _workCalendar)) {
          if (_workCalendar != null && !(_workCalendar.IsPredefinedCalendar)) {
            _workCalendar.Changed -= new EventHandler(OnWorkCalendarChanged);
            _workCalendar.Disposed -= new EventHandler(OnWorkCalendarDisposed);
          }
          _workCalendar = value;
          if (_workCalendar != null && !(_workCalendar.IsPredefinedCalendar)) {
            _workCalendar.Changed += new EventHandler(OnWorkCalendarChanged);
            _workCalendar.Disposed += new EventHandler(OnWorkCalendarDisposed);
          }
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Gets or sets if the user can create activities with the mouse pointer.
    /// </summary>
    /// <value><c>true</c> if the user can create activities; otherwise, <c>false</c>.</value>
    [Category("Behavior")]
    [Description("Indicates whether the user can create activities with the mouse pointer.")]
    [DefaultValue(true)]
    public bool CanCreateActivities {
      get {
        return GetFlag(FlagCanCreateActivity);
      }
      set {
        if (value != CanCreateActivities) {
          SetFlag(FlagCanCreateActivity, value);
          OnCanCreateActivitiesChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets if the user can modify the start time, end time of the displayed activities with the mouse pointer.
    /// </summary>
    /// <value><c>true</c> if the user can edit the activities; otherwise, <c>false</c>.</value>
    [Category("Behavior")]
    [Description("Indicates whether the user can modify the start time, end time of the displayed activities with the mouse pointer.")]
    [DefaultValue(true)]
    public bool CanEditActivities {
      get {
        return GetFlag(FlagCanEditActivities);
      }
      set {
        if (value != CanEditActivities) {
          SetFlag(FlagCanEditActivities, value);
          OnCanEditActivitiesChanged(EventArgs.Empty);
        }
      }
    }

    private int CellCount {
      get {
        return 7 * RowCount;
      }
    }

    /// <summary>
    /// Gets or sets the back color of cell headers.
    /// </summary>
    /// <value>The back color of cell headers.</value>
    [Localizable(true)]
    [Category("Colors")]
    [Description("The back color of cell headers.")]
    [DefaultValue(typeof(Color), "Control")]
    public Color CellHeaderColor {
      get {
        return _cellHeaderColor;
      }
      set {
        if (value != _cellHeaderColor) {
          _cellHeaderColor = value;
          OnCellHeaderColorChanged(EventArgs.Empty);
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Gets or sets the format of date in cell headers.
    /// </summary>
    /// <value>The format of date in cell headers.</value>
    [Category("Appearance")]
    [Description("The format of date in cell headers.")]
    [DefaultValue("%d")]
    [Localizable(true)]
    public string CellHeaderDateFormat {
      get {
        return _cellHeaderDateFormat;
      }
      set {
        if (value == null) {
          value = string.Empty;
        }

        if (value != _cellHeaderDateFormat) {
          _cellHeaderDateFormat = value;
          OnCellHeaderDateFormatChanged(EventArgs.Empty);
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Height of the strip at the top of each cell that bars start below.
    /// </summary>
    private int CellHeaderHeight {
      get {
        return FontHeight + 4;
      }
    }

    /// <summary>
    /// Gets the rectangle where the cells are drawn.
    /// </summary>
    /// <value>The rectangle where the cells are drawn.</value>
    [Browsable(false)]
    public Rectangle CellsRectangle {
      // Client area minus the vertical bar (removed on the left in right-to-left layout), the
      // column header at the top and the horizontal bar at the bottom.
      get {
        Rectangle result = ClientRectangle;
        result.Width = Math.Max(result.Width - _vScrollBar.Width, 0);

        if (IsRightToLeft())
          result.X += _vScrollBar.Width;
        int headerHeight = ColumnHeaderHeight;

        result.Y += headerHeight;
        result.Height = Math.Max(result.Height - headerHeight - HScrollBarHeight, 0);
        return result;
      }
    }

    private int ColumnCount {
      get {
        return CompactWeekEnd ? 6 : 7;
      }
    }

    private int ColumnHeaderHeight {
      get {
        return HeaderFont.Height + 4;
      }
    }

    /// <summary>
    /// Gets or sets the width of columns.
    /// </summary>
    /// <value>The width of columns.</value>
    /// <remarks>If <c>AutoFit</c> is set true, <c>ColumnWidth</c> cannot be set
    /// and don't mean the real column width.</remarks>
    [Category("Layout")]
    [Description("The width of columns.")]
    [Localizable(true)]
    [DefaultValue(100)]
    public int ColumnWidth {
      // With AutoFit, each column gets an equal share of the width left of the vertical bar, and
      // the remainder goes to LastColumnWidth. Example: (600 - 17) / 7 = 83 with 2 left over, so
      // the last column is 85. A width set while AutoFit is on is stored and used once it is
      // turned off.
      get {
        if (AutoFit) {
          return Math.Max((ClientSize.Width - VScrollBarWidth) / ColumnCount, 0);
        }
        else {
          return _columnWidth;
        }
      }
      set {
        if (value <= 0) {
          throw new ArgumentException("column width must be positive");
        }
        if (value != _columnWidth) {
          _columnWidth = value;
          UpdateScroll();
          Invalidate();
          OnColumnWidthChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets if the layout of activities attempt to compact the activities
    /// so that more activities are visible.
    /// </summary>
    /// <value><c>true</c> if the layout of activities attempt to compact the activities; otherwise, <c>false</c>.</value>
    [Category("Appearance")]
    [Description("Indicates if the layout of activities attempt to compact the activities so that more activities are visible.")]
    [DefaultValue(false)]
    [Localizable(true)]
    public bool CompactLayout {
      get {
        return GetFlag(FlagCompactLayout);
      }
      set {
        if (CompactLayout != value) {
          SetFlag(FlagCompactLayout, value);
          InvalidateLayout();
          OnCompactLayoutChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets if the weekend is displayed in one single column.
    /// </summary>
    /// <value><c>true</c> if the weekend is displayed in one single column; otherwise, <c>false</c>.</value>
    [Category("Layout")]
    [Description("Indicates whether the weekend is displayed in one single column.")]
    [DefaultValue(false)]
    [Localizable(true)]
    public bool CompactWeekEnd {
      get {
        return GetFlag(FlagCompactWeekEnd);
      }
      set {
        if (CompactWeekEnd != value) {
          SetFlag(FlagCompactWeekEnd, value);
          // Reassigning the date stores it rounded to the new first day of week, Monday in compact
          // mode, in _firstVisibleTime.
          FirstVisibleDate = FirstVisibleDate;
          UpdateScroll();
          InvalidateCellCache();
          Invalidate();
          OnCompactWeekEndChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets the cursor displayed to indicate that an activity can be moved.
    /// </summary>
    /// <value>The new activity cursor.</value>
    [Category("Appearance")]
    [Description("The cursor displayed to indicate that an activity can be moved.")]
    [Browsable(true)]
    public Cursor CreateActivityCursor {
      get {
        return _createCursor;
      }
      set {
        if (!value.Equals(_createCursor)) {
          _createCursor = value;
          OnCreateActivityCursorChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// FixedSingle adds a window style bit and Fixed3D an extended style bit; BorderStyle.None adds
    /// neither.
    /// </summary>
    protected override CreateParams CreateParams {
      get {
        CreateParams cp = base.CreateParams;

        switch (_borderStyle) {
          case BorderStyle.FixedSingle:
            cp.Style |= 0x800000;
            break;
          case BorderStyle.Fixed3D:
            cp.ExStyle |= 0x200;
            break;
        }

        return cp;
      }
    }

    /// <summary>
    /// Gets or sets the color of grid lines.
    /// </summary>
    /// <value>The color of grid lines.</value>
    /// <remarks>Colors grid lines that separate day cells.</remarks>
    [Category("Colors")]
    [Description("The color of grid lines.")]
    [Localizable(true)]
    [DefaultValue(typeof(Color), "Control")]
    public Color DayGridLineColor {
      get {
        return _dayGridLineColor;
      }
      set {
        if (_dayGridLineColor != value) {
          _dayGridLineColor = value;
          Invalidate();
          OnDayGridLineColorChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets the style of grid lines.
    /// </summary>
    /// <value>The style of grid lines.</value>
    /// <remarks>Draws vertical lines that separate two days in a week.</remarks>
    [Category("Appearance")]
    [Description("The style of grid lines.")]
    [DefaultValue(GridLineStyle.Solid)]
    [Localizable(true)]
    public GridLineStyle DayGridLineStyle {
      get {
        return _dayGridLineStyle;
      }
      set {
        if (_dayGridLineStyle != value) {
          _dayGridLineStyle = value;
          Invalidate();
          OnDayGridLineStyleChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Room for a header and five bar slots in the default font. Example: height 13 gives 13 + 4 +
    /// 5 × (13 + 2 + 3) = 107.
    /// </summary>
    private int DefaultRowHeight {
      get {
        int height = Control.DefaultFont.Height;
        return height + 4 + 5 * (height + 2 + verticalTaskMargin);
      }
    }

    protected override Size DefaultSize {
      get {
        return new Size(260, 160);
      }
    }

    /// <summary>
    /// Compact weekend needs Saturday and Sunday as the last two columns, so it forces Monday
    /// first; otherwise the current culture's first day is used.
    /// </summary>
    private DayOfWeek FirstDisplayedDay {
      get {
        return CompactWeekEnd ? DayOfWeek.Monday : CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
      }
    }

    /// <summary>
    /// Gets or sets the first visible date.
    /// </summary>
    /// <value>The first visible date.</value>
    /// <remarks>Allows to display a day at the left side of the CalendarView first column.</remarks>
    [Category("Appearance")]
    [Description("The first visible date.")]
    [Localizable(true)]
    public DateTime FirstVisibleDate {
      // The getter rounds to the week start. The setter compares rounded values, so another day of
      // the same week changes nothing visible and raises no event, though the raw value is still
      // stored.
      get {
        return ToFirstDayOfWeek(_firstVisibleTime);
      }
      set {
        DateTime oldValue = FirstVisibleDate;
        _firstVisibleTime = value;
        if (FirstVisibleDate != oldValue) {
          UpdateVerticalScroll();
          InvalidateCellCache();
          Invalidate();
          OnFirstVisibleDateChanged(EventArgs.Empty);
        }
      }
    }

    private bool FlatMode {
      get {
        return (_flatStyle == FlatStyle.Flat || _flatStyle == FlatStyle.Popup);
      }
    }

    /// <summary>
    /// Gets or sets the drawing mode for headers.
    /// </summary>
    /// <value>The drawing mode for headers.</value>
    [Category("Appearance")]
    [Description("The drawing mode for headers.")]
    [DefaultValue(FlatStyle.Standard)]
    [Localizable(true)]
    public FlatStyle FlatStyle {
      get {
        return _flatStyle;
      }
      set {
        if (_flatStyle != value) {
          _flatStyle = value;
          Invalidate();
          OnFlatStyleChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets the font.
    /// </summary>
    /// <value>The font.</value>
    [Localizable(true)]
    [RefreshProperties(RefreshProperties.All)]
    public override Font Font {
      get {
        return base.Font;
      }
      set {
        base.Font = value;
      }
    }

    /// <summary>
    /// Gets or sets the foreground color.
    /// </summary>
    /// <value>The foreground color.</value>
    [Category("Colors")]
    [Description("The foreground color.")]
    [Localizable(true)]
    [DefaultValue(typeof(Color), "WindowText")]
    public override Color ForeColor {
      get {
        return base.ForeColor;
      }
      set {
        base.ForeColor = value;
      }
    }

    /// <summary>
    /// Gets or sets the Gantt data model that contains the data to display in the calendar.
    /// </summary>
    /// <value>The Gantt model.</value>
    [Category("Data")]
    [Description("The Gantt data model that contains the data to display in the calendar.")]
    [DefaultValue(null)]
    public IGanttModel GanttModel {
      get {
        return _ganttModel;
      }
      // Moves the handlers from the old model to the new one, including detaching when the model
      // is disposed. The time range follows the model, the scroll bounds are reset, and the list
      // is rebuilt.
      set {
        if (_ganttModel != value) {
          if (_ganttModel != null) {
            _ganttModel.ActivitiesChanged -= new ActivitiesChangeEventHandler(ActivitiesChanged);
            _ganttModel.ReservationsChanged -= new ReservationsChangeEventHandler(ReservationsChanged);
            if (_ganttModel is IComponent) {
              ((IComponent)_ganttModel).Disposed -= new EventHandler(DetachGanttModel);
            }
          }
          _ganttModel = value;
          _timeRange.GanttModel = value;
          if (_ganttModel != null) {
            _ganttModel.ActivitiesChanged += new ActivitiesChangeEventHandler(ActivitiesChanged);
            _ganttModel.ReservationsChanged += new ReservationsChangeEventHandler(ReservationsChanged);
            if (_ganttModel is IComponent) {
              ((IComponent)_ganttModel).Disposed += new EventHandler(DetachGanttModel);
            }
          }
          _tooltipObject = null;
          UpdateVerticalScrollBounds();
          InvalidateActivityList();
          OnGanttModelChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets the background color of column headers.
    /// </summary>
    /// <value>The background color of row and column headers.</value>
    [Category("Colors")]
    [Description("The background color of column headers.")]
    [Localizable(true)]
    [DefaultValue(typeof(Color), "Control")]
    public Color HeaderBackColor {
      get {
        return _headerBackColor;
      }
      set {
        if (_headerBackColor != value) {
          _headerBackColor = value;
          Invalidate();
          OnHeaderBackColorChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets the font used for column headers.
    /// </summary>
    /// <value>The font used for row and column headers.</value>
    [Category("Appearance")]
    [Description("The font used for column headers.")]
    [AmbientValue(null)]
    [Localizable(true)]
    public Font HeaderFont {
      // Falls back to Font while unset; ShouldSerializeHeaderFont persists only an explicit value.
      get {
        return _headerFont != null ? _headerFont : Font;
      }
      set {
        if (_headerFont != value) {
          _headerFont = value;
          InvalidateCellCache();
          OnHeaderFontChanged(EventArgs.Empty);
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Gets or sets the foreground color of row and column headers.
    /// </summary>
    /// <value>The foreground color of row and column headers.</value>
    [Category("Colors")]
    [Description("The foreground color of row and column headers.")]
    [Localizable(true)]
    [DefaultValue(typeof(Color), "ControlText")]
    public Color HeaderForeColor {
      get {
        return _headerForeColor;
      }
      set {
        if (_headerForeColor != value) {
          _headerForeColor = value;
          Invalidate();
          OnHeaderForeColorChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Internal use.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public int HorizontalOffset {
      get {
        return _horizontalOffset;
      }
      // UpdateHorizontalScroll clamps the stored offset into the scrollable range.
      set {
        _horizontalOffset = value;
        UpdateHorizontalScroll();
      }
    }

    private int HScrollBarHeight {
      get {
        return GetFlag(FlagHScrollBarVisible) ? SystemInformation.HorizontalScrollBarHeight : 0;
      }
    }

    private bool IsHScrollBarVisible {
      get {
        return GetFlag(FlagHScrollBarVisible);
      }
    }

    /// <summary>
    /// Differs from ColumnWidth only under AutoFit, where it adds the pixels integer division left
    /// over.
    /// </summary>
    private int LastColumnWidth {
      get {
        if (!AutoFit) {
          return ColumnWidth;
        }
        return ColumnWidth + ((ClientSize.Width - VScrollBarWidth) % ColumnCount);
      }
    }

    /// <summary>
    /// Get the last visible date.
    /// </summary>
    /// <value>The last visible date.</value>
    private DateTime LastVisibleDate {
      // Last day of the last, possibly partial, visible row.
      get {
        return FirstVisibleDate.AddDays(CellCount - 1);
      }
    }

    /// <summary>
    /// Gets or sets the cursor displayed to indicate that an activity can be moved.
    /// </summary>
    /// <value>The move cursor.</value>
    [Category("Appearance")]
    [Description("The cursor displayed to indicate that an activity can be moved.")]
    [Browsable(true)]
    public Cursor MoveCursor {
      get {
        return _moveCursor;
      }
      set {
        if (!value.Equals(_moveCursor)) {
          _moveCursor = value;
          OnMoveCursorChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets the color of nonworking days
    /// </summary>
    /// <value>The color of nonworking days.</value>
    /// <include file='examples.xml' path='QUAVANIA/Gantt/Examples/Example[@name="NonWorkingBackColor"]/remarks/*' />
    [Category("Colors")]
    [Description("The color of nonworking days")]
    [Localizable(true)]
    [DefaultValue(typeof(Color), "ControlLight")]
    public Color NonWorkingBackColor {
      get {
        return _nonWorkingBackColor;
      }
      set {
        if (_nonWorkingBackColor != value) {
          _nonWorkingBackColor = value;
          Invalidate();
          OnNonWorkingBackColorChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets the cursor used to change activity end time.
    /// </summary>
    /// <value>The new activity cursor.</value>
    [Category("Appearance")]
    [Description("The cursor used to change activity end time.")]
    [Browsable(true)]
    public Cursor ResizeCursor {
      get {
        return _resizeCursor;
      }
      set {
        if (!value.Equals(_resizeCursor)) {
          _resizeCursor = value;
          OnResizeCursorChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets a resource for which activities will be displayed.
    /// </summary>
    /// <value>The resource.</value>
    /// <remarks>Only displays activities whose reservations involve this resource.</remarks>
    [Category("Data")]
    [Description("A resource for which activities will be displayed.")]
    [DefaultValue(null)]
    public IResource Resource {
      get {
        return _resource;
      }
      // The filter changes which activities are displayed, so the list is rebuilt.
      set {
        if (_resource != value) {
          _resource = value;
          InvalidateActivityList();
          OnResourceChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// The scroll bars swap sides with the direction.
    /// </summary>
    public override RightToLeft RightToLeft {
      set {
        base.RightToLeft = value;
        LayoutScrollBars();
      }
    }

    /// <summary>
    /// Compute the number of rows displayed.
    /// </summary>
    /// <value>The number of rows displayed.</value>
    private int RowCount {
      // One more than the rows that fit fully, so a partial last row is drawn. Example: client
      // height 300, header 17, RowHeight 107 gives 283 / 107 + 1 = 3.
      get {
        return Math.Max(0, ClientRectangle.Height - ColumnHeaderHeight) / RowHeight + 1;
      }
    }

    /// <summary>
    /// Gets or sets the height of the rows.
    /// </summary>
    /// <value>The height of the rows.</value>
    /// <remarks>If the height is small, more weeks are visible.</remarks>
    [Category("Layout")]
    [Description("The height of the rows.")]
    [Localizable(true)]
    public int RowHeight {
      get {
        return _rowHeight;
      }
      // Zero or negative heights throw. Taller rows lay out again only if the layout is invalid or
      // activities were merged, which is the case where more slots could help. Shorter rows keep
      // the slots and rebuild the cell cache.
      set {
        if (value <= 0) {
          throw new ArgumentException("value must be positive");
        }
        if (_rowHeight != value) {
          bool invalidateLayout = value > _rowHeight;
          _rowHeight = value;
          if (invalidateLayout) {
            if (!GetFlag(FlagLayoutValid) || GetFlag(FlagNonLayoutedRows)) {
              InvalidateLayout();
            }
          }
          else {
            InvalidateCellCache();
          }

          UpdateVerticalScroll();
          Invalidate();
          OnRowHeightChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets whether tooltips should be displayed on activities.
    /// </summary>
    /// <value>The new value.</value>
    [Category("Behavior")]
    [DefaultValue(true)]
    [Description("Indicates whether tooltips should be displayed on activities.")]
    public bool ShowEditingToolTips {
      get {
        return GetFlag(FlagShowEditingTooltips);
      }
      set {
        if (value != ShowEditingToolTips) {
          SetFlag(FlagShowEditingTooltips, value);
          OnShowEditingToolTipsChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets whether tooltips should be displayed on activities.
    /// </summary>
    /// <value>The new value.</value>
    [Category("Behavior")]
    [DefaultValue(true)]
    [Description("Indicates whether tooltips should be displayed on activities.")]
    public bool ShowTooltips {
      get {
        return GetFlag(FlagShowTooltips);
      }
      set {
        if (value != ShowTooltips) {
          SetFlag(FlagShowTooltips, value);
          OnShowToolTipsChanged(EventArgs.Empty);
        }
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ITimeIterator SnapController {
      get {
        return _snapController;
      }
      set {
        _snapController = value;
      }
    }

    /// <summary>
    /// Gets or sets the time unit used for snapping date and time values.
    /// </summary>
    /// <value>The time unit for snapping date and time values.</value>
    /// <remarks>The SnapUnit used for snapping the dates. SnapUnit should be greater than 1 Day, otherwise, it's ignored.</remarks>
    [Category("Behavior")]
    [Description("The time unit used for snapping date and time values.")]
    [DefaultValue(TimeUnit.Hour)]
    public TimeUnit SnapUnit {
      get {
        return _snapUnit;
      }
      // Replaces any custom SnapController with a one-unit iterator of the new unit.
      set {
        _snapUnit = value;
        _snapController = new DefaultTimeIterator(_snapUnit, 1);
      }
    }

    /// <summary>
    /// Gets or sets the name of the property used to determine the order of activities in a CalendarView day cell.
    /// </summary>
    /// <value>The name of an activity property.</value>
    /// <remarks>The name of the property to use to sort activities in a day cell. 
    /// Allows activity property names (ID, Name...) and custom properties's name as well.</remarks>
    [Category("Appearance")]
    [Description("The name of an activity property used to sort the activities displayed in a day.")]
    [Localizable(true)]
    [DefaultValue("")]
    public string SortBy {
      get {
        return _sortBy;
      }
      // Null becomes empty, which means ordering by visit order. A new property changes the slot
      // order, so the layout is invalidated.
      set {
        if (value == null) {
          value = string.Empty;
        }

        if (value != _sortBy) {
          _sortBy = value;
          InvalidateLayout();
          OnSortByChanged(EventArgs.Empty);
        }
      }
    }

    [Browsable(false)]
    public override string Text {
      get {
        return base.Text;
      }
      set {
        base.Text = value;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public ToolTip ToolTip {
      get {
        return _tooltip;
      }
    }

    /// <summary>
    /// Gets or sets if the text rendering should be compatible with old version of Gantt for .NET
    /// </summary>
    [Category("Behavior")]
    [Description("Specifies if the text rendering should be compatible with old version of Gantt for .NET")]
    [DefaultValue(false)]
    public bool UseCompatibleTextRendering {
      // Unset means the library default applies; the setter stores an explicit choice and
      // repaints.
      get {
        if (_useCompatibleTextRendering == -1) {
          return DrawUtil.UseCompatibleTextRenderingDefault;
        }
        else {
          return _useCompatibleTextRendering == 1;
        }
      }
      set {
        if (UseCompatibleTextRendering != value) {
          _useCompatibleTextRendering = value ? 1 : 0;
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Always the system width; the vertical bar stays present, so layout always reserves it.
    /// </summary>
    private int VScrollBarWidth {
      get {
        return SystemInformation.VerticalScrollBarWidth;
      }
    }

    /// <summary>
    /// Gets or sets the color of grid lines.
    /// </summary>
    /// <value>The color of grid lines.</value>
    [Category("Colors")]
    [Description("The color of grid lines.")]
    [Localizable(true)]
    [DefaultValue(typeof(Color), "Control")]
    public Color WeekGridLineColor {
      get {
        return _weekGridLineColor;
      }
      set {
        if (_weekGridLineColor != value) {
          _weekGridLineColor = value;
          Invalidate();
          OnWeekGridLineColorChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets the style of horizontal grid lines that separates two weeks.
    /// </summary>
    /// <value>The style of horizontal lines that separates two weeks.</value>
    [Category("Appearance")]
    [Description("The style of horizontal grid lines that separates two weeks.")]
    [DefaultValue(GridLineStyle.Solid)]
    [Localizable(true)]
    public GridLineStyle WeekGridLineStyle {
      get {
        return _weekGridLineStyle;
      }
      set {
        if (_weekGridLineStyle != value) {
          _weekGridLineStyle = value;
          Invalidate();
          OnWeekGridLineStyleChanged(EventArgs.Empty);
        }
      }
    }

  }

}
