using System;
using System.ComponentModel;

namespace QUAVANIA.Views.Windows.Forms
{
	public delegate void NodeStateChangeEventHandler(object sender, NodeStateChangeEventArgs e);

	/// <summary>
	/// Raised before and after a node of a TreeTable expands or collapses.
	/// </summary>
	public class NodeStateChangeEventArgs : CancelEventArgs
	{
		private object _node;
		private bool _expanded;

		public NodeStateChangeEventArgs(object node, bool expanded)
		{
			_node = node;
			_expanded = expanded;
		}

		public object Node { get { return _node; } }

		/// <summary>
		/// True when the node expands, false when it collapses.
		/// </summary>
		public bool Expanded { get { return _expanded; } }
	}
}
