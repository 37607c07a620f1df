using System;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// Kind of change reported by a row controller.
	/// </summary>
	public enum RowControllerAction
	{
		Change,
		Add,
		Delete,
		SelectionChanged,
		FirstVisibleRowChanged,
		RowHeightChanged,
		RowsDeserialized,
		// Other names the files use for the same actions.
		RowChanged = Change,
		RowInserted = Add,
		RowRemoved = Delete
	}

	public delegate void RowControllerChangeEventHandler(object sender, RowControllerChangeEventArgs e);

	/// <summary>
	/// Describes a change of the rows of a row controller.
	/// </summary>
	public class RowControllerChangeEventArgs : EventArgs
	{
		private RowControllerAction _action;
		private int _index = -1;
		private int _count;
		private int _height = -1;

		/// <summary>
		/// Every row may have changed: the rows are read again.
		/// </summary>
		public RowControllerChangeEventArgs()
		{
			_action = RowControllerAction.RowsDeserialized;
		}

		public RowControllerChangeEventArgs(RowControllerAction action)
		{
			_action = action;
		}

		public RowControllerChangeEventArgs(RowControllerAction action, int index)
			: this(action, index, 1)
		{
		}

		public RowControllerChangeEventArgs(RowControllerAction action, int index, int count)
		{
			_action = action;
			_index = index;
			_count = count;
		}

		/// <summary>
		/// The first visible row changed to index.
		/// </summary>
		public RowControllerChangeEventArgs(int firstVisibleRow)
		{
			_action = RowControllerAction.FirstVisibleRowChanged;
			_index = firstVisibleRow;
		}

		/// <summary>
		/// The height of the row index changed to height.
		/// </summary>
		public RowControllerChangeEventArgs(int index, int height)
		{
			_action = RowControllerAction.RowHeightChanged;
			_index = index;
			_count = 1;
			_height = height;
		}

		public RowControllerAction Action { get { return _action; } }
		public int Row { get { return _index; } }
		public int RowCount { get { return _count; } }
		public int Height { get { return _height; } }
	}
}
