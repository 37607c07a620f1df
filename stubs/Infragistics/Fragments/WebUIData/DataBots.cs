// Stand-in for the data binding layer of the Infragistics.Web.UI framework (vendor library not available):
// the data binding bots read a data source (data source control, list source, enumerable, hierarchical
// source, site map, DataSet) and let the control's binding manager make one web object per data item,
// filled through the control's data binding (item field -> object property).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.Web.UI
{
	using Infragistics.Web.UI.Framework.Data;

	// Which fields of a data item fill which properties of the object bound to it; a binding applies to
	// the items of one data member at one depth (-1 and "" for any).
	public class DataBinding
	{
		private readonly Dictionary<string, string> fields = new Dictionary<string, string>();

		public DataBinding()
		{
			Depth = -1;
			DataMember = string.Empty;
		}

		public int Depth { get; set; }

		public string DataMember { get; set; }

		// The field of the item that fills the object property; "#Name" stands for the item's own name
		// (the node name of hierarchical data).
		protected string GetField(string property) { string field; return fields.TryGetValue(property, out field) ? field : null; }

		protected void SetField(string property, string field) { fields[property] = field; }

		// Fills the object's properties from the item's fields.
		public virtual void Apply(IDataObject target, object dataItem)
		{
			target.DataItem = dataItem;
			foreach (KeyValuePair<string, string> entry in fields)
			{
				if (string.IsNullOrEmpty(entry.Value))
					continue;
				PropertyInfo property = target.GetType().GetProperty(entry.Key);
				if (property == null || !property.CanWrite)
					continue;
				object value = entry.Value == "#Name" ? NameOf(dataItem) : DataBinder.Eval(dataItem, entry.Value);
				if (value == null || value == DBNull.Value)
					continue;
				property.SetValue(target, DataBot.ChangeType(value, property.PropertyType), null);
			}
		}

		private static object NameOf(object dataItem)
		{
			IHierarchyData hierarchy = dataItem as IHierarchyData;
			if (hierarchy != null)
				return hierarchy.ToString();
			INavigateUIData navigate = dataItem as INavigateUIData;
			return navigate != null ? navigate.Name : Convert.ToString(dataItem, CultureInfo.CurrentCulture);
		}
	}

	public class DataBindingCollection : Collection<DataBinding>
	{
	}
}

namespace Infragistics.Web.UI.Framework.Data
{
	public enum DataSourceType
	{
		Unknown,
		DataSourceObject,
		IListSource,
		IEnumerable,
		IHierarchicalEnumerable,
		IHierarchicalDataSource,
		INavigateUIData,
		DataSet
	}

	// An object a data item is bound into (a drop-down item, an image, a node).
	public interface IDataObject
	{
		object DataItem { get; set; }
	}

	// A data object that has child objects.
	public interface IHierarchicalDataObject : IDataObject
	{
	}

	// The control side of data binding.
	public interface IDataBoundControl
	{
		void ClearDataItems();
		DataSourceSelectArguments CreateDataSourceSelectArguments();
	}

	public abstract class DataBot
	{
		private readonly WebControl control;
		private readonly object dataSource;
		private readonly DataBindingManager manager;

		protected DataBot(WebControl control, object dataSource, DataBindingManager manager)
		{
			this.control = control;
			this.dataSource = dataSource;
			this.manager = manager;
		}

		protected WebControl Control { get { return control; } }
		protected object DataSource { get { return dataSource; } }
		protected DataBindingManager Manager { get { return manager; } }

		public abstract void DataBind();

		public static DataSourceType AnalyzeDataSource(object dataSource)
		{
			if (dataSource is DataSet)
				return DataSourceType.DataSet;
			if (dataSource is IHierarchicalDataSource)
				return DataSourceType.IHierarchicalDataSource;
			if (dataSource is IDataSource)
				return DataSourceType.DataSourceObject;
			if (dataSource is IHierarchicalEnumerable)
				return DataSourceType.IHierarchicalEnumerable;
			if (dataSource is INavigateUIData)
				return DataSourceType.INavigateUIData;
			if (dataSource is IListSource)
				return DataSourceType.IListSource;
			if (dataSource is IEnumerable)
				return DataSourceType.IEnumerable;
			return DataSourceType.Unknown;
		}

		// The value as the type of the property it fills.
		public static object ChangeType(object value, Type type)
		{
			if (value == null || value == DBNull.Value)
				return null;
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			if (target.IsInstanceOfType(value))
				return value;
			if (target.IsEnum)
				return value is string ? Enum.Parse(target, (string)value, true) : Enum.ToObject(target, value);
			if (target == typeof(string))
				return Convert.ToString(value, CultureInfo.CurrentCulture);
			return Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
		}

