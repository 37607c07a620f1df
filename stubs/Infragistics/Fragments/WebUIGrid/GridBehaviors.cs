// Stand-in for the behavior framework of the WebDataGrid (Infragistics.Web.UI.GridControls, vendor
// library not available), as part 021's editing behaviors (EditingCore, RowAdding, RowDeleting and
// their collection) use it: a behavior keeps its settings like any framework object, belongs to a
// behavior collection of a grid (or of a behavior container such as the editing core), loads with
// the grid, and takes the actions the client posts; an action of a child behavior goes to the
// container that owns it. The grid's behavior events let behaviors take part in the grid's
// pre-render and rendering. Written from the callers in this repo only; the vendor's client
// scripts are not shipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.Framework.AppStyling;

namespace Infragistics.Web.UI.Framework.AppStyling
{
	public static class StyleInfoCatalog
	{
		// Stands in a role's selector for the name of the style set the page uses.
		public const string SelectorStyleSetNamePlaceHolder = "%StyleSetName%";
	}
}

namespace Infragistics.Web.UI.GridControls
{
	// The members every behavior offers to the grid.
	public interface IGridBehavior
	{
		void RegisterScripts(List<ScriptReference> scriptReferences);
	}

	// A behavior that holds other behaviors.
	public interface IBehaviorInterface
	{
	}

	// A behavior that can be copied to the bands of a hierarchical grid.
	public interface IInheritableBehavior
	{
		void CopyBandEvents(IBand band);
	}

	// A behavior that works on every level of a hierarchical grid.
	public interface IHierarchicalBehavior
	{
	}

	// A behavior that needs a child grid even where a row has no child rows.
	public interface IEmptyRowIslands
	{
		bool EnablesEmptyRowIslands { get; }
	}

	// A behavior that draws into the corner beside the grid's scroll bar.
	public interface IScrollbarIntersection
	{
		bool HasTopScrollbarIntersection { get; }
		string TopScrollbarIntersectionCss { get; }
		bool HasBottomScrollbarIntersection { get; }
		string BottomScrollbarIntersectionCss { get; }
		string BottomIntersectionHTML { get; }
		string TopIntersectionHTML { get; }
	}

	// A behavior with per-column settings.
	public interface IColumnSettings
	{
		ColumnSettingCollection ColumnSettings { get; }
	}

	// The data of an AJAX callback of the grid.
	public class CallbackObject
	{
	}

	public abstract partial class GridBehavior : ObjectBase, ICollectionObject, IGridBehavior
	{
		private const string EnabledId = "Enabled";
		private GridBehaviorCollection owner;
		private ClientEventsBase clientEvents;

		// The identifier of the behavior (its name in the client's actions).
		public abstract string Name { get; }

		public bool Enabled
		{
			get { return GetValue(EnabledId, true); }
			set { SetValue(EnabledId, value, true); }
		}

		// The collection the behavior belongs to.
		public GridBehaviorCollection OwnerCollection { get { return owner; } }

		// The grid of the collection, or of the behavior that holds the collection.
		public WebDataGrid Grid
		{
			get
			{
				if (owner == null)
					return null;
				WebDataGrid grid = owner.ControlMain as WebDataGrid;
				if (grid != null)
					return grid;
				GridBehavior container = owner.Owner as GridBehavior;
				return container == null ? null : container.Grid;
			}
		}

		protected RunBot ControlRunBot { get { return Grid == null ? null : Grid.RunBot; } }

		public ClientEventsBase ClientEvents { get { return clientEvents ?? (clientEvents = CreateClientEvents()); } }

		protected virtual ClientEventsBase CreateClientEvents()
		{
			return null;
		}

		protected virtual void RegisterScripts(List<ScriptReference> scriptReferences)
		{
		}

		void IGridBehavior.RegisterScripts(List<ScriptReference> scriptReferences)
		{
			RegisterScripts(scriptReferences);
		}

		protected virtual void OnLoad()
		{
		}

		protected virtual void OnUnload()
		{
		}

		internal void Load()
		{
			OnLoad();
		}

		internal void Unload()
		{
			OnUnload();
		}

		// An action the client posted for this behavior; a behavior held by a container leaves it
		// to the container.
		protected virtual void OnAction(string actionType, object id, object value, object tag)
		{
			GridBehavior container = owner == null ? null : owner.Owner as GridBehavior;
			if (container != null)
				container.OnAction(actionType, id, value, tag);
		}

		internal void PerformAction(string actionType, object id, object value, object tag)
		{
			OnAction(actionType, id, value, tag);
		}

		protected virtual void OnCallbackCreated(CallbackObject callbackObject)
		{
		}

		protected virtual void OnCallbackRender(CallbackObject callbackObject, System.Text.StringBuilder responseJSONString)
		{
		}

