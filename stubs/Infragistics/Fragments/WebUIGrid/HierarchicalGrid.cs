// Stand-in for the hierarchical data grid of the Infragistics.Web.UI grids (WebHierarchicalDataGrid,
// ContainerGrid, ContainerGridRecord, bands, grouping settings, grouped rows, expand/collapse buttons;
// vendor library not available), as part 021's ContainerGridCollection, ContainerGridBot,
// HierarchicalGridBot and WebDocumentExporter use them: the main grid shows its data in a top-level
// child grid (GridView); each row can hold child grids ("row islands"), one per band of the next
// level, bound to the row's child data (the rows of the band's DataMember relation, or the band's
// DataMember property of the row's object). Levels below InitialDataBindDepth are bound when a row is
// first expanded. A band's grouped columns group its grid's rows. The client state (expanded rows,
// grouped rows, grouping callbacks) is read by part 021's bots. Written from the callers in this repo
// only; the vendor's client scripts are not shipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Web.UI;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.Shared;

namespace Infragistics.Web.UI.GridControls
{
	public partial interface IBand
	{
	}

	public class ContainerRowEventArgs : EventArgs
	{
		public ContainerRowEventArgs(ContainerGridRecord row)
		{
			Row = row;
		}

		public ContainerGridRecord Row { get; private set; }
	}

	// The grouping of a band's (or the whole grid's) rows by columns.
	public class GroupingSettings : ObjectBase, IClientState
	{
		public enum GroupingRegionVisibility
		{
			Hidden,
			Visible
		}

		// Callback actions the grouping sends back to the client.
		internal const int GroupAction = 1;
		internal const int UngroupAction = 2;

		private readonly List<string> groupedColumns = new List<string>();

		// The settings a band inherits from (the main grid's).
		internal GroupingSettings Parent { get; set; }

		public DefaultableBoolean EnableColumnGrouping
		{
			get { return GetValue("EnableColumnGrouping", DefaultableBoolean.NotSet); }
			set { SetValue("EnableColumnGrouping", value, DefaultableBoolean.NotSet); }
		}

		public bool EnableColumnGroupingResolved
		{
			get
			{
				DefaultableBoolean own = EnableColumnGrouping;
				return own == DefaultableBoolean.NotSet ? Parent != null && Parent.EnableColumnGroupingResolved : own == DefaultableBoolean.True;
			}
		}

		public GroupingRegionVisibility GroupAreaVisibility
		{
			get { return GetValue("GroupAreaVisibility", GroupingRegionVisibility.Hidden); }
			set { SetValue("GroupAreaVisibility", value, GroupingRegionVisibility.Hidden); }
		}

		// The keys of the grouped columns, outermost first.
		public List<string> GroupedColumns { get { return groupedColumns; } }

		// Groups or ungroups a column of the band the client names ({"bandAddress": "0.1",
		// "columnKey": "Name"}) and rebinds the grid.
		internal WHDG_CallBackAction ProcessCallBack(WebHierarchicalDataGrid grid, string eventName, Dictionary<string, object> arguments)
		{
			string address = arguments != null && arguments.ContainsKey("bandAddress") ? arguments["bandAddress"] as string : string.Empty;
			string column = arguments != null && arguments.ContainsKey("columnKey") ? arguments["columnKey"] as string : null;
			IBand band = grid.FindBand(address);
			if (band == null || string.IsNullOrEmpty(column))
				return null;
			int action;
			if (eventName == "GroupColumn")
			{
				if (!band.GroupingSettings.GroupedColumns.Contains(column))
					band.GroupingSettings.GroupedColumns.Add(column);
				action = GroupAction;
			}
			else if (eventName == "UngroupColumn")
			{
				band.GroupingSettings.GroupedColumns.Remove(column);
				action = UngroupAction;
			}
			else
				return null;
			grid.DataBind();
			return new WHDG_CallBackAction(action, address);
		}

		object[] IClientState.SaveClientState()
		{
			return new object[] { (int)GroupAreaVisibility, EnableColumnGroupingResolved, groupedColumns.ToArray() };
		}

		void IClientState.LoadClientState(object[] state)
		{
			if (state != null && state.Length > 2 && state[2] is object[])
			{
				groupedColumns.Clear();
				foreach (object key in (object[])state[2])
					groupedColumns.Add(Convert.ToString(key, CultureInfo.InvariantCulture));
			}
		}

