/*
 * Shows violation records from the FACTNAR table in a grid, colours each row by whether a linked
 * removal row exists, and sets up to three tabs from flags on the update controller. Page_Load
 * calls GetData, fails if m_dataSet is still null, then binds the dictionary control and arranges
 * the tabs. The grid's InitializeDataSource event calls GetData again and binds FACTNAR, and
 * InitializeRow then colours each bound row. Two AjaxPro methods delete FACTNAR rows, or only
 * their linked removal rows, in m_dataSet from semicolon-separated keys. View state is stored in
 * session instead of the page.
 */
using System;

using Allabex.Revizor.Web.UI;
using Allabex.Core.WebViews;
using System.Data;

using Allabex.Revizor.DomainControllers;
using Allabex.Core.WebResources;

using AjaxPro;

using Infragistics.WebUI.UltraWebGrid;

using System.Collections.Generic;

using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Core.WebViews.Utils;
using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;
using Allabex.Core.Logging;

public partial class Module_Reviz_damages : IBasePageRevizEdit, System.Web.SessionState.IRequiresSessionState
{
    #region Page state persistence
    protected override object LoadPageStateFromPersistenceMedium()
    {
        // View state is kept in session under a key with the page id, so each audit's tab or window
        // of this page in one session keeps its own state.
        return Session["Module_Reviz_damages_" + PageId];
    }
    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        // HttpSessionState.Add replaces any earlier value under the same key, so only the latest
        // state per page id is kept.
        Session.Add("Module_Reviz_damages_" + PageId, viewState);
    }
    #endregion

    #region EventHandlers
    protected override void OnInit(EventArgs e)
    {
        // The grid handlers are attached before base.OnInit runs, so they are in place for grid
        // events raised later in the page lifecycle.
        InitializeComponent();
        base.OnInit(e);
    }

    private void InitializeComponent()
    {
        this.uwgNar.InitializeRow += new Infragistics.WebUI.UltraWebGrid.InitializeRowEventHandler(this.uwgNar_InitializeRow);
        this.uwgNar.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(this.uwgNar_InitializeLayout);
        this.uwgNar.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.uwgNar_InitializeDataSource);
    }

    protected override void OnLoadComplete(EventArgs e)
    {
        // When the grid has rows but none is selected, the first row becomes both selected and
        // active; an empty grid is left with no selection.
        if (uwgNar.DisplayLayout.SelectedRows.Count == 0 && uwgNar.Rows.Count > 0)
        {
            uwgNar.DisplayLayout.SelectedRows.Add(uwgNar.Rows[0]);
            uwgNar.DisplayLayout.ActiveRow = uwgNar.Rows[0];
        }
        base.OnLoadComplete(e);
    }

    [JavaScriptLoad(ScriptsAllKey.WebDictForm, ScriptsAllKey.PageUtils, ScriptsAllKey.Sel, ScriptsAllKey.Parent)]
    protected void Page_Load(object sender, EventArgs e)
    {
        // Registering the page type with AjaxPro lets client script call DeleteNar and DeleteRem
        // on this class.
        Utility.RegisterTypeForAjax(typeof(Module_Reviz_damages));
        Allabex.Revizor.Web.UI.Utils.Scripts.RegisterAllScripts(this);
        GetData();
        //проверяем получили ли мы датасет
        if (m_dataSet == null)
        {
            // Everything below reads m_dataSet or the controller's data, so the request stops here
            // rather than failing later.
            throw new ArgumentException("DataSet is NULL");
        }
        //инициализируем справочник 
        dictNar.Code = "DICTIONARY_SNAR";

        // The dictionary control is bound after its code and links are set, so it binds with both
        // values.
        dictNar.Links = ((RevizUpdController)UpdController).NarLinks;
        dictNar.DataBind();

        //заполняем вкладки
        ((Infragistics.WebUI.UltraWebTab.TabItem)uwtRevizEditDamages.Tabs.FromKeyTab("finance")).Visible = ((RevizUpdController)UpdController).IsFinanc;
        ((Infragistics.WebUI.UltraWebTab.TabItem)uwtRevizEditDamages.Tabs.FromKeyTab("info")).Visible = ((RevizUpdController)UpdController).IsInfo;
        ((Infragistics.WebUI.UltraWebTab.TabItem)uwtRevizEditDamages.Tabs.FromKeyTab("test")).Visible = ((RevizUpdController)UpdController).IsRDoc;

        // Finance has priority, then info, then test; if no flag is set, SelectedTab keeps its
        // previous value.
        if (((RevizUpdController)UpdController).IsFinanc)
        {
            uwtRevizEditDamages.SelectedTab = uwtRevizEditDamages.Tabs.IndexOf((Infragistics.WebUI.UltraWebTab.TabItem)uwtRevizEditDamages.Tabs.FromKeyTab("finance"));    
        }
        else if (((RevizUpdController)UpdController).IsInfo)
        {
           uwtRevizEditDamages.SelectedTab=uwtRevizEditDamages.Tabs.IndexOf((Infragistics.WebUI.UltraWebTab.TabItem)uwtRevizEditDamages.Tabs.FromKeyTab("info"));    
        }
        else if (((RevizUpdController)UpdController).IsRDoc)
        {
            uwtRevizEditDamages.SelectedTab=uwtRevizEditDamages.Tabs.IndexOf((Infragistics.WebUI.UltraWebTab.TabItem)uwtRevizEditDamages.Tabs.FromKeyTab("test"));    
        }

        // With all three tabs hidden, the tab table is hidden and the violations grid takes the
        // full height; otherwise each part gets the half-size wh50 class.
        if (!((Infragistics.WebUI.UltraWebTab.TabItem)uwtRevizEditDamages.Tabs.FromKeyTab("finance")).Visible &&
            !((Infragistics.WebUI.UltraWebTab.TabItem)uwtRevizEditDamages.Tabs.FromKeyTab("info")).Visible &&
            !((Infragistics.WebUI.UltraWebTab.TabItem)uwtRevizEditDamages.Tabs.FromKeyTab("test")).Visible)
        {
            tblTsFin.Visible = false;
            rowuwgNar.Style.Add(System.Web.UI.HtmlTextWriterStyle.Height, "100%");
            tblTsNar.Attributes["class"] = "wh100";

        }
        else
        {
            tblTsFin.Attributes["class"] = "wh50";
            tblTsNar.Attributes["class"] = "wh50"; ;
        }
        //расскуриваем вкладки
        foreach (Infragistics.WebUI.UltraWebTab.Tab tab in uwtRevizEditDamages.Tabs)
        {
            // Appends the query string to each tab URL unless it is already there; this assumes the
            // TargetUrl has no query string of its own yet.
            string query = string.Format("?PageId={0}&Link={1}", PageId, Link);
            // For PageId 5 and Link 12 the suffix is "?PageId=5&Link=12"; the EndsWith check keeps
            // it from being appended again on each postback.
            if (tab.ContentPane.TargetUrl == null || !tab.ContentPane.TargetUrl.EndsWith(query))
            {
                tab.ContentPane.TargetUrl += query;
            }
        }

        //Навешиваем события
        uwgNar.DisplayLayout.ClientSideEvents.DblClickHandler = "DblNarClick";
    }

    private void uwgNar_InitializeRow(object sender, Infragistics.WebUI.UltraWebGrid.RowEventArgs e)
    {
        if (m_dataSet != null && m_dataSet.Tables.Contains("FACTNAR"))
        {
            // Rows.Find needs a primary key on FACTNAR; the Link cell's value is passed as a
            // string key.
            DataRow rFact = m_dataSet.Tables["FACTNAR"].Rows.Find(e.Row.Cells.FromKey("Link").Value.ToString());
            if(rFact == null)
            {
                Loggers.Main.ErrorFormat(" ненайден линк {0} в FACTNAR", e.Row.Cells.FromKey("Link").Value.ToString());
                // A row whose link is not found is logged and keeps its default colour.
                return;
            }
            // A removal row linked to the violation makes the row red; if there is none, the row
            // is black.
            DataRow rRem = ((RevizUpdController)UpdController).GetFactNarRemRow(rFact);
            if (rRem == null)
            {
                e.Row.Style.ForeColor =  System.Drawing.Color.Black; //обычное нарушение
            }
            else
            {
                e.Row.Style.ForeColor = System.Drawing.Color.Red; //устранимое нарушение
            }
        }
    }

    private void uwgNar_InitializeLayout(object sender, Infragistics.WebUI.UltraWebGrid.LayoutEventArgs e)
    {
        // The grid is localized before the read-only, flat layout and the dictionary columns are
        // set.
        GridUtils.LocalizeGrid((UltraWebGrid)sender);

        uwgNar.DisplayLayout.AllowUpdateDefault = AllowUpdate.No;
        uwgNar.DisplayLayout.ViewType = ViewType.Flat;

        WebDictionaryManager.SetDictionaryColumn(uwgNar, "S_RPROG", null);
        WebDictionaryManager.SetDictionaryColumn(uwgNar, "S_NAR", null);
        WebDictionaryManager.SetDictionaryColumn(uwgNar, "S_VAL", null);
        WebDictionaryManager.SetDictionaryColumn(uwgNar, "S_PERSONC", null);

        // Only S_PERSONP gets filter arguments, taken from the controller's SPLC list controller;
        // the other four dictionary columns get null.
        WebDictionaryManager.SetDictionaryColumn(uwgNar, "S_PERSONP", (Dictionary<string, object>)((ListController)((RevizUpdController)UpdController).SPLC).WhereArgs); 

        Allabex.Revizor.Web.UI.Utils.GridUtilits.SetColumnProperties(UpdController.DSEdit.Tables["FACTNAR"], uwgNar);
    }

    private void uwgNar_InitializeDataSource(object sender, Infragistics.WebUI.UltraWebGrid.UltraGridEventArgs e)
    {
        // The data is reloaded here, and if FACTNAR is missing the grid's DataSource is left
        // unchanged.
        GetData();
        if (m_dataSet != null && m_dataSet.Tables.Contains("FACTNAR"))
        {
            uwgNar.DataSource = m_dataSet.Tables["FACTNAR"];
        }
    }

    #endregion

    #region AjaxMethods

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string DeleteNar(string links)
    {
        // For null or empty input nothing is changed; both paths return an empty string.
        if (string.IsNullOrEmpty(links))
        {
            return string.Empty;
        }
        GetData();
        var strArray = links.Split(';');
        foreach (string str in strArray)
        {
            // For "3;7", rows with keys 3 and 7 are looked up and keys with no row are skipped;
            // int.Parse throws on any non-numeric token, including an empty one from a trailing
            // ';'.
            DataRow row = m_dataSet.Tables["FACTNAR"].Rows.Find(int.Parse(str));
            if (row != null)
            {
                // DataRow.Delete marks the row Deleted, or drops it at once if it was Added and
                // never accepted.
                row.Delete();
            }
        }
        return string.Empty;
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string DeleteRem(string links)
    {
        if(string.IsNullOrEmpty(links))
        {
            return string.Empty;
        }
        GetData();
        var strArray = links.Split(';');
        foreach(string str in strArray)
        {
            DataRow row = m_dataSet.Tables["FACTNAR"].Rows.Find(int.Parse(str));
            // Only the linked removal row is deleted, so the violation row stays and is drawn
            // black the next time its row is initialized.
            DataRow rem = ((RevizUpdController)UpdController).GetFactNarRemRow(row);
            if (rem != null)
            {
                rem.Delete();
            }
        }
        return string.Empty;
    }

    #endregion
}
