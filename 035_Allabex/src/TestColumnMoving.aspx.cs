/*
 * Feeds a grid ten generated rows and arranges its headers in two rows. A "group" header spans two
 * columns, and the id and fl1 headers move to the second header row. OnInit wires the grid's
 * layout and data-source events. The data-source handler builds a new table through retData
 * whenever the grid asks for data, and the layout handler places headers by column key.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebGrid;

public partial class Plugins_Tests_TestColumnMoving : System.Web.UI.Page
{
    private DataTable retData()
    {
        // Rows are filled by position below, so this order fixes what dr[0] to dr[5] hold; the
        // layout handler then finds these columns by key.
        DataTable dt = new DataTable();
        dt.Columns.Add("id",typeof(int));
        dt.Columns.Add("fl1", typeof(decimal));
        dt.Columns.Add("fl2", typeof(string));
        dt.Columns.Add("fl3", typeof(string));
        dt.Columns.Add("fl4", typeof(string));
        dt.Columns.Add("fl5", typeof(string));
        for (int i = 0; i < 10; i++)
        {
            DataRow dr = dt.NewRow();
            dr[0] = i;
            // i + 0.001 is a double stored into a decimal column, e.g. 3 becomes 3.001; the string
            // columns get the double's ToString, whose decimal separator follows the current
            // culture.
            dr[1] = i + 0.001;
            dr[2] = (i + 0.001).ToString();
            dr[3] = (i + 0.001).ToString();
            dr[4] = (i + 0.001).ToString();
            dr[5] = (i + 0.001).ToString();

            dt.Rows.Add(dr);
        }

        return dt;
    }
    protected override void OnInit(EventArgs e)
    {
        // Handlers are attached before base.OnInit raises the page's Init event.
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
        UltraWebGrid1.InitializeDataSource +=new InitializeDataSourceEventHandler(uUltraWebGrid1_InitializeDataSource);
    }

    private void UltraWebGrid1_InitializeLayout(object sender, Infragistics.WebUI.UltraWebGrid.LayoutEventArgs e)
    {
        ColumnHeader parentHeader = new ColumnHeader(true);
             
        parentHeader.Key = "group";
        parentHeader.Caption = "group";
        parentHeader.Title = "group";
        // SpanX = 2 makes this extra header cover the width of two columns.
        parentHeader.RowLayoutColumnInfo.SpanX = 2;
        e.Layout.Bands[0].HeaderLayout.Insert(0, parentHeader);

        // OriginY = 1 puts the id and fl1 headers on the second header row; fl2 to fl5 instead
        // fill both rows through SpanY = 2.
        e.Layout.Bands[0].Columns.FromKey("id").Header.RowLayoutColumnInfo.OriginY = 1;
        e.Layout.Bands[0].Columns.FromKey("fl1").Header.RowLayoutColumnInfo.OriginY = 1;
        e.Layout.Bands[0].Columns.FromKey("fl2").Header.RowLayoutColumnInfo.SpanY = 2;
        e.Layout.Bands[0].Columns.FromKey("fl3").Header.RowLayoutColumnInfo.SpanY = 2;
        e.Layout.Bands[0].Columns.FromKey("fl4").Header.RowLayoutColumnInfo.SpanY = 2;
        e.Layout.Bands[0].Columns.FromKey("fl5").Header.RowLayoutColumnInfo.SpanY = 2;
    }

    void uUltraWebGrid1_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        UltraWebGrid1.DataSource = retData();
    }
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