		void IClientState.LoadClientProperties(object[] properties)
		{
			((IClientState)this).LoadClientState(properties);
		}
	}

	// The rows of a child grid with the same value in a grouped column.
	public class GroupedRecord
	{
		private readonly GroupedRecordCollection childGroupRows = new GroupedRecordCollection();
		private readonly List<GridRecord> rows = new List<GridRecord>();

		public GroupedRecord(object value)
		{
			Value = value;
		}

		public object Value { get; private set; }
		public bool Expanded { get; set; }

		// The groups of the next grouped column (none for the last).
		public GroupedRecordCollection ChildGroupRows { get { return childGroupRows; } }

		public List<GridRecord> Rows { get { return rows; } }
	}

	public class GroupedRecordCollection : List<GroupedRecord>
	{
	}

	// The image of the button that expands (or collapses) a row.
	public class ExpandCollapseButton : ObjectBase, IClientState
	{
		public string ImageUrl
		{
			get { return GetValue("ImageUrl", string.Empty); }
			set { SetValue("ImageUrl", value, string.Empty); }
		}

		public string AltText
		{
			get { return GetValue("AltText", string.Empty); }
			set { SetValue("AltText", value, string.Empty); }
		}

		object[] IClientState.SaveClientState() { return new object[] { ImageUrl, AltText }; }

		void IClientState.LoadClientState(object[] state) { ((IClientState)this).LoadClientProperties(state); }

		void IClientState.LoadClientProperties(object[] properties)
		{
			if (properties == null)
				return;
			if (properties.Length > 0 && properties[0] != null)
				ImageUrl = (string)properties[0];
			if (properties.Length > 1 && properties[1] != null)
				AltText = (string)properties[1];
		}
	}

	// How child grids open and close.
	public class ExpandCollapseAnimation
	{
		public ExpandCollapseAnimation()
		{
			Duration = 300;
		}

		// Milliseconds; 0 opens at once.
		public int Duration { get; set; }

		public object SaveToClient()
		{
			return new object[] { Duration };
		}
	}

	// The number of bands, sent among the client objects before the bands.
	internal class BandsCountObj : IClientState
	{
		public int Count { get; set; }

		object[] IClientState.SaveClientState() { return new object[] { Count }; }

		void IClientState.LoadClientState(object[] state)
		{
			if (state != null && state.Length > 0 && state[0] != null)
				Count = Convert.ToInt32(state[0], CultureInfo.InvariantCulture);
		}

		void IClientState.LoadClientProperties(object[] properties) { ((IClientState)this).LoadClientState(properties); }
	}

	public partial interface IBand
	{
		// The relation (or property) of a parent row that gives the band's rows.
		string DataMember { get; }
		string DataKeyFields { get; }
		// A band whose rows have child rows of the same band.
		bool IsSelfReference { get; }
		GroupingSettings GroupingSettings { get; }
		// The band's position in the band tree ("" the grid, "0.1" the second band below the first).
		string BandIndexAddress { get; }
	}

	public class BandCollection : Collection<Band>
	{
		private readonly IBand owner;

		public BandCollection(IBand owner)
		{
			this.owner = owner;
		}

		internal IBand Owner { get { return owner; } }

		protected override void InsertItem(int index, Band item)
		{
			base.InsertItem(index, item);
			item.OwnerCollection = this;
		}

		protected override void RemoveItem(int index)
		{
			this[index].OwnerCollection = null;
			base.RemoveItem(index);
		}
	}

	public partial class Band : IClientState
	{
		private GridFieldCollection columns;
		private BandCollection bands;
		private readonly GroupingSettings groupingSettings = new GroupingSettings();

		internal BandCollection OwnerCollection { get; set; }

		public GridFieldCollection Columns { get { return columns ?? (columns = new GridFieldCollection()); } }

		public BandCollection Bands { get { return bands ?? (bands = new BandCollection(this)); } }

		public string DataMember { get; set; }

		public string DataKeyFields { get; set; }

		public bool IsSelfReference { get; set; }

