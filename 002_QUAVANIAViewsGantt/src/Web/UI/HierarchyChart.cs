using System;
using System.Collections;
using System.ComponentModel;

using System.Drawing;
using System.Drawing.Design;

using System.Windows.Forms;
using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Web.UI;
using QUAVANIA.Views.Windows.Forms;
using System.Windows.Forms.Design;

using System.Web.UI;
using System.Web.UI.WebControls;
using QUAVANIA.Views.Gantt.Windows.Forms.Design;
using QUAVANIA.Views.Gantt.Windows.Forms.Printing;
using ImageControl = QUAVANIA.Views.Web.UI.ImageControl;
using TreeTable = QUAVANIA.Views.Windows.Forms.TreeTable;

namespace QUAVANIA.Views.Gantt.Web.UI
{
	/// <summary>
	/// Represents a Gantt chart Web control.
	/// </summary>
	[
	DefaultProperty("GanttModel"),
	Designer("QUAVANIA.Views.Gantt.Web.UI.Design.HierarchyChartDesigner")
	]
	public abstract class HierarchyChart : ImageControl, ITimeScrollable, ITimeLine, IGanttRowController, IRowController
	{
		/// <summary>
		/// All public members reach this chart through InnerControl so that its window handle
		/// exists first. Only the constructor and Dispose touch the field directly.
		/// </summary>
		private QUAVANIA.Views.Gantt.Windows.Forms.HierarchyChart _innerControl;

		/// <summary>
		/// Wraps a desktop chart that draws into an image. The chart is put into initialization
		/// mode here. EndInit is called in OnInit on a first request, or in LoadViewState on a
		/// postback, so view state is applied while initialization is still open.
		/// </summary>
		internal HierarchyChart(QUAVANIA.Views.Gantt.Windows.Forms.HierarchyChart chart)
		{
			_innerControl = chart;
			// The settings below suit an image that is rendered once. The table cannot be edited,
			// and the chart's own tooltips are off because this control writes its tooltips as an
			// HTML image map instead.
			_innerControl.UseCompatibleTextRendering = true;
			_innerControl.BorderStyle = System.Windows.Forms.BorderStyle.None;
			_innerControl.GanttTable.ReadOnly = true;
			_innerControl.ShowTooltips = false;
			_innerControl.GanttSheet.ShowEditingToolTips = false;

			// Each inner event is re-raised with this control as the sender. Dispose must remove
			// exactly this list of handlers.
			_innerControl.GanttModelChanging += new EventHandler(GanttModelIsChanging);
			_innerControl.GanttModelChanged += new EventHandler(GanttModelHasChanged);
			_innerControl.TimeLineChanging += new TimeLineChangeEventHandler(TimeLineIsChanging);
			_innerControl.TimeLineChanged += new TimeLineChangeEventHandler(TimeLineHasChanged);
			_innerControl.VisibleWidthChanged += new EventHandler(VisibleWidthHasChanged);
			_innerControl.VisibleDurationChanged += new EventHandler(VisibleDurationHasChanged);
			_innerControl.TimeScaleRowsChanged += new EventHandler(TimeScaleRowsHasChanged);
			_innerControl.AdjustTimeScaleRows += new EventHandler(TimeScaleRowsAdjusted);
			_innerControl.RowControllerChanged += new RowControllerChangeEventHandler(RowControllerHasChanged);
			_innerControl.SelectionChanged += new TableSelectionChangedEventHandler(SelectionHasChanged);
			_innerControl.NodeStateChanging += new NodeStateChangeEventHandler(NodeStateIsChanging);
			_innerControl.NodeStateChanged += new NodeStateChangeEventHandler(NodeStateHasChanged);
			_innerControl.GanttSheet.GridsChanged += new EventHandler(GridsHasChanged);
			_innerControl.TableColumns.CollectionChanged += new TableColumnsChangeEventHandler(Columns_CollectionChanged);
			// This must stay last, so that every handler above is attached before the chart enters
			// initialization mode.
			_innerControl.BeginInit();
		}
		

		/// <summary>
		/// Adds child objects parsed from page markup to the matching inner collection. Any other
		/// object goes to the base class.
		/// </summary>
		protected override void AddParsedSubObject(object obj)
		{
			if(obj is TimeGrid)
			{
				// While the collection still holds its default content, the first parsed grid
				// clears it, so markup replaces the defaults instead of adding to them. Later
				// grids find the collection non-default and are appended.
				if(!ShouldSerializeTimeGrids()) TimeGrids.Clear();
				TimeGrids.Add(obj as TimeGrid);
			}
			else if(obj is DateIndicator)
				DateIndicators.Add(obj as DateIndicator);
			else if(obj is ActivityBarStyle)
			{
				// This follows the same rule as time grids. The first parsed style replaces the
				// default styles.
				if(!ShouldSerializeActivityBarStyles()) ActivityBarStyles.Clear();
				ActivityBarStyles.Add(obj as ActivityBarStyle);
			}
			else if(obj is TimeScaleRow)
				TimeScaleRows.Add(obj as TimeScaleRow);
			else if(obj is TableColumn)
			{
				// This follows the same rule again. Date indicators and time scale rows above are
				// always appended, without clearing first.
				if(!ShouldSerializeTableColumns()) TableColumns.Clear();
				TableColumns.Add(obj as TableColumn);
			}
			else
				base.AddParsedSubObject(obj);
		}

		#region ITimeLine Members

		/// <summary>
		/// Each ITimeLine member forwards to the current TimeLine, not to this control.
		/// </summary>
		DateTime ITimeLine.GetNextTime(DateTime time)
		{
			return TimeLine.GetNextTime(time);
		}

		DateTime ITimeLine.GetPreviousTime(DateTime time)
		{
			return TimeLine.GetPreviousTime(time);
		}

		double ITimeLine.GetSizeOf(TimeSpan duration)
		{
			return TimeLine.GetSizeOf(duration);
		}

		DateTime ITimeLine.GetTime(DateTime reference, double units)
		{
			return TimeLine.GetTime(reference, units);
		}

		double ITimeLine.GetUnits(DateTime reference, DateTime time)
		{
			return TimeLine.GetUnits(reference, time);
		}

		void ITimeLine.SetTimeInterval(DateTime startTime, DateTime endTime, float width)
		{
			TimeLine.SetTimeInterval (startTime, endTime, width);
		}
		#endregion

		#region ITimeScrollable Members

		/// <summary>
		/// Returns the pixel width of the time area of the sheet, not the width of the whole
		/// control.
		/// </summary>
		int ITimeScrollable.VisibleWidth
		{
			get {return InnerControl.GanttSheet.TimeRectangle.Width;}
		}

		#endregion

		public void AddSelectionInterval(int index0, int index1)
		{
			InnerControl.AddSelectionInterval (index0, index1);
		}

		/// <summary>
		/// Removes all currently selected rows from the collection of selected rows.
		/// </summary>
		public void ClearSelection()
		{
			InnerControl.ClearSelection ();
		}

		/// <summary>
		/// Collapses all the rows.
		/// </summary>
		public void CollapseAll()
		{
			InnerControl.CollapseAll ();
		}

		/// <summary>
		/// Collapses all the row and its subrows.
		/// </summary>
		/// <param name="row">The index of the row to collapse.</param>
		public void CollapseAll(int row)
		{
			InnerControl.CollapseAll (row);
		}


		/// <summary>
		/// Collapses the row.
		/// </summary>
		/// <param name="row">the index of the row to collapse.</param>
		public void CollapseRow(int row)
		{
			InnerControl.CollapseRow (row);
		}

		/// <summary>
		/// The event handler invoked when the table columns change.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Columns_CollectionChanged(object sender, TableColumnsChangeEventArgs e)
		{
			// At design time, removes the columns from the designer container after any change to
			// the collection. Outside design mode, nothing happens.
			if(Site != null && Site.DesignMode)
				foreach(TableColumn column in TableColumns)
				{
					if(column.Site != null)
						column.Site.Container.Remove(column);
				}
		}

