/*
 * Shows a five-column grid with a two-row header and two computed columns, keeping view state in
 * the session. Page_Load and the data-source handler both set the grid's source from GetData,
 * which builds a new DataSet on each call. The layout handler groups col1 and col2 under a Test1
 * header, lets col3 to col5 span both header rows, and adds Dim and DimExt columns once. The row
 * handler fills those two columns from col2.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using QUAVANIA = Infragistics.WebUI.UltraWebGrid;
public partial class TestheaderFilter : System.Web.UI.Page
{
    protected override void OnInit(EventArgs e)
    {
        // Grid events are attached before base.OnInit raises the page's Init event.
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
        this.uwgDictionary.InitializeRow += new Infragistics.WebUI.UltraWebGrid.InitializeRowEventHandler(this.uwgDictionary_InitializeRow);
        this.uwgDictionary.SortColumn += new Infragistics.WebUI.UltraWebGrid.SortColumnEventHandler(this.uwgDictionary_SortColumn);
    }

    void uwgDictionary_SortColumn(object sender, QUAVANIA::SortColumnEventArgs e)
    {
        
    }

    void uwgDictionary_InitializeRow(object sender, Infragistics.WebUI.UltraWebGrid.RowEventArgs e)
    {
        // Dim and DimExt are derived from col2: values of 2 and above map to 1, lower values to 2.
        // For example, col2 "3" gives Dim "1" and DimExt "Ext1", while col2 "0" gives "2" and
        // "Ext2". Both target cells come from columns the layout handler adds.
        if (e.Row.Cells.Exists("col2"))
        {
            // col2 holds text; int.Parse succeeds because GetData writes i.ToString() for 0 to 4
            // there.
            var c1_ = int.Parse(e.Row.Cells.FromKey("col2").Value.ToString());
            if (c1_ >= 2)
            {
                e.Row.Cells.FromKey("Dim").Value = 1.ToString();
            }
            else
            {
                e.Row.Cells.FromKey("Dim").Value = 2.ToString();
            }
        }
        if (e.Row.Cells.Exists("col2"))
        {
            var c1_ = int.Parse(e.Row.Cells.FromKey("col2").Value.ToString());
            if (c1_ >= 2)
            {
                e.Row.Cells.FromKey("DimExt").Value = "Ext" + 1.ToString();
            }
            else
            {
                e.Row.Cells.FromKey("DimExt").Value = "Ext" + 2.ToString();
            }
        }
    }

    /// <summary>
    /// View state is kept in the session under the form's ID and a per-window key instead of a
    /// hidden field, so each open page keeps its own entry.
    /// </summary>
    protected override object LoadPageStateFromPersistenceMedium()
    {
        return Allabex.Revizor.Web.UI.Utils.WebUtils.LoadSessionViewState(this);
    }

    /// <summary>
    /// Counterpart of the load override: writes state through the same helper so the next load can
    /// read it back.
    /// </summary>
    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        Allabex.Revizor.Web.UI.Utils.WebUtils.SaveSessionViewState(this, viewState);
    }

    private void uwgDictionary_InitializeLayout(object sender, Infragistics.WebUI.UltraWebGrid.LayoutEventArgs e)
    {
        // A header-only column for the top header row, starting at (0,0) and spanning two columns.
        var c1 = new QUAVANIA::ColumnHeader(true);
        c1.Caption = "Test1";
        c1.Key = "Test1";
        c1.RowLayoutColumnInfo.OriginX = 0;
        c1.RowLayoutColumnInfo.OriginY = 0;
        c1.RowLayoutColumnInfo.SpanY = 1;
        c1.RowLayoutColumnInfo.SpanX = 2;
        // When the header layout already reports this header, the existing Test1 entry is found by
        // key and widened to three columns instead of adding another.
        if (!e.Layout.Bands[0].HeaderLayout.Contains(c1))
        {
            e.Layout.Bands[0].HeaderLayout.Add(c1);
        }
        else
        {
            QUAVANIA::ColumnHeader _column = null;
            // If several headers carry the key Test1, the loop keeps the last one.
            foreach (QUAVANIA::ColumnHeader column in e.Layout.Bands[0].HeaderLayout)
            {
                if (column.Key.Equals("Test1"))
                {
                    _column = column;
                }
            }
            if (_column != null)
            {
                _column.RowLayoutColumnInfo.OriginX = 0;
                _column.RowLayoutColumnInfo.OriginY = 0;
                _column.RowLayoutColumnInfo.SpanY = 1;
                _column.RowLayoutColumnInfo.SpanX = 3;
            }
        }
        e.Layout.Bands[0].Columns.FromKey("col1").HeaderText = "test sample 1";
        e.Layout.Bands[0].Columns.FromKey("col1").Header.Style.HorizontalAlign = HorizontalAlign.Center;
        // OriginY = 1 places the col1 and col2 headers on the second row, under Test1; col3 to
        // col5 instead use SpanY = 2 to fill both rows.
        e.Layout.Bands[0].Columns.FromKey("col1").Header.RowLayoutColumnInfo.OriginY = 1;
        
        e.Layout.Bands[0].Columns.FromKey("col2").HeaderText = "test sample 2";
        e.Layout.Bands[0].Columns.FromKey("col2").Header.Style.HorizontalAlign = HorizontalAlign.Center;
        e.Layout.Bands[0].Columns.FromKey("col2").Header.RowLayoutColumnInfo.OriginY = 1;
        
        e.Layout.Bands[0].Columns.FromKey("col3").HeaderText = "test sample 3";
        e.Layout.Bands[0].Columns.FromKey("col3").Header.Style.HorizontalAlign = HorizontalAlign.Center;
        e.Layout.Bands[0].Columns.FromKey("col3").Header.RowLayoutColumnInfo.SpanY = 2;

        e.Layout.Bands[0].Columns.FromKey("col4").HeaderText = "test sample 4";
        e.Layout.Bands[0].Columns.FromKey("col4").Header.Style.HorizontalAlign = HorizontalAlign.Center;
        e.Layout.Bands[0].Columns.FromKey("col4").Header.RowLayoutColumnInfo.SpanY = 2;

        e.Layout.Bands[0].Columns.FromKey("col5").HeaderText = "test sample 5";
        e.Layout.Bands[0].Columns.FromKey("col5").Header.Style.HorizontalAlign = HorizontalAlign.Center;
        e.Layout.Bands[0].Columns.FromKey("col5").Header.RowLayoutColumnInfo.SpanY = 2;

        // Adding only when FromKey returns null keeps repeated layout passes from adding the
        // column twice; each new column is also put in SortedColumns.
        if (e.Layout.Bands[0].Columns.FromKey("Dim") == null)
        {
            e.Layout.Bands[0].Columns.Add("Dim");
            e.Layout.Bands[0].SortedColumns.Add(e.Layout.Bands[0].Columns.FromKey("Dim"));
        }
        if (e.Layout.Bands[0].Columns.FromKey("DimExt") == null)
        {
            e.Layout.Bands[0].Columns.Add("DimExt");
            e.Layout.Bands[0].SortedColumns.Add(e.Layout.Bands[0].Columns.FromKey("DimExt"));
        }
    }
    protected void uwgDictionary_Init(object sender, EventArgs e)
    {
        // Attaches the same data-source handler that InitializeComponent attaches, here when the
        // grid's Init event fires.
        uwgDictionary.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(uwgDictionary_InitializeDataSource);
    }

    private void uwgDictionary_InitializeDataSource(object sender, Infragistics.WebUI.UltraWebGrid.UltraGridEventArgs e)
    {
        this.uwgDictionary.DataSource = GetData();
    }
    private DataSet GetData()
    {
        // All five columns are strings, so col2 carries its numbers as text, which the row handler
        // parses back.
        DataTable dt = new DataTable();
        DataColumn column1 = new DataColumn("col1", typeof(System.String));
        DataColumn column2 = new DataColumn("col2", typeof(System.String));
        DataColumn column3 = new DataColumn("col3", typeof(System.String));
        DataColumn column4 = new DataColumn("col4", typeof(System.String));
        DataColumn column5 = new DataColumn("col5", typeof(System.String));
        dt.Columns.Add(column1);
        dt.Columns.Add(column2);
        dt.Columns.Add(column3);
        dt.Columns.Add(column4);
        dt.Columns.Add(column5);
        for (int i = 0; i < 5; i++)
        {
            DataRow dr = dt.NewRow();

            dr[0] = "col1ksdhfjhsdjhfjdshjfhdsjhfjhsdfkjsdhkjfhdshfjkhsjfhjsdhfjshjfh1";
            dr[1] = i.ToString();
            dr[2] = "sssss" + i.ToString(); 
            dr[3] = "col4fhjksdhfjhsdjhfjdshjfhdsjhfjhsdfkjsdhkjfhdshfjkhsjfhjsdhfjshjfh4";
            dr[4] = "col5fhjksdhfjhsdjhfjdshjfhdsjhfjhsdfkjsdhkjfhdshfjkhsjfhjsdhfjshjfh5";
            
            dt.Rows.Add(dr);
        }
        // The collection initializer adds dt to the new DataSet's Tables.
        return new DataSet { Tables = { dt } };
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on every request, postbacks included, binding a freshly built DataSet each time.
        this.uwgDictionary.DataSource = GetData();
    }
}