		// The settings the client sends by position (slot i is property i).
		protected virtual void LoadPositionalProperties(object[] values)
		{
			for (int i = 0; i < values.Length; i++)
				if (values[i] != null)
					SetValue(i, values[i]);
		}

		protected virtual void LoadClientCollections(object[] data)
		{
		}

		// Gives the other behavior this one's settings.
		public virtual void CopyTo(ObjectBase obj, bool deep)
		{
			GridBehavior target = obj as GridBehavior;
			if (target != null)
				target.CopyViewStateFrom(this);
		}

		// The style roles of the behavior; the first is the behavior's own.
		protected virtual int GetRoleCount()
		{
			return 1;
		}

		protected virtual RoleInfo GetRoleInfo(int index)
		{
			return index == 0 ? new RoleInfo(Name, RoleInfo.PrimaryAppstyleRole, null, 0) : null;
		}

		// The class set on the object, or else the grid's class of the behavior's role at the index.
		protected string ResolveCssClass(string cssClass, int roleIndex)
		{
			if (!string.IsNullOrEmpty(cssClass))
				return cssClass;
			RoleInfo role = GetRoleInfo(roleIndex);
			return role == null ? string.Empty : "igg_" + role.RoleName;
		}

		string ICollectionObject.GetObjectType() { return GetType().FullName; }
		void ICollectionObject.OnAddedToCollection(ObjectCollection collection) { }
		void ICollectionObject.OnRemovedFromCollection(ObjectCollection collection) { }
		void ICollectionObject.SetDirty() { SetDirty(); }
		int ICollectionObject.Index { get { return owner == null ? -1 : owner.IndexOf(this); } }

		internal void SetOwner(GridBehaviorCollection collection)
		{
			owner = collection;
		}
	}

	// The behaviors of a grid, or of a behavior that holds behaviors.
	public partial class GridBehaviorCollection : ObjectBase, IEnumerable
	{
		private readonly List<GridBehavior> list = new List<GridBehavior>();
		private Selection selection;

		// The grid the behaviors work on.
		public WebControl ControlMain { get; set; }

		// The grid or the behavior the collection belongs to.
		public object Owner { get; set; }

		public int Count { get { return list.Count; } }

		public GridBehavior this[int index] { get { return list[index]; } }

		public void Add(GridBehavior behavior)
		{
			list.Add(behavior);
			behavior.SetOwner(this);
			if (IsTrackingViewState)
				((IStateManager)behavior).TrackViewState();
		}

		public void Remove(GridBehavior behavior)
		{
			if (list.Remove(behavior))
				behavior.SetOwner(null);
		}

		public int IndexOf(GridBehavior behavior)
		{
			return list.IndexOf(behavior);
		}

		public T GetBehavior<T>() where T : GridBehavior
		{
			foreach (GridBehavior behavior in list)
				if (behavior is T)
					return (T)behavior;
			return null;
		}

		public T GetBehaviorByInterface<T>() where T : class
		{
			foreach (GridBehavior behavior in list)
				if (behavior is T)
					return behavior as T;
			return null;
		}

		// The grid's selection; a grid without the behavior selects nothing.
		public Selection Selection
		{
			get { return GetBehavior<Selection>() ?? selection ?? (selection = new Selection { Enabled = false }); }
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}

		protected override void TrackViewState()
		{
			base.TrackViewState();
			foreach (GridBehavior behavior in list)
				((IStateManager)behavior).TrackViewState();
		}
	}

	// A behavior that holds other behaviors (the editing core and its row adding, deleting, ...).
	public abstract class GridBehaviorContainer : GridBehavior
	{
		private GridBehaviorCollection behaviors;

		protected abstract GridBehaviorCollection CreateBehaviors();

		internal GridBehaviorCollection ChildBehaviors { get { return (GridBehaviorCollection)GetBehaviors(); } }

		protected ObjectBase GetBehaviors()
		{
			if (behaviors == null)
			{
				behaviors = CreateBehaviors();
				if (behaviors.Owner == null)
					behaviors.Owner = this;
			}
			return behaviors;
		}

		protected override void OnLoad()
		{
			base.OnLoad();
			foreach (GridBehavior behavior in (GridBehaviorCollection)GetBehaviors())
				behavior.Load();
		}

		protected override void OnUnload()
		{
			foreach (GridBehavior behavior in (GridBehaviorCollection)GetBehaviors())
				behavior.Unload();
			base.OnUnload();
		}
	}

	// A behavior that edits values (cell editing, row adding): it has per-column settings and takes
	// part in the grid's pre-render.
	public abstract class EditableBehaviorBase : GridBehavior, IColumnSettings
	{
		private ColumnSettingCollection columnSettings;

		public abstract ColumnSettingCollection CreateColumnSettings();