		/// <summary>
		/// Handlers are removed with new delegate instances. This works because delegates compare
		/// equal when they share the same target and method. The inner chart is disposed last,
		/// after the base control.
		/// </summary>
		public override void Dispose()
		{
			_innerControl.GanttModelChanging -= new EventHandler(GanttModelIsChanging);
			_innerControl.GanttModelChanged -= new EventHandler(GanttModelHasChanged);
			_innerControl.TimeLineChanging -= new TimeLineChangeEventHandler(TimeLineIsChanging);
			_innerControl.TimeLineChanged -= new TimeLineChangeEventHandler(TimeLineHasChanged);
			_innerControl.VisibleWidthChanged -= new EventHandler(VisibleWidthHasChanged);
			_innerControl.VisibleDurationChanged -= new EventHandler(VisibleDurationHasChanged);
			_innerControl.TimeScaleRowsChanged -= new EventHandler(TimeScaleRowsHasChanged);
			_innerControl.AdjustTimeScaleRows -= new EventHandler(TimeScaleRowsAdjusted);
			_innerControl.RowControllerChanged -= new RowControllerChangeEventHandler(RowControllerHasChanged);
			_innerControl.SelectionChanged -= new TableSelectionChangedEventHandler(SelectionHasChanged);
			_innerControl.NodeStateChanging -= new NodeStateChangeEventHandler(NodeStateIsChanging);
			_innerControl.NodeStateChanged -= new NodeStateChangeEventHandler(NodeStateHasChanged);
			_innerControl.GanttSheet.GridsChanged -= new EventHandler(GridsHasChanged);
			_innerControl.TableColumns.CollectionChanged -= new TableColumnsChangeEventHandler(Columns_CollectionChanged);
			base.Dispose ();
			_innerControl.Dispose ();
		}

		/// <summary>
		/// Ends the initialization of the chart.
		/// </summary>
		public void EndInit()
		{
			InnerControl.EndInit ();
		}

		/// <summary>
		/// Scrolls the chart so that the row is visible.
		/// </summary>
		/// <param name="rowIndex">The index of the row to show.</param>
		public void EnsureRowVisible(int rowIndex)
		{
			InnerControl.EnsureRowVisible (rowIndex);
		}

		/// <summary>
		/// Expands all the rows.
		/// </summary>
		public void ExpandAll()
		{
			InnerControl.ExpandAll ();
		}

		/// <summary>
		/// Expands the row and all its subrows.
		/// </summary>
		/// <param name="row">The index of the row to expand.</param>
		public void ExpandAll(int row)
		{
			InnerControl.ExpandAll (row);
		}

		/// <summary>
		/// Expands the row.
		/// </summary>
		/// <param name="row">The index of the row to expand.</param>
		public void ExpandRow(int row)
		{
			InnerControl.ExpandRow (row);
		}

		#region Node Identification

		/// <summary>
		/// Walks the tree depth first, starting from the invisible root (null). Each node with an
		/// ID adds its collapsed state, its selected state and any row height that differs from
		/// PreferredRowHeight.
		/// </summary>
		private void ComputeNodeInfos(object node, ArrayList collapsedNodes, ArrayList selectedNodes, Hashtable rowHeights)
		{
			Windows.Forms.GanttTable table = InnerControl.GanttTable;

			// The root itself has no row, so only its children are recorded.
			if(node != null)
			{
				string id = GetIDFromValue(node);
				// A node without an ID cannot be found again after a postback. The node and its
				// whole subtree are skipped.
				if(id == null) return;

				if(!table.IsRowExpanded(node))
					collapsedNodes.Add(id);

				// A node that has no visible row index, such as one under a collapsed parent, is
				// never counted as selected.
				int index = IndexOfRow (node);
				if(index != -1 && IsSelected (index))
					selectedNodes.Add (id);

				int height = table.GetRowHeight (node);
				// Only heights that differ are kept, which keeps view state small. For example,
				// with a preferred height of 20, a row of 35 is stored and a row of 20 is not.
				if(height != PreferredRowHeight)
					rowHeights[id] = height;
			}

			// Children are visited whether or not the node is expanded, so collapsed branches keep
			// their state too.
			int childcount = table.GetChildCount(node);
			for(int i = 0; i < childcount; i++)
			{
				object child = table.GetChild(node, i);
				ComputeNodeInfos (child, collapsedNodes, selectedNodes, rowHeights);
			}
		}
		
		/// <summary>
		/// The ID must be a string that survives a postback. GetValueFromID must map the same
		/// string back to an equal node. A null return means the node is not tracked.
		/// </summary>
		protected abstract string GetIDFromValue(object o);
		
		/// <summary>
		/// May return null when the ID no longer matches any node. Every caller then skips that
		/// entry.
		/// </summary>
		protected abstract object GetValueFromID(string id);

		#endregion

		#region Events

		[
		Category("TimeScale"),
		Description("Occurs when the rows of the time scale must be recomputed.")
		]
		public event EventHandler AdjustTimeScaleRows;

		/// <summary>
		/// Occurs when the Gantt sheet draws rows in owner draw mode.
		/// </summary>
		[
		Category ("Behavior"),
		Description("Occurs when the Gantt sheet draws rows in owner draw mode.")
		]
		public event DrawGanttSheetRowEventHandler DrawGanttSheetRow
		{
			add
			{
				InnerControl.DrawGanttSheetRow += value;
			}
			remove
			{
				InnerControl.DrawGanttSheetRow -= value;
			}
		}

		/// <summary>
		/// Occurs when the table draw cells in owner draw mode.
		/// </summary>
		[
		Category ("Behavior"),
		Description("Occurs when the table draw cells in owner draw mode.")
		]
		public event DrawTableCellEventHandler DrawGanttTableCell
		{
			add
			{
				InnerControl.DrawGanttTableCell += value;
			}
			remove
			{
				InnerControl.DrawGanttTableCell -= value;
			}
		}

		/// <summary>
		/// Occurs when the time scale draws rows in owner draw mode.
		/// </summary>
		[
		Category ("Behavior"),
		Description("Occurs when the time scale draws rows in owner draw mode.")
		]
		public event DrawTimeScaleRowEventHandler DrawTimeScaleRow
		{
			add
			{
				InnerControl.DrawTimeScaleRow += value;
			}
			remove
			{
				InnerControl.DrawTimeScaleRow -= value;
			}
		}

		[
		Category("Property Changed"),
		Description("Occurs when the GanttModel property has changed on the control.")
		]
		public event EventHandler GanttModelChanged;

		[
		Category("Property Changed"),
		Description("Occurs when the GanttModel property is changing on the control.")
		]
		public event EventHandler GanttModelChanging;

		/// <summary>
		/// Event fired after a node has been expanded or collapsed.
		/// </summary>
		[
		Category("Behavior"),
		Description("Event fired after a node has been expanded or collapsed.")
		]
		public event NodeStateChangeEventHandler NodeStateChanged;


		/// <summary>
		/// Occurs when a node is being expanded or collapsed.
		/// </summary>
		[
		Category("Behavior"),
		Description("Occurs when a node is being expanded or collapsed.")
		]
		public event NodeStateChangeEventHandler NodeStateChanging;

		[
		Category("Property Changed"),
		Description("Occurs when the row controller changes.")
		]
		public event RowControllerChangeEventHandler RowControllerChanged;

		[
		Category("Behavior"),
		Description("Occurs when the selection has changed on the control.")
		]
		public event TableSelectionChangedEventHandler SelectionChanged;

		[
		Category("Time"),
		Description("Occurs when the time line has changed, for example when the first visible time has changed or the sheet has zoomed.")
		]
		public event TimeLineChangeEventHandler TimeLineChanged;

		[
		Category("Time"),
		Description("Occurs when the time line is changing, for example when the first visible time is changing or the sheet is zooming.")
		]
		public event TimeLineChangeEventHandler TimeLineChanging;

		[
		Category("TimeScale"),
		Description("Occurs when the rows of the time scale have changed.")
		]
		public event EventHandler TimeScaleRowsChanged;

		[
		Category("Time"),
		Description("Occurs when the visible time duration has changed.")
		]
		public event EventHandler VisibleDurationChanged;

		[
		Category("Time"),
		Description("Occurs when the visible width has changed.")
		]
		public event EventHandler VisibleWidthChanged;
		#endregion

		#region View State Management

		/// <summary>
		/// Filters out the table ColumnCollection & TimeScale Row based on the EnableViewState properties, and other properties.
		/// </summary>
		/// <param name="properties"></param>
		protected override void FilterViewStateProperties(IDictionary properties)
		{
			// The keys removed here must match the property names exactly. A disabled collection
			// is then rebuilt from markup on each request instead of being restored from view
			// state.
			base.FilterViewStateProperties (properties);
			if(!EnableTableColumnViewState)
				properties.Remove ("TableColumns");
			if(!EnableTimeScaleRowViewState)
				properties.Remove ("TimeScaleRows");
			if(!EnableBarStyleViewState)
				properties.Remove ("ActivityBarStyles");
			if(!EnableDateIndicatorsViewState)
				properties.Remove ("DateIndicators");
			if(!EnableTimeGridViewState)
				properties.Remove ("TimeGrids");
		}

