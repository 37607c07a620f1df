using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebGrid;

namespace Infragistics.Tests
{
	/// <summary>
	/// A page built in code: a form and a log of the server events of this request.
	/// </summary>
	public abstract class TestPage : Page
	{
		protected readonly HtmlForm Form1 = new HtmlForm();
		private readonly List<string> log = new List<string>();

		protected void Log(string text)
		{
			log.Add(text);
		}

		protected override void FrameworkInitialize()
		{
			base.FrameworkInitialize();
			Form1.ID = "form1";
			Controls.Add(Form1);
			Build();
		}

		protected abstract void Build();

		protected override void Render(HtmlTextWriter writer)
		{
			base.Render(writer);
			writer.Write("<pre id=\"log\">" + System.Web.HttpUtility.HtmlEncode(string.Join("\n", log.ToArray())) + "</pre>");
		}
	}

	public class GridPage : TestPage
	{
		private UltraWebGrid grid;

		protected override void Build()
		{
			grid = new UltraWebGrid();
			grid.ID = "grid";
			Form1.Controls.Add(grid);
			grid.InitializeDataSource += (s, e) => grid.DataSource = Data();
			grid.InitializeLayout += (s, e) =>
			{
				e.Layout.AllowSortingDefault = AllowSorting.Yes;
				e.Layout.Bands[0].Columns.FromKey("ID").Hidden = true;
				e.Layout.Bands[0].Columns.FromKey("NAME").AllowUpdate = AllowUpdate.Yes;
			};
			grid.InitializeRow += (s, e) => e.Row.Cells.FromKey("SUMMA").Title = ((DataRowView)e.Data)["NAME"].ToString();
			grid.SortColumn += (s, e) => Log("SortColumn " + grid.Bands[e.BandNo].Columns[e.ColumnNo].Key);
			grid.Click += (s, e) => Log("Click " + e.Row.DataKey + " " + e.Cell.Column.Key);
			grid.SelectedRowsChange += (s, e) => Log("Selected " + e.SelectedRows.Count + " " + e.SelectedRows[0].DataKey);
			grid.UpdateCell += (s, e) => Log("UpdateCell " + e.Cell.Row.DataKey + " " + e.Cell.Column.Key + "=" + e.Cell.Value);
		}

		internal static DataTable Data()
		{
			DataTable table = new DataTable("T");
			table.Columns.Add("ID", typeof(int));
			table.Columns.Add("NAME", typeof(string));
			table.Columns.Add("SUMMA", typeof(decimal));
			table.PrimaryKey = new DataColumn[] { table.Columns["ID"] };
			table.Rows.Add(1, "Бета", 20m);
			table.Rows.Add(2, "Альфа", 10.5m);
			table.Rows.Add(3, "Гамма", 30m);
			return table;
		}
	}
}

namespace Infragistics.Tests
{
	using Infragistics.WebUI.WebDataInput;
	using Infragistics.WebUI.WebSchedule;
	using Infragistics.WebUI.UltraWebToolbar;
	using Infragistics.WebUI.UltraWebNavigator;
	using Infragistics.WebUI.UltraWebTab;

	public class EditorsPage : TestPage
	{
		protected override void Build()
		{
			WebTextEdit text = new WebTextEdit { ID = "text" };
			WebNumericEdit number = new WebNumericEdit { ID = "number", DataMode = NumericDataMode.Int, MinValue = 0 };
			WebCurrencyEdit money = new WebCurrencyEdit { ID = "money" };
			WebDateChooser date = new WebDateChooser { ID = "date", AllowNull = true, NullValueRepresentation = NullValueRepresentation.DBNull };
			foreach (Control c in new Control[] { text, number, money, date })
				Form1.Controls.Add(c);
			ValueChangeHandler log = (s, e) => Log(((Control)s).ID + " " + Describe(e.Value));
			text.ValueChange += log;
			number.ValueChange += log;
			money.ValueChange += log;
			date.ValueChanged += (s, e) => Log("date " + Describe(e.Value));
			PreRender += (s, e) => Log("values " + Describe(text.Value) + " " + Describe(number.Value) + " " + Describe(money.Value) + " " + Describe(date.Value));
		}

		private static string Describe(object value)
		{
			if (value == null)
				return "null";
			if (value is DateTime)
				return "DateTime:" + ((DateTime)value).ToString("yyyy-MM-dd");
			return value.GetType().Name + ":" + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public class NavigationPage : TestPage
	{
		protected override void Build()
		{
			UltraWebToolbar toolbar = new UltraWebToolbar { ID = "toolbar" };
			UltraWebMenu menu = new UltraWebMenu { ID = "menu" };
			UltraWebTree tree = new UltraWebTree { ID = "tree" };
			UltraWebTab tab = new UltraWebTab { ID = "tab" };
			foreach (Control c in new Control[] { toolbar, menu, tree, tab })
				Form1.Controls.Add(c);
			Tab first = new Tab("Общие") { Key = "common" };
			Tab second = new Tab("Суммы") { Key = "sums" };
			tab.Tabs.Add(first);
			tab.Tabs.Add(second);
			second.ContentPane.Controls.Add(new Label { ID = "sumsLabel", Text = "Содержимое сумм" });
			toolbar.ButtonClicked += (s, e) => Log("Button " + e.Button.Key + " " + e.Button.Tag);
			menu.MenuItemClicked += (s, e) => Log("Menu " + e.Item.Text + " " + e.Item.DataKey);
			tree.NodeClicked += (s, e) => Log("Node " + e.Node.Text + " " + e.Node.DataPath);
			tree.DemandLoad += (s, e) =>
			{
				Log("DemandLoad " + e.Node.Text);
				e.Node.Nodes.Add(new Node("Дочерний", "child", null, null, null));
			};
			tab.TabClick += (s, e) => Log("Tab " + e.Tab.Key);
			Load += (s, e) =>
			{
				Log("selected tab " + tab.SelectedTab);
				// The page builds the toolbar, menu and tree once; postbacks find them in view state.
				if (IsPostBack)
					return;
				TBarButton save = new TBarButton { Key = "save", Text = "Сохранить", Tag = "SavePlugin" };
				toolbar.Items.Add(save);
				toolbar.Items.AddSeparator();
				toolbar.Items.Add(new TBarButton { Key = "print", Text = "Печать", TargetURL = "print.aspx" });
				Item file = menu.Items.Add(new Item("Файл", "file", "", "", ""));
				file.Items.Add(new Item("Открыть", "open", "", "", ""));
				file.Items.Add(new Item("Выход", "exit", "", "", ""));
				Node root = tree.Nodes.Add(new Node("Справочники", "dicts", "", "", "") { DataPath = "DICTS" });
				root.Nodes.Add(new Node("Организации", "sorg", "", "", "") { DataPath = "SORG" });
				root.Expanded = true;
				tree.Nodes.Add(new Node("Отчёты", "reports", "", "", "") { DataPath = "REPORTS", LoadOnDemand = true });
			};
		}
	}
}
