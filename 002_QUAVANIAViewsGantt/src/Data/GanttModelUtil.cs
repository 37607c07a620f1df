/*
 * Static helpers over a Gantt model's activity and resource trees: they flatten the trees
 * depth-first, merge time intervals, find constraints whose dates conflict, remove selections in
 * blocks, sort each tree level by property values, and search a GanttTable row by row. Removal
 * groups a selection by owning collection and orders each group with CollectionIndexComparer
 * before calling RemoveRange. Sorting builds a PropertyDescriptorComparer and moves items through
 * the model. The two nested enumerators walk a tree without recursion, keeping a stack of parent
 * indexes. They listen to the model's change events, so a change between MoveNext calls makes the
 * next call throw.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Collections;
using System.Diagnostics;

using QUAVANIA.Views;
using QUAVANIA.Views.Internal.Collections;

namespace QUAVANIA.Views.Gantt.Data
{
	#region GanttModelUtil

	/// <summary>
	/// Provides the code for some predefined actions on models.
	/// </summary>
	public sealed class GanttModelUtil
	{
		#region Private Methods

		/// <summary>
		/// Collects activity and all its descendants into activities, adds every constraint in
		/// their FromConstraints to from, and adds every constraint in their ToConstraints to to.
		/// The activities set stops an activity from being visited twice, so overlapping inputs,
		/// such as a parent and its child both passed, add nothing twice.
		/// </summary>
		private static void AddConstraint(IActivity activity, HashSet activities, HashSet from, HashSet to)
		{
			if(activities.Contains(activity) == false)
			{
				activities.Add(activity);
				foreach(IConstraint c in activity.FromConstraints)
					from.Add(c);
				foreach(IConstraint c in activity.ToConstraints)
					to.Add(c);
				foreach(IActivity a in activity.ChildActivities)
					AddConstraint(a, activities, from, to);
			}
		}

		/// <summary>
		/// Groups the in-model activities by the collection that owns them (the parent's
		/// ChildActivities, or the model's top-level Activities), keyed by collection reference,
		/// keeping input order within each group. An activity is dropped when the last kept
		/// activity is its ancestor, because removing the ancestor takes it along. Only the last
		/// kept one is checked, so this holds when descendants follow their ancestor, as in a
		/// depth-first selection.
		/// </summary>
		private static Hashtable BreakSelectedActivities(IActivity[] activities)
		{
			Hashtable table = new Hashtable();

			IActivity last = null;
			foreach(IActivity a in activities)
			{
				if(a.IsInModel)
				{
					if(last != null && GanttModelUtil.IsAnAncestorActivity(last, a) == true)
						continue;
					IActivity parent = a.Parent;
					IActivityCollection coll = parent == null ? a.GanttModel.Activities : parent.ChildActivities;
					ArrayList indexes = table[coll] as ArrayList;
					if(indexes == null)
					{
						indexes = new ArrayList();
						table[coll] = indexes;
					}
					indexes.Add(a);
					last = a;
				}
			}
		
			return table;
		}
			
		/// <summary>
		/// Same grouping as BreakSelectedActivities, applied to resources and their ChildResources.
		/// </summary>
		private static Hashtable BreakSelectedResources(IResource[] resources)
		{
			Hashtable table = new Hashtable();

			IResource last = null;
			foreach(IResource r in resources)
			{
				if(r.IsInModel)
				{
					if(last != null && GanttModelUtil.IsAnAncestorResource(last, r) == true)
						continue;
					IResource parent = r.Parent;
					IResourceCollection coll = parent == null ? r.GanttModel.Resources : parent.ChildResources;
					ArrayList indexes = table[coll] as ArrayList;
					if(indexes == null)
					{
						indexes = new ArrayList();
						table[coll] = indexes;
					}
					indexes.Add(r);
					last = r;
				}
			}
		
			return table;
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Returns the span from the earliest start to the latest end over the collection, or Empty
		/// when the collection is empty.
		/// </summary>
		internal static DateTimeInterval ComputeActivityCollectionInterval(IActivityCollection activities)
		{
			if(activities.Count == 0)
				return DateTimeInterval.Empty;

			// Extreme starting values make the first activity replace both bounds.
			DateTime start = DateTime.MaxValue;
			DateTime end = DateTime.MinValue;
			foreach(IActivity a in activities)
			{
				DateTimeInterval interval = a.TimeInterval;
				// A non-summary activity that has children is widened by its children's span,
				// computed recursively. A summary activity counts with its own interval only.
				if(a.IsSummary == false && a.ChildActivities.Count != 0)
				{
					DateTimeInterval childInterval = GanttModelUtil.ComputeActivityCollectionInterval(a.ChildActivities);
					interval.Union(childInterval);
				}
				if(interval.Start < start)
					start = interval.Start;
				if(interval.End > end)
					end = interval.End;
			}
			return new DateTimeInterval(start, end);
		}

		/// <summary>
		/// Returns the constraints found both in a FromConstraints list and in a ToConstraints list
		/// of the given activities or their descendants. A constraint present in only one of the
		/// two sets is left out.
		/// </summary>
		internal static IConstraint[] GetConstraints(IActivity[] activities)
		{
			HashSet activities_hash = new HashSet();
			HashSet from = new HashSet();
			HashSet to = new HashSet();

			foreach(IActivity a in activities)
				AddConstraint(a, activities_hash, from, to);

			ArrayList constraints = new ArrayList();
			foreach(IConstraint c in from)
				if(to.Contains(c))
					constraints.Add(c);
				
			return (IConstraint[])constraints.ToArray(typeof(IConstraint));
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Flattens the activity tree into a pre-order array: each activity comes before its
		/// children, and siblings keep collection order. 2048 is only the list's starting capacity.
		/// </summary>
		public static IActivity[] GetActivities(IGanttModel model)
		{
			ArrayList activities = new ArrayList(2048);
			GetActivities(model.Activities, activities);
			return (IActivity[])activities.ToArray(typeof(IActivity));
		}

		private static void GetActivities(IActivityCollection activities, ArrayList list)
		{
			if(activities.Count == 0)
				return;
			foreach(IActivity a in activities)
			{
				list.Add(a);
				GetActivities(a.ChildActivities, list);
			}
		}

		/// <summary>
		/// Keeps, in input order, the reservations whose Resource is this very resource object
		/// (reference comparison). Returns an empty array when none match.
		/// </summary>
		internal static IReservation[] GetReservations(IReservation[] reservations, IResource resource)
		{
			ArrayList list = new ArrayList();
			foreach(IReservation r in reservations)
				if(r.Resource == resource)
					list.Add(r);
			IReservation[] res = new IReservation[list.Count];
			list.CopyTo(res);
			return res;
		}

		/// <summary>
		/// Pre-order flattening of the resource tree, the same as GetActivities.
		/// </summary>
		public static IResource[] GetResources(IGanttModel model)
		{
			ArrayList resources = new ArrayList(2048);
			GetResources(model.Resources, resources);
			return (IResource[])resources.ToArray(typeof(IResource));
		}

		private static void GetResources(IResourceCollection resources, ArrayList list)
		{
			if(resources.Count == 0)
				return;
			foreach(IResource r in resources)
			{
				list.Add(r);
				GetResources(r.ChildResources, list);
			}
		}

		/// <summary>
		/// Returns an array of the constraints that are linked to the activity and that are in conflict with the activity's planning.
		/// </summary>
		/// <param name="activity"></param>
		/// <returns></returns>
		public static IConstraint[] GetViolatedConstraints(IActivity activity)
		{
			// The result holds the violations found among FromConstraints first, followed by those
			// among ToConstraints.
			IConstraint[] froms = GetViolatedConstraints(activity, true);
			IConstraint[] tos = GetViolatedConstraints(activity, false);
			IConstraint[] v = new IConstraint[froms.Length + tos.Length];
			froms.CopyTo(v, 0);
			tos.CopyTo(v, froms.Length);
			return v;
		}

		/// <summary>
		/// Compares a date of ToActivity with a date of FromActivity: start with start for SS, end
		/// with end for FF, ToActivity start with FromActivity end for FS, and ToActivity end with
		/// FromActivity start for SF. A constraint is reported only when the ToActivity date is
		/// strictly earlier, so equal dates pass. For a SchedulingConstraint the FromActivity date
		/// first goes through AddLag. Types other than these four are never reported.
		/// </summary>
		internal static IConstraint[] GetViolatedConstraints(IActivity activity, bool from)
		{
			ICollection constraints = from ? activity.FromConstraints : activity.ToConstraints;
			ArrayList list = new ArrayList();
			foreach(IConstraint c in constraints)
			{
				switch(c.Type)
				{
					case ConstraintType.SS :
						if(c is SchedulingConstraint)
						{
							SchedulingConstraint sc = (SchedulingConstraint)c;
							if(c.ToActivity.StartTime < sc.AddLag(c.FromActivity.StartTime))
								list.Add(c);
						}
						else
						{
							if(c.ToActivity.StartTime < c.FromActivity.StartTime)
								list.Add(c);
						}
						break;	
					case ConstraintType.FF :
						if(c is SchedulingConstraint)
						{
							SchedulingConstraint sc = (SchedulingConstraint)c;
							if(c.ToActivity.EndTime < sc.AddLag(c.FromActivity.EndTime))
								list.Add(c);
						}
						else
						{
							if(c.ToActivity.EndTime < c.FromActivity.EndTime)
								list.Add(c);
						}
						break;	
					// Example for a plain FS constraint: FromActivity ends at 10:00 and ToActivity
					// starts at 09:00, so 09:00 < 10:00 and it is reported. A start at exactly
					// 10:00 is not reported.
					case ConstraintType.FS :
						if(c is SchedulingConstraint)
						{
							SchedulingConstraint sc = (SchedulingConstraint)c;
							if(c.ToActivity.StartTime < sc.AddLag(c.FromActivity.EndTime))
								list.Add(c);
						}
						else
						{
							if(c.ToActivity.StartTime < c.FromActivity.EndTime)
								list.Add(c);
						}
						break;	
					case ConstraintType.SF :
						if(c is SchedulingConstraint)
						{
							SchedulingConstraint sc = (SchedulingConstraint)c;
							if(c.ToActivity.EndTime < sc.AddLag(c.FromActivity.StartTime))
								list.Add(c);
						}
						else
						{
							if(c.ToActivity.EndTime < c.FromActivity.StartTime)
								list.Add(c);
						}
						break;	
					default :
						break;
				}
			}
			return (IConstraint[])list.ToArray(typeof(IConstraint));
		}
			
		/// <summary>
		/// Returns a System.Boolean indicating whether the specified activity is an ancestor of the specified node.
		/// </summary>
		/// <param name="parent">The specified activity.</param>
		/// <param name="node">The observed node.</param>
		/// <returns>true if the activity is an ancestor of the node, otherwise false.
		/// </returns>
		public static bool IsAnAncestorActivity(IActivity parent, IActivity node)
		{
			// A null on either side gives false. The walk starts at node's parent, so a node is
			// never its own ancestor. For a tree A > B > C, (A, C) checks B, then A, and returns
			// true; (C, C) returns false.
			if(parent == null || node == null)
				return false;
			node = node.Parent;
			if(parent == node)
				return true;
			while(node != null)
			{
				node = node.Parent;	
				if(node == parent)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns a System.Boolean indicating whether the specified resource is an ancestor of the specified node.
		/// </summary>
		/// <param name="parent">The specified parent resource.</param>
		/// <param name="node">The observed node.</param>
		/// <returns>true if the resource is an ancestor of the node, otherwise false.
		/// </returns>
		public static bool IsAnAncestorResource(IResource parent, IResource node)
		{
			// Same upward walk as IsAnAncestorActivity, over resource parents.
			if(parent == null || node == null)
				return false;
			node = node.Parent;
			if(parent == node)
				return true;
			while(node != null)
			{
				node = node.Parent;	
				if(node == parent)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Unions all activity intervals. The first interval is copied rather than unioned, so
		/// Empty never takes part in the union. An empty array gives Empty.
		/// </summary>
		internal static DateTimeInterval MergeActivityIntervals(IActivity[] activities)
		{
			bool first = true;
			DateTimeInterval interval = DateTimeInterval.Empty;
			foreach(IActivity a in activities)
			{
				if(!first)
					interval.Union(a.TimeInterval);
				else
				{
					first = false;
					interval = a.TimeInterval;
				}
			}
			return interval;
		}
	
		/// <summary>
		/// Unions the activity intervals of the reservations that have a Resource and skips the
		/// rest. Returns Empty when no reservation qualifies.
		/// </summary>
		internal static DateTimeInterval MergeReservationIntervals(ICollection reservations)
		{
			DateTimeInterval interval = DateTimeInterval.Empty;
			bool first = true;
			foreach(IReservation r in reservations)
			{
				if(r.Resource != null)
				{
					if(first) 
					{
						interval = r.Activity.TimeInterval;
						first = false;
					}
					else
						interval.Union(r.Activity.TimeInterval);
				}
			}
			return interval;
		}
			
		/// <summary>
		/// Unions the activity intervals of only those reservations in resource.Reservations whose
		/// Resource is this resource object. Returns Empty when none match.
		/// </summary>
		internal static DateTimeInterval MergeResourceIntervals(IResource resource)
		{
			DateTimeInterval interval = DateTimeInterval.Empty;
			bool first = true;
			foreach(IReservation r in resource.Reservations)
			{
				if(r.Resource == resource)
				{
					if(first) 
					{
						interval = r.Activity.TimeInterval;
						first = false;
					}
					else
						interval.Union(r.Activity.TimeInterval);
				}
			}
			return interval;
		}

		/// <summary>
		/// Removes each activity still in the model from its owning collection, one at a time.
		/// Activities no longer in the model, such as one already removed with an ancestor earlier
		/// in the array, are skipped.
		/// </summary>
		private static void RemoveActivities(IActivity[] activities)
		{
			foreach(IActivity a in activities)
			{
				if(a.IsInModel)
				{
					IActivityCollection collection = a.Parent == null ? a.GanttModel.Activities : a.Parent.ChildActivities;
					collection.Remove(a);
				}
			}
		}

		/// <summary>
		/// For a selection of several activities, removes them per owning collection in runs of
		/// neighbours through RemoveRange rather than one by one. sorted = true promises that each
		/// group is already in collection order; otherwise the group is sorted by current index. A
		/// single activity, or input that isn't a selection, uses plain removal.
		/// </summary>
		internal static void RemoveActivities(IActivity[] activities, bool isASelection, bool sorted)
		{
			if(activities.Length == 0)
				return;
			if(isASelection == false || activities.Length == 1)
			{
				RemoveActivities(activities);
				return;
			}

			Hashtable table = BreakSelectedActivities(activities);
			foreach(DictionaryEntry entry in table)
			{
				ArrayList children = entry.Value as ArrayList;
				IActivityCollection collection = entry.Key as IActivityCollection;
				if(!sorted)
					children.Sort(new CollectionIndexComparer(collection));
				int start = -1;
				int end = -1;
				bool isFirst = true;
				// The first activity of a run sets start and end from its current index. Each next
				// activity extends the run when it sits at end + 1; otherwise the run is removed
				// and that activity starts a new one. IndexOf is taken after the earlier
				// RemoveRange, so shifted indexes are found anew. Example: items at 2, 3 and 5
				// give RemoveRange(2, 2); the item once at 5 now sits at 3, giving RemoveRange(3,
				// 1).
				foreach(IActivity a in children)
				{
					if(!isFirst)
					{
						if(end + 1 < collection.Count && collection[end + 1] == a)
							end ++;
						else // end of a consecutive sequence
						{
							collection.RemoveRange(start, end - start + 1);
							isFirst = true;
						}
					}
					if(isFirst)
					{
						isFirst = false;
						start = end = collection.IndexOf(a);
						// An item missing from its collection stops the removal with an exception;
						// groups already handled stay removed.
						if(start == -1)
							throw new InvalidOperationException("Unable to locate a child !");
					}
				}
				// Removes the run still open when the group ends.
				if(!isFirst)
					collection.RemoveRange(start, end - start + 1);
			}
		}


		/// <summary>
		/// Resource counterpart of the one-by-one activity removal.
		/// </summary>
		private static void RemoveResources(IResource[] resources)
		{
			foreach(IResource r in resources)
			{
				if(r.IsInModel)
				{
					IResourceCollection collection = r.Parent == null ? r.GanttModel.Resources : r.Parent.ChildResources;
					collection.Remove(r);
				}
			}
		}


		/// <summary>
		/// Resource counterpart of the run-based removal, with the same grouping, sorting and
		/// RemoveRange steps.
		/// </summary>
		internal static void RemoveResources(IResource[] resources, bool isASelection, bool sorted)
		{
			if(resources.Length == 0)
				return;
			if(isASelection == false || resources.Length == 1)
			{
				RemoveResources(resources);
				return;
			}

			Hashtable table = BreakSelectedResources(resources);
			foreach(DictionaryEntry entry in table)
			{
				ArrayList children = entry.Value as ArrayList;
				IResourceCollection collection = entry.Key as IResourceCollection;
				if(!sorted)
					children.Sort(new CollectionIndexComparer(collection));
				int start = -1;
				int end = -1;
				bool isFirst = true;
				foreach(IResource a in children)
				{
					if(!isFirst)
					{
						if(end + 1 < collection.Count && collection[end + 1] == a)
							end ++;
						else // end of a consecutive sequence
						{
							collection.RemoveRange(start, end - start + 1);
							isFirst = true;
						}
					}
					if(isFirst)
					{
						isFirst = false;
						start = end = collection.IndexOf(a);
						if(start == -1)
							throw new InvalidOperationException("Unable to locate a child !");
					}
				}
				if(!isFirst)
					collection.RemoveRange(start, end - start + 1);
			}
		}

		/// <summary>
		/// Sorts one level and moves each activity whose position differs through
		/// model.MoveActivity, so the model performs every change. After the move at step i,
		/// positions 0..i match the sorted array, which is why activities[i] is read from the live
		/// collection. A depth of 0 stops after this level and a negative depth covers the whole
		/// tree. A positive depth drops by one per level: depth 1 sorts this level and its children
		/// only.
		/// </summary>
		public static void SortActivities(IActivityCollection activities, IComparer comparer, int depth)
		{
			if(activities.Count == 0)
				return;
			IGanttModel model = activities.GanttModel;
			IActivity[] children = new IActivity[activities.Count];
			activities.CopyTo(children, 0);
			// Array.Sort is not stable, so activities with equal keys may change their relative
			// order.
			Array.Sort(children, comparer);
			int i = 0;
			foreach(IActivity a in children)
			{
				if(a != activities[i])
					model.MoveActivity(a, a.Parent, i);
				i ++;
			}
			if(depth == 0)
				return;
			foreach(IActivity a in children)
				SortActivities(a.ChildActivities, comparer, depth < 0 ? depth : depth - 1);
		}

		/// <summary>
		/// Builds one sort key per mapping name, looked up among the first activity's browsable
		/// properties, so all activities are taken to share them. A null name or "Reservations"
		/// gets a null descriptor. Such a key compares whole activities through its custom
		/// comparer, or their Reservations text when it has none. A missing name, or a property
		/// whose type isn't IComparable, throws ArgumentException. ascending and customComparers
		/// are indexed like mappingNames.
		/// </summary>
		public static void SortActivities(IActivityCollection activities, string[] mappingNames, 
			bool[] ascending, IComparer[] customComparers, int depth)
		{
			if(activities.Count == 0)
				return;
			PropertyDescriptor[] pds = new PropertyDescriptor[mappingNames.Length];
			for(int i = 0; i < mappingNames.Length; i++)
			{
				if(mappingNames[i] == null)
					continue;
				if(mappingNames[i] == "Reservations")
					pds[i] = null;
				else
				{
					PropertyDescriptor pd = GanttDescriptor.GetBrowsableProperties(activities[0])[mappingNames[i]];
					if(pd == null || typeof(IComparable).IsAssignableFrom(pd.PropertyType) == false)
						throw new ArgumentException("Cannot sort on " + mappingNames[i] + " ! ", "mappingNames");
					pds[i] = pd;
				}
			}
			IComparer comparer = new PropertyDescriptorComparer(pds, ascending, customComparers);
			GanttModelUtil.SortActivities(activities, comparer, depth);
		}

		public static void SortResources(IResourceCollection resources, IComparer comparer, int depth)
		{
			if(resources.Count == 0)
				return;
			IGanttModel model = resources.GanttModel;
			IResource[] children = new IResource[resources.Count];
			resources.CopyTo(children, 0);
			Array.Sort(children, comparer);
			int i = 0;
			foreach(IResource r in children)
			{
				if(r != resources[i])
					model.MoveResource(r, r.Parent, i);
				i ++;
			}
			if(depth == 0)
				return;
			foreach(IResource r in children)
				SortResources(r.ChildResources, comparer, depth < 0 ? depth : depth - 1);
		}

		/// <summary>
		/// Single-key form of the resource sort, with no custom comparer; it applies the same
		/// IComparable check.
		/// </summary>
		public static void SortResources(IResourceCollection resources, string mappingName, bool ascending, int depth)
		{
			if(resources.Count == 0)
				return;
			PropertyDescriptor pd = GanttDescriptor.GetBrowsableProperties(resources[0])[mappingName];
			if(pd == null || typeof(IComparable).IsAssignableFrom(pd.PropertyType) == false)
				throw new ArgumentException("Cannot sort on " + mappingName + " ! ", "mappingName");
			IComparer comparer = new PropertyDescriptorComparer(pd, ascending);
			GanttModelUtil.SortResources(resources, comparer, depth);
		}

		/// <summary>
		/// Builds a multi-key comparer without the IComparable check and returns null for an empty
		/// collection. A name not found among the properties gives a null descriptor, the same as a
		/// null name.
		/// </summary>
		public static IComparer GetResourceComparer(IResourceCollection resources,
			string[] mappingNames, bool[] ascending, IComparer[] customComparers)
		{
			if(resources.Count == 0)
				return null;
			PropertyDescriptor[] pds = new PropertyDescriptor[mappingNames.Length];
			for(int i = 0; i < mappingNames.Length; i++)
			{
				PropertyDescriptor pd = (mappingNames[i] == null) ? null : GanttDescriptor.GetBrowsableProperties(resources[0])[mappingNames[i]];
				pds[i] = pd;
			}
			return new PropertyDescriptorComparer(pds, ascending, customComparers);
		}

		/// <summary>
		/// Searches the rows after (forward) or before the current row until a visible cell matches
		/// text, and returns whether one was found. A null GetValueAt(row) marks a row past either
		/// end and makes the search wrap around. The current row itself is never checked. Example:
		/// RowCount 5, current row 4, forward: row 5 wraps to 0, rows 0 to 3 are checked, and the
		/// search stops at 4.
		/// </summary>
		public static bool Search(Gantt.Windows.Forms.GanttTable gTable, bool forward, bool caseSense, bool full, string text)
		{
			bool found = false;
			
			int initRow = gTable.CurrentRow;
			int currentRow = initRow + (forward ? 1 : -1); // start after (resp. before) the current row for a forward (resp. backward) search
			if (gTable.GetValueAt(currentRow) == null)
				currentRow = forward ? 0 : gTable.RowCount - 1 ;
			
			while (initRow != currentRow)
			{
				if (gTable.GetValueAt(currentRow) != null) // stops at the end (beginning) of the table for a forward (resp. backward) search
				{
					int column = -1;
					// A case-insensitive search lowercases both the text and each cell. full
					// requires equal text; otherwise containment is enough. Hidden and null cells
					// become empty and never match, while an empty text with full false matches
					// any non-empty cell.
					string infoString = caseSense ? text : text.ToLower();
					for (int i = 0; i < gTable.Columns.Count; i++) // for each cell of the current row
					{
						string cellString = !gTable.Columns[i].Visible || gTable.GetValueAt(currentRow, i) == null ? String.Empty : 
							caseSense ? gTable.GetValueAt(currentRow, i).ToString() : gTable.GetValueAt(currentRow, i).ToString().ToLower();
						if (cellString != String.Empty)
						{
							if ((full && cellString == infoString) || (!full && cellString.Contains(infoString)))
							{ // breaks if a cell containing the search text is found (exact match if there is no wilcard)
								column = i;
								break;
							}
						}

					}
						
					found = column != -1; // if a cell is found we select it and exit
					if (found)
					{
						gTable.ClearSelection();
						gTable.CurrentRow = currentRow;
						gTable.SetSelected(currentRow, true);
						gTable.EnsureVisible(currentRow, column);	
						break;
					}
				}

				if (forward)
					currentRow ++;
				else 
					currentRow --;
				if (gTable.GetValueAt(currentRow) == null)
					currentRow = forward ? 0 : gTable.RowCount - 1 ;
			}
			return found;
		}

		#endregion

		#region ActivitiesEnumerator

		/// <summary>
		/// Enumerates all activities in pre-order without recursion: _activities and _index point
		/// at the current item. The handler on ActivitiesChanged is attached only from the first
		/// MoveNext until the walk ends, Reset runs or Dispose is called.
		/// </summary>
		public class ActivitiesEnumerator : IEnumerator, IDisposable
		{
			#region Data Members

			private IActivityCollection	_activities;
			private bool				_finished;
			private int					_index;
			/// <summary>
			/// One entry per level above the current one, holding the ancestor's index within its
			/// own list.
			/// </summary>
			private Stack				_indices;
			// watch for events
			private IGanttModel			_model;
			/// <summary>
			/// Set by any change other than Refresh; the next MoveNext then throws.
			/// </summary>
			private bool				_modifiedDuringEnumeration;
			private bool				_started;

			#endregion

			#region Constructor

			public ActivitiesEnumerator(IGanttModel model)
			{
				_model = model;
			}

			#endregion

			#region Event handling

			private void _model_ActivitiesChanged(object sender, ActivitiesChangeEventArgs e)
			{
				if(e.Action != ActivitiesAction.Refresh)
					_modifiedDuringEnumeration = true;
			}

			#endregion

			#region IDisposable Members

			public void Dispose()
			{
				// The handler is attached only between the first MoveNext and the end of the walk,
				// so it is detached only in that state.
				if(_started && !_finished)
					_model.ActivitiesChanged -= new ActivitiesChangeEventHandler(_model_ActivitiesChanged);
				_model = null;
			}

			#endregion

			#region IEnumerator Members

			public object Current
			{
				get
				{
					if(!_started)
						throw new InvalidOperationException("Enumerator not started !");
					if(_finished)
						throw new InvalidOperationException("Enumerator is over !");
					return _activities[_index];
				}
			}

			public IGanttModel GanttModel
			{
				get
				{
					return _model;
				}
			}

			/// <summary>
			/// Steps into the first child if there is one; otherwise steps to the next sibling,
			/// climbing levels while the current item is last in its list. Example with top level
			/// A(B, C), D: A, then push 0 and reach B, then C, then climb to the top with index 0
			/// and add 1 to reach D. The stack is then empty, the index becomes 2, and the call
			/// returns false. Calling again after false throws.
			/// </summary>
			public bool MoveNext()
			{
				if(_finished)
					throw new InvalidOperationException("Enumerator is over !");
				if(!_started)
				{
					_started = true;
					_activities = _model.Activities;
					_indices = new Stack();
					_index = 0;
					_model.ActivitiesChanged += new ActivitiesChangeEventHandler(_model_ActivitiesChanged);
				}
				else
				{
					if(_modifiedDuringEnumeration)
						throw new InvalidOperationException("Collection was modified during its enumeration !");
					IActivityCollection children = _activities[_index].ChildActivities;
					if(children.Count == 0)
					{
						while(_index + 1 >= _activities.Count && _indices.Count != 0)
						{
							// The parent level is the child list of the parent of the collection's
							// Activity, or the model's top-level list when there is no such
							// parent.
							if(_activities.Activity != null && _activities.Activity.Parent != null)
								_activities = _activities.Activity.Parent.ChildActivities;
							else
								_activities = _model.Activities;
							_index = (int)_indices.Pop();
						}
						_index ++;
					}
					else
					{
						_indices.Push(_index);
						_activities = children;
						_index = 0;
					}
				}
				// The same check ends an empty top-level list on the first call.
				if(_index >= _activities.Count)
				{
					_finished = true;
					_model.ActivitiesChanged -= new ActivitiesChangeEventHandler(_model_ActivitiesChanged);
					return false;
				}
				return true;
			}

			/// <summary>
			/// Returns to the unstarted state, so the next MoveNext restarts from the top and
			/// attaches the handler again.
			/// </summary>
			public void Reset()
			{
				if(_started)
				{
					_started = false;
					if(!_finished)
						_model.ActivitiesChanged -= new ActivitiesChangeEventHandler(_model_ActivitiesChanged);
					else
						_finished = false;
					_modifiedDuringEnumeration = false;
				}

			}

			#endregion
		}

		#endregion

		#region ResourceEnumerator

		/// <summary>
		/// Resource counterpart of ActivitiesEnumerator: the same pre-order walk over
		/// ChildResources, with the same ResourcesChanged handling.
		/// </summary>
		public class ResourcesEnumerator : IEnumerator, IDisposable
		{
			#region Data Members

			private bool				_finished;
			private int					_index;
			private Stack				_indices;
			// watch for events
			private IGanttModel			_model;
			private bool				_modifiedDuringEnumeration;
			private IResourceCollection	_resources;
			private bool				_started;

			#endregion

			#region Constructor

			public ResourcesEnumerator(IGanttModel model)
			{
				_model = model;
			}

			#endregion

			#region Event handling

			private void _model_ResourcesChanged(object sender, ResourcesChangeEventArgs e)
			{
				if(e.Action != ResourcesAction.Refresh)
					_modifiedDuringEnumeration = true;
			}

			#endregion

			#region IDisposable Members

			public void Dispose()
			{
				if(_started && !_finished)
					_model.ResourcesChanged -= new ResourcesChangeEventHandler(_model_ResourcesChanged);
				_model = null;
			}

			#endregion

			#region IEnumerator Members

			public object Current
			{
				get
				{
					if(!_started)
						throw new InvalidOperationException("Enumerator not started !");
					if(_finished)
						throw new InvalidOperationException("Enumerator is over !");
					return _resources[_index];
				}
			}

			public IGanttModel GanttModel
			{
				get
				{
					return _model;
				}
			}

			/// <summary>
			/// Same stepping rules and worked order as ActivitiesEnumerator.MoveNext.
			/// </summary>
			public bool MoveNext()
			{
				if(_finished)
					throw new InvalidOperationException("Enumerator is over !");
				if(!_started)
				{
					_started = true;
					_resources = _model.Resources;
					_indices = new Stack();
					_index = 0;
					_model.ResourcesChanged += new ResourcesChangeEventHandler(_model_ResourcesChanged);
				}
				else
				{
					if(_modifiedDuringEnumeration)
						throw new InvalidOperationException("Collection was modified during its enumeration !");
					IResourceCollection children = _resources[_index].ChildResources;
					if(children.Count == 0)
					{
						while(_index + 1 >= _resources.Count && _indices.Count != 0)
						{
							if(_resources.Resource != null && _resources.Resource.Parent != null)
								_resources = _resources.Resource.Parent.ChildResources;
							else
								_resources = _model.Resources;
							_index = (int)_indices.Pop();
						}
						_index ++;
					}
					else
					{
						_indices.Push(_index);
						_resources = children;
						_index = 0;
					}
				}
				if(_index >= _resources.Count)
				{
					_finished = true;
					_model.ResourcesChanged -= new ResourcesChangeEventHandler(_model_ResourcesChanged);
					return false;
				}
				return true;
			}

			public void Reset()
			{
				if(_started)
				{
					_started = false;
					if(!_finished)
						_model.ResourcesChanged -= new ResourcesChangeEventHandler(_model_ResourcesChanged);
					else
						_finished = false;
					_modifiedDuringEnumeration = false;
				}

			}

			#endregion
		}

		#endregion

		#region CollectionIndexComparer

		/// <summary>
		/// Orders items by their positions in the collection at construction time; the snapshot
		/// isn't updated afterwards. An item not in the collection has no entry, so the int cast of
		/// the null lookup fails.
		/// </summary>
		private class CollectionIndexComparer : IComparer
		{
			private ICollection _collection;
			private Hashtable	_indexes = new Hashtable();

			public CollectionIndexComparer(ICollection collection)
			{
				_collection = collection;
				int i = 0;
				foreach(object o in collection)
					_indexes[o] = i ++;
			}

			#region IComparer Members

			public int Compare(object o1, object o2)
			{
				int i1 = (int)_indexes[o1];
				int i2 = (int)_indexes[o2];
				return i1.CompareTo(i2);
			}


			#endregion
		}

		#endregion

		#region PropertyDescriptorComparer

		/// <summary>
		/// Compares by keys in order: the first key giving a non-zero result decides, negated when
		/// its ascending flag is false, and 0 is returned when all keys tie. _asc, and
		/// _customComparers when set, must be at least as long as _pds.
		/// </summary>
		private class PropertyDescriptorComparer : IComparer
		{
			private bool[]					_asc;
			private PropertyDescriptor[]	_pds;
			private IComparer[] _customComparers;

			public PropertyDescriptorComparer(PropertyDescriptor[] pds, bool[] asc, IComparer[] customComparers)
			{
				_pds = pds;
				_asc = asc;
				_customComparers = customComparers;
			}

			/// <summary>
			/// Single-key form with no custom comparers, so a null pd falls back to comparing
			/// Reservations text.
			/// </summary>
			public PropertyDescriptorComparer(PropertyDescriptor pd, bool asc)
			{
				_pds = new PropertyDescriptor[] { pd };
				_asc = new bool[] { asc };
			}

			#region IComparer Members

			public int Compare(object x, object y)
			{
				for(int i = 0; i < _pds.Length; i++)
				{
					IComparer customComparer = _customComparers != null ? _customComparers[i] : null;
					// The value for each key is the Reservations text of a BaseActivity (null for
					// other objects) when the key has neither descriptor nor custom comparer. It
					// is the object itself when there is no descriptor but a custom comparer, and
					// the property value otherwise.
					object v1 = _pds[i] == null && customComparer == null ? (x is BaseActivity ? ((BaseActivity)x).Reservations.ToString() : null) : 
						_pds[i] == null ? x : _pds[i].GetValue(x);
					object v2 = _pds[i] == null && customComparer == null ? (y is BaseActivity ? ((BaseActivity)y).Reservations.ToString() : null)  : 
						_pds[i] == null ? y : _pds[i].GetValue(y);
					int t;
					// When only v2 is IComparable, v2.CompareTo(v1) is negated to keep x-versus-y
					// order. Values that are neither count as equal and pass on to the next key.
					if(customComparer != null)
						t = customComparer.Compare(v1, v2);
					else if(v1 is IComparable)
						t = ((IComparable)v1).CompareTo(v2);
					else if(v2 is IComparable)
						t = -((IComparable)v2).CompareTo(v1);
					else 
						t = 0;
					if(t != 0)
					{
						if(_asc[i])
							return t;
						else
							return -t;
					}
				}
				return 0;
			}

			#endregion
		}

		#endregion

		#region InfoColumnValueComparer

		/// <summary>
		/// Orders items without images before items with images. Activities count as having images
		/// when TakeActivityImages returns a non-empty array, resources when HasResourceImages is
		/// true, and anything else counts as without. Two items on the same side compare equal.
		/// </summary>
		public class InfoColumnValueComparer : IComparer
		{
			private Gantt.Windows.Forms.InfoColumn _infoColumn;
			public InfoColumnValueComparer(Gantt.Windows.Forms.InfoColumn infoColumn)
			{
				_infoColumn = infoColumn;
			}

			#region IComparer Members

			public int Compare(object x, object y)
			{
				bool xHas = x is IActivity ? _infoColumn.TakeActivityImages((IActivity)x).Length != 0 : 
					x is IResource ? _infoColumn.HasResourceImages((IResource)x) : false;
				bool yHas = y is IActivity ? _infoColumn.TakeActivityImages((IActivity)y).Length != 0 : 
					y is IResource ? _infoColumn.HasResourceImages((IResource)y) : false;
				if(xHas != yHas)
				{
					if(xHas)
						return 1;
					return -1;
				}
				return 0;
			}

			#endregion
		}

		#endregion
	}

	#endregion
}
