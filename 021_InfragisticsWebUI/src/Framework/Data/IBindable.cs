#region Using directives
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Web.UI;
using System.Web;
using System.Web.UI.WebControls;
using Infragistics.Web.UI;
using System.Security.Permissions;
using System.Data;
#endregion //Using Directives

namespace Infragistics.Web.UI.Framework.Data
{
	#region DataBindingManager
	/// <summary>
	/// This class forms the base class for all the Data Binding Manager objects.
	/// </summary>
	[PersistenceMode(PersistenceMode.InnerProperty)]
	public abstract class DataBindingManager : ObjectBase
	{
		/// <summary>
		/// The control passed in is later cast to IDataBoundControl, both when binding and when
		/// building select arguments.
		/// </summary>
		public DataBindingManager(WebControl control)
		{
			_control = control;
		}

		#region DataBind

		/// <summary>
		/// Binds a data source to the control
		/// </summary>
		/// <param name="dataSource">The source object that contains the data to be bound</param>
		public virtual void DataBind(object dataSource)
		{
			// A null source leaves the existing items and bindings untouched. The order after that
			// matters: items are cleared only once a bot exists, the default bindings are filled
			// in, and then the bot binds.
			if (dataSource == null) return;

			_dataSource = dataSource;

			// figure out what data source type we're dealing with
			_dataSourceType = DataBot.AnalyzeDataSource(_dataSource);

			// create the data binding bot based on the data source type
			DataBot bot = CreateDataBindingBot(_control, dataSource, this._dataSourceType);
			// Thrown when the source type has no matching bot. The control's items are not cleared
			// in that case.
			if (bot == null)
				throw new InvalidOperationException(SR.GetString("DataBot_UnknownDataSourceType", _control.ID));

			// get rid of existing items
			IDataBoundControl boundControl = _control as IDataBoundControl;

			boundControl.ClearDataItems();

			// pre-populate the bindings collection if necessary
			PopulateDataBindings();

			// do the actual data binding
			bot.DataBind();
		}

		/// <summary>
		/// Gets the default data binding for this data manager.
		/// </summary>
		public abstract DataBinding GetDefaultBinding();

		#endregion DataBind

		#region Properties
		/// <summary>
		/// Retrieves the host <see cref="System.Web.UI.WebControls.WebControl"/> for this data manager.
		/// </summary>
		protected WebControl Control { get { return _control; } }

		/// <summary>
		/// Retrieves the data source of this data manager.
		/// </summary>
		protected object DataSource { get { return _dataSource; } }

		/// <summary>
		/// Retrieves the data source type of this data manager.
		/// </summary>
		protected DataSourceType DataSourceType { get { return _dataSourceType; } }

		/// <summary>
		/// Retrieves the root <see cref="IHierarchicalDataObject"/> of this data manager.
		/// </summary>
		/// <value>
		/// Returns the root <see cref="IHierarchicalDataObject"/> of this data manager.
		/// </value>
		protected internal IHierarchicalDataObject RootWebObject
		{
			get { return _rootWebObject; }
			set { _rootWebObject = value; }
		}

		/// <summary>
		/// Returns true if no current http context is found - in that case
		/// we're in design mode.
		/// </summary>
		protected internal bool DesignMode { get { return HttpContext.Current == null; } }

		/// <summary>
		/// -1 means no limit on how many hierarchy levels or groups are built.
		/// </summary>
		private int _maxDataBindDepth = -1;
		/// <summary>
		/// Controls how many hierarchy levels or groups will be created.
		/// </summary>
		/// <value>An integer with a default value of -1 (meaning unlimited) specifying the maximum depth of data binding.</value>
		[DefaultValue(-1)]
		public virtual int MaxDataBindDepth
		{
			get { return this._maxDataBindDepth; }
			set { this._maxDataBindDepth = value; }
		}
		#endregion Properties

		/// <summary>
		/// Creates a bot responsible for performing data binding on this data manager.
		/// </summary>
		/// <param name="control">Host control.</param>
		/// <param name="dataSource">Data source.</param>
		/// <param name="type">Data source type.</param>
		/// <returns>A <see cref="Infragistics.Web.UI.Framework.Data.DataBot"/> instance.</returns>
		protected virtual DataBot CreateDataBindingBot(WebControl control, object dataSource, DataSourceType type)
		{
			// Flat bindings: a data source control, IListSource and IEnumerable each get their own
			// bot, and all hierarchical kinds share one bot. Any other type returns null, and
			// DataBind turns that null into an exception.
			if (type == DataSourceType.DataSourceObject)
			{
				return new DSDataBot(control, dataSource, this);
			}
			else if (type == DataSourceType.IListSource)
			{
				return new FlatDataBot(control, dataSource, this);
			}
			else if ( type == DataSourceType.IEnumerable )
			{
				return new EnumDataBot( control, dataSource as IEnumerable, this );
			}
			// for now all hierarchy types are the same
			else if (type == DataSourceType.IHierarchicalEnumerable || type == DataSourceType.IHierarchicalDataSource || type == DataSourceType.INavigateUIData)
			{
				return new HierarchicalDataBot(control, dataSource, this);
			}
			else
			{
				return null;	// default
			}
		}

		/// <summary>
		/// Pre-populates the <see cref="DataBindingCollection"/> based on the data source type of this data manager.
		/// </summary>
		protected virtual void PopulateDataBindings()
		{
			// do nothing
		}

		/// <summary>
		/// Holds the collection of bindings.
		/// </summary>
		/// <value>Read only.</value>
		public virtual DataBindingCollection DataBindings { get { return null; } }

