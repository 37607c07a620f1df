using System;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// The rows a TreeTable shows, as seen by the controls that draw beside it (the gantt sheets):
	/// their count, heights, values and selection, with a change event.
	/// </summary>
	public interface IRowController
	{
		event RowControllerChangeEventHandler RowControllerChanged;

		int RowCount { get; }
		int CurrentRow { get; set; }
		int FirstVisibleRow { get; set; }
		bool FirstVisibleRowAdjusting { get; set; }
		bool SelectionAdjusting { get; set; }

		int GetRowHeight(int row);
		void SetRowHeight(int row, int height);
		object GetValueAt(int index);
		int IndexOfRow(object row);

		bool IsSelected(int row);
		void AddSelectionInterval(int index0, int index1);
		void RemoveSelectionInterval(int index0, int index1);
		void SetSelectionInterval(int index0, int index1);
	}
}
