// Stand-in for the rows, bound columns, bands and grid events of the WebDataGrid
// (Infragistics.Web.UI.GridControls, vendor library not available), as part 021's editing behaviors
// use them: the grid binds one row per record of its data source (through part 021's GridDataBot),
// finds a row by its key values or index, raises its row editing events from one event list, and
// hands the actions the client posts (behavior name, action, id, value, tag) to its behaviors.
// Written from the callers in this repo only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI;
using Infragistics.Web.UI.Framework.Data;

namespace Infragistics.Web.UI.GridControls
{
	public delegate void RowUpdatingHandler(object sender, RowUpdatingEventArgs e);
	public delegate void RowUpdatedHandler(object sender, RowUpdatedEventArgs e);
	public delegate void RowDeletingHandler(object sender, RowDeletingEventArgs e);
	public delegate void RowDeletedHandler(object sender, RowDeletedEventArgs e);
	public delegate void RowAddingHandler(object sender, RowAddingEventArgs e);
	public delegate void RowAddedHandler(object sender, RowAddedEventArgs e);

	public enum AddNewRowAlignment
	{
		Top,
		Bottom
	}

	// No row of the grid has the key the client named.
	public class MissingRecordException : Exception
	{
		public MissingRecordException(string message, object[] key) : base(message)
		{
			Key = key;
		}

		public object[] Key { get; private set; }
	}

	// A column bound to a field of the data source.
	public class BoundDataField : GridField
	{
		public string DataFieldName
		{
			get { return GetValue("DataFieldName", string.Empty); }
			set { SetValue("DataFieldName", value, string.Empty); }
		}
	}

	// A row of a grid: its cells, its key values and the record it is bound to.
	public class GridRecord : ControlDataRecord
	{
		private readonly List<GridRecordItem> items = new List<GridRecordItem>();
		private readonly Hashtable xmlAttributes = new Hashtable();

		internal GridRecordCollection Owner { get; set; }

		public List<GridRecordItem> Items { get { return items; } }

		// The values of the grid's key fields in this row.
		public object[] DataKey { get; set; }

		public object DataItem { get { return DataSourceRecord == null ? null : DataSourceRecord.DataItem; } }

		public int Index { get { return Owner == null ? -1 : Owner.IndexOf(this); } }

		public IDPair IDPair { get { return new IDPair(DataKey, Index); } }

		// The attributes of the row's element in the grid's xml.
		public Hashtable XmlAttributes { get { return xmlAttributes; } }

		public TemplateContainer TemplateContainer { get; set; }

		public bool HasTemplate { get { return TemplateContainer != null; } }

		// The value of the row's cell in the column.
		public object GetValue(ControlDataField field)
		{
			foreach (GridRecordItem item in items)
				if (item.Column == field)
					return item.Value;
			return null;
		}
	}

	public class GridRecordCollection : IEnumerable<GridRecord>
	{
		private readonly List<GridRecord> list = new List<GridRecord>();
		private readonly WebDataGrid grid;

		public GridRecordCollection(WebDataGrid grid)
		{
			this.grid = grid;
		}

		public int Count { get { return list.Count; } }

		public GridRecord this[int index] { get { return list[index]; } }

		public int IndexOf(GridRecord row)
		{
			return list.IndexOf(row);
		}

		internal void Add(GridRecord row)
		{
			row.Owner = this;
			list.Add(row);
		}

		public void RemoveAt(int index)
		{
			list[index].Owner = null;
			list.RemoveAt(index);
		}

		internal void Clear()
		{
			foreach (GridRecord row in list)
				row.Owner = null;
			list.Clear();
		}

		// A new row with an empty cell for each column, in no collection.
		public ControlDataRecord CreateRecord()
		{
			GridRecord row = new GridRecord();
			for (int i = 0; i < grid.Fields.Count; i++)
				row.Items.Add(new GridRecordItem(grid.Fields[i] as GridField, null));
			return row;
		}

		// The row with the key values of the id, or, for an id without key, the row at its index.
		public GridRecord FromIDPair(IDPair id)
		{
			if (id.Key != null && id.Key.Length > 0)
			{
				foreach (GridRecord row in list)
					if (row.DataKey != null && SameKey(row.DataKey, id.Key))
						return row;
				return null;
			}
			return id.Index >= 0 && id.Index < list.Count ? list[id.Index] : null;
		}

