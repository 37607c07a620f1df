/*
 * Keeps a tree in two hash tables, each node's child list keyed by node and each node's parent
 * keyed by node. The top-level nodes are held in a separate list that stands for the null root.
 * Add appends a child and then raises TreeModelChanged with the child's index in its parent's
 * list.
 */
using System;
using System.Collections;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// A tree model of plain objects kept in memory; null is the root.
	/// </summary>
	public class DefaultTreeModel : ITreeModel
	{
		private Hashtable _children = new Hashtable();
		private Hashtable _parents = new Hashtable();
		private ArrayList _roots = new ArrayList();

		public event TreeModelChangeEventHandler TreeModelChanged;

		/// <summary>
		/// A child list is created only when create is set, so reads on a node without children get
		/// null and add no entries.
		/// </summary>
		private ArrayList GetList(object node, bool create)
		{
			if (node == null)
				return _roots;
			ArrayList list = (ArrayList)_children[node];
			if (list == null && create)
			{
				list = new ArrayList();
				_children[node] = list;
			}
			return list;
		}

		/// <summary>
		/// Adds child as the last child of parent.
		/// </summary>
		public void Add(object parent, object child)
		{
			ArrayList list = GetList(parent, true);
			list.Add(child);
			_parents[child] = parent;
			if (TreeModelChanged != null)
				TreeModelChanged(this, new TreeModelChangeEventArgs(TreeModelAction.Add, parent, list.Count - 1, new object[] { child }));
		}

		public bool Contains(object node)
		{
			// Only _parents is consulted, so every node ever added is found and the null root
			// never is.
			return node != null && _parents.ContainsKey(node);
		}

		public object GetChild(object node, int index)
		{
			return GetList(node, false)[index];
		}

		public int GetChildCount(object node)
		{
			ArrayList list = GetList(node, false);
			return list == null ? 0 : list.Count;
		}

		public int GetIndexOfChild(object node, object child)
		{
			ArrayList list = GetList(node, false);
			return list == null ? -1 : list.IndexOf(child);
		}

		public object GetParent(object node)
		{
			return node == null ? null : _parents[node];
		}

		public bool IsLeaf(object node)
		{
			return GetChildCount(node) == 0;
		}
	}
}
