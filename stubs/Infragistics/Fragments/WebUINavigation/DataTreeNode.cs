// Stand-in for the tree node model of Infragistics.Web.UI.NavigationControls (vendor library not available):
// the nodes of a WebDataTree that a WebExplorerBar keeps its groups and items in, and the explorer bar
// item collection base. Rendering and client script are not part of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.Web.UI.NavigationControls
{
	public class DataTreeNode
	{
		private readonly DataTreeNodeCollection nodes;
		private Control templateContainer;

		public DataTreeNode()
		{
			nodes = new DataTreeNodeCollection(this);
			Enabled = true;
			Visible = true;
		}

		public string Text { get; set; }
		public string Value { get; set; }
		public string NavigateUrl { get; set; }
		public string ImageUrl { get; set; }
		public string ToolTip { get; set; }
		public string ImageToolTip { get; set; }
		public string ImageAltText { get; set; }
		public string Target { get; set; }
		public bool Selected { get; set; }
		public bool Expanded { get; set; }
		public bool Enabled { get; set; }
		public bool Visible { get; set; }
		public string CssClass { get; set; }
		public string SelectedCssClass { get; set; }
		public string ActiveCssClass { get; set; }
		public string HoverCssClass { get; set; }
		public string DisabledCssClass { get; set; }
		public Unit NodeContentsHeight { get; set; }
		public string TemplateId { get; set; }
		public ITemplate Template { get; set; }
		public bool IsUserDefinedTemplate { get; set; }
		public object DataItem { get; set; }

		public DataTreeNodeCollection Nodes { get { return nodes; } }

		public DataTreeNode ParentNode { get; internal set; }

		internal DataTreeNodeCollection OwnerCollection { get; set; }

		public bool HasChildren { get { return nodes.Count > 0; } }

		public int Index { get { return OwnerCollection == null ? -1 : OwnerCollection.IndexOf(this); } }

		public int Level { get { return ParentNode == null ? 0 : ParentNode.Level + 1; } }

		// The node's position from the root, e.g. "0.2.1".
		public string FullAddress
		{
			get
			{
				string index = Math.Max(Index, 0).ToString();
				return ParentNode == null ? index : ParentNode.FullAddress + "." + index;
			}
		}

		// The texts of the node and its parents from the root, joined by the delimiter.
		public string GetFullPath(string delimiter)
		{
			return ParentNode == null ? Text : ParentNode.GetFullPath(delimiter) + delimiter + Text;
		}

		// Instantiates the template into the node's container, once.
		public void EnsureTemplate()
		{
			if (templateContainer == null && Template != null)
			{
				templateContainer = new Control();
				Template.InstantiateIn(templateContainer);
			}
		}

		public void ClearTemplate()
		{
			templateContainer = null;
		}

		public Control FindControl(string id)
		{
			EnsureTemplate();
			return templateContainer == null ? null : templateContainer.FindControl(id);
		}
	}

	public class DataTreeNodeCollection : IEnumerable<DataTreeNode>
	{
		private readonly List<DataTreeNode> list = new List<DataTreeNode>();
		private readonly DataTreeNode owner;

		internal DataTreeNodeCollection(DataTreeNode owner)
		{
			this.owner = owner;
		}

		public int Count { get { return list.Count; } }

		public DataTreeNode this[int index] { get { return list[index]; } }

		public void Add(DataTreeNode node)
		{
			node.ParentNode = owner;
			node.OwnerCollection = this;
			list.Add(node);
		}

		public bool Remove(DataTreeNode node)
		{
			if (!list.Remove(node))
				return false;
			node.ParentNode = null;
			node.OwnerCollection = null;
			return true;
		}

		public int IndexOf(DataTreeNode node)
		{
			return list.IndexOf(node);
		}

		public IEnumerator<DataTreeNode> GetEnumerator() { return list.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
	}

	// The node tree behind a WebExplorerBar.
	public class InternalDataTree
	{
		private readonly DataTreeNode root = new DataTreeNode();

		public DataTreeNodeCollection Nodes { get { return root.Nodes; } }

		// Every node of the tree, parents before their children.
		public IEnumerable<DataTreeNode> AllNodes
		{
			get
			{
				Stack<DataTreeNode> pending = new Stack<DataTreeNode>();
				for (int i = root.Nodes.Count - 1; i >= 0; i--)
					pending.Push(root.Nodes[i]);
				while (pending.Count > 0)
				{
					DataTreeNode node = pending.Pop();
					yield return node;
					for (int i = node.Nodes.Count - 1; i >= 0; i--)
						pending.Push(node.Nodes[i]);
				}
			}
		}
	}

	/// <summary>
	/// This stub renders only the empty outer tag of WebControl, and its node tree is never written
	/// out. The library's WebExplorerBar renders its groups and items.
	/// </summary>
	public class WebExplorerBar : WebControl
	{
		private readonly InternalDataTree internalTree = new InternalDataTree();

		internal InternalDataTree InternalTree { get { return internalTree; } }
	}

	public abstract class ExplorerBarItemBaseCollection : IStateManager, IEnumerable
	{
		protected object _owner;
		private readonly List<ExplorerBarItemBase> items = new List<ExplorerBarItemBase>();
		private WebExplorerBar control;
		private bool isTrackingViewState;

		public ExplorerBarItemBase Owner { get { return _owner as ExplorerBarItemBase; } }

		internal WebExplorerBar Control
		{
			get { return control; }
			set
			{
				control = value;
				foreach (ExplorerBarItemBase item in items)
					item.Control = value;
			}
		}

		public int Count { get { return items.Count; } }

		public ExplorerBarItemBase this[int index]
		{
			get { return items[index]; }
			set
			{
				items[index].Owner = null;
				value.Owner = this;
				items[index] = value;
			}
		}

		protected void Add(ExplorerBarItemBase item)
		{
			item.Owner = this;
			item.Control = control;
			if (isTrackingViewState)
				((IStateManager)item).TrackViewState();
			items.Add(item);
		}

		public virtual bool Remove(ExplorerBarItemBase item)
		{
			if (!items.Remove(item))
				return false;
			item.Owner = null;
			return true;
		}

		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }

		bool IStateManager.IsTrackingViewState { get { return isTrackingViewState; } }

		void IStateManager.TrackViewState()
		{
			isTrackingViewState = true;
			foreach (ExplorerBarItemBase item in items)
				((IStateManager)item).TrackViewState();
		}

		object IStateManager.SaveViewState()
		{
			object[] state = new object[items.Count];
			bool any = false;
			for (int i = 0; i < items.Count; i++)
				any |= (state[i] = ((IStateManager)items[i]).SaveViewState()) != null;
			return any ? state : null;
		}

		void IStateManager.LoadViewState(object state)
		{
			object[] states = state as object[];
			if (states == null)
				return;
			for (int i = 0; i < states.Length && i < items.Count; i++)
				((IStateManager)items[i]).LoadViewState(states[i]);
		}
	}
}