		private static bool SameKey(object[] a, object[] b)
		{
			if (a.Length != b.Length)
				return false;
			for (int i = 0; i < a.Length; i++)
				if (!string.Equals(Convert.ToString(a[i], CultureInfo.InvariantCulture), Convert.ToString(b[i], CultureInfo.InvariantCulture)))
					return false;
			return true;
		}

		public IEnumerator<GridRecord> GetEnumerator() { return list.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
	}

	// A level of a hierarchical grid, with the editing event handlers set for its grids.
	public partial class Band : IBand
	{
		public static readonly object EventRowUpdatingID = new object();
		public static readonly object EventRowUpdatedID = new object();
		public static readonly object EventRowDeletingID = new object();
		public static readonly object EventRowDeletedID = new object();
		public static readonly object EventRowAddingID = new object();
		public static readonly object EventRowAddedID = new object();

		private readonly EventHandlerList behaviorEvents = new EventHandlerList();

		public string Key { get; set; }

		public EventHandlerList BehaviorEvents { get { return behaviorEvents; } }
	}

	public partial class WebDataGrid : IPostBackDataHandler
	{
		public static readonly object EventRowUpdatingID = new object();
		public static readonly object EventRowUpdatedID = new object();
		public static readonly object EventRowDeletingID = new object();
		public static readonly object EventRowDeletedID = new object();
		public static readonly object EventRowAddingID = new object();
		public static readonly object EventRowAddedID = new object();

		private readonly EventHandlerList gridEvents = new EventHandlerList();
		private GridBehaviorEvents behaviorEvents;
		private GridRecordCollection rows;
		private readonly List<ControlDataRecord> headerXml = new List<ControlDataRecord>();
		private readonly List<ControlDataRecord> footerXml = new List<ControlDataRecord>();
		private object[] postedActions;

		public WebDataGrid()
		{
			ShowHeader = true;
		}

		// The handlers of the grid's row editing events.
		public EventHandlerList GridEvents { get { return gridEvents; } }

		public GridBehaviorEvents BehaviorEvents { get { return behaviorEvents ?? (behaviorEvents = new GridBehaviorEvents(this)); } }

		public event RowUpdatingHandler RowUpdating { add { gridEvents.AddHandler(EventRowUpdatingID, value); } remove { gridEvents.RemoveHandler(EventRowUpdatingID, value); } }
		public event RowUpdatedHandler RowUpdated { add { gridEvents.AddHandler(EventRowUpdatedID, value); } remove { gridEvents.RemoveHandler(EventRowUpdatedID, value); } }
		public event RowDeletingHandler RowsDeleting { add { gridEvents.AddHandler(EventRowDeletingID, value); } remove { gridEvents.RemoveHandler(EventRowDeletingID, value); } }
		public event RowDeletedHandler RowDeleted { add { gridEvents.AddHandler(EventRowDeletedID, value); } remove { gridEvents.RemoveHandler(EventRowDeletedID, value); } }
		public event RowAddingHandler RowAdding { add { gridEvents.AddHandler(EventRowAddingID, value); } remove { gridEvents.RemoveHandler(EventRowAddingID, value); } }
		public event RowAddedHandler RowAdded { add { gridEvents.AddHandler(EventRowAddedID, value); } remove { gridEvents.RemoveHandler(EventRowAddedID, value); } }

		// The names of the key fields of the data source, separated by commas.
		public string DataKeyFields { get; set; }

		// Whether the rows are kept in view state between postbacks.
		public bool EnableDataViewState { get; set; }

		// The client's offset from UTC in milliseconds, added to the dates it sends.
		public double ClientUTCOffset { get; set; }

		public bool ShowHeader { get; set; }

		public bool ShowFooter { get; set; }

		public string ItemCssClass { get; set; }

		// The records written before and after the rows (the add-new row, ...).
		public List<ControlDataRecord> HeaderXml { get { return headerXml; } }

		public List<ControlDataRecord> FooterXml { get { return footerXml; } }

		// Set when the rows must be bound again from the data source.
		public bool RequireRecordsClear { get; set; }

