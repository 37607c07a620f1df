/*
 * Shows the REVIZDOC table of the base page's UpdController in a grid that is read-only by
 * default, with a check column and an S_RDOC dictionary column. The grid loads its own data:
 * InitializeDataSource calls GetData before binding, and InitializeLayout sets column properties
 * from the same table. When loading ends, OnLoadComplete selects the first row and makes it active
 * if nothing is selected. Double-clicks go to the client handler uwgDamagesRevizDocDblClick, and
 * view state is kept in Session through WebUtils.
 */
#region

using System;
using Infragistics.WebUI.Misc;
using Infragistics.WebUI.UltraWebGrid;
using Allabex.Core.Logging;
using Allabex.Core.WebResources;
using Allabex.Core.WebViews.Utils;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;
using Utils = Allabex.Revizor.Web.UI.Utils;

#endregion

public partial class Plugins_Revisions_Damages_TestedDocuments : IBasePageRevizEdit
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
        uwgDamagesRevizDoc.InitializeLayout += uwgDamagesRevizDoc_InitializeLayout;
        uwgDamagesRevizDoc.InitializeDataSource += uwgDamagesRevizDoc_InitializeDataSource;
    }

    /// <summary>
    /// Действия перед рендированием страницы
    /// </summary>
    /// <param name="e"></param>
    protected override void OnLoadComplete(EventArgs e)
    {
        // Acts only when no row is selected and the grid has rows, so an existing selection is
        // kept and an empty grid is left alone.
        if (uwgDamagesRevizDoc.DisplayLayout.SelectedRows.Count == 0 && uwgDamagesRevizDoc.Rows.Count > 0)
        {
            uwgDamagesRevizDoc.DisplayLayout.SelectedRows.Add(uwgDamagesRevizDoc.Rows[0]);
            uwgDamagesRevizDoc.DisplayLayout.ActiveRow = uwgDamagesRevizDoc.Rows[0];
        }
        base.OnLoadComplete(e);
    }

    [JavaScriptLoad(ScriptsAllKey.QIP, ScriptsAllKey.RevizUtils)]
    protected void Page_Load(object sender, EventArgs e)
    {
        Utils.Scripts.RegisterAllScripts(this);

        var cstype = this.GetType();

        // Each block is registered once per key. The GridUtils script and the jQuery stylesheet
        // below both come from the web resources assembly.
        if (!Page.ClientScript.IsClientScriptBlockRegistered("GridUtils"))
            Page.ClientScript.RegisterClientScriptBlock(cstype, "GridUtils",
                                                        String.Format(
                                                            "<script src=\"{0}\" type=\"text/javascript\"></script>",
                                                            WebResourceHelper.GetWebResourceUrl(
                                                                "Allabex.Core.WebResources.dll", "GridUtils", "js")));

        if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
        {
            Page.ClientScript.RegisterClientScriptBlock(cstype, "jquery_style",
                                                        String.Format(
                                                            "<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>",
                                                            WebResourceHelper.GetWebResourceUrl(
                                                                "Allabex.Core.WebResources.dll", "jquery", "css", true)));
        }

        uwgDamagesRevizDoc.DisplayLayout.ClientSideEvents.DblClickHandler = "uwgDamagesRevizDocDblClick";
    }



    private void uwgDamagesRevizDoc_InitializeLayout(object sender, LayoutEventArgs e)
    {
        GridUtils.LocalizeGrid((UltraWebGrid)sender);
        // Cells are read-only by default. AddCheckedColumn then adds the check column to band 0.
        uwgDamagesRevizDoc.DisplayLayout.AllowUpdateDefault = AllowUpdate.No;

        GridUtilits.AddCheckedColumn(uwgDamagesRevizDoc.DisplayLayout.Bands[0]);

        WebDictionaryManager.SetDictionaryColumn(
            uwgDamagesRevizDoc, uwgDamagesRevizDoc.DisplayLayout.Bands[0].Columns.FromKey("S_RDOC"), null, true);

        GridUtilits.SetColumnProperties(
            UpdController.DSEdit.Tables["REVIZDOC"],
            uwgDamagesRevizDoc);
    }

    private void uwgDamagesRevizDoc_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        // GetData runs here so UpdController.DSEdit is loaded before the grid reads REVIZDOC.
        // InitializeLayout uses the same table for column properties.
        GetData();
        uwgDamagesRevizDoc.DataSource = UpdController.DSEdit.Tables["REVIZDOC"];
    }

    /// <summary>
    /// View state is kept in Session instead of in the page, under a key posted back by the page
    /// itself, so each browser window reads its own entry.
    /// </summary>
    protected override object LoadPageStateFromPersistenceMedium()
    {
        return WebUtils.LoadSessionViewState(this);
    }

    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        WebUtils.SaveSessionViewState(this, viewState);
    }
}
