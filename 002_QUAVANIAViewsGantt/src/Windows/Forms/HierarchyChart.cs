using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Permissions;
using System.Windows.Forms;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Windows.Forms;
using Allabex.Revizor.Views;
using Allabex.Revizor.Views.Controls;
using Allabex.Revizor.Win.Misc;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
  /// <summary>
  /// Provides a base class for hierarchy charts made of a table and a Gantt sheet.
  /// </summary>
  [Designer("QUAVANIA.Views.Gantt.Windows.Forms.Design.HierarchyChartDesigner")]
  [DefaultProperty("GanttModel")]
  [DefaultEvent("GanttSheetClick")]
  public abstract class HierarchyChart : Control, ISupportInitialize, ITimeScrollable, ITimeLine,
    IGanttRowController, IRProfileControl
  {
    bool _defaultTimeLine;
    bool _initializing;
    int _maxSplitterPos;
    ScrollGanttSheet _scrollSheet;
    Splitter _splitter;
    GanttTable _table;
    ITimeLine _timeLine;

    #region  >> ProfileKey

    private const string m_profilename = "CHART_{0}_{1}";
    private string m_profileKey;

    #endregion  //  ProfileKey

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the HierarchyChart class.
    /// </summary>
    protected HierarchyChart()
    {
      // The table and sheet are created by the subclass factories before anything else, because
      // every step below reads from or subscribes to them.
      _table = CreateGanttTable();
      _table.SetDesignHost(this);
      _splitter = new Splitter();
      _scrollSheet = CreateScrollGanttSheet();
      _scrollSheet.SetDesignHost(this);

      // These handlers are attached before any setting is applied, so the changes made later in
      // the constructor already reach them.
      TimeScale.SizeChanged += TimeScaleSizeChanged;
      _scrollSheet.VisibleDurationChanged += DurationHasChanged;
      _scrollSheet.VisibleWidthChanged += VisibleWidthHasChanged;
      _table.RowControllerChanged += RowControllerHasChanged;
      _table.GanttModelChanging += GanttModelIsChanging;
      _table.GanttModelChanged += GanttModelHasChanged;

      BackColor = SystemColors.Window;
      ForeColor = SystemColors.WindowText;
      HeaderBackColor = SystemColors.Control;
      HeaderForeColor = SystemColors.ControlText;
      FlatStyle = FlatStyle.Standard;
      _table.TabIndex = 1;

      _table.VScrollBar = ScrollBarVisibility.Show;
      _table.HScrollBar = ScrollBarVisibility.Hide;

      _splitter.BackColor = SystemColors.Control;
      _splitter.SplitterMoved += SplitterHasMoved;
      _splitter.DoubleClick += SplitterDoubleClick;

      // The sheet takes its row layout from the table, so rows scroll and size together in both
      // halves.
      _scrollSheet.RowController = _table;

      // This is called once by hand so the table's column header already matches the time scale
      // height before the first layout. Otherwise the first table row and the first sheet row
      // would start at different heights.
      TimeScaleSizeChanged(TimeScale, EventArgs.Empty);

      // The table and splitter dock to the reading-start edge, and the sheet fills whatever width
      // is left.
      if (RightToLeft != RightToLeft.Yes)
      {
        _table.Dock = DockStyle.Left;
        _scrollSheet.Dock = DockStyle.Fill;
        _splitter.Dock = DockStyle.Left;
      }
      else
      {
        _table.Dock = DockStyle.Right;
        _scrollSheet.Dock = DockStyle.Fill;
        _splitter.Dock = DockStyle.Right;
      }

      // Layout is suspended while the three children are added, so they are docked together in a
      // single pass.
      SuspendLayout();

      // Windows Forms docks the last added control first. Adding them in this order puts the table
      // at the edge, the splitter beside it and the sheet in the remaining space. Changing the
      // order changes where each part ends up.
      Controls.Add(_scrollSheet);
      Controls.Add(_splitter);
      Controls.Add(_table);

      ResumeLayout(true);

      // This records the table's docked width as the preferred splitter position. OnResize grows
      // the table back up to this width after the control has been narrowed.
      _maxSplitterPos = GanttTable.Width;

      // Passing null installs a default LinearTimeLine, sets _defaultTimeLine and hooks its
      // events. Without this call, _timeLine would be null for every ITimeLine member.
      TimeLine = null;

      // A click on the sheet or the time scale moves focus to the table, so the keyboard keeps
      // driving row navigation.
      GanttSheet.MouseDown += ScrollGanttSheetMouseDown;
      TimeScale.MouseDown += ScrollGanttSheetMouseDown;

      SetStyle(ControlStyles.Selectable, true);

      // Focus starts on the table, the part that handles keyboard input.
      _table.Focus();
    }

    #endregion //Constructors

    #region Events

    /// <summary>
    /// Occurs when the ActivityBarHeight property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the ActivityBarHeight property is changed on the control.")]
    public event EventHandler ActivityBarHeightChanged
    {
      // Forwarded events are attached straight to the child control. Handlers therefore receive
      // that child, not this chart, as sender. Only GanttModelChanged, GanttModelChanging,
      // RowControllerChanged, SplitterPositionChanged, the time line events and the visible
      // duration and width events are re-raised with the chart as sender.
      add { GanttSheet.ActivityBarHeightChanged += value; }
      remove { GanttSheet.ActivityBarHeightChanged -= value; }
    }

    /// <summary>
    /// Occurs when the ActivityToolTip property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the ActivityToolTip property is changed on the control.")]
    public event EventHandler ActivityToolTipChanged
    {
      add { GanttSheet.ActivityToolTipChanged += value; }
      remove { GanttSheet.ActivityToolTipChanged -= value; }
    }

    /// <summary>
    /// Occurs when the rows of the time scale must be recomputed.
    /// </summary>
    [Category("TimeScale")]
    [Description("Occurs when the rows of the time scale must be recomputed.")]
    public event EventHandler AdjustTimeScaleRows
    {
      add { TimeScale.AdjustRows += value; }
      remove { TimeScale.AdjustRows -= value; }
    }

    /// <summary>
    /// Occurs when the AlternatingBackColor property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the AlternatingBackColor property is changed on the control.")]
    public event EventHandler AlternatingBackColorChanged
    {
      add { GanttTable.AlternatingBackColorChanged += value; }
      remove { GanttTable.AlternatingBackColorChanged -= value; }
    }
    /// <summary>
    /// Occurs when the BackgroundColor property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the BackgroundColor property is changed on the control.")]
    public event EventHandler BackgroundColorChanged
    {
      add { GanttTable.BackgroundColorChanged += value; }
      remove { GanttTable.BackgroundColorChanged -= value; }
    }

    /// <summary>
    /// Event fired after the time interval of an activity is changed using the mouse pointer.
    /// </summary>
    [Category("Behavior")]
    [Description("Event fired after the time interval of an activity is changed using the mouse pointer.")]
    public event AfterEditActivityEventHandler AfterEditActivity
    {
      add { GanttSheet.AfterEditActivity += value; }
      remove { GanttSheet.AfterEditActivity -= value; }
    }

    /// <summary>
    /// Event fired before the time interval of an activity is changed using the mouse pointer.
    /// </summary>
    [Category("Behavior")]
    [Description("Event fired before the time interval of an activity is changed using the mouse pointer.")]
    public event BeforeEditActivityEventHandler BeforeEditActivity
    {
      add { GanttSheet.BeforeEditActivity += value; }
      remove { GanttSheet.BeforeEditActivity -= value; }
    }

    /// <summary>
    /// Occurs when the BorderStyle property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the BorderStyle property is changed on the control.")]
    public event EventHandler BorderStyleChanged
    {
      add { GanttTable.BorderStyleChanged += value; }
      remove { GanttTable.BorderStyleChanged -= value; }
    }

    /// <summary>
    /// Occurs when the CanEditActivities property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the CanEditActivities property is changed on the control.")]
    public event EventHandler CanEditActivitiesChanged
    {
      add { GanttSheet.CanEditActivitiesChanged += value; }
      remove { GanttSheet.CanEditActivitiesChanged -= value; }
    }
    /// <summary>
    /// Occurs when the CanMoveTableColumns property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the CanMoveTableColumns property is changed on the control.")]
    public event EventHandler CanMoveTableColumnsChanged
    {
      add { GanttTable.CanMoveColumnsChanged += value; }
      remove { GanttTable.CanMoveColumnsChanged -= value; }
    }

    /// <summary>
    /// Occurs when the CanResizeRows property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the CanResizeRows property is changed on the control.")]
    public event EventHandler CanResizeRowsChanged
    {
      add { GanttTable.CanResizeRowsChanged += value; }
      remove { GanttTable.CanResizeRowsChanged -= value; }
    }

    /// <summary>
    /// Occurs when the CanResizeTableColumns property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the CanResizeTableColumns property is changed on the control.")]
    public event EventHandler CanResizeTableColumnsChanged
    {
      add { GanttTable.CanResizeColumnsChanged += value; }
      remove { GanttTable.CanResizeColumnsChanged -= value; }
    }

    /// <summary>
    /// Occurs when the Gantt sheet draws rows in owner draw mode.
    /// </summary>
    [Category("Behavior")]
    [Description("Occurs when the Gantt sheet draws rows in owner draw mode.")]
    public event DrawGanttSheetRowEventHandler DrawGanttSheetRow
    {
      add { GanttSheet.DrawRow += value; }
      remove { GanttSheet.DrawRow -= value; }
    }

    /// <summary>
    /// Occurs when the table draw cells in owner draw mode.
    /// </summary>
    [Category("Behavior")]
    [Description("Occurs when the table draw cells in owner draw mode.")]
    public event DrawTableCellEventHandler DrawGanttTableCell
    {
      add { GanttTable.DrawTableCell += value; }
      remove { GanttTable.DrawTableCell -= value; }
    }

    /// <summary>
    /// Occurs when the time scale draws rows in owner draw mode.
    /// </summary>
    [Category("Behavior")]
    [Description("Occurs when the time scale draws rows in owner draw mode.")]
    public event DrawTimeScaleRowEventHandler DrawTimeScaleRow
    {
      add { TimeScale.DrawRow += value; }
      remove { TimeScale.DrawRow -= value; }
    }

    /// <summary>
    /// Occurs when the EnableStyleToolTips property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the EnableStyleToolTips property is changed on the control.")]
    public event EventHandler EnableStyleToolTipsChanged
    {
      add { GanttSheet.EnableStyleToolTipsChanged += value; }
      remove { GanttSheet.EnableStyleToolTipsChanged -= value; }
    }

    /// <summary>
    /// Occurs when the GanttModel property has changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the GanttModel property has changed on the control.")]
    public event EventHandler GanttModelChanged;

    /// <summary>
    /// Occurs when the GanttModel property is changing on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the GanttModel property is changing on the control.")]
    public event EventHandler GanttModelChanging;

    /// <summary>
    /// Occurs when the Gantt sheet is clicked.
    /// </summary>
    [Category("Action")]
    [Description("Occurs when the Gantt sheet is clicked.")]
    public event EventHandler GanttSheetClick
    {
      add { GanttSheet.Click += value; }
      remove { GanttSheet.Click -= value; }
    }

    /// <summary>
    /// Occurs when the Gantt sheet is double-clicked.
    /// </summary>
    [Category("Action")]
    [Description("Occurs when the Gantt sheet is double-clicked.")]
    public event EventHandler GanttSheetDoubleClick
    {
      add { GanttSheet.DoubleClick += value; }
      remove { GanttSheet.DoubleClick -= value; }
    }

    /// <summary>
    /// Occurs when the mouse pointer is over the Gantt sheet and the mouse button is pressed.
    /// </summary>
    [Category("Mouse")]
    [Description("Occurs when the mouse pointer is over the Gantt sheet and the mouse button is pressed.")]
    public event MouseEventHandler GanttSheetMouseDown
    {
      add { GanttSheet.MouseDown += value; }
      remove { GanttSheet.MouseDown -= value; }
    }

    /// <summary>
    /// Occurs when the mouse pointer enters the Gantt sheet.
    /// </summary>
    [Category("Mouse")]
    [Description("Occurs when the mouse pointer enters the Gantt sheet.")]
    public event EventHandler GanttSheetMouseEnter
    {
      add { GanttSheet.MouseEnter += value; }
      remove { GanttSheet.MouseEnter -= value; }
    }

    /// <summary>
    /// Occurs when the mouse pointer hovers over the Gantt sheet.
    /// </summary>
    [Category("Mouse")]
    [Description("Occurs when the mouse pointer hovers over the Gantt sheet.")]
    public event EventHandler GanttSheetMouseHover
    {
      add { GanttSheet.MouseHover += value; }
      remove { GanttSheet.MouseHover -= value; }
    }

    /// <summary>
    /// Occurs when the mouse pointer leaves the Gantt sheet.
    /// </summary>
    [Category("Mouse")]
    [Description("Occurs when the mouse pointer leaves the Gantt sheet.")]
    public event EventHandler GanttSheetMouseLeave
    {
      add { GanttSheet.MouseLeave += value; }
      remove { GanttSheet.MouseLeave -= value; }
    }

    /// <summary>
    /// Occurs when the mouse pointer is moved over the Gantt sheet.
    /// </summary>
    [Category("Mouse")]
    [Description("Occurs when the mouse pointer is moved over the Gantt sheet.")]
    public event MouseEventHandler GanttSheetMouseMove
    {
      add { GanttSheet.MouseMove += value; }
      remove { GanttSheet.MouseMove -= value; }
    }

    /// <summary>
    /// Occurs when the mouse pointer is over the Gantt sheet and a mouse button is released.
    /// </summary>
    [Category("Mouse")]
    [Description("Occurs when the mouse pointer is over the Gantt sheet and a mouse button is released.")]
    public event MouseEventHandler GanttSheetMouseUp
    {
      add { GanttSheet.MouseUp += value; }
      remove { GanttSheet.MouseUp -= value; }
    }

    /// <summary>
    /// Occurs when the GanttSheetOwnerDraw property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the GanttSheetOwnerDraw property is changed on the control.")]
    public event EventHandler GanttSheetOwnerDrawChanged
    {
      add { GanttSheet.OwnerDrawChanged += value; }
      remove { GanttSheet.OwnerDrawChanged -= value; }
    }

    /// <summary>
    /// Occurs when the Gantt table is clicked.
    /// </summary>
    [Category("Action")]
    [Description("Occurs when the Gantt table is clicked.")]
    public event EventHandler GanttTableClick
    {
      add { GanttTable.Click += value; }
      remove { GanttTable.Click -= value; }
    }

    /// <summary>
    /// Occurs when the Gantt table is double-clicked.
    /// </summary>
    [Category("Action")]
    [Description("Occurs when the Gantt table is double-clicked.")]
    public event EventHandler GanttTableDoubleClick
    {
      add { GanttTable.DoubleClick += value; }
      remove { GanttTable.DoubleClick -= value; }
    }

    /// <summary>
    /// Occurs when the mouse pointer is over the Gantt Table and the mouse button is pressed.
    /// </summary>
    [Category("Mouse")]
    [Description("Occurs when the mouse pointer is over the Gantt Table and the mouse button is pressed.")]
    public event MouseEventHandler GanttTableMouseDown
    {
      add { GanttTable.MouseDown += value; }
      remove { GanttTable.MouseDown -= value; }
    }

    /// <summary>
    /// Occurs when the mouse pointer enters the Gantt table.
    /// </summary>
    [Category("Mouse")]
    [Description("Occurs when the mouse pointer enters the Gantt table.")]
    public event EventHandler GanttTableMouseEnter
    {
      add { GanttTable.MouseEnter += value; }
      remove { GanttTable.MouseEnter -= value; }
    }

    /// <summary>
    /// Occurs when the mouse pointer hovers over the Gantt table.
    /// </summary>
    [Category("Mouse")]
    [Description("Occurs when the mouse pointer hovers over the Gantt table.")]
    public event EventHandler GanttTableMouseHover
    {
      add { GanttTable.MouseHover += value; }
      remove { GanttTable.MouseHover -= value; }
    }

    /// <summary>
    /// Occurs when the mouse pointer leaves the Gantt table.
    /// </summary>
    [Category("Mouse")]
    [Description("Occurs when the mouse pointer leaves the Gantt table.")]
    public event EventHandler GanttTableMouseLeave
    {
      add { GanttTable.MouseLeave += value; }
      remove { GanttTable.MouseLeave -= value; }
    }

    /// <summary>
    /// Occurs when the mouse pointer is moved over the Gantt table.
    /// </summary>
    [Category("Mouse")]
    [Description("Occurs when the mouse pointer is moved over the Gantt table.")]
    public event MouseEventHandler GanttTableMouseMove
    {
      add { GanttTable.MouseMove += value; }
      remove { GanttTable.MouseMove -= value; }
    }

    /// <summary>
    /// Occurs when the mouse pointer is over the Gantt table and a mouse button is released.
    /// </summary>
    [Category("Mouse")]
    [Description("Occurs when the mouse pointer is over the Gantt table and a mouse button is released.")]
    public event MouseEventHandler GanttTableMouseUp
    {
      add { GanttTable.MouseUp += value; }
      remove { GanttTable.MouseUp -= value; }
    }

    /// <summary>
    /// Occurs when the GanttTableOwnerDraw property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the GanttTableOwnerDraw property is changed on the control.")]
    public event EventHandler GanttTableOwnerDrawChanged
    {
      add { GanttTable.OwnerDrawChanged += value; }
      remove { GanttTable.OwnerDrawChanged -= value; }
    }

    /// <summary>
    /// Occurs when the GridLineColor property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the GridLineColor property is changed on the control.")]
    public event EventHandler GridLineColorChanged
    {
      add { GanttTable.GridLineColorChanged += value; }
      remove { GanttTable.GridLineColorChanged -= value; }
    }

    /// <summary>
    /// Occurs when the GridLineStyle property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the GridLineStyle property is changed on the control.")]
    public event EventHandler GridLineStyleChanged
    {
      add { GanttTable.GridLineStyleChanged += value; }
      remove { GanttTable.GridLineStyleChanged -= value; }
    }

    /// <summary>
    /// Occurs when the GroupBackColor property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the GroupBackColor property is changed on the control.")]
    public event EventHandler GroupBackColorChanged
    {
      add { GanttTable.GroupBackColorChanged += value; }
      remove { GanttTable.GroupBackColorChanged -= value; }
    }

    /// <summary>
    /// Occurs when the HeaderBackColor property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the HeaderBackColor property is changed on the control.")]
    public event EventHandler HeaderBackColorChanged
    {
      add { _table.HeaderBackColorChanged += value; }
      remove { _table.HeaderBackColorChanged -= value; }
    }

    /// <summary>
    /// Occurs when the HeaderFont property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the HeaderFont property is changed on the control.")]
    public event EventHandler HeaderFontChanged
    {
      add { GanttTable.HeaderFontChanged += value; }
      remove { GanttTable.HeaderFontChanged -= value; }
    }

    /// <summary>
    /// Occurs when the HeaderForeColor property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the HeaderForeColor property is changed on the control.")]
    public event EventHandler HeaderForeColorChanged
    {
      add { _table.HeaderForeColorChanged += value; }
      remove { _table.HeaderForeColorChanged -= value; }
    }

    /// <summary>
    /// Occurs when the InstantEditing property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the InstantEditing property is changed on the control.")]
    public event EventHandler InstantEditingChanged
    {
      add { GanttSheet.InstantEditingChanged += value; }
      remove { GanttSheet.InstantEditingChanged -= value; }
    }

    /// <summary>
    /// Occurs when the MoveCursor property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the MoveCursor property is changed on the control.")]
    public event EventHandler MoveCursorChanged
    {
      add { GanttSheet.MoveCursorChanged += value; }
      remove { GanttSheet.MoveCursorChanged -= value; }
    }

    /// <summary>
    /// Occurs when the MultiSelect property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the MultiSelect property is changed on the control.")]
    public event EventHandler MultiSelectChanged
    {
      add { GanttTable.MultiSelectChanged += value; }
      remove { GanttTable.MultiSelectChanged -= value; }
    }

    /// <summary>
    /// Event fired after a node has been expanded or collapsed.
    /// </summary>
    [Category("Behavior")]
    [Description("Event fired after a node has been expanded or collapsed.")]
    public event NodeStateChangeEventHandler NodeStateChanged
    {
      add { GanttTable.NodeStateChanged += value; }
      remove { GanttTable.NodeStateChanged -= value; }
    }

    /// <summary>
    /// Occurs when a node is being expanded or collapsed.
    /// </summary>
    [Category("Behavior")]
    [Description("Occurs when a node is being expanded or collapsed.")]
    public event NodeStateChangeEventHandler NodeStateChanging
    {
      add { GanttTable.NodeStateChanging += value; }
      remove { GanttTable.NodeStateChanging -= value; }
    }

    /// <summary>
    /// Event fired before the time interval of an activity is changed using the mouse pointer to check if the activity
    /// can be edited
    /// </summary>
    [Category("Behavior")]
    [Description(
      "Event fired before the time interval of an activity is changed using the mouse pointer to check if the activity can be edited")]
    public event QueryActivityEditableEventHandler QueryActivityEditable
    {
      add { GanttSheet.QueryActivityEditable += value; }
      remove { GanttSheet.QueryActivityEditable -= value; }
    }

    /// <summary>
    /// Occurs when the row controller changes.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the row controller changes.")]
    public event RowControllerChangeEventHandler RowControllerChanged;

    /// <summary>
    /// Occurs when the RowHeadersVisible property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the RowHeadersVisible property is changed on the control.")]
    public event EventHandler RowHeadersVisibleChanged
    {
      add { GanttTable.RowHeadersVisibleChanged += value; }
      remove { GanttTable.RowHeadersVisibleChanged -= value; }
    }

    /// <summary>
    /// Occurs when the RowHeaderWidth property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the RowHeaderWidth property is changed on the control.")]
    public event EventHandler RowHeaderWidthChanged
    {
      add { GanttTable.RowHeaderWidthChanged += value; }
      remove { GanttTable.RowHeaderWidthChanged -= value; }
    }

    /// <summary>
    /// Occurs when the SelectionBackColor property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the SelectionBackColor property is changed on the control.")]
    public event EventHandler SelectionBackColorChanged
    {
      add { GanttTable.SelectionBackColorChanged += value; }
      remove { GanttTable.SelectionBackColorChanged -= value; }
    }

    /// <summary>
    /// Occurs when the selection has changed on the control.
    /// </summary>
    [Category("Behavior")]
    [Description("Occurs when the selection has changed on the control.")]
    public event TableSelectionChangedEventHandler SelectionChanged
    {
      add { GanttTable.SelectionChanged += value; }
      remove { GanttTable.SelectionChanged -= value; }
    }

    /// <summary>
    /// Occurs when the SelectionForeColor property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the SelectionForeColor property is changed on the control.")]
    public event EventHandler SelectionForeColorChanged
    {
      add { GanttTable.SelectionForeColorChanged += value; }
      remove { GanttTable.SelectionForeColorChanged -= value; }
    }

    /// <summary>
    /// Occurs when the ShowSelectedRowsOnGanttSheet property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the ShowSelectedRowsOnGanttSheet property is changed on the control.")]
    public event EventHandler ShowSelectedRowsOnGanttSheetChanged
    {
      add { GanttSheet.ShowSelectedRowsChanged += value; }
      remove { GanttSheet.ShowSelectedRowsChanged -= value; }
    }

    /// <summary>
    /// Occurs when the ShowTooltips property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the ShowTooltips property is changed on the control.")]
    public event EventHandler ShowToolTipsChanged
    {
      add { GanttSheet.ShowToolTipsChanged += value; }
      remove { GanttSheet.ShowToolTipsChanged -= value; }
    }

    /// <summary>
    /// Occurs when the SizeEastCursor property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the SizeEastCursor property is changed on the control.")]
    public event EventHandler SizeEastCursorChanged
    {
      add { GanttSheet.SizeEastCursorChanged += value; }
      remove { GanttSheet.SizeEastCursorChanged -= value; }
    }

    /// <summary>
    /// Occurs when the SizeWestCursor property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the SizeWestCursor property is changed on the control.")]
    public event EventHandler SizeWestCursorChanged
    {
      add { GanttSheet.SizeWestCursorChanged += value; }
      remove { GanttSheet.SizeWestCursorChanged -= value; }
    }

    /// <summary>
    /// Occurs when the position of the splitter is changed.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the position of the splitter is changed.")]
    public event EventHandler SplitterPositionChanged;

    /// <summary>
    /// Occurs when the time line has changed, for example when the first visible time has changed or the sheet has
    /// zoomed.
    /// </summary>
    [Category("Time")]
    [Description(
      "Occurs when the time line has changed, for example when the first visible time has changed or the sheet has zoomed.")]
    public event TimeLineChangeEventHandler TimeLineChanged;

    /// <summary>
    /// Occurs when the time line is changing, for example when the first visible time is changing or the sheet is
    /// zooming.
    /// </summary>
    [Category("Time")]
    [Description(
      "Occurs when the time line is changing, for example when the first visible time is changing or the sheet is zooming.")]
    public event TimeLineChangeEventHandler TimeLineChanging;

    /// <summary>
    /// Occurs when the time scale is clicked.
    /// </summary>
    [Category("Action")]
    [Description("Occurs when the time scale is clicked.")]
    public event EventHandler TimeScaleClick
    {
      add { TimeScale.Click += value; }
      remove { TimeScale.Click -= value; }
    }

    /// <summary>
    /// Occurs when the time scale is double-clicked.
    /// </summary>
    [Category("Action")]
    [Description("Occurs when the time scale is double-clicked.")]
    public event EventHandler TimeScaleDoubleClick
    {
      add { TimeScale.DoubleClick += value; }
      remove { TimeScale.DoubleClick -= value; }
    }

    /// <summary>
    /// Occurs when the mouse pointer is over the time scale and the mouse button is pressed.
    /// </summary>
    [Category("Mouse")]
    [Description("Occurs when the mouse pointer is over the time scale and the mouse button is pressed.")]
    public event MouseEventHandler TimeScaleMouseDown
    {
      add { TimeScale.MouseDown += value; }
      remove { TimeScale.MouseDown -= value; }
    }

    /// <summary>
    /// Occurs when the mouse pointer enters the time scale.
    /// </summary>
    [Category("Mouse")]
    [Description("Occurs when the mouse pointer enters the time scale.")]
    public event EventHandler TimeScaleMouseEnter
    {
      add { TimeScale.MouseEnter += value; }
      remove { TimeScale.MouseEnter -= value; }
    }

    /// <summary>
    /// Occurs when the mouse pointer hovers over the time scale.
    /// </summary>
    [Category("Mouse")]
    [Description("Occurs when the mouse pointer hovers over the time scale.")]
    public event EventHandler TimeScaleMouseHover
    {
      add { TimeScale.MouseHover += value; }
      remove { TimeScale.MouseHover -= value; }
    }

    /// <summary>
    /// Occurs when the mouse pointer leaves the time scale.
    /// </summary>
    [Category("Mouse")]
    [Description("Occurs when the mouse pointer leaves the time scale.")]
    public event EventHandler TimeScaleMouseLeave
    {
      add { TimeScale.MouseLeave += value; }
      remove { TimeScale.MouseLeave -= value; }
    }

    /// <summary>
    /// Occurs when the mouse pointer is moved over the time scale.
    /// </summary>
    [Category("Mouse")]
    [Description("Occurs when the mouse pointer is moved over the time scale.")]
    public event MouseEventHandler TimeScaleMouseMove
    {
      add { TimeScale.MouseMove += value; }
      remove { TimeScale.MouseMove -= value; }
    }

    /// <summary>
    /// Occurs when the mouse pointer is over the time scale and a mouse button is released.
    /// </summary>
    [Category("Mouse")]
    [Description("Occurs when the mouse pointer is over the time scale and a mouse button is released.")]
    public event MouseEventHandler TimeScaleMouseUp
    {
      add { TimeScale.MouseUp += value; }
      remove { TimeScale.MouseUp -= value; }
    }

    /// <summary>
    /// Occurs when the rows of the time scale have changed.
    /// </summary>
    [Category("TimeScale")]
    [Description("Occurs when the rows of the time scale have changed.")]
    public event EventHandler TimeScaleRowsChanged
    {
      add { TimeScale.RowsChanged += value; }
      remove { TimeScale.RowsChanged -= value; }
    }

    /// <summary>
    /// Occurs when the VerticalGridToBottom property is changed on the control.
    /// </summary>
    [Category("Property Changed")]
    [Description("Occurs when the VerticalGridToBottom property is changed on the control.")]
    public event EventHandler VerticalGridToBottomChanged
    {
      add { GanttSheet.VerticalGridToBottomChanged += value; }
      remove { GanttSheet.VerticalGridToBottomChanged -= value; }
    }

    /// <summary>
    /// Occurs when the visible time duration has changed.
    /// </summary>
    [Category("Time")]
    [Description("Occurs when the visible time duration has changed.")]
    public event EventHandler VisibleDurationChanged;

    /// <summary>
    /// Occurs when the visible width has changed.
    /// </summary>
    [Category("Time")]
    [Description("Occurs when the visible width has changed.")]
    public event EventHandler VisibleWidthChanged;

    #endregion //Events

    #region Public methods

    /// <summary>
    /// Adds a selection interval to rows.
    /// </summary>
    /// <param name="index0"></param>
    /// <param name="index1"></param>
    public void AddSelectionInterval(int index0, int index1)
    {
      // Row selection lives only in the table; the sheet reads it through the row controller.
      _table.AddSelectionInterval(index0, index1);
    }

    /// <summary>
    /// Begins the init.
    /// </summary>
    public void BeginInit()
    {
      // While this flag is set, OnResize leaves the table width alone. That way, sizes assigned
      // during designer initialization do not collapse the splitter.
      _initializing = true;

      // The table starts its initialization first, and EndInit finishes in the opposite order.
      _table.BeginInit();
      _scrollSheet.BeginInit();
    }

    /// <summary>
    /// Opens a table for update.
    /// </summary>
    public void BeginUpdate()
    {
      // Both halves are suspended so they repaint together when EndUpdate is called.
      _table.BeginUpdate();
      _scrollSheet.BeginUpdate();
    }

    /// <summary>
    /// Clears the selection.
    /// </summary>
    public void ClearSelection()
    {
      _table.ClearSelection();
    }

    /// <summary>
    /// Collapses all to the first outline level.
    /// </summary>
    public void CollapseAll()
    {
      GanttTable.CollapseAll();
    }

    /// <summary>
    /// Collapses the node and all its sub nodes.
    /// </summary>
    /// <param name="row"></param>
    public void CollapseAll(int row)
    {
      GanttTable.CollapseAll(row);
    }

    /// <summary>
    /// Collapses the node at the specified row.
    /// </summary>
    /// <param name="row">The row of the node to collapse.</param>
    public void CollapseRow(int row)
    {
      GanttTable.CollapseRow(row);
    }

    /// <summary>
    /// Copies selection to the clipboard.
    /// </summary>
    public void CopyToClipboard()
    {
      GanttTable.CopyToClipboard();
    }

    /// <summary>
    /// Cuts selection to the clipboard.
    /// </summary>
    public void CutToClipboard()
    {
      GanttTable.CutToClipboard();
    }

    /// <summary>
    /// This runs when an external time line component is disposed. It falls back to a new default
    /// time line, so the chart never keeps a reference to a disposed one.
    /// </summary>
    void DetachTimeLine(object sender, EventArgs e)
    {
      TimeLine = null;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Handlers are removed from the current time line before it is replaced, so that object
        // stops calling back into this chart.
        if (_timeLine is IComponent)
          ((IComponent)_timeLine).Disposed -= DetachTimeLine;

        _timeLine.TimeLineChanging -= TimeLineIsChanging;
        _timeLine.TimeLineChanged -= TimeLineHasChanged;

        // A fresh default time line keeps _timeLine non-null, so ITimeLine members can still be
        // called during the rest of teardown.
        _timeLine = new LinearTimeLine();

        if (_table != null)
          _table.Dispose();
        if (_scrollSheet != null)
          _scrollSheet.Dispose();
        if (_splitter != null)
          _splitter.Dispose();
      }

      base.Dispose(disposing);
    }

    void DurationHasChanged(object sender, EventArgs e)
    {
      if (VisibleDurationChanged != null)
        VisibleDurationChanged(this, e);
    }

    /// <summary>
    /// Ends the init.
    /// </summary>
    public void EndInit()
    {
      // Initialization ends in the reverse of the BeginInit order: the sheet first, then the
      // table.
      _scrollSheet.EndInit();
      _table.EndInit();

      // The flag is cleared only after both children have finished, so OnResize ignores any size
      // changes the children make while ending their initialization.
      _initializing = false;
    }

    /// <summary>
    /// Closes the table for update.
    /// </summary>
    public void EndUpdate()
    {
      // The table is released first, so the sheet finds the rows already final when it redraws.
      _table.EndUpdate();
      _scrollSheet.EndUpdate();
    }

    /// <summary>
    /// Scrolls table to make the row at the specified index visible.
    /// </summary>
    /// <param name="rowIndex"></param>
    public void EnsureRowVisible(int rowIndex)
    {
      GanttTable.EnsureRowVisible(rowIndex);
    }

    /// <summary>
    /// Expands all to all levels.
    /// </summary>
    public void ExpandAll()
    {
      GanttTable.ExpandAll();
    }

    /// <summary>
    /// Expands the node and all its sub nodes.
    /// </summary>
    /// <param name="row"></param>
    public void ExpandAll(int row)
    {
      GanttTable.ExpandAll(row);
    }

    /// <summary>
    /// Expands the node at the specified row.
    /// </summary>
    /// <param name="row">The row of the node to expand.</param>
    public void ExpandRow(int row)
    {
      GanttTable.ExpandRow(row);
    }

    /// <summary>
    /// The table's model events are re-raised with this chart as sender.
    /// </summary>
    void GanttModelHasChanged(object sender, EventArgs e)
    {
      OnGanttModelChanged(e);
    }

    void GanttModelIsChanging(object sender, EventArgs e)
    {
      OnGanttModelChanging(e);
    }

    /// <summary>
    /// Returns the height of the row at the specified index.
    /// </summary>
    /// <param name="row">The index of the row.</param>
    /// <returns></returns>
    public int GetRowHeight(int row)
    {
      return _table.GetRowHeight(row);
    }

    /// <summary>
    /// Returns the position of the row at the specified index.
    /// </summary>
    /// <param name="row">The index of the row.</param>
    /// <returns></returns>
    public int GetRowPosition(int row)
    {
      return _table.GetRowPosition(row);
    }

    /// <summary>
    /// Returns the indices of selected rows.
    /// </summary>
    /// <returns></returns>
    public int[] GetSelection()
    {
      return _table.GetSelection();
    }

    /// <summary>
    /// Returns the value at the specified cell.
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public object GetValueAt(int index)
    {
      return _table.GetValueAt(index);
    }

    /// <summary>
    /// The ITimeLine members are implemented explicitly and go straight to the current time line,
    /// which is either the default LinearTimeLine or one assigned through TimeLine.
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

    void ITimeLine.SetTimeInterval(DateTime startTime, DateTime endTime, float width)
    {
      _timeLine.SetTimeInterval(startTime, endTime, width);
    }

    /// <summary>
    /// Returns the index of the current row.
    /// </summary>
    /// <param name="row"></param>
    /// <returns></returns>
    public int IndexOfRow(object row)
    {
      return _table.IndexOfRow(row);
    }

    /// <summary>
    /// Indicates if the node at the specified index is in expanded state.
    /// </summary>
    /// <param name="row">The index of the row.</param>
    /// <returns></returns>
    public bool IsRowExpanded(int row)
    {
      return GanttTable.IsRowExpanded(row);
    }

    /// <summary>
    /// Indicates whether the row at the specified index is selected.
    /// </summary>
    /// <param name="row">The index of the row in the table.</param>
    /// <returns>True if the specified row is selected; false if it is not.</returns>
    public bool IsSelected(int row)
    {
      return _table.IsSelected(row);
    }

    /// <summary>
    /// Sends a FontChanged event.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnFontChanged(EventArgs e)
    {
      base.OnFontChanged(e);

      // The chart font is pushed to both halves so their row text matches. The header font is set
      // separately through HeaderFont.
      GanttTable.Font = Font;
      GanttSheet.Font = Font;
    }

    /// <summary>
    /// Sends a GanttModelChanged event.
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnGanttModelChanged(EventArgs e)
    {
      if (GanttModelChanged != null)
        GanttModelChanged(this, e);
    }

    /// <summary>
    /// Sends a GanttModelChanging event.
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnGanttModelChanging(EventArgs e)
    {
      if (GanttModelChanging != null)
        GanttModelChanging(this, e);
    }

    /// <summary>
    /// The point is in chart coordinates. It is shifted into the coordinates of the child it falls
    /// in before being passed on. For example, with the sheet at Left 203, the point (250, 40)
    /// becomes (47, 40).
    /// </summary>
    internal void OnImageClick(Point pt)
    {
      // The table is tested first. A point in the splitter strip matches neither child and is
      // ignored.
      if (GanttTable.Visible)
      {
        if (GanttTable.Bounds.Contains(pt))
        {
          // Point is a struct, so Offset changes only this local copy.
          pt.Offset(-GanttTable.Left, -GanttTable.Top);
          GanttTable.OnImageClick(pt);
          return;
        }
      }

      if (ScrollGanttSheet.Visible)
      {
        if (ScrollGanttSheet.Bounds.Contains(pt))
        {
          pt.Offset(-ScrollGanttSheet.Left, -ScrollGanttSheet.Top);
          ScrollGanttSheet.OnImageClick(pt);
        }
      }
    }

    /// <summary>
    /// Sends a MouseWheel event.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnMouseWheel(MouseEventArgs e)
    {
      // The base handler runs first, so the usual wheel handling still takes place. Ctrl only adds
      // zooming.
      base.OnMouseWheel(e);

      // Если нажата клавиша Ctrl, колесо мыши увеличивает/уменьшает масштаб шкалы времени
      if ((ModifierKeys & Keys.Control) != 0)
      {
        // A positive Delta (wheel away from the user) zooms in. Every other value, including zero,
        // zooms out.
        if (e.Delta > 0)
          ZoomIn();
        else
          ZoomOut();
      }
    }

    /// <summary>
    /// Sends a Resize event.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnResize(EventArgs e)
    {
      // The table width is kept between zero and the remembered _maxSplitterPos. The sheet absorbs
      // the rest of the width.
      base.OnResize(e);

      if (!_initializing)
      {
        // When the control becomes too narrow, the table shrinks so the splitter stays visible.
        // For example, with a width of 200 and a splitter of 3, the table becomes 197 wide.
        if (Width - SplitterWidth < _table.Width)
        {
          _table.Width = Width - SplitterWidth;
          OnSplitterPositionChanged(EventArgs.Empty);
        }
        else
        {
          // When there is room, the table grows back toward its remembered width but never past
          // the available space. For example, with _maxSplitterPos 300 and a width of 500, the
          // table becomes min(300, 497) = 300.
          int newWidth = Math.Min(_maxSplitterPos, Width - SplitterWidth);
          // The event is raised only when the width actually changes, so profile saving and
          // listeners are not triggered on every resize.
          if (newWidth != _table.Width)
          {
            _table.Width = newWidth;
            OnSplitterPositionChanged(EventArgs.Empty);
          }
        }
      }
    }

    /// <summary>
    /// Sends a RightToLeftChanged event.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnRightToLeftChanged(EventArgs e)
    {
      base.OnRightToLeftChanged(e);

      // Only the table and splitter switch sides. The sheet stays on Fill and takes the space that
      // is left.
      SuspendLayout();

      if (RightToLeft == RightToLeft.No)
      {
        _table.Dock = DockStyle.Left;
        _splitter.Dock = DockStyle.Left;
      }
      else
      {
        _table.Dock = DockStyle.Right;
        _splitter.Dock = DockStyle.Right;
      }

      ResumeLayout();
    }

    /// <summary>
    /// Sends a SplitterPositionChanged event.
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnSplitterPositionChanged(EventArgs e)
    {
      if (SplitterPositionChanged != null)
        SplitterPositionChanged(this, e);
    }

    void OnTimeLineChanged(TimeLineChangeEventArgs e)
    {
      if (TimeLineChanged != null)
        TimeLineChanged(this, e);
    }

    /// <summary>
    /// Scrolls one page down the rows of the table.
    /// </summary>
    public void PageDown()
    {
      GanttTable.PageDown();
    }

    /// <summary>
    /// Scrolls one page up the rows of the table.
    /// </summary>
    public void PageUp()
    {
      GanttTable.PageUp();
    }

    /// <summary>
    /// Pastes clipboard to selection.
    /// </summary>
    public void PasteFromClipboard()
    {
      GanttTable.PasteFromClipboard();
    }

    /// <summary>
    /// Removes selected rows from the table.
    /// </summary>
    public void RemoveSelectedRows()
    {
      GanttTable.RemoveSelectedRows();
    }

    /// <summary>
    /// Removes a selection interval from rows.
    /// </summary>
    /// <param name="index0"></param>
    /// <param name="index1"></param>
    public void RemoveSelectionInterval(int index0, int index1)
    {
      _table.RemoveSelectionInterval(index0, index1);
    }

    /// <summary>
    /// Resets the styles to default settings.
    /// </summary>
    public void ResetActivityBarStyles()
    {
      // DesignMode is passed through, so the sheet can restore its defaults differently when the
      // control is hosted in the designer.
      GanttSheet.ResetActivityBarStyles(DesignMode);
    }

    /// <summary>
    /// The private Reset and ShouldSerialize pairs follow the designer naming convention. The
    /// property grid finds them by name through reflection, so renaming any of them breaks reset
    /// and code generation for that property.
    /// </summary>
    void ResetActivityToolTip()
    {
      GanttSheet.ResetActivityToolTip();
    }

    /// <summary>
    /// Resets the back color to its default value.
    /// </summary>
    public override void ResetBackColor()
    {
      BackColor = SystemColors.Window;
    }

    void ResetDateIndicators()
    {
      GanttSheet.ResetDateIndicators();
    }

    /// <summary>
    /// Resets the foreground color to its default value.
    /// </summary>
    public override void ResetForeColor()
    {
      ForeColor = SystemColors.WindowText;
    }

    void ResetGanttModel()
    {
      _table.ResetGanttModel();
    }

    /// <summary>
    /// Resets the table settings of the control.
    /// </summary>
    public void ResetGanttTableView()
    {
      GanttTable.ResetView();
    }

    void ResetMoveActivityCursor()
    {
      GanttSheet.ResetMoveActivityCursor();
    }

    void ResetMoveCursor()
    {
      GanttSheet.ResetMoveCursor();
    }

    void ResetSizeEastCursor()
    {
      GanttSheet.ResetSizeEastCursor();
    }

    void ResetSizeWestCursor()
    {
      GanttSheet.ResetSizeWestCursor();
    }

    internal void ResetTableColumns()
    {
      GanttTable.ResetColumns();
    }

    void ResetTimeBounds()
    {
      GanttSheet.ResetTimeBounds();
    }

    void ResetTimeGrids()
    {
      GanttSheet.ResetTimeGrids();
    }

    /// <summary>
    /// Resetting means installing the default LinearTimeLine, the same as assigning null.
    /// </summary>
    void ResetTimeLine()
    {
      TimeLine = null;
    }

    void RowControllerHasChanged(object sender, RowControllerChangeEventArgs e)
    {
      if (RowControllerChanged != null)
        RowControllerChanged(this, e);
    }

    /// <summary>
    /// Scrolls one line down the rows of the table.
    /// </summary>
    public void ScrollDown()
    {
      GanttTable.ScrollDown();
    }

    void ScrollGanttSheetMouseDown(object sender, MouseEventArgs e)
    {
      // Focus is moved only when the table does not have it already, which avoids extra focus
      // events on every click.
      if (!_table.Focused)
        _table.Focus();
    }

    /// <summary>
    /// Scrolls the time one interval to the left.
    /// </summary>
    public void ScrollLeft()
    {
      ScrollGanttSheet.ScrollLeft();
    }

    /// <summary>
    /// Scrolls the time one interval to the right.
    /// </summary>
    public void ScrollRight()
    {
      ScrollGanttSheet.ScrollRight();
    }

    /// <summary>
    /// Scrolls one line up the rows of the table.
    /// </summary>
    public void ScrollUp()
    {
      GanttTable.ScrollUp();
    }

    #endregion //Public methods

    #region Protected methods

    /// <summary>
    /// Creates the GanttTable.
    /// </summary>
    /// <returns></returns>
    protected abstract GanttTable CreateGanttTable();

    /// <summary>
    /// Creates the ScrollGanttSheet.
    /// </summary>
    /// <returns></returns>
    protected abstract ScrollGanttSheet CreateScrollGanttSheet();

    #endregion //Protected methods

    #region ViewManager methods

    /// <summary>
    /// Sets the row filter for the table.
    /// </summary>
    /// <param name="filter">A filter to apply to the table.</param>
    public void SetRowFilter(IRowFilter filter)
    {
      _table.SetRowFilter(filter);
    }

    /// <summary>
    /// Sets a group in the chart.
    /// </summary>
    /// <param name="group">A group to consider for the chart.</param>
    public void SetRowGroup(IRowGroup group)
    {
      _table.SetRowGroup(group);
    }

    /// <summary>
    /// Sets the row height at the specified index.
    /// </summary>
    /// <param name="row">The index of the row.</param>
    /// <param name="height">The new height of the row.</param>
    public void SetRowHeight(int row, int height)
    {
      _table.SetRowHeight(row, height);
    }

    /// <summary>
    /// Sets the height for all rows.
    /// </summary>
    /// <param name="height">The new height of the rows.</param>
    public void SetRowHeights(int height)
    {
      _table.SetRowHeights(height);
    }

    /// <summary>
    /// Sets the row at the specified index to the selected or unselected state.
    /// </summary>
    /// <param name="row">The index of the row in the chart.</param>
    /// <param name="value">True to select the row; false to unselect it.</param>
    public void SetSelected(int row, bool value)
    {
      _table.SetSelected(row, value);
    }

    /// <summary>
    /// Selects the rows in the given range.
    /// </summary>
    /// <param name="index0">The index of a row in the chart.</param>
    /// <param name="index1">The index of a row in the chart.</param>
    public void SetSelectionInterval(int index0, int index1)
    {
      _table.SetSelectionInterval(index0, index1);
    }

    bool ShouldSerializeActivityBarHeight()
    {
      return GanttSheet.ShouldSerializeActivityBarHeight();
    }

    bool ShouldSerializeActivityBarStyles()
    {
      return GanttSheet.ShouldSerializeActivityBarStyles();
    }

    bool ShouldSerializeActivityToolTip()
    {
      return GanttSheet.ShouldSerializeActivityToolTip();
    }

    bool ShouldSerializeAlternatingBackColor()
    {
      // This property has an AmbientValue, so the decision is delegated to the table's own
      // property descriptor. If the table does not expose the property, nothing is serialized.
      PropertyDescriptor property;

      property = TypeDescriptor.GetProperties(GanttTable)["AlternatingBackColor"];

      if (property == null)
        return false;

      return property.ShouldSerializeValue(GanttTable);
    }

    bool ShouldSerializeDateIndicators()
    {
      return GanttSheet.ShouldSerializeDateIndicators();
    }

    /// <summary>
    /// With the default time line, the first visible time and the visible duration are written out.
    /// With a custom time line, only the TimeLine reference is written out. These flags keep the
    /// designer from storing both.
    /// </summary>
    bool ShouldSerializeFirstVisibleTime()
    {
      return _defaultTimeLine;
    }

    bool ShouldSerializeGanttModel()
    {
      return _table.ShouldSerializeGanttModel();
    }

    bool ShouldSerializeGroupBackColor()
    {
      PropertyDescriptor property;

      property = TypeDescriptor.GetProperties(GanttTable)["GroupBackColor"];

      if (property == null)
        return false;

      return property.ShouldSerializeValue(GanttTable);
    }

    bool ShouldSerializeHeaderFont()
    {
      PropertyDescriptor property;

      property = TypeDescriptor.GetProperties(GanttTable)["HeaderFont"];

      if (property == null)
        return false;

      return property.ShouldSerializeValue(GanttTable);
    }

    bool ShouldSerializeMoveActivityCursor()
    {
      return GanttSheet.ShouldSerializeMoveActivityCursor();
    }

    bool ShouldSerializeMoveCursor()
    {
      return GanttSheet.ShouldSerializeMoveCursor();
    }

    bool ShouldSerializePreferredRowHeight()
    {
      PropertyDescriptor property;

      property = TypeDescriptor.GetProperties(GanttTable)["PreferredRowHeight"];

      return property.ShouldSerializeValue(GanttTable);
    }

    bool ShouldSerializeSizeEastCursor()
    {
      return GanttSheet.ShouldSerializeSizeEastCursor();
    }

    bool ShouldSerializeSizeWestCursor()
    {
      return GanttSheet.ShouldSerializeSizeWestCursor();
    }

    internal bool ShouldSerializeTableColumns()
    {
      return GanttTable.ShouldSerializeColumns();
    }

    bool ShouldSerializeTimeBounds()
    {
      return GanttSheet.ShouldSerializeTimeBounds();
    }

    bool ShouldSerializeTimeGrids()
    {
      return GanttSheet.ShouldSerializeTimeGrids();
    }

    bool ShouldSerializeTimeLine()
    {
      // This is the inverse of ShouldSerializeFirstVisibleTime. The default LinearTimeLine is
      // never serialized because it is recreated when null is assigned.
      return !_defaultTimeLine;
    }

    bool ShouldSerializeTimeScaleRows()
    {
      return TimeScale.ShouldSerializeRows();
    }

    bool ShouldSerializeVisibleDuration()
    {
      return _defaultTimeLine;
    }

    /// <summary>
    /// Displays the nodes up to the specified level.
    /// </summary>
    /// <param name="level">The outline level to display.</param>
    /// <remarks>If the level is -1 the table displays all levels.</remarks>
    public void ShowOutlineLevel(int level)
    {
      GanttTable.ShowOutlineLevel(level);
    }

    /// <summary>
    /// Performs a stable sort of the rows and sub-rows using the specified comparer.
    /// </summary>
    /// <param name="comparer">The IComparer implementation that compares rows values.</param>
    public void SortRows(IComparer comparer)
    {
      GanttTable.SortRows(null, comparer, -1);
    }

    /// <summary>
    /// Performs a stable sort of the rows and all sub-rows to the specified depth using the specified comparer.
    /// </summary>
    /// <param name="node">The node whose sub-rows are sorted, or null for the root.</param>
    /// <param name="comparer">The IComparer implementation that compares rows values.</param>
    /// <param name="depth">The depth of the sort from the root (0 indicates a top-level sort).</param>
    public void SortRows(object node, IComparer comparer, int depth)
    {
      GanttTable.SortRows(node, comparer, depth);
    }

    /// <summary>
    /// Sorts the rows using the specified property.
    /// </summary>
    /// <param name="mappingName">The value of the model's MappingName property corresponding to
    /// the column used to sort the cells contents.</param>
    /// <param name="ascending">True to sort ascending; false to sort descending.</param>
    public void SortRows(string mappingName, bool ascending)
    {
      GanttTable.SortRows(null, mappingName, ascending, -1);
    }

    /// <summary>
    /// Sorts the rows using the specified property and sort in the direction specified.
    /// </summary>
    /// <param name="node">The node whose sub-rows are sorted, or null for the root.</param>
    /// <param name="mappingName">The value of the model's MappingName property corresponding to
    /// the column used to sort the cells contents.</param>
    /// <param name="ascending">True to sort ascending; false to sort descending.</param>
    /// <param name="depth">The depth of the sort from the root (0 indicates a top-level sort).</param>
    public void SortRows(object node, string mappingName, bool ascending, int depth)
    {
      GanttTable.SortRows(node, mappingName, ascending, depth);
    }

    /// <summary>
    /// A double-click sizes the table so that every column fits. The result also becomes the new
    /// remembered splitter position.
    /// </summary>
    void SplitterDoubleClick(object sender, EventArgs e)
    {
      // The row header counts only while it is visible.
      int width = GanttTable.RowHeadersVisible ? GanttTable.RowHeaderWidth : 0;

      // Sum widths of all columns
      foreach (TableColumn column in GanttTable.Columns)
      {
        width += column.Width;
      }

      // Depending on the table border style, add on a few pixels for its border
      int borderWidth;
      // The border is counted once on each side, so FixedSingle adds 2 pixels and Fixed3D adds 4.
      switch (GanttTable.BorderStyle)
      {
        case BorderStyle.FixedSingle:
          borderWidth = 1;
          break;
        case BorderStyle.Fixed3D:
          borderWidth = 2;
          break;
        default:    // None
          borderWidth = 0;
          break;
      }

      // The current horizontal scroll offset is subtracted, and one extra pixel is added. The
      // result is capped so the splitter stays inside the control. For example, a 35 header plus
      // columns of 100 and 150, Fixed3D, offset 0: 285 + 4 + 1 = 290.
      _table.Width = Math.Min(Width - _splitter.Width, width - GanttTable.HorizontalOffset + 2 * borderWidth + 1);

      _maxSplitterPos = _table.Width;

      OnSplitterPositionChanged(EventArgs.Empty);
    }

    void SplitterHasMoved(object sender, SplitterEventArgs e)
    {
      // Dragging the splitter also updates the width that OnResize restores to.
      _maxSplitterPos = _table.Width;

      OnSplitterPositionChanged(EventArgs.Empty);
    }

    void TimeLineHasChanged(object sender, TimeLineChangeEventArgs e)
    {
      OnTimeLineChanged(e);
    }

    /// <summary>
    /// The time line events are re-raised with this chart as sender, so listeners on the chart see
    /// the same source whichever time line is active.
    /// </summary>
    void TimeLineIsChanging(object sender, TimeLineChangeEventArgs e)
    {
      if (TimeLineChanging != null)
        TimeLineChanging(this, e);
    }

    void TimeScaleSizeChanged(object sender, EventArgs e)
    {
      // The table's column header height follows the time scale, so the first row starts at the
      // same height in both halves.
      _table.ColumnHeaderHeight = TimeScale.Height;
    }

    /// <summary>
    /// Returns a 32-bit ARGB image of the chart.
    /// </summary>
    /// <returns>An Image image of the chart.</returns>
    public Image ToImage()
    {
      return ToImage(PixelFormat.Format32bppArgb);
    }

    /// <summary>
    /// Returns an image of the chart.
    /// </summary>
    /// <param name="format">The PixelFormat values specifying the format of the returned image.</param>
    /// <returns>An Image image of this chart.</returns>
    public Image ToImage(PixelFormat format)
    {
      // A handle is created if needed, so the children have their layout before they draw
      // themselves.
      if (!IsHandleCreated)
        CreateControl();

      // A control with zero width or height has nothing to draw and returns null instead of a
      // bitmap. Callers must check for null.
      if ((ClientSize.Width == 0) || (ClientSize.Height == 0))
        return null;

      // The returned bitmap belongs to the caller, who disposes it. The child images are only
      // temporary and are disposed here.
      Bitmap b = new Bitmap(ClientSize.Width, ClientSize.Height, format);
      Graphics g = Graphics.FromImage(b);

      using (PaintEventArgs pevents = new PaintEventArgs(g, ClientRectangle))
      {
        g.Clip = new Region(pevents.ClipRectangle);

        using (Image img1 = _scrollSheet.ToImage(format))
        {
          // A hidden table contributes no image, and its area keeps the blank bitmap background.
          using (Image img2 = _table.Visible ? _table.ToImage(format) : null)
          {
            // In right-to-left mode the sheet is at the left edge and the table is drawn at its
            // docked offset. In left-to-right mode the two swap. Each image is placed at its
            // child's Left.
            if (RightToLeft == RightToLeft.Yes)
            {
              if (img1 != null)
                g.DrawImage(img1, 0, 0);
              if (img2 != null)
                g.DrawImage(img2, _table.Left, 0);
            }
            else
            {
              if (img2 != null)
                g.DrawImage(img2, 0, 0);
              if (img1 != null)
                g.DrawImage(img1, _scrollSheet.Left, 0);
            }

            // The splitter has no image of its own, so its strip is filled with the control colour
            // to match its look on screen.
            g.FillRectangle(SystemBrushes.Control, _splitter.Bounds);

            return b;
          }
        }
      }
    }

    void VisibleWidthHasChanged(object sender, EventArgs e)
    {
      if (VisibleWidthChanged != null)
        VisibleWidthChanged(this, e);
    }

    /// <summary>
    /// Zooms in the time scale.
    /// </summary>
    public void ZoomIn()
    {
      TimeScale.ZoomIn();
    }

    /// <summary>
    /// Zooms out the time scale.
    /// </summary>
    public void ZoomOut()
    {
      TimeScale.ZoomOut();
    }

    /// <summary>
    /// Adjusts the zoom to match the visible time bounds width, if defined, or scrollable width.
    /// </summary>
    /// <param name="animate">True to animate to the result; false otherwise.</param>
    public void ZoomToFit(bool animate)
    {
      GanttSheet.ZoomToFit(animate);
    }

    #endregion //ViewManager methods

    #region Properties

    /// <summary>
    /// Gets or sets the height of activity bars.
    /// </summary>
    [Category("Layout")]
    [Description("The height of activity bars.")]
    [AmbientValue(-1)]
    public int ActivityBarHeight
    {
      get { return GanttSheet.ActivityBarHeight; }
      set { GanttSheet.ActivityBarHeight = value; }
    }

    /// <summary>
    /// Gets the collection of styles for activities.
    /// </summary>
    [Editor("QUAVANIA.Views.Gantt.Windows.Forms.Design.ActivityBarStyleCollectionEditor", typeof(System.Drawing.Design.UITypeEditor))]
    [MergableProperty(false)]
    [Category("Appearance")]
    [Description("The collection of styles for activities.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public ActivityBarStyleCollection ActivityBarStyles
    {
      get
      {
        return GanttSheet.ActivityBarStyles;
      }
    }

    /// <summary>
    /// Gets or sets the format of tooltip for activities.
    /// </summary>
    [Category("Behavior")]
    [Description("The format of tooltip for activities.")]
    public string ActivityToolTip
    {
      get { return GanttSheet.ActivityToolTip; }
      set { GanttSheet.ActivityToolTip = value; }
    }

    /// <summary>
    /// Gets or sets the alternating background color.
    /// </summary>
    [Category("Colors")]
    [Description("The alternating background color.")]
    [AmbientValue(typeof(Color), "")]
    [Localizable(true)]
    public Color AlternatingBackColor
    {
      get
      {
        return GanttTable.AlternatingBackColor;
      }
      set
      {
        GanttTable.AlternatingBackColor = value;
        GanttSheet.AlternatingBackColor = value;
      }
    }

    /// <summary>
    /// Gets or sets a Boolean value indicating whether the grid should be automatically adjusted with the time scale.
    /// </summary>
    [DefaultValue(true)]
    [Description("A Boolean value indicating whether the grid should be automatically adjusted with the time scale.")]
    [Category("Appearance")]
    public bool AutoGrid
    {
      get { return _scrollSheet.AutoGrid; }
      set { _scrollSheet.AutoGrid = value; }
    }

    /// <summary>
    /// Gets or sets the background color.
    /// </summary>
    [Description("The background color.")]
    [Category("Colors")]
    [Localizable(true)]
    [DefaultValue(typeof(Color), "Window")]
    [RefreshProperties(RefreshProperties.All)]
    public override Color BackColor
    {
      get
      {
        return base.BackColor;
      }
      set
      {
        // The base value is set first so the chart's own BackColor and its children stay in step.
        // The getter reads the chart's own value.
        base.BackColor = value;
        _table.BackColor = value;
        ScrollGanttSheet.BackColor = value;
      }
    }

    /// <summary>
    /// Gets or sets the color of the non-row area of the chart.
    /// </summary>
    [Category("Colors")]
    [Description("The color of the non-row area of the chart.")]
    [Localizable(true)]
    [DefaultValue(typeof(Color), "AppWorkspace")]
    public Color BackgroundColor
    {
      get
      {
        return GanttTable.BackgroundColor;
      }
      set
      {
        GanttTable.BackgroundColor = value;
        ScrollGanttSheet.BackgroundColor = value;
      }
    }

    /// <summary>
    /// Gets or sets the background image of the control.
    /// </summary>
    [Description("The background image of the control.")]
    [Localizable(true)]
    [Category("Appearance")]
    [DefaultValue(null)]
    public override Image BackgroundImage
    {
      get
      {
        return GanttSheet.BackgroundImage;
      }
      // The getter reads the sheet's image. The setter assigns the same image object to both
      // halves.
      set
      {
        GanttSheet.BackgroundImage = value;
        GanttTable.BackgroundImage = value;
      }
    }

    /// <summary>
    /// This property is not relevant for this class.
    /// </summary>
    [Browsable(false)]
    public override ImageLayout BackgroundImageLayout
    {
      get { return base.BackgroundImageLayout; }
      set { base.BackgroundImageLayout = value; }
    }

    /// <summary>
    /// Gets or sets the border style of the control.
    /// </summary>
    [Localizable(true)]
    [Description("The border style of the control.")]
    [DefaultValue(BorderStyle.Fixed3D)]
    [Category("Appearance")]
    public BorderStyle BorderStyle
    {
      get { return _table.BorderStyle; }
      set
      {
        // Both halves share the border style. The getter reads only the table, which also decides
        // the border width added in SplitterDoubleClick.
        _table.BorderStyle = value;
        _scrollSheet.BorderStyle = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the user can modify the start time, end time or
    /// duration of the displayed activities with the mouse pointer.
    /// </summary>
    [Category("Behavior")]
    [Description("Indicates whether the user can modify the start time, end time or duration of the displayed activities with the mouse pointer.")]
    [DefaultValue(true)]
    public bool CanEditActivities
    {
      get { return GanttSheet.CanEditActivities; }
      set { GanttSheet.CanEditActivities = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the splitter can be moved.
    /// </summary>
    [Description("Indicates whether the splitter can be moved.")]
    [Localizable(true)]
    [DefaultValue(true)]
    [Category("Behavior")]
    public bool CanMoveSplitter
    {
      // A disabled splitter cannot be dragged. SplitterPosition and a saved profile can still move
      // it.
      get { return _splitter.Enabled; }
      set { _splitter.Enabled = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the user can move the columns of the table with the mouse pointer.
    /// </summary>
    [Category("Behavior")]
    [Description("Indicates if the columns of the table can be moved with the mouse.")]
    [Browsable(true)]
    [Localizable(true)]
    [DefaultValue(true)]
    public bool CanMoveTableColumns
    {
      get { return GanttTable.CanMoveColumns; }
      set { GanttTable.CanMoveColumns = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the user can pan the time scale with the mouse pointer.
    /// </summary>
    [Description("Indicates whether the user can pan the time scale with the mouse pointer.")]
    [Localizable(true)]
    [DefaultValue(true)]
    [Category("Behavior")]
    public bool CanPanTimeScale
    {
      get { return TimeScale.CanPan; }
      set { TimeScale.CanPan = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the user can resize rows using the mouse pointer.
    /// </summary>
    [Localizable(true)]
    [Browsable(true)]
    [Description("Indicates whether the user can resize rows using the mouse pointer.")]
    [Category("Behavior")]
    [DefaultValue(true)]
    public bool CanResizeRows
    {
      get { return GanttTable.CanResizeRows; }
      set { GanttTable.CanResizeRows = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the user can resize the columns of the table with the mouse pointer.
    /// </summary>
    [Browsable(true)]
    [Category("Behavior")]
    [Description("Indicates if the columns of the table can be resized with the mouse.")]
    [Localizable(true)]
    [DefaultValue(true)]
    public bool CanResizeTableColumns
    {
      get { return GanttTable.CanResizeColumns; }
      set { GanttTable.CanResizeColumns = value; }
    }

    /// <summary>
    /// Разрешить/запретить изменять размер ячейки при помощи перетаскивания
    /// </summary>
    [Browsable(true)]
    [Category("Behavior")]
    [Description("Разрешить изменять размеры при помощи перетаскивания.")]
    [Localizable(true)]
    public bool CanResizeTableColumnsByMove
    {
      get { return _scrollSheet.GanttSheet.CanResizeTableColumnsByMove; }
      set { _scrollSheet.GanttSheet.CanResizeTableColumnsByMove = value; }
    }

    /// <summary>
    /// Разрешить/запретить изменение значения готовности задачи.
    /// </summary>
    [Browsable(true)]
    [Category("Behavior")]
    [Description("Разрешить изменять процесс выполнения.")]
    [Localizable(true)]
    public bool CanEditComplete
    {
      get { return _scrollSheet.GanttSheet.CanEditComplete; }
      set { _scrollSheet.GanttSheet.CanEditComplete = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the user can modify the zoom level of the time
    /// scale with the mouse pointer.
    /// </summary>
    [Description("Indicates whether the user can modify the zoom level of the time scale with the mouse pointer.")]
    [Localizable(true)]
    [Category("Behavior")]
    [DefaultValue(true)]
    public bool CanZoomTimeScale
    {
      get { return TimeScale.CanZoom; }
      set { TimeScale.CanZoom = value; }
    }

    /// <summary>
    /// Gets the collection of controls contained within the chart.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new ControlCollection Controls
    {
      get { return base.Controls; }
    }

    /// <summary>
    /// Gets or sets the current row.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public int CurrentRow
    {
      get { return _table.CurrentRow; }
      set { _table.CurrentRow = value; }
    }

    /// <summary>
    /// Gets the collection of date indicators.
    /// </summary>
    [Category("Appearance")]
    [MergableProperty(false)]
    [Editor(typeof(QUAVANIA.Views.Gantt.Windows.Forms.Design.DateIndicatorCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("The collection of date indicators.")]
    public DateIndicatorCollection DateIndicators
    {
      get { return GanttSheet.DateIndicators; }
    }

    /// <summary>
    /// Overrides the Control.DefaultSize property.
    /// </summary>
    protected override Size DefaultSize
    {
      get { return new Size(400, 200); }
    }

    /// <summary>
    /// Gets or sets whether tooltips should be displayed with activity bar style information.
    /// </summary>
    [Description("Indicates whether tooltips should be displayed using activity bar styles.")]
    [DefaultValue(true)]
    [Category("Behavior")]
    public bool EnableStyleToolTips
    {
      get { return GanttSheet.EnableStyleToolTips; }
      set { GanttSheet.EnableStyleToolTips = value; }
    }

    /// <summary>
    /// Gets or sets the index of the first visible row.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public int FirstVisibleRow
    {
      get { return _table.FirstVisibleRow; }
      set { _table.FirstVisibleRow = value; }
    }

    /// <summary>
    /// Gets or sets the first visible time for the chart.
    /// </summary>
    [Localizable(true)]
    [Description("The first visible time for the chart.")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Time")]
    public DateTime FirstVisibleTime
    {
      get { return _timeLine.FirstVisibleTime; }
      set { _timeLine.FirstVisibleTime = value; }
    }

    /// <summary>
    /// Gets or sets the drawing mode for headers.
    /// </summary>
    [Category("Appearance")]
    [Localizable(true)]
    [DefaultValue(FlatStyle.Standard)]
    [Description("The drawing mode for headers.")]
    public FlatStyle FlatStyle
    {
      get { return GanttTable.FlatStyle; }
      set
      {
        GanttTable.FlatStyle = value;
        TimeScale.FlatStyle = value;
      }
    }

    /// <summary>
    /// See Control.Font.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    public override Font Font
    {
      get
      {
        return base.Font;
      }
      set
      {
        base.Font = value;
      }
    }

    /// <summary>
    /// Gets or sets the foreground color.
    /// </summary>
    [Description("The foreground color.")]
    [Category("Colors")]
    [Localizable(true)]
    [DefaultValue(typeof(Color), "WindowText")]
    public override Color ForeColor
    {
      get
      {
        return base.ForeColor;
      }
      set
      {
        base.ForeColor = value;

        _table.ForeColor = value;
        ScrollGanttSheet.ForeColor = value;
      }
    }

    /// <summary>
    /// Gets or sets the Gantt data model for the chart.
    /// </summary>
    [Category("Data")]
    [Description("The Gantt data model for the chart.")]
    public IGanttModel GanttModel
    {
      get { return _table.GanttModel; }
      set { _table.GanttModel = value; }
    }

    /// <summary>
    /// Gets the Gantt sheet object of the control.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Browsable(false)]
    public GanttSheet GanttSheet
    {
      get { return _scrollSheet.GanttSheet; }
    }

    /// <summary>
    /// Indicates if the user will handle the painting of Gantt sheet rows.
    /// </summary>
    [Description("Indicates if the user will handle the painting of Gantt sheet rows.")]
    [DefaultValue(false)]
    [Localizable(true)]
    [Category("Behavior")]
    public bool GanttSheetOwnerDraw
    {
      get { return GanttSheet.OwnerDraw; }
      set { GanttSheet.OwnerDraw = value; }
    }

    /// <summary>
    /// Gets the table object of the chart.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Browsable(false)]
    public GanttTable GanttTable
    {
      get { return _table; }
    }

    /// <summary>
    /// Gets a value indicating whether the GanttModel of the table requires a mapping of columns.
    /// </summary>
    [Browsable(false)]
    public bool GanttTableNeedsMapping
    {
      get { return GanttTable.NeedsMapping; }
    }

    /// <summary>
    /// Indicates if the user will handle the painting of table cells.
    /// </summary>
    [Description("Indicates if the user will handle the painting of table cells.")]
    [DefaultValue(false)]
    [Localizable(true)]
    [Category("Behavior")]
    public bool GanttTableOwnerDraw
    {
      get { return GanttTable.OwnerDraw; }
      set { GanttTable.OwnerDraw = value; }
    }

    /// <summary>
    /// Gets or sets the color of grid lines.
    /// </summary>
    [DefaultValue(typeof(Color), "Control")]
    [Category("Colors")]
    [Description("The color of grid lines.")]
    [Localizable(true)]
    public Color GridLineColor
    {
      get { return GanttTable.GridLineColor; }
      set
      {
        GanttTable.GridLineColor = value;
        GanttSheet.GridLineColor = value;
      }
    }

    /// <summary>
    /// Gets or sets the style of horizontal grid lines.
    /// </summary>
    [Category("Appearance")]
    [Description("The style of horizontal grid lines.")]
    [DefaultValue(GridLineStyle.Solid)]
    [Localizable(true)]
    public GridLineStyle GridLineStyle
    {
      get { return GanttTable.GridLineStyle; }

      set
      {
        GanttTable.GridLineStyle = value;
        GanttSheet.GridLineStyle = value;
      }
    }

    /// <summary>
    /// Gets or sets the background color for rows groups.
    /// </summary>
    [Description("The background color for rows groups.")]
    [AmbientValue(typeof(Color), "")]
    [Category("Colors")]
    [Localizable(true)]
    public Color GroupBackColor
    {
      get
      {
        return GanttTable.GroupBackColor;
      }

      set
      {
        GanttTable.GroupBackColor = value;
      }
    }

    /// <summary>
    /// Background color of row header, column headers and time scale.
    /// </summary>
    [Description("The background color of row header, column headers and time scale.")]
    [Category("Colors")]
    [Localizable(true)]
    [DefaultValue(typeof(Color), "Control")]
    public Color HeaderBackColor
    {
      get { return _table.HeaderBackColor; }
      // The header colours also reach the time scale, so the column headers and the time scale
      // look like a single header band.
      set
      {
        _table.HeaderBackColor = value;
        TimeScale.BackColor = value;
      }
    }

    /// <summary>
    /// Gets or sets the font used for headers.
    /// </summary>
    [Localizable(true)]
    [Category("Appearance")]
    [Description("The font used for headers.")]
    [AmbientValue(null)]
    public Font HeaderFont
    {
      get { return GanttTable.HeaderFont; }
      // The header font is applied to the time scale as well, because it sits in the same band as
      // the column headers.
      set
      {
        GanttTable.HeaderFont = value;
        TimeScale.Font = value;
      }
    }

    /// <summary>
    /// Foreground color of row header, column headers and time scale.
    /// </summary>
    [Localizable(true)]
    [DefaultValue(typeof(Color), "ControlText")]
    [Description("The foreground color of row headers, column headers and time scale.")]
    [Category("Colors")]
    public Color HeaderForeColor
    {
      get
      {
        return _table.HeaderForeColor;
      }
      set
      {
        _table.HeaderForeColor = value;
        TimeScale.ForeColor = value;
      }
    }

    bool ITimeLine.Adjusting
    {
      get { return _timeLine.Adjusting; }
      set { _timeLine.Adjusting = value; }
    }

    bool ITimeLine.IsLinear
    {
      get
      {
        return _timeLine.IsLinear;
      }
    }

    int ITimeScrollable.VisibleWidth
    {
      // The visible width is the time area of the sheet only, not the whole control.
      get { return GanttSheet.TimeRectangle.Width; }
    }

    bool IRowController.FirstVisibleRowAdjusting
    {
      get { return _table.FirstVisibleRowAdjusting; }
      set { _table.FirstVisibleRowAdjusting = value; }
    }

    /// <summary>
    /// Gets or sets whether the modification of the time interval of an activity with the mouse
    /// pointer is instantaneous.
    /// </summary>
    [Description("Indicates whether the modification of the time interval of an activity with the mouse pointer is instantaneous.")]
    [Category("Behavior")]
    [DefaultValue(true)]
    public bool InstantEditing
    {
      get { return GanttSheet.InstantEditing; }
      set { GanttSheet.InstantEditing = value; }
    }

    /// <summary>
    /// Determines if scrolling is instantaneous or delayed until the user releases the mouse.
    /// </summary>
    [Description("Indicates if scrolling is instantaneous or delayed until the user releases the mouse.")]
    [Category("Behavior")]
    [DefaultValue(true)]
    [Localizable(true)]
    public bool InstantTimeScrolling
    {
      get { return _scrollSheet.InstantTimeScrolling; }
      set { _scrollSheet.InstantTimeScrolling = value; }
    }

    internal bool IsInitializing
    {
      get { return _initializing; }
    }

    /// <summary>
    /// Gets or sets the last visible time of the chart.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("The last visible time of the chart.")]
    [Category("Time")]
    [RefreshProperties(RefreshProperties.All)]
    public DateTime LastVisibleTime
    {
      get { return TimeScale.LastVisibleTime; }
      set { TimeScale.LastVisibleTime = value; }
    }

    /// <summary>
    /// Gets or sets the cursor used to move an activity.
    /// </summary>
    [Category("Behavior")]
    [Description("The cursor used to move an activity.")]
    [Browsable(true)]
    public Cursor MoveActivityCursor
    {
      get { return GanttSheet.MoveActivityCursor; }
      set { GanttSheet.MoveActivityCursor = value; }
    }

    /// <summary>
    /// Gets or sets the cursor used to indicate that an activity can be moved in the Gantt sheet.
    /// </summary>
    [Browsable(true)]
    [Category("Behavior")]
    [Description("The cursor used to indicate that an activity can be moved in the Gantt sheet.")]
    public Cursor MoveCursor
    {
      get { return GanttSheet.MoveCursor; }
      set { GanttSheet.MoveCursor = value; }
    }
    /// <summary>
    /// Allows multiple rows to be selected.
    /// </summary>
    [Category("Behavior")]
    [Browsable(true)]
    [DefaultValue(true)]
    [Localizable(true)]
    [Description("Allows multiple rows to be selected.")]
    public bool MultiSelect
    {
      get { return GanttTable.MultiSelect; }
      // Selection mode is set on both halves, so a selection made in the sheet follows the same
      // single or multiple rule as the table.
      set
      {
        GanttTable.MultiSelect = value;
        GanttSheet.MultiSelect = value;
      }
    }

    /// <summary>
    /// Gets or sets whether or not the separators of the time scale should be drawn.
    /// </summary>
    [Category("Appearance")]
    [Description("Indicates whether or not the separators of the time scale should be drawn.")]
    [Localizable(true)]
    [DefaultValue(true)]
    public bool PaintTimeScaleTicks
    {
      get { return TimeScale.PaintTicks; }
      set { TimeScale.PaintTicks = value; }
    }

    /// <summary>
    /// Indicates the preferred height of rows.
    /// </summary>
    [Description("The preferred height of rows.")]
    [AmbientValue(-1)]
    [Localizable(true)]
    [Browsable(true)]
    [Category("Layout")]
    public int PreferredRowHeight
    {
      get { return GanttTable.PreferredRowHeight; }
      set { GanttTable.PreferredRowHeight = value; }
    }

    /// <summary>
    /// Gets the number of rows of the table.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int RowCount
    {
      get { return _table.RowCount; }
    }

    /// <summary>
    /// Gets or sets a filter expression to show subsets of rows depending on their column values.
    /// </summary>
    [Category("Data")]
    [Description("A filter expression to show subsets of rows depending on their column values.")]
    [DefaultValue("")]
    [Localizable(true)]
    public string RowFilter
    {
      get { return GanttTable.RowFilter; }
      set { GanttTable.RowFilter = value; }
    }

    /// <summary>
    /// Gets or sets the visibility of row headers.
    /// </summary>
    [Category("Layout")]
    [Description("The visibility of row headers.")]
    [Localizable(true)]
    [DefaultValue(true)]
    public bool RowHeadersVisible
    {
      get { return GanttTable.RowHeadersVisible; }
      set { GanttTable.RowHeadersVisible = value; }
    }

    /// <summary>
    /// Gets or sets the width of the row headers of the table.
    /// </summary>
    [Category("Layout")]
    [Description("The width of the row headers of the table.")]
    [Localizable(true)]
    [DefaultValue(35)]
    public int RowHeaderWidth
    {
      get { return GanttTable.RowHeaderWidth; }
      set { GanttTable.RowHeaderWidth = value; }
    }

    internal ScrollGanttSheet ScrollGanttSheet
    {
      get { return _scrollSheet; }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public bool SelectionAdjusting
    {
      get { return GanttTable.SelectionAdjusting; }
      set { GanttTable.SelectionAdjusting = value; }
    }

    /// <summary>
    /// Gets or sets the background color of selected rows.
    /// </summary>
    [Description("The background color of selected rows.")]
    [Category("Colors")]
    [Localizable(true)]
    [DefaultValue(typeof(Color), "Highlight")]
    public Color SelectionBackColor
    {
      get { return GanttTable.SelectionBackColor; }
      set
      {
        GanttTable.SelectionBackColor = value;
        GanttSheet.SelectionBackColor = value;
      }
    }

    /// <summary>
    /// Gets or sets the foreground color of selected rows.
    /// </summary>
    [Description("The foreground color of selected rows.")]
    [Category("Colors")]
    [Localizable(true)]
    [DefaultValue(typeof(Color), "HighlightText")]
    public Color SelectionForeColor
    {
      get { return GanttTable.SelectionForeColor; }
      set
      {
        GanttTable.SelectionForeColor = value;
        GanttSheet.SelectionForeColor = value;
      }
    }

    /// <summary>
    /// Gets or sets whether selected rows should be painted on the Gantt sheet.
    /// </summary>
    [Description("Indicates whether selected rows should be painted on the Gantt sheet.")]
    [Category("Appearance")]
    [DefaultValue(true)]
    public bool ShowSelectedRowsOnGanttSheet
    {
      get { return GanttSheet.ShowSelectedRows; }
      set { GanttSheet.ShowSelectedRows = value; }
    }

    /// <summary>
    /// Gets or sets whether tooltips should be displayed on activities.
    /// </summary>
    [Description("Indicates whether tooltips should be displayed on activities.")]
    [DefaultValue(true)]
    [Category("Behavior")]
    public bool ShowTooltips
    {
      get { return GanttSheet.ShowTooltips; }
      set { GanttSheet.ShowTooltips = value; }
    }


    /// <summary>
    /// Gets or sets the cursor used to resize an activity to the east.
    /// </summary>
    [Browsable(true)]
    [Category("Behavior")]
    [Description("The cursor used to resize an activity to the east.")]
    public Cursor SizeEastCursor
    {
      get { return GanttSheet.SizeEastCursor; }
      set { GanttSheet.SizeEastCursor = value; }
    }

    /// <summary>
    /// Gets or sets the cursor used to resize an activity to the west.
    /// </summary>
    [Browsable(true)]
    [Category("Behavior")]
    [Description("The cursor used to resize an activity to the west.")]
    public Cursor SizeWestCursor
    {
      get { return GanttSheet.SizeWestCursor; }
      set { GanttSheet.SizeWestCursor = value; }
    }

    /// <summary>
    /// Gets or sets the time unit used for snapping date and time values.
    /// </summary>
    [Description("The time unit used for snapping date and time values.")]
    [DefaultValue(TimeUnit.Hour)]
    [Category("Behavior")]
    public TimeUnit SnapUnit
    {
      get { return GanttSheet.SnapUnit; }
      set { GanttSheet.SnapUnit = value; }
    }

    /// <summary>
    /// Gets or sets the position of the splitter.
    /// </summary>
    [Category("Layout")]
    [Description("The position of the splitter.")]
    [Localizable(true)]
    public int SplitterPosition
    {
      // The splitter position is simply the table width, measured from the table's docked edge. In
      // right-to-left mode it is measured from the right.
      get { return _table.Width; }

      set
      {
        // Negative values are rejected. Values wider than the control are cut down to the control
        // width.
        if (value < 0)
          throw new ArgumentOutOfRangeException("value", "SplitterPosition cannot be negative");

        value = Math.Min(value, Width);

        // The event is raised only on a real change, so reapplying the same profile value stays
        // silent.
        if (SplitterPosition != value)
        {
          _table.Width = value;
          // An explicit position also becomes the width that OnResize restores after the control
          // is narrowed and widened again.
          _maxSplitterPos = value;
          OnSplitterPositionChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Gets or sets the width of the splitter.
    /// </summary>
    [Description("The width of the splitter.")]
    [Category("Layout")]
    [Localizable(true)]
    [DefaultValue(3)]
    public int SplitterWidth
    {
      get { return _splitter.Width; }

      set
      {
        // Zero is accepted and hides the splitter strip. Only negative widths throw.
        if (value < 0)
          throw new ArgumentOutOfRangeException("value", "SplitterWidth cannot be negative");

        if (SplitterWidth != value)
          _splitter.Width = value;
      }
    }

    /// <summary>
    /// Gets the collection of columns of the table.
    /// </summary>
    [Description("The collection of columns of the table.")]
    [Editor("QUAVANIA.Views.Windows.Forms.Design.TableColumnCollectionEditor", typeof(System.Drawing.Design.UITypeEditor))]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [MergableProperty(false)]
    [Category("Appearance")]
    public TableColumnCollection TableColumns
    {
      get { return GanttTable.Columns; }
    }

    /// <summary>
    /// Not used in this class.
    /// </summary>
    [ Browsable ( false ) ]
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
    /// Gets or sets the scrolling time bounds of the Gantt sheet.
    /// </summary>
    [Category("Data")]
    [Description("The scrolling time bounds of the Gantt sheet.")]
    [RefreshProperties(RefreshProperties.All)]
    public ITimeRange TimeBounds
    {
      get { return GanttSheet.TimeBounds; }
      set { GanttSheet.TimeBounds = value; }
    }

    /// <summary>
    /// Gets the collection of vertical grids of the Gantt sheet.
    /// </summary>
    [Category("Appearance")]
    [Description("The collection of vertical grids of the Gantt sheet.")]
    [Editor(typeof(QUAVANIA.Views.Gantt.Windows.Forms.Design.TimeGridCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [MergableProperty(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TimeGridCollection TimeGrids
    {
      get
      {
        return GanttSheet.TimeGrids;
      }
    }

    /// <summary>
    /// Gets or sets the time controller for the chart.
    /// </summary>
    [Category("Data")]
    [Description("The time controller for the chart.")]
    [RefreshProperties(RefreshProperties.All)]
    public ITimeLine TimeLine
    {
      get { return _timeLine; }
      set
      {
        // At design time, a time line that would eventually refer back to this chart is caught
        // here, before any events are hooked.
        if (DesignMode)
          TimeControl.CheckForTimeLineCycles(this, value);

        // The old time line is unhooked before the new one is hooked, so a time line assigned
        // twice does not send each event twice.
        if (_timeLine is IComponent)
          ((IComponent)_timeLine).Disposed -= DetachTimeLine;

        if (_timeLine != null)
        {
          _timeLine.TimeLineChanging -= TimeLineIsChanging;
          _timeLine.TimeLineChanged -= TimeLineHasChanged;
        }

        // Null means "use a default". A new LinearTimeLine is created, and _defaultTimeLine
        // records the choice for the ShouldSerialize methods.
        if (value == null)
        {
          value = new LinearTimeLine();
          _defaultTimeLine = true;
        }
        else
          _defaultTimeLine = false;

        _timeLine = value;

        // Time lines that are components are watched for disposal, so DetachTimeLine can switch
        // back to the default.
        if (_timeLine is IComponent)
          ((IComponent)_timeLine).Disposed += DetachTimeLine;

        _timeLine.TimeLineChanging += TimeLineIsChanging;
        _timeLine.TimeLineChanged += TimeLineHasChanged;

        // The sheet gets the same instance, so scrolling and zooming there change the time line
        // seen through this chart.
        _scrollSheet.TimeLine = value;

        // Listeners are told about every assignment, including a reset to the default, even when
        // the times themselves have not changed.
        OnTimeLineChanged(new TimeLineChangeEventArgs());
      }
    }

    /// <summary>
    /// Gets or sets the right and left margin for time scrolling.
    /// </summary>
    [Category("Behavior")]
    [Description("The right and left margin for time scrolling.")]
    [Localizable(true)]
    [DefaultValue(50)]
    [RefreshProperties(RefreshProperties.All)]
    public int TimeMargin
    {
      get { return GanttSheet.TimeMargin; }
      set { GanttSheet.TimeMargin = value; }
    }

    /// <summary>
    /// Gets a value that represents the TimeScale object of the control.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    [Browsable(false)]
    public TimeScale TimeScale
    {
      get { return _scrollSheet.TimeScale; }
    }

    /// <summary>
    /// Indicates if the user will handle the painting of time scale rows.
    /// </summary>
    [Category("Behavior")]
    [Description("Indicates if the user will handle the painting of time scale rows.")]
    [Localizable(true)]
    [DefaultValue(false)]
    public bool TimeScaleOwnerDraw
    {
      get { return TimeScale.OwnerDraw; }
      set { TimeScale.OwnerDraw = value; }
    }

    /// <summary>
    /// Gets or sets the policy used to handle the time scale rows.
    /// </summary>
    [Category("Appearance")]
    [Description("The policy used to handle the time scale rows.")]
    [DefaultValue(TimeScaleRowPolicy.Invariant)]
    [RefreshProperties(RefreshProperties.All)]
    public TimeScaleRowPolicy TimeScaleRowPolicy
    {
      get { return TimeScale.RowPolicy; }
      set { TimeScale.RowPolicy = value; }
    }

    /// <summary>
    /// Gets the collection of rows of the time scale.
    /// </summary>
    [Category("Appearance")]
    [Description("The collection of rows of the time scale.")]
    [Editor(typeof(TimeScaleRowCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [MergableProperty(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [ReadOnly(true)]
    public TimeScaleRowCollection TimeScaleRows
    {
      get
      {
        return TimeScale.Rows;
      }
    }

    /// <summary>
    /// Specifies if the text rendering should be compatible with old version of Gantt for .NET
    /// </summary>
    [Description("Specifies if the text rendering should be compatible with old version of Gantt for .NET")]
    [DefaultValue(false)]
    [Category("Behavior")]
    public bool UseCompatibleTextRendering
    {
      get { return GanttTable.UseCompatibleTextRendering; }
      set
      {
        GanttTable.UseCompatibleTextRendering = value;
        _scrollSheet.UseCompatibleTextRendering = value;
      }
    }

    /// <summary>
    /// Gets or sets whether the vertical grid should be painted on non-row area of the Gantt sheet.
    /// </summary>
    [Description("Indicates whether the vertical grid should be painted on non-row area of the Gantt sheet.")]
    [DefaultValue(false)]
    [Browsable(true)]
    [Category("Appearance")]
    public bool VerticalGridToBottom
    {
      get { return GanttSheet.VerticalGridToBottom; }
      set { GanttSheet.VerticalGridToBottom = value; }
    }

    /// <summary>
    /// Gets or sets the visible duration of the chart.
    /// </summary>
    [Localizable(true)]
    [Description("The visible duration of the chart.")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Time")]
    public TimeSpan VisibleDuration
    {
      get { return _scrollSheet.VisibleDuration; }
      set { _scrollSheet.VisibleDuration = value; }
    }

    /// <summary>
    /// Gets or sets the time interval visible on this gantt sheet.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DateTimeInterval VisibleTimeInterval
    {
      get { return TimeScale.VisibleTimeInterval; }
      set { TimeScale.VisibleTimeInterval = value; }
    }

    /// <summary>
    /// Gets or sets the visibility of the vertical scrollbar.
    /// </summary>
    [Category("Layout")]
    [Description("The visibility of the vertical scrollbar.")]
    [Browsable(true)]
    [DefaultValue(ScrollBarVisibility.Show)]
    [Localizable(true)]
    public ScrollBarVisibility VScrollBar
    {
      get { return GanttSheet.VScrollBar; }
      set { GanttSheet.VScrollBar = value; }
    }

    /// <summary>
    /// Gets the number of animation steps when zooming.
    /// </summary>
    [Description("The number of animation steps when zooming.")]
    [Browsable(true)]
    [Category("Behavior")]
    [DefaultValue(0)]
    public int ZoomAnimationSteps
    {
      get { return _scrollSheet.ZoomAnimationSteps; }
      set { _scrollSheet.ZoomAnimationSteps = value; }
    }

    #endregion //Properties

    #region IRProfileControl Members

    #region IRProfileControl Properties

    /// <summary>
    /// Профиль разрешен
    /// </summary>
    [DefaultValue(true)]
    [Description("Профиль разрешен")]
    public bool ProfileEnabled
    {
      get { return m_profileEnabled; }
      set { m_profileEnabled = value; }
    }

    private bool m_profileEnabled = true;

    /// <summary>
    /// Загрузить профиль
    /// </summary>
    public void LoadProfile()
    {
      // A disabled profile is not read, and the divider keeps its current position.
      if (!m_profileEnabled) { return; }
      try
      {
        // Reading ProfileKey builds and caches the key. This needs the control to be on a form
        // already, because the form name and the form's data source are both used.
        var settings = ProfileManager.Get<HierarchyChartSettings>(ProfileKey, ControlManager.FindKSForm(this).DataSource, false);
        if (settings != null)
          SetSettings(settings);
      }
      catch (Exception)
      {
        // A stored profile that cannot be read or applied is deleted, so the same failure does not
        // happen on every load. The entry is removed under the key cached by the ProfileKey read
        // above.
        ProfileManager.Remove(m_profileKey, ControlManager.FindKSForm(this).DataSource);
      }
    }

    /// <summary>
    /// Сохранить профиль
    /// </summary>
    public void SaveProfile()
    {
      // Saving and clearing use the cached key field, not the ProfileKey property. They do nothing
      // until ProfileKey or LoadProfile has built the key at least once.
      if (String.IsNullOrEmpty(m_profileKey)) { return; }
      ProfileManager.Add(m_profileKey, GetSettings(), ControlManager.FindKSForm(this).DataSource, false);
    }

    /// <summary>
    /// Удалить сохранённый профиль
    /// </summary>
    public void ClearProfile()
    {
      if (String.IsNullOrEmpty(m_profileKey)) { return; }
      ProfileManager.Remove(m_profileKey, ControlManager.FindKSForm(this).DataSource);
    }

    /// <summary>
    /// This is the same as ClearProfile.
    /// </summary>
    public void DeleteProfile()
    {
      ClearProfile();
    }

    /// <summary>
    /// Ключ профиля
    /// </summary>
    public string ProfileKey
    {
      get
      {
        // The key is built once and then cached. Renaming the form or the control afterwards does
        // not change where the profile is stored.
        if (String.IsNullOrEmpty(m_profileKey))
        {
          var form = FindForm();

          // The key is the form name, then the control name, then an optional suffix. For example,
          // a control "chart1" on form "PlanForm" with suffix "2" gives CHART_PlanForm_chart1_2.
          // With no form yet, the text "null" takes the form name's place.
          m_profileKey = String.Format(m_profilename, form == null ? "null" : form.Name, Name);

          var revizorForm = form as IRevizorView;
          // The view suffix keeps profiles separate when one form class is opened several times
          // with different suffixes.
          if (revizorForm != null && !String.IsNullOrEmpty(revizorForm.Suffix))
          {
            m_profileKey += "_" + revizorForm.Suffix;
          }

        }
        return m_profileKey;
      }
    }

    /// <summary>
    /// Префикс ключа
    /// </summary>
    public string ProfilePrefix
    {
      get; private set;
    }

    #endregion //IRProfileControl Properties

    #region IRProfileControl Methods

    HierarchyChartSettings GetSettings()
    {
      var settings = new HierarchyChartSettings();
      // Only the splitter position is stored in the profile.
      settings.SplitterPos = SplitterPosition;
      return settings;
    }

    void SetSettings(HierarchyChartSettings set)
    {
      // A missing settings object leaves the current layout unchanged.
      if (set == null) { return; }
      // The position goes through the SplitterPosition setter. It is therefore cut down to the
      // current width and becomes the remembered width, and a negative stored value throws, which
      // LoadProfile catches.
      SplitterPosition = set.SplitterPos;
    }

    /// <summary>
    /// The interface name maps directly to the control's own Name, which is also the second part of
    /// the profile key.
    /// </summary>
    string IRProfileControl.Name
    {
      get
      {
        return base.Name;
      }
      set
      {
        base.Name = value;
      }
    }

    #endregion //IRProfileControl Methods

    #endregion //IRProfileControl Members
  }
}
