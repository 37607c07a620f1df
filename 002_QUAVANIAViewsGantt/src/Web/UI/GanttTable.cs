/*
 * Wraps a Windows Forms gantt table as a web tree-table and serves as its own row controller.
 * Operations, sorting, filtering and GanttModel are forwarded to the inner control, and its
 * model-change events are re-raised with this object as sender. Across postbacks it keeps tree
 * state keyed by string IDs from the abstract GetIDFromValue and GetValueFromID. SaveViewState
 * walks the tree to record collapsed, selected and resized rows plus the current and first visible
 * row, and OnLoad on postback expands everything and reapplies them. IDs that no longer resolve
 * are skipped.
 */
#region Using directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Windows.Forms;
using QUAVANIA.Views.Internal;

using WinControl = QUAVANIA.Views.Gantt.Windows.Forms.GanttTable;

#endregion

namespace QUAVANIA.Views.Gantt.Web.UI {
	/// <summary>
	/// Web server control for GanttTable.
	/// </summary>
	[
	DefaultProperty("GanttModel"),
	Designer("QUAVANIA.Views.Gantt.Web.UI.Design.GanttTableDesigner")
	]

	public abstract class GanttTable : QUAVANIA.Views.Web.UI.TreeTable, IGanttRowController {

		#region Private

		/// <summary>
		/// The same object is passed to the base; it is kept typed here so the InnerControl getter
		/// can create it on demand.
		/// </summary>
		private WinControl _innerControl;

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the GanttModel property has changed on the control.
		/// </summary>

		// Event sources & exposure
		[
		Description("Occurs when the GanttModel property has changed on the control."),
		Category("Property Changed")
		]

		public event EventHandler GanttModelChanged;

		/// <summary>
		/// Occurs when the GanttModel property is changing on the control.
		/// </summary>

		// Event sources & exposure
		[
		Description("Occurs when the GanttModel property is changing on the control."),
		Category("Property Changed")
		]

		public event EventHandler GanttModelChanging;

		#endregion

		#region Lifetime

		/// <summary>
		/// The event subscriptions made here are removed in Dispose.
		/// </summary>
		internal GanttTable(WinControl table) : base(table) {
			_innerControl = table;
			_innerControl.UseCompatibleTextRendering = true;
			InnerControl.GanttModelChanging += new EventHandler(GanttModelIsChanging);
			InnerControl.GanttModelChanged += new EventHandler(GanttModelHasChanged);
		}

		/// <summary>
		/// Depth-first walk that starts from null, which GetChildCount and GetChild treat as the
		/// root, so the root itself is not recorded. A node whose ID is null returns before its
		/// children are visited, so its whole subtree is skipped.
		/// </summary>
		private void ComputeNodeInfos(object node, ArrayList collapsedNodes, ArrayList selectedNodes, Hashtable rowHeights) {

			if (node != null) {

				// Row collapsed
				string strId = GetIDFromValue(node);

				if (strId == null)
					return;

				if (!IsRowExpanded(node))
					collapsedNodes.Add(strId);

				// Is row selected ?
				int index = IndexOfRow(node);
				// IndexOfRow returns -1 when the node has no row, and such a node is not recorded
				// as selected.
				if (index != -1 && IsSelected(index))
					selectedNodes.Add(strId);

				// Row height
				int height = GetRowHeight(node);
				// Only heights that differ from PreferredRowHeight are stored; with a preferred
				// height of 20, a node at 35 gets rowHeights[id] = 35 and a node at 20 gets no
				// entry.
				if (height != PreferredRowHeight)
					rowHeights[strId] = height;
			}

			// Iterate
			int childCount = GetChildCount(node);
			for (int k=0; k<childCount; k++) {
				object child = GetChild(node, k);
				ComputeNodeInfos(child, collapsedNodes, selectedNodes, rowHeights);
			}
		}

		public override void Dispose() {
			InnerControl.GanttModelChanging -= new EventHandler(GanttModelIsChanging);
			InnerControl.GanttModelChanged -= new EventHandler(GanttModelHasChanged);
			base.Dispose();
		}

		private void GanttModelHasChanged(object sender, EventArgs e) {
			// The null check covers having no subscribers; the event is re-raised with this
			// control as sender.
			if (GanttModelChanged != null)
				GanttModelChanged(this, e);
		}

		private void GanttModelIsChanging(object sender, EventArgs e) {
			if (GanttModelChanging != null)
				GanttModelChanging(this, e);
		}

		public void IndentNode(object node) {
			InnerControl.IndentNode(node);
		}

		/// <summary>
		/// Order matters. ExpandAll first means every node not listed as collapsed ends up
		/// expanded. Heights are set before collapsing. Current, first visible and selected rows
		/// are resolved through IndexOfRow only after collapsing, so their indices match the
		/// restored layout.
		/// </summary>
		internal void LoadDataRelatedViewState() {

			// Tree
			ExpandAll();

			// Row heights
			Hashtable rowHeights = ViewState["RowHeights"] as Hashtable;

			if (rowHeights != null) {
				foreach (DictionaryEntry de in rowHeights) {
					string strId = de.Key as string;
					object node = GetValueFromID(strId);
					if (node != null)
						SetRowHeight(node, (int)de.Value);
				}
			}

			// Collapsed nodes
			string[] collapsedNodes = (string[])ViewState["CollapsedNodes"];

			if (collapsedNodes != null) {
				foreach (string strId in collapsedNodes) {
					object node = GetValueFromID(strId);
					if (node != null)
						CollapseRow(node);
				}
			}

			// Current row
			string strCurrentRowId = ViewState["CurrentRowID"] as string;

			if (strCurrentRowId != null) {
				object node = GetValueFromID(strCurrentRowId);
				if (node != null) {
					int index = IndexOfRow(node);
					if (index != -1)
						CurrentRow = index;
				}
			}

			// First visible
			string strFirstRowId = ViewState["FirstRowID"] as string;

			if (strFirstRowId != null) {
				object node = GetValueFromID(strFirstRowId);
				if (node != null) {
					int index = IndexOfRow(node);
					if (index != -1)
						FirstVisibleRow = index;
				}
			}

			// Selected nodes
			string[] selectedNodes = (string[])ViewState["SelectedNodes"];

			if (selectedNodes != null) {
				// The selection is cleared only when a saved list exists, so missing state leaves
				// the current selection untouched.
				ClearSelection();
				foreach (string strId in selectedNodes) {
					object node = GetValueFromID(strId);
					if (node != null) {
						int index = IndexOfRow(node);
						if (index != -1)
							SetSelected(index, true);
					}
				}
			}
		}