		public bool NeedsDataSourceInvalidated { get; set; }

		// Set when the whole grid is sent back to the client after a callback.
		public bool FullAsyncRenderRequested { get; private set; }

		public void RequestFullAsyncRender()
		{
			FullAsyncRenderRequested = true;
		}

		public void InvalidateDataSource()
		{
			NeedsDataSourceInvalidated = true;
			RequireRecordsClear = true;
		}

		// The rows, bound from the data source when they are not yet (or must be again).
		public GridRecordCollection Rows
		{
			get
			{
				if (rows == null || RequireRecordsClear)
					RequireDataBinding(true);
				return rows;
			}
		}

		public GridRecordCollection Records { get { return Rows; } }

		// Binds the rows unless they are bound already (or binds them again when forced).
		public void RequireDataBinding(bool force)
		{
			if (rows == null || force)
				DataBind();
		}

		// The view the grid's creates, updates and deletes go through.
		public DataSourceObjectView GetCrudDataView()
		{
			return GetDataView();
		}

		// One row per record of the data source, with a cell per column and the key field values.
		public override void DataBind()
		{
			base.DataBind();
			if (rows == null)
				rows = new GridRecordCollection(this);
			rows.Clear();
			RequireRecordsClear = false;
			string[] keyFields = string.IsNullOrEmpty(DataKeyFields) ? new string[0] : DataKeyFields.Split(',');
			GridDataBot bot = new GridDataBot(this);
			while (true)
			{
				GridRecord row = CreateRow();
				if (!bot.BindRow(row))
					break;
				DataRecord record = row.DataSourceRecord;
				for (int i = 0; i < Fields.Count; i++)
				{
					GridField field = Fields[i] as GridField;
					BoundDataField bound = field as BoundDataField;
					string name = bound == null ? null : string.IsNullOrEmpty(bound.DataFieldName) ? bound.Key : bound.DataFieldName;
					object value = name == null ? null : record.GetValue(name);
					if (field != null && field.Type == null && name != null)
						field.Type = record.GetFieldType(name);
					row.Items.Add(new GridRecordItem(field, value == DBNull.Value ? null : value));
				}
				row.DataKey = new object[keyFields.Length];
				for (int k = 0; k < keyFields.Length; k++)
					row.DataKey[k] = record.GetValue(keyFields[k].Trim());
				rows.Add(row);
			}
		}

		// A new row of the grid (a child grid's rows can hold child grids).
		protected virtual GridRecord CreateRow()
		{
			return new GridRecord();
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			if (Page != null)
				Page.RegisterRequiresPostBack(this);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			foreach (GridBehavior behavior in Behaviors)
				behavior.Load();
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			BehaviorEvents.OnPreRender();
		}

		protected override void OnUnload(EventArgs e)
		{
			foreach (GridBehavior behavior in Behaviors)
				behavior.Unload();
			base.OnUnload(e);
		}

		// The client posts its actions as a JSON list: [[behavior, action, id, value, tag], ...].
		bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			string posted = postCollection[postDataKey];
			postedActions = string.IsNullOrEmpty(posted) ? null : JavaScriptSerializer.DeserializeObject(posted) as object[];
			return postedActions != null && postedActions.Length > 0;
		}

		// Hands each posted action to the behavior it names (a behavior held by a container too).
		void IPostBackDataHandler.RaisePostDataChangedEvent()
		{
			object[] actions = postedActions;
			postedActions = null;
			if (actions == null)
				return;
			foreach (object entry in actions)
			{
				object[] action = entry as object[];
				if (action == null || action.Length < 2)
					continue;
				GridBehavior behavior = FindBehavior(Behaviors, action[0] as string);
				if (behavior != null)
					behavior.PerformAction((string)action[1], action.Length > 2 ? action[2] : null, action.Length > 3 ? action[3] : null, action.Length > 4 ? action[4] : null);
			}
		}

		private static GridBehavior FindBehavior(GridBehaviorCollection behaviors, string name)
		{
			foreach (GridBehavior behavior in behaviors)
			{
				if (behavior.Name == name)
					return behavior;
				GridBehaviorContainer container = behavior as GridBehaviorContainer;
				GridBehavior found = container == null ? null : FindBehavior(container.ChildBehaviors, name);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
