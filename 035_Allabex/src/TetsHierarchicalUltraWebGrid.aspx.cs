/*
 * Builds a DataSet of five tables and binds it to the gridCalc grid for hierarchical display.
 * OnInit wires the grid's events. On data-source initialization, GetData replaces the ds field and
 * TestTables fills it, so TestTables must run only after ds exists. Relations link t1 to t2 and
 * t3, and t2 to t3; t4 and t5 stay unrelated.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Plugins_Tests_TetsHierarchicalUltraWebGrid : System.Web.UI.Page
{
    protected override void OnInit(EventArgs e)
    {
        InitializeComponent();
        base.OnInit(e);
    }
    
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.gridCalc.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(this.gridCalc_InitializeLayout);
        this.gridCalc.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.gridCalc_InitializeDataSource);

    }

    void gridCalc_InitializeDataSource(object sender, Infragistics.WebUI.UltraWebGrid.UltraGridEventArgs e)
    {
        GetData();
        gridCalc.DataSource = ds;
    }

    void gridCalc_InitializeLayout(object sender, Infragistics.WebUI.UltraWebGrid.LayoutEventArgs e)
    {
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        
    }

    public DataSet ds;
    public void GetData()
    {
        ds = new DataSet();
        // TestTables adds tables and relations to ds, so it depends on the fresh DataSet made on
        // the previous line.
        TestTables();
    }

    public void TestTables()
    {
            // Tables t2 to t5 share the ID, PARENT_ID, NAME schema, while t1 has no PARENT_ID and
            // serves as the top level.
            DataTable tbl = new DataTable(@"t1");
            DataTable tbl1 = new DataTable(@"t2");
            DataTable tbl2 = new DataTable(@"t3");
            DataTable tbl3 = new DataTable(@"t4");
            DataTable tbl4 = new DataTable(@"t5");
            tbl.Columns.Add("ID", typeof(Int32));
            tbl.Columns.Add("NAME", typeof(String));

            tbl1.Columns.Add("ID", typeof(Int32));
            tbl1.Columns.Add("PARENT_ID", typeof(Int32));
            tbl1.Columns.Add("NAME", typeof(String));

            tbl2.Columns.Add("ID", typeof(Int32));
            tbl2.Columns.Add("PARENT_ID", typeof(Int32));
            tbl2.Columns.Add("NAME", typeof(String));

            tbl3.Columns.Add("ID", typeof(Int32));
            tbl3.Columns.Add("PARENT_ID", typeof(Int32));
            tbl3.Columns.Add("NAME", typeof(String));

            tbl4.Columns.Add("ID", typeof(Int32));
            tbl4.Columns.Add("PARENT_ID", typeof(Int32));
            tbl4.Columns.Add("NAME", typeof(String));

            var rw = default(DataRow);
            var rw1 = default(DataRow);
            var rw2 = default(DataRow);
            var rw3 = default(DataRow);
            var rw4 = default(DataRow);
            for (int i = 0; i <= 10 - 1; i++)
            {
                rw = tbl.NewRow();
                rw1 = tbl1.NewRow();
                rw2 = tbl2.NewRow();
                rw3 = tbl3.NewRow();
                rw4 = tbl4.NewRow();

                // Chained assignment gives every key column the loop value, e.g. i = 4 sets ID and
                // PARENT_ID to 4 in all tables, so each t1 row has exactly one matching child in
                // t2 and in t3. The key "id" reaches "ID" through case-insensitive lookup.
                rw["id"] = rw1["ID"] = rw1["PARENT_ID"] = rw2["ID"] = rw2["PARENT_ID"] = rw3["ID"] = rw3["PARENT_ID"] = rw4["ID"] = rw4["PARENT_ID"] = i;
                rw["NAME"] = string.Format("NAME ROW1_{0}", i);
                rw1["NAME"] = string.Format("NAME ROW2_{0}", i);
                rw2["NAME"] = string.Format("NAME ROW3_{0}", i);
                rw3["NAME"] = string.Format("NAME ROW4_{0}", i);
                rw4["NAME"] = string.Format("NAME ROW5_{0}", i);

                tbl.Rows.Add(rw);
                tbl1.Rows.Add(rw1);
                tbl2.Rows.Add(rw2);
                tbl3.Rows.Add(rw3);
                tbl4.Rows.Add(rw4);
            }
            ds.Tables.Add(tbl);
            ds.Tables.Add(tbl1);
            ds.Tables.Add(tbl2);
            ds.Tables.Add(tbl3);
            ds.Tables.Add(tbl4);

            // Tables are addressed by index, which matches the add order t1 to t5 above. Adding a
            // relation by default also adds a unique constraint on the parent ID and a foreign-key
            // constraint on the child, which these distinct values 0 to 9 satisfy.
            var rel = new DataRelation("rel", ds.Tables[0].Columns["ID"], ds.Tables[1].Columns["PARENT_ID"]);
            ds.Relations.Add(rel);

            var rel1 = new DataRelation("rel1", ds.Tables[0].Columns["ID"], ds.Tables[2].Columns["PARENT_ID"]);
            ds.Relations.Add(rel1);

            // t3 thereby has two parents on its PARENT_ID column: t1 through rel1 and t2 through
            // rel3.
            var rel3 = new DataRelation("rel3", ds.Tables[1].Columns["ID"], ds.Tables[2].Columns["PARENT_ID"]);
            ds.Relations.Add(rel3);
    }
}
