/*
 * Fills an UltraWebGrid from a ten-row in-memory table and adds two extra columns, ID1 and ID2,
 * under a spanning "TEST" group header. Both columns are tagged "ext", added to the band's sorted
 * columns, and filled row by row by an InitializeRow handler that copies the value of the cell
 * keyed "ID". InitializeComponent attaches the layout and data-source handlers from OnInit. The
 * row handler is attached inside the layout handler, so rows are filled only after the extra
 * columns exist.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.UltraWebGrid;

public partial class testFilterAsc : System.Web.UI.Page
{
    /// <summary>
    /// Rows hold id 0 to 9, and fl2 holds the text of i + 0.001, so row 3 holds 3 and "3.001".
    /// ToString on the double uses the current culture, so the decimal separator can differ.
    /// </summary>
    private DataTable retData()
    {

        DataTable dt = new DataTable();
        dt.Columns.Add("id", typeof(int));
        dt.Columns.Add("fl2", typeof(String));
        for (int i = 0; i < 10; i++)
        {
            DataRow dr = dt.NewRow();
            dr[0] = i;
            dr[1] = (i + 0.001).ToString();
            dt.Rows.Add(dr);
        }
        return dt;
    }

    protected override void OnInit(EventArgs e)
    {
        //
        // CODEGEN: This call is required by the ASP.NET Web Form Designer.
        //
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
        this.UltraWebGrid1.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.uUltraWebGrid1_InitializeDataSource);

    }

    private void UltraWebGrid1_InitializeLayout(object sender, Infragistics.WebUI.UltraWebGrid.LayoutEventArgs e)
    {
        ColumnHeader ch_ID = new ColumnHeader();
        ch_ID.Caption = "TEST";
        ch_ID.RowLayoutColumnInfo.OriginY = 0; // первая строка
        ch_ID.RowLayoutColumnInfo.OriginX = 2; // третья колонка
        ch_ID.RowLayoutColumnInfo.SpanX = 2; // 2 колонки
        ch_ID.RowLayoutColumnInfo.SpanY = 1; //  высота 1 строка

        ch_ID.Key = "ID"; //обязательно

        ch_ID.Image.AlternateText = "TEST";

        // The group header covers layout columns 2–3 on row 0. ID1 and ID2 below are placed at
        // OriginX 2 and 3 on row 1, so they sit under it.
        e.Layout.Bands[0].HeaderLayout.Add(ch_ID);




        // Checking FromKey for null keeps the column from being added a second time when the
        // layout already contains it.
        if (e.Layout.Bands[0].Columns.FromKey("ID1") == null)
        {
            UltraGridColumn col_Extended = new UltraGridColumn();
            col_Extended.Key = "ID1";
            col_Extended.HeaderText = "ID1";

            col_Extended.AllowUpdate = Infragistics.WebUI.UltraWebGrid.AllowUpdate.Yes;
            
            UltraGridColumn col = col_Extended;
            col.DataType = @"System.Int32";
            // The ordinal, case-ignoring sort algorithm is set even though ID1 is typed
            // System.Int32.
            col.SortingAlgorithm = SortingAlgorithm.OrdinalIgnoreCase;

            col.Header.RowLayoutColumnInfo.OriginX = 2;
            col.Header.RowLayoutColumnInfo.OriginY = 1; // вторая строка
            col.Header.RowLayoutColumnInfo.SpanX = 1;
            col.Header.RowLayoutColumnInfo.SpanY = 1; // высота одна строка
            // The "ext" tag is the only marker the row handler uses to pick which cells to
            // overwrite.
            col.Tag = "ext";

            e.Layout.Bands[0].Columns.Add(col);
            e.Layout.Bands[0].SortedColumns.Add(col, true);
            
        }
       

        if (e.Layout.Bands[0].Columns.FromKey("ID2") == null)
        {
            UltraGridColumn col_Extended = new UltraGridColumn();
            col_Extended.Key = "ID2";
            col_Extended.HeaderText = "ID2";

            col_Extended.AllowUpdate = Infragistics.WebUI.UltraWebGrid.AllowUpdate.Yes;
            
            UltraGridColumn col = col_Extended;
            col.DataType = @"System.String";
            col.SortingAlgorithm = SortingAlgorithm.OrdinalIgnoreCase;

            col.Header.RowLayoutColumnInfo.OriginX = 3;
            col.Header.RowLayoutColumnInfo.OriginY = 1; // вторая строка
            col.Header.RowLayoutColumnInfo.SpanX = 1;
            col.Header.RowLayoutColumnInfo.SpanY = 1; // высота одна строка
            col.Tag = "ext";

            e.Layout.Bands[0].Columns.Add(col);
            e.Layout.Bands[0].SortedColumns.Add(col, true);

        } 

        ((UltraWebGrid)sender).InitializeRow +=new InitializeRowEventHandler(testFilterAsc_InitializeRow);



    }

    /// <summary>
    /// For each cell whose column carries the "ext" tag, this copies the value of the row's ID
    /// cell. On the row whose ID is 3, both ID1 and ID2 get 3. The null check comes first, so
    /// untagged columns are skipped without calling Equals.
    /// </summary>
    void testFilterAsc_InitializeRow(object sender, RowEventArgs e)
    {
        foreach (UltraGridCell cell in e.Row.Cells)
        {
              
               if ((cell.Column.Tag!=null)&&(cell.Column.Tag.Equals("ext")))
               {
                   cell.Value = e.Row.Cells.FromKey("ID").Value;
               }
               
        }

    }
    /// <summary>
    /// Supplies a freshly built table on each call.
    /// </summary>
    private void uUltraWebGrid1_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        UltraWebGrid1.DataSource = retData();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