		public GroupingSettings GroupingSettings
		{
			get
			{
				IBand parent = OwnerCollection == null ? null : OwnerCollection.Owner;
				while (parent is Band)
					parent = ((Band)parent).OwnerCollection == null ? null : ((Band)parent).OwnerCollection.Owner;
				groupingSettings.Parent = parent == null ? null : parent.GroupingSettings;
				return groupingSettings;
			}
		}

		public string BandIndexAddress
		{
			get
			{
				if (OwnerCollection == null)
					return string.Empty;
				string index = OwnerCollection.IndexOf(this).ToString(CultureInfo.InvariantCulture);
				string parent = OwnerCollection.Owner == null ? string.Empty : OwnerCollection.Owner.BandIndexAddress;
				return parent.Length == 0 ? index : parent + "." + index;
			}
		}

		object[] IClientState.SaveClientState() { return ((IClientState)groupingSettings).SaveClientState(); }
		void IClientState.LoadClientState(object[] state) { ((IClientState)groupingSettings).LoadClientState(state); }
		void IClientState.LoadClientProperties(object[] properties) { ((IClientState)groupingSettings).LoadClientProperties(properties); }
	}

	// A row of a child grid: it can hold child grids of the next level.
	public class ContainerGridRecord : GridRecord, IXPathDataNavigableParent
	{
		private readonly ContainerGrid ownerControl;
		private ContainerGridCollection rowIslands;

		public ContainerGridRecord(ContainerGrid ownerControl)
		{
			this.ownerControl = ownerControl;
		}

		public ContainerGrid OwnerControl { get { return ownerControl; } }

		public bool Expanded { get; set; }

		// The child grids of the row, one per band of the next level.
		public ContainerGridCollection RowIslands { get { return rowIslands ?? (rowIslands = new ContainerGridCollection(this)); } }

		public bool HasRowIslands { get { return rowIslands != null && rowIslands.Count > 0; } }

		IXPathDataNavigableChild IXPathDataNavigableParent.GetFirstChild() { return rowIslands; }
		IXPathDataNavigableChild IXPathDataNavigableParent.GetNextSibling(IXPathDataNavigableChild item) { return null; }
		IXPathDataNavigableChild IXPathDataNavigableParent.GetPrevSibling(IXPathDataNavigableChild item) { return null; }
	}

	public class ContainerGridRecordCollection : IEnumerable<ContainerGridRecord>
	{
		private readonly GridRecordCollection rows;

		public ContainerGridRecordCollection(GridRecordCollection rows)
		{
			this.rows = rows;
		}

		public int Count { get { return rows.Count; } }

		public ContainerGridRecord this[int index] { get { return (ContainerGridRecord)rows[index]; } }

		public ContainerGridRecord FromIDPair(IDPair id)
		{
			return rows.FromIDPair(id) as ContainerGridRecord;
		}

