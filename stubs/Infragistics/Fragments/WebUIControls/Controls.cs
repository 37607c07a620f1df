// Stand-in for the Infragistics.Web.UI list, layout and navigation controls (vendor library not available):
// only what their client-events objects reach: whether each server event posts the page back.
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.ListControls
{
	using System;
	using Infragistics.Web.UI.Framework;
	using Infragistics.Web.UI.Framework.Data;

	public class DropDownAutoPostBackFlags
	{
		public AutoPostBackFlag ValueChanged { get; set; }
		public AutoPostBackFlag SelectionChanged { get; set; }
	}

	// An item of a list control (drop-down item, image), made by its control when it is bound to data.
	public abstract class CollectionUIObject : UIObject, IDataObject
	{
		public object DataItem { get; set; }
	}

	public class DropDownItem : CollectionUIObject
	{
		public string Text { get; set; }
		public string Value { get; set; }
	}

	public class DropDownItemCollection : System.Collections.ObjectModel.Collection<DropDownItem>
	{
	}

	public class DropDownItemBoundEventArgs : EventArgs
	{
		public DropDownItemBoundEventArgs(DropDownItem item)
		{
			Value = item;
		}

		public DropDownItem Value { get; private set; }
	}

	// Which fields fill the text and the value of the bound items.
	public class DropDownItemBinding : DataBinding
	{
		public string TextField { get { return GetField("Text"); } set { SetField("Text", value); } }
		public string ValueField { get { return GetField("Value"); } set { SetField("Value", value); } }
	}

	/// <summary>
	/// This stub renders only the empty outer tag that WebControl writes by default. The library's
	/// WebDropDown renders its input box, item list and client script.
	/// </summary>
	public class WebDropDown : WebControl, IDataBoundControl
	{
		private readonly DropDownAutoPostBackFlags autoPostBackFlags = new DropDownAutoPostBackFlags();
		private readonly DropDownItemCollection items = new DropDownItemCollection();
		private readonly DropDownItemBinding dropDownItemBinding = new DropDownItemBinding();

		public bool AutoPostBack { get; set; }

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public DropDownAutoPostBackFlags AutoPostBackFlags { get { return autoPostBackFlags; } }

		public object DataSource { get; set; }

		public string TextField { get { return dropDownItemBinding.TextField; } set { dropDownItemBinding.TextField = value; } }

		public string ValueField { get { return dropDownItemBinding.ValueField; } set { dropDownItemBinding.ValueField = value; } }

		public DropDownItemCollection Items { get { return items; } }

		internal DropDownItemBinding DropDownItemBinding { get { return dropDownItemBinding; } }

		public event EventHandler<DropDownItemBoundEventArgs> ItemBound;

		public override void DataBind()
		{
			OnDataBinding(EventArgs.Empty);
			new DropDownDataBindingManager(this).DataBind(DataSource);
		}

		internal CollectionUIObject CallCreateItem()
		{
			return new DropDownItem();
		}

		internal void CallOnItemBound(DropDownItemBoundEventArgs e)
		{
			if (ItemBound != null)
				ItemBound(this, e);
		}

		void IDataBoundControl.ClearDataItems()
		{
			items.Clear();
		}

		DataSourceSelectArguments IDataBoundControl.CreateDataSourceSelectArguments()
		{
			return DataSourceSelectArguments.Empty;
		}
	}

	public class ImageItem : CollectionUIObject
	{
		public string ImageUrl { get; set; }
		public string AltText { get; set; }
	}

	public class ImageItemCollection : System.Collections.ObjectModel.Collection<ImageItem>
	{
	}

	public class ImageItemEventArgs : EventArgs
	{
		public ImageItemEventArgs(ImageItem item)
		{
			ImageItem = item;
		}

		public ImageItem ImageItem { get; private set; }
	}

	// Which field fills the alternate text of the bound images.
	public class ImageItemBinding : DataBinding
	{
		public string AltTextField { get { return GetField("AltText"); } set { SetField("AltText", value); } }
	}

	public class WebImageViewer : WebControl, IDataBoundControl
	{
		private static readonly object SelectedIndexChangedEvent = new object();
		private readonly ImageItemCollection items = new ImageItemCollection();
		private readonly ImageItemBinding imageItemBinding = new ImageItemBinding();

		public object DataSource { get; set; }

		public ImageItemCollection Items { get { return items; } }

		internal ImageItemBinding ImageItemBinding { get { return imageItemBinding; } }

		public event EventHandler<ImageItemEventArgs> ItemBound;

		// Whether a server handler listens to the selected image changing.
		public bool HasSelectedIndexChanged
		{
			get { return Events[SelectedIndexChangedEvent] != null; }
		}

		public event EventHandler SelectedIndexChanged
		{
			add { Events.AddHandler(SelectedIndexChangedEvent, value); }
			remove { Events.RemoveHandler(SelectedIndexChangedEvent, value); }
		}

		public override void DataBind()
		{
			OnDataBinding(EventArgs.Empty);
			new ImageViewerDataBindingManager(this).DataBind(DataSource);
		}

		internal CollectionUIObject CallCreateItem()
		{
			return new ImageItem();
		}

		internal void CallOnItemBound(ImageItemEventArgs e)
		{
			if (ItemBound != null)
				ItemBound(this, e);
		}

		void IDataBoundControl.ClearDataItems()
		{
			items.Clear();
		}

		DataSourceSelectArguments IDataBoundControl.CreateDataSourceSelectArguments()
		{
			return DataSourceSelectArguments.Empty;
		}
	}
}