		private bool _enableBarStyleViewState = true;
		private bool _enableColumnViewState = true;
		private bool _enableDateIndicatorViewState = true;
		private bool _enableTimeGridViewState = true;
		private bool _enableTimeScaleRowViewState = true;

		[
		DefaultValue(true),
		Category("Behavior"),
		Description("Whether the control automatically saves its bar styles for use in round-trips.")
		]
		public bool EnableBarStyleViewState
		{
			get {return _enableBarStyleViewState;}
			set {_enableBarStyleViewState = value;}
		}

		[
		DefaultValue(true),
		Category("Behavior"),
		Description("Whether the control automatically saves its table columns for use in round-trips.")
		]
		public bool EnableTableColumnViewState
		{
			get {return _enableColumnViewState;}
			set {_enableColumnViewState = value;}
		}

		[
		DefaultValue(true),
		Category("Behavior"),
		Description("Whether the control automatically saves its date indicators for use in round-trips.")
		]
		public bool EnableDateIndicatorsViewState
		{
			get {return _enableDateIndicatorViewState;}
			set {_enableDateIndicatorViewState = value;}
		}

		[
		DefaultValue(true),
		Category("Behavior"),
		Description("Whether the control automatically saves its time grids for use in round-trips.")
		]
		public bool EnableTimeGridViewState
		{
			get {return _enableTimeGridViewState;}
			set {_enableTimeGridViewState = value;}
		}

		[
		Category("Behavior"),
		DefaultValue(true),
		Description("Whether the control automatically saves its time scale rows for use in round-trips.")
		]
		public bool EnableTimeScaleRowViewState
		{
			get {return _enableTimeScaleRowViewState;}
			set {_enableTimeScaleRowViewState = value;}
		}

		/// <summary>
		/// Restores the tree state saved by SaveDataRelatedViewState. The order matters. Row
		/// indices depend on which nodes are expanded, so they are resolved only after the
		/// collapsed nodes have been applied.
		/// </summary>
		internal void LoadDataRelatedViewState()
		{
			Windows.Forms.GanttTable table = InnerControl.GanttTable;

			// Starts from a fully expanded tree, so that only the nodes saved as collapsed end up
			// collapsed.
			ExpandAll();
			Hashtable rowHeights = ViewState["RowHeights"] as Hashtable;
			if(rowHeights != null)
				foreach(DictionaryEntry entry in rowHeights)
				{
					string id = entry.Key as string;
					// IDs whose node no longer exists are ignored, both here and below.
					object node = GetValueFromID(id);
					if(node != null)
						table.SetRowHeight (node, (int)entry.Value);
				}

			string[] collapsedNodes = (string[])ViewState["CollapsedNodes"];
			if(collapsedNodes != null)
				for(int i = 0; i < collapsedNodes.Length; i++)
				{
					string id = collapsedNodes[i];
					object node = GetValueFromID(id);
					if(node != null)
						table.CollapseRow(node);
				}

			// The current row and the first visible row are stored as node IDs, not indices. This
			// keeps them right even if rows are added or removed between requests.
			string row = ViewState["CurrentRowID"] as string;
			if(row != null)
			{
				object node = GetValueFromID(row);
				if(node != null)
				{
					int index = IndexOfRow (node);
					// A node that is hidden under a collapsed parent has index -1 and is not
					// restored.
					if(index != -1)
						CurrentRow = index;
				}
			}

			string first = ViewState["FirstRowID"] as string;
			if(first != null)
			{
				object node = GetValueFromID(first);
				if(node != null)
				{
					int index = IndexOfRow (node);
					if(index != -1)
						FirstVisibleRow = index;
				}
			}

			// The existing selection is cleared only when a saved list exists. A missing entry
			// leaves the selection as it is.
			string[] selectedNodes = (string[])ViewState["SelectedNodes"];
			if(selectedNodes != null)
			{
				ClearSelection();
				for(int i = 0; i < selectedNodes.Length; i++)
				{
					string id = selectedNodes[i];
					object node = GetValueFromID(id);
					if(node != null)
					{
						int index = IndexOfRow(node);
						if(index != -1)
							SetSelected(index, true);
					}
				}
			}
		}

		/// <summary>
		/// On a postback, EndInit was deferred from OnInit. It runs here, after the saved
		/// properties have been applied, so a bound time line starts from the restored values.
		/// </summary>
		protected override void LoadViewState(object savedState)
		{
			base.LoadViewState (savedState);

			// This should fix time line problems with bound time lines.
			if(InnerControl.IsInitializing)
				InnerControl.EndInit();
		}

		/// <summary>
		/// Tree state is restored in Load, after the data model is in place. This happens before
		/// base.OnLoad, so page Load handlers already see the restored rows.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			if(EnableViewState && Page != null && Page.IsPostBack)
			{
				LoadDataRelatedViewState();
				// VisibleDuration is applied after the tree state. On the first request the value
				// comes from markup or defaults instead.
				object visibleDuration = ViewState["VisibleDuration"];
				if(visibleDuration != null)
					VisibleDuration = (TimeSpan)visibleDuration;
			}
			base.OnLoad (e);
		}

		/// <summary>
		/// Stores the tree state as node IDs. Empty results remove their key, so values from an
		/// earlier request do not reappear.
		/// </summary>
		internal void SaveDataRelatedViewState()
		{
			ArrayList collapsedNodes = new ArrayList();
			ArrayList selectedNodes = new ArrayList();
			Hashtable rowHeights = new Hashtable();
			ComputeNodeInfos(null, collapsedNodes, selectedNodes, rowHeights);

			if(collapsedNodes.Count != 0)
				ViewState["CollapsedNodes"] = collapsedNodes.ToArray(typeof(string));
			else
				ViewState.Remove ("CollapsedNodes");

			if(selectedNodes.Count != 0)
				ViewState["SelectedNodes"] = selectedNodes.ToArray(typeof(string));
			else
				ViewState.Remove ("SelectedNodes");

			if(rowHeights.Count != 0)
				ViewState["RowHeights"] = rowHeights;
			else
				ViewState.Remove ("RowHeights");

			// Guard against an empty chart, where there is no row at index CurrentRow or
			// FirstVisibleRow to turn into an ID.
			if(RowCount > 0)
			{
				ViewState["CurrentRowID"] = GetIDFromValue(GetValueAt(CurrentRow));
				ViewState["FirstRowID"] = GetIDFromValue(GetValueAt(FirstVisibleRow));
			}
			else
			{
				ViewState.Remove ("FirstRowID");
				ViewState.Remove ("CurrentRowID");
			}
		}

		/// <summary>
		/// The tree state must be written to ViewState before the base class saves it. Otherwise it
		/// would be lost for this request.
		/// </summary>
		protected override object SaveViewState()
		{
			SaveDataRelatedViewState();
			return base.SaveViewState ();
		}

		#endregion

		private void GanttModelHasChanged(object sender, EventArgs e)
		{
			if(GanttModelChanged != null)
				GanttModelChanged (this, e);
		}

		private void GanttModelIsChanging(object sender, EventArgs e)
		{
			if(GanttModelChanging != null)
				GanttModelChanging (this, e);
		}

		/// <summary>
		/// Renders the inner chart to the image of the control.
		/// </summary>
		protected override void GenerateImageURL()
		{
			// A rendering failure does not throw to the page. The exception text is shown through
			// SetErrorMessage instead.
			try
			{
				base.Image = InnerControl.ToImage ();
				base.GenerateImageURL ();
			}
			catch(Exception ex)
			{
				SetErrorMessage (ex.ToString ());
			}
		}

		/// <summary>
		/// The print document is built on the inner chart, so it prints the current state of that
		/// chart.
		/// </summary>
		public QUAVANIA.Views.Gantt.Windows.Forms.Printing.GanttPrintDocument GetPrintDocument ()
		{
			return new GanttPrintDocument (InnerControl);
		}

		/// <summary>
		/// Gets the height of the row.
		/// </summary>
		/// <param name="row">the index of the row to get</param>
		/// <returns></returns>
		public int GetRowHeight(int row)
		{
			return InnerControl.GetRowHeight (row);
		}

