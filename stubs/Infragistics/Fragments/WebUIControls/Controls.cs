// Stand-in for the Infragistics.Web.UI list, layout and navigation controls (vendor library not available):
// only what their client-events objects reach: whether each server event posts the page back.
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.ListControls
{
	public class DropDownAutoPostBackFlags
	{
		public AutoPostBackFlag ValueChanged { get; set; }
		public AutoPostBackFlag SelectionChanged { get; set; }
	}

	public class WebDropDown : WebControl
	{
		private readonly DropDownAutoPostBackFlags autoPostBackFlags = new DropDownAutoPostBackFlags();

		public bool AutoPostBack { get; set; }

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public DropDownAutoPostBackFlags AutoPostBackFlags { get { return autoPostBackFlags; } }
	}

	public class WebImageViewer : WebControl
	{
		// Whether a server handler listens to the selected image changing.
		public bool HasSelectedIndexChanged
		{
			get { return Events[SelectedIndexChangedEvent] != null; }
		}

		private static readonly object SelectedIndexChangedEvent = new object();

		public event System.EventHandler SelectedIndexChanged
		{
			add { Events.AddHandler(SelectedIndexChangedEvent, value); }
			remove { Events.RemoveHandler(SelectedIndexChangedEvent, value); }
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

	public class WebDataMenu : WebControl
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

	public class WebDataTree : WebControl
	{
		private readonly DataTreeAutoPostBackFlags autoPostBackFlags = new DataTreeAutoPostBackFlags();

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public DataTreeAutoPostBackFlags AutoPostBackFlags { get { return autoPostBackFlags; } }
	}
}
