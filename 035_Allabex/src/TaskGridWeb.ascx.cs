/*
 * Wraps a grid and toolbar in a user control; OnInit attaches the host-supplied
 * InitializeDataSource handler to the grid before base initialization, and DataBind rebinds the
 * grid.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using Infragistics.WebUI.UltraWebGrid;

public partial class TaskGridWeb : UserControl
{
    #region Declaration
    #endregion

    #region events
    /// <summary>
    /// Adds the delegate value held at this moment, so the host must set InitializeDataSource
    /// before OnInit; a null adds nothing and later assignments are not seen by the grid.
    /// </summary>
    private void InitializeComponent()
    {
        uwgGrid.InitializeDataSource += InitializeDataSource;
    }

    #endregion

    #region Web Form Designer generated code

    override protected void OnInit(EventArgs e)
    {
        // CODEGEN: This call is required by the ASP.NET Web Form Designer.
        InitializeComponent();
        base.OnInit(e);
    }

    #endregion

    public void DataBind()
    {
        uwgGrid.DataBind();
    }

    #region protected
    protected Infragistics.WebUI.UltraWebToolbar.UltraWebToolbar UltraWebToolbar1;
    protected UltraWebGrid uwgGrid;
    #endregion
    public InitializeDataSourceEventHandler InitializeDataSource;
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