		public void MoveDown(object node) {
			InnerControl.MoveDown(node);
		}

		public void MoveUp(object node) {
			InnerControl.MoveUp(node);
		}

		public void OutdentNode(object node) {
			InnerControl.OutdentNode(node);
		}

		public void RemoveSelectedRows() {
			InnerControl.RemoveSelectedRows();
		}

		public void ResetView() {
			InnerControl.ResetView();
		}

		/// <summary>
		/// Empty results remove their keys instead of storing empty values, so stale entries from
		/// earlier round trips cannot be reloaded.
		/// </summary>
		internal void SaveDataRelatedViewState() {

			// Save row view states
			ArrayList collapsedNodes = new ArrayList();
			ArrayList selectedNodes = new ArrayList();
			Hashtable rowHeights = new Hashtable();

			ComputeNodeInfos(null, collapsedNodes, selectedNodes, rowHeights);

			// Collapsed nodes
			if (collapsedNodes.Count != 0)
				ViewState["CollapsedNodes"] = (string[])collapsedNodes.ToArray(typeof(string));
			else
				ViewState.Remove("CollapsedNodes");

			// Selected nodes
			if (selectedNodes.Count != 0)
				ViewState["SelectedNodes"] = (string[])selectedNodes.ToArray(typeof(string));
			else
				ViewState.Remove("SelectedNodes");

			// Row heights
			if (rowHeights.Count != 0)
				ViewState["RowHeights"] = rowHeights;
			else
				ViewState.Remove("RowHeights");

			// Other rows
			if (RowCount > 0) {
				ViewState["CurrentRowID"] = GetIDFromValue(GetValueAt(CurrentRow));
				ViewState["FirstRowID"] = GetIDFromValue(GetValueAt(FirstVisibleRow));
			}
			else {
				ViewState.Remove("FirstRowID");
				ViewState.Remove("CurrentRowID");
			}
		}

		/// <summary>
		/// The two mappings must round-trip: GetValueFromID of a saved ID should yield the same
		/// node. Returning null from either one skips that node.
		/// </summary>
		protected abstract string GetIDFromValue(object o);
		protected abstract object GetValueFromID(string id);

		protected override void OnLoad(EventArgs e) {

			// Restoring runs before base.OnLoad, and only on a postback with view state enabled.
			if (EnableViewState && Page != null && Page.IsPostBack)
				LoadDataRelatedViewState();

			base.OnLoad(e);
		}

		protected override object SaveViewState() {
			// The row state has to be written into ViewState before the base serializes it, or it
			// would miss this round trip.
			SaveDataRelatedViewState();
			return base.SaveViewState();
		}

		public void SetRowFilter(IRowFilter filter) {
			InnerControl.SetRowFilter(filter);
		}
		public void SetRowGroup(IRowGroup group) {
			InnerControl.SetRowGroup(group);
		}

		public void SortRows(IComparer comparer) {
			InnerControl.SortRows(comparer);
		}

		public void SortRows(string mappingName, bool ascending) {
			InnerControl.SortRows(mappingName, ascending);
		}

		public void SortRows(object node, IComparer comparer, int depth) {
			InnerControl.SortRows(node, comparer, depth);
		}

		public void SortRows(object node, string mappingName, bool ascending, int depth) {
			InnerControl.SortRows(node, mappingName, ascending, depth);
		}

		#endregion

		#region Properties

		[
		AmbientValue((string)null),
		Description("The Gantt data model that contains the data to display in the table."),
		Category("Data"),
		Browsable(false),
		Bindable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]

		public QUAVANIA.Views.Gantt.Data.IGanttModel GanttModel {
			get { return InnerControl.GanttModel; }
			set { InnerControl.GanttModel = value; }
		}

		internal new WinControl InnerControl {
			get {
				// Creates the inner control the first time it is reached without a handle; the
				// constructor's subscriptions already pass through here.
				if (!_innerControl.IsHandleCreated) {
					_innerControl.CreateControl();
				}
				return (_innerControl as WinControl);
			}
		}

		[
		Browsable(false)
		]

		public bool NeedsMapping {
			get { return InnerControl.NeedsMapping; }
		}

		[
		ViewStateProperty,
		DefaultValue(""),
		Category("Data"),
		Description("A filter expression to show subsets of rows depending on their column values.")
		]

		public string RowFilter {
			get { return InnerControl.RowFilter; }
			set { InnerControl.RowFilter = value; }
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]

		public new ITreeModel TreeModel {
			// Redeclared with only a getter, so the tree model cannot be assigned through this
			// control.
			get { return base.TreeModel; }
		}
		#endregion
	}
}
