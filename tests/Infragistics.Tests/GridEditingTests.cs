/*
 * Checks how a WebDataGrid with an editing core, row adding and row deleting turns a posted list
 * of client row actions into events and changes to its bound DataTable. Each test builds a fresh
 * two-row grid with Grid, feeds an action string through Post and then inspects the table, the
 * handlers' arguments and the grid's rows. Behaviours not tied to a postback, the add-new row's
 * placement and a view-state round trip, are tested on their own.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Web.UI;
using Infragistics.Web.UI.GridControls;
using Xunit;

namespace Infragistics.Tests
{
	// The WebDataGrid editing behaviors of part 021 (EditingCore with RowAdding and RowDeleting): the
	// client's row actions go through the editing core, raise its events and change the bound table.
	public class GridEditingTests
	{
		/// <summary>
		/// Builds the grid on a table holding rows 1 "Склад" and 2 "Касса"; AcceptChanges marks
		/// them unchanged, and ID is the data key, so posted actions address rows as [1] or [2].
		/// </summary>
		private static WebDataGrid Grid(out EditingCore editing, out DataTable table)
		{
			table = new DataTable();
			table.Columns.Add("ID", typeof(int));
			table.Columns.Add("Name", typeof(string));
			table.Rows.Add(1, "Склад");
			table.Rows.Add(2, "Касса");
			table.AcceptChanges();
			WebDataGrid grid = new WebDataGrid { ID = "grid", DataSource = table, DataKeyFields = "ID" };
			grid.Fields.Add(new BoundDataField { Key = "ID", DataFieldName = "ID" });
			grid.Fields.Add(new BoundDataField { Key = "Name", DataFieldName = "Name" });
			editing = new EditingCore();
			grid.Behaviors.Add(editing);
			editing.Behaviors.Add(new RowAdding());
			editing.Behaviors.Add(new RowDeleting());
			// DataBind creates the two grid rows the tests count against.
			grid.DataBind();
			return grid;
		}

		// What the client posts: [[behavior, action, id, value, tag], ...].
		private static void Post(WebDataGrid grid, string actions)
		{
			IPostBackDataHandler handler = grid;
			// RaisePostDataChangedEvent is called only when LoadPostData reports a change; the
			// actions run within these calls, so any exception they throw escapes from Post.
			if (handler.LoadPostData(grid.UniqueID, new NameValueCollection { { grid.UniqueID, actions } }))
				handler.RaisePostDataChangedEvent();
		}

		[Fact]
		public void AddRow_RaisesRowAddingWithTheValues_AndInsertsWhatTheHandlerLeaves()
		{
			EditingCore editing;
			DataTable table;
			WebDataGrid grid = Grid(out editing, out table);
			RowAddedEventArgs added = null;
			// The handler trims the posted " Банк ", and the table is asserted to hold "Банк", so
			// the row is inserted with the values the handler leaves.
			editing.RowAdding += (sender, e) => e.Values["Name"] = ((string)e.Values["Name"]).Trim();
			editing.RowAdded += (sender, e) => added = e;

			Post(grid, "[[\"RowAdding\",\"AddRow\",null,[{\"DataKeyField\":\"ID\",\"Value\":3},{\"DataKeyField\":\"Name\",\"Value\":\" Банк \"}],null]]");

			Assert.Equal("Банк", table.Select("ID = 3")[0]["Name"]);
			Assert.Null(added.Exception);
			Assert.Equal(new object[] { 3 }, added.RowID.Key);
			Assert.Equal(3, grid.Rows.Count);
			// Reading RowAdding twice gives the same instance.
			Assert.Same(editing.Behaviors.RowAdding, editing.Behaviors.RowAdding);
		}

		[Fact]
		public void DeleteRows_ACancelledRowStays_AMissingRowThrowsUnlessRowDeletedHandlesIt()
		{
			EditingCore editing;
			DataTable table;
			WebDataGrid grid = Grid(out editing, out table);
			List<string> deleted = new List<string>();
			// Row 1 is cancelled and stays; row 2 is deleted and recorded as "ok"; key 9 has no
			// row and is recorded as MissingRecordException, which the handler marks handled. The
			// cancelled row raises no RowDeleted, so only two entries are expected.
			editing.RowsDeleting += (sender, e) => e.Cancel = (int)e.Row.DataKey[0] == 1;
			editing.RowDeleted += (sender, e) => { deleted.Add(e.Exception == null ? "ok" : e.Exception.GetType().Name); e.ExceptionHandled = e.Exception is MissingRecordException; };

			Post(grid, "[[\"RowDeleting\",\"DeleteRow\",null,[{\"key\":[1],\"index\":0},{\"key\":[2],\"index\":1},{\"key\":[9],\"index\":5}],null]]");

			Assert.Single(table.Select());
			Assert.Equal(1, table.Select()[0]["ID"]);
			Assert.Equal(new[] { "ok", "MissingRecordException" }, deleted.ToArray());
			Assert.Equal(1, grid.Rows.Count);

			EditingCore unhandled;
			WebDataGrid other = Grid(out unhandled, out table);
			// A fresh grid without that RowDeleted handler lets the MissingRecordException escape
			// from Post.
			Assert.Throws<MissingRecordException>(() => Post(other, "[[\"RowDeleting\",\"DeleteRow\",null,[{\"key\":[9],\"index\":0}],null]]"));
		}

		[Fact]
		public void UpdateRow_RaisesRowUpdatingWithOldAndNewValues_AndUpdatesTheRow()
		{
			EditingCore editing;
			DataTable table;
			WebDataGrid grid = Grid(out editing, out table);
			string oldName = null;
			editing.RowUpdating += (sender, e) => oldName = (string)e.OldValues["Name"];

			// The action addresses row key 2 and the Name column by key and index; the handler
			// sees the old value "Касса" before the table takes "Касса 2".
			Post(grid, "[[\"EditingCore\",\"UpdateRow\",{\"key\":[2],\"index\":1},[{\"colIdPair\":{\"key\":[\"Name\"],\"index\":1},\"value\":\"Касса 2\"}],null]]");

			Assert.Equal("Касса", oldName);
			Assert.Equal("Касса 2", table.Select("ID = 2")[0]["Name"]);
		}

		[Fact]
		public void RowAddingAlignment_KeepsTheAddNewRowOnOneSideOfTheGrid()
		{
			EditingCore editing;
			DataTable table;
			WebDataGrid grid = Grid(out editing, out table);
			RowAdding adding = editing.Behaviors.RowAdding;

			// Top places the add-new row in the header records; switching to Bottom empties the
			// header and puts a different row instance in the footer.
			adding.Alignment = AddNewRowAlignment.Top;
			GridRecord top = adding.Row;
			Assert.Equal("addNewRow", top.XmlAttributes["rowType"]);
			Assert.Equal(new ControlDataRecord[] { top }, grid.HeaderXml.ToArray());

			adding.Alignment = AddNewRowAlignment.Bottom;
			Assert.Empty(grid.HeaderXml);
			Assert.Equal(new ControlDataRecord[] { adding.Row }, grid.FooterXml.ToArray());
			Assert.NotSame(top, adding.Row);
		}

		[Fact]
		public void RowAddingSelectorCssClass_IsSetByThePageAndKeptInViewState()
		{
			RowAdding adding = new RowAdding();
			((IStateManager)adding).TrackViewState();
			// Set after TrackViewState, so the class goes into the saved state and is restored on
			// a new RowAdding.
			adding.AddNewRowSelectorCssClass = "mySelector";

			RowAdding back = new RowAdding();
			((IStateManager)back).LoadViewState(((IStateManager)adding).SaveViewState());

			Assert.Equal("mySelector", back.AddNewRowSelectorCssClass);
		}
	}
}
