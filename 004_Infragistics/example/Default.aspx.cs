// The example page of the control vendor's parts: each of their controls that renders and that no
// page of the site uses, bound to a small table the page makes, with the server events they raise
// written to the label. The tables are kept in the session, so an edited row stays edited.
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.EditorControls;
using Infragistics.Web.UI.GridControls;
using Infragistics.WebUI.Data;
using Infragistics.WebUI.UltraWebNavigator;
using Infragistics.WebUI.WebCombo;
using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.WebSchedule;
using Group = Infragistics.WebUI.UltraWebListbar.Group;
using Item = Infragistics.WebUI.UltraWebListbar.Item;
using UltraWebListbar = Infragistics.WebUI.UltraWebListbar.UltraWebListbar;

namespace InfragisticsExample
{
	public class Default : Page
	{
		protected Label Events;
		protected PlaceHolder GridPlace, HierarchyPlace, ComboPlace, EditPlace, TreePlace, ListbarPlace, SchedulePlace, LicencePlace;
		private WebCombo combo;
		private UltraWebTree tree;

		// The schedule's data provider (not among the parts) makes the bindings; a derived class may too.
		private class AuditBinding : AppointmentBinding
		{
		}

		private void Log(string text)
		{
			Events.Text += (Events.Text.Length > 0 ? "<br />" : "") + HttpUtility.HtmlEncode(text);
		}

