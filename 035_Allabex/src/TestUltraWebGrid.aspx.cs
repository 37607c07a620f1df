/*
 * Binds an Infragistics UltraWebGrid to a DataSet read from an XML file and builds its header.
 * Decimal columns get the sum format and right alignment, and five group captions are laid over
 * the first header row. OnInit attaches the grid's InitializeDataSource and InitializeLayout
 * handlers through InitializeComponent before calling the base, so they are in place before the
 * grid raises those events. The data handler rereads the file on each call, and the layout handler
 * assumes band 0 already holds the bound columns.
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
using Allabex.Revizor.DomainControllers;
using Allabex.Core.WebViews;
using Infragistics.WebUI.UltraWebChart;
using Infragistics.WebUI.UltraWebToolbar;
using System.Drawing;

public partial class Plugins_Tests_TestUltraWebGrid : System.Web.UI.Page
{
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
        this.uwgDictionary.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(this.uwgDictionary_InitializeLayout);
        this.uwgDictionary.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.uwgDictionary_InitializeDataSource);

    }

    private void uwgDictionary_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        System.Data.DataSet ds = GetData();
        uwgDictionary.DataSource = ds;
    }
    /// <summary>
    /// Reads grids.xml under ~/Plugins/Tests into a new DataSet on every call. The path is mapped
    /// through HttpContext.Current, so this needs a live request, and a missing or malformed file
    /// makes ReadXml throw.
    /// </summary>
    private DataSet GetData() {
        DataSet dsGrid = new DataSet();
        dsGrid.ReadXml(HttpContext.Current.Server.MapPath("~/Plugins/Tests/grids.xml"));

        return dsGrid;
    }
    private void uwgDictionary_InitializeLayout(object sender, Infragistics.WebUI.UltraWebGrid.LayoutEventArgs e)
    {
        uwgDictionary.DisplayLayout.FilterOptionsDefault.AllString = "(все)";

        foreach (UltraGridColumn col in e.Layout.Bands[0].Columns)
        {
            // DataType is compared as a type-name string, ignoring case, so only columns whose
            // type name is System.Decimal get the sum format from SettingsManager.
            if (col.DataType.Equals(
                       "System.Decimal",
                       StringComparison.InvariantCultureIgnoreCase))
            {
                col.Format = SettingsManager.GetSumFormat();
                col.CellStyle.HorizontalAlign = HorizontalAlign.Right;
            }

        }

        // Every group header sits on layout row 0, and OriginX with SpanX picks the columns it
        // covers: this one covers 0–1, the next ones 3–6, 7–10, 11–12 and 13–14. Column 2 is left
        // without a group caption.
        ColumnHeader columnHeader = new ColumnHeader(true);
        columnHeader.Caption = @"Отчет";
        columnHeader.RowLayoutColumnInfo.OriginY = 0;
        columnHeader.RowLayoutColumnInfo.OriginX = 0;
        columnHeader.RowLayoutColumnInfo.SpanX = 2;
        columnHeader.Image.AlternateText = @"Отчет";
        // Headers are appended to band 0's HeaderLayout in left-to-right order of their OriginX
        // values.
        e.Layout.Bands[0].HeaderLayout.Add(columnHeader);

        columnHeader = new ColumnHeader(true);
        columnHeader.Caption = @"Организация";
        columnHeader.RowLayoutColumnInfo.OriginY = 0;
        columnHeader.RowLayoutColumnInfo.OriginX = 3;
        columnHeader.RowLayoutColumnInfo.SpanX = 4;
        columnHeader.Image.AlternateText = @"Организация";
        e.Layout.Bands[0].HeaderLayout.Add(columnHeader);


        columnHeader = new ColumnHeader(true);
        columnHeader.Caption = @"Суммы";
        columnHeader.RowLayoutColumnInfo.OriginY = 0;
        columnHeader.RowLayoutColumnInfo.OriginX = 7;
        columnHeader.RowLayoutColumnInfo.SpanX = 4;
        columnHeader.Image.AlternateText = @"Суммы";
        e.Layout.Bands[0].HeaderLayout.Add(columnHeader);


        columnHeader = new ColumnHeader(true);
        columnHeader.Caption = @"Период проведения";
        columnHeader.RowLayoutColumnInfo.OriginY = 0;
        columnHeader.RowLayoutColumnInfo.OriginX = 11;
        columnHeader.RowLayoutColumnInfo.SpanX = 2;
        columnHeader.Image.AlternateText = @"Период проведения";
        e.Layout.Bands[0].HeaderLayout.Add(columnHeader);

        columnHeader = new ColumnHeader(true);
        columnHeader.Caption = @"Проверяемый период";
        columnHeader.RowLayoutColumnInfo.OriginY = 0;
        columnHeader.RowLayoutColumnInfo.OriginX = 13;
        columnHeader.RowLayoutColumnInfo.SpanX = 2;
        columnHeader.Image.AlternateText = @"Проверяемый период";
        e.Layout.Bands[0].HeaderLayout.Add(columnHeader);   
    }



    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
