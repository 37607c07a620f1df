using System;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// Describes a change of the selected rows of a table: the rows from FirstIndex to LastIndex
	/// may have changed state.
	/// </summary>
	public class TableSelectionChangedEventArgs : EventArgs
	{
		private int _firstIndex;
		private int _lastIndex;
		private bool _isAdjusting;

		public TableSelectionChangedEventArgs(int firstIndex, int lastIndex, bool isAdjusting)
		{
			_firstIndex = firstIndex;
			_lastIndex = lastIndex;
			_isAdjusting = isAdjusting;
		}

		public int FirstIndex { get { return _firstIndex; } }
		public int LastIndex { get { return _lastIndex; } }
		public bool IsAdjusting { get { return _isAdjusting; } }
	}
}