		/// <summary>
		/// A factory method used to create data source select arguments during data binding.
		/// </summary>
		/// <returns>A <see cref="System.Web.UI.DataSourceSelectArguments"/> instance.</returns>
		protected internal DataSourceSelectArguments CreateDataSourceSelectArguments()
		{
			IDataBoundControl control = _control as IDataBoundControl;

			return control.CreateDataSourceSelectArguments();
		}

		/// <summary>
		/// A factory method used to create a root <see cref="IDataObject"/> to which all child IDataObjects are added.
		/// </summary>
		protected internal virtual IDataObject CreateRootObject()
		{
			return null;
		}

		/// <summary>
		/// Called when an <see cref="IDataObject"/> is data bound completely.
		/// </summary>
		protected internal virtual void OnItemBound( IDataObject dataObject )
		{
		}

		/// <summary>
		/// A factory method used to create collections during data binding.
		/// </summary>
		/// <param name="parent">Parent which will host the created collection.</param>
		/// <returns>The newly created collection.</returns>
		protected internal abstract IList CreateCollection(IDataObject parent);

		/// <summary>
		/// Creates a web object for a data object based on a given collection.
		/// </summary>
		/// <param name="collection">Collection hosting the data object to create an IDataObject for.</param>
		/// <returns>The newly created web object.</returns>
		protected internal abstract IDataObject CreateWebObject(IList collection);

		/// <summary>
		/// Gets or sets a flag that determines whether the current data binding is being
		/// performed as a result of an Ajax call.
		/// </summary>
		protected internal bool EnableAjax
		{
			get { return this._enableAjax; }
			set { this._enableAjax = value; }
		}

		#region Instance Variables

		private WebControl _control;
		private object _dataSource;
		private DataSourceType _dataSourceType;
		private IHierarchicalDataObject _rootWebObject;
		private bool _enableAjax;

		#endregion //Instance Variables
	}
	#endregion DataBindingManager

	#region HierarchicalDataBindingManager
	/// <summary>
	/// This class forms the base class for all the Hierarchical Data Binding Manager objects.
	/// </summary>
	public abstract class HierarchicalBindingManager : DataBindingManager
	{
		/// <summary>
		/// Base class for managers whose items form a tree. It adds DataSet binding and
		/// hierarchical enumeration to what the flat manager supports.
		/// </summary>
		public HierarchicalBindingManager(WebControl control) : base(control) {}

		/// <summary>
		/// A factory method used to create a navigation item binding.
		/// </summary>
		/// <returns>A <see cref="Infragistics.Web.UI.NavigationControls.NavItemBinding"/> instance.</returns>
		protected virtual Infragistics.Web.UI.NavigationControls.NavItemBinding CreateNavItemBinding()
		{
			return new Infragistics.Web.UI.NavigationControls.NavItemBinding();
		}

		/// <summary>
		/// Creates a bot responsible for performing data binding on this data manager.
		/// </summary>
		/// <param name="control">Host control.</param>
		/// <param name="dataSource">Data source.</param>
		/// <param name="type">Data source type.</param>
		/// <returns>A <see cref="Infragistics.Web.UI.Framework.Data.DataBot"/> instance.</returns>
		protected override DataBot CreateDataBindingBot(WebControl control, object dataSource, DataSourceType type)
		{
			// Plain IEnumerable sources are bound as a hierarchy here, instead of the flat
			// EnumDataBot the base class uses. Other types fall back to the base choice.
			switch (type)
			{
				case DataSourceType.IHierarchicalEnumerable:
				case DataSourceType.IHierarchicalDataSource:
				case DataSourceType.INavigateUIData: // 170995
					return new HierarchicalDataBot(control, dataSource, this);

				case DataSourceType.DataSet:
					return new DataSetDataBot(control, dataSource, this);

				case DataSourceType.IEnumerable:
					return new EnumHierarchicalDataBot( control, dataSource, this );
				
				default:
					return base.CreateDataBindingBot(control, dataSource, type);
			}
		}

		/// <summary>
		/// Pre-populates the <see cref="DataBindingCollection"/> based on the data source type of this data manager.
		/// </summary>
		protected override void PopulateDataBindings()
		{
			// Site-map style data gets Title, Description and Url mapped to text, tooltip and
			// link. Any other source gets a blank binding. Both happen only when the collection is
			// empty, so bindings the user declared are kept.
			if (this.DataSourceType == DataSourceType.INavigateUIData && this.DataBindings.Count == 0)
			{
				Infragistics.Web.UI.NavigationControls.NavItemBinding binding = this.CreateNavItemBinding();
				binding.TextField = "Title";
				binding.ToolTipField = "Description";
				binding.NavigateUrlFields = "Url";
				this.DataBindings.Add(binding);
			}
			else
			{
				if (this.DataBindings.Count == 0)
					this.DataBindings.Add(this.CreateNavItemBinding());
			}
		}

		/// <summary>
		/// The first binding with depth -1 and no data member is the default. If none exists, a new
		/// binding is built that is not added to the collection. For example, a DataSet source with
		/// no bindings gets TextField "#Name".
		/// </summary>
		public override DataBinding GetDefaultBinding()
		{
			// the default binding should either be set through the <DataBindings> collection, 
			// or is created on the fly based on the data source type
			foreach (DataBinding binding in this.DataBindings)
			{
				if (binding.Depth == -1 && binding.DataMember.Length == 0)
					return binding;
			}

			Infragistics.Web.UI.NavigationControls.NavItemBinding defaultBinding = this.CreateNavItemBinding();

			switch (this.DataSourceType)
			{
				case DataSourceType.INavigateUIData:
					defaultBinding.TextField = "Title";
					defaultBinding.ToolTipField = "Description";
					defaultBinding.NavigateUrlFields = "Url";
					break;

				default :
					defaultBinding.TextField = "#Name";
					break;
			}

			return defaultBinding;
		}
	}
	#endregion HierarchicalDataBindingManager
}
