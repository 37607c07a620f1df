/*
 * Carries the details of a change to a table's column set to event handlers. It describes either
 * an action applied to a group of columns or one column replaced by another, and exposes the
 * values through read-only properties.
 */
using System;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// Describes a change of a table's column set.
	/// </summary>
	public class TableColumnsChangeEventArgs : EventArgs
	{
		private TableColumnsChangeAction _action;
		private TableColumn[] _columns;
		private TableColumn _oldColumn;
		private TableColumn _newColumn;

		public TableColumnsChangeEventArgs(TableColumnsChangeAction action, TableColumn[] columns)
		{
			_action = action;
			_columns = columns;
		}

		/// <summary>
		/// A replacement always reports ColumnReplaced with an empty Columns array, so handlers can
		/// loop over Columns without a null check. OldColumn and NewColumn stay null when the other
		/// constructor is used.
		/// </summary>
		public TableColumnsChangeEventArgs(TableColumn oldColumn, TableColumn newColumn)
		{
			_action = TableColumnsChangeAction.ColumnReplaced;
			_oldColumn = oldColumn;
			_newColumn = newColumn;
			_columns = new TableColumn[0];
		}

		public TableColumnsChangeAction Action { get { return _action; } }
		public TableColumn[] Columns { get { return _columns; } }
		public TableColumn OldColumn { get { return _oldColumn; } }
		public TableColumn NewColumn { get { return _newColumn; } }
	}
}
