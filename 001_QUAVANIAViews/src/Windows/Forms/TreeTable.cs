/*
 * Declares the state that every part of TreeTable shares: a bit set of options in _flags, the
 * visible rows in _rows with the node-to-row map _rowIndexes, the selection, the open editor and
 * the scroll bars. The constructor sets the default flags, hooks the view's change notification,
 * then builds colors, scroll bars and columns. Most property setters compare, store, raise their
 * change event and repaint through InternalInvalidate. Selection helpers work on inclusive index
 * intervals, with MAX and -1 marking an empty one. Mouse handlers hit-test each event, run column
 * and row drags, and start cell editing only on a second single click of the current cell, delayed
 * by EditTreeTimer so a double click can cancel it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Internal.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// The fields, construction, events and nested types of TreeTable that the other four parts
	/// of the class use.
	/// </summary>
	public partial class TreeTable : Control, IRowController, ISupportInitialize
	{
		/// <summary>
		/// What lies under a point of the table.
		/// </summary>
		public enum HitTestType
		{
			None,
			Cell,
			ColumnHeader,
			ColumnResize,
			ColumnChooser,
			RowHeader,
			RowResize
		}

		/// <summary>
		/// The result of HitTest.
		/// </summary>
		public sealed class HitTestInfo
		{
			/// <summary>
			/// Defaults mean nothing was hit. HitTest fills only the parts that apply, so row or
			/// column may stay -1.
			/// </summary>
			internal HitTestType type = HitTestType.None;
			internal int row = -1;
			internal int column = -1;

			public HitTestType Type
			{
				get { return type; }
			}

			public int Row
			{
				get { return row; }
			}

			public int Column
			{
				get { return column; }
			}
		}

		/// <summary>
		/// One visible row: its node, its index, its top position and its height.
		/// </summary>
		internal class TableRow
		{
			internal TreeTable table;
			internal object value;
			/// <summary>
			/// The row's place in _rows. InsertRows sets it and RecomputeRowIndexesAndPositions
			/// keeps it current. IndexOfRow returns it as is.
			/// </summary>
			internal int index;
			/// <summary>
			/// Top of the row in pixels, counted from the first row, which is at 0. Each row's top
			/// is the previous row's top plus that row's height.
			/// </summary>
			internal int position;
			internal int height;

			internal TableRow(TreeTable table, object value, int height)
			{
				this.table = table;
				this.value = value;
				this.height = height;
			}
		}

		/// <summary>
		/// The printing bounds and offsets that painting uses instead of the control's own
		/// while the table prints.
		/// </summary>
		private class PrintingContext
		{
			internal Rectangle ClientRect;
			internal int HorizontalOffset;
			internal int VerticalOffset;

			internal PrintingContext(Rectangle clientRect)
			{
				ClientRect = clientRect;
				// Painting scrolls the printed content by the rectangle's own origin instead of
				// the control's scroll offsets.
				HorizontalOffset = clientRect.X;
				VerticalOffset = clientRect.Y;
			}
		}

		/// <summary>
		/// Starts editing a cell once the double-click time has passed without a second click.
		/// </summary>
		private class EditTreeTimer : Timer
		{
			private TreeTable _table;
			private int _row;
			private int _column;

			internal EditTreeTimer(TreeTable table, int row, int column)
			{
				_table = table;
				_row = row;
				_column = column;
			}

			/// <summary>
			/// The fields are read before StopTreeEditTimer, which stops this timer, so it fires
			/// once. The cell is edited only if its row and column still exist, since rows or
			/// columns can be removed during the delay.
			/// </summary>
			protected override void OnTick(EventArgs e)
			{
				TreeTable table = _table;
				int row = _row, column = _column;
				table.StopTreeEditTimer();
				if (row < table.RowCount && column < table.Columns.Count)
				{
					table.EditCell(row, column);
				}
			}
		}

		/// <summary>
		/// Stands for an empty lower bound. With -1 as the upper bound, it describes an interval
		/// that contains no index.
		/// </summary>
		private const int MAX = int.MaxValue;

		/// <summary>
		/// Each option is one bit of _flags, read and written by GetFlag and SetFlag. The
		/// constructor turns on AutoExpand, both header kinds, the three resize/move permissions
		/// and MultiSelect.
		/// </summary>
		private const ulong FlagHScrollBarVisible = 0x1UL;
		private const ulong FlagVScrollBarVisible = 0x2UL;
		private const ulong FlagAutoExpand = 0x4UL;
		// 0x8 is the initializing flag (IsInitializing, EndInit).
		private const ulong FlagResizingColumn = 0x10UL;
		private const ulong FlagMovingColumn = 0x20UL;
		private const ulong FlagResizingRow = 0x40UL;
		private const ulong FlagScrollingHorizontally = 0x80UL;
		private const ulong FlagSettingVerticalScrollbarValues = 0x100UL;
		private const ulong FlagLargeExpandCollapse = 0x200UL;
		private const ulong FlagInMultipleSelection = 0x400UL;
		private const ulong FlagMultiSelect = 0x800UL;
		private const ulong FlagColumnHeadersVisible = 0x1000UL;
		private const ulong FlagRowHeadersVisible = 0x2000UL;
		private const ulong FlagCanResizeColumns = 0x4000UL;
		private const ulong FlagCanMoveColumns = 0x8000UL;
		private const ulong FlagCanResizeRows = 0x10000UL;
		private const ulong FlagReadOnly = 0x20000UL;
		private const ulong FlagEditingNavigation = 0x40000UL;
		private const ulong FlagFirstVisibleRowAdjusting = 0x80000UL;
		private const ulong FlagSelectionAdjusting = 0x100000UL;
		private const ulong FlagColumnSortFlag = 0x200000UL;
		private const ulong FlagWordWrapping = 0x400000UL;

		/// <summary>
		/// Unique keys under which the handlers of each event are stored in the control's Events
		/// list.
		/// </summary>
		private static readonly object EventAlternatingBackColorChanged = new object();
		private static readonly object EventAutoExpandChanged = new object();
		private static readonly object EventBackgroundColorChanged = new object();
		private static readonly object EventBeginEdit = new object();
		private static readonly object EventBorderStyleChanged = new object();
		private static readonly object EventCanMoveColumnsChanged = new object();
		private static readonly object EventCanResizeColumnsChanged = new object();
		private static readonly object EventCanResizeRowsChanged = new object();
		private static readonly object EventColumnHeaderHeightChanged = new object();
		private static readonly object EventColumnHeaderVisibleChanged = new object();
		private static readonly object EventCurrentCellChanged = new object();
		private static readonly object EventEditingNavigationChanged = new object();
		private static readonly object EventEditingValidated = new object();
		private static readonly object EventEndEdit = new object();
		private static readonly object EventFlatStyleChanged = new object();
		private static readonly object EventGridLineColorChanged = new object();
		private static readonly object EventGridLineStyleChanged = new object();
		private static readonly object EventGroupBackColorChanged = new object();
		private static readonly object EventHeaderBackColorChanged = new object();
		private static readonly object EventHeaderFontChanged = new object();
		private static readonly object EventHeaderForeColorChanged = new object();
		private static readonly object EventSelectionChanged = new object();
		private static readonly object EventRowControllerChanged = new object();
		private static readonly object EventNodeStateChanging = new object();
		private static readonly object EventNodeStateChanged = new object();
		private static readonly object EventQueryNewRow = new object();
		private static readonly object EventScrollBarVisibilityChanged = new object();
		private static readonly object EventOwnerDrawChanged = new object();
		private static readonly object EventMultiSelectChanged = new object();
		private static readonly object EventRowHeadersVisibleChanged = new object();
		private static readonly object EventRowHeaderWidthChanged = new object();
		private static readonly object EventSelectionBackColorChanged = new object();
		private static readonly object EventSelectionForeColorChanged = new object();

		private ulong _flags;
		/// <summary>
		/// Nesting count for BeginUpdate. Repainting is allowed only at 0, as CanInvalidate checks.
		/// </summary>
		private int _updating;
		private TreeModelView _view;
		private TableColumnCollection _columns;
		/// <summary>
		/// The visible rows in display order, one TableRow each. The list's position equals each
		/// row's index.
		/// </summary>
		private ArrayList _rows = new ArrayList();
		/// <summary>
		/// Node to TableRow, for exactly the nodes that have rows. IsRowVisible and IndexOfRow read
		/// it.
		/// </summary>
		private Hashtable _rowIndexes = new Hashtable();
		private Hashtable _tableRowsCache = new Hashtable();
		/// <summary>
		/// Holds TableRow objects, so a selected row stays selected when its index shifts.
		/// </summary>
		private HashSet _selectedRows = new HashSet();
		/// <summary>
		/// Nodes whose expanded state differs from the default that AutoExpand sets; see
		/// IsRowExpanded.
		/// </summary>
		private HashSet _expandedCollapsedRows = new HashSet();
		/// <summary>
		/// The columns the rows are sorted by, the first one first.
		/// </summary>
		protected List<TableColumn> m_sortedColumns = new List<TableColumn>();
		private bool _allowSort = true;
		private int _sortDepth = -1;
		private Dictionary<int, int> _columnGroup = new Dictionary<int, int>();
		private Dictionary<int, List<int>> _groupListColumns = new Dictionary<int, List<int>>();
		private bool _hideExpandedParents;
		private bool m_hideChilds;
		private bool _columnsModified;
		private bool _oldAdjusting;
		private bool _allowEditOnButtonUp;
		private bool _cancelInteraction;
		/// <summary>
		/// True only while OnEditingValidated writes the editor's value, so the change notification
		/// does not close that editor.
		/// </summary>
		private bool _settingValueWithEditor;
		private bool _ownerDraw;
		private DrawTableCellEventArgs _ownerDrawArgs = new DrawTableCellEventArgs();

		private int _currentRow;
		private int _currentCol;
		private int _editingRow = -1;
		private int _editingColumn = -1;
		/// <summary>
		/// -1 when there is no anchor. ChangeSelection then uses the current row, and InsertRows
		/// resets it.
		/// </summary>
		private int _selectionAnchor = -1;
		/// <summary>
		/// Bounds of the selected indexes, MAX and -1 when nothing is selected. ClearSelection uses
		/// them as the old interval to clear.
		/// </summary>
		private int _minSelectedIndex = MAX;
		private int _maxSelectedIndex = -1;
		private int _firstAdjustedIndex = MAX;
		private int _lastAdjustedIndex = -1;
		private int _firstChangedIndex = MAX;
		private int _lastChangedIndex = -1;

		private int _horizontalOffset;
		private int _verticalOffset;
		/// <summary>
		/// -1 means the header height follows the header font. See ColumnHeaderHeight.
		/// </summary>
		private int _columnHeaderHeight = -1;
		private int _preferredRowHeight = -1;
		private int _rowHeaderWidth = 20;
		private Font _headerFont;
		private FlatStyle _flatStyle = FlatStyle.Standard;
		private BorderStyle _borderStyle = BorderStyle.Fixed3D;
		private GridLineStyle _gridLineStyle = GridLineStyle.Solid;
		private Color _backgroundColor;
		private Color _alternatingBackColor;
		private Color _groupBackColor;
		private Color _gridLineColor;
		private Color _selectionBackColor;
		private Color _selectionForeColor;
		private Color _headerBackColor;
		private Color _headerForeColor;

		private ScrollBar _vScrollBar;
		private ScrollBar _hScrollBar;
		private ScrollBarVisibility _vScrollBarVisibility;
		private ScrollBarVisibility _hScrollBarVisibility;

		private ITreeTableCellEditor _cellEditor;
		private ITreeTableCellEditor _defaultEditor;
		private ITreeTableCellEditor _defaultTimeSpanEditor;
		private Control _editorComp;
		private EditTreeTimer _editTimer;
		private PrintingContext _printingContext;
		private ToolTip _tooltip;
		private Rectangle _tooltipObject = new Rectangle(0, 0, -1, 0);
		private Control _designHost;

		private Point _lastMouseDown;
		private int _lastDragPosition;
		private int _resizedColumn;
		private int _resizeColumnPos;
		private int _resizedRow;
		private int _resizeRowPos;
		private int _movedColumn;
		private int _movedColumnPos;
		private int _initialMoveColumnPos;
		private int _destinationColumnIndex;
		private Cursor _restoreCursor;

		/// <summary>
		/// Sets the initializing bit. CanInvalidate reads it through IsInitializing, so no
		/// repainting happens until it is cleared.
		/// </summary>
		public void BeginInit()
		{
			SetFlag(8UL, true);
		}

		/// <summary>
		/// Styles make the control paint itself in WM_PAINT with double buffering and repaint on
		/// resize. Colors are set before the scroll bars and columns are made.
		/// </summary>
		public TreeTable()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			_flags = FlagAutoExpand | FlagColumnHeadersVisible | FlagRowHeadersVisible | FlagCanResizeColumns | FlagCanMoveColumns | FlagCanResizeRows | FlagMultiSelect;
			_columns = new TableColumnCollection(this);
			_view = new TreeModelView();
			// Every model change reported by the view comes in through TreeChanged.
			_view.TreeModelChanged += new TreeModelChangeEventHandler(TreeChanged);
			InitColors();
			CreateScrollBars();
			ResetColumns();
		}

		#region Events

		public event EventHandler AlternatingBackColorChanged { add { Events.AddHandler(EventAlternatingBackColorChanged, value); } remove { Events.RemoveHandler(EventAlternatingBackColorChanged, value); } }
		public event EventHandler AutoExpandChanged { add { Events.AddHandler(EventAutoExpandChanged, value); } remove { Events.RemoveHandler(EventAutoExpandChanged, value); } }
		public event EventHandler BackgroundColorChanged { add { Events.AddHandler(EventBackgroundColorChanged, value); } remove { Events.RemoveHandler(EventBackgroundColorChanged, value); } }
		public event EventHandler BeginEdit { add { Events.AddHandler(EventBeginEdit, value); } remove { Events.RemoveHandler(EventBeginEdit, value); } }
		public event EventHandler BorderStyleChanged { add { Events.AddHandler(EventBorderStyleChanged, value); } remove { Events.RemoveHandler(EventBorderStyleChanged, value); } }
		public event EventHandler CanMoveColumnsChanged { add { Events.AddHandler(EventCanMoveColumnsChanged, value); } remove { Events.RemoveHandler(EventCanMoveColumnsChanged, value); } }
		public event EventHandler CanResizeColumnsChanged { add { Events.AddHandler(EventCanResizeColumnsChanged, value); } remove { Events.RemoveHandler(EventCanResizeColumnsChanged, value); } }
		public event EventHandler CanResizeRowsChanged { add { Events.AddHandler(EventCanResizeRowsChanged, value); } remove { Events.RemoveHandler(EventCanResizeRowsChanged, value); } }
		public event EventHandler ColumnHeaderHeightChanged { add { Events.AddHandler(EventColumnHeaderHeightChanged, value); } remove { Events.RemoveHandler(EventColumnHeaderHeightChanged, value); } }
		public event EventHandler ColumnHeadersVisibleChanged { add { Events.AddHandler(EventColumnHeaderVisibleChanged, value); } remove { Events.RemoveHandler(EventColumnHeaderVisibleChanged, value); } }
		public event EventHandler CurrentCellChanged { add { Events.AddHandler(EventCurrentCellChanged, value); } remove { Events.RemoveHandler(EventCurrentCellChanged, value); } }
		public event EventHandler EditingNavigationChanged { add { Events.AddHandler(EventEditingNavigationChanged, value); } remove { Events.RemoveHandler(EventEditingNavigationChanged, value); } }
		public event EventHandler EditingValidated { add { Events.AddHandler(EventEditingValidated, value); } remove { Events.RemoveHandler(EventEditingValidated, value); } }
		public event EventHandler EndEdit { add { Events.AddHandler(EventEndEdit, value); } remove { Events.RemoveHandler(EventEndEdit, value); } }
		public event EventHandler FlatStyleChanged { add { Events.AddHandler(EventFlatStyleChanged, value); } remove { Events.RemoveHandler(EventFlatStyleChanged, value); } }
		public event EventHandler GridLineColorChanged { add { Events.AddHandler(EventGridLineColorChanged, value); } remove { Events.RemoveHandler(EventGridLineColorChanged, value); } }
		public event EventHandler GridLineStyleChanged { add { Events.AddHandler(EventGridLineStyleChanged, value); } remove { Events.RemoveHandler(EventGridLineStyleChanged, value); } }
		public event EventHandler GroupBackColorChanged { add { Events.AddHandler(EventGroupBackColorChanged, value); } remove { Events.RemoveHandler(EventGroupBackColorChanged, value); } }
		public event EventHandler HeaderBackColorChanged { add { Events.AddHandler(EventHeaderBackColorChanged, value); } remove { Events.RemoveHandler(EventHeaderBackColorChanged, value); } }
		public event EventHandler HeaderFontChanged { add { Events.AddHandler(EventHeaderFontChanged, value); } remove { Events.RemoveHandler(EventHeaderFontChanged, value); } }
		public event EventHandler HeaderForeColorChanged { add { Events.AddHandler(EventHeaderForeColorChanged, value); } remove { Events.RemoveHandler(EventHeaderForeColorChanged, value); } }
		public event EventHandler QueryNewRow { add { Events.AddHandler(EventQueryNewRow, value); } remove { Events.RemoveHandler(EventQueryNewRow, value); } }
		public event EventHandler ScrollBarVisibilityChanged { add { Events.AddHandler(EventScrollBarVisibilityChanged, value); } remove { Events.RemoveHandler(EventScrollBarVisibilityChanged, value); } }
		public event TableSelectionChangedEventHandler SelectionChanged { add { Events.AddHandler(EventSelectionChanged, value); } remove { Events.RemoveHandler(EventSelectionChanged, value); } }
		public event RowControllerChangeEventHandler RowControllerChanged { add { Events.AddHandler(EventRowControllerChanged, value); } remove { Events.RemoveHandler(EventRowControllerChanged, value); } }
		public event NodeStateChangeEventHandler NodeStateChanging { add { Events.AddHandler(EventNodeStateChanging, value); } remove { Events.RemoveHandler(EventNodeStateChanging, value); } }
		public event NodeStateChangeEventHandler NodeStateChanged { add { Events.AddHandler(EventNodeStateChanged, value); } remove { Events.RemoveHandler(EventNodeStateChanged, value); } }
		public event EventHandler OwnerDrawChanged { add { Events.AddHandler(EventOwnerDrawChanged, value); } remove { Events.RemoveHandler(EventOwnerDrawChanged, value); } }
		public event EventHandler MultiSelectChanged { add { Events.AddHandler(EventMultiSelectChanged, value); } remove { Events.RemoveHandler(EventMultiSelectChanged, value); } }
		public event EventHandler RowHeadersVisibleChanged { add { Events.AddHandler(EventRowHeadersVisibleChanged, value); } remove { Events.RemoveHandler(EventRowHeadersVisibleChanged, value); } }
		public event EventHandler RowHeaderWidthChanged { add { Events.AddHandler(EventRowHeaderWidthChanged, value); } remove { Events.RemoveHandler(EventRowHeaderWidthChanged, value); } }
		public event EventHandler SelectionBackColorChanged { add { Events.AddHandler(EventSelectionBackColorChanged, value); } remove { Events.RemoveHandler(EventSelectionBackColorChanged, value); } }
		public event EventHandler SelectionForeColorChanged { add { Events.AddHandler(EventSelectionForeColorChanged, value); } remove { Events.RemoveHandler(EventSelectionForeColorChanged, value); } }
		/// <summary>
		/// This event and InteractionException are plain field events, unlike the others, which
		/// live in the Events list.
		/// </summary>
		public event DrawTableCellEventHandler DrawTableCell;
		public event UnhandledExceptionEventHandler InteractionException;

		protected virtual void OnSelectionChanged(TableSelectionChangedEventArgs e)
		{
			// The handler is read from the Events list under its key. A null result means no
			// subscribers, and nothing is raised.
			TableSelectionChangedEventHandler handler = (TableSelectionChangedEventHandler)Events[EventSelectionChanged];
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnRowControllerChanged(RowControllerChangeEventArgs e)
		{
			RowControllerChangeEventHandler handler = (RowControllerChangeEventHandler)Events[EventRowControllerChanged];
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnNodeStateChanging(NodeStateChangeEventArgs e)
		{
			NodeStateChangeEventHandler handler = (NodeStateChangeEventHandler)Events[EventNodeStateChanging];
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnNodeStateChanged(NodeStateChangeEventArgs e)
		{
			NodeStateChangeEventHandler handler = (NodeStateChangeEventHandler)Events[EventNodeStateChanged];
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnQueryNewRow(EventArgs e)
		{
			FireEvent(EventQueryNewRow, e);
		}

		protected virtual void OnScrollBarVisibilityChanged()
		{
			FireEvent(EventScrollBarVisibilityChanged, EventArgs.Empty);
		}

		#endregion

		#region Properties

		protected override Size DefaultSize
		{
			get { return new Size(300, 150); }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ITreeModel TreeModel
		{
			get { return _view.TreeModel; }
			// An open editor is validated and closed first. If validation throws, the model is not
			// replaced. After replacing it, all rows are rebuilt from the new model.
			set
			{
				if (_view.TreeModel != value)
				{
					InternalValidateEditing();
					_view.TreeModel = value;
					RefreshFromModel();
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TreeModelView TreeModelView
		{
			get { return _view; }
		}

		[Category("Data"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), MergableProperty(false)]
		public TableColumnCollection Columns
		{
			get { return _columns; }
		}

		[Browsable(false)]
		public int RowCount
		{
			get { return _rows.Count; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int CurrentRow
		{
			get { return _currentRow; }
			set { SetCurrentCell(value, _currentCol); }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int CurrentColumn
		{
			get { return _currentCol; }
			set { SetCurrentCell(_currentRow, value); }
		}

		[Browsable(false)]
		public int EditingRow
		{
			get { return _editingRow; }
		}

		[Browsable(false)]
		public int EditingColumn
		{
			get { return _editingColumn; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ITreeTableCellEditor CellEditor
		{
			get { return _cellEditor; }
			set { _cellEditor = value; }
		}

		/// <summary>
		/// The index of the first row shown at the top of the grid.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int FirstVisibleRow
		{
			get
			{
				// The row at the vertical offset. A negative result, as with no rows, gives 0.
				int row = RowIndexFromPosition(VerticalOffset);
				return row < 0 ? 0 : row;
			}
			set
			{
				if (RowCount == 0)
					return;
				// Clamped to the valid rows. For example, 50 with 10 rows scrolls to row 9, and -3
				// scrolls to row 0. Without rows nothing happens.
				int row = Math.Max(0, Math.Min(value, RowCount - 1));
				VerticalScrollTo(PositionFromRowIndex(row));
			}
		}

		[Browsable(false)]
		public int VisibleRows
		{
			// Counts rows from the first visible one whose top lies above the bottom of the
			// visible area, so a partly shown last row counts. For example, offset 0, visible
			// height 100 and rows 30 high: tops 0, 30, 60 and 90 give 4.
			get
			{
				int first = FirstVisibleRow;
				int bottom = VerticalOffset + GetVisibleHeight();
				int count = 0;
				for (int i = first; i < RowCount && GetRowPosition(i) < bottom; i++)
					count++;
				return count;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FirstVisibleRowAdjusting
		{
			get { return GetFlag(FlagFirstVisibleRowAdjusting); }
			set { SetFlag(FlagFirstVisibleRowAdjusting, value); }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SelectionAdjusting
		{
			get { return GetFlag(FlagSelectionAdjusting); }
			// Turning the flag off raises one SelectionChanged, for changes made while it was on.
			set
			{
				if (SelectionAdjusting != value)
				{
					SetFlag(FlagSelectionAdjusting, value);
					if (!value)
						RaiseSelectionChanged(false);
				}
			}
		}

		[Browsable(false)]
		public int HorizontalOffset
		{
			get { return _horizontalOffset; }
			set { HorizontalScrollTo(value); }
		}

		[Browsable(false)]
		public int VerticalOffset
		{
			get { return _verticalOffset; }
		}

		[DefaultValue(true), Category("Behavior")]
		public bool MultiSelect
		{
			get { return GetFlag(FlagMultiSelect); }
			set
			{
				if (MultiSelect != value)
				{
					SetFlag(FlagMultiSelect, value);
					FireEvent(EventMultiSelectChanged, EventArgs.Empty);
				}
			}
		}

		internal bool InMultipleSelection
		{
			get { return GetFlag(FlagInMultipleSelection); }
			set { SetFlag(FlagInMultipleSelection, value); }
		}

		internal bool FlagColumnSort
		{
			get { return GetFlag(FlagColumnSortFlag); }
			set { SetFlag(FlagColumnSortFlag, value); }
		}

		[DefaultValue(false), Category("Behavior")]
		public bool ReadOnly
		{
			get { return GetFlag(FlagReadOnly); }
			set
			{
				if (ReadOnly != value)
				{
					// Switching to read-only closes any open editor. Switching back does not
					// reopen it.
					SetFlag(FlagReadOnly, value);
					if (value)
						StopEditing();
				}
			}
		}

		[DefaultValue(false), Category("Behavior")]
		public bool EditingNavigation
		{
			get { return GetFlag(FlagEditingNavigation); }
			set
			{
				if (EditingNavigation != value)
				{
					SetFlag(FlagEditingNavigation, value);
					OnEditingNavigationChanged(EventArgs.Empty);
				}
			}
		}

		[DefaultValue(false), Category("Behavior")]
		public bool HideExpandedParent
		{
			get { return _hideExpandedParents; }
			set
			{
				if (_hideExpandedParents != value)
				{
					// Whether expanded parents get rows changes the row list itself, so all rows
					// are rebuilt from the model.
					_hideExpandedParents = value;
					RefreshFromModel();
				}
			}
		}

		[DefaultValue(true), Category("Behavior")]
		public bool CanResizeColumns
		{
			get { return GetFlag(FlagCanResizeColumns); }
			set
			{
				if (CanResizeColumns != value)
				{
					SetFlag(FlagCanResizeColumns, value);
					OnCanResizeColumnsChanged(EventArgs.Empty);
				}
			}
		}

		[DefaultValue(true), Category("Behavior")]
		public bool CanMoveColumns
		{
			get { return GetFlag(FlagCanMoveColumns); }
			set
			{
				if (CanMoveColumns != value)
				{
					SetFlag(FlagCanMoveColumns, value);
					OnCanMoveColumnsChanged(EventArgs.Empty);
				}
			}
		}

		[DefaultValue(true), Category("Behavior")]
		public bool CanResizeRows
		{
			get { return GetFlag(FlagCanResizeRows); }
			set
			{
				if (CanResizeRows != value)
				{
					SetFlag(FlagCanResizeRows, value);
					OnCanResizeRowsChanged(EventArgs.Empty);
				}
			}
		}

		[DefaultValue(true), Category("Display")]
		public bool ColumnHeadersVisible
		{
			get { return GetFlag(FlagColumnHeadersVisible); }
			set
			{
				if (ColumnHeadersVisible != value)
				{
					SetFlag(FlagColumnHeadersVisible, value);
					// Scroll ranges and bar visibility are worked out before placing the bars,
					// since LayoutScrollBars depends on that visibility.
					UpdateScroll();
					LayoutScrollBars();
					OnColumnHeadersVisibleChanged(EventArgs.Empty);
					InternalInvalidate();
				}
			}
		}

		[DefaultValue(true), Category("Display")]
		public bool RowHeadersVisible
		{
			get { return GetFlag(FlagRowHeadersVisible); }
			set
			{
				if (RowHeadersVisible != value)
				{
					SetFlag(FlagRowHeadersVisible, value);
					FireEvent(EventRowHeadersVisibleChanged, EventArgs.Empty);
					UpdateScroll();
					InternalInvalidate();
				}
			}
		}

		[DefaultValue(20), Category("Layout")]
		public int RowHeaderWidth
		{
			get { return _rowHeaderWidth; }
			set
			{
				if (_rowHeaderWidth != value)
				{
					_rowHeaderWidth = value;
					FireEvent(EventRowHeaderWidthChanged, EventArgs.Empty);
					UpdateScroll();
					InternalInvalidate();
				}
			}
		}

		internal int VisibleRowHeaderWidth
		{
			// Hidden row headers take no width, so hit tests and layout need not check
			// RowHeadersVisible themselves.
			get { return RowHeadersVisible ? _rowHeaderWidth : 0; }
		}

		/// <summary>
		/// The height of the column header strip. A negative stored value means it follows the
		/// header font.
		/// </summary>
		[Category("Layout")]
		public int ColumnHeaderHeight
		{
			get
			{
				if (_columnHeaderHeight >= 0)
					return _columnHeaderHeight;
				// With no explicit value, the height is the header font's height plus 6. For
				// example, a 13-pixel font gives 19.
				return HeaderFont.Height + 6;
			}
			set
			{
				// Negative values are rejected, so the font-following default cannot be set back
				// through this setter.
				if (value < 0)
					throw new ArgumentOutOfRangeException("value");
				if (_columnHeaderHeight != value)
				{
					_columnHeaderHeight = value;
					UpdateScroll();
					LayoutScrollBars();
					OnColumnHeaderHeightChanged(EventArgs.Empty);
					InternalInvalidate();
				}
			}
		}

		internal int VisibleColumnHeaderHeight
		{
			get { return ColumnHeadersVisible ? ColumnHeaderHeight : 0; }
		}

		/// <summary>
		/// The height of new rows. A negative stored value means it follows the font.
		/// </summary>
		[Category("Layout")]
		public int PreferredRowHeight
		{
			get
			{
				if (_preferredRowHeight >= 0)
					return _preferredRowHeight;
				return DefaultRowHeight;
			}
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("value");
				SetRowHeights(value);
			}
		}

		[Browsable(false)]
		public int DefaultRowHeight
		{
			// The preferred font height plus 4 pixels. PreferredRowHeight uses it while no
			// explicit height is set.
			get { return ComputePreferredFontHeight() + 4; }
		}

		[Category("Appearance")]
		public Font HeaderFont
		{
			// Null means the header uses the control's Font. OnFontChanged depends on this.
			get { return _headerFont != null ? _headerFont : Font; }
			set
			{
				if (_headerFont != value)
				{
					_headerFont = value;
					OnHeaderFontChanged(EventArgs.Empty);
					UpdateScroll();
					LayoutScrollBars();
					InternalInvalidate();
				}
			}
		}

		[DefaultValue(FlatStyle.Standard), Category("Appearance")]
		public FlatStyle FlatStyle
		{
			get { return _flatStyle; }
			set
			{
				if (_flatStyle != value)
				{
					_flatStyle = value;
					OnFlatStyleChanged(EventArgs.Empty);
					InternalInvalidate();
				}
			}
		}

		internal bool FlatMode
		{
			get { return _flatStyle == FlatStyle.Flat; }
		}

		[DefaultValue(BorderStyle.Fixed3D), Category("Appearance")]
		public BorderStyle BorderStyle
		{
			get { return _borderStyle; }
			set
			{
				if (_borderStyle != value)
				{
					_borderStyle = value;
					// The border comes from CreateParams, which is read only when the window is
					// made, so the handle is recreated to apply it.
					UpdateStyles();
					RecreateHandle();
					OnBorderStyleChanged(EventArgs.Empty);
				}
			}
		}

		protected override CreateParams CreateParams
		{
			get
			{
				// Fixed3D and FixedSingle each add one window style bit when the handle is made;
				// None adds nothing.
				CreateParams cp = base.CreateParams;
				if (_borderStyle == BorderStyle.Fixed3D)
					cp.ExStyle |= 0x200;
				else if (_borderStyle == BorderStyle.FixedSingle)
					cp.Style |= 0x800000;
				return cp;
			}
		}

		[DefaultValue(GridLineStyle.Solid), Category("Appearance")]
		public GridLineStyle GridLineStyle
		{
			get { return _gridLineStyle; }
			set
			{
				if (_gridLineStyle != value)
				{
					_gridLineStyle = value;
					OnGridLineStyleChanged(EventArgs.Empty);
					InternalInvalidate();
				}
			}
		}

		[Category("Colors")]
		public Color GridLineColor
		{
			get { return _gridLineColor; }
			set { if (_gridLineColor != value) { _gridLineColor = value; OnGridLineColorChanged(EventArgs.Empty); InternalInvalidate(); } }
		}

		[Category("Colors")]
		public Color BackgroundColor
		{
			get { return _backgroundColor; }
			set { if (_backgroundColor != value) { _backgroundColor = value; OnBackgroundColorChanged(EventArgs.Empty); InternalInvalidate(); } }
		}

		[Category("Colors")]
		public Color GroupBackColor
		{
			get { return _groupBackColor; }
			set { if (_groupBackColor != value) { _groupBackColor = value; OnGroupBackColorChanged(EventArgs.Empty); InternalInvalidate(); } }
		}

		[Category("Colors")]
		public Color SelectionBackColor
		{
			get { return _selectionBackColor; }
			set { if (_selectionBackColor != value) { _selectionBackColor = value; FireEvent(EventSelectionBackColorChanged, EventArgs.Empty); InternalInvalidate(); } }
		}

		[Category("Colors")]
		public Color SelectionForeColor
		{
			get { return _selectionForeColor; }
			set { if (_selectionForeColor != value) { _selectionForeColor = value; FireEvent(EventSelectionForeColorChanged, EventArgs.Empty); InternalInvalidate(); } }
		}

		[Category("Colors")]
		public Color HeaderBackColor
		{
			get { return _headerBackColor; }
			set { if (_headerBackColor != value) { _headerBackColor = value; OnHeaderBackColorChanged(EventArgs.Empty); InternalInvalidate(); } }
		}

		[Category("Colors")]
		public Color HeaderForeColor
		{
			get { return _headerForeColor; }
			set { if (_headerForeColor != value) { _headerForeColor = value; OnHeaderForeColorChanged(EventArgs.Empty); InternalInvalidate(); } }
		}

		[DefaultValue(ScrollBarVisibility.AsNeeded), Category("Layout")]
		public ScrollBarVisibility VScrollBar
		{
			get { return _vScrollBarVisibility; }
			set
			{
				if (_vScrollBarVisibility != value)
				{
					_vScrollBarVisibility = value;
					UpdateScroll();
					LayoutScrollBars();
				}
			}
		}

		[DefaultValue(ScrollBarVisibility.AsNeeded), Category("Layout")]
		public ScrollBarVisibility HScrollBar
		{
			get { return _hScrollBarVisibility; }
			set
			{
				if (_hScrollBarVisibility != value)
				{
					_hScrollBarVisibility = value;
					UpdateScroll();
					LayoutScrollBars();
				}
			}
		}

		internal int VScrollBarWidth
		{
			// A hidden bar counts as 0 wide or high, so the header, layout and hit tests leave
			// room only for bars that are shown.
			get { return GetFlag(FlagVScrollBarVisible) ? _vScrollBar.Width : 0; }
		}

		internal int HScrollBarHeight
		{
			get { return GetFlag(FlagHScrollBarVisible) ? _hScrollBar.Height : 0; }
		}

		[DefaultValue(false), Category("Behavior")]
		public bool UseCompatibleTextRendering
		{
			get { return GetFlag(FlagWordWrapping); }
			set { SetFlag(FlagWordWrapping, value); InternalInvalidate(); }
		}

		/// <summary>
		/// When set, cells are painted by the DrawTableCell handlers.
		/// </summary>
		[DefaultValue(false), Category("Behavior")]
		public bool OwnerDraw
		{
			get { return _ownerDraw; }
			set { if (_ownerDraw != value) { _ownerDraw = value; FireEvent(EventOwnerDrawChanged, EventArgs.Empty); InternalInvalidate(); } }
		}

		[DefaultValue(false), Category("Behavior")]
		public bool HideChildren
		{
			get { return m_hideChilds; }
			set { if (m_hideChilds != value) { m_hideChilds = value; RefreshFromModel(); } }
		}

		[DefaultValue(false), Category("Behavior")]
		public bool ColumnChooserEnabled
		{
			get { return false; }
		}

		internal Rectangle ColumnChooserBounds
		{
			get { return Rectangle.Empty; }
		}

		/// <summary>
		/// The area of the cells: below the column headers, right of the row headers.
		/// </summary>
		[Browsable(false)]
		public Rectangle CellsRectangle
		{
			get
			{
				// While printing, the printing rectangle replaces the client area. For example, a
				// 300x150 client with 20-pixel row headers, a 23-pixel header and a 17-pixel
				// vertical bar gives cells from (20, 23) to (283, 150).
				Rectangle client = IsPrinting() ? _printingContext.ClientRect : ClientRectangle;
				Rectangle header = HeaderBounds;
				return Rectangle.FromLTRB(client.X + VisibleRowHeaderWidth, header.Bottom, header.Right, client.Bottom);
			}
		}

		internal Rectangle HeaderBounds
		{
			get
			{
				Rectangle client = IsPrinting() ? _printingContext.ClientRect : ClientRectangle;
				// The header spans the client width minus the vertical bar, at the visible header
				// height, which is 0 when hidden.
				return new Rectangle(client.X, client.Y, client.Width - VScrollBarWidth, VisibleColumnHeaderHeight);
			}
		}

		/// <summary>
		/// The column groups: the indexes of the columns that move together.
		/// </summary>
		internal IEnumerable<List<int>> ColumnGroups
		{
			get { return _groupListColumns.Values; }
		}

		internal bool CanInvalidate
		{
			// Repainting needs all three: no BeginUpdate open, not initializing, and a window
			// handle.
			get { return _updating == 0 && !IsInitializing() && IsHandleCreated; }
		}

		internal bool InternalDesignMode
		{
			// Also true when a design host is set, not only in the control's own design mode.
			get { return DesignMode || _designHost != null; }
		}

		internal ISite DesignSite
		{
			get { return _designHost != null ? _designHost.Site : Site; }
		}

		#endregion

		/// <summary>
		/// Whether the rows can be sorted by the sorted columns.
		/// </summary>
		[DefaultValue(true), Category("Behavior")]
		public bool AllowSort
		{
			get { return _allowSort; }
			set { _allowSort = value; }
		}

		/// <summary>
		/// How many levels of the tree a sort reorders; -1 sorts every level.
		/// </summary>
		[DefaultValue(-1), Category("Behavior")]
		public int SortDepth
		{
			get { return _sortDepth; }
			set { _sortDepth = value; }
		}

		/// <summary>
		/// Set while the layout is being read back from a profile.
		/// </summary>
		protected bool IsLoadProfile { get; set; }

		/// <summary>
		/// Stops repainting until the matching EndUpdate.
		/// </summary>
		public void BeginUpdate()
		{
			// Nested calls only raise the count; repainting resumes once it is back at 0.
			_updating++;
		}

		public void CollapseRow(int row)
		{
			CollapseRow(GetValueAt(row));
		}

		/// <summary>
		/// Collapses every expanded node.
		/// </summary>
		public void CollapseAll()
		{
			CollapseAll(null);
		}

		/// <summary>
		/// Collapses node (the root when null) and all its descendants.
		/// </summary>
		public void CollapseAll(object node)
		{
			SetFlag(FlagLargeExpandCollapse, true);
			try
			{
				// Runs from the last row up. Collapsing a row removes rows below it, which leaves
				// the indexes still to visit unchanged. Descendants come after their ancestors, so
				// they are collapsed first.
				for (int i = RowCount - 1; i >= 0; i--)
				{
					object value = GetValueAt(i);
					// A row is collapsed when it is node itself or a descendant of node (any row
					// when node is null), is not a leaf, and is expanded.
					if ((node == null || value == node || TreeModelUtil.IsAnAncestor(_view, node, value)) && !IsLeaf(i) && IsRowExpanded(i))
						CollapseRow(value);
				}
			}
			finally
			{
				// The flag is cleared even when a collapse throws, so InsertRows and the other row
				// updates go back to repainting.
				SetFlag(FlagLargeExpandCollapse, false);
			}
			// The per-row updates held back by the flag are made up here with one general change,
			// one scroll update and one repaint.
			OnRowControllerChanged(new RowControllerChangeEventArgs());
			UpdateScroll();
			InternalInvalidate();
		}

		/// <summary>
		/// Moves the current row one page down.
		/// </summary>
		public void PageDown()
		{
			if (RowCount == 0)
				return;
			// Targets the row one visible height below the current row's top. A negative result,
			// meaning past the last row, goes to the last row. For example, a row top at 40 and a
			// 100-pixel view look for the row at 140.
			int row = RowIndexFromPosition(PositionFromRowIndex(CurrentRow) + GetVisibleHeight());
			ChangeSelection(row < 0 ? RowCount - 1 : row, false, false);
		}

		/// <summary>
		/// Moves the current row one page up.
		/// </summary>
		public void PageUp()
		{
			if (RowCount == 0)
				return;
			// Targets the row whose top lies one visible height above the current row's bottom,
			// clamped at position 0. For example, a row at 200 and 20 high with a 100-pixel view
			// looks for the row at 120.
			int row = RowIndexFromPosition(Math.Max(0, PositionFromRowIndex(CurrentRow) + GetRowHeight(CurrentRow) - GetVisibleHeight()));
			ChangeSelection(row < 0 ? 0 : row, false, false);
		}

		#region Selection

		[Browsable(false)]
		public int SelectedRowCount
		{
			get { return _selectedRows.Count; }
		}

		public void ClearSelection()
		{
			// The new interval is empty (MAX to -1), so every row of the old interval is
			// unselected and repainted.
			if (_maxSelectedIndex != -1)
				ChangeSelectionInterval(_minSelectedIndex, _maxSelectedIndex, MAX, -1, true);
		}

		public void AddSelectionInterval(int index0, int index1)
		{
			if (index0 < 0 || index0 >= RowCount)
				throw new IndexOutOfRangeException("index0 must be between 0 and RowCount-1");
			if (index1 < 0 || index1 >= RowCount)
				throw new IndexOutOfRangeException("index1 must be between 0 and RowCount-1");
			// Without multi-select only index1 ends up selected, replacing the previous selection.
			if (!MultiSelect)
			{
				SetSelectionInterval(index1, index1);
				return;
			}
			// The interval is inclusive and order-free: (5, 2) selects 2 through 5. Only rows that
			// were not yet selected are changed and repainted, and one SelectionChanged follows.
			int start = Math.Min(index0, index1);
			int end = Math.Max(index0, index1);
			for (int i = start; i <= end; i++)
			{
				if (!IsSelected(i))
				{
					SetSelectedState(i, true);
					InvalidateRow(i);
				}
			}
			RaiseSelectionChanged();
		}

		/// <summary>
		/// Unselects the rows of the old interval that are not in the new one and selects the rows
		/// of the new interval; MAX and -1 stand for an empty interval.
		/// </summary>
		private void ChangeSelectionInterval(int oldMin, int oldMax, int newMin, int newMax, bool invalidate)
		{
			// Example: old 2..6 and new 4..8 unselects 2 and 3, and selects 7 and 8; rows 4 to 6
			// stay as they are. Both loops are clipped to 0 and RowCount - 1.
			if (oldMax != -1)
			{
				for (int i = Math.Max(0, oldMin); i <= oldMax && i < RowCount; i++)
				{
					if ((i < newMin || i > newMax) && IsSelected(i))
					{
						SetSelectedState(i, false);
						if (invalidate)
							InvalidateRow(i);
					}
				}
			}
			if (newMax != -1)
			{
				for (int i = Math.Max(0, newMin); i <= newMax && i < RowCount; i++)
				{
					if (!IsSelected(i))
					{
						SetSelectedState(i, true);
						if (invalidate)
							InvalidateRow(i);
					}
				}
			}
			// SelectionChanged is raised once, even when no row changed.
			RaiseSelectionChanged();
		}

		/// <summary>
		/// Moves the current row as the keyboard does: with multiSelect the selection runs from
		/// the anchor, with multiSelectRange only the current row moves.
		/// </summary>
		private void ChangeSelection(int row, bool multiSelect, bool multiSelectRange)
		{
			if (row < 0 || row >= RowCount)
				return;
			// With no valid anchor, the current row before the move becomes the anchor, so a shift
			// move extends from where the cursor was.
			if (!ValidSelectionAnchor())
				_selectionAnchor = CurrentRow;
			SetCurrentCell(row, CurrentColumn);
			// multiSelect selects from the anchor to the new row. multiSelectRange moves only the
			// current cell and keeps the selection. With neither, the new row becomes the anchor
			// and the only selected row.
			if (multiSelect)
			{
				SetSelectionInterval(_selectionAnchor, row);
			}
			else if (!multiSelectRange)
			{
				_selectionAnchor = row;
				SetSelectionInterval(row, row);
			}
			// The target row is scrolled into view last, after the current cell and selection are
			// set.
			EnsureRowVisible(row, row);
		}

		/// <summary>
		/// Sorts the rows by the sorted columns, the first one first. The base table sorts only
		/// its view; changeModel is for tables that sort their model.
		/// </summary>
		public virtual void SortBySortedColumns(bool changeModel)
		{
			if (m_sortedColumns.Count == 0)
				return;
			// Sorts from the root, comparing by the sorted columns in list order. Nothing happens
			// when no column is sorted.
			_view.SortRows(null, new TableColumnComparer(m_sortedColumns), -1);
		}

		private bool CanEditCell(int row, int column)
		{
			// The range checks come before IsCellEditable, so invalid indexes give false instead
			// of its IndexOutOfRangeException.
			return !ReadOnly && row >= 0 && row < RowCount && column >= 0 && column < Columns.Count && IsCellEditable(row, column);
		}

		#endregion

		#region Painting and mouse

		protected override void OnPaint(PaintEventArgs pe)
		{
			// The grid is painted first and the column headers over it, then the square between
			// the two scroll bars.
			Graphics g = pe.Graphics;
			PaintGrid(g);
			if (ColumnHeadersVisible)
				PaintColumnHeaders(g);
			PaintRectangleBetweenScrollBars(g);
			base.OnPaint(pe);
		}

		/// <summary>
		/// Paints the header strip: the corner above the row headers, then one header per visible
		/// column, with its text.
		/// </summary>
		private void PaintColumnHeaders(Graphics g)
		{
			Rectangle header = HeaderBounds;
			bool rightToLeft = IsRightToLeft();
			using (Brush back = new SolidBrush(HeaderBackColor))
			using (Brush fore = new SolidBrush(HeaderForeColor))
			using (Pen dark = new Pen(SystemColors.ControlDark))
			{
				g.FillRectangle(back, header);
				int rowHeadersWidth = VisibleRowHeaderWidth;
				// The first column's leading edge. Left to right, it is the inner edge of the row
				// header corner minus the horizontal offset; right to left, it is the corner's
				// inner edge at the right plus the offset, and columns then run leftwards.
				int x = (rightToLeft ? header.Right - rowHeadersWidth : header.X + rowHeadersWidth) + (rightToLeft ? HorizontalOffset : -HorizontalOffset);
				// The row header corner is drawn only on screen; printing leaves it as plain
				// header background.
				if (!IsPrinting() && rowHeadersWidth > 0)
				{
					Rectangle corner = new Rectangle(rightToLeft ? header.Right - rowHeadersWidth : header.X, header.Y, rowHeadersWidth, header.Height);
					ControlPaint.DrawBorder3D(g, corner, FlatMode ? Border3DStyle.Flat : Border3DStyle.RaisedInner);
				}
				Region oldClip = g.Clip;
				// Clipping to the header strip without the corner keeps scrolled headers from
				// drawing over the corner.
				g.SetClip(new Rectangle(rightToLeft ? header.X : header.X + rowHeadersWidth, header.Y, Math.Max(0, header.Width - rowHeadersWidth), header.Height));
				using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
				{
					format.LineAlignment = StringAlignment.Center;
					format.Trimming = StringTrimming.EllipsisCharacter;
					if (rightToLeft)
						format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
					foreach (TableColumn column in Columns)
					{
						if (!column.Visible)
							continue;
						// Right to left, x is the column's right edge, so its rectangle starts one
						// width to the left.
						Rectangle r = new Rectangle(rightToLeft ? x - column.Width : x, header.Y, column.Width, header.Height);
						if (FlatMode)
							g.DrawRectangle(dark, r.X, r.Y, r.Width - 1, r.Height - 1);
						else
							ControlPaint.DrawBorder3D(g, r, Border3DStyle.RaisedInner);
						// Text is inset 3 pixels on each side, so it does not touch the borders.
						Rectangle textRect = Rectangle.Inflate(r, -3, 0);
						ImageTableColumn imageColumn = column as ImageTableColumn;
						if (imageColumn != null && imageColumn.HeaderImage != null)
						{
							Image image = imageColumn.HeaderImage;
							// The header image is centered, and never starts left of or above the
							// header when it is larger.
							g.DrawImage(image, r.X + Math.Max(0, (r.Width - image.Width) / 2), r.Y + Math.Max(0, (r.Height - image.Height) / 2), image.Width, image.Height);
						}
						if (!string.IsNullOrEmpty(column.HeaderText))
							g.DrawString(column.HeaderText, HeaderFont, fore, textRect, format);
						x += rightToLeft ? -column.Width : column.Width;
					}
				}
				g.Clip = oldClip;
			}
		}

		/// <summary>
		/// Paints the small triangle that marks the current row in its row header.
		/// </summary>
		private void PaintCurrentRowArrow(Graphics g, Rectangle bounds, bool rightToLeft, Brush brush)
		{
			// Side of the triangle: at most 8, and at most half the smaller side of the bounds.
			// For example, 20x18 bounds give 8 and 10x6 give 3. At 1 or less nothing is drawn.
			int size = Math.Min(8, Math.Min(bounds.Width, bounds.Height) / 2);
			if (size <= 1)
				return;
			int cy = bounds.Y + bounds.Height / 2;
			int cx = bounds.X + bounds.Width / 2;
			// The triangle points toward the cells: right when left to right, left when right to
			// left. Its half size rounds down, so a size of 3 gives half size 1.
			Point[] points = rightToLeft
				? new Point[] { new Point(cx + size / 2, cy - size / 2), new Point(cx + size / 2, cy + size / 2), new Point(cx - size / 2, cy) }
				: new Point[] { new Point(cx - size / 2, cy - size / 2), new Point(cx - size / 2, cy + size / 2), new Point(cx + size / 2, cy) };
			g.FillPolygon(brush, points);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Clicking takes focus first, so later key strokes reach the grid.
			if (!Focused && CanFocus)
				Focus();
			// Each press clears _cancelInteraction, and OnMouseUp checks it before starting an
			// edit.
			_lastMouseDown = new Point(e.X, e.Y);
			_cancelInteraction = false;
			HitTestInfo hti = HitTest(new Point(e.X, e.Y));
			try
			{
				switch (hti.Type)
				{
					case HitTestType.ColumnResize:
						if (CanResizeColumns && e.Button == MouseButtons.Left)
							ColumnResizeDown(e, hti.Column);
						break;
					case HitTestType.ColumnHeader:
						if (CanMoveColumns && e.Button == MouseButtons.Left && hti.Column >= 0)
							ColumnMoveDown(e, hti.Column);
						break;
					case HitTestType.RowResize:
						if (CanResizeRows && e.Button == MouseButtons.Left)
							RowResizeDown(e, hti.Row);
						break;
					case HitTestType.Cell:
					case HitTestType.RowHeader:
						// A click on the plus/minus box of a tree column expands or collapses the row.
						TreeColumn treeColumn = hti.Type == HitTestType.Cell ? Columns[hti.Column] as TreeColumn : null;
						if (treeColumn != null && e.Button == MouseButtons.Left && e.Clicks == 1
							&& treeColumn.HitTestExpandButton(new Point(e.X, e.Y), hti.Row, GetCellBounds(hti.Row, hti.Column), IsRightToLeft()))
						{
							treeColumn.OnExpandButtonClicked(hti.Row);
							break;
						}
						// Read before RowMouseDown, which may move the current cell; only a press
						// on the cell that was already current can start editing.
						bool wasCurrent = hti.Row == CurrentRow && hti.Column == CurrentColumn;
						InternalValidateEditing();
						RowMouseDown(e, hti);
						if (hti.Type == HitTestType.Cell && e.Button == MouseButtons.Left && e.Clicks == 1)
						{
							// Editing starts on mouse up, not here, and only for a single left
							// click on a cell the user can edit.
							_allowEditOnButtonUp = wasCurrent && CanEditCell(hti.Row, hti.Column);
						}
						break;
				}
			}
			catch (Exception exception)
			{
				// Validation errors and other failures during the press go to InteractionException
				// instead of escaping the mouse event.
				OnInteractionException(new UnhandledExceptionEventArgs(exception, false));
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// An active column resize, column move or row resize takes every move event until the
			// button is released.
			if (GetFlag(FlagResizingColumn))
			{
				ColumnResizeMove(e);
				return;
			}
			if (GetFlag(FlagMovingColumn))
			{
				ColumnMovingMove(e);
				return;
			}
			if (GetFlag(FlagResizingRow))
			{
				RowResizeMove(e);
				return;
			}
			// With no button pressed, the cursor shows a split arrow over resize edges the user
			// may drag.
			if (e.Button == MouseButtons.None)
			{
				HitTestInfo hti = HitTest(new Point(e.X, e.Y));
				Cursor cursor = Cursors.Default;
				if (hti.Type == HitTestType.ColumnResize && CanResizeColumns)
					cursor = Cursors.VSplit;
				else if (hti.Type == HitTestType.RowResize && CanResizeRows)
					cursor = Cursors.HSplit;
				if (Cursor != cursor)
					Cursor = cursor;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			try
			{
				if (GetFlag(FlagResizingColumn))
				{
					ColumnResizeUp(e);
					return;
				}
				if (GetFlag(FlagMovingColumn))
				{
					ColumnMoveUp(e);
					return;
				}
				if (GetFlag(FlagResizingRow))
				{
					RowResizeUp(e);
					return;
				}
				// The permission from mouse down is used once. Editing waits for the timer, and
				// only if the release happens on the same current cell.
				if (_allowEditOnButtonUp && !_cancelInteraction)
				{
					_allowEditOnButtonUp = false;
					HitTestInfo hti = HitTest(new Point(e.X, e.Y));
					if (hti.Type == HitTestType.Cell && hti.Row == CurrentRow && hti.Column == CurrentColumn)
						StartTreeEditTimer(hti.Row, hti.Column);
				}
			}
			catch (Exception exception)
			{
				OnInteractionException(new UnhandledExceptionEventArgs(exception, false));
			}
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			// A double click cancels the pending single-click edit, then toggles expansion when it
			// lands on a tree column cell.
			StopTreeEditTimer();
			HitTestInfo hti = HitTest(new Point(e.X, e.Y));
			if (hti.Type == HitTestType.Cell && Columns[hti.Column] is TreeColumn)
				ToggleExpandRow(hti.Row);
		}

		private void OnLeaveEditing(object sender, EventArgs e)
		{
			// Closes the editor only when focus has left both the table and the editor; moving
			// focus into the editor does not count.
			if (_editorComp != null && !ContainsFocus)
			{
				try
				{
					InternalValidateEditing();
					StopEditing();
				}
				catch (Exception exception)
				{
					OnInteractionException(new UnhandledExceptionEventArgs(exception, false));
				}
			}
		}

		private void AdjustRowHeights()
		{
			InternalInvalidate();
		}

		/// <summary>
		/// Inserts the rows of the children added under node, starting at the row insertionStart,
		/// when node is the root or an expanded visible node.
		/// </summary>
		private void AddNodesInternal(object node, int insertionStart, object[] children)
		{
			if (children == null || children.Length == 0)
				return;
			// Each child is followed by its visible descendants as ComputeVisibleRows appends
			// them, so the list is in display order. Null children are skipped.
			ArrayList rows = new ArrayList();
			foreach (object child in children)
			{
				if (child == null)
					continue;
				rows.Add(child);
				ComputeVisibleRows(child, rows);
			}
			// New TableRows are built without the row cache (useCache false), unlike in
			// NodesMoved.
			InsertRows(insertionStart, rows, false);
		}

		#endregion
	}
}