		// Makes and fills one object per item in the collection the manager gives for the parent.
		protected void BindItems(IEnumerable items, IDataObject parent, int depth)
		{
			if (items == null)
				return;
			IList collection = manager.CreateCollection(parent);
			DataBinding binding = manager.GetDefaultBinding();
			foreach (object item in items)
			{
				IDataObject target = manager.CreateWebObject(collection);
				if (target == null)
					continue;
				if (binding != null)
					binding.Apply(target, item);
				else
					target.DataItem = item;
				manager.OnItemBound(target);
				IEnumerable children = ChildrenOf(item);
				if (children != null && (manager.MaxDataBindDepth < 0 || depth < manager.MaxDataBindDepth))
					BindItems(children, target, depth + 1);
			}
		}

		// The children of a hierarchical item, or null.
		protected virtual IEnumerable ChildrenOf(object item)
		{
			return null;
		}
	}

	// A data source control: its view's selected rows.
	public class DSDataBot : DataBot
	{
		public DSDataBot(WebControl control, object dataSource, DataBindingManager manager) : base(control, dataSource, manager) { }

		public override void DataBind()
		{
			DataSourceView view = ((IDataSource)DataSource).GetView(string.Empty);
			view.Select(Manager.CreateDataSourceSelectArguments(), data => BindItems(data, null, 0));
		}
	}

	// A list source (DataTable, DataView, ...): its rows.
	public class FlatDataBot : DataBot
	{
		public FlatDataBot(WebControl control, object dataSource, DataBindingManager manager) : base(control, dataSource, manager) { }

		public override void DataBind()
		{
			BindItems(((IListSource)DataSource).GetList(), null, 0);
		}
	}

	public class EnumDataBot : DataBot
	{
		public EnumDataBot(WebControl control, IEnumerable dataSource, DataBindingManager manager) : base(control, dataSource, manager) { }

		public override void DataBind()
		{
			BindItems((IEnumerable)DataSource, null, 0);
		}
	}

	// Hierarchical data (a hierarchical data source, hierarchical items or a site map node): items and their children.
	public class HierarchicalDataBot : DataBot
	{
		public HierarchicalDataBot(WebControl control, object dataSource, DataBindingManager manager) : base(control, dataSource, manager) { }

		public override void DataBind()
		{
			IHierarchicalDataSource source = DataSource as IHierarchicalDataSource;
			if (source != null)
				BindItems(source.GetHierarchicalView(string.Empty).Select(), null, 0);
			else if (DataSource is INavigateUIData && !(DataSource is IEnumerable))
				BindItems(new[] { DataSource }, null, 0);
			else
				BindItems((IEnumerable)DataSource, null, 0);
		}

		protected override IEnumerable ChildrenOf(object item)
		{
			IHierarchyData data = item as IHierarchyData;
			return data != null && data.HasChildren ? data.GetChildren() : null;
		}
	}

	// A DataSet: the rows of its first table, each with its child rows through the table's relations.
	public class DataSetDataBot : DataBot
	{
		public DataSetDataBot(WebControl control, object dataSource, DataBindingManager manager) : base(control, dataSource, manager) { }

		public override void DataBind()
		{
			DataSet set = (DataSet)DataSource;
			if (set.Tables.Count > 0)
				BindItems(set.Tables[0].DefaultView, null, 0);
		}

		protected override IEnumerable ChildrenOf(object item)
		{
			DataRowView row = item as DataRowView;
			if (row == null || row.DataView.Table.ChildRelations.Count == 0)
				return null;
			return row.CreateChildView(row.DataView.Table.ChildRelations[0]);
		}
	}

	// Plain items bound by a hierarchical control: one level.
	public class EnumHierarchicalDataBot : DataBot
	{
		public EnumHierarchicalDataBot(WebControl control, object dataSource, DataBindingManager manager) : base(control, dataSource, manager) { }

		public override void DataBind()
		{
			BindItems((IEnumerable)DataSource, null, 0);
		}
	}
}

namespace Infragistics.Web.UI.NavigationControls
{
	using Infragistics.Web.UI.Framework.Data;

	// The binding of a navigation item: its text, tooltip and url fields.
	public class NavItemBinding : DataBinding
	{
		public string TextField { get { return GetField("Text"); } set { SetField("Text", value); } }
		public string ToolTipField { get { return GetField("ToolTip"); } set { SetField("ToolTip", value); } }
		public string NavigateUrlFields { get { return GetField("NavigateUrl"); } set { SetField("NavigateUrl", value); } }
	}
}