		public IEnumerator<ContainerGridRecord> GetEnumerator()
		{
			foreach (GridRecord row in rows)
				yield return (ContainerGridRecord)row;
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	// The changes made to a row's child grids.
	public class ContainerGridViewStateJournal : ViewStateJournal
	{
	}

	// A grid of a level of the hierarchical grid: the top level (GridView) or a child grid of a row.
	public partial class ContainerGrid : WebDataGrid, ICollectionObject, IStateManager, IXPathDataNavigableChild, IPostBackDataHandler
	{
		private readonly ContainerGridCollection owner;
		private readonly IBand band;
		private readonly GroupedRecordCollection groupedRows = new GroupedRecordCollection();
		private readonly List<DescriptorObject> childDescriptors = new List<DescriptorObject>();
		private List<EditorProviderBase> editorProviders;

		public ContainerGrid(WebHierarchicalDataGrid mainGrid, ContainerGridCollection owner, IBand band)
		{
			MainGrid = mainGrid;
			this.owner = owner;
			this.band = band;
			if (band != null)
			{
				DataMember = band.DataMember;
				DataKeyFields = band.DataKeyFields;
				foreach (ControlDataField field in band.Columns)
					Fields.Add((ControlDataField)field.Clone());
			}
		}

		public WebHierarchicalDataGrid MainGrid { get; private set; }

		// The band the grid shows (the main grid itself for the top level).
		public IBand Band { get { return band; } }

		public bool HasBand { get { return band != null; } }

		// The bands of the grid's child grids.
		public BandCollection Bands { get { return band == null ? new BandCollection(null) : band.Bands; } }

		public string Key { get { return band == null ? string.Empty : band.Key; } }

		// The row the grid is a child grid of (none for the top level).
		public ContainerGridRecord ParentRow { get { return owner == null ? null : owner.Owner; } }

		public int Level { get { return ParentRow == null ? 0 : ParentRow.OwnerControl.Level + 1; } }

		// Set on a child grid made when its row was first expanded.
		public bool IsLoadingOnDemand { get; internal set; }

		// The cells before the data cells: the expansion column when rows can have child grids.
		public int CellIndexOffIncrement { get { return Bands.Count > 0 || band != null && band.IsSelfReference ? 1 : 0; } }

		public new ContainerGridRecordCollection Rows { get { return new ContainerGridRecordCollection(base.Rows); } }

		public GroupedRecordCollection GroupedRows { get { return groupedRows; } }

		internal List<DescriptorObject> ChildDescriptors { get { return childDescriptors; } }

		// The indexes of the rows whose child grids are shown.
		public List<int> VisibleChildGridRowIndecies
		{
			get
			{
				List<int> indexes = new List<int>();
				foreach (ContainerGridRecord row in Rows)
					if (row.Expanded && row.HasRowIslands)
						indexes.Add(row.Index);
				return indexes;
			}
		}

		public ExpandCollapseButton ExpandButton { get { return MainGrid.ExpandButton; } }

		public ExpandCollapseButton CollapseButton { get { return MainGrid.CollapseButton; } }

		public List<EditorProviderBase> EditorProviders { get { return editorProviders ?? (editorProviders = new List<EditorProviderBase>()); } }

		public bool HasEditorProviders { get { return editorProviders != null && editorProviders.Count > 0; } }

		// Shown instead of the rows when the grid could not take the client's state.
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public ITemplate ErrorTemplate { get; set; }

		public bool HasErrorTemplate { get { return ErrorTemplate != null; } }

		public bool IsError { get; set; }

		public void ResetErrorTemplate()
		{
			IsError = false;
		}

		internal void SetID(string id)
		{
			ID = id;
		}

		protected override RunBot CreateRunBot()
		{
			return new ContainerGridBot(this);
		}

		protected override GridRecord CreateRow()
		{
			return new ContainerGridRecord(this);
		}

		// Binds the rows, groups them by the band's grouped columns, and binds the child grids of
		// the levels above the main grid's initial bind depth.
		public override void DataBind()
		{
			base.DataBind();
			groupedRows.Clear();
			if (band != null && band.GroupingSettings.EnableColumnGroupingResolved && band.GroupingSettings.GroupedColumns.Count > 0)
				Group(groupedRows, new List<GridRecord>(base.Rows), band.GroupingSettings.GroupedColumns, 0);
			int depth = MainGrid == null ? 0 : MainGrid.InitialDataBindDepth;
			if (depth < 0 || Level < depth)
				foreach (ContainerGridRecord row in Rows)
					PopulateRecord(row, false);
		}

		private void Group(GroupedRecordCollection groups, List<GridRecord> rows, List<string> columns, int level)
		{
			ControlDataField column = Fields.FromKey(columns[level]);
			foreach (GridRecord row in rows)
			{
				object value = row.GetValue(column);
				GroupedRecord group = groups.Find(g => Equals(g.Value, value));
				if (group == null)
					groups.Add(group = new GroupedRecord(value));
				group.Rows.Add(row);
			}
			if (level + 1 < columns.Count)
				foreach (GroupedRecord group in groups)
					Group(group.ChildGroupRows, group.Rows, columns, level + 1);
		}

		// Makes the row's child grids, one per band of the next level that has data for the row;
		// false when the row has none.
		public bool PopulateRecord(ContainerGridRecord row, bool onDemand)
		{
			row.RowIslands.Clear();
			IEnumerable<IBand> bands = band != null && band.IsSelfReference ? new IBand[] { band } : (IEnumerable<IBand>)Bands;
			foreach (IBand childBand in bands)
			{
				object data = ChildData(row.DataItem, childBand.DataMember);
				if (data == null)
					continue;
				ContainerGrid child = (ContainerGrid)row.RowIslands.CreateCollectionObject("ContainerGrid", childBand.DataMember, childBand.Key);
				child.IsLoadingOnDemand = onDemand;
				child.DataSource = data;
				child.DataBind();
				// A grid without rows is shown only where a behavior of the band needs it (row adding).
				if (child.Rows.Count > 0 || MainGrid.EmptyRowIslandBands.Contains(childBand))
					row.RowIslands.Add(child);
			}
			return row.HasRowIslands;
		}

		// The rows of the relation named by the data member, or the value of the item's property.
		private static object ChildData(object dataItem, string dataMember)
		{
			if (dataItem == null || string.IsNullOrEmpty(dataMember))
				return null;
			DataRowView view = dataItem as DataRowView;
			if (view != null)
				return view.Row.Table.ChildRelations.Contains(dataMember) ? view.CreateChildView(dataMember) : null;
			PropertyDescriptor property = TypeDescriptor.GetProperties(dataItem).Find(dataMember, true);
			return property == null ? null : property.GetValue(dataItem);
		}

		// Registers the script descriptors of the shown child grids and keeps a descriptor of each.
		internal void RegisterScriptDescriptorsForChildGrids()
		{
			childDescriptors.Clear();
			foreach (ContainerGridRecord row in Rows)
				if (row.Expanded)
					foreach (ContainerGrid child in row.RowIslands)
					{
						child.RunBot.RegisterScriptDescriptors();
						childDescriptors.Add(new DescriptorObject(child.ClientID, "Infragistics.Web.UI.ContainerGrid", child.ClientID, child.ID,
							((ContainerGridBot)child.RunBot).GetClientStatePropsString()));
					}
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			RunBot.HandlePreRender();
		}

		// Takes the client state posted for the grid (the field named by the key).
		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			RunBot.LoadClientState(postCollection[postDataKey]);
			return false;
		}

		bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			return LoadPostData(postDataKey, postCollection);
		}

