using System;
using System.Collections;
using System.Collections.Generic;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// Orders nodes by the values of the sorted columns, the first column first; a column's
	/// SortComparer, when set, compares its values.
	/// </summary>
	internal class TableColumnComparer : IComparer
	{
		private TableColumn[] _columns;

		internal TableColumnComparer(List<TableColumn> columns)
		{
			_columns = columns.ToArray();
		}

		public int Compare(object x, object y)
		{
			foreach (TableColumn column in _columns)
			{
				object vx = column.GetNodeValue(x);
				object vy = column.GetNodeValue(y);
				int result = column.SortComparer != null ? column.SortComparer.Compare(vx, vy) : Comparer.Default.Compare(vx, vy);
				if (result != 0)
					return column.SorteDescending ? -result : result;
			}
			return 0;
		}
	}
}
