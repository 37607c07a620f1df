using System;
using System.Collections.Generic;

namespace QUAVANIA.Views.Windows.Forms
{
    /// <summary>
    /// A utility class for ITreeModel interface operations.
    /// </summary>
    public sealed class TreeModelUtil
    {
	private TreeModelUtil()
	{
	}

	/// <summary>
	/// Gets the first object that is an ancestor of both node1 and node2.
	/// </summary>
	/// <param name="model"></param>
	/// <param name="node1"></param>
	/// <param name="node2"></param>
	/// <returns>An object that is an ancestor of both node1 and node2.</returns>
	public static object GetCommonAncestor(ITreeModel model, object node1, object node2)
	{
	    if (node1 == node2)
		return node1;
	    if (node1 != null && node2 != null) {
		Internal.Collections.HashSet ancestors = new Internal.Collections.HashSet();
		ancestors.Add(node1);
		node1 = model.GetParent(node1);
		// If node2 is an ancestor of node1 it is returned as soon as the walk reaches it.
		// Otherwise node1's whole chain is collected first.
		while (node1 != null) {
		    if (node1 == node2)
			return node1;
		    ancestors.Add(node1);
		    node1 = model.GetParent(node1);
		}
		// node2 itself is not checked against the set, because the walk starts at node2's parent.
		node2 = model.GetParent(node2);
		while (node2 != null) {
		    if (ancestors.Contains(node2))
			return node2;
		    node2 = model.GetParent(node2);
		}
	    }
	    return null;
	}

	/// <summary>
	/// Gets how deeply nested node is within the tree.
	/// </summary>
	/// <param name="model"></param>
	/// <param name="node"></param>
	/// <returns>An integer representing how deeply nested node is within the tree.</returns>
	public static int GetDepth(ITreeModel model, object node)
	{
	    int depth = 0;
	    while (model.GetParent(node) != null) {
		node = model.GetParent(node);
		++depth;
	    }
	    return depth;
	}

	/// <summary>
	/// Gets the first child of the specified node.
	/// </summary>
	/// <param name="model"></param>
	/// <param name="node"></param>
	/// <returns>An object that is the first child of the specified node.</returns>
	public static object GetFirstChild(ITreeModel model, object node)
	{
	    if (model.GetChildCount(node) != 0)
		return model.GetChild(node, 0);
	    return null;
	}

	/// <summary>
	/// Gets the last child of the specified node.
	/// </summary>
	/// <param name="model"></param>
	/// <param name="node"></param>
	/// <returns>An object that is the last child of the specified node.</returns>
	public static object GetLastChild(ITreeModel model, object node)
	{
	    int count = model.GetChildCount(node);
	    if (count != 0)
		return model.GetChild(node, count - 1);
	    return null;
	}

	/// <summary>
	/// Gets the sibling that comes after the specified node.
	/// </summary>
	/// <param name="model"></param>
	/// <param name="node"></param>
	/// <returns>An object that represents the next sibling of the specified node.</returns>
	public static object GetSibling(ITreeModel model, object node)
	{
	    // A root has a null parent, and the index lookup then runs against the null parent.
	    object parent = model.GetParent(node);
	    int idx = model.GetIndexOfChild(parent, node);
	    if (idx + 1 >= model.GetChildCount(parent))
		return null;
	    return model.GetChild(parent, idx + 1);
	}

	/// <summary>
	/// Gets the number of children in the tree.
	/// </summary>
	/// <param name="model"></param>
	/// <param name="node"></param>
	/// <returns>An integer representing the number of children in the tree.</returns>
	public static int GetTotalChildCount(ITreeModel model, object node)
	{
	    int count = model.GetChildCount(node);
	    int num = count;
	    for (int i = 0; i < num; ++i) {
		object child = model.GetChild(node, i);
		count += GetTotalChildCount(model, child);
	    }
	    return count;
	}

	/// <summary>
	/// Gets the sibling of the specified node that is located above the node.
	/// </summary>
	/// <param name="model"></param>
	/// <param name="node"></param>
	/// <returns></returns>
	public static object GetUpSibling(ITreeModel model, object node)
	{
	    object parent = model.GetParent(node);
	    int idx = model.GetIndexOfChild(parent, node);
	    // Index 0 means a first child with nothing above it. A negative result from
	    // GetIndexOfChild also has no sibling above it.
	    if (idx <= 0)
		return null;
	    return model.GetChild(parent, idx - 1);
	}

	/// <summary>
	/// Returns a value that indicates whether two nodes are related in a parent-child relationship.
	/// </summary>
	/// <param name="model"></param>
	/// <param name="parent"></param>
	/// <param name="node"></param>
	/// <returns>true if node is an ancestor of parent; otherwise, false.</returns>
	public static bool IsAnAncestor(ITreeModel model, object parent, object node)
	{
	    if (parent == null || node == null)
		return false;
	    // A node is never its own ancestor. The test is true when parent equals any node on the
	    // chain above node.
	    node = model.GetParent(node);
	    if (parent != node) {
		while (node != null) {
		    node = model.GetParent(node);
		    if (node == parent)
			return true;
		}
		return false;
	    }
	    return true;
	}

    }
}
