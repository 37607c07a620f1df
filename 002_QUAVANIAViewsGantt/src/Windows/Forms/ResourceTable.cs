/*
 * Shows gantt resources as rows of a hierarchical table and lets the user create, move, sort,
 * copy, cut, paste and remove them. ResourceTable supplies the nested ResourceTreeModel. That
 * model exposes the model's top-level resources and their ChildResources as a tree, and it turns
 * the gantt model's resource and reservation change events into tree-model change events for the
 * base table. Editing methods act on the gantt model, or on the TreeModelView when it needs
 * mapping, and the table picks up the result through those events. A flag recording whether any
 * column is mapped to Reservations is recomputed whenever the columns change.
 */
using System;
using System.Collections;
using System.ComponentModel;

using QUAVANIA.Views.Windows.Forms;
using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
    /// <summary>
    /// Displays a hierarchical table of resources.
    /// </summary>
    [Description("Displays a hierarchical table of resources.")]
    public class ResourceTable : GanttTable, IResourceRowController
    {
        /// <summary>
        /// True when at least one column has the mapping name Reservations; kept current by
        /// UpdateColumnFlags.
        /// </summary>
        private bool _hasReservationsColumn;

        /// <summary>
        /// Default ctor.
        /// </summary>
		public ResourceTable()
            : this(null)
        {
        }

        /// <summary>
        /// Ctor that takes a gantt model.
        /// </summary>
        /// <param name="model"></param>
		public ResourceTable(IGanttModel model)
            : base(model)
        {
            // Subscribing here means that adding or removing columns later also refreshes the
            // reservations-column flag; the call below sets the flag for the columns present at
            // construction.
            this.Columns.CollectionChanged += new TableColumnsChangeEventHandler(ColumnCollectionChanged);

            UpdateColumnFlags();
        }

        protected internal override void ColumnChanged(TableColumn column, bool size)
        {
            base.ColumnChanged(column, size);

            // A changed column can have a new mapping name, so the flag is recomputed after the
            // base has handled the change.
            UpdateColumnFlags();
        }

        private void ColumnCollectionChanged(object sender, TableColumnsChangeEventArgs e)
        {
            UpdateColumnFlags();
        }

        #region Support

        /// <summary>
		/// Copies the selection to the clipboard.
		/// </summary>
		public override void CopyToClipboard()
		{
			GanttClipboard.CopyToClipboard(this);
		}

        /// <summary>
        /// Creates an array of default columns.
        /// </summary>
        /// <returns></returns>
        protected override TableColumn[] CreateDefaultColumns()
        {
            // The default layout is an info column followed by a tree column bound to the resource
            // Name property, with header text and width read from GanttResourceManager.
            TableColumn infoColumn = new InfoColumn();
            TreeColumn nameColumn = new TreeColumn(GanttResourceManager.GetString(GanttResourceManager.ResourceNameColumnHeader), "Name");
            nameColumn.WordWrapping = true;
            nameColumn.ShowToolTip = true;
            nameColumn.Width = GanttResourceManager.GetInt(GanttResourceManager.ResourceNameColumnSize);

            return new TableColumn[] { infoColumn, nameColumn };
        }

        protected override ITreeModel CreateTreeModel(IGanttModel ganttModel)
        {
            // Each table gets its own tree model over the given gantt model; that model subscribes
            // to the gantt model's events and is detached in OnGanttModelChanging.
            return new ResourceTreeModel(ganttModel);
        }

		/// <summary>
		/// Copies the selection to the clipboard and seta model rows to empty.
		/// </summary>
		public override void CutToClipboard()
		{
			GanttClipboard.CutToClipboard(this, !NeedsMapping);
		}

        /// <summary>
        /// Returns the resource for the current row.
        /// </summary>
        /// <returns></returns>
		new public IResource GetCurrentResource()
		{
			// With no rows there is no valid CurrentRow, so null is returned without reading a
			// row.
			if (RowCount == 0) 
			{
				return null;
			}

			return GetResourceAt(this.CurrentRow);
		}

        /// <summary>
        /// Returns the resource at the specified row index.
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
		new public IResource GetResourceAt(int rowIndex)
		{
			// Rows whose value is not an IResource yield null.
			return GetValueAt(rowIndex) as IResource;
		}

        /// <summary>
        /// Return a the selected resources as an array of IResource.
        /// </summary>
        /// <returns></returns>
		new public IResource[] GetSelectedResources()
		{
			int[] rowIndices = GetSelection();
            ArrayList resources = new ArrayList(rowIndices.Length);
			for (int i = 0; i < rowIndices.Length; i++) 
			{
				// Rows that do not hold a resource are skipped, so the result can be shorter than
				// the selection: three selected rows with one non-resource row give an array of
				// two.
				IResource r = GetResourceAt(rowIndices[i]);
				if (r != null)
                {
                    resources.Add(r);
                }
			}

            return (IResource[])resources.ToArray(typeof(IResource));
		}

        /// <summary>
        /// Tree view of the gantt model's resources in which the null node stands for the root: its
        /// children are GanttModel.Resources, and any other node must be an IResource whose
        /// children are its ChildResources.
        /// </summary>
        internal class ResourceTreeModel : ITreeModel
        {
            private IGanttModel _ganttModel;

            public event TreeModelChangeEventHandler TreeModelChanged;

            internal ResourceTreeModel(IGanttModel ganttModel)
            {
                _ganttModel = ganttModel;
                // These subscriptions stay in place until Disconnect removes them.
                _ganttModel.ResourcesChanged += new ResourcesChangeEventHandler(ResourcesChanged);
                _ganttModel.ReservationsChanged += new ReservationsChangeEventHandler(ReservationsChanged);
            }

            public bool Contains(object node)
            {
                IResource resource = node as IResource;
                if (resource == null)
                {
                    return false;
                }

                // Only resources still in their model count as contained; null or non-resource
                // nodes give false.
                return resource.IsInModel;
            }

            internal void Disconnect()
            {
                _ganttModel.ResourcesChanged -= new ResourcesChangeEventHandler(ResourcesChanged);
                _ganttModel.ReservationsChanged -= new ReservationsChangeEventHandler(ReservationsChanged);
                // After this the instance has no model, so it must not be queried again.
                _ganttModel = null;
            }

            public object GetChild(object node, int index)
            {
                // A non-null node that is not an IResource makes this cast throw
                // InvalidCastException.
                IResource resource = (IResource)node;
                if (resource == null)
                {
                    return _ganttModel.Resources[index];
                }

                return resource.ChildResources[index];
            }

            public int GetChildCount(object node)
            {
                IResource resource = (IResource)node;
                if (resource == null)
                {
                    return _ganttModel.Resources.Count;
                }
                
                return resource.ChildResources.Count;
            }

            public int GetIndexOfChild(object node, object child)
            {
                IResource resource = (IResource)node;
                if (resource == null)
                {
                    return _ganttModel.Resources.IndexOf(child as IResource);
                }
                
                return resource.ChildResources.IndexOf(child as IResource);
            }

            public object GetParent(object node)
            {
                return ((IResource)node).Parent;
            }

            public bool IsLeaf(object node)
            {
                // A node is a leaf exactly when it has no children, which includes the root when
                // the model has no resources.
                return GetChildCount(node) == 0;
            }

            protected void OnTreeModelChanged(TreeModelChangeEventArgs e)
            {
                if (TreeModelChanged != null)
                {
                    TreeModelChanged(this, e);
                }
            }

            private void ReservationsChanged(object sender, ReservationsChangeEventArgs e)
            {
                // Nothing is raised while the model has no top-level resources.
                if (GetChildCount(null) == 0)
                {
                    return;
                }

                if(e.Action == ReservationsAction.AddProperty && e.Property == "Resource")
                {
                    // Moving a reservation to another resource affects two rows, so the path holds
                    // the new resource and e.OldValue, the resource it came from.
                    object[] path = new object[2] { e.Reservation.Resource, e.OldValue };
                    OnTreeModelChanged(new TreeModelChangeEventArgs(path, "Reservations"));
                }
                else if(e.Action == ReservationsAction.Clear)
                {
                    // A clear names no specific resources, so the event carries only the property
                    // name.
                    OnTreeModelChanged(new TreeModelChangeEventArgs("Reservations"));
                }
                else
                {
                    // Go throgh list of reservations and get unique resources.
                    QUAVANIA.Views.Internal.Collections.HashSet set = new QUAVANIA.Views.Internal.Collections.HashSet();
                    // Each resource appears once even if several reservations share it:
                    // reservations on A, A and B give a path of A and B.
                    foreach (IReservation r in e.Reservations)
                    {
                        set.Add(r.Resource);
                    }
                    object[] path = new object[set.Count];
                    set.CopyTo(path, 0);

                    OnTreeModelChanged(new TreeModelChangeEventArgs(path, "Reservations"));
                }
            }

            private void ResourcesChanged(object sender, ResourcesChangeEventArgs e)
            {
                TreeModelChangeEventArgs args = null;
                // Each resource action maps to the matching tree-model action; an action not
                // listed leaves args null, and no event is raised.
                switch (e.Action)
                {
                    case ResourcesAction.InsertAction:
                        args = new TreeModelChangeEventArgs(TreeModelAction.InsertAction, e.Resource, e.Index, e.Children);
                        break;
                    case ResourcesAction.RemoveAction:
                        args = new TreeModelChangeEventArgs(TreeModelAction.DeleteAction, e.Resource, e.Index, e.Children);
                        break;
                    case ResourcesAction.UpdateAction:
                        args = new TreeModelChangeEventArgs(e.Resource, e.Property, e.Value);
                        break;
                    case ResourcesAction.MoveAction:
                        args = new TreeModelChangeEventArgs(e.Resource, e.OldParent, e.OldIndex, e.NewParent, e.Index);
                        break;
                    case ResourcesAction.Clear:
                        args = new TreeModelChangeEventArgs(e.Resource);
                        break;
                }

                if (args != null)
                {
                    OnTreeModelChanged(args);
                }
            }
        }

        /// <summary>
		/// Insert a new resource at the current position in the table.
		/// If the current row represents a task row then we'll create
		/// a new task and insert it as a sibling at the current position.
		/// If the current row represents a resource the new resource will 
		/// be inserted as a sibling.
		/// </summary>
		/// <returns>row index of sibling node or -1.</returns>
        public int NewResource(string id, string name)
		{
			// The new resource comes from the model with its defaults; id and name override them
			// only when not null.
			IResource newResource = GanttModel.NewResource();
            if (id != null)
            {
                newResource.ID = id;
            }
            if (name != null)
            {
                newResource.Name = name;
            }

			int newRow;
			if (RowCount == 0) 
			{
				// In an empty table the resource becomes the last top-level resource.
				GanttModel.Resources.Add(newResource);
			} 
			else 
			{
				object currentRow = GetValueAt(CurrentRow);
				object parent = GetParent(currentRow);
				int index = GetIndexOfChild(parent, currentRow);

                // Siblings live in the top-level collection when the current row has no resource
                // parent, and otherwise in the parent's ChildResources. Example: if the current
                // row is child index 1 of resource P, then without mapping the new resource is
                // inserted at index 2 of P.ChildResources.
                IResourceCollection ownerCollection = (parent == null || !(parent is IResource)) ? GanttModel.Resources : (parent as IResource).ChildResources;

                // With a mapped view, the row position is set in the view at index + 1, while the
                // model stores the resource at the front of its collection.
                if (TreeModelView.NeedsMapping)
                {
                    TreeModelView.MoveNode(newResource, index + 1);
                    ownerCollection.Insert(0, newResource);
                }
                else
                {
                    ownerCollection.Insert(index + 1, newResource);
                }
			}

			// If the resource has no row, -1 is returned and the selection and current row stay
			// unchanged.
			newRow = IndexOfRow(newResource);
			if (newRow != -1) 
			{
				CurrentRow = newRow;
				SetSelectionInterval(newRow, newRow);

                // Without a given name, editing starts in the first column mapped to Name so the
                // user can type one.
                if (name == null)
                {
                    // Find the name column
                    TableColumn[] columns = Columns.FindColumnsByMappingName("Name");
                    if (columns.Length != 0)
                    {
                        int columnIndex = Columns.IndexOf(columns[0]);
                        CurrentColumn = columnIndex;
                        EditCell(newRow, columnIndex);
                    }
                }
			}

			return newRow;
		}

        protected override void NodesChanged(TreeModelChangeEventArgs e)
        {
            base.NodesChanged(e);
        }

        protected override void OnGanttModelChanging(EventArgs e)
        {
            // The old tree model is unsubscribed from the outgoing gantt model before the base
            // switches models.
            if (TreeModel is ResourceTreeModel)
            {
                (TreeModel as ResourceTreeModel).Disconnect();

            }
            base.OnGanttModelChanging(e);
        }

        protected override void MoveNode(object node, object newParent, int index)
        {
            // If this row controller has a treemodel view then we want the
            // order of nodes in the model (used for rendering order) to be in
            // the same order as in hierarchy.
            // otherwise we want to be able to control the z-order seperately.
            if (TreeModelView.NeedsMapping)
            {
                // With a row group, a move may only reorder nodes under the same parent.
                if (TreeModelView.RowGroup != null && TreeModelView.GetParent(node) != newParent)
                {
                    throw new InvalidOperationException("Cannot change hierarchy of nodes when a row group is used !");
                }

                if (node is IResource)
                {
                    if (newParent == null || newParent is IResource)
                    {
                        // The model change puts the resource first under its new parent; its
                        // displayed position is then set in the view.
                        GanttModel.MoveResource(node as IResource, newParent as IResource, 0);
                    }
                }

                int childCount = TreeModelView.GetChildCount(newParent);
                // The target index is clamped to the last child: with 3 children and index 5, the
                // node moves to position 2.
                TreeModelView.MoveNode(node, Math.Min(childCount - 1, index));
            }
            else
            {
                // Without mapping, the model order itself is the row order, so the resource is
                // moved directly to index.
                GanttModel.MoveResource(node as IResource, newParent as IResource, index);
            }
        }

        /// <summary>
        /// Pastes resources from the clipboard.
        /// </summary>
        public override void PasteFromClipboard()
        {
            GanttClipboard.PasteResourcesFromClipboard(this);
        }

        /// <summary>
        /// Deletes all selected rows from the model.
        /// </summary>
        public override void RemoveSelectedRows()
        {
            GanttModelUtil.RemoveResources(GetSelectedResources(), true, !NeedsMapping);
        }

        private void UpdateColumnFlags()
        {
            // Columns are scanned by mapping name each time; this runs from the constructor and on
            // every column or column-collection change.
            TableColumn[] reservationColumns = Columns.FindColumnsByMappingName("Reservations");
            _hasReservationsColumn = reservationColumns.Length != 0 ? true : false;
        }
        #endregion

        public override void SortBySortedColumns(bool changeModel)
        {
            // Sorting needs sorting to be allowed, at least one sorted column and at least one
            // top-level resource.
            if (!AllowSort ||
                m_sortedColumns.Count == 0    ||
                GanttModel.Resources.Count == 0)
            {
                return;
            }
            // bail early when the chart isn't mapped.  
            // this is an optimization
            if (changeModel && m_profileEnabled && !m_profileLoaded)
            {
                return;
            }

            // Parallel arrays hold, for each sorted column in order, its mapping name, direction
            // and optional comparer; ascending is the negation of SorteDescending.
            string[] names = new string[m_sortedColumns.Count];
            bool[] ascending = new bool[m_sortedColumns.Count];
            IComparer[] comparers = new IComparer[m_sortedColumns.Count];
            for (int i = 0; i < m_sortedColumns.Count; i++)
            {
                names[i] = m_sortedColumns[i].MappingName;
                ascending[i] = !m_sortedColumns[i].SorteDescending;
                comparers[i] = m_sortedColumns[i].SortComparer;
            }

            IComparer comparer = GanttModelUtil.GetResourceComparer(GanttModel.Resources,
                names,
                ascending,
                comparers);

            // GanttModelUtil may return no comparer, in which case the rows are left as they are.
            if (comparer == null)
            {
                return;
            }

            // Sorting starts at the root (null) and goes down SortDepth levels of the view.
            TreeModelView.SortRows(null, comparer, SortDepth);
        }



    }
}