		/// <summary>
		/// Gets the position of the row.
		/// </summary>
		/// <param name="row">the index of the row to get</param>
		/// <returns></returns>
		public int GetRowPosition(int row)
		{
			return InnerControl.GetRowPosition (row);
		}

		/// <summary>
		/// Gets the array of index of selected rows.
		/// </summary>
		/// <returns></returns>
		public int[] GetSelection()
		{
			return InnerControl.GetSelection ();
		}

		/// <summary>
		/// Gets the value of the row.
		/// </summary>
		/// <param name="index">the index of the row to get</param>
		/// <returns></returns>
		public object GetValueAt(int index)
		{
			return InnerControl.GetValueAt (index);
		}

		/// <summary>
		/// The event handler invoked when the ganttsheet time grids changes.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void GridsHasChanged(object sender, EventArgs e)
		{
			// At design time, removes the grids from the designer container after any change, as
			// with the table columns.
			if(Site != null && Site.DesignMode)
				foreach(TimeGrid grid in TimeGrids)
				{
					if(grid.Site != null)
						grid.Site.Container.Remove(grid);
				}
		}

		/// <summary>
		/// Point is a value type, so this change stays local. It converts control coordinates into
		/// sheet coordinates: X relative to the scrolling sheet's left edge, Y relative to the
		/// sheet's top.
		/// </summary>
		public Windows.Forms.GanttSheet.HitTestInfo HitTestSheet (Point point)
		{
			point.X -= InnerControl.ScrollGanttSheet.Left;
			point.Y -= InnerControl.GanttSheet.Top;
			return InnerControl.GanttSheet.HitTest (point);
		}

		public TreeTable.HitTestInfo HitTestTable (Point point)
		{
			// Points outside the table return a result of type None rather than being hit-tested.
			if(InnerControl.GanttTable.Bounds.Contains(point))
				return InnerControl.GanttTable.HitTest (point);
			else
				return new TreeTable.HitTestInfo { type = TreeTable.HitTestType.None };
		}
		
		/// <summary>
		/// Gets the index of the given row.
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
        public int IndexOfRow(object row)
		{
			return InnerControl.IndexOfRow (row);
		}

		/// <summary>
		/// Indicates if the row is expanded.
		/// </summary>
		/// <param name="row">The index of the row to get the state for.</param>
		/// <returns>True if the row is expanded, false otherwise.</returns>
		public bool IsRowExpanded ( int row)
		{
			return InnerControl.IsRowExpanded (row);
		}
	
		/// <summary>
		/// Indicates if the row is selected.
		/// </summary>
		/// <param name="row">The index of the row to get the state for.</param>
		/// <returns>True if the row is selected, false otherwise.</returns>
		public bool IsSelected(int row)
		{
			return InnerControl.IsSelected (row);
		}

		private void NodeStateHasChanged(object sender, NodeStateChangeEventArgs e)
		{
			if(NodeStateChanged != null)
				NodeStateChanged (this, e);
		}

		private void NodeStateIsChanging(object sender, NodeStateChangeEventArgs e)
		{
			if(NodeStateChanging != null)
				NodeStateChanging (this, e);
		}

		/// <summary>
		/// Forwards a click on the image to the inner chart.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnClick(ImageClickEventArgs e)
		{
			InnerControl.OnImageClick (new Point(e.X, e.Y));
			base.OnClick (e);
		}