		void IPostBackDataHandler.RaisePostDataChangedEvent()
		{
			RunBot.HandleRaisePostDataChangedEvent();
		}

		string ICollectionObject.GetObjectType() { return "ContainerGrid"; }
		void ICollectionObject.OnAddedToCollection(ObjectCollection collection) { }
		void ICollectionObject.OnRemovedFromCollection(ObjectCollection collection) { }
		void ICollectionObject.SetDirty() { ViewState.SetDirty(true); }
		int ICollectionObject.Index { get { return owner == null ? -1 : owner.IndexOf(this); } }

		bool IStateManager.IsTrackingViewState { get { return IsTrackingViewState; } }
		void IStateManager.TrackViewState() { TrackViewState(); }
		object IStateManager.SaveViewState() { return SaveViewState(); }
		void IStateManager.LoadViewState(object state) { LoadViewState(state); }

		IXPathDataNavigableParent IXPathDataNavigableChild.Parent
		{
			get { return owner; }
			set { throw new NotSupportedException(); }
		}

		int IXPathDataNavigableChild.ChildIndex { get { return owner == null ? 0 : owner.IndexOf(this); } }
	}

	public partial class WebHierarchicalDataGrid : WebDataGrid, IBand, IPostBackDataHandler
	{
		private ContainerGrid gridView;
		private BandCollection bands;
		private readonly GroupingSettings groupingSettings = new GroupingSettings();
		private readonly ExpandCollapseAnimation expandCollapseAnimation = new ExpandCollapseAnimation();
		private ExpandCollapseButton expandButton;
		private ExpandCollapseButton collapseButton;
		internal NameValueCollection postCollectionInternal;

		// How many levels are bound when the grid is bound; -1 binds them all, 0 binds each level when
		// its row is first expanded.
		public int InitialDataBindDepth { get; set; }

		public event EventHandler<ContainerRowEventArgs> RowExpanded;
		public event EventHandler<ContainerRowEventArgs> RowCollapsed;

		// The grid of the top level.
		public ContainerGrid GridView
		{
			get
			{
				if (gridView == null)
				{
					gridView = new ContainerGrid(this, null, this) { ID = "GridView" };
					Controls.Add(gridView);
				}
				return gridView;
			}
		}

		public BandCollection Bands { get { return bands ?? (bands = new BandCollection(this)); } }

		public string Key { get; set; }

		bool IBand.IsSelfReference { get { return false; } }

		string IBand.BandIndexAddress { get { return string.Empty; } }

