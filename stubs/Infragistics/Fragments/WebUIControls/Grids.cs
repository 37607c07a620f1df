// Stand-in for the WebDataGrid family (Infragistics.Web.UI.GridControls, vendor library not available):
// the grids with their behaviors, as far as the grid fragments' client events and settings reach them.
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.GridControls
{
	// A behavior of a grid (editing, summaries, ...).
	public abstract class GridBehavior
	{
	}

	// The behaviors switched on for a grid.
	public class GridBehaviorCollection : List<GridBehavior>
	{
		public T GetBehavior<T>() where T : GridBehavior
		{
			foreach (GridBehavior behavior in this)
				if (behavior is T)
					return (T)behavior;
			return null;
		}

		public T GetBehaviorByInterface<T>() where T : class
		{
			foreach (GridBehavior behavior in this)
				if (behavior is T)
					return behavior as T;
			return null;
		}
	}

	public interface IEditingBehavior
	{
		bool HasRowUpdatingHandled { get; }
		bool HasRowUpdatedHandled { get; }
	}

	public class WebDataGrid : WebControl
	{
		private readonly GridBehaviorCollection behaviors = new GridBehaviorCollection();

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public GridBehaviorCollection Behaviors { get { return behaviors; } }

		public bool EnableAjax { get; set; }
	}

	public class WebHierarchicalDataGrid : WebDataGrid
	{
		// How many levels are bound when the page is first shown; -1 binds them all.
		public int InitialDataBindDepth { get; set; }
	}

	// A child grid of a hierarchical grid.
	public class ContainerGrid : WebDataGrid
	{
		public WebHierarchicalDataGrid MainGrid { get; set; }
	}

	// The summary row behavior of a grid.
	public class SummaryRow : GridBehavior
	{
	}
}
