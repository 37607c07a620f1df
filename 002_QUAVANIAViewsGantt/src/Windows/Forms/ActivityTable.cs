using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;

using QUAVANIA.Views.Windows.Forms;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Internal.Collections;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// Represents a hierarchical list of activity objects with several columns.
	/// </summary>
	[Description("Displays a hierarchical table of activities.")]
	public class ActivityTable: GanttTable, IActivityRowController
	{
		public ActivityTable(): this(null)
		{
		}
		
		/// <summary>
		/// Constructs an ActivityTable associated with the specified model. 
		/// </summary>
		/// <param name="model">Model that contains activities.</param>
		public ActivityTable(IGanttModel model): base(model)
		{
			Columns.CollectionChanged += new TableColumnsChangeEventHandler(ColumnCollectionChanged);
			UpdateColumnFlags();
		}

		#region Internal methods
		protected internal override void ColumnChanged(TableColumn column, bool size)
		{
			base.ColumnChanged(column, size);
			UpdateColumnFlags();
		}

		private void ColumnCollectionChanged(Object sender, TableColumnsChangeEventArgs e)
		{
			UpdateColumnFlags();
		}
		#endregion

		public override void CopyToClipboard()
		{
			GanttClipboard.CopyToClipboard(this);
		}

		#region CreateDefaultColumns method
		protected override TableColumn[] CreateDefaultColumns()
		{
			TableColumn infoColumn = new InfoColumn();
			TableColumn treeColumn = new TreeColumn(GanttResourceManager.GetString(GanttResourceManager.ActivityNameColumnHeader), "Name");
			TableColumn durationColumn = new TableColumn(GanttResourceManager.GetString(GanttResourceManager.DurationColumnHeader), "Duration");
			TableColumn startTimeColumn = new TableColumn(GanttResourceManager.GetString(GanttResourceManager.StartTimeColumnHeader), "StartTime");
			TableColumn endTimeColumn = new TableColumn(GanttResourceManager.GetString(GanttResourceManager.EndTimeColumnHeader), "EndTime");
			TableColumn resourcesColumn = new TableColumn(GanttResourceManager.GetString(GanttResourceManager.ResourcesColumnHeader), "Reservations");

			treeColumn.Width = GanttResourceManager.GetInt(GanttResourceManager.ActivityNameColumnSize);
			treeColumn.WordWrapping = true;
			treeColumn.ShowToolTip = true;
			durationColumn.TextAlign = StringAlignment.Far;
			durationColumn.Width = GanttResourceManager.GetInt(GanttResourceManager.DurationColumnSize);
			startTimeColumn.Width = GanttResourceManager.GetInt(GanttResourceManager.StartTimeColumnSize);
			startTimeColumn.TextAlign = StringAlignment.Far;
			endTimeColumn.Width = GanttResourceManager.GetInt(GanttResourceManager.EndTimeColumnSize);
			endTimeColumn.TextAlign = StringAlignment.Far;
			resourcesColumn.Width = GanttResourceManager.GetInt(GanttResourceManager.ResourcesColumnSize);

			return new TableColumn[] { infoColumn, treeColumn, durationColumn, startTimeColumn, endTimeColumn, resourcesColumn };
		}
		#endregion

		protected override ITreeModel CreateTreeModel(IGanttModel ganttModel)
		{
			return new ActivityTreeModel(ganttModel);
		}

		public override void CutToClipboard()
		{
			// Passes the negation of NeedsMapping, as RemoveSelectedRows does.
			GanttClipboard.CutToClipboard(this, !NeedsMapping);
		}

		public IActivity GetActivityAt(int rowIndex)
		{
			return GetValueAt(rowIndex) as IActivity;
		}

		public IActivity GetCurrentActivity()
		{
			if (RowCount == 0)
				return null;
			// An empty table gives null instead of reading CurrentRow.
			return GetActivityAt(CurrentRow);
		}

		/// <summary>
		/// Rows that are not activities are skipped, so the result can be shorter than the
		/// selection and may be empty.
		/// </summary>
		public IActivity[] GetSelectedActivities()
		{
			int[] selectedRows = GetSelection();
			ArrayList activities = new ArrayList(selectedRows.Length);
			for (int i = 0; i < selectedRows.Length; i++)
			{
				IActivity activity = GetActivityAt(selectedRows[i]);
				if (activity != null)
					activities.Add(activity);
			}
			return (IActivity[])activities.ToArray(typeof(IActivity));
		}

		#region MoveNode method
		protected override void MoveNode(object node, object newParent, int index)
		{
			// Before moving a node inside the tree, check to see if the tree is
			// being "viewed" through a TreeRowGroup
			if (TreeModelView.NeedsMapping) {
				// Deny moving a node to a new parent when a row group is used. 
				// The grouped tree must maintain its original structure because that original structure
				// is used to compute the grouped and sorted rows.
				if (TreeModelView.RowGroup != null && TreeModelView.GetParent(node) != newParent)
					throw new InvalidOperationException("Cannot change hierarchy of nodes when a row group is used !");
				// Acutually change the location of the activity in the gantt-model
				if (node is IActivity && (newParent == null || newParent is IActivity)) {
					// Insert activity at the beginning and decide later on where it should be
					GanttModel.MoveActivity((IActivity)node, (IActivity)newParent, 0);
				}		
				// With a row group, the model move above always inserts at index 0; the final
				// position is set through the view instead. The index is clamped to the last
				// sibling slot, so an index past the end lands on the last position.
				int siblings = TreeModelView.GetChildCount(newParent);
				// If newParent has no children in the view, siblings is 0 and siblingsIndex
				// becomes -1.
				int siblingsIndex = Math.Min(siblings - 1, index);
				TreeModelView.MoveNode(node, siblingsIndex);
				return;
			}
			// Acutually change the location of the activity in the gantt-model
			GanttModel.MoveActivity(node as IActivity, newParent as IActivity, index);
		}
		#endregion 


		#region NewActivity method
		/// <summary>
		/// Creates an activity and inserts it into the table. If the table is empty, the activity becomes
		/// the first row in the table. Otherwise a new row is inserted after the current row as a sibling.
		/// </summary>
		/// <param name="id">Id of new activity.</param>
		/// <param name="name">Name of new activity.</param>
		/// <param name="interval">Time interval of new activity.</param>
		/// <returns>Index of the new row.</returns>
		public int NewActivity(string id, string name, DateTimeInterval interval)
		{
			IActivity newActivity = GanttModel.NewActivity();
			if (id != null)
				newActivity.ID = id;
			if (name != null)
				newActivity.Name = name;
			newActivity.TimeInterval = interval;
			if (RowCount == 0) {
				// Insert the activity
				GanttModel.Activities.Add(newActivity);
			}
			else {
				// One entry is inserted after the current selected entry as a sibling
				// If nothing is selected then one entry is inserted to the model root.
				object currentRowObject = GetValueAt(CurrentRow);

				object currentRowParent = GetParent(currentRowObject);
				int currentRowSiblingIndex = GetIndexOfChild(currentRowParent, currentRowObject);

				// Insert the activity
				IActivityCollection siblings = currentRowParent == null || !(currentRowParent is IActivity) ? 
					GanttModel.Activities
					: ((IActivity) currentRowParent).ChildActivities;
				// With a row group, the view positions the node first and the model insert always
				// goes to index 0. Reversing these two calls changes which state the view sees
				// when it places the node.
				if (TreeModelView.NeedsMapping) {
					// If a row group is used, the view model adds the activity.
					TreeModelView.MoveNode(newActivity, currentRowSiblingIndex + 1);
					// The view model (when a row group is used) inserts a sibling only if
					// the target sibling is a leaf. So we must insert it ourself !
					siblings.Insert(0, newActivity);
				}
				else
					siblings.Insert(currentRowSiblingIndex + 1, newActivity);
			}
			// The row index is looked up after insertion because grouping or sorting may place the
			// row away from the current row plus one. A result of -1 means the activity is not
			// visible, and then nothing is selected.
			int rowIndex = IndexOfRow(newActivity);
			if (rowIndex != -1) {
				CurrentRow = rowIndex;
				SetSelectionInterval(rowIndex, rowIndex);
				// A caller-supplied name skips opening the name editor. Only the first column
				// mapped to "Name" is edited.
				if (name == null) {
					// User can edit the name immedeatly if he did not provide his own name 
					TableColumn[] nameColumns = Columns.FindColumnsByMappingName("Name");
					if (nameColumns.Length != 0) {
						int nameColumnIndex = Columns.IndexOf(nameColumns[0]);
						CurrentColumn = nameColumnIndex;
						EditCell(rowIndex, nameColumnIndex);
					}
				}
			}
			return rowIndex;
		}
		#endregion

		/// <summary>
		/// These flags are refreshed when the column collection changes and when any column
		/// changes. They record whether a column is mapped to each property whose source changes on
		/// its own.
		/// </summary>
		private void UpdateColumnFlags()
		{
			TableColumn[] cols = Columns.FindColumnsByMappingName("FromConstraints");
			_hasFromConstraintsColumn = cols.Length != 0;

			cols = Columns.FindColumnsByMappingName("ToConstraints");
			_hasToConstraintsColumn = cols.Length != 0;

			cols = Columns.FindColumnsByMappingName("Reservations");
			_hasReservationsColumn = cols.Length != 0;
		}

		#region NodesChanged method
		protected override void NodesChanged(TreeModelChangeEventArgs e)
		{
			base.NodesChanged(e);
		}
		#endregion

		#region OnGanttModelChanging method
		protected override void OnGanttModelChanging(EventArgs e)
		{
			// Unsubscribes the old tree model from the previous gantt model's events before the
			// base swaps models, so stale handlers do not fire.
			if (TreeModel is ActivityTreeModel)
				(TreeModel as ActivityTreeModel).Disconnect();
			base.OnGanttModelChanging(e);
		}
		#endregion

		public override void PasteFromClipboard()
		{
			GanttClipboard.PasteActivitiesFromClipboard(this);
		}

		#region RemoveSelectedRows method
		public override void RemoveSelectedRows()
		{
			IActivity[] selectedActivities = GetSelectedActivities();
			// Remove the selected activities from the model. 
			GanttModelUtil.RemoveActivities(selectedActivities, true, !NeedsMapping);
		}
		#endregion

		#region Columns flags
		private bool _hasFromConstraintsColumn;
		private bool _hasReservationsColumn;
		private bool _hasToConstraintsColumn;
		#endregion

		#region SortBySortedColumns method
		public override void SortBySortedColumns(bool changeModel)
		{
			// A sort runs only when sorting is allowed and there are sort columns and root
			// activities.
			if (!AllowSort || m_sortedColumns.Count == 0 || GanttModel.Activities.Count == 0)
				return;
			// A model-changing sort is skipped while an enabled profile is still unloaded.
			if (changeModel && m_profileEnabled && !m_profileLoaded) {
				return;
			}
			String[] mappingNames = new String[m_sortedColumns.Count];
			bool[] ascending = new bool[m_sortedColumns.Count];
			IComparer[] comparers = new IComparer[m_sortedColumns.Count];
			for (int i = 0; i < m_sortedColumns.Count; i++) {
				mappingNames[i] = m_sortedColumns[i].MappingName;
				ascending[i] = !m_sortedColumns[i].SorteDescending;
				comparers[i] = m_sortedColumns[i].SortComparer;
			}
			// The three arrays are parallel, one entry per sorted column in priority order; for
			// example, two sorted columns give three arrays of length 2.
			GanttModelUtil.SortActivities(GanttModel.Activities, mappingNames, ascending, comparers, SortDepth);
		}
		#endregion

		#region Class ActivityTreeModel
		/// <summary>
		/// Exposes the gantt model's activity hierarchy as an ITreeModel. A null node stands for
		/// the root, whose children are the top-level activities.
		/// </summary>
		internal class ActivityTreeModel: ITreeModel
		{
			private IGanttModel _ganttModel;

			#region ITreeModel Members
			public event TreeModelChangeEventHandler TreeModelChanged;
			#endregion

			#region Construction
			internal ActivityTreeModel(IGanttModel ganttModel)
			{
				_ganttModel = ganttModel;
				_ganttModel.ActivitiesChanged += new ActivitiesChangeEventHandler(ActivitiesChanged);
				_ganttModel.ReservationsChanged += new ReservationsChangeEventHandler(ReservationsChanged);
				_ganttModel.ConstraintsChanged += new ConstraintsChangeEventHandler(ConstraintsChanged);
			}
			#endregion

			#region Event handlers
			private void ActivitiesChanged(Object sender, ActivitiesChangeEventArgs e)
			{
				TreeModelChangeEventArgs treeEvent = null;
				switch (e.Action) {
					case ActivitiesAction.Insert:
						treeEvent = new TreeModelChangeEventArgs(TreeModelAction.InsertChildren, e.Activity, e.Index, e.Children);
						break;
					case ActivitiesAction.Remove:
						treeEvent = new TreeModelChangeEventArgs(TreeModelAction.RemoveChildren, e.Activity, e.Index, e.Children);
						break;
					case ActivitiesAction.PropertyChanged:
						treeEvent = new TreeModelChangeEventArgs(e.Activity, e.Property, e.Value);
						break;
					case ActivitiesAction.ActivityMoved:
						treeEvent = new TreeModelChangeEventArgs(e.Activity, e.OldParent, e.OldIndex, e.NewParent, e.Index);
						break;

					// The structure of the tree has changed. Allow the connected row group
					// to rapair the model.
					case ActivitiesAction.Cleared:
						// Cleared carries only the activity, which tells listeners to rebuild
						// instead of applying an incremental change.
						treeEvent = new TreeModelChangeEventArgs(e.Activity);
						break;
					// Any other action raises no event.
					default:
						break;
				}
				if (treeEvent != null)
					OnTreeModelChanged(treeEvent);

			}

			private void ConstraintsChanged(Object sender, ConstraintsChangeEventArgs e)
			{
				// An empty root skips all notifications.
				if (this.GetChildCount(null) != 0) {
					if (e.Action == ConstraintsAction.Cleared) {
						OnTreeModelChanged(new TreeModelChangeEventArgs("FromConstraints"));
						OnTreeModelChanged(new TreeModelChangeEventArgs("ToConstraints"));
						return;
					}
					else {
						// This branch is reached only when the action is not Cleared, so it always
						// uses e.Constraints.
						ICollection changedConstraints = (e.Action == ConstraintsAction.Cleared ? _ganttModel.Constraints : e.Constraints);
						// The sets remove duplicates, so an activity with several changed
						// constraints is reported once per column.
						HashSet fromActivities = new HashSet();
						HashSet toActivities = new HashSet();
						foreach (IConstraint constraint in changedConstraints) {
							fromActivities.Add(constraint.FromActivity);
							toActivities.Add(constraint.ToActivity);
						}
						object[] from = new object[fromActivities.Count];
						fromActivities.CopyTo(from, 0);
						object[] to = new object[toActivities.Count];
						toActivities.CopyTo(to, 0);
						OnTreeModelChanged(new TreeModelChangeEventArgs(from, "FromConstraints"));
						OnTreeModelChanged(new TreeModelChangeEventArgs(to, "ToConstraints"));
					}
				}
			}

			private void ReservationsChanged(Object sender, ReservationsChangeEventArgs e)
			{
				if (GetChildCount(null) != 0) {
					if (e.Action == ReservationsAction.Cleared) {
						OnTreeModelChanged(new TreeModelChangeEventArgs("Reservations"));
						return;
					}
					else {
						// Each changed reservation's activity is reported once, even if several of
						// its reservations changed.
						HashSet activities = new HashSet();
						foreach (IReservation reservation in e.Reservations)
							activities.Add(reservation.Activity);
						object[] updatedActivities = new object[activities.Count];
						activities.CopyTo(updatedActivities, 0);
						OnTreeModelChanged(new TreeModelChangeEventArgs(updatedActivities, "Reservations"));
					}
				}
			}
			#endregion

			#region ITreeModel Members
			public bool Contains(Object node)
			{
				IActivity a = (node as IActivity);
				if (a == null)
					return false;
				return a.IsInModel;
			}

			public object GetChild(object node, int index)
			{
				// A node that is not an IActivity throws InvalidCastException here, as it does in
				// the sibling methods.
				IActivity a = (IActivity)node;
				return (a == null ? _ganttModel.Activities : a.ChildActivities)[index];
			}

			public int GetChildCount(object node)
			{
				IActivity a = (IActivity) node;
				return (a == null ? _ganttModel.Activities : a.ChildActivities).Count;
			}

			public int GetIndexOfChild(object node, object child)
			{
				IActivity a = (IActivity)node;
				return (a == null ? _ganttModel.Activities : a.ChildActivities).IndexOf(child as IActivity);
			}

			public object GetParent(object node)
			{
				return ((IActivity) node).Parent;
			}

			public bool IsLeaf(object node)
			{
				return GetChildCount(node) == 0;
			}
			#endregion

			#region Protected methods
			protected void OnTreeModelChanged(TreeModelChangeEventArgs e)
			{
				if (TreeModelChanged != null) {
					TreeModelChanged(this, e);
				}
			}
			#endregion

			/// <summary>
			/// Handlers are removed with new delegate instances, which compare equal by target and
			/// method. The model reference is cleared afterwards, so any further call that reaches
			/// the model throws.
			/// </summary>
			internal void Disconnect()
			{
				_ganttModel.ActivitiesChanged -= new ActivitiesChangeEventHandler(ActivitiesChanged);
				_ganttModel.ReservationsChanged -= new ReservationsChangeEventHandler(ReservationsChanged);
				_ganttModel.ConstraintsChanged -= new ConstraintsChangeEventHandler(ConstraintsChanged);
				_ganttModel = null;
				
			}
		}
		#endregion
	}
}
