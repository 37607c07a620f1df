/*
 * Binds an UltraWebGrid to ten generated rows and, during layout, enables row filtering on the
 * decimal column fl1. It then attaches a condition of greater than or equal to 4 to that column's
 * filter. InitializeComponent attaches the layout and data-source handlers from OnInit.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Infragistics.WebUI.UltraWebGrid;

using Infragistics.WebUI.UltraWebToolbar;


public partial class Plugins_Tests_testFilterCondition : System.Web.UI.Page
{
    /// <summary>
    /// fl1 gets i + 0.001 converted into the decimal column, and fl2 gets its text. Row 4 holds
    /// 4.001 and meets the condition, row 3's 3.001 does not, so rows 4 to 9 pass.
    /// </summary>
    private DataTable retData()
    {

        DataTable dt = new DataTable();
        dt.Columns.Add("id", typeof(int));
        dt.Columns.Add("fl1", typeof(decimal));
        dt.Columns.Add("fl2", typeof(String));
        for (int i = 0; i < 10; i++)
        {
            DataRow dr = dt.NewRow();
            dr[0] = i;
            dr[1] = i + 0.001;
            dr[2] = (i + 0.001).ToString();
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
        // This assumes the bound column fl1 is already present in band 0 when layout runs.
        UltraGridColumn col = UltraWebGrid1.Bands[0].Columns.FromKey("fl1");
        col.AllowRowFiltering = true;

        // The column filter has to be added first so that GetFilterByColumn can return it for the
        // condition below.
        UltraWebGrid1.Rows.ColumnFilters.Add(col);
        ColumnFilter filter = UltraWebGrid1.Rows.ColumnFilters.GetFilterByColumn(col);
        // decimal.Parse uses the invariant culture, so "4.000" is 4 whatever the server culture.
        filter.FilterConditions.Add(FilterComparisionOperator.GreaterThanOrEqualTo, decimal.Parse("4.000", CultureInfo.InvariantCulture));

        UltraWebGrid1.Rows.ColumnFilters.Add(col);



    }
    private void uUltraWebGrid1_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        UltraWebGrid1.DataSource = retData();
    }
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
