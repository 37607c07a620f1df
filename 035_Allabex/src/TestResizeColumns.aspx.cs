/*
 * Serves a grid a generated five-column table of ten rows and hides its NAME2 column. The
 * data-source handler calls GetData, which rebuilds the public ds field, and only then reads ds,
 * so those two steps must stay in that order.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebGrid;

public partial class Plugins_Tests_TestResizeColumns : System.Web.UI.Page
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
        this.UltraWebGrid1.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(this.UltraWebGrid1_InitializeLayout);
        this.UltraWebGrid1.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.UltraWebGrid1_InitializeDataSource);
    }

    void UltraWebGrid1_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        this.GetData();
        this.UltraWebGrid1.DataSource = ds;
    }

    void UltraWebGrid1_InitializeLayout(object sender, Infragistics.WebUI.UltraWebGrid.LayoutEventArgs e)
    {
        // FromKey expects the NAME2 column built in GetData; the data still holds it, only its
        // display is hidden.
        e.Layout.Bands[0].Columns.FromKey("NAME2").Hidden = true;
    }
    protected void Page_Load(object sender, EventArgs e)
    {
       
    }


    public DataSet ds;
    public void GetData()
    {
        // A new DataSet on each call, so repeated requests never add a second t1 table to the same
        // set.
        ds = new DataSet();
        DataTable tbl = new DataTable("t1"); 
        tbl.Columns.Add("ID", typeof(Int32));
        tbl.Columns.Add("NAME1", typeof(String)); 
        tbl.Columns.Add("NAME2", typeof(String)); 
        tbl.Columns.Add("NAME3", typeof(String));
        tbl.Columns.Add("NAME4", typeof(String));

        var rw = default(DataRow);
        for (int i = 0; i <= 10 - 1; i++)
        {
            rw = tbl.NewRow();

            // Key "Id" differs in case from the column "ID"; DataRow name lookup falls back to a
            // case-insensitive match, so this fills ID.
            rw["Id"] =  i;
            rw["NAME1"] =  string.Format("blabla_{0}", i);
            rw["NAME2"] =  string.Format("yapyop{0}", i);
            rw["NAME3"] =  string.Format("Chapchap_{0}", i);
            rw["NAME4"] =  string.Format("nahnah_{0}", i);
            
            tbl.Rows.Add(rw);
        }
        ds.Tables.Add(tbl);
        
    }


}
