using System;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// The tree model as a TreeTable shows it. It forwards the calls and the change events of
	/// the model it wraps; with no model it is an empty tree.
	/// </summary>
	public class TreeModelView : ITreeModel
	{
		private ITreeModel _model;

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
				if (_model != null)
					_model.TreeModelChanged += new TreeModelChangeEventHandler(ModelChanged);
			}
		}

		private void ModelChanged(object sender, TreeModelChangeEventArgs e)
		{
			if (TreeModelChanged != null)
				TreeModelChanged(this, e);
		}

		public bool Contains(object node)
		{
			return _model != null && _model.Contains(node);
		}

		public object GetChild(object node, int index)
		{
			return _model.GetChild(node, index);
		}

		public int GetChildCount(object node)
		{
			return _model == null ? 0 : _model.GetChildCount(node);
		}

		public int GetIndexOfChild(object node, object child)
		{
			return _model == null ? -1 : _model.GetIndexOfChild(node, child);
		}

		public object GetParent(object node)
		{
			return (_model == null || node == null) ? null : _model.GetParent(node);
		}

		public bool IsLeaf(object node)
		{
			return _model == null || _model.IsLeaf(node);
		}
	}
}
