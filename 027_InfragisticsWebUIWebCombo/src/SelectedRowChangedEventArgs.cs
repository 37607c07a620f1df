using System;
using WebUI = Infragistics.WebUI;
namespace Infragistics.WebUI.WebCombo
{
	/// <summary>
	/// SelectedRowChangedEventArgs class. This event is raised when the selected row changes at runtime,
	/// </summary>
	public class SelectedRowChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Returns the selected row
		/// </summary>
		public WebUI.UltraWebGrid.UltraGridRow Row
		{
			get
			{
				return _row;
			}
		}

		/// <summary>
		/// Returns the selected cell
		/// </summary>
		public WebUI.UltraWebGrid.UltraGridCell Cell
		{
			get
			{
				return _cell;
			}
		}

		/// <summary>
		/// Either field may be null; both are set only by the internal constructor and are
		/// read-only to handlers.
		/// </summary>
		private WebUI.UltraWebGrid.UltraGridRow _row = null;
		private WebUI.UltraWebGrid.UltraGridCell _cell = null;

		/// <summary>
		/// Only the combo's own assembly can create these args, so handlers always get the row and
		/// cell the combo passed in.
		/// </summary>
		internal SelectedRowChangedEventArgs( WebUI.UltraWebGrid.UltraGridRow row, WebUI.UltraWebGrid.UltraGridCell cell)
		{
			_row = row;
			_cell = cell;
		}
	}
}
