// Stand-in for the grid records and the data source view of the WebDataGrid framework
// (Infragistics.Web.UI.Framework.Data, Infragistics.Web.UI.GridControls; vendor library not
// available), as part 021's GridDataBot and EditingCore use them: a view over the grid's data source
// gives its records, one per data item, and a grid row is bound to one record; the view inserts,
// updates and deletes through the data source control's own view, or in a DataTable (rows found by
// their key values). Written from the callers in this repo only.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.Web.UI.Framework.Data
{
	// One item of a data source (a row of a table, an object of a list).
	public class DataRecord
	{
		private readonly object dataItem;

		public DataRecord(object dataItem)
		{
			this.dataItem = dataItem;
		}

		public object DataItem { get { return dataItem; } }

		public string[] GetFieldNames()
		{
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(dataItem);
			string[] names = new string[properties.Count];
			for (int i = 0; i < names.Length; i++)
				names[i] = properties[i].Name;
			return names;
		}

		// The value of the item's field, or null when it has no such field.
		public object GetValue(string fieldName)
		{
			PropertyDescriptor property = TypeDescriptor.GetProperties(dataItem).Find(fieldName, true);
			return property == null ? null : property.GetValue(dataItem);
		}

		public System.Type GetFieldType(string fieldName)
		{
			PropertyDescriptor property = TypeDescriptor.GetProperties(dataItem).Find(fieldName, true);
			return property == null ? null : property.PropertyType;
		}
	}

	// Reads the records of a data source.
	public class DataSourceAdapter
	{
		private readonly object source;
		private readonly string dataMember;
		private List<DataRecord> records;

		public DataSourceAdapter(object source, string dataMember)
		{
			this.source = source;
			this.dataMember = dataMember;
		}

		public object Source { get { return source; } }

		// How the data source control names the parameter of a field's old value ("original_{0}").
		public string OldValuesParameterFormatString
		{
			get
			{
				SqlDataSource sql = source as SqlDataSource;
				if (sql != null)
					return sql.OldValuesParameterFormatString;
				ObjectDataSource objects = source as ObjectDataSource;
				return objects == null ? null : objects.OldValuesParameterFormatString;
			}
		}

		// The data source control's view, when the source is a data source control.
		internal DataSourceView ControlView
		{
			get { IDataSource control = source as IDataSource; return control == null ? null : control.GetView(dataMember ?? string.Empty); }
		}

		// The table the items are rows of, when the source is a table (or a set, or a view of one).
		internal DataTable Table
		{
			get
			{
				DataSet set = source as DataSet;
				if (set != null)
					return string.IsNullOrEmpty(dataMember) ? (set.Tables.Count > 0 ? set.Tables[0] : null) : set.Tables[dataMember];
				DataView view = source as DataView;
				return view != null ? view.Table : source as DataTable;
			}
		}
		// The records of the source, in its order; null when there is no source.
		public IList<DataRecord> Records
		{
			get
			{
				if (records == null && source != null)
				{
					records = new List<DataRecord>();
					foreach (object item in Items())
						records.Add(new DataRecord(item));
				}
				return records;
			}
		}

		private IEnumerable Items()
		{
			object data = source;
			DataSourceView controlView = ControlView;
			if (controlView != null)
				controlView.Select(DataSourceSelectArguments.Empty, selected => data = selected);
			DataSet set = data as DataSet;
			if (set != null)
				data = string.IsNullOrEmpty(dataMember) ? (set.Tables.Count > 0 ? set.Tables[0] : null) : set.Tables[dataMember];
			IListSource list = data as IListSource;
			if (list != null)
				data = list.GetList();
			return data as IEnumerable ?? new object[0];
		}
	}

	// A view over a control's data source.
	public class DataSourceObjectView
	{
		private readonly DataSourceAdapter adapter;

		public DataSourceObjectView(object dataSource, string dataMember)
		{
			adapter = new DataSourceAdapter(dataSource, dataMember);
		}

		public DataSourceAdapter DataAdapter { get { return adapter; } }

		public bool CanInsert { get { DataSourceView view = adapter.ControlView; return view != null ? view.CanInsert : adapter.Table != null; } }

		public bool CanUpdate { get { DataSourceView view = adapter.ControlView; return view != null ? view.CanUpdate : adapter.Table != null; } }

		public bool CanDelete { get { DataSourceView view = adapter.ControlView; return view != null ? view.CanDelete : adapter.Table != null; } }

		// The parameters the data source control declares for each operation (none for a table).
		public ParameterCollection InsertParameters { get { return Parameters("Insert"); } }

		public ParameterCollection UpdateParameters { get { return Parameters("Update"); } }

		public ParameterCollection DeleteParameters { get { return Parameters("Delete"); } }

		private ParameterCollection Parameters(string operation)
		{
			SqlDataSourceView sql = adapter.ControlView as SqlDataSourceView;
			if (sql != null)
				return operation == "Insert" ? sql.InsertParameters : operation == "Update" ? sql.UpdateParameters : sql.DeleteParameters;
			ObjectDataSourceView objects = adapter.ControlView as ObjectDataSourceView;
			if (objects != null)
				return operation == "Insert" ? objects.InsertParameters : operation == "Update" ? objects.UpdateParameters : objects.DeleteParameters;
			return new ParameterCollection();
		}

		public void Insert(IDictionary values, DataSourceViewOperationCallback callback)
		{
			DataSourceView view = adapter.ControlView;
			if (view != null)
			{
				view.Insert(values, callback);
				return;
			}
			Run(callback, () =>
			{
				DataTable table = adapter.Table;
				DataRow row = table.NewRow();
				Fill(row, values);
				table.Rows.Add(row);
			});
		}

		public void Update(object dataItem, IDictionary keys, IDictionary values, IDictionary oldValues, DataSourceViewOperationCallback callback)
		{
			DataSourceView view = adapter.ControlView;
			if (view != null)
			{
				view.Update(keys, values, oldValues, callback);
				return;
			}
			Run(callback, () => Fill(Find(keys), values));
		}

		public void Delete(IDictionary keys, IDictionary oldValues, DataSourceViewOperationCallback callback)
		{
			DataSourceView view = adapter.ControlView;
			if (view != null)
			{
				view.Delete(keys, oldValues, callback);
				return;
			}
			Run(callback, () => Find(keys).Delete());
		}

		// Runs the change on the table; the callback learns the rows affected or the error, and an
		// error it does not handle is thrown (as a data source view does).
		private static void Run(DataSourceViewOperationCallback callback, System.Action change)
		{
			try
			{
				change();
			}
			catch (System.Exception ex)
			{
				if (callback == null || !callback(0, ex))
					throw;
				return;
			}
			if (callback != null)
				callback(1, null);
		}

		private static void Fill(DataRow row, IDictionary values)
		{
			foreach (DictionaryEntry entry in values)
			{
				DataColumn column = row.Table.Columns[(string)entry.Key];
				if (column != null && !column.AutoIncrement)
					row[column] = entry.Value == null ? System.DBNull.Value : DataBot.ChangeType(entry.Value, column.DataType);
			}
		}

		// The row of the table whose key columns hold the key values.
		private DataRow Find(IDictionary keys)
		{
			foreach (DataRow row in adapter.Table.Rows)
			{
				if (row.RowState == DataRowState.Deleted)
					continue;
				bool match = true;
				foreach (DictionaryEntry key in keys)
					match &= string.Equals(System.Convert.ToString(row[(string)key.Key], System.Globalization.CultureInfo.InvariantCulture),
						System.Convert.ToString(key.Value, System.Globalization.CultureInfo.InvariantCulture));
				if (match)
					return row;
			}
			throw new System.Data.RowNotInTableException();
		}
	}
}

namespace Infragistics.Web.UI.GridControls
{
	using Infragistics.Web.UI.Framework.Data;

	// A row of a grid bound to a record of its data source.
	public class ControlDataRecord
	{
		public DataRecord DataSourceRecord { get; set; }
	}

	public abstract partial class BaseGrid
	{
		public object DataSource { get; set; }

		public string DataMember { get; set; }

		// The view over the grid's data source.
		public DataSourceObjectView GetDataView()
		{
			return new DataSourceObjectView(DataSource, DataMember);
		}
	}
}
