using System;
using System.Collections;
using System.ComponentModel;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// The tree model as a TreeTable shows it. Without a filter, a group or a sort it forwards
	/// the calls and the change events of the model it wraps. With one of them it maps the
	/// children of each node to its own list (NeedsMapping), filtered and sorted, and tells the
	/// table to rebuild when the model changes.
	/// </summary>
	public class TreeModelView : ITreeModel
	{
		private ITreeModel _model;
		private IRowFilter _filter;
		private IRowGroup _group;
		private IComparer _comparer;
		private int _sortDepth = -1;
		private Hashtable _children = new Hashtable();
		private static readonly object RootKey = new object();

		public event TreeModelChangeEventHandler TreeModelChanged;

		public ITreeModel TreeModel
		{
			get { return _model; }
			set
			{
				if (_model == value)
					return;
				if (_model != null)
					_model.TreeModelChanged -= new TreeModelChangeEventHandler(ModelChanged);
				_model = value;
				_children.Clear();
				if (_model != null)
					_model.TreeModelChanged += new TreeModelChangeEventHandler(ModelChanged);
			}
		}

		public IRowFilter RowFilter
		{
			get { return _filter; }
			set
			{
				if (_filter != null)
					_filter.FilterChanged -= new EventHandler(ViewChanged);
				_filter = value;
				if (_filter != null)
					_filter.FilterChanged += new EventHandler(ViewChanged);
				ViewChanged(this, EventArgs.Empty);
			}
		}

		public IRowGroup RowGroup
		{
			get { return _group; }
			set
			{
				_group = value;
				ViewChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// True while the view orders or filters the children itself.
		/// </summary>
		public bool NeedsMapping
		{
			get { return _filter != null || _group != null || _comparer != null; }
		}

		/// <summary>
		/// Removes the filter, the group and the sort.
		/// </summary>
		public void ResetView()
		{
			if (_filter != null)
				_filter.FilterChanged -= new EventHandler(ViewChanged);
			_filter = null;
			_group = null;
			_comparer = null;
			_sortDepth = -1;
			ViewChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Sorts the children of the nodes down to depth levels (-1: all levels) with comparer.
		/// </summary>
		public void SortRows(object node, IComparer comparer, int depth)
		{
			_comparer = comparer;
			_sortDepth = depth;
			ViewChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Sorts by the property mappingName of the nodes.
		/// </summary>
		public void SortRows(object node, string mappingName, bool ascending, int depth)
		{
			SortRows(node, new PropertyComparer(mappingName, ascending), depth);
		}

		/// <summary>
		/// Moves node to index among the children of its parent in the view.
		/// </summary>
		public void MoveNode(object node, int index)
		{
			object parent = GetParent(node);
			ArrayList list = GetChildren(parent);
			if (list == null || !list.Contains(node))
				return;
			list.Remove(node);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), node);
			if (TreeModelChanged != null)
				TreeModelChanged(this, new TreeModelChangeEventArgs(parent));
		}

		private void ViewChanged(object sender, EventArgs e)
		{
			_children.Clear();
			if (TreeModelChanged != null)
				TreeModelChanged(this, new TreeModelChangeEventArgs());
		}

		private void ModelChanged(object sender, TreeModelChangeEventArgs e)
		{
			if (NeedsMapping && e.Action != TreeModelAction.PropertyChange)
			{
				// The mapped lists no longer match the model: rebuild them and the rows.
				ViewChanged(this, EventArgs.Empty);
				return;
			}
			if (TreeModelChanged != null)
				TreeModelChanged(this, e);
		}

		private int GetDepth(object node)
		{
			int depth = 0;
			for (object n = node; n != null; n = _model.GetParent(n))
				depth++;
			return depth;
		}

		/// <summary>
		/// The mapped children of node, or null when the view does not map.
		/// </summary>
		private ArrayList GetChildren(object node)
		{
			if (!NeedsMapping || _model == null)
				return null;
			object key = node == null ? RootKey : node;
			ArrayList list = (ArrayList)_children[key];
			if (list == null)
			{
				list = new ArrayList();
				int count = _model.GetChildCount(node);
				for (int i = 0; i < count; i++)
				{
					object child = _model.GetChild(node, i);
					if (_filter == null || IsShown(child))
						list.Add(child);
				}
				if (_comparer != null && (_sortDepth < 0 || GetDepth(node) < _sortDepth))
					list.Sort(_comparer);
				_children[key] = list;
			}
			return list;
		}

		private bool IsShown(object node)
		{
			if (_filter.Accept(node))
				return true;
			int count = _model.GetChildCount(node);
			for (int i = 0; i < count; i++)
			{
				if (IsShown(_model.GetChild(node, i)))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Finds the group row of the given ID. This view makes no group rows (IRowGroup has
		/// no members), so there is none to find.
		/// </summary>
		public object FindGroup(string id)
		{
			return null;
		}

		public bool Contains(object node)
		{
			if (_model == null || !_model.Contains(node))
				return false;
			if (_filter == null)
				return true;
			ArrayList list = GetChildren(_model.GetParent(node));
			return list != null && list.Contains(node);
		}

		public object GetChild(object node, int index)
		{
			ArrayList list = GetChildren(node);
			return list != null ? list[index] : _model.GetChild(node, index);
		}

		public int GetChildCount(object node)
		{
			if (_model == null)
				return 0;
			ArrayList list = GetChildren(node);
			return list != null ? list.Count : _model.GetChildCount(node);
		}

		public int GetIndexOfChild(object node, object child)
		{
			if (_model == null)
				return -1;
			ArrayList list = GetChildren(node);
			return list != null ? list.IndexOf(child) : _model.GetIndexOfChild(node, child);
		}

		public object GetParent(object node)
		{
			return (_model == null || node == null) ? null : _model.GetParent(node);
		}

		public bool IsLeaf(object node)
		{
			if (_model == null)
				return true;
			return NeedsMapping ? GetChildCount(node) == 0 : _model.IsLeaf(node);
		}

		/// <summary>
		/// Orders nodes by the value of one of their properties.
		/// </summary>
		private class PropertyComparer : IComparer
		{
			private string _name;
			private bool _ascending;

			internal PropertyComparer(string name, bool ascending)
			{
				_name = name;
				_ascending = ascending;
			}

			public int Compare(object x, object y)
			{
				int result = Comparer.Default.Compare(GetValue(x), GetValue(y));
				return _ascending ? result : -result;
			}

			private object GetValue(object node)
			{
				PropertyDescriptor pd = node == null ? null : TypeDescriptor.GetProperties(node).Find(_name, false);
				return pd == null ? null : pd.GetValue(node);
			}
		}
	}
}
