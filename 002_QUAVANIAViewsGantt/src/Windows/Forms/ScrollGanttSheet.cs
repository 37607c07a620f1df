#region Using directives

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;

using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Windows.Forms;

#endregion

namespace QUAVANIA.Views.Gantt.Windows.Forms
{

/// <summary>
/// Provides a base class for all Gantt sheets with a time scale.
/// </summary>
[DesignerAttribute("QUAVANIA.Views.Gantt.Windows.Forms.Design.ScrollGanttSheetDesigner")]
[DefaultEvent("GanttSheetClick")]
[DefaultProperty("RowController")]
public abstract class ScrollGanttSheet
  : Panel, ITimeScrollable, ITimeLine, System.ComponentModel.ISupportInitialize
{
  // Fields
  private bool _autoGrid = true;
  private bool _defaultTimeLine;
  private bool _initializing;
  private TimeSpan _duration = TimeSpan.Zero;

  private GanttSheet _sheet;
  private ITimeLine _timeLine;
  private TimeScale _timeScale;

  // Constructors
  /// <summary>
  /// Initializes a new instance of the <see cref="ScrollGanttSheet"/> class.
  /// </summary>
  protected ScrollGanttSheet()
  {
    // The outer panel never takes focus itself, so keyboard input goes to the child controls.
    SetStyle(ControlStyles.Selectable, false);

    _timeScale = new TimeScale();
    _timeScale.BorderStyle = BorderStyle.None;
    // These handlers are attached before the time line is assigned at the end of the constructor,
    // so events raised during that assignment are already passed on.
    _timeScale.VisibleDurationChanged +=
      new EventHandler(DurationHasChanged);
    _timeScale.VisibleWidthChanged +=
      new EventHandler(VisibleWidthHasChanged);
    _timeScale.RowsChanged += new EventHandler(TimeScaleRowsHasChanged);

    _timeScale.BackColor = SystemColors.Control;
    _timeScale.ForeColor = SystemColors.ControlText;
    _timeScale.BackgroundColor = SystemColors.Control;

    // CreateGanttSheet is a virtual call made from the base constructor, so an override runs
    // before the derived class's own constructor body and must not rely on fields that body sets.
    _sheet = CreateGanttSheet();
    _sheet.SetDesignHost(this);
    _sheet.BorderStyle = BorderStyle.None;
    // The sheet always shows its horizontal bar. This keeps its time rectangle, and so the time
    // scale margin, from shifting as the bar appears and disappears.
    _sheet.HScrollBar = ScrollBarVisibility.Always;
    _sheet.TimeRectangleChanged += new EventHandler(SheetHasChanged);

    _timeScale.Dock = DockStyle.Top;
    _sheet.Dock = DockStyle.Fill;

    // Windows Forms docks controls in reverse order of addition. Adding the sheet first lets the
    // time scale take the top strip, and the sheet then fills what remains.
    SuspendLayout();
    Controls.Add(_sheet);
    Controls.Add(_timeScale);
    ResumeLayout();

    BackColor = SystemColors.Window;
    ForeColor = SystemColors.WindowText;
    BackgroundColor = SystemColors.AppWorkspace;

    BorderStyle = BorderStyle.Fixed3D;

    // Passing null installs a private LinearTimeLine and shares it with both children. It also
    // marks the time line as the default one for serialization.
    TimeLine = null;
  }

  // Events

  /// <summary>
  /// Occurs when the ActivityBarHeight property is changed on the control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the ActivityBarHeight property is changed on the control.")]
  public event EventHandler ActivityBarHeightChanged
  {
    // Handlers are attached to the child, so the sender they receive is the Gantt sheet or time
    // scale, not this panel. All the forwarding events below work the same way.
    add { GanttSheet.ActivityBarHeightChanged += value; }
    remove { GanttSheet.ActivityBarHeightChanged -= value; }
  }

  /// <summary>
  /// Occurs when the ActivityToolTip property is changed on the control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the ActivityToolTip property is changed on the control.")]
  public event EventHandler ActivityToolTipChanged
  {
    add { GanttSheet.ActivityToolTipChanged += value; }
    remove { GanttSheet.ActivityToolTipChanged -= value; }
  }

  /// <summary>
  /// Occurs when the rows of the time scale must be recomputed.
  /// </summary>
  [Category("TimeScale"),
  Description("Occurs when the rows of the time scale must be recomputed.")]
  public event EventHandler AdjustTimeScaleRows
  {
    add { TimeScale.AdjustRows += value; }
    remove { TimeScale.AdjustRows -= value; }
  }

  /// <summary>
  /// Occurs when the AlternatingBackColor property is changed on the control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the AlternatingBackColor property is changed on the control.")]
  public event EventHandler AlternatingBackColorChanged
  {
    add { GanttSheet.AlternatingBackColorChanged += value; }
    remove { GanttSheet.AlternatingBackColorChanged -= value; }
  }

  /// <summary>
  /// Occurs when the BackgroundColor property is changed on the control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the BackgroundColor property is changed on the control.")]
  public event EventHandler BackgroundColorChanged
  {
    add { GanttSheet.BackgroundColorChanged += value; }
    remove { GanttSheet.BackgroundColorChanged -= value; }
  }

  /// <summary>
  /// Event fired before the time interval of an activity is changed using the
  /// mouse pointer.
  /// </summary>
  [Category("Behavior"),
  Description("Event fired before the time interval of an activity is changed using the mouse pointer.")]
  public event BeforeEditActivityEventHandler BeforeEditActivity
  {
    add { GanttSheet.BeforeEditActivity += value; }
    remove { GanttSheet.BeforeEditActivity -= value; }
  }

  /// <summary>
  /// Occurs when the CanEditActivities property is changed on the control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the CanEditActivities property is changed on the control.")]
  public event EventHandler CanEditActivitiesChanged
  {
    add { GanttSheet.CanEditActivitiesChanged += value; }
    remove { GanttSheet.CanEditActivitiesChanged -= value; }
  }

  /// <summary>
  /// Occurs when the Gantt sheet draws rows in owner draw mode.
  /// </summary>
  [Category("Behavior"),
  Description("Occurs when the Gantt sheet draws rows in owner draw mode.")]
  public event DrawGanttSheetRowEventHandler DrawGanttSheetRow
  {
    add { GanttSheet.DrawRow += value; }
    remove { GanttSheet.DrawRow -= value; }
  }

  /// <summary>
  /// Occurs when the time scale draws rows in owner draw mode.
  /// </summary>
  [Category("Behavior"),
  Description("Occurs when the time scale draws rows in owner draw mode.")]
  public event DrawTimeScaleRowEventHandler DrawTimeScaleRow
  {
    add { TimeScale.DrawRow += value; }
    remove { TimeScale.DrawRow -= value; }
  }

  /// <summary>
  /// Occurs when the EnableStyleToolTips property is changed on the control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the EnableStyleToolTips property is changed on the control.")]
  public event EventHandler EnableStyleToolTipsChanged
  {
    add { GanttSheet.EnableStyleToolTipsChanged += value; }
    remove { GanttSheet.EnableStyleToolTipsChanged -= value; }
  }

  /// <summary>
  /// Occurs when the Gantt sheet is clicked.
  /// </summary>
  [Category("Action"),
  Description("Occurs when the Gantt sheet is clicked.")]
  public event EventHandler GanttSheetClick
  {
    add { GanttSheet.Click += value; }
    remove { GanttSheet.Click -= value; }
  }

  /// <summary>
  /// Occurs when the Gantt sheet is double-clicked.
  /// </summary>
  [Category("Action"),
  Description("Occurs when the Gantt sheet is double-clicked.")]
  public event EventHandler GanttSheetDoubleClick
  {
    add { GanttSheet.DoubleClick += value; }
    remove { GanttSheet.DoubleClick -= value; }
  }

  /// <summary>
  /// Occurs when the mouse pointer is over the Gantt sheet and the mouse button is pressed.
  /// </summary>
  [Category("Mouse"),
  Description("Occurs when the mouse pointer is over the Gantt sheet and the mouse button is pressed.")]
  public event MouseEventHandler GanttSheetMouseDown
  {
    add { GanttSheet.MouseDown += value; }
    remove { GanttSheet.MouseDown -= value; }
  }

  /// <summary>
  /// Occurs when the mouse pointer enters the Gantt sheet.
  /// </summary>
  [Category("Mouse"),
  Description("Occurs when the mouse pointer enters the Gantt sheet.")]
  public event EventHandler GanttSheetMouseEnter
  {
    add { GanttSheet.MouseEnter += value; }
    remove { GanttSheet.MouseEnter -= value; }
  }

  /// <summary>
  /// Occurs when the mouse pointer hovers over the Gantt sheet.
  /// </summary>
  [Category("Mouse"),
  Description("Occurs when the mouse pointer hovers over the Gantt sheet.")]
  public event EventHandler GanttSheetMouseHover
  {
    add { GanttSheet.MouseHover += value; }
    remove { GanttSheet.MouseHover -= value; }
  }

  /// <summary>
  /// Occurs when the mouse pointer leaves the Gantt sheet.
  /// </summary>
  [Category("Mouse"),
  Description("Occurs when the mouse pointer leaves the Gantt sheet.")]
  public event EventHandler GanttSheetMouseLeave
  {
    add { GanttSheet.MouseLeave += value; }
    remove { GanttSheet.MouseLeave -= value; }
  }

  /// <summary>
  /// Occurs when the mouse pointer is moved over the Gantt sheet.
  /// </summary>
  [Category("Mouse"),
  Description("Occurs when the mouse pointer is moved over the Gantt sheet.")]
  public event MouseEventHandler GanttSheetMouseMove
  {
    add { GanttSheet.MouseMove += value; }
    remove { GanttSheet.MouseMove -= value; }
  }

  /// <summary>
  /// Occurs when the mouse pointer is over the Gantt sheet and a mouse button is released.
  /// </summary>
  [Category("Mouse"),
  Description("Occurs when the mouse pointer is over the Gantt sheet and a mouse button is released.")]
  public event MouseEventHandler GanttSheetMouseUp
  {
    add { GanttSheet.MouseUp += value; }
    remove { GanttSheet.MouseUp -= value; }
  }

  /// <summary>
  /// Occurs when the GanttSheetOwnerDraw property is changed on the control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the GanttSheetOwnerDraw property is changed on the control.")]
  public event EventHandler GanttSheetOwnerDrawChanged
  {
    add { GanttSheet.OwnerDrawChanged += value; }
    remove { GanttSheet.OwnerDrawChanged -= value; }
  }

  /// <summary>
  /// Occurs when the GridLineColor property is changed on the control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the GridLineColor property is changed on the control.")]
  public event EventHandler GridLineColorChanged
  {
    add { GanttSheet.GridLineColorChanged += value; }
    remove { GanttSheet.GridLineColorChanged -= value; }
  }

  /// <summary>
  /// Occurs when the GridLineStyle property is changed on the control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the GridLineStyle property is changed on the control.")]
  public event EventHandler GridLineStyleChanged
  {
    add { GanttSheet.GridLineStyleChanged += value; }
    remove { GanttSheet.GridLineStyleChanged -= value; }
  }

  /// <summary>
  /// Occurs when the InstantEditing property is changed on the control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the InstantEditing property is changed on the control.")]
  public event EventHandler InstantEditingChanged
  {
    add { GanttSheet.InstantEditingChanged += value; }
    remove { GanttSheet.InstantEditingChanged -= value; }
  }

  /// <summary>
  /// Occurs when the MoveCursor property is changed on the control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the MoveCursor property is changed on the control.")]
  public event EventHandler MoveCursorChanged
  {
    add { GanttSheet.MoveCursorChanged += value; }
    remove { GanttSheet.MoveCursorChanged -= value; }
  }

  /// <summary>
  /// Occurs when the MultiSelect property is changed on the control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the MultiSelect property is changed on the control.")]
  public event EventHandler MultiSelectChanged
  {
    add { GanttSheet.MultiSelectChanged += value; }
    remove { GanttSheet.MultiSelectChanged -= value; }
  }

  /// <summary>
  /// Event fired before the time interval of an activity is changed using the
  /// mouse pointer to check if the activity can be edited.
  /// </summary>
  [Category("Behavior"),
  Description("Event fired before the time interval of an activity is changed using the mouse pointer to check if the activity can be edited.")]
  public event QueryActivityEditableEventHandler QueryActivityEditable
  {
    add { GanttSheet.QueryActivityEditable += value; }
    remove { GanttSheet.QueryActivityEditable -= value; }
  }

  /// <summary>
  /// Occurs when the SelectionBackColor property is changed on the control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the SelectionBackColor property is changed on the control.")]
  public event EventHandler SelectionBackColorChanged
  {
    add { GanttSheet.SelectionBackColorChanged += value; }
    remove { GanttSheet.SelectionBackColorChanged -= value; }
  }

  /// <summary>
  /// Occurs when the SelectionForeColor property is changed on the control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the SelectionForeColor property is changed on the control.")]
  public event EventHandler SelectionForeColorChanged
  {
    add { GanttSheet.SelectionForeColorChanged += value; }
    remove { GanttSheet.SelectionForeColorChanged -= value; }
  }

  /// <summary>
  /// Occurs when the ShowSelectedRowsOnGanttSheet property is changed on the
  /// control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the ShowSelectedRowsOnGanttSheet property is changed on the control.")]
  public event EventHandler ShowSelectedRowsOnGanttSheetChanged
  {
    add { GanttSheet.ShowSelectedRowsChanged += value; }
    remove { GanttSheet.ShowSelectedRowsChanged -= value; }
  }

  /// <summary>
  /// Occurs when the ShowTooltips property is changed on the control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the ShowTooltips property is changed on the control.")]
  public event EventHandler ShowToolTipsChanged
  {
    add { GanttSheet.ShowToolTipsChanged += value; }
    remove { GanttSheet.ShowToolTipsChanged -= value; }
  }

  /// <summary>
  /// Occurs when the SizeEastCursor property is changed on the control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the SizeEastCursor property is changed on the control.")]
  public event EventHandler SizeEastCursorChanged
  {
    add { GanttSheet.SizeEastCursorChanged += value; }
    remove { GanttSheet.SizeEastCursorChanged -= value; }
  }

  /// <summary>
  /// Occurs when the SizeWestCursor property is changed on the control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the SizeWestCursor property is changed on the control.")]
  public event EventHandler SizeWestCursorChanged
  {
    add { GanttSheet.SizeWestCursorChanged += value; }
    remove { GanttSheet.SizeWestCursorChanged -= value; }
  }

  /// <summary>
  /// Occurs when the time line has changed, for example when the first visible
  /// time has changed or the sheet has zoomed.
  /// </summary>
  [Category("Time"),
  Description("Occurs when the time line has changed, for example when the first visible time has changed or the sheet has zoomed.")]
  public event TimeLineChangeEventHandler TimeLineChanged;

  /// <summary>
  /// Occurs when the time line is changing, for example when the first visible
  /// time is changing or the sheet is zooming.
  /// </summary>
  [Category("Time"),
  Description("Occurs when the time line is changing, for example when the first visible time is changing or the sheet is zooming.")]
  public event TimeLineChangeEventHandler TimeLineChanging;

  /// <summary>
  /// Occurs when the TimeScaleBackColor property is changed on the control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the TimeScaleBackColor property is changed on the control.")]
  public event EventHandler TimeScaleBackColorChanged
  {
    add {TimeScale.BackColorChanged += value; }
    remove { TimeScale.BackColorChanged -= value; }
  }

  /// <summary>
  /// Occurs when the time scale is clicked.
  /// </summary>
  [Category("Action"),
  Description("Occurs when the time scale is clicked.")]
  public event EventHandler TimeScaleClick
  {
    add { TimeScale.Click += value; }
    remove { TimeScale.Click -= value; }
  }

  /// <summary>
  /// Occurs when the TimeScaleForeColor property is changed on the control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the TimeScaleForeColor property is changed on the control.")]
  public event EventHandler TimeScaleColorChanged
  {
    add { TimeScale.ForeColorChanged += value; }
    remove { TimeScale.ForeColorChanged -= value; }
  }

  /// <summary>
  /// Occurs when the time scale is double-clicked.
  /// </summary>
  [Category("Action"),
  Description("Occurs when the time scale is double-clicked.")]
  public event EventHandler TimeScaleDoubleClick
  {
    add { TimeScale.DoubleClick += value; }
    remove { TimeScale.DoubleClick -= value; }
  }

  /// <summary>
  /// Occurs when the mouse pointer is over the time scale and the mouse button is pressed.
  /// </summary>
  [Category("Mouse"),
  Description("Occurs when the mouse pointer is over the time scale and the mouse button is pressed.")]
  public event MouseEventHandler TimeScaleMouseDown
  {
    add { TimeScale.MouseDown += value; }
    remove { TimeScale.MouseDown -= value; }
  }

  /// <summary>
  /// Occurs when the mouse pointer enters the time scale.
  /// </summary>
  [Category("Mouse"),
  Description("Occurs when the mouse pointer enters the time scale.")]
  public event EventHandler TimeScaleMouseEnter
  {
    add { TimeScale.MouseEnter += value; }
    remove { TimeScale.MouseEnter -= value; }
  }

  /// <summary>
  /// Occurs when the mouse pointer hovers over the time scale.
  /// </summary>
  [Category("Mouse"),
  Description("Occurs when the mouse pointer hovers over the time scale.")]
  public event EventHandler TimeScaleMouseHover
  {
    add { TimeScale.MouseHover += value; }
    remove { TimeScale.MouseHover -= value; }
  }

  /// <summary>
  /// Occurs when the mouse pointer leaves the time scale.
  /// </summary>
  [Category("Mouse"),
  Description("Occurs when the mouse pointer leaves the time scale.")]
  public event EventHandler TimeScaleMouseLeave
  {
    add { TimeScale.MouseLeave += value; }
    remove { TimeScale.MouseLeave -= value; }
  }

  /// <summary>
  /// Occurs when the mouse pointer is moved over the time scale.
  /// </summary>
  [Category("Mouse"),
  Description("Occurs when the mouse pointer is moved over the time scale.")]
  public event MouseEventHandler TimeScaleMouseMove
  {
    add { TimeScale.MouseMove += value; }
    remove { TimeScale.MouseMove -= value; }
  }

  /// <summary>
  /// Occurs when the mouse pointer is over the time scale and a mouse button is released.
  /// </summary>
  [Category("Mouse"),
  Description("Occurs when the mouse pointer is over the time scale and a mouse button is released.")]
  public event MouseEventHandler TimeScaleMouseUp
  {
    add { TimeScale.MouseUp += value; }
    remove { TimeScale.MouseUp -= value; }
  }

  /// <summary>
  /// Occurs when the rows of the time scale have changed.
  /// </summary>
  [Category("TimeScale"),
  Description("Occurs when the rows of the time scale have changed.")]
  public event EventHandler TimeScaleRowsChanged
  {
    add { TimeScale.RowsChanged += value; }
    remove { TimeScale.RowsChanged -= value; }
  }

  /// <summary>
  /// Occurs when the VerticalGridToBottom property is changed on the control.
  /// </summary>
  [Category("Property Changed"),
  Description("Occurs when the VerticalGridToBottom property is changed on the control.")]
  public event EventHandler VerticalGridToBottomChanged
  {
    add { GanttSheet.VerticalGridToBottomChanged += value; }
    remove { GanttSheet.VerticalGridToBottomChanged -= value; }
  }

  /// <summary>
  /// Occurs when the visible duration has changed.
  /// </summary>
  [Category("Time"),
  Description("Occurs when the visible duration has changed.")]
  public event EventHandler VisibleDurationChanged;

  /// <summary>
  /// Occurs when the visible width has changed.
  /// </summary>
  [Category("Time"),
  Description("Occurs when the visible width has changed.")]
  public event EventHandler VisibleWidthChanged;

  // Methods
  /// <summary>
  /// Begins the initialization of the panel.
  /// </summary>
  public void BeginInit()
  {
    // The flag is raised before the children begin their own initialization. Handlers they trigger
    // then skip grid sync and margin updates until EndInit.
    _initializing = true;
    TimeScale.BeginInit();
    GanttSheet.BeginInit();
  }

  /// <summary>
  /// Begins the update of the control.
  /// </summary>
  public void BeginUpdate()
  {
    _timeScale.BeginUpdate();
    _sheet.BeginUpdate();
  }

  /// <summary>
  /// Creates the Gantt sheet displayed below the time scale.
  /// </summary>
  /// <returns>The new Gantt sheet.</returns>
  protected abstract GanttSheet CreateGanttSheet();

  private void DetachTimeLine(object sender, EventArgs e)
  {
    TimeLine = null;
  }

  /// <summary>
  /// Releases the resources used by the panel.
  /// </summary>
  /// <param name="disposing">A value indicating if the resources should be disposed as well.</param>
  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      if (_timeLine is IComponent)
        ((IComponent) _timeLine).Disposed -= new EventHandler(DetachTimeLine);

      _timeLine.TimeLineChanging -= new TimeLineChangeEventHandler(TimeLineIsChanging);
      _timeLine.TimeLineChanged -= new TimeLineChangeEventHandler(TimeLineHasChanged);

      _timeLine = new LinearTimeLine();

      if (_sheet != null)
        _sheet.Dispose();

      if (_timeScale != null)
        _timeScale.Dispose();
    }