		/// <summary>
		/// On a postback with view state enabled, initialization stays open until LoadViewState
		/// ends it.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			if(!EnableViewState || Page == null || !Page.IsPostBack)
				InnerControl.EndInit();
			base.OnInit (e);
		}

		/// <summary>
		/// Scrolls the chart one page down.
		/// </summary>
		public void PageDown()
		{
			InnerControl.PageDown ();
		}

		/// <summary>
		/// Scrolls the chart one page up.
		/// </summary>
		public void PageUp()
		{
			InnerControl.PageUp ();
		}

		/// <summary>
		/// Removes all rows selected by the user.
		/// </summary>
		public void RemoveSelectedRows ()
		{
			InnerControl.RemoveSelectedRows ();
		}

		/// <summary>
		/// Remove selected rows from the given indexes.
		/// </summary>
		/// <param name="index0">start index</param>
		/// <param name="index1">end index</param>
		public void RemoveSelectionInterval(int index0, int index1)
		{
			InnerControl.RemoveSelectionInterval (index0, index1);
		}

		/// <summary>
		/// When the tool tips are enabled, render an image map for the activities and headers.
		/// </summary>
		/// <param name="writer">HTML text writer used to write the map</param>
		/// <returns></returns>
		protected override string RenderImageMap(HtmlTextWriter writer)
		{
			// No map is written when tooltips are off or the chart has no rows. Returning null
			// means the image has no usemap.
			if(ShowTooltips && RowCount != 0)
				return base.RenderImageMap (writer);
			else
				return null;
		}

		/// <summary>
		/// Render map areas for the activities and the headers.
		/// </summary>
		/// <param name="writer">HTML text writer used to write the map</param>
		protected override void RenderImageMapAreas(HtmlTextWriter writer)
		{
			// Adds one map area for each tooltip region of each visible table cell. The base class
			// then adds its own areas.
			Rectangle clip = InnerControl.GanttTable.CellsRectangle;

			//Only the columns and rows inside the clip region are considered
			int firstVisibleColumn = InnerControl.GanttTable.ColumnFromPoint (clip.Left);
			// This is an exclusive upper bound. The loop ends early once a column starts past the
			// right edge of the clip.
			int lastVisibleColumn = InnerControl.GanttTable.Columns.Count;

			Rectangle offset = InnerControl.GanttTable.Bounds;

			for(int c = firstVisibleColumn; c < lastVisibleColumn; c++)
			{
				TableColumn column = this.TableColumns[c];
				//Nothing more to process if the column is out of bounds
				if(InnerControl.GanttTable.GetColumnBounds(c).Left > clip.Right) break;

				if(!column.ShowToolTip) continue;

				// Rows start at the first visible row and stop once a row starts below the clip.
				for(int r = FirstVisibleRow; r < RowCount; r++)
				{
					//Nothing more if the row is out of bounds
					if(InnerControl.GanttTable.GetRowPosition(r) > clip.Bottom) break;

					Rectangle[] areas = column.GetToolTipAreas (r);
					Rectangle cell = InnerControl.GanttTable.GetCellBounds(r, c);

					foreach(Rectangle area in areas)
					{
						// The centre of the area, in cell-local coordinates, is what the column
						// uses to decide and build its tooltip text.
						Point mid = new Point(area.X + area.Width / 2, area.Y + area.Height / 2);
						area.Offset (cell.Location);
				
						area.Intersect (clip);
						if(area.Width != 0 && area.Height != 0)
						{
							string tip = column.ShouldShowToolTip (r, mid) ? column.GetToolTipValue (r, mid) : null;
							// Null or empty tips produce no area.
							if(tip != null && tip.Length > 0)
							{
								area.Offset(offset.Location);
								AddToolTipMapArea (writer, area, tip, null);
							}
						}
					}
				}
			}

			base.RenderImageMapAreas (writer);
		}
		

		public void ResetActivityBarStyles()
		{
            // At design time, the reset also tells the sheet it is in design mode.
            InnerControl.GanttSheet.ResetActivityBarStyles(Site != null && Site.DesignMode);
		}

		private void ResetActivityToolTip()
		{
			TypeDescriptor.GetProperties(InnerControl)["ActivityToolTip"].ResetValue (InnerControl);
		}

		internal void ResetDateIndicators()
		{
			TypeDescriptor.GetProperties(InnerControl)["DateIndicators"].ResetValue (InnerControl);
		}

		/// <summary>
		/// Resets the view of the Gantt table.
		/// </summary>
		public void ResetGanttTableView()
		{
			InnerControl.ResetGanttTableView ();
		}

		internal void ResetTableColumns()
		{
			InnerControl.ResetTableColumns ();
		}

		private void RowControllerHasChanged(object sender, RowControllerChangeEventArgs e)
		{
			if(RowControllerChanged != null)
				RowControllerChanged (this, e);
		}

		/// <summary>
		/// Called by the design time service to check if the serialization should contain the PreferredActivityBarHeight property.
		/// </summary>
		/// <returns></returns>
		private bool ShouldSerializeActivityBarHeight()
		{
			// The ShouldSerialize methods ask the inner property descriptors. The designer then
			// follows the inner chart's own default rules.
			return  TypeDescriptor.GetProperties(InnerControl)["ActivityBarHeight"].ShouldSerializeValue (InnerControl);
		}

		internal bool ShouldSerializeActivityBarStyles()
		{
			return  TypeDescriptor.GetProperties(InnerControl)["ActivityBarStyles"].ShouldSerializeValue (InnerControl);
		}

		private bool ShouldSerializeActivityToolTip()
		{
			return  TypeDescriptor.GetProperties(InnerControl)["ActivityToolTip"].ShouldSerializeValue (InnerControl);
		}

		private bool ShouldSerializeAlternatingBackColor()
		{
			return  TypeDescriptor.GetProperties(InnerControl)["AlternatingBackColor"].ShouldSerializeValue (InnerControl);
		}

		/// <summary>
		/// Called by the design time service to check if the serialization should contain the DateIndicators collection.
		/// </summary>
		/// <returns></returns>
		internal bool ShouldSerializeDateIndicators()
		{
			return  TypeDescriptor.GetProperties(InnerControl)["DateIndicators"].ShouldSerializeValue (InnerControl);
		}

		internal bool ShouldSerializeFirstVisibleTime()
		{
			return  TypeDescriptor.GetProperties(InnerControl)["FirstVisibleTime"].ShouldSerializeValue (InnerControl);
		}

		private bool ShouldSerializeGroupBackColor()
		{
			return  TypeDescriptor.GetProperties(InnerControl)["GroupBackColor"].ShouldSerializeValue (InnerControl);
		}

		private bool ShouldSerializeHeaderFont()
		{
			return  TypeDescriptor.GetProperties(InnerControl)["HeaderFont"].ShouldSerializeValue (InnerControl);
		}

		private bool ShouldSerializePreferredRowHeight()
		{
			return  TypeDescriptor.GetProperties(InnerControl)["PreferredRowHeight"].ShouldSerializeValue (InnerControl);
		}

		/// <summary>
		/// Called by the design time service to check if the serialization should contain the TableColumns collection.
		/// </summary>
		/// <returns></returns>
		internal bool ShouldSerializeTableColumns()
		{
			return InnerControl.ShouldSerializeTableColumns ();
		}

		private bool ShouldSerializeTextFont()
		{
			return  TypeDescriptor.GetProperties(InnerControl)["Font"].ShouldSerializeValue (InnerControl);
		}

		/// <summary>
		/// Called by the design time service to check if the serialization should contain the TimeGrids collection.
		/// </summary>
		/// <returns></returns>
		internal bool ShouldSerializeTimeGrids()
		{
			return TypeDescriptor.GetProperties(InnerControl)["TimeGrids"].ShouldSerializeValue (InnerControl);
		}

		/// <summary>
		/// Called by the design time service to check if the serialization should contain the TimeScaleRows collection.
		/// </summary>
		/// <returns></returns>
		internal bool ShouldSerializeTimeScaleRows()
		{
			return  TypeDescriptor.GetProperties(InnerControl)["TimeScaleRows"].ShouldSerializeValue (InnerControl);
		}

		internal void ResetTimeGrids()
		{
			TypeDescriptor.GetProperties(InnerControl)["TimeGrids"].ResetValue (InnerControl);
		}

		private bool ShouldSerializeVisibleDuration()
		{
			return  TypeDescriptor.GetProperties(InnerControl)["VisibleDuration"].ShouldSerializeValue (InnerControl);
		}

		/// <summary>
		/// Scrolls the chart down.
		/// </summary>
		public void ScrollDown()
		{
			InnerControl.ScrollDown ();
		}

		/// <summary>
		/// Scroll the chart left.
		/// </summary>
		public void ScrollLeft()
		{
			InnerControl.ScrollLeft ();
		}

		/// <summary>
		/// Scroll the chart right.
		/// </summary>
		public void ScrollRight()
		{
			InnerControl.ScrollRight ();
		}

		/// <summary>
		/// Scroll the chart up.
		/// </summary>
		public void ScrollUp()
		{
			InnerControl.ScrollUp ();
		}

		private void SelectionHasChanged(object sender, TableSelectionChangedEventArgs e)
		{
			if(SelectionChanged != null)
				SelectionChanged (this, e);
		}

		/// <summary>
		/// Sets the filter used to determine what rows are visible.
		/// </summary>
		/// <param name="filter">The row filter.</param>
		public void SetRowFilter(IRowFilter filter)
		{
			InnerControl.SetRowFilter (filter);
		}

		/// <summary>
		/// Sets the grouping of the rows.
		/// </summary>
		/// <param name="group">The row group.</param>
		public void SetRowGroup(IRowGroup group)
		{
			InnerControl.SetRowGroup (group);
		}

		/// <summary>
		/// Sets the height of the row.
		/// </summary>
		/// <param name="row">the index of the row</param>
		/// <param name="height">the new height</param>
		public void SetRowHeight(int row, int height)
		{
			InnerControl.SetRowHeight (row, height);
		}

		/// <summary>
		/// Sets the height of all the rows.
		/// </summary>
		/// <param name="height">the new height</param>
		public void SetRowHeights(int height)
		{
			InnerControl.SetRowHeights (height);
		}

		/// <summary>
		/// Selects or unselects the row.
		/// </summary>
		/// <param name="row">the index of the row</param>
		/// <param name="value">True to select the row, false to unselect it.</param>
		public void SetSelected(int row, bool value)
		{
			InnerControl.SetSelected (row, value);
		}

		/// <summary>
		/// Selects the rows between the given indexes.
		/// </summary>
		/// <param name="index0">start index</param>
		/// <param name="index1">end index</param>
		public void SetSelectionInterval(int index0, int index1)
		{
			InnerControl.SetSelectionInterval (index0, index1);
		}

		/// <summary>
		/// Expands or collapses the rows to show at maximum the given outline level.
		/// </summary>
		/// <param name="level">The outline level to show.</param>
		public void ShowOutlineLevel(int level)
		{
			InnerControl.ShowOutlineLevel (level);
		}

		/// <summary>
		/// Sorts the rows of the control.
		/// Will sort the children of the given node recursivly.
		/// </summary>
		/// <param name="comparer">Comparer used to sort the nodes.</param>
		public void SortRows(IComparer comparer)
		{
			// Same as the four-argument overload with node null and depth -1.
			InnerControl.SortRows (null, comparer, -1);
		}

		/// <summary>
		/// Sorts the rows of the control by comparing the values of the children of the given mapping.
		/// Will sort the children of the given node recursivly.
		/// </summary>
		/// <param name="mappingName">Name of the mapping used to compare the values.</param>
		/// <param name="ascending">True to compare with ascending order, false with descending.</param>
		public void SortRows(string mappingName, bool ascending)
		{
			InnerControl.SortRows (null, mappingName, ascending, -1);
		}

		/// <summary>
		/// Sorts the specified row.
		/// </summary>
		/// <param name="node">The tree node to sort.</param>
		/// <param name="comparer">Comparer used to sort the nodes.</param>
		/// <param name="depth">Depth of the sort.</param>
		public void SortRows(object node, IComparer comparer, int depth)
		{
			InnerControl.SortRows (node, comparer, depth);
		}

		/// <summary>
		/// Sorts the specified row by comparing the values of the children of the given mapping.
		/// </summary>
		/// <param name="node">The tree node to sort.</param>
		/// <param name="mappingName">Name of the mapping used to compare the values.</param>
		/// <param name="ascending">True to compare with ascending order, false with descending.</param>
		/// <param name="depth">Depth of the sort.</param>
		public void SortRows(object node, string mappingName, bool ascending, int depth)
		{
			InnerControl.SortRows (node, mappingName, ascending, depth);
		}

		private void TimeLineHasChanged(object sender, TimeLineChangeEventArgs e)
		{
			// Time line, visible duration and visible width events are not raised while the inner
			// chart is initializing, so restored values do not raise change events.
			if(!InnerControl.IsInitializing && TimeLineChanged != null)
				TimeLineChanged (this, e);
		}

		private void TimeLineIsChanging(object sender, TimeLineChangeEventArgs e)
		{
			if(!InnerControl.IsInitializing && TimeLineChanging != null)
				TimeLineChanging (this, e);
		}

		private void TimeScaleRowsAdjusted(object sender, EventArgs e)
		{
			if(AdjustTimeScaleRows != null)
				AdjustTimeScaleRows (this, e);
		}

		/// <summary>
		/// The event handler invoked when the time scale rows changes.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TimeScaleRowsHasChanged(object sender, EventArgs e)
		{
			// At design time the rows leave the designer container. The event is raised in every
			// mode.
			if(Site != null && Site.DesignMode)
				foreach(TimeScaleRow row in TimeScaleRows)
				{
					if(row.Site != null)
						row.Site.Container.Remove(row);
				}
			
			if(TimeScaleRowsChanged != null)
				TimeScaleRowsChanged (this, e);
		}

		private void VisibleDurationHasChanged(object sender, EventArgs e)
		{
			if(!InnerControl.IsInitializing && VisibleDurationChanged != null)
				VisibleDurationChanged (this, e);
		}

		private void VisibleWidthHasChanged (object sender, EventArgs e)
		{
			if(!InnerControl.IsInitializing && VisibleWidthChanged != null)
				VisibleWidthChanged (this, e);
		}

		/// <summary>
		/// Zooms in the control.
		/// </summary>
		public void ZoomIn()
		{
			InnerControl.ZoomIn ();
		}

		/// <summary>
		///  Zooms out the control.
		/// </summary>
		public void ZoomOut()
		{
			InnerControl.ZoomOut ();
		}

		/// <summary>
		/// Zooms to fit all the visible rows.
		/// </summary>
		public void ZoomToFit()
		{
			InnerControl.ZoomToFit (false);
		}

		#region IRowController Members

		bool IRowController.FirstVisibleRowAdjusting
		{
			// This control never reports that it is adjusting, and setting the value does nothing.
			get{return false;}
			set{}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		bool IRowController.SelectionAdjusting
		{
			get{return false;}
			set{}
		}

		#endregion

		/// <summary>
		/// Gets or sets the height of the activity bar. You can use this property to have
		/// a custom height for activity bars. The special value -1 sets an automatic 
		/// value for activity bars.
		/// </summary>
		/// <value>
		/// If set to -1, the height is set to 75% of the preferred row height when drawing
		/// activity bars.
		/// </value>
		[
		Category("Layout"),
		Description("The height of activity bars."),
		AmbientValue(-1),
		ViewStateProperty
		]
		public int ActivityBarHeight
		{
			get 
			{
				return InnerControl.ActivityBarHeight;
			}
			set 
			{
				InnerControl.ActivityBarHeight = value;
			}
		}

		[
		Category("Appearance"),
		Description("The collection of styles for activities."),
		ViewStateProperty(typeof(HtmlTextCollectionConverter), typeof(string)),
		PersistenceMode (PersistenceMode.InnerProperty),
		DesignerSerializationVisibility (DesignerSerializationVisibility.Content),
		MergableProperty (false),
		Editor("QUAVANIA.Views.Gantt.Windows.Forms.Design.ActivityBarStyleCollectionEditor",typeof(UITypeEditor))
		]
		public ActivityBarStyleCollection ActivityBarStyles
		{
			get {return InnerControl.ActivityBarStyles;}
		}

		/// <summary>
		/// Gets or sets the format of the tooltip for activities.
		/// This string may contain formatting tokens such as <b>[name]</b> to indicate that this 
		/// token must replaced by the mapped column for the 'name' property.
		/// </summary>
		[
		Category("Behavior"),
		Description("The format of tooltip for activities."),
		ViewStateProperty
		]
		public string ActivityToolTip
		{
			get{return InnerControl.ActivityToolTip;}
			set{InnerControl.ActivityToolTip = value;}
		}

		/// <summary>
		/// Gets or sets the background color of the odd rows in the table part of the chart.
		/// </summary>
		[
		Category("Colors"),
		Description("The alternating background color."),
		ViewStateProperty,
		AmbientValue(typeof(Color), "")
		]
		public Color AlternatingBackColor 
		{
			get {return InnerControl.AlternatingBackColor;	}
			set {InnerControl.AlternatingBackColor = value;	}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the gantt sheet should be painted with the time grids alignment.
		/// </summary>
		[
		Category("Appearance"),
		Description("A Boolean value indicating whether the grid should be automatically"
			+" adjusted with the time scale."),
		DefaultValue(true),
		ViewStateProperty
		]
		public bool AutoGrid
		{
			get {return InnerControl.AutoGrid;}
			set{InnerControl.AutoGrid = value;}
		}

		/// <summary>
		/// Gets or sets the background color of the chart.
		/// </summary>
		[
		Category("Colors"),
		Description("The background color."),
		DefaultValue(typeof(Color), "Window"),
		RefreshProperties (RefreshProperties.All),
		ViewStateProperty
		]
		public override Color BackColor
		{
			get {return InnerControl.BackColor;}
			set {InnerControl.BackColor = value;}
		}

		/// <summary>
		/// Gets or sets the color of the nonrow area of the chart.
		/// </summary>
		[
		Category("Colors"),
		Description("The color of the nonrow area of the chart."),
		DefaultValue(typeof(Color), "AppWorkspace"),
		ViewStateProperty
		]
		public Color BackgroundColor
		{
			get{return InnerControl.BackgroundColor;}
			set{InnerControl.BackgroundColor = value;}
		}

		[Category("Colors")]
		public override Color BorderColor
		{
			get{return base.BorderColor;}
			set{base.BorderColor = value;}
		}
		
		/// <summary>
		/// Gets or sets the index of the current row in the chart.
		/// </summary>
		[
		Browsable (false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public int CurrentRow
		{
			get{return InnerControl.CurrentRow;}
			set{InnerControl.CurrentRow = value;}
		}

		/// <summary>
		/// Gets the collection of date indicators.
		/// </summary>
		[
		Category("Appearance"),
		Description("The collection of date indicators."),
		Editor(typeof(QUAVANIA.Views.Gantt.Windows.Forms.Design.DateIndicatorCollectionEditor), typeof(UITypeEditor)),
		ViewStateProperty(typeof(HtmlTextCollectionConverter), typeof(string)),
		DesignerSerializationVisibility (DesignerSerializationVisibility.Content),
		PersistenceMode (PersistenceMode.InnerProperty),
		MergableProperty (false)
		]
		public DateIndicatorCollection DateIndicators
		{
			get{return InnerControl.DateIndicators;}
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether tool tips should be enabled on activities.
		/// </summary>
		[
		Category("Behavior"),
		Description("Indicates whether tooltips should be displayed using activity bar styles."),
		DefaultValue(true),
		ViewStateProperty
		]
		public bool EnableStyleToolTips
		{
			get {return InnerControl.EnableStyleToolTips;}
			set{InnerControl.EnableStyleToolTips = value;}
		}
		
		/// <summary>
		/// Gets the first visible row on the chart.
		/// </summary>
		[
		Browsable (false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public int FirstVisibleRow
		{
			get{return InnerControl.FirstVisibleRow;}
			set{InnerControl.FirstVisibleRow = value;}
		}

		/// <summary>
		/// Gets or sets the first visible time shown on the chart.
		/// </summary>
		[
		Category("Time"),
		Description("The first visible time for the chart."),
		RefreshProperties (RefreshProperties.All),
		ViewStateProperty
		]
		public DateTime FirstVisibleTime
		{
			get {return InnerControl.FirstVisibleTime;	}
			set {InnerControl.FirstVisibleTime = value;	}
		}

		/// <summary>
		/// Gets or sets the drawing mode for headers.
		/// </summary>
		[
		Category("Appearance"),
		Description("The drawing mode for headers."),
		DefaultValue(QUAVANIA.Views.Web.UI.FlatStyle.System),
		ViewStateProperty
		]
		public QUAVANIA.Views.Web.UI.FlatStyle FlatStyle
		{
			get{return (QUAVANIA.Views.Web.UI.FlatStyle)InnerControl.FlatStyle;}
			set{InnerControl.FlatStyle = (System.Windows.Forms.FlatStyle)value;}
		}

		/// <summary>
		/// Gets the font information of the control.
		/// </summary>
		[Browsable (false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override FontInfo Font { get { return base.Font; } }

		/// <summary>
		/// Gets or sets the foreground color of the chart.
		/// </summary>
		[
		Category("Colors"),
		Description("The foreground color."),
		DefaultValue(typeof(Color), "WindowText"),
		ViewStateProperty
		]
		public override Color ForeColor
		{
			get {return InnerControl.ForeColor;}
			set {InnerControl.ForeColor = value;}
		}

		[
		AmbientValue(null), 
		Bindable(true),
		Browsable(false),
		Category("Data"),
		Description("The Gantt data model for the chart."),
		DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)
		]
		public IGanttModel GanttModel
		{
			get{return InnerControl.GanttModel;}
			set{InnerControl.GanttModel = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating if the user will handle the painting of gantt sheet rows.
		/// </summary>
		[
		Category ("Behavior"),
		Description ("Indicates if the user will handle the painting of Gantt sheet rows."),
		DefaultValue (false),
		ViewStateProperty
		]
		public bool GanttSheetOwnerDraw
		{
			get{return InnerControl.GanttSheetOwnerDraw;}
			set{InnerControl.GanttSheetOwnerDraw = value;}
		}

		[Browsable(false)]
		public bool GanttTableNeedsMapping
		{
			get{return InnerControl.GanttTableNeedsMapping;}
		}

		/// <summary>
		/// Gets or sets a value indicating if the user will handle the painting of table cells.
		/// </summary>
		[
		Category ("Behavior"),
		Description ("Indicates if the user will handle the painting of table cells."),
		DefaultValue (false),
		ViewStateProperty
		]
		public bool GanttTableOwnerDraw
		{
			get{return InnerControl.GanttTableOwnerDraw;}
			set{InnerControl.GanttTableOwnerDraw = value;}
		}

        /// <summary>
        /// Gets or sets the color of horizontal and vertical grid lines, and
        /// separators on the time scale.
        /// </summary>
        [
        Category("Colors"),
        Description("The color of grid lines."),
        DefaultValue(typeof(Color), "Control"),
        ViewStateProperty
        ]
        public Color GridLineColor
        {
            get { return InnerControl.GridLineColor; }
            set { InnerControl.GridLineColor = value; }
        }

        /// <summary>
        /// Gets or sets the style of horizontal grid lines.
        /// </summary>
        [
        Category("Appearance"),
        Description("The style of horizontal grid lines."),
        DefaultValue(GridLineStyle.Solid),
        ViewStateProperty
        ]
        public GridLineStyle GridLineStyle
        {
            get { return InnerControl.GridLineStyle; }
            set { InnerControl.GridLineStyle = value; }
        }

		/// <summary>
		/// Gets or sets the background color of the rows groups.
		/// </summary>
		[
		Category("Colors"),
		Description("The background color for rows groups."),
		AmbientValue(typeof(Color), ""),
		ViewStateProperty
		]
		public Color GroupBackColor 
		{
			get {return InnerControl.GroupBackColor;	}
			set {InnerControl.GroupBackColor	 = value;}
		}

		/// <summary>
		/// Gets or sets the background color of headers.
		/// </summary>
		[
		Category("Colors"),
		Description("The background color of row header, column headers and time scale."),
		DefaultValue(typeof(Color), "Control"),
		ViewStateProperty
		]
		public Color HeaderBackColor
		{
			get {return InnerControl.HeaderBackColor;	}
			set {InnerControl.HeaderBackColor	 = value;}
		}

		/// <summary>
		/// Gets or sets the foreground color of row headers, column headers and time scale.
		/// </summary>
		[
		Category("Colors"),
		Description("The foreground color of row headers, column headers and time scale."),
		DefaultValue(typeof(Color), "ControlText"),
		ViewStateProperty
		]
		public Color HeaderForeColor
		{
			get {return InnerControl.HeaderForeColor;	}
			set {InnerControl.HeaderForeColor	 = value;}
		}

		/// <summary>
		/// Gets or sets the font used for headers.
		/// </summary>
		[
		AmbientValue(null),
		Category("Appearance"),
		Description("The font used for headers."),
		ViewStateProperty
		]
		public Font HeaderFont
		{
			get {return InnerControl.HeaderFont;}
			set {InnerControl.HeaderFont = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the time line is adjusting.
		/// </summary>
		bool ITimeLine.Adjusting
		{
			get{return TimeLine.Adjusting;}
			set{TimeLine.Adjusting = value;}
		}

		/// <summary>
		/// Gets a value indicating whether the TimeLine is linear or not.
		/// </summary>
		bool ITimeLine.IsLinear
		{
			get {return TimeLine.IsLinear;}
		}

		/// <summary>
		/// Gets the inner gantt chart.
		/// </summary>
		internal QUAVANIA.Views.Gantt.Windows.Forms.HierarchyChart InnerControl
		{
			get 
			{
				// Creates the handle on first access, so the inner chart can lay out and draw
				// without ever being shown.
				if(!_innerControl.IsHandleCreated)
					_innerControl.CreateControl ();
				return _innerControl;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the control is interactive.
		/// </summary>
		protected override bool IsInteractive
		{
			// Only an enabled control is interactive.
			get {return Enabled;}
		}

		/// <summary>
		/// Gets or sets the last visible time shown on the chart.
		/// </summary>
		[
		Category("Time"),
		Description("The last visible time of the chart."),
		RefreshProperties (RefreshProperties.All),
		DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)
		]
		public DateTime LastVisibleTime
		{
			get {return InnerControl.LastVisibleTime;	}
			set {InnerControl.LastVisibleTime = value;	}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the chart paints separators on time scale.
		/// </summary>
		[
		Category("Appearance"),
		Description("Indicates whether or not the separators of the time scale should be drawn."),
		DefaultValue(true),
		ViewStateProperty
		]
		public bool PaintTimeScaleTicks
		{
			get {return InnerControl.PaintTimeScaleTicks;}
			set {InnerControl.PaintTimeScaleTicks = value;}
		}

		/// <summary>
		/// Gets or sets the preferred height of rows in the control.
		/// </summary>
		[
		Category("Layout"),
		Description("The preferred height of rows."),
		AmbientValue(-1),
		Browsable(true),
		ViewStateProperty
		]
		public int PreferredRowHeight 
		{
			get {return InnerControl.PreferredRowHeight;}
			set 
			{
				InnerControl.PreferredRowHeight = value;
				// At design time, a new preferred height is applied to every row at once.
				if(Site != null && Site.DesignMode) SetRowHeights (PreferredRowHeight);
			}
		}

		/// <summary>
		/// Gets the number of rows.
		/// </summary>
		[
		Browsable (false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public int RowCount
		{
			get{return InnerControl.RowCount;}
		}

		/// <summary>
		/// Gets or sets a filter expression to determin what rows are visible from the model.
		/// </summary>
		[
		Category("Data"),
		Description("A filter expression to show subsets of rows depending on their column values."),
		DefaultValue(""),
		ViewStateProperty
		]
		public string RowFilter
		{
			get {return InnerControl.RowFilter;}
			set {InnerControl.RowFilter = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether if the row headers should be visible or not.
		/// </summary>
		[
		Category("Layout"),
		Description("The visibility of row headers."),
		DefaultValue(true),
		ViewStateProperty
		]
		public bool RowHeadersVisible
		{
			get {return InnerControl.RowHeadersVisible;}
			set {InnerControl.RowHeadersVisible = value;}
		}

		/// <summary>
		/// Gets or sets the width of the row headers. A value of -1 indicates that the headers should 
		/// autosize.
		/// </summary>
		[
		Category("Layout"),
		Description("The width of the row headers of the table."),
		DefaultValue(35),
		ViewStateProperty,
		]
		public int RowHeaderWidth
		{
			get {return InnerControl.RowHeaderWidth;}
			set {InnerControl.RowHeaderWidth	 = value;}
		}

		/// <summary>
		/// Gets or sets the background color of selected rows.
		/// </summary>
		[
		Category("Colors"),
		Description("The background color of selected rows."),
		DefaultValue(typeof(Color), "Highlight"),
		ViewStateProperty
		]
		public Color SelectionBackColor
		{
			get {return InnerControl.SelectionBackColor;}
			set {InnerControl.SelectionBackColor = value;}
		}

		/// <summary>
		/// Gets or sets the foreground color of selected rows.
		/// </summary>
		[
		Category("Colors"),
		Description("The foreground color of selected rows."),
		DefaultValue(typeof(Color), "HighlightText"),
		ViewStateProperty
		]
		public Color SelectionForeColor
		{
			get {return InnerControl.SelectionForeColor;}
			set {InnerControl.SelectionForeColor = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control will paint selected rows on the Gantt sheet.
		/// </summary>
		[
		Category("Appearance"),
		Description("Indicates whether selected rows should be painted on the Gantt sheet."),
		DefaultValue(true),
		ViewStateProperty
		]
		public bool ShowSelectedRowsOnGanttSheet
		{
			get {return InnerControl.ShowSelectedRowsOnGanttSheet;	}
			set {InnerControl.ShowSelectedRowsOnGanttSheet = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether tooltips should be displayed, and if an image map
		/// will be rendered in the image.
		/// </summary>
		[
		Category("Behavior"),
		Description("Indicates whether tooltips should be displayed on activities."),
		DefaultValue(true),
		ViewStateProperty
		]
		public bool ShowTooltips
		{
			// This value is kept here, not on the inner chart. It only decides whether
			// RenderImageMap writes a map.
			get {return _showToolTips;}
			set {_showToolTips = value;}
		}

		private bool _showToolTips = true;
		/// <summary>
		/// Gets or sets the position of the split between the table and the Gantt sheet.
		/// </summary>
		[
		Category("Layout"),
		Description("The position of the splitter."),
		ViewStateProperty
		]
		public int SplitterPosition
		{
			get {return InnerControl.SplitterPosition;	}
			set {InnerControl.SplitterPosition = value;	}
		}

		/// <summary>
		/// Gets or sets the width of the splitter between the table and the Gantt sheet.
		/// </summary>
		[
		Category("Layout"),
		Description("The width of the splitter."),
		DefaultValue(3),
		ViewStateProperty
		]
		public int SplitterWidth
		{
			get {return InnerControl.SplitterWidth;}
			set {InnerControl.SplitterWidth	 = value;}
		}

		/// <summary>
		/// Gets the collection of table columns.
		/// </summary>
		[
		Category("Appearance"),
		Editor("QUAVANIA.Views.Windows.Forms.Design.TableColumnCollectionEditor",typeof(UITypeEditor)),
		MergableProperty (false),
		PersistenceMode (PersistenceMode.InnerProperty),
		DesignerSerializationVisibility (DesignerSerializationVisibility.Content),
		Description("The collection of columns of the table."),
		ViewStateProperty (typeof(HtmlTextCollectionConverter), typeof(string))
		]
		public TableColumnCollection TableColumns
		{
			get{return InnerControl.TableColumns;}
		}

		/// <summary>
		/// Gets or sets the horizontal offset of the table.
		/// </summary>
		[
		Browsable (false),
		DefaultValue(0),
		ViewStateProperty
		]
		public int TableHorizontalOffset
		{
			get 
			{
				return InnerControl.GanttTable.HorizontalOffset;
			}
			set 
			{
				InnerControl.GanttTable.HorizontalOffset = value;
			}
		}

		/// <summary>
		/// Gets or sets the font used to draw text.
		/// </summary>
		[
		AmbientValue(null),
		Category("Appearance"),
		Description("The font used to draw text."),
		ViewStateProperty
		]
		public Font TextFont
		{
			get {return InnerControl.Font;}
			set {InnerControl.Font = value;}
		}

		[
		Browsable (false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public ITimeRange TimeBounds
		{
			get{return InnerControl.TimeBounds;}
			set{InnerControl.TimeBounds = value;}
		}

		/// <summary>
		/// Gets the collection of time grids for the gantt sheet portion of the chart.
		/// </summary>
		[
		Category("Appearance"),
		Editor(typeof(QUAVANIA.Views.Gantt.Windows.Forms.Design.TimeGridCollectionEditor), typeof(UITypeEditor)),
		DesignerSerializationVisibility (DesignerSerializationVisibility.Content),
		PersistenceMode (PersistenceMode.InnerProperty),
		Description("The collection of vertical grids of the Gantt sheet."),
		ViewStateProperty(typeof(HtmlTextCollectionConverter), typeof(string)),
		MergableProperty (false)
		]
		public TimeGridCollection TimeGrids
		{
			get {return InnerControl.TimeGrids;}
		}

		/// <summary>
		/// Gets or sets the time controller.
		/// </summary>
		[
		AmbientValue(null),
		Bindable(true),
		Category("Data"),
		Description("The time controller for the chart."),
		RefreshProperties (RefreshProperties.All),
		DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)
		]
		public ITimeLine TimeLine
		{
			get {return InnerControl.TimeLine;}
			set 
			{
				// The time line cycle check runs only at design time.
				if(Site != null && Site.DesignMode)
					QUAVANIA.Views.Gantt.Windows.Forms.TimeControl.CheckForTimeLineCycles(this, value);
				InnerControl.TimeLine = value;
			}
		}

		/// <summary>
		/// Gets or sets the time margin for visible time. 
		/// </summary>
		[
		Category("Behavior"),
		Description("The right and left margin for time scrolling."),
		DefaultValue(50),
		RefreshProperties (RefreshProperties.All),
		ViewStateProperty
		]
		public int TimeMargin
		{
			get {return InnerControl.TimeMargin;	}
			set {InnerControl.TimeMargin	 = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user will handle the painting of header strips.
		/// </summary>
		[
		Category("Behavior"),
		Description("Indicates if the user will handle the painting of time scale rows."),
		DefaultValue(false),
		ViewStateProperty
		]
		public bool TimeScaleOwnerDraw
		{
			get{return InnerControl.TimeScaleOwnerDraw;}
			set{InnerControl.TimeScaleOwnerDraw = value;}
		}

		/// <summary>
		/// Gets or sets the policy used to handle the time scale rows.
		/// </summary>
		[
		Category("Appearance"),
		Description("The policy used to handle the time scale rows."),
		DefaultValue(TimeScaleRowPolicy.Distribute),
		RefreshProperties (RefreshProperties.All),
		ViewStateProperty
		]
		public TimeScaleRowPolicy TimeScaleRowPolicy
		{
			get {return InnerControl.TimeScaleRowPolicy;}
			set{InnerControl.TimeScaleRowPolicy = value;}
		}

		/// <summary>
		/// Gets the header strips of the time scale.
		/// </summary>
		[
		Category("Appearance"),
		Description("The collection of rows of the time scale."),
		PersistenceMode (PersistenceMode.InnerProperty),
		ReadOnly(true),
		DesignerSerializationVisibility (DesignerSerializationVisibility.Content),
		Editor(typeof(QUAVANIA.Views.Gantt.Windows.Forms.TimeScaleRowCollectionEditor), typeof(UITypeEditor)),
		MergableProperty (false)
		]
		public TimeScaleRowCollection TimeScaleRows
		{
			get {return InnerControl.TimeScaleRows;}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the nonrow area of the chart should be
		/// extended with the background of the last row.
		/// </summary>
		[
		Category("Appearance"),
		Description("Indicates whether the vertical grid should be painted on nonrow area of the Gantt sheet."),
		DefaultValue(false),
		Browsable(true),
		ViewStateProperty
		]
		public bool VerticalGridToBottom 
		{
			get {return InnerControl.VerticalGridToBottom;}
			set {InnerControl.VerticalGridToBottom = value;}
		}

		/// <summary>
		/// Gets or sets the visible duration in the chart.
		/// </summary>
		[
		Category("Time"),
		Description("The visible duration of the chart."),
		RefreshProperties (RefreshProperties.All),
		ViewStateProperty
		]
		public TimeSpan VisibleDuration
		{
			get {return InnerControl.VisibleDuration;	}
			set {InnerControl.VisibleDuration	 = value;}
		}

		[
		Browsable (false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public DateTimeInterval VisibleTimeInterval
		{
			get{return InnerControl.VisibleTimeInterval;}
			set{InnerControl.VisibleTimeInterval = value;}
		}

		[
		Browsable (true),
		Category("Layout"),
		DefaultValue(ScrollBarVisibility.Auto),
		Description("The visibility of the vertical scrollbar."),
		ViewStateProperty
		]
		public ScrollBarVisibility VScrollBar
		{
			get { return InnerControl.VScrollBar; }
			set { InnerControl.VScrollBar = value; }
		}
		[ViewStateProperty]
		public override Unit Height
		{
			// The size is always reported in pixels, taken from the inner chart.
			get {return Unit.Pixel (InnerControl.Height);	}
			set 
			{
				// The unit type is ignored, and only the number is used as a pixel count. For
				// example, 50% becomes 50 pixels, and 120.7px becomes 120.
				InnerControl.Height = (int)((Unit)value).Value;
				// The base size is set from the inner chart, so it matches the size that is
				// actually used.
				base.Height = InnerControl.Height;
			}
		}

		[ViewStateProperty]
		public override Unit Width
		{
			get {return Unit.Pixel(InnerControl.Width);	}
			set 
			{
				InnerControl.Width = (int)((Unit)value).Value;
				base.Width = InnerControl.Width;
			}
		}
	}
}