namespace Infragistics.Web.UI.LayoutControls
{
	public class SplitterAutoPostBackFlags
	{
		public AutoPostBackFlag Collapsed { get; set; }
		public AutoPostBackFlag Expanded { get; set; }
		public AutoPostBackFlag SplitterBarPositionChanged { get; set; }
	}

	public enum CollapseDirection
	{
		None
	}

	public class WebSplitter : WebControl, ILayoutPaneOwner
	{
		private readonly SplitterAutoPostBackFlags autoPostBackFlags = new SplitterAutoPostBackFlags();
		private SplitterPaneCollection panes;

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public SplitterPaneCollection Panes
		{
			get { return panes ?? (panes = new SplitterPaneCollection { ControlMain = this }); }
		}

		ContentPane ILayoutPaneOwner.CreateLayoutPane()
		{
			return new SplitterPane();
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public SplitterAutoPostBackFlags AutoPostBackFlags { get { return autoPostBackFlags; } }
	}

	public class TabAutoPostBackFlags
	{
		public AutoPostBackFlag SelectedIndexChanged { get; set; }
		public AutoPostBackFlag TabAdded { get; set; }
		public AutoPostBackFlag TabMoved { get; set; }
		public AutoPostBackFlag TabClosed { get; set; }
	}

	public class WebTab : WebControl
	{
		private readonly TabAutoPostBackFlags autoPostBackFlags = new TabAutoPostBackFlags();

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public TabAutoPostBackFlags AutoPostBackFlags { get { return autoPostBackFlags; } }
	}
}

namespace Infragistics.Web.UI.NavigationControls
{
	public class DataMenuAutoPostBackFlags
	{
		public AutoPostBackFlag ItemClick { get; set; }
		public AutoPostBackFlag ItemSelected { get; set; }
	}

	public partial class WebDataMenu : WebControl
	{
		private static readonly object ItemClickEvent = new object();
		private readonly DataMenuAutoPostBackFlags autoPostBackFlags = new DataMenuAutoPostBackFlags();

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public DataMenuAutoPostBackFlags AutoPostBackFlags { get { return autoPostBackFlags; } }

		public event System.EventHandler ItemClick
		{
			add { Events.AddHandler(ItemClickEvent, value); }
			remove { Events.RemoveHandler(ItemClickEvent, value); }
		}

		// Whether a server handler listens to item clicks.
		public bool HasItemClick { get { return Events[ItemClickEvent] != null; } }
	}

	public class DataTreeAutoPostBackFlags
	{
		public AutoPostBackFlag NodeClick { get; set; }
		public AutoPostBackFlag NodeEditingTextChanged { get; set; }
		public AutoPostBackFlag SelectionChanged { get; set; }
		public AutoPostBackFlag CheckBoxSelectionChanged { get; set; }
		public AutoPostBackFlag NodeExpanded { get; set; }
		public AutoPostBackFlag NodeCollapsed { get; set; }
		public AutoPostBackFlag NodeAdded { get; set; }
		public AutoPostBackFlag NodeRemoved { get; set; }
		public AutoPostBackFlag NodeDropped { get; set; }
	}

	/// <summary>
	/// This stub holds only the postback flags and renders an empty tag. The library's WebDataTree
	/// keeps a node collection and renders the tree.
	/// </summary>
	public class WebDataTree : WebControl
	{
		private readonly DataTreeAutoPostBackFlags autoPostBackFlags = new DataTreeAutoPostBackFlags();

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public DataTreeAutoPostBackFlags AutoPostBackFlags { get { return autoPostBackFlags; } }
	}
}
