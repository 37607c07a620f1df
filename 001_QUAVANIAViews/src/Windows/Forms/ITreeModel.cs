using System;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// A hierarchy of nodes shown by a TreeTable. The null node stands for the invisible root.
	/// </summary>
	public interface ITreeModel
	{
		event TreeModelChangeEventHandler TreeModelChanged;

		bool Contains(object node);
		object GetChild(object node, int index);
		int GetChildCount(object node);
		int GetIndexOfChild(object node, object child);
		object GetParent(object node);
		bool IsLeaf(object node);
	}
}