		// The organisations with their staff and the audits of today.
		private DataSet Data()
		{
			DataSet set = Session["data"] as DataSet;
			if (set != null)
				return set;
			set = new DataSet();
			DataTable orgs = set.Tables.Add("Orgs");
			orgs.Columns.Add("ID", typeof(int));
			orgs.Columns.Add("Name", typeof(string));
			orgs.Columns.Add("Sum", typeof(decimal));
			orgs.Rows.Add(1, "Склад", 120.5m);
			orgs.Rows.Add(2, "Касса", 40m);
			orgs.Rows.Add(3, "Банк", 300m);
			DataTable staff = set.Tables.Add("Staff");
			staff.Columns.Add("ID", typeof(int));
			staff.Columns.Add("OrgID", typeof(int));
			staff.Columns.Add("Name", typeof(string));
			staff.Rows.Add(10, 1, "Иванов");
			staff.Rows.Add(11, 1, "Петров");
			staff.Rows.Add(12, 2, "Сидорова");
			set.Relations.Add("OrgStaff", orgs.Columns["ID"], staff.Columns["OrgID"]);
			DataTable audits = set.Tables.Add("Audits");
			audits.Columns.Add("ActivityID", typeof(int));
			audits.Columns.Add("Subject", typeof(string));
			audits.Columns.Add("StartDateTimeUtc", typeof(DateTime));
			audits.Columns.Add("Duration", typeof(int));
			audits.Rows.Add(1, "Ревизия кассы", DateTime.Today.AddHours(9), 60);
			audits.Rows.Add(2, "Инвентаризация склада", DateTime.Today.AddHours(11.5), 90);
			set.AcceptChanges();
			Session["data"] = set;
			return set;
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			DataSet data = Data();
			DataTable orgs = data.Tables["Orgs"];

			// WebDataGrid with the editing core: a row edited raises RowUpdating and RowUpdated.
			WebDataGrid grid = new WebDataGrid { ID = "grid", DataSource = orgs, DataKeyFields = "ID" };
			foreach (DataColumn column in orgs.Columns)
				grid.Fields.Add(new BoundDataField { Key = column.ColumnName, DataFieldName = column.ColumnName });
			grid.Fields[1].HeaderCaption.Text = "Название";
			grid.Fields[2].HeaderCaption.Text = "Сумма";
			EditingCore editing = new EditingCore();
			grid.Behaviors.Add(editing);
			editing.RowUpdating += (s, a) => Log("WebDataGrid RowUpdating: «" + a.OldValues["Name"] + "» → «" + a.Values["Name"] + "»");
			editing.RowUpdated += (s, a) => Log("WebDataGrid RowUpdated: " + (a.Exception == null ? "строка записана" : a.Exception.Message));
			GridPlace.Controls.Add(grid);
			grid.DataBind();

			// WebHierarchicalDataGrid: the staff of a row are bound when the row is expanded.
			WebHierarchicalDataGrid hierarchy = new WebHierarchicalDataGrid { ID = "whdg", DataSource = data, DataMember = "Orgs", DataKeyFields = "ID" };
			hierarchy.Columns.Add(new BoundDataField { Key = "Name", DataFieldName = "Name" });
			hierarchy.Columns[0].HeaderCaption.Text = "Название";
			Band band = new Band { Key = "Staff", DataMember = "OrgStaff", DataKeyFields = "ID" };
			band.Columns.Add(new BoundDataField { Key = "Name", DataFieldName = "Name" });
			hierarchy.Bands.Add(band);
			hierarchy.RowExpanded += (s, a) => Log("WebHierarchicalDataGrid RowExpanded: «" + a.Row.Items[0].Value + "», сотрудников: " + a.Row.RowIslands[0].Rows.Count);
			HierarchyPlace.Controls.Add(hierarchy);
			hierarchy.DataBind();

			// WebCombo: a row chosen in its drop-down raises SelectedRowChanged.
			combo = new WebCombo { ID = "combo", DataSource = orgs, DataTextField = "Name", DataValueField = "ID" };
			combo.SelectedRowChanged += (s, a) => Log("WebCombo SelectedRowChanged: «" + combo.DisplayValue + "» (ID " + combo.DataValue + ")");
			ComboPlace.Controls.Add(combo);

			// WebNumericEdit: a new value posts back and raises ValueChange; text that is no number is refused.
			WebNumericEdit sum = new WebNumericEdit { ID = "sum", AutoPostBack = true, MinValue = 0 };
			sum.ValueChange += (s, a) => Log("WebNumericEdit ValueChange: " + a.Value);
			EditPlace.Controls.Add(sum);

			tree = new UltraWebTree { ID = "tree" };
			tree.NodeClicked += (s, a) => Log("UltraWebTree NodeClicked: " + a.Node.Text);
			TreePlace.Controls.Add(tree);

			UltraWebListbar listbar = new UltraWebListbar { ID = "listbar" };
			Group orgGroup = listbar.Groups.Add("Организации");
			foreach (DataRow row in orgs.Rows)
				orgGroup.Items.Add(new Item((string)row["Name"], null));
			Group staffGroup = listbar.Groups.Add("Сотрудники");
			foreach (DataRow row in data.Tables["Staff"].Rows)
				staffGroup.Items.Add(new Item((string)row["Name"], null));
			ListbarPlace.Controls.Add(listbar);

			// The schedule views over today's audits, made by the appointment binding.
			WebScheduleInfo info = new WebScheduleInfo { ID = "info", TimeZoneOffset = TimeSpan.Zero, ActiveDay = DateTime.Today };
			AppointmentBinding binding = new AuditBinding { WebScheduleInfo = info };
			foreach (DataRow row in data.Tables["Audits"].Rows)
				info.Activities.Add((Appointment)binding.CreateObject(row));
			SchedulePlace.Controls.Add(info);
			SchedulePlace.Controls.Add(new WebDayView { ID = "day" });
			SchedulePlace.Controls.Add(new WebCalendarView { ID = "calendar" });

			// A licensed control is shown only with its licence; the licence provider grants none.
			try
			{
				LicenseManager.Validate(typeof(WebMonthCalendar));
				LicencePlace.Controls.Add(new WebMonthCalendar { ID = "month" });
			}
			catch (LicenseException ex)
			{
				LicencePlace.Controls.Add(new Label { Text = HttpUtility.HtmlEncode(ex.Message) });
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			combo.DataBind();
			if (IsPostBack)
				return;
			// The tree keeps its nodes in view state.
			foreach (DataRow org in Data().Tables["Orgs"].Rows)
			{
				Node node = tree.Nodes.Add(new Node((string)org["Name"], org["ID"].ToString(), "", "", ""));
				foreach (DataRow person in org.GetChildRows("OrgStaff"))
					node.Nodes.Add(new Node((string)person["Name"], person["ID"].ToString(), "", "", ""));
				node.Expanded = true;
			}
		}
	}
}