		public GroupingSettings GroupingSettings { get { return groupingSettings; } }

		public ExpandCollapseAnimation ExpandCollapseAnimation { get { return expandCollapseAnimation; } }

		public ExpandCollapseButton ExpandButton { get { return expandButton ?? (expandButton = new ExpandCollapseButton()); } }

		public ExpandCollapseButton CollapseButton { get { return collapseButton ?? (collapseButton = new ExpandCollapseButton()); } }

		public bool HasExpandButton { get { return expandButton != null; } }

		public bool HasCollapseButton { get { return collapseButton != null; } }

		protected override RunBot CreateRunBot()
		{
			return new HierarchicalGridBot(this);
		}

		// The band at the address ("" the grid itself).
		public IBand FindBand(string address)
		{
			IBand band = this;
			if (string.IsNullOrEmpty(address))
				return band;
			foreach (string part in address.Split('.'))
			{
				int index;
				if (!int.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) || index < 0 || index >= band.Bands.Count)
					return null;
				band = band.Bands[index];
			}
			return band;
		}

		// Binds the top-level grid to the grid's data source (and the levels the bind depth names).
		public override void DataBind()
		{
			ContainerGrid view = GridView;
			if (view.Fields.Count == 0)
				foreach (ControlDataField field in Columns)
					view.Fields.Add((ControlDataField)field.Clone());
			view.DataSource = DataSource;
			view.DataMember = DataMember;
			view.DataKeyFields = DataKeyFields;
			view.DataBind();
		}

		// Binds the rows again (after behaviors that limit them were switched off).
		public void RefreshBehaviors()
		{
			DataBind();
		}

		// Expands every row of every level, binding the child grids not bound yet.
		public void ExpandAll()
		{
			ExpandAll(GridView);
		}

		private static void ExpandAll(ContainerGrid grid)
		{
			foreach (ContainerGridRecord row in grid.Rows)
			{
				if (!row.HasRowIslands)
					grid.PopulateRecord(row, true);
				row.Expanded = row.HasRowIslands;
				foreach (ContainerGrid child in row.RowIslands)
					ExpandAll(child);
			}
		}

		// The bands whose child grids are kept for rows without child rows.
		internal List<IBand> EmptyRowIslandBands { get; } = new List<IBand>();

		// Records whether a behavior of the band's child grids needs grids for rows without child rows.
		public void ResolveEnableEmptyRowIslands(IBand band)
		{
			bool enables = false;
			Resolve(GridView, band, ref enables);
			EmptyRowIslandBands.Remove(band);
			if (enables)
				EmptyRowIslandBands.Add(band);
		}

		private static void Resolve(ContainerGrid grid, IBand band, ref bool enables)
		{
			if (grid.Band == band)
				foreach (GridBehavior behavior in grid.Behaviors)
					enables |= behavior is IEmptyRowIslands && ((IEmptyRowIslands)behavior).EnablesEmptyRowIslands;
			foreach (ContainerGridRecord row in grid.Rows)
				if (row.HasRowIslands)
					foreach (ContainerGrid child in row.RowIslands)
						Resolve(child, band, ref enables);
		}

		internal void OnEventRowExpanded(ContainerGridRecord row)
		{
			if (RowExpanded != null)
				RowExpanded(this, new ContainerRowEventArgs(row));
		}

		internal void OnEventRowCollapsed(ContainerGridRecord row)
		{
			if (RowCollapsed != null)
				RowCollapsed(this, new ContainerRowEventArgs(row));
		}

		// Keeps the posted data for child grids made while the client state is loaded, and takes the
		// grid's client state (the field named by the key).
		bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			postCollectionInternal = postCollection;
			RunBot.LoadClientState(postCollection[postDataKey]);
			return false;
		}

		void IPostBackDataHandler.RaisePostDataChangedEvent()
		{
			RunBot.HandleRaisePostDataChangedEvent();
		}
	}

	public abstract partial class BaseGrid
	{
		// The grid's bot keeps its own state beside the grid's.
		protected override object SaveAdditionalViewState()
		{
			return ((IStateManager)RunBot).SaveViewState();
		}

		protected override void LoadAdditionalViewState(object savedState)
		{
			((IStateManager)RunBot).LoadViewState(savedState);
		}
	}
}
