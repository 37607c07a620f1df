/*
 * Shows a five-column string grid with centered headers and a "Test1" header spanning two header
 * rows. Page view state is kept in the session through WebUtils rather than in the page. GetData
 * supplies the data twice: Page_Load assigns it on every request, and the InitializeDataSource
 * handler assigns it again. That handler is subscribed in InitializeComponent and also in
 * uwgDictionary_Init. Delegates are multicast, so each subscription that runs adds one more call.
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

public partial class Plugins_testheader : System.Web.UI.Page
{
    /// <summary>
    /// View state is read from the session under a per-tab key rather than from the page, so it only
    /// comes back within the same session.
    /// </summary>
    protected override object LoadPageStateFromPersistenceMedium()
    {
        return Allabex.Revizor.Web.UI.Utils.WebUtils.LoadSessionViewState(this);
    }

    /// <summary>
    /// Writes view state through WebUtils.SaveSessionViewState, the counterpart of the load
    /// override above, so state is saved where it is later read.
    /// </summary>
    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        Allabex.Revizor.Web.UI.Utils.WebUtils.SaveSessionViewState(this, viewState);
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
        this.uwgDictionary.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.uwgDictionary_InitializeDataSource);
        this.uwgDictionary.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(this.uwgDictionary_InitializeLayout);

    }

    private void uwgDictionary_InitializeLayout(object sender, Infragistics.WebUI.UltraWebGrid.LayoutEventArgs e)
    {
        // Placed at origin 0,0 with SpanY 2, so the header fills both header rows of the first
        // column. Wrap lets a long caption break across lines.
        ColumnHeader ch = new ColumnHeader();
        ch.Caption = "Test1";
        ch.RowLayoutColumnInfo.OriginX = 0; // не поняли какие координаты используются
        ch.RowLayoutColumnInfo.OriginY = 0;
        ch.RowLayoutColumnInfo.SpanY = 2; // объдиняет объедин€ем 2 строки в 1м столбце
        ch.Style.Wrap = true; // перенос строки в шапке. ѕри ховере выводит весь текст в многострочный тектс

        e.Layout.Bands[0].HeaderLayout.Add(ch);

        // FromKey is expected to find col1 to col5 in band 0 by layout time. If a key is missing,
        // the property access on its result throws.
        e.Layout.Bands[0].Columns.FromKey("col1").HeaderText = "test sample 1";
        e.Layout.Bands[0].Columns.FromKey("col1").Header.Style.HorizontalAlign = HorizontalAlign.Center;
        e.Layout.Bands[0].Columns.FromKey("col1").HeaderStyle.Wrap = true;


        // col2 is the only column here without a HeaderStyle.Wrap setting.
        e.Layout.Bands[0].Columns.FromKey("col2").HeaderText = "test sample 2";
        e.Layout.Bands[0].Columns.FromKey("col2").Header.Style.HorizontalAlign = HorizontalAlign.Center;



        e.Layout.Bands[0].Columns.FromKey("col3").HeaderStyle.Wrap = true;
        e.Layout.Bands[0].Columns.FromKey("col3").HeaderText = "test sample 3";
        e.Layout.Bands[0].Columns.FromKey("col3").Header.Style.HorizontalAlign = HorizontalAlign.Center;
        e.Layout.Bands[0].Columns.FromKey("col3").HeaderStyle.Wrap = true;

        e.Layout.Bands[0].Columns.FromKey("col4").HeaderText = "test sample 4";
        e.Layout.Bands[0].Columns.FromKey("col4").Header.Style.HorizontalAlign = HorizontalAlign.Center;
        e.Layout.Bands[0].Columns.FromKey("col4").HeaderStyle.Wrap = true;

        e.Layout.Bands[0].Columns.FromKey("col5").HeaderText = "test sample 5";
        e.Layout.Bands[0].Columns.FromKey("col5").Header.Style.HorizontalAlign = HorizontalAlign.Center;
        e.Layout.Bands[0].Columns.FromKey("col5").HeaderStyle.Wrap = true;
    }





    /// <summary>
    /// This adds a further subscription of the same handler on top of the one from
    /// InitializeComponent, so each raise runs it once per subscription.
    /// </summary>
    protected void uwgDictionary_Init(object sender, EventArgs e)
    {
        uwgDictionary.InitializeDataSource += new InitializeDataSourceEventHandler(uwgDictionary_InitializeDataSource);


    }

    private void uwgDictionary_InitializeDataSource(object sender, UltraGridEventArgs e)
    {

        uwgDictionary.DataSource = GetData();
    }
    /// <summary>
    /// Builds a five-column string table with five rows. Columns 1, 4 and 5 hold long fixed
    /// strings, and col2 and col3 carry the row index, so row 2 gives "test 2" and "sssss2". The
    /// table is wrapped in a new DataSet before it is returned.
    /// </summary>
    private DataSet GetData() // данные дл€ грида
    {
        System.Data.DataTable dt;
        System.Data.DataColumn cl;


        dt = new System.Data.DataTable();
        cl = new System.Data.DataColumn("col1", typeof(string));
        System.Data.DataColumn cl2 = new System.Data.DataColumn("col2", typeof(string));
        System.Data.DataColumn cl3 = new System.Data.DataColumn("col3", typeof(string));
        System.Data.DataColumn cl4 = new System.Data.DataColumn("col4", typeof(string));
        System.Data.DataColumn cl5 = new System.Data.DataColumn("col5", typeof(string));


        dt.Columns.Add(cl);
        dt.Columns.Add(cl2);
        dt.Columns.Add(cl3);
        dt.Columns.Add(cl4);
        dt.Columns.Add(cl5);

        for (int i = 0; i < 5; i++)
        {
            System.Data.DataRow dr = dt.NewRow();
            dr[0] = "col1ksdhfjhsdjhfjdshjfhdsjhfjhsdfkjsdhkjfhdshfjkhsjfhjsdhfjshjfh1";
            dr[1] = "test " + i;
            dr[2] = "sssss" + i;
            dr[3] = "col4fhjksdhfjhsdjhfjdshjfhdsjhfjhsdfkjsdhkjfhdshfjkhsjfhjsdhfjshjfh4";
            dr[4] = "col5fhjksdhfjhsdjhfjdshjfhdsjhfjhsdfkjsdhkjfhdshfjkhsjfhjsdhfjshjfh5";
            dt.Rows.Add(dr);
        }

        DataSet ds = new DataSet();
        ds.Tables.Add(dt);


        return ds;
    }

    /// <summary>
    /// The data source is set on every request, postbacks included, before the InitializeDataSource
    /// handler sets it again.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        uwgDictionary.DataSource = GetData();
    }
}