    base.Dispose(disposing);
  }

  private void DurationHasChanged(object sender, EventArgs e)
  {
    if (VisibleDurationChanged != null)
      VisibleDurationChanged(this, e);
  }

  /// <summary>
  /// Ends the initialization of the panel.
  /// </summary>
  public void EndInit()
  {
    // The flag must be cleared first. UpdateTimeScaleMargin and SyncGridWithTimeScale do nothing
    // while it is set.
    _initializing = false;

    UpdateTimeScaleMargin();

    TimeScale.EndInit();
    GanttSheet.EndInit();

    // The grid is synchronised only after both children have finished initializing, so it sees the
    // final time scale rows.
    if (AutoGrid)
      SyncGridWithTimeScale();

    UpdateSmallScrollBarIncrement();

    // A duration stored during initialization is applied here only if the handle exists. Otherwise
    // OnCreateControl applies it later. A stored zero is never applied.
    if (IsHandleCreated && _duration.Ticks > 0)
    {
      VisibleDuration = _duration;
      _duration = TimeSpan.Zero;
    }
  }

  /// <summary>
  /// Ends the update of the control.
  /// </summary>
  public void EndUpdate()
  {
    _timeScale.EndUpdate();
    _sheet.EndUpdate();
  }

  /// <summary>
  /// Forces the scrolling of the Gantt sheet such that the specified index of a row is visible.
  /// </summary>
  /// <param name="rowIndex">The index of the row to make visible.</param>
  public void EnsureRowVisible(int rowIndex)
  {
    GanttSheet.EnsureRowVisible(rowIndex);
  }

  /// <summary>
  /// Returns the length of one step of the last time scale row, measured around today. Returns zero
  /// when there are no rows.
  /// </summary>
  private TimeSpan GetSmallScrollBarIncrement()
  {
    TimeSpan result = TimeSpan.Zero;

    if (TimeScale.Rows.Count == 0)
      return result;

    ITimeSampler ts = TimeScale.Rows[TimeScale.Rows.Count - 1]
      .GetTimeSampler();
    // Taking the previous sample time and then the next one gives one whole step. For a day
    // sampler this is t2 - t1 = 1 day.
    DateTime t1 = ts.GetPreviousTime(DateTime.Today);
    DateTime t2 = ts.GetNextTime(t1);

    // The sampler is created per call, so it is disposed here when it supports it.
    if (ts is IDisposable)
      ((IDisposable) ts).Dispose();

    result = t2 - t1;

    return result;
  }

  /// <summary>
  /// The ITimeLine members all delegate to the current time line. This lets another control use
  /// this panel as its time line.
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

  DateTime ITimeLine.GetTime(DateTime reference, double units)
  {
    return _timeLine.GetTime(reference, units);
  }

  double ITimeLine.GetUnits(DateTime reference, DateTime time)
  {
    return _timeLine.GetUnits(reference, time);
  }

  void ITimeLine.SetTimeInterval(DateTime startTime,
                                 DateTime endTime, float width)
  {
    _timeLine.SetTimeInterval(startTime, endTime, width);
  }

  /// <summary>
  /// Raises the CreateControl event.
  /// </summary>
  protected override void OnCreateControl()
  {
    base.OnCreateControl();

    // This covers a duration set before the handle existed. During initialization, EndInit applies
    // it instead.
    if (!IsInitializing && _duration.Ticks > 0)
    {
      VisibleDuration = _duration;
      _duration = TimeSpan.Zero;
    }
  }

  /// <summary>
  /// Point is in panel coordinates. The sheet is tested first, and the point is moved into the
  /// child's coordinates. For example, (30, 50) with the sheet at top 20 becomes (30, 30).
  /// </summary>
  internal void OnImageClick(Point pt)
  {
    if (_sheet.Visible)
      if (_sheet.Bounds.Contains(pt))
      {
        pt.Offset(-_sheet.Left, -_sheet.Top);
        _sheet.OnImageClick(pt);
        return;
      }

    if (_timeScale.Visible)
      if (_timeScale.Bounds.Contains(pt))
      {
        pt.Offset(-_timeScale.Left, -_timeScale.Top);
        _timeScale.OnImageClick(pt);
      }
  }

  /// <summary>
  /// Only a change of the time-to-size conversion, such as a zoom, alters the scroll step in
  /// pixels. Scrolling alone does not recompute it.
  /// </summary>
  private void OnTimeLineChanged(TimeLineChangeEventArgs e)
  {
    if (!_initializing)
      if (e.EventType == TimeLineEventType.ConversionChanged)
        UpdateSmallScrollBarIncrement();

    if (TimeLineChanged != null)
      TimeLineChanged(this, e);
  }

  public void ResetActivityBarStyles()
  {
    GanttSheet.ResetActivityBarStyles(DesignMode);
  }

  private void ResetActivityToolTip()
  {
    GanttSheet.ResetActivityToolTip();
  }

  private void ResetDateIndicators()
  {
    GanttSheet.ResetDateIndicators();
  }

  private void ResetMoveActivityCursor()
  {
    GanttSheet.ResetMoveActivityCursor();
  }

  private void ResetMoveCursor()
  {
    GanttSheet.ResetMoveCursor();
  }

  private void ResetSizeEastCursor()
  {
    GanttSheet.ResetSizeEastCursor();
  }

  private void ResetSizeWestCursor()
  {
    GanttSheet.ResetSizeWestCursor();
  }

  private void ResetTimeBounds()
  {
    GanttSheet.ResetTimeBounds();
  }

  private void ResetTimeGrids()
  {
    GanttSheet.ResetTimeGrids();
  }

  private void ResetTimeLine()
  {
    TimeLine = null;
  }

  /// <summary>
  /// Scrolls the time scale to show the previous time interval.
  /// </summary>
  public void ScrollLeft()
  {
    // DateTime arithmetic throws when the result would fall before DateTime.MinValue. In that case
    // the view is pinned to the earliest time.
    try
    {
      TimeSpan ts = GetSmallScrollBarIncrement();
      FirstVisibleTime -= ts;
    }
    catch (Exception)
    {
      FirstVisibleTime = DateTime.MinValue;
    }
  }

  /// <summary>
  /// Scrolls the time scale to show the next time interval.
  /// </summary>
  public void ScrollRight()
  {
    // When the step would pass DateTime.MaxValue, the view is pinned so that its end falls at
    // MaxValue.
    try
    {
      TimeSpan ts = GetSmallScrollBarIncrement();
      FirstVisibleTime += ts;
    }
    catch (Exception)
    {
      FirstVisibleTime = DateTime.MaxValue - VisibleDuration;
    }
  }

  internal void SetDesignHost(Control host)
  {
    _sheet.SetDesignHost(host);
  }

  private void SheetHasChanged(object sender, EventArgs e)
  {
    if (!_initializing)
      UpdateTimeScaleMargin();
  }

  private bool ShouldSerializeActivityBarHeight()
  {
    return GanttSheet.ShouldSerializeActivityBarHeight();
  }

  private bool ShouldSerializeActivityBarStyles()
  {
    return GanttSheet.ShouldSerializeActivityBarStyles();
  }

  private bool ShouldSerializeActivityToolTip()
  {
    return GanttSheet.ShouldSerializeActivityToolTip();
  }

  /// <summary>
  /// The sheet's own property descriptor decides, so the sheet's ambient and default rules are
  /// honoured. A missing property means nothing is written.
  /// </summary>
  internal bool ShouldSerializeAlternatingBackColor()
  {
    PropertyDescriptor pd = TypeDescriptor.GetProperties(GanttSheet)["AlternatingBackColor"];
    if (pd == null)
      return false;
    return pd.ShouldSerializeValue(GanttSheet);
  }

  private bool ShouldSerializeDateIndicators()
  {
    return GanttSheet.ShouldSerializeDateIndicators();
  }

  /// <summary>
  /// FirstVisibleTime and VisibleDuration are serialized only with the built-in time line. An
  /// external time line holds these values itself, so the TimeLine reference is serialized instead.
  /// </summary>
  private bool ShouldSerializeFirstVisibleTime()
  {
    return _defaultTimeLine;
  }

  private bool ShouldSerializeMoveActivityCursor()
  {
    return GanttSheet.ShouldSerializeMoveActivityCursor();
  }

  private bool ShouldSerializeMoveCursor()
  {
    return GanttSheet.ShouldSerializeMoveCursor();
  }

  private bool ShouldSerializeSizeEastCursor()
  {
    return GanttSheet.ShouldSerializeSizeEastCursor();
  }

  private bool ShouldSerializeSizeWestCursor()
  {
    return GanttSheet.ShouldSerializeSizeWestCursor();
  }

  private bool ShouldSerializeTimeBounds()
  {
    return GanttSheet.ShouldSerializeTimeBounds();
  }

  private bool ShouldSerializeTimeGrids()
  {
    return GanttSheet.ShouldSerializeTimeGrids();
  }

  private bool ShouldSerializeTimeLine()
  {
    return !_defaultTimeLine;
  }

  private bool ShouldSerializeTimeScaleFont()
  {
    PropertyDescriptor pd = TypeDescriptor.GetProperties(TimeScale)["Font"];
    if (pd == null)
      return false;
    return pd.ShouldSerializeValue(TimeScale);
  }

  private bool ShouldSerializeTimeScaleRows()
  {
    return TimeScale.ShouldSerializeRows();
  }

  private bool ShouldSerializeVisibleDuration()
  {
    return _defaultTimeLine;
  }

  /// <summary>
  /// Skipped while initializing or when the time scale has no rows.
  /// </summary>
  private void SyncGridWithTimeScale()
  {
    if (!_initializing && (_timeScale.Rows.Count > 0))
    {
      // If the grids had not been edited by the user, the sync is done with modification tracking
      // suspended. The generated grids then still count as unmodified. The finally block restores
      // tracking even if Synchronize throws.
      bool gridsModified = _sheet.IsGridsModified();
      if (!gridsModified)
        _sheet.ForgetGridModification(true);
      try
      {
        _sheet.TimeGrids.Synchronize(_timeScale.Rows);
      }
      finally
      {
        if (!gridsModified)
          _sheet.ForgetGridModification(false);
      }
    }
  }

  private void TimeLineHasChanged(object sender, TimeLineChangeEventArgs e)
  {
    OnTimeLineChanged(e);
  }

  private void TimeLineIsChanging(object sender, TimeLineChangeEventArgs e)
  {
    if (TimeLineChanging != null)
      TimeLineChanging(this, e);
  }

  /// <summary>
  /// A change of rows can change both the automatic grid and the step size of the finest row.
  /// </summary>
  private void TimeScaleRowsHasChanged(object sender, EventArgs e)
  {
    if (AutoGrid)
      SyncGridWithTimeScale();

    UpdateSmallScrollBarIncrement();
  }

  /// <summary>
  /// Outputs the contents of the control into a <see cref="Image"/> instance.
  /// </summary>
  public Image ToImage()
  {
    return ToImage(System.Drawing.Imaging.PixelFormat.Format32bppArgb);
  }

  /// <summary>
  /// Outputs the contents of the control into a <see cref="Image"/> instance.
  /// </summary>
  /// <param name="format">The <see cref="System.Drawing.Imaging.PixelFormat"/> of the output image.</param>
  public Image ToImage(System.Drawing.Imaging.PixelFormat format)
  {
    // Rendering needs the children laid out, so the handle is created on demand.
    if (!IsHandleCreated)
      CreateControl();

    // A zero-size client area yields null instead of a bitmap. Callers must handle that.
    if ((ClientSize.Width == 0) || (ClientSize.Height == 0))
      return null;

    // The caller owns the returned bitmap and must dispose it.
    Bitmap result = new Bitmap(ClientSize.Width, ClientSize.Height, format);
    Graphics g = Graphics.FromImage(result);
    try
    {
      using (PaintEventArgs e = new PaintEventArgs(g, ClientRectangle))
      {
        g.Clip = new Region(e.ClipRectangle);

        // Each child renders its own image. The sheet image is placed at the sheet's Top so it
        // lands below the time scale. A hidden time scale is left out, and its strip is left
        // unpainted.
        using (Image sheetImage = _sheet.ToImage(format))
        using (Image timeScaleImage = _timeScale.Visible ?
          _timeScale.ToImage(format) : null)
        {
          if (timeScaleImage != null)
            g.DrawImage(timeScaleImage, 0, 0);

          if (sheetImage != null)
            g.DrawImage(sheetImage, 0, _sheet.Top);
        }
        return result;
      }
    }
    finally
    {
      g.Dispose();
    }
  }

  private void UpdateSmallScrollBarIncrement()
  {
    // Converts one time step to pixels. For example, a one-day step at 40 pixels per day gives a
    // SmallIncrement of 40. A zero or negative result, as with no rows, leaves the previous
    // increment.
    int nSize = (int) _sheet.TimeLine.GetSizeOf(GetSmallScrollBarIncrement());
    if (nSize > 0)
      _sheet.TimeScrollBar.SmallIncrement = nSize;
  }

  /// <summary>
  /// The time scale's right margin is set to the gap between the panel and the sheet's time area,
  /// such as the width of the vertical scrollbar. This keeps header ticks over grid lines. With a
  /// client right of 500 and a time rectangle right of 483, the margin is 17. Right-to-left layout
  /// measures the gap on the left side instead.
  /// </summary>
  private void UpdateTimeScaleMargin()
  {
    int nRight = RightToLeft == RightToLeft.No ?
      ClientRectangle.Right - _sheet.TimeRectangle.Right :
      -ClientRectangle.X + _sheet.TimeRectangle.X;
    _timeScale.TimeMargins.Right = nRight;
  }

  private void VisibleWidthHasChanged(object sender, EventArgs e)
  {
    if (VisibleWidthChanged != null)
      VisibleWidthChanged(this, e);
  }

  /// <summary>
  /// Zooms-in the time scale.
  /// </summary>
  public void ZoomIn()
  {
    TimeScale.ZoomIn();
  }

  /// <summary>
  /// Zooms-out the time scale.
  /// </summary>
  public void ZoomOut()
  {
    TimeScale.ZoomOut();
  }

  /// <summary>
  /// Zooms to content.
  /// </summary>
  /// <param name="animate">The value indicating whether or not to animate the time scaling.</param>
  public void ZoomToFit(bool animate)
  {
    GanttSheet.ZoomToFit(animate);
  }

  // Properties
  /// <summary>
  /// Gets or sets the height of activity bars.
  /// </summary>
  [Category("Layout"),
  AmbientValue(-1),
  Description("The height of activity bars.")]
  public int ActivityBarHeight
  {
    get { return GanttSheet.ActivityBarHeight; }
    set { GanttSheet.ActivityBarHeight = value; }
  }

  /// <summary>
  /// Gets the styles for activities.
  /// </summary>
  [Category("Appearance"),
  DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
  Description("The collection of styles for activities."),
  Editor("QUAVANIA.Views.Gantt.Windows.Forms.Design.ActivityBarStyleCollectionEditor",
    typeof(System.Drawing.Design.UITypeEditor)),
  MergableProperty(false)]
  public ActivityBarStyleCollection ActivityBarStyles
  {
    get { return GanttSheet.ActivityBarStyles; }
  }

  /// <summary>
  /// Gets or sets the format of tooltip for activities.
  /// </summary>
  [Category("Behavior"),
  Description("The format of tooltip for activities.")]
  public string ActivityToolTip
  {
    get { return GanttSheet.ActivityToolTip; }
    set { GanttSheet.ActivityToolTip = value; }
  }

  /// <summary>
  /// Gets or sets the alternating background color.
  /// </summary>
  [AmbientValue(typeof(Color), ""),
  Category("Colors"),
  Description("The alternating background color."),
  Localizable(true)]
  public Color AlternatingBackColor
  {
    get { return GanttSheet.AlternatingBackColor; }
    set { GanttSheet.AlternatingBackColor = value; }
  }

  /// <summary>
  /// Gets or sets a value indicating whether the grid should be automatically
  /// adjusted with the time scale.
  /// </summary>
  [Category("Appearance"),
  DefaultValue(true),
  Description("Indicates whether the grid should be automatically adjusted with the time scale.")]
  public bool AutoGrid
  {
    get { return _autoGrid; }
    set
    {
      // Switching AutoGrid on resyncs at once. Switching it off keeps the current grids.
      _autoGrid = value;
      if (_autoGrid)
        SyncGridWithTimeScale();
    }
  }

  /// <summary>
  /// Gets or sets the background color.
  /// </summary>
  [DefaultValue(typeof(Color), "Window"),
  Category("Colors"),
  Description("The background color."),
  Localizable(true),
  RefreshProperties(RefreshProperties.All)]
  public override Color BackColor
  {
    // The getter reads the sheet's color, which is set together with the panel's own.
    get { return GanttSheet.BackColor; }
    set
    {
      base.BackColor = value;
      GanttSheet.BackColor = value;
    }
  }

  /// <summary>
  /// Gets or sets the color of the non-row area of the chart.
  /// </summary>
  [DefaultValue(typeof(Color), "AppWorkspace"),
  Category("Colors"),
  Description("The color of the non-row area of the chart."),
  Localizable(true)]
  public Color BackgroundColor
  {
    get { return GanttSheet.BackgroundColor; }
    set { GanttSheet.BackgroundColor = value; }
  }

  /// <summary>
  /// Gets or sets the background image of the control.
  /// </summary>
  [DefaultValue(null),
  Category("Appearance"),
  Description("The background image of the control."),
  Localizable(true)]
  public override Image BackgroundImage
  {
    get { return GanttSheet.BackgroundImage; }
    set { GanttSheet.BackgroundImage = value; }
  }

  /// <summary>
  /// Gets or sets the layout of the background image.
  /// </summary>
  [Browsable(false)]
  public override ImageLayout BackgroundImageLayout
  {
    get { return base.BackgroundImageLayout; }
    set { base.BackgroundImageLayout = value; }
  }

  /// <summary>
  /// Gets or sets a the border style.
  /// </summary>
  [DefaultValue(BorderStyle.Fixed3D),
  Category("Appearance"),
  Description("Inidicates whether or not the panel should have a border.")]
  public BorderStyle BorderStyle
  {
    get { return base.BorderStyle; }
    set { base.BorderStyle = value; }
  }

  /// <summary>
  /// Gets or sets a value indicating whether the user can modify the start time,
  /// end time or duration of the displayed activities with the mouse pointer.
  /// </summary>
  [Category("Behavior"),
  DefaultValue(true),
  Description("Indicates whether the user can modify the start time, end time or duration of the displayed activities with the mouse pointer.")]
  public bool CanEditActivities
  {
    get { return GanttSheet.CanEditActivities; }
    set { GanttSheet.CanEditActivities = value; }
  }

  /// <summary>
  /// Gets or sets a value indicating whether the user can pan the time scale
  /// with the mouse pointer.
  /// </summary>
  [Category("Behavior"),
  DefaultValue(true),
  Description("Indicates whether the user can pan the time scale with the mouse pointer."),
  Localizable(true)]
  public bool CanPanTimeScale
  {
    get { return TimeScale.CanPan; }
    set { TimeScale.CanPan = value; }
  }

  /// <summary>
  /// Gets or sets a value indicating whether the user can modify the zoom level
  /// of the time scale with the mouse pointer.
  /// </summary>
  [Category("Behavior"),
  DefaultValue(true),
  Description("Indicates whether the user can modify the zoom level of the time scale with the mouse pointer."),
  Localizable(true)]
  public bool CanZoomTimeScale
  {
    get { return TimeScale.CanZoom; }
    set { TimeScale.CanZoom = value; }
  }

  /// <summary>
  /// Gets the collection of controls contained within the panel.
  /// </summary>
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public new Control.ControlCollection Controls
  {
    get { return base.Controls; }
  }

  /// <summary>
  /// Gets the collection of date indicators.
  /// </summary>
  [Category("Appearance"),
  DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
  Description("The collection of date indicators."),
  Editor(typeof(QUAVANIA.Views.Gantt.Windows.Forms.Design.DateIndicatorCollectionEditor),
    typeof(System.Drawing.Design.UITypeEditor)),
  MergableProperty(false)]
  public DateIndicatorCollection DateIndicators
  {
    get { return GanttSheet.DateIndicators; }
  }

  /// <summary>
  /// Gets the default size of the control.
  /// </summary>
  protected override Size DefaultSize
  {
    get { return new Size(260, 200); }
  }

  /// <summary>
  /// Gets or sets a value indicating whether tooltips should be displayed using
  /// activity bar styles.
  /// </summary>
  [Category("Behavior"),
  DefaultValue(true),
  Description("Indicates whether tooltips should be displayed using activity bar styles.")]
  public bool EnableStyleToolTips
  {
    get { return GanttSheet.EnableStyleToolTips; }
    set { GanttSheet.EnableStyleToolTips = value; }
  }

  /// <summary>
  /// Gets or sets the first visible time for the chart.
  /// </summary>
  [Category("Time"),
  Description("The first visible time for the chart."),
  Localizable(true),
  RefreshProperties(RefreshProperties.All)]
  public DateTime FirstVisibleTime
  {
    get { return _timeLine.FirstVisibleTime; }
    set { _timeLine.FirstVisibleTime = value; }
  }

  /// <summary>
  /// Gets or sets the drawing mode for the time scale.
  /// </summary>
  [Category("Appearance"),
  DefaultValue(FlatStyle.Standard),
  Description("The drawing mode for the time scale."),
  Localizable(true)]
  public FlatStyle FlatStyle
  {
    get { return TimeScale.FlatStyle; }
    set { TimeScale.FlatStyle = value; }
  }

  /// <summary>
  /// Gets or sets the font of the control.
  /// </summary>
  [RefreshProperties(RefreshProperties.All)]
  public override Font Font
  {
    get{ return base.Font; }
    set{ base.Font = value; }
  }

  /// <summary>
  /// Gets or sets the foreground color.
  /// </summary>
  [DefaultValue(typeof(Color), "WindowText"),
  Category("Colors"),
  Description("The foreground color."),
  Localizable(true)]
  public override Color ForeColor
  {
    get { return base.ForeColor; }
    set
    {
      base.ForeColor = value;
      GanttSheet.ForeColor = value;
    }
  }

  [Browsable(false)]
  public QUAVANIA.Views.Gantt.Data.IGanttModel GanttModel
  {
    get
    {
      if (RowController == null)
        return null;
      else
        return RowController.GanttModel;
    }
  }

  /// <summary>
  /// Gets the Gantt sheet of the control.
  /// </summary>
  [Browsable(false),
  DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
  ReadOnly(true)]
  public GanttSheet GanttSheet
  {
    get { return _sheet; }
  }

  /// <summary>
  /// Gets or sets a value indicating whether the sheet has responsibility for drawing
  /// rows.
  /// </summary>
  [Category("Behavior"),
  DefaultValue(false),
  Description("Indicates if the user will handle the painting of Gantt sheet rows."),
  Localizable(true)]
  public bool GanttSheetOwnerDraw
  {
    get { return GanttSheet.OwnerDraw; }
    set { GanttSheet.OwnerDraw = value; }
  }

  /// <summary>
  /// Gets or sets the color of grid lines.
  /// </summary>
  [DefaultValue(typeof(Color), "Control"),
  Category("Colors"),
  Description("The color of grid lines."),
  Localizable(true)]
  public Color GridLineColor
  {
    get { return GanttSheet.GridLineColor; }
    set { GanttSheet.GridLineColor = value; }
  }

  /// <summary>
  /// Gets or sets the style of horizontal grid lines.
  /// </summary>
  [DefaultValue(GridLineStyle.Solid),
  Category("Appearance"),
  Description("The style of horizontal grid lines."),
  Localizable(true)]
  public GridLineStyle GridLineStyle
  {
    get { return GanttSheet.GridLineStyle; }
    set { GanttSheet.GridLineStyle = value; }
  }

  /// <summary>
  /// Gets or sets the visibility of the horizontal scrollbar.
  /// </summary>
  [Browsable(true),
  Category("Layout"),
  DefaultValue(ScrollBarVisibility.Auto),
  Description("The visibility of the horizontal scrollbar."),
  Localizable(true)]
  public ScrollBarVisibility HScrollBar
  {
    get { return GanttSheet.HScrollBar; }
    set { GanttSheet.HScrollBar = value; }
  }

  bool ITimeLine.Adjusting
  {
    get { return _timeLine.Adjusting; }
    set { _timeLine.Adjusting = value; }
  }

  bool ITimeLine.IsLinear
  {
    get { return _timeLine.IsLinear; }
  }

  int ITimeScrollable.VisibleWidth
  {
    // The visible width is the sheet's time area, not the whole panel. It excludes scrollbars and
    // borders.
    get { return GanttSheet.TimeRectangle.Width; }
  }

  /// <summary>
  /// Gets or sets a value indicating whether the modification of the time interval of an
  /// activity with the mouse pointer is instantaneous.
  /// </summary>
  [Category("Behavior"),
  DefaultValue(true),
  Description("Indicates whether the modification of the time interval of an activity with the mouse pointer is instantaneous.")]
  public bool InstantEditing
  {
    get { return GanttSheet.InstantEditing; }
    set { GanttSheet.InstantEditing = value; }
  }

  /// <summary>
  /// Gets or sets a value indicating whether the scrolling with the time scale
  /// is instantaneous or delayed until the user stops the interaction.
  /// </summary>
  [Category("Behavior"),
  DefaultValue(true),
  Description("Indicates whether the scrolling with the time scale is instantaneous or delayed until the user stops the interaction.")]
  public bool InstantTimeScrolling
  {
    // Both children receive the value, but the getter reads only the time scale's.
    get { return _timeScale.InstantTimeScrolling; }
    set
    {
      _timeScale.InstantTimeScrolling = value;
      _sheet.InstantTimeScrolling = value;
    }
  }

  internal bool IsInitializing
  {
    get { return _initializing; }
  }

  /// <summary>
  /// Gets or sets the last visible time of the chart.
  /// </summary>
  [Category("Time"),
  Description("The last visible time of the chart."),
  DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
  RefreshProperties(RefreshProperties.All)]
  public DateTime LastVisibleTime
  {
    get { return _timeScale.LastVisibleTime; }
    set { _timeScale.LastVisibleTime = value; }
  }

  /// <summary>
  /// Gets or sets the cursor used to move an activity.
  /// </summary>
  [Browsable(true),
  Category("Behavior"),
  Description("The cursor used to move an activity.")]
  public Cursor MoveActivityCursor
  {
    get { return GanttSheet.MoveActivityCursor; }
    set { GanttSheet.MoveActivityCursor = value; }
  }

  /// <summary>
  /// Gets or sets the cursor used to indicate that an activity can be moved.
  /// </summary>
  [Browsable(true),
  Category("Behavior"),
  Description("The cursor used to indicate that an activity can be moved in the Gantt sheet.")]
  public Cursor MoveCursor
  {
    get { return GanttSheet.MoveCursor; }
    set { GanttSheet.MoveCursor = value; }
  }

  /// <summary>
  /// Gets or sets a value indicating whether the user can select more than one row.
  /// </summary>
  [Browsable(true),
  Category("Behavior"),
  DefaultValue(true),
  Description("Allows multiple rows to be selected."),
  Localizable(true)]
  public bool MultiSelect
  {
    get { return GanttSheet.MultiSelect; }
    set { GanttSheet.MultiSelect = value; }
  }

  /// <summary>
  /// Gets or sets a value indicating whether tick marks on the time scale should
  /// be visible.
  /// </summary>
  [Category("Appearance"),
  DefaultValue(true),
  Description("Indicates whether the separators of the time scale should be drawn."),
  Localizable(true)]
  public bool PaintTimeScaleTicks
  {
    get { return TimeScale.PaintTicks; }
    set { TimeScale.PaintTicks = value; }
  }

  /// <summary>
  /// Gets or sets the row controller.
  /// </summary>
  [Category("Data"),
  DefaultValue(null),
  Description("The row controller for the sheet.")]
  public IGanttRowController RowController
  {
    get { return _sheet.RowController; }
    set { _sheet.RowController = value; }
  }

  /// <summary>
  /// Gets or sets the color of backgound of selected items in the Gantt sheet.
  /// </summary>
  [DefaultValue(typeof(Color), "Highlight"),
  Category("Colors"),
  Description("The background color of selected rows."),
  Localizable(true)]
  public Color SelectionBackColor
  {
    get { return GanttSheet.SelectionBackColor; }
    set { GanttSheet.SelectionBackColor = value; }
  }

  /// <summary>
  /// Gets or sets the foreground color for selected items on the Gantt sheet.
  /// </summary>
  [DefaultValue(typeof(Color), "HighlightText"),
  Category("Colors"),
  Description("The foreground color of selected rows."),
  Localizable(true)]
  public Color SelectionForeColor
  {
    get { return GanttSheet.SelectionForeColor; }
    set { GanttSheet.SelectionForeColor = value; }
  }

  /// <summary>
  /// Gets or sets a value indicating whether selected rows should be painted on the
  /// Gantt sheet.
  /// </summary>
  [Category("Appearance"),
  DefaultValue(true),
  Description("Indicates whether selected rows should be painted on the Gantt sheet.")]
  public bool ShowSelectedRowsOnGanttSheet
  {
    get { return GanttSheet.ShowSelectedRows; }
    set { GanttSheet.ShowSelectedRows = value; }
  }

  /// <summary>
  /// Gets or sets a value indicating whether tooltips should be displayed on activities.
  /// </summary>
  [Category("Behavior"),
  DefaultValue(true),
  Description("Indicates whether tooltips should be displayed on activities.")]
  public bool ShowTooltips
  {
    get { return GanttSheet.ShowTooltips; }
    set { GanttSheet.ShowTooltips = value; }
  }

  /// <summary>
  /// Gets or sets the cursor used to resize an activity to the east.
  /// </summary>
  [Browsable(true),
  Category("Behavior"),
  Description("The cursor used to resize an activity to the east.")]
  public Cursor SizeEastCursor
  {
    get { return GanttSheet.SizeEastCursor; }
    set { GanttSheet.SizeEastCursor = value; }
  }

  /// <summary>
  /// Gets or sets the cursor used to resize an activity to the west.
  /// </summary>
  [Browsable(true),
  Category("Behavior"),
  Description("The cursor used to resize an activity to the west.")]
  public Cursor SizeWestCursor
  {
    get { return GanttSheet.SizeWestCursor; }
    set { GanttSheet.SizeWestCursor = value; }
  }

  /// <summary>
  /// Gets or sets the time unit used for snapping date and time values.
  /// </summary>
  [Category("Behavior"),
  DefaultValue(TimeUnit.Hour),
  Description("The time unit used for snapping date and time values.")]
  public TimeUnit SnapUnit
  {
    get { return GanttSheet.SnapUnit; }
    set { GanttSheet.SnapUnit = value; }
  }

  /// <summary>
  /// Gets or sets the scrolling time bounds of the Gantt sheet.
  /// </summary>
  [Category("Data"),
  Description("The scrolling time bounds of the Gantt sheet."),
  RefreshProperties(RefreshProperties.All)]
  public ITimeRange TimeBounds
  {
    get { return GanttSheet.TimeBounds; }
    set { GanttSheet.TimeBounds = value; }
  }

  /// <summary>
  /// Gets the collection of vertical grids of the Gantt sheet.
  /// </summary>
  [Category("Appearance"),
  DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
  Description("The collection of vertical grids of the Gantt sheet."),
  Editor(typeof(QUAVANIA.Views.Gantt.Windows.Forms.Design.TimeGridCollectionEditor),
    typeof(System.Drawing.Design.UITypeEditor)),
  MergableProperty(false)]
  public TimeGridCollection TimeGrids
  {
    get { return GanttSheet.TimeGrids; }
  }

  /// <summary>
  /// Gets or sets the time controller for the chart.
  /// </summary>
  [Category("Data"),
  Description("The time controller for the chart."),
  RefreshProperties(RefreshProperties.All)]
  public ITimeLine TimeLine
  {
    get { return _timeLine; }
    set
    {
      // In the designer, assigning a time line that leads back to this panel is checked for
      // cycles.
      if (DesignMode)
        TimeControl.CheckForTimeLineCycles(this, value);

      // The old time line is fully unhooked before it is replaced, so its events no longer reach
      // this panel.
      if (_timeLine is IComponent)
        ((IComponent) _timeLine).Disposed -= new EventHandler(DetachTimeLine);

      if (_timeLine != null)
      {
        _timeLine.TimeLineChanging -= new TimeLineChangeEventHandler(TimeLineIsChanging);
        _timeLine.TimeLineChanged -= new TimeLineChangeEventHandler(TimeLineHasChanged);
      }

      if (value == null)
      {
        // Null means a fresh private LinearTimeLine. The setting before it is lost.
        value = new LinearTimeLine();
        _defaultTimeLine = true;
      }
      else
        _defaultTimeLine = false;

      _timeLine = value;

      // If an external time line component is disposed, DetachTimeLine falls back to a default
      // time line.
      if (_timeLine is IComponent)
        ((IComponent) _timeLine).Disposed += new EventHandler(DetachTimeLine);

      _timeLine.TimeLineChanging += new TimeLineChangeEventHandler(TimeLineIsChanging);
      _timeLine.TimeLineChanged += new TimeLineChangeEventHandler(TimeLineHasChanged);

      // Both children share the same instance, which keeps the header and chart in step.
      _timeScale.TimeLine = value;
      _sheet.TimeLine = value;

      // A change event is always raised after a swap, so the scroll step is recomputed when not
      // initializing.
      OnTimeLineChanged(new TimeLineChangeEventArgs());
    }
  }

  /// <summary>
  /// Gets or sets the right and left margin for time scrolling.
  /// </summary>
  [Category("Behavior"),
  DefaultValue(50),
  Description("The right and left margin for time scrolling."),
  Localizable(true),
  RefreshProperties(RefreshProperties.All)]
  public int TimeMargin
  {
    get { return GanttSheet.TimeMargin; }
    set { GanttSheet.TimeMargin = value; }
  }

  /// <summary>
  /// Gets the control that displays the time scale.
  /// </summary>
  [Browsable(false),
  DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
  ReadOnly(true)]
  public TimeScale TimeScale
  {
    get { return _timeScale; }
  }

  /// <summary>
  /// Gets or sets the background color of the time scale.
  /// </summary>
  [DefaultValue(typeof(Color), "Control"),
  Category("Colors"),
  Description("The background color of the time scale."),
  Localizable(true)]
  public Color TimeScaleBackColor
  {
    get { return TimeScale.BackColor; }
    set { TimeScale.BackColor = value; }
  }

  /// <summary>
  /// Gets or sets the font used for the time scale text.
  /// </summary>
  [AmbientValue(null),
  Category("Appearance"),
  Description("The font used for the time scale."),
  Localizable(true)]
  public Font TimeScaleFont
  {
    get { return _timeScale.Font; }
    set { _timeScale.Font = value; }
  }

  /// <summary>
  /// Gets or sets the foreground color of the time scale.
  /// </summary>
  [DefaultValue(typeof(Color), "ControlText"),
  Category("Colors"),
  Description("The foreground color of the time scale."),
  Localizable(true)]
  public Color TimeScaleForeColor
  {
    get { return TimeScale.ForeColor; }
    set { TimeScale.ForeColor = value; }
  }

  /// <summary>
  /// Gets or sets a value indicating whether the sheet has responsibility for drawing
  /// rows.
  /// </summary>
  [DefaultValue(false),
  Category("Behavior"),
  Description("Indicates if the user will handle the painting of time scale rows."),
  Localizable(true)]
  public bool TimeScaleOwnerDraw
  {
    get { return TimeScale.OwnerDraw; }
    set { TimeScale.OwnerDraw = value; }
  }

  /// <summary>
  /// Gets or sets the policy used to handle the time scale rows.
  /// </summary>
  [DefaultValue(TimeScaleRowPolicy.Bounded),
  Category("Appearance"),
  Description("The policy used to handle the time scale rows."),
  RefreshProperties(RefreshProperties.All)]
  public TimeScaleRowPolicy TimeScaleRowPolicy
  {
    get { return TimeScale.RowPolicy; }
    set { TimeScale.RowPolicy = value; }
  }

  /// <summary>
  /// Gets the collection of time scale rows.
  /// </summary>
  [Description("The collection of rows of the time scale."),
  Category("Appearance"),
  DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
  ReadOnly(true),
  Editor(typeof(TimeScaleRowCollectionEditor),
    typeof(System.Drawing.Design.UITypeEditor)),
  MergableProperty(false)]
  public TimeScaleRowCollection TimeScaleRows
  {
    get { return TimeScale.Rows; }
  }

  /// <summary>
  /// Gets or sets a value that specifies if the text rendering should be
  /// compatible with old version of Gantt for .NET
  /// </summary>
  [Category("Behavior"),
  DefaultValue(false),
  Description("Specifies if the text rendering should be compatible with old version of Gantt for .NET")]
  public bool UseCompatibleTextRendering
  {
    get { return TimeScale.UseCompatibleTextRendering; }
    set
    {
      TimeScale.UseCompatibleTextRendering = value;
      GanttSheet.UseCompatibleTextRendering = value;
    }
  }

  /// <summary>
  /// Gets or sets a value indicating whether the vertical grid should be painted in
  /// the non-row area of the Gantt sheet.
  /// </summary>
  [Browsable(true),
  Category("Appearance"),
  DefaultValue(false),
  Description("Indicates whether the vertical grid should be painted on the non-row area of the Gantt sheet.")]
  public bool VerticalGridToBottom
  {
    get { return GanttSheet.VerticalGridToBottom; }
    set { GanttSheet.VerticalGridToBottom = value; }
  }

  /// <summary>
  /// Gets or sets the visible duration for the time scale.
  /// </summary>
  [Category("Time"),
  Description("The visible duration for the time scale."),
  Localizable(true),
  RefreshProperties(RefreshProperties.All)]
  public TimeSpan VisibleDuration
  {
    get
    {
      // Before the handle exists or during initialization, the stored value is returned, because
      // the time scale cannot yet compute a duration.
      if (IsHandleCreated && !IsInitializing)
        return _timeScale.VisibleDuration;
      return _duration; // We fake this until the handle is created
    }
    set
    {
      // Zero and negative durations are rejected, except during initialization. There they are
      // stored but never applied, since only positive ticks are used later.
      if ((value.Ticks <= 0) && !IsInitializing)
        throw new ArgumentOutOfRangeException("value", "Visible Duration must be positive");

      if (!IsHandleCreated || IsInitializing)
        _duration = value;
      else
        _timeScale.VisibleDuration = value;
    }
  }

  /// <summary>
  /// Gets or sets the visible time interval.
  /// </summary>
  [Browsable(false),
  DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public DateTimeInterval VisibleTimeInterval
  {
    get { return _timeScale.VisibleTimeInterval; }
    set { _timeScale.VisibleTimeInterval = value; }
  }

  /// <summary>
  /// Gets or sets the visibility of the vertical scrollbar.
  /// </summary>
  [Browsable(true),
  Category("Layout"),
  DefaultValue(ScrollBarVisibility.Auto),
  Description("The visibility of the vertical scrollbar."),
  Localizable(true)]
  public ScrollBarVisibility VScrollBar
  {
    get { return GanttSheet.VScrollBar; }
    set { GanttSheet.VScrollBar = value; }
  }

  /// <summary>
  /// Gets or sets the number of animation steps when zooming.
  /// </summary>
  [Browsable(true),
  Category("Behavior"),
  DefaultValue(0),
  Description("The number of animation steps when zooming.")]
  public int ZoomAnimationSteps
  {
    get { return TimeScale.ZoomAnimationSteps; }
    set
    {
      // Both children receive the value, but the getter reads only the time scale's.
      TimeScale.ZoomAnimationSteps = value;
      GanttSheet.ZoomAnimationSteps = value;
    }
  }
}
}
