/*
 * Carries one change of a tree model to event handlers. Each constructor chooses the action and
 * fills only the fields that action uses, so the other properties keep their defaults: null, or -1
 * for the indexes. Handlers should read Action first and then only the properties that belong to
 * that action.
 */
using System;
using System.Collections;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// Describes a change of a tree model: children added or removed under Node, a node moved
	/// from OldParent/OldIndex to NewParent/Index, a property of Nodes changed (all nodes when
	/// Nodes is null), or the whole tree under Node reset.
	/// </summary>
	public class TreeModelChangeEventArgs : EventArgs
	{
		private TreeModelAction _action;
		private object _node;
		/// <summary>
		/// A value of -1 means no position was given; only the children and move constructors set
		/// it.
		/// </summary>
		private int _index = -1;
		private object[] _children;
		private object[] _nodes;
		private string _property;
		private object _value;
		private object _oldParent;
		private int _oldIndex = -1;
		private object _newParent;

		public TreeModelChangeEventArgs(TreeModelAction action, object node, int index, object[] children)
		{
			_action = action;
			_node = node;
			_index = index;
			_children = children;
		}

		/// <summary>
		/// Copies the collection into an array through ToArray, so the event keeps its own list
		/// even if the source collection later changes; a null collection stays null.
		/// </summary>
		public TreeModelChangeEventArgs(TreeModelAction action, object node, int index, ICollection children)
			: this(action, node, index, ToArray(children))
		{
		}

		public TreeModelChangeEventArgs(object node, string property, object value)
		{
			_action = TreeModelAction.PropertyChange;
			// A null node leaves Nodes null, which reports the property change for every node
			// rather than for none.
			_nodes = node == null ? null : new object[] { node };
			_property = property;
			_value = value;
		}

		public TreeModelChangeEventArgs(object[] nodes, string property)
		{
			_action = TreeModelAction.PropertyChange;
			_nodes = nodes;
			_property = property;
		}

		/// <summary>
		/// Nodes stays null here, so the change of this property applies to all nodes.
		/// </summary>
		public TreeModelChangeEventArgs(string property)
		{
			_action = TreeModelAction.PropertyChange;
			_property = property;
		}

		/// <summary>
		/// Both OldIndex and Index are positions among the children of their respective parents.
		/// </summary>
		public TreeModelChangeEventArgs(object node, object oldParent, int oldIndex, object newParent, int index)
		{
			_action = TreeModelAction.Move;
			_node = node;
			_oldParent = oldParent;
			_oldIndex = oldIndex;
			_newParent = newParent;
			_index = index;
		}

		/// <summary>
		/// The whole tree changed.
		/// </summary>
		public TreeModelChangeEventArgs() : this((object)null)
		{
		}

		public TreeModelChangeEventArgs(object node)
		{
			_action = TreeModelAction.Reset;
			_node = node;
		}

		/// <summary>
		/// Returns null for null input and an empty array for an empty collection, so callers can
		/// tell "no list" from "no items".
		/// </summary>
		private static object[] ToArray(ICollection c)
		{
			if (c == null)
				return null;
			object[] array = new object[c.Count];
			c.CopyTo(array, 0);
			return array;
		}

		public TreeModelAction Action { get { return _action; } }
		public object Node { get { return _node; } }
		public int Index { get { return _index; } }
		public object[] Children { get { return _children; } }
		public object[] Nodes { get { return _nodes; } }
		public string Property { get { return _property; } }
		public object Value { get { return _value; } }
		public object OldParent { get { return _oldParent; } }
		public int OldIndex { get { return _oldIndex; } }
		public object NewParent { get { return _newParent; } }
	}
}