		// The name the designer shows for a column setting.
		protected abstract string ColumnSettingName { get; }

		ColumnSettingCollection IColumnSettings.ColumnSettings
		{
			get { return columnSettings ?? (columnSettings = CreateColumnSettings()); }
		}

		protected override void OnLoad()
		{
			base.OnLoad();
			Grid.BehaviorEvents.PreRender -= BehaviorEvents_PreRender;
			Grid.BehaviorEvents.PreRender += BehaviorEvents_PreRender;
		}

		protected override void OnUnload()
		{
			if (Grid != null)
				Grid.BehaviorEvents.PreRender -= BehaviorEvents_PreRender;
			base.OnUnload();
		}

		protected virtual void BehaviorEvents_PreRender(object sender)
		{
		}
	}

	// Editing a cell in place.
	public class CellEditing : GridBehavior
	{
		public override string Name { get { return "CellEditing"; } }
	}

	// Editing a row in a template.
	public class RowEditingTemplate : GridBehavior
	{
		public override string Name { get { return "RowEditingTemplate"; } }
	}

	// The selected rows of a grid.
	public class Selection : GridBehavior
	{
		private readonly List<GridRecord> selectedRows = new List<GridRecord>();

		public override string Name { get { return "Selection"; } }

		public List<GridRecord> SelectedRows { get { return selectedRows; } }
	}

	// A behavior that sorts the grid by columns.
	public interface ISorting
	{
		ICollection SortedColumns { get; }
	}

	// A filter condition on a column.
	public class ColumnFilter
	{
		public string ColumnKey { get; set; }
		public FilteringNode Condition { get; set; }
	}

	// The filters set on the grid's columns.
	public class Filtering : GridBehavior
	{
		private readonly List<ColumnFilter> columnFilters = new List<ColumnFilter>();

		public override string Name { get { return "Filtering"; } }

		public List<ColumnFilter> ColumnFilters { get { return columnFilters; } }
	}

	public partial class GridBehaviorEvents
	{
		public delegate void AfterHeaderXslRenderHandler(object sender, RenderingXslEventArgs e);
		public delegate void BeforeFooterXslRenderHandler(object sender, RenderingXslEventArgs e);
		public delegate void CreateCustomTemplateHandler(object sender, RenderingXslEventArgs e);
		public delegate void PreRenderHandler(object sender);
		public delegate void BeforeAuxiliaryRecordXslRenderHandler(object sender, RenderingXslEventArgs e);
		public delegate void BeforeRecordItemsXslRenderHandler(object sender, RenderingRowSelectorXslEventArgs e);
		public delegate void RecordItemsXslRenderingHandler(object sender, XslRenderingEventArgs e);

		private readonly object owner;

		public GridBehaviorEvents(object owner)
		{
			this.owner = owner;
		}

		public event AfterHeaderXslRenderHandler AfterHeaderXslRender;
		public event BeforeFooterXslRenderHandler BeforeFooterXslRender;
		public event CreateCustomTemplateHandler CreateCustomTemplates;
		public event PreRenderHandler PreRender;
		public event BeforeAuxiliaryRecordXslRenderHandler BeforeAuxiliaryRecordXslRender;
		public event BeforeRecordItemsXslRenderHandler BeforeRecordItemsXslRender;
		public event RecordItemsXslRenderingHandler RecordItemsXslRendering;
		// Raised after a row was updated; a handler cancels the grid's follow-up work.
		public event CancelEventHandler RowUpdated;

		public void OnPreRender()
		{
			if (PreRender != null)
				PreRender(owner);
		}

		public void OnBeforeAuxiliaryRecordXslRender(XmlTextWriter writer)
		{
			if (BeforeAuxiliaryRecordXslRender != null)
				BeforeAuxiliaryRecordXslRender(owner, new RenderingXslEventArgs(writer));
		}

		public void OnBeforeRecordItemsXslRender(XmlTextWriter writer, string cssClass, string expansionColumnCss)
		{
			if (BeforeRecordItemsXslRender != null)
				BeforeRecordItemsXslRender(owner, new RenderingRowSelectorXslEventArgs(writer, cssClass, expansionColumnCss));
		}

		// True when a handler wrote the record's items itself.
		public bool OnRecordItemsXslRendering(XmlTextWriter writer)
		{
			if (RecordItemsXslRendering == null)
				return false;
			XslRenderingEventArgs e = new XslRenderingEventArgs(writer);
			RecordItemsXslRendering(owner, e);
			return e.Cancel;
		}

		// True when a handler cancelled the grid's work after the update.
		public bool OnRowUpdated()
		{
			if (RowUpdated == null)
				return false;
			CancelEventArgs e = new CancelEventArgs();
			RowUpdated(owner, e);
			return e.Cancel;
		}
	}
}
