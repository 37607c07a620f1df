// Stand-in for the grid records and the data source view of the WebDataGrid framework
// (Infragistics.Web.UI.Framework.Data, Infragistics.Web.UI.GridControls; vendor library not
// available), as part 021's GridDataBot uses them: a view over the grid's data source gives its
// records, one per data item, and a grid row is bound to one record. Written from the callers in
// this repo only.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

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
