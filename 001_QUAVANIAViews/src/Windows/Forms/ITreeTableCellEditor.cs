using System;
using System.Windows.Forms;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// Edits the value of a TreeTable cell in place.
	/// </summary>
	public interface ITreeTableCellEditor
	{
		/// <summary>
		/// Raised when the editor wants editing to stop.
		/// </summary>
		event EventHandler EditingStopped;

		/// <summary>
		/// Raised when the editor wants its value written to the cell.
		/// </summary>
		event EventHandler EditingValidated;

		Control GetEditorControl(TreeTable table, object value, bool isSelected, int row, int column);

		object Value { get; }

		void ValidateEditing();

		void StopEditing();
	}
}
