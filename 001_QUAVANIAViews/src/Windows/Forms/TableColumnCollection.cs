using System;
using System.Collections;
using System.Collections.Generic;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// The columns of a TreeTable. Every change is reported to the table before and after it
	/// happens, and raised as CollectionChanging/CollectionChanged.
	/// </summary>
	public class TableColumnCollection : CollectionBase
	{
		private TreeTable _table;

		public event TableColumnsChangeEventHandler CollectionChanging;
		public event TableColumnsChangeEventHandler CollectionChanged;

		internal TableColumnCollection(TreeTable table)
		{
			_table = table;
		}

		public TableColumn this[int index]
		{
			get { return (TableColumn)InnerList[index]; }
			set
			{
				TableColumn old = this[index];
				if (old == value)
					return;
				TableColumnsChangeEventArgs e = new TableColumnsChangeEventArgs(old, value);
				OnChanging(e);
				InnerList[index] = value;
				OnChanged(e);
			}
		}

		public int Add(TableColumn column)
		{
			AddRange(new TableColumn[] { column });
			return InnerList.Count - 1;
		}

		public void AddRange(TableColumn[] columns)
		{
			TableColumnsChangeEventArgs e = new TableColumnsChangeEventArgs(TableColumnsChangeAction.ColumnsAdded, columns);
			OnChanging(e);
			InnerList.AddRange(columns);
			OnChanged(e);
		}

		public void Insert(int index, TableColumn column)
		{
			TableColumnsChangeEventArgs e = new TableColumnsChangeEventArgs(TableColumnsChangeAction.ColumnsAdded, new TableColumn[] { column });
			OnChanging(e);
			InnerList.Insert(index, column);
			OnChanged(e);
		}

		public void Remove(TableColumn column)
		{
			if (!InnerList.Contains(column))
				return;
			TableColumnsChangeEventArgs e = new TableColumnsChangeEventArgs(TableColumnsChangeAction.ColumnsRemoved, new TableColumn[] { column });
			OnChanging(e);
			InnerList.Remove(column);
			OnChanged(e);
		}

		public new void RemoveAt(int index)
		{
			Remove(this[index]);
		}

		public new void Clear()
		{
			TableColumn[] columns = new TableColumn[InnerList.Count];
			InnerList.CopyTo(columns, 0);
			TableColumnsChangeEventArgs e = new TableColumnsChangeEventArgs(TableColumnsChangeAction.ColumnsCleared, columns);
			OnChanging(e);
			InnerList.Clear();
			OnChanged(e);
		}

		public bool Contains(TableColumn column)
		{
			return InnerList.Contains(column);
		}

		public int IndexOf(TableColumn column)
		{
			return InnerList.IndexOf(column);
		}

		public void CopyTo(TableColumn[] array, int index)
		{
			InnerList.CopyTo(array, index);
		}

		/// <summary>
		/// The columns whose MappingName is name, in column order.
		/// </summary>
		public TableColumn[] FindColumnsByMappingName(string name)
		{
			List<TableColumn> list = new List<TableColumn>();
			foreach (TableColumn column in InnerList)
			{
				if (column.MappingName == name)
					list.Add(column);
			}
			return list.ToArray();
		}

		/// <summary>
		/// Moves the column at index so that it stands before the column that was at destination.
		/// </summary>
		public void Move(int index, int destination)
		{
			Move(new List<int>(new int[] { index }), destination);
		}

		/// <summary>
		/// Moves the columns at the indexes, kept in their order, so that they stand before the
		/// column that was at destination.
		/// </summary>
		public void Move(List<int> indexes, int destination)
		{
			TableColumnsChangeEventArgs e = new TableColumnsChangeEventArgs(TableColumnsChangeAction.ColumnMoved, new TableColumn[0]);
			OnChanging(e);
			List<int> sorted = new List<int>(indexes);
			sorted.Sort();
			TableColumn anchor = destination < InnerList.Count ? (TableColumn)InnerList[destination] : null;
			List<TableColumn> moved = new List<TableColumn>();
			foreach (int i in sorted)
				moved.Add((TableColumn)InnerList[i]);
			foreach (TableColumn column in moved)
				InnerList.Remove(column);
			int insertAt = anchor != null && InnerList.Contains(anchor) ? InnerList.IndexOf(anchor) : InnerList.Count;
			InnerList.InsertRange(insertAt, moved);
			OnChanged(e);
		}

		/// <summary>
		/// Puts the columns of each column group of the table next to each other again, after
		/// the first column of the group, in the group's order.
		/// </summary>
		public void ReArrangeColumnsToGroups()
		{
			if (_table == null)
				return;
			foreach (List<int> group in _table.ColumnGroups)
			{
				if (group.Count < 2 || group[0] >= InnerList.Count)
					continue;
				List<TableColumn> columns = new List<TableColumn>();
				foreach (int index in group)
				{
					if (index < InnerList.Count)
						columns.Add((TableColumn)InnerList[index]);
				}
				for (int i = 1; i < columns.Count; i++)
				{
					int from = InnerList.IndexOf(columns[i]);
					int to = InnerList.IndexOf(columns[i - 1]) + 1;
					if (from != to)
						Move(from, to);
				}
			}
		}

		private void OnChanging(TableColumnsChangeEventArgs e)
		{
			if (_table != null)
				_table.ColumnCollectionChanging(e);
			if (CollectionChanging != null)
				CollectionChanging(this, e);
		}

		private void OnChanged(TableColumnsChangeEventArgs e)
		{
			if (_table != null)
				_table.ColumnCollectionChanged(e);
			if (CollectionChanged != null)
				CollectionChanged(this, e);
		}
	}
}
