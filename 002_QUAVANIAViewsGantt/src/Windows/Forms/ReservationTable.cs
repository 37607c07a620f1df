using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using QUAVANIA.Views.Windows.Forms;
using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// Displays the reservations of a gantt model in a table.
	/// </summary>
	[
		Description("Displays a hierarchical table of reservations.")
	]
	public class ReservationTable: GanttTable, IReservationRowController
	{
		/// <summary>
		/// Creates a new instance of the ReservationTable class.
		/// </summary>
		public ReservationTable():
			this(null)
		{
		}

		/// <summary>
		/// Creates a new instance of the ReservationTable class,
		/// displaying the specified gantt model.
		/// </summary>
		/// <param name="model">The gantt model to display.</param>
		public ReservationTable(IGanttModel model):
			base(model)
		{
		}

		/// <summary>
		/// This method is not implemented and always throws a NotSupportedException. (reservations cannot be copied).
		/// </summary>
		public override void CopyToClipboard()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returns an array of the default table columns.
		/// </summary>
		/// <returns>An array of the default table columns.</returns>
		protected override TableColumn[] CreateDefaultColumns()
		{
			// The activity column is a tree column although the tree is flat; it comes first so it
			// holds the tree cell.
			TableColumn activityColumn = new TreeColumn(GanttResourceManager.GetString(GanttResourceManager.ActivityColumnHeader), "Activity");
			TableColumn resourceColumn = new TableColumn(GanttResourceManager.GetString(GanttResourceManager.ResourceColumnHeader), "Resource");
			TableColumn unitsColumn = new TableColumn(GanttResourceManager.GetString(GanttResourceManager.UnitsColumnHeader), "Units");

			resourceColumn.Width = GanttResourceManager.GetInt(GanttResourceManager.ResourceNameColumnSize);
			resourceColumn.WordWrapping = true;
			resourceColumn.ShowToolTip = true;

			activityColumn.Width = GanttResourceManager.GetInt(GanttResourceManager.ActivityNameColumnSize);
			activityColumn.WordWrapping = true;
			activityColumn.ShowToolTip = true;

			unitsColumn.Width = GanttResourceManager.GetInt(GanttResourceManager.UnitsColumnSize);
			// Units are right-aligned so numeric values line up.
			unitsColumn.TextAlign = StringAlignment.Far;
			
			return new TableColumn[]{ activityColumn, resourceColumn, unitsColumn };
		}
		
		/// <summary>
		/// Creates a new ReservationTable.ReservationTreeModel for the specified gantt model.
		/// </summary>
		/// <param name="ganttModel">The gantt model.</param>
		/// <returns>A new ReservationTable.ReservationTreeModel for the specified gantt model.</returns>
		protected override ITreeModel CreateTreeModel(IGanttModel ganttModel)
		{
			return new ReservationTreeModel(ganttModel);
		}

		/// <summary>
		/// This method is not implemented and always throws a NotSupportedException. (reservations cannot be cut).
		/// </summary>
		public override void CutToClipboard()
		{
			throw new NotSupportedException();
		}
	
		/// <summary>
		/// Returns the reservation object at the current row or null if the table has no rows.
		/// </summary>
		/// <returns>The current reservation object or null if there is none.</returns>
		public IReservation GetCurrentReservation()
		{
			// Guards the empty table so CurrentRow is never used as an index when no row exists.
			if (RowCount == 0)
				return null;			
			return GetReservationAt(CurrentRow);
		}

		/// <summary>
		/// Returns the reservation object at the specified row.
		/// </summary>
		/// <param name="rowIndex">The index of the row for which to return the reservation object.</param>
		/// <returns>The reservation object at the specified row.</returns>
		public IReservation GetReservationAt(int rowIndex)
		{
			return GetValueAt(rowIndex) as IReservation;
		}

		/// <summary>
		/// Returns an array of the selected reservation objects.
		/// </summary>
		/// <returns>An array of the selected reservation objects.</returns>
		public IReservation[] GetSelectedReservations()
		{
			// Rows whose value is not a reservation are skipped, so the result may be shorter than
			// the selection and is empty when nothing is selected.
			int[] selection = GetSelection();
			ArrayList list = new ArrayList(selection.Length);

			for (int index = 0; index < selection.Length; index ++)
			{
				IReservation res = GetReservationAt(selection[index]);
				if (res != null)
				{
					list.Add(res);
				}
			}

			return (IReservation[])list.ToArray(typeof(IReservation));
		}

		/// <summary>
		/// This protected method is overridden to check if the new parent is a node and throw an exception.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="newParent">The new parent.</param>
		/// <param name="index">The new index to move to.</param>
		protected override void MoveNode(object node, object newParent, int index)
		{
			// Only moves to the root are tolerated, and even those do nothing: reservations keep
			// their order from the model.
			if (newParent != null)
			{
				throw new NotSupportedException("Cannot change hierarchy of reservations nodes !");
			}
		}

		/// <summary>
		/// This protected method is overridden to perform some cleanup.
		/// </summary>
		/// <param name="e">An EventArgs object that contains the event data.</param>
		protected override void OnGanttModelChanging(EventArgs e)
		{
			// The old tree model is unhooked before the base switches models, so the previous
			// gantt model no longer holds it through its event handlers and raises no further
			// change events into this table.
			ReservationTreeModel treeModel = TreeModel as ReservationTreeModel;
			if (treeModel != null)
			{
				treeModel.Disconnect();
			}

			base.OnGanttModelChanging(e);
		}

		/// <summary>
		/// This method is not implemented and always throws a NotSupportedException. (reservations cannot be pasted).
		/// </summary>
		public override void PasteFromClipboard()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Removes all the selected reservations in this table and in the associated
		/// gantt model.
		/// </summary>
		public override void RemoveSelectedRows()
		{
			IReservation[] res2remove = GetSelectedReservations();
			// Nothing is sent to the model for an empty selection; the table rows are then updated
			// through the ReservationsChanged event rather than here.
			if (res2remove.Length > 0)
			{
				GanttModel.Reservations.RemoveRange(res2remove);
			}
		}

		/// <summary>
		/// Presents the reservations of a gantt model as a flat tree.
		/// </summary>
		internal class ReservationTreeModel : ITreeModel
		{
			private IGanttModel _ganttModel;
			private ArrayList _list;

			/// <summary>
			/// Raised when the tree model data has changed.
			/// </summary>
			public event TreeModelChangeEventHandler TreeModelChanged;

			internal ReservationTreeModel(IGanttModel ganttModel)
			{
				_ganttModel = ganttModel;
				_ganttModel.ActivitiesChanged += new ActivitiesChangeEventHandler(ActivitiesChanged);
				_ganttModel.ReservationsChanged += new ReservationsChangeEventHandler(ReservationsChanged);
				_ganttModel.ResourcesChanged += new ResourcesChangeEventHandler(ResourcesChanged);
			}

			private void ActivitiesChanged(object sender, ActivitiesChangeEventArgs e)
			{
				if (e.Action == ActivitiesAction.Clear)
				{
					// A cleared activity list invalidates every reservation, so the cache is
					// dropped and a full refresh is raised.
					InvalidateInnerList();
					OnTreeModelChanged(new TreeModelChangeEventArgs());
				}
				else if (e.Activity != null)
				{
					// Changing an activity refreshes every reservation on it, because the activity
					// column of each of those rows shows that activity; the array is copied so the
					// event carries a snapshot.
					object[] nodes = new object[e.Activity.Reservations.Count];
					e.Activity.Reservations.CopyTo(nodes, 0);

					OnTreeModelChanged(new TreeModelChangeEventArgs(nodes, null));
				}
			}

			/// <summary>
			/// Returns true if the specified object is a reservation whose IReservation.IsInModel is true.
			/// </summary>
			/// <param name="node">The node to test.</param>
			/// <returns>True if the specified object is a reservation that is in the model.</returns>
			public bool Contains(object node)
			{
				IReservation reservation = node as IReservation;
				if (reservation == null)
					return false;

				return reservation.IsInModel;
			}

			internal void Disconnect()
			{
				// Removing a freshly created delegate works because delegate equality compares
				// target and method, so these match the handlers added in the constructor.
				_ganttModel.ActivitiesChanged -= new ActivitiesChangeEventHandler(ActivitiesChanged);
				_ganttModel.ReservationsChanged -= new ReservationsChangeEventHandler(ReservationsChanged);
				_ganttModel.ResourcesChanged -= new ResourcesChangeEventHandler(ResourcesChanged);

				// After this the instance must not be used again: InnerList would dereference the
				// cleared model.
				_ganttModel = null;
				_list = null;
			}

			/// <summary>
			/// Retruns the child of the specifed parent node at the specified index.
			/// </summary>
			/// <param name="node">The parent node.</param>
			/// <param name="index">The index of the child.</param>
			/// <returns>The child of the specifed parent node at the specified index.</returns>
			public object GetChild(object node, int index)
			{
				if (node != null)
					return null;

				// Rows are the children of the null root only; any other parent has no children,
				// which keeps the tree flat.
				return InnerList[index];
			}

			/// <summary>
			/// Retruns the child count of the specifed parent node.
			/// </summary>
			/// <param name="node">The parent node.</param>
			/// <returns>The child count of the specifed parent node.</returns>
			public int GetChildCount(object node)
			{
				if (node != null)
					return 0;

				return InnerList.Count;
			}

			/// <summary>
			/// Retruns the index of the child of the specifed parent node.
			/// </summary>
			/// <param name="node">The parent node.</param>
			/// <param name="child">The child.</param>
			/// <returns>The index of the child of the specifed parent node.</returns>
			public int GetIndexOfChild(object node, object child)
			{
				if (node != null)
					return -1;

				return InnerList.IndexOf(child);
			}

			/// <summary>
			/// Retruns the parent of a child node.
			/// </summary>
			/// <param name="node">The child node.</param>
			/// <returns>The parent of a child node.</returns>
			public object GetParent(object node)
			{
				return null;
			}

			private void InvalidateInnerList()
			{
				_list = null;
			}

			/// <summary>
			/// Returns true for every node except the root (null).
			/// </summary>
			/// <param name="node">The node to test if it is a leaf node.</param>
			/// <returns>True if the specified node is not null.</returns>
			public bool IsLeaf(object node)
			{
				return node != null;
			}

			/// <summary>
			/// Raises the TreeModelChanged event.
			/// </summary>
			/// <param name="e">An TreeModelChangeEventArgs object that contains the event data.</param>
			protected void OnTreeModelChanged(TreeModelChangeEventArgs e)
			{
				if (TreeModelChanged != null)
				{
					TreeModelChanged(this, e);
				}
			}
			
			private void ReservationsChanged(object sender, ReservationsChangeEventArgs e)
			{
				TreeModelChangeEventArgs args = null;
				switch (e.Action)
				{
					case ReservationsAction.Add:
						if (_list != null)
							_list.AddRange(e.Reservations);
						// The insert index is the model's reservation count after the add, so rows
						// are assumed to be appended at the end; a lazily built list that is still
						// null is left alone because it will be rebuilt from the model on next
						// access.
						args = new TreeModelChangeEventArgs(TreeModelAction.Add, null, _ganttModel.Reservations.Count, e.Reservations);
						break;

					case ReservationsAction.Remove:
						// Only a single removal is applied incrementally with an exact row index;
						// removing several at once drops the cached list and raises a full refresh
						// instead of tracking each index.
						if (e.Reservations.Length == 1)
						{
							int index = InnerList.IndexOf(e.Reservations[0]);
							// A reservation not found in the list raises no event at all, so the
							// table is not told about a removal it never showed.
							if (index != -1)
							{
								InnerList.RemoveAt(index);
								args = new TreeModelChangeEventArgs(TreeModelAction.Remove, null, index, new object[]{e.Reservations[0]});
							}
						}
						else
						{
							InvalidateInnerList();
							args = new TreeModelChangeEventArgs();
						}
						break;

					case ReservationsAction.Set:
						// A property change updates the one affected row without touching the
						// cached list, since order and membership stay the same.
						args = new TreeModelChangeEventArgs(e.Reservation, e.Property, e.Value);
						break;

					case ReservationsAction.Clear:
						InvalidateInnerList();
						args = new TreeModelChangeEventArgs();
						break;
				}
				
				if (args != null)
				{
					OnTreeModelChanged(args);
				}
			}

			private void ResourcesChanged(object sender, ResourcesChangeEventArgs e)
			{
				if (e.Action == ResourcesAction.Clear)
				{
					InvalidateInnerList();
					OnTreeModelChanged(new TreeModelChangeEventArgs());
				}
				else if (e.Resource != null)
				{
					// Same as for activities: each row booking the changed resource is refreshed
					// so its resource column stays current.
					object[] nodes = new object[e.Resource.Reservations.Count];
					e.Resource.Reservations.CopyTo(nodes, 0);

					OnTreeModelChanged(new TreeModelChangeEventArgs(nodes, null));
				}
			}
			
			private ArrayList InnerList
			{
				get 
				{
					// Built lazily in model order on first access after creation or invalidation;
					// a null list means "rebuild", not "empty".
					if (_list == null)
					{
						_list = new ArrayList();
						foreach (IReservation reservation in _ganttModel.Reservations)
						{
							_list.Add(reservation);
						}
					}

					return _list;
				}
			}
		}
	}
}
