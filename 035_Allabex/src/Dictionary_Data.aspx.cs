/*
 * Shows a dictionary table in a grid for browsing, or for picking one or many records, backed by a
 * DictionaryListController kept in session. On the first request Page_Load copies query-string
 * values into session-backed properties and calls GetData, which creates or reuses the controller
 * and records its cache id in ListID. The grid then binds a copy of the data from FormatData,
 * InitializeLayout shapes its columns, PreRender loads or saves the grid profile, and
 * OnLoadComplete selects a row and wires the pager buttons. Ajax methods, registered at PreLoad,
 * set PageId and find the controller again through ListID to count, reorder, reparent, print and
 * track selected links and per-link extended values held in Tag. View state lives in session under
 * a PageId key, so every PageId keeps its own state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebGrid;
using Allabex.Core.Data;
using Allabex.Core.Logging;
using Allabex.Core.Views;
using Allabex.Revizor.Misc;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI.Cache;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Core.WebViews;
using Allabex.Core.WebViews.Utils;
using Allabex.Core.WebResources;
using AjaxPro;
using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;
using Allabex.Revizor.Functions;
using Allabex.Revizor.Web.UI.Styles;
using Infragistics.WebUI.WebDataInput;
using Json = Allabex.Revizor.Web.UI.Utils.Json;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Core.DomainControllers.Settings;

public partial class Dictionary_Data : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{

    /// <summary>
    /// Set from the controller's data on the first request and used only to count the pages for the
    /// footer.
    /// </summary>
    private DataSet ds;
    private DictionaryListController m_controller;
    /// <summary>
    /// LINK of the row to select and activate when Tag is a TaskDocs. InitializeLayout sets it and
    /// InitializeRow reads it, so the layout must be initialized before the rows.
    /// </summary>
    private int m_activeLink;
    /// <summary>
    /// Set by the SortColumn handler so that PreRender saves the layout during an async sort
    /// instead of loading the stored profile over it.
    /// </summary>
    private bool m_inSorting;


    // ползователь Выбрал по дабл клику или по кнопке
    private string BtnSelected_script = "CopyLinksToParent(this); return false;";



    #region Properties

    /// <summary>
    /// Session slot, one per PageId, holding the cache id (resId) under which GetData stored the
    /// controller. Ajax methods reach the controller through it. If GetData has not yet run for
    /// this PageId, the session entry is null and ToString throws.
    /// </summary>
    private string ListID
    {
        get
        {
            var key = string.Format("ListID_{0}", PageId);
            return Page.Session[key].ToString();
        }
        set
        {
            var key = string.Format("ListID_{0}", PageId);
            Page.Session[key] = value;
        }
    }

    private DictionaryListController Controller
    {
        get { return m_controller; }
    }

    /// <summary>
    /// Идентификатор страницы 
    /// </summary>
    public  string PageId
    {
        // The getter prefers the query string and returns an empty string when PageId is absent.
        // The session value written by the setter is read only if accessing Request throws.
        get
        {
            try
            {
                return Request.QueryString["PageId"] ?? "";
            }
            catch (Exception)
            {
                return Page.Session["PageId"] as string;
            }
        }

        set
        {
            Page.Session["PageId"] = value;
        }
    }

    /// <summary>
    /// Код действия для listController
    /// </summary>
    public string Action
    {
        // Same scheme as PageId: an empty string when the query lacks Action, and the session copy
        // is used only if reading Request fails.
        get
        {
            try
            {
                return Request.QueryString["Action"] ?? "";

            }
            catch (Exception)
            {
                return Page.Session["Action"] as string;
            }
        }
        set
        {
            Page.Session["Action"] = value;
        }

    }

            /// <summary>
            /// имя контрола
            /// </summary>
    public string Ctl
    {
        // The getter reads only the query string. The setter stores into Session[PageId + "_Ctl"],
        // which this getter never reads back.
        get
        {
            string sCtl = Request.QueryString["Ctl"];
            return sCtl;
        }
        set
        {
            Session[PageId + "_Ctl"] = value;
        }

    }

    /// <summary>
    /// Имя таблицы
    /// </summary>
    public string TableName
    {
        // Falls back from the CODE query value to the session value and then to an empty string.
        // Because the query value comes first, a CODE in the URL overrides whatever Page_Load
        // saved.
        get
        {
            try
            {
                return Request.QueryString["CODE"] ?? Session["TableName"] as string ?? "";
            }
            catch (HttpException)
            {
                return Session["TableName"] as string;
            }
        }
        set
        {
            Page.Session["TableName"] = value;
        }

    }

    /// <summary>
    /// Stored per PageId and empty when unset. Page_Load builds it as the controller code followed
    /// by the numeric action, for example code "CITY" with an action value of 2 gives "CITY2".
    /// </summary>
    public string ProfileKey
    {
        get
        {
            object profilekey = Session[string.Format("ProfileKey_{0}", PageId)];
            return profilekey == null ? string.Empty : profilekey.ToString();
        }
        set
        {
            Session[string.Format("ProfileKey_{0}", PageId)] = value;
        }
    }

    /// <summary>
    /// Takes the user name from the ConnectionSettings stored under "UserSession"; the cast yields
    /// null when that entry is missing or of another type.
    /// </summary>
    private string UserName
    {
        get { return (HttpContext.Current.Session["UserSession"] as ConnectionSettings).UserName; }
    }


    //флаг обновления данных
    private bool AutoRefresh
    {
        // A missing session value counts as true, so the first GetData of a session does a full
        // Get.
        get { return Session["AutoRefresh"] == null || (bool)Page.Session["AutoRefresh"]; }
        set { Page.Session["AutoRefresh"] = value; }
    }

    /// <summary>
    /// Keyed by ListID, so it needs GetData to have run for the current PageId. It holds a TaskDocs
    /// or an ExtendedSelectForDictionary, and each of these switches on extra behavior in the
    /// layout and Ajax methods.
    /// </summary>
    public object Tag
    {
        get
        {
            return Session[string.Format("{0}_ExtraObject", ListID)];
        }
        set
        {
            Session[string.Format("{0}_ExtraObject", ListID)] = value;
        }
    }

    #endregion
  
    #region Методы страницы
    /// <summary>
    /// Grid events are wired before base.OnInit so they are in place for the grid's own
    /// initialization. PreLoad is hooked so the Ajax type is registered on every request.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
        InitializeComponent();
        Page.PreLoad += Page_PreLoad;
        base.OnInit(e);
    }

    /// <summary>
    /// Picks the first link in the hidden LINKS list that is present in the grid, defaulting to row
    /// 0. For example, with LINKS "15,7", where 15 is not on the grid and 7 is in row 3, row 3 is
    /// selected, but only if no row is selected yet.
    /// </summary>
    protected override void OnLoadComplete(EventArgs e)
    {
        int rowindex = 0;
        if (LINKS.Value != "")
        {
            List<int> arrLinks = Allabex.Revizor.Web.UI.Utils.Convert.StringToList(LINKS.Value);
            foreach (int link in arrLinks)
            {
                UltraGridCell cell = uwgDictionary.Bands[0].Columns.FromKey("LINK").Find(link.ToString());
                if (cell != null)
                {
                    rowindex = cell.Row.Index;
                    break;
                }
            }

        }

        if (uwgDictionary.Rows.Count > 0 && uwgDictionary.DisplayLayout.SelectedRows.Count == 0)
        {
            uwgDictionary.DisplayLayout.SelectedRows.Add(uwgDictionary.Rows[rowindex]);
            uwgDictionary.DisplayLayout.ActiveRow = uwgDictionary.Rows[rowindex];
        }

        uwgDictionary.DisplayLayout.ColFootersVisibleDefault = ShowMarginInfo.No;

        // The pager buttons get the grid's client id so the client-side paging functions act on
        // this grid.
        NavigatorFooterToolBar1.Items.Find("lbCurrentPage").Text = uwgDictionary.DisplayLayout.Pager.CurrentPageIndex.ToString();
        NavigatorFooterToolBar1.Items.Find("BtnFirst").OnClick = string.Format("PageFirst({0});", uwgDictionary.ClientID);
        NavigatorFooterToolBar1.Items.Find("BtnPrev").OnClick = string.Format("PagePrev({0});", uwgDictionary.ClientID);
        NavigatorFooterToolBar1.Items.Find("PageNumber").OnClick = string.Format("return PageNumber_onKeypress('{0}',{1});",NavigatorFooterToolBar1.ID, uwgDictionary.ClientID);
        NavigatorFooterToolBar1.Items.Find("PageNumber").Text= uwgDictionary.DisplayLayout.Pager.CurrentPageIndex.ToString();
        NavigatorFooterToolBar1.Items.Find("BtnNext").OnClick = string.Format("PageNext({0});", uwgDictionary.ClientID);
        NavigatorFooterToolBar1.Items.Find("BtnLast").OnClick = string.Format("PageLast({0});", uwgDictionary.ClientID);

        // Total row count handed to the client through a hidden field.
        if (Controller.Data != null)
        {
            hfRowCount.Value =
                DataUtils.GetRowCount(Controller.Data.DataSet, true)
                         .ToString();
        }
        // The title comes from the main table's MS_Description property and is padded when the
        // page is opened with a Modal query value.
        if (Controller.Data != null && Controller.Data.DataSet.Tables[0].ExtendedProperties.Contains("MS_Description"))
        {
            string sTitle = Controller.Data.DataSet.Tables[0].ExtendedProperties["MS_Description"].ToString();
            System.Web.UI.HtmlControls.HtmlTitle c = FindControl("PageTitle") as System.Web.UI.HtmlControls.HtmlTitle;     
            if (c != null)  
            {
                c.Text = !string.IsNullOrEmpty(Request.QueryString["Modal"]) ? Allabex.Revizor.Web.UI.Utils.Misc.PadString(sTitle) : sTitle;
            }
        }
        base.OnLoadComplete(e);
    }

    #endregion

    #region Events.Grid
    #region Handlers

    private void InitializeComponent()
    {
        uwgDictionary.InitializeDataSource += uwgDictionary_InitializeDataSource;
        uwgDictionary.InitializeLayout += uwgDictionary_InitializeLayout;
        uwgDictionary.SortColumn += uwgDictionary_SortColumn;
        uwgDictionary.PreRender += uwgDictionary_PreRender;

    }

    /// <summary>
    /// Loads the stored profile on the first request and on async refreshes that are not sorts.
    /// Every other postback saves the current layout under "GRID_" + ProfileKey, the same key that
    /// SaveGridSettings writes.
    /// </summary>
    void uwgDictionary_PreRender(object sender, EventArgs e)
    {

        if (!IsPostBack || (gridRefreshPanel.IsAsyncPostBack && !m_inSorting))
        {
            GridUtilits.LoadProfile(uwgDictionary, ProfileKey, PageId);
            // The page count of Page_Load went by the grid's page size before the profile's.
            NavigatorFooterToolBar1.Items.Find("lbTotalPages").Text = uwgDictionary.DisplayLayout.Pager.PageCount(uwgDictionary.Rows.Count).ToString();
        }
        else
        {
            GridUtils.SaveProfile(uwgDictionary, string.Format("GRID_{0}", ProfileKey));
        }

    }

    void uwgDictionary_SortColumn(object sender, SortColumnEventArgs e)
    {
        // Read only by PreRender later in this request.
        m_inSorting = true;

    }

    /// <summary>
    /// Builds the column layout on every request. The checkbox columns added here are moved to the
    /// front at the end, CHECKED to position 0 and "Основной" to position 1, so their order stays
    /// fixed whatever the profile or data does.
    /// </summary>
    void uwgDictionary_InitializeLayout(object sender, LayoutEventArgs e)
    {
        GridUtils.LocalizeGrid(uwgDictionary);
        e.Layout.HeaderStyleDefault.BorderStyle = System.Web.UI.WebControls.BorderStyle.Solid;
        this.uwgDictionary.DisplayLayout.StationaryMargins = StationaryMargins.Header | StationaryMargins.Footer;
        if (Controller.Action == SelectListAction.Multiselect)
        {
            GridUtilits.AddCheckedColumn(uwgDictionary);
        }

        if (!string.IsNullOrEmpty(Request.QueryString["mainObjCol"]))
        {
            GridUtilits.AddAnotherCheckedColumn(uwgDictionary.Bands[0], "Основной");
        }

        e.Layout.Bands[0].SelectedRowStyle.Width = Unit.Pixel(0);
        e.Layout.Bands[0].SelectedHeaderStyle.Width = Unit.Pixel(0);
        // Falls back to alignment code 3 when the controller has no update controller.
        int align = Controller.UpdController != null ? Controller.UpdController.AlignCode : 3;

        // Column properties are applied only on the first request; on postbacks the columns come
        // back from view state.
        if (!IsPostBack)
        {
            GridUtilits.SetColumnProperties(Controller.Data.DataSet.Tables[0], uwgDictionary, align);
        }

        WebDictionaryManager.ShowDictionaryColumns(uwgDictionary);

        
        // A dictionary with an ORD column is always shown sorted by ORD ascending, which is the
        // order ReorderRow maintains.
        if (uwgDictionary.DisplayLayout.Bands[0].Columns.Exists("ORD"))
        {
            UltraGridColumn column = uwgDictionary.DisplayLayout.Bands[0].Columns.FromKey("ORD");
            uwgDictionary.DisplayLayout.AllowSortingDefault = AllowSorting.Yes;
            uwgDictionary.DisplayLayout.Bands[0].SortedColumns.Add(column);
            column.SortIndicator = SortIndicator.Ascending;
        }

        // TEMP_EXT is hidden and shown as a file column instead. On the first request the column
        // is created; on postbacks it already exists, so only its cell template is assigned again.
        if (uwgDictionary.DisplayLayout.Bands[0].Columns.Exists("TEMP_EXT"))
        {
            if (!IsPostBack)
            {
                var col = new UltraGridColumn();
                col.Key = "FileColumn";
                col.HeaderText = "Файл";
                col.DataType = typeof(string).ToString();
                col.Header.Style.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
                uwgDictionary.DisplayLayout.Bands[0].Columns.Add(col);

                uwgDictionary.DisplayLayout.Bands[0].Columns.FromKey("TEMP_EXT").Hidden = true;
                GridUtilits.SetColumnToFile(uwgDictionary.DisplayLayout.Bands[0], col, "TEMP_EXT");
            }
            else
            {
                FileItemTemplate tmpl = new FileItemTemplate();
                UltraGridColumn column = uwgDictionary.DisplayLayout.Bands[0].Columns.FromKey("FileColumn");
                ((TemplatedColumn) column).CellTemplate = tmpl;
            }
        }

        if (Tag != null)
        {
            // For task documents the active link is the first row of the filtered subset whose
            // document is not optional, or else the first row. For example, with rows 4, 9 and 12
            // where 4 is optional, row 9 is chosen.
            if (Tag is TaskDocs)
            {
                // Row styling runs only in this mode, because the InitializeRow handler is
                // attached only here.
                uwgDictionary.InitializeRow += uwgDictionary_InitializeRow;

                var taskdocs = Tag as TaskDocs;
                var subset = taskdocs.Tag as List<int>;
                if (subset != null)
                {
                    // The filter comes from StringManager.GetNotWhere over the subset links.
                    string filter = StringManager.GetNotWhere(subset);
                    var rows = Controller.Data.DataSet.Tables[0].Select(filter);
                    if (rows.Length > 0)
                    {
                        m_activeLink = (int)rows[0]["LINK"];

                        foreach (DataRow row in rows)
                        {
                            int link = (int)row["LINK"];

                            if (!taskdocs.GetDocOptional(link))
                            {
                                m_activeLink = link;
                                break;
                            }
                        }
                    }
                }
            }

            if (Tag is ExtendedSelectForDictionary)
            {
                GenerateControlsForExtdendedInput();
            }
        }
        // A table with a LINK_SELF column is hierarchical, so grouping is turned off.
        if (Controller.Data.DataSet.Tables[0].Columns.Contains("LINK_SELF"))
        {
            uwgDictionary.DisplayLayout.GroupByBox.Hidden = true;
        }
        uwgDictionary.DisplayLayout.IndentationTypeDefault = IndentationType.Outlook;
        GridUtilits.MoveColumnToFirstPosition(uwgDictionary, "Основной", 1);
        GridUtilits.MoveColumnToFirstPosition(uwgDictionary, "CHECKED", 0);

    }

    /// <summary>
    /// Optional documents are shown in gray and links outside the subset list are shown in bold.
    /// The row matching m_activeLink is selected and activated.
    /// </summary>
    void uwgDictionary_InitializeRow(object sender, RowEventArgs e)
    {
        if (Tag is TaskDocs) // функция маркирует объекты в выборке для Задач
        {
            var taskdocs = (TaskDocs)Tag;
            var subset = taskdocs.Tag as List<int>;

            int link = System.Convert.ToInt32(e.Row.Cells.FromKey("LINK").Value);

            bool optional = taskdocs.GetDocOptional(link);
            if (optional)
            {
                // Серым отмечаем те элементы, которые в шаблоне документа заполнены специальным значением поля "дополнительный"
                e.Row.Style.ForeColor = System.Drawing.Color.Gray;
            }

            if (taskdocs.Tag is List<int>)
            {
#pragma warning disable 618
                e.Row.Style.Font.Bold = !subset.Contains(link);
#pragma warning restore 618
            }

            if (link == m_activeLink)
            {
                uwgDictionary.DisplayLayout.SelectedRows.Add(e.Row);
                e.Row.Activate();
            }
        }
    }

    

    protected void uwgDictionary_Init(object sender, EventArgs e)
    {
        uwgDictionary.InitializeDataSource += uwgDictionary_InitializeDataSource;
    }

    /// <summary>
    /// On postbacks GetData reloads the controller, since m_controller is not kept between
    /// requests; on the first request Page_Load has already called it. The grid always binds to a
    /// copy made by FormatData, never to the controller's own DataSet.
    /// </summary>
    private void uwgDictionary_InitializeDataSource(object sender, UltraGridEventArgs e)
    {

        if (Page.IsPostBack)
        {
            GetData();
        }

        if (uwgDictionary != null)
            uwgDictionary.DataSource = FormatData();
    }


    /// <summary>
    /// View state is read from session under "DICTIONARY_" + PageId and never sent to the browser.
    /// Two windows with the same PageId share it.
    /// </summary>
    protected override object LoadPageStateFromPersistenceMedium()
    {
        string key = String.Format("DICTIONARY_{0}", Request.QueryString["PageId"]);
        return Session[key];
    }

    /// <summary>
    /// Session.Add replaces any earlier state stored under the same key.
    /// </summary>
    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        string key = String.Format("DICTIONARY_{0}", Request.QueryString["PageId"]);
        Session.Add(key, viewState);
    }
    #endregion
    #endregion

    #region Оnload
    [JavaScriptLoad(ScriptsAllKey.jQuery, ScriptsAllKey.jQueryUI, ScriptsAllKey.Jqmodal
                           , ScriptsAllKey.jGrid, ScriptsAllKey.jContextMenu, ScriptsAllKey.Flags
                           , ScriptsAllKey.Genie,ScriptsAllKey.GenieUtils,ScriptsAllKey.GridUtilsJS)]
    protected void Page_Load(object sender, EventArgs e)
    {
        var type = GetType();

        //подключаем библиотеку 
        if (!Page.ClientScript.IsClientScriptBlockRegistered("GridUtils"))
        {
            Page.ClientScript.RegisterClientScriptBlock(type, "GridUtils",
            string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.
            GetWebResourceUrl("Allabex.Core.WebResources.dll", "GridUtils", "js")));

        }

        if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
        {
            Page.ClientScript.RegisterClientScriptBlock(type, "jquery_style",
                String.Format("<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>",
                              WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery", "css",
                                                                  true)));
        }
        Allabex.Revizor.Web.UI.Utils.Scripts.RegisterAllScripts(this);



        

        // All setup below runs once per page. Postbacks rely on session and view state.
        if (!Page.IsPostBack)
        {
            AutoRefresh = true; //заставляем обновить данные при первой загрузке
            TableName = string.Empty;

            if (!string.IsNullOrEmpty(Request.QueryString["TableName"]))
            {
                TableName = Request.QueryString["TableName"];
            }
            // CODE is applied after TableName, so it wins when both are present.
            if (!string.IsNullOrEmpty(Request.QueryString["CODE"]))
            {
                TableName = Request.QueryString["CODE"];
            }

            if (!string.IsNullOrEmpty(Request.QueryString["PageId"]))
            {
                PageId = Request.QueryString["PageId"];
            }

            if (!string.IsNullOrEmpty(Request.QueryString["Ctl"]))
            {
                Ctl = Request.QueryString["Ctl"];
            }
            // A BtnSelect value returned by Interop for this control replaces the default client
            // script of the select button.
            if (Request.QueryString["Ctl"] != null && Interop.GetValue(Ctl, "BtnSelect") != null)
            {
                BtnSelected_script = Interop.GetValue(Ctl, "BtnSelect") as string;
            }

            GetData();

            // Without data the navigation and the buttons are hidden and the rest of the setup is
            // skipped.
            if (Controller == null || Controller.Data == null)
            {
                NavigatorFooterToolBar1.Visible = false;
                BtnSelect.Visible = false;
                BtnClose.Visible = false;

                return;
            }

            ds = Controller.Data.DataSet;
            BtnSelect.Visible = (Controller.Action == SelectListAction.Multiselect || Controller.Action == SelectListAction.SingleSelect);
            BtnClose.Visible = (Controller.Action == SelectListAction.Multiselect || Controller.Action == SelectListAction.SingleSelect);
            

            // An explicit Action in the query shows both buttons whatever action the controller
            // has.
            if (!string.IsNullOrEmpty(Action))
            {
                BtnSelect.Visible = BtnClose.Visible = true;                
            }


            
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                NavigatorFooterToolBarItem item = NavigatorFooterToolBar1.Items.Find("lbTotalPages");

                // Ceiling division. For example, 45 rows with a page size of 20 give 2 + 1 = 3
                // pages.
                int pages = ds.Tables[0].Rows.Count / uwgDictionary.DisplayLayout.Pager.PageSize +
                            (ds.Tables[0].Rows.Count % uwgDictionary.DisplayLayout.Pager.PageSize > 0 ? 1 : 0);
                item.Text = pages.ToString();
            }
            else
            {
                // An empty table still shows one page.
                NavigatorFooterToolBar1.Items.Find("lbTotalPages").Text = "1";
            }







            // The toolbar is built only while AutoRefresh is true and then AutoRefresh is cleared,
            // so later GetData calls use GetData instead of a full Get. Without a toolbar
            // controller AutoRefresh stays true.
            if (Controller.ToolbarController != null)
                if (AutoRefresh && AutoRefresh)
                {
                    toolBar.BuildToolbar(Controller.ToolbarController.Toolbar, true);
                    if (toolBar.Items.Count == 0)
                        toolBar.Visible = false;

                    AutoRefresh = false;
                }

            // The preselected links are the controller's own links plus those stored in object
            // settings for the objcode and propcode pair.
            string sLINKS = string.Empty;
            if (Controller.Links != null)
                foreach (int link in Controller.Links)
                {
                    sLINKS += link + ",";
                }

            if (!string.IsNullOrEmpty(Request.QueryString["propcode"]) && !string.IsNullOrEmpty(Request.QueryString["objcode"]))
            {
                // int.Parse throws when userid is missing or not a number. A value of -1 is passed
                // on as 0.
                int userId = int.Parse(Request.QueryString["userid"]);
                List<int> settings = ObjSettingsManager.GetRefer(Request.QueryString["objcode"], Request.QueryString["propcode"],
                    userId != -1 ? userId : 0);
                foreach (var s in settings)
                {
                    sLINKS += s + ",";
                }
            }

            // The trailing comma is trimmed, so links 3 and 8 give "3,8".
            sLINKS = sLINKS.TrimEnd(new char[] { ',' });
            BtnSelect.Attributes["onclick"] = BtnSelected_script;
            BtnClose.Attributes["onclick"] = "window.returnValue=null; window.close(); return false;";
            
            //при дабл клике если только один выбор, то действие другое
            uwgDictionary.DisplayLayout.ClientSideEvents.DblClickHandler =
                Controller.Action != SelectListAction.SingleSelect
                    ? "uwgDictionary_DblClickHandler"
                    : "uwgDictionary_DblClickOneSelectHandler";  // действие если только один выбор
           
            // An explicit Action query value overrides the double-click handler chosen from the
            // controller's action.
            if (!string.IsNullOrEmpty(Action))
            {
                uwgDictionary.DisplayLayout.ClientSideEvents.DblClickHandler =
                Allabex.Revizor.Web.UI.Utils.Convert.ToSelectListAction(Action) != SelectListAction.SingleSelect
                    ? "uwgDictionary_DblClickHandler"
                    : "uwgDictionary_DblClickOneSelectHandler";  // действие если только один выбор
            }
            

            
            LINKS.Value = sLINKS;
            hfCodeDict.Value = Controller.Code;
            ProfileKey = Controller.Code + (int)Controller.Action;
            hfProfileKey.Value = ProfileKey;




            // The two restricted-link entries reach the client as "first;second".
            hfRestrictedLinks.Value = string.Format("{0};{1}", Controller.RestrictedLinks[0], Controller.RestrictedLinks[1]);

            // Holds "True" when the controller has non-empty filter parameters and "False"
            // otherwise.
            hfFiltered.Value = (!(Controller.FilterParameters == null || Controller.FilterParameters.Empty())).ToString();
        }
    }

    void Page_PreLoad(object sender, EventArgs e)
    {
        Utility.RegisterTypeForAjax(typeof(Dictionary_Data));
    }

    #region AjaxMethod

    #region Список

    /// <summary>
    /// The cache id is Ctl when given, otherwise TableName and PageId joined, for example
    /// "CITY_p1". If the session has no entry under that id, a new controller is created, its
    /// profile is loaded and it is cached. Otherwise the cached controller is reused and its
    /// profile is saved.
    /// </summary>
    public void GetData()
    {
        var resId = string.IsNullOrEmpty(Ctl) ? string.Format("{0}_{1}", TableName, PageId) : Ctl; 
        
        if (HttpContext.Current.Session[resId] == null)
        {
            m_controller = (DictionaryListController)ListManager.Create(TableName);
            if (!string.IsNullOrEmpty(TableName))
            {
                m_controller.LoadProfile(UserName);
            }
            SafeCache<DictionaryListController>.SaveObject(resId, m_controller);
        }
        else
        {
            m_controller = SafeCache<DictionaryListController>.GetObject(resId);
            if(!string.IsNullOrEmpty(TableName))
            {
                m_controller.SaveProfile(UserName);
            }
        }

        // A full Get on refresh, otherwise GetData.
        if (AutoRefresh)
            m_controller.Get();
        else
            m_controller.GetData();

        // "multiselect" in any case gives Multiselect, and any other non-empty value gives
        // SingleSelect.
        if (!string.IsNullOrEmpty(Action))
        {
            m_controller.Action = Action.ToLower() == "multiselect" ? SelectListAction.Multiselect : SelectListAction.SingleSelect;
        }

        // ListID must be set here because the Ajax methods and Tag find the controller through it.
        HttpContext.Current.Session[PageId] = m_controller;
        ListID = resId;
    }


    /// <summary>
    /// Params has the form "link:flag". For example, "42:true" adds 42 if it is absent and
    /// "42:false" removes it. The list belongs to the controller stored under
    /// "{resId}_Dictionary_{Code}", where Code comes from the controller stored under resId. Errors
    /// are logged and swallowed.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void SaveSelectedLinks(string Params)
    {

        try
        {
            var resId = string.IsNullOrEmpty(TableName)? Ctl : TableName;
            DictionaryListController controller =((DictionaryListController)HttpContext.Current.Session[string.Format("{0}_Dictionary_{1}", resId, ((DictionaryListController)Session[resId]).Code)]);
            int key = int.Parse(Params.Split(':')[0]);
            bool selected = System.Convert.ToBoolean(Params.Split(':')[1]);

            if (!selected)
            {
                if (controller.Links.Contains(key))
                {
                    controller.Links.Remove(key);
                }
            }
            else
            {
                if (!controller.Links.Contains(key))
                {
                    controller.Links.Add(key);
                }
            }

            HttpContext.Current.Session[
                string.Format("{0}_Dictionary_{1}", resId, ((DictionaryListController)Session[resId]).Code)] = controller;
        }

        catch (Exception ex)
        {

            Loggers.Main.Error(string.Format("Сохраняем настройки таблицы:{0} Парметры:{1}", TableName, Params), ex);
        }
    }

    /// <summary>
    /// Returns the selected links of the same "_Dictionary_" controller as a comma list without a
    /// trailing comma. On error it returns what was built so far, often an empty string.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string GetSelectedLinks()
    {
        StringBuilder sb = new StringBuilder();
        try
        {
            var resId = string.IsNullOrEmpty(TableName) ? Ctl : TableName;
            DictionaryListController controller = ((DictionaryListController)HttpContext.Current.Session[string.Format("{0}_Dictionary_{1}", resId, ((DictionaryListController)Session[resId]).Code)]);

            for (int i = 0; i < controller.Links.Count; i++)
            {
                sb.AppendFormat("{0}{1}", controller.Links[i], i == controller.Links.Count - 1 ? string.Empty : ",");
            }
        }
        catch (Exception ex)
        {

            Loggers.Main.Error(string.Format("Ошибка при выводе links таблицы:{0}", TableName), ex);
        }
        return sb.ToString();
    }

    /// <summary>
    /// For single select, a non-empty Params replaces the links of the "_Dictionary_" controller
    /// with that one link. For multiselect, the links are copied as a new list into the controller
    /// under resId, so later edits of one list do not change the other. The controller under resId
    /// is then written back to session.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void Accept(string Params)
    {
        var resId = string.IsNullOrEmpty(TableName) ? Ctl : TableName;
        DictionaryListController controller = ((DictionaryListController)HttpContext.Current.Session[string.Format("{0}_Dictionary_{1}", resId, ((DictionaryListController)Session[resId]).Code)]);
        DictionaryListController hidCtrl = (DictionaryListController)Session[resId];

        if (controller.Action == SelectListAction.SingleSelect)
        {
            if (!string.IsNullOrEmpty(Params))
            {
                List<int> arrList = new List<int>();
                arrList.Clear();
                arrList.Add(int.Parse(Params));
                controller.Links = arrList;
            }
        }
        else
        {
            hidCtrl.Links = new List<int>(controller.Links);
        }
        HttpContext.Current.Session[resId] = hidCtrl;
    }

    /// <summary>
    /// Copies the edited cell value into CHECKED on the matching rows of the controller's table. It
    /// returns early when the row has no Link cell or the table has no CHECKED column.
    /// </summary>
    protected void uwgDictionary_UpdateCell(object sender, CellEventArgs e)
    {
        var resId = string.IsNullOrEmpty(TableName) ? Ctl : TableName;
        DictionaryListController controller = ((DictionaryListController)HttpContext.Current.Session[string.Format("{0}_Dictionary_{1}", resId, ((DictionaryListController)Session[resId]).Code)]);
        DataTable table = controller.Data.DataSet.Tables[0];

        if (e.Cell.Row.Cells.FromKey("Link") == null)
        {
            return;
        }
        if (!controller.Data.DataSet.Tables[0].Columns.Contains("CHECKED")) //проверяем Colchecked
        {
            return;
        }

        DataRow[] rows = table.Select(string.Format("Link = {0}", e.Cell.Row.Cells.FromKey("Link")));
        if (rows.Length > 0)
        {
            for (int i = 0; i < rows.Length; i++)
            {
                DataRow row = rows[i];

                row.BeginEdit();
                row["CHECKED"] = e.Cell.Value;
                row.EndEdit();
            }
        }

    }

    /// <summary>
    /// Returns null without data. Otherwise it returns a copy, so the trimming and the removed
    /// relations never reach the controller's DataSet.
    /// </summary>
    private DataSet FormatData()
    {
        DataSet ds = null;
        if (Controller != null && Controller.Data != null)
        {
            ds = Controller.Data.DataSet.Copy();
            if (ds.Tables[0].Columns.Contains("CODE"))
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // CODE values are trimmed and left-padded to at least three characters, for
                    // example "7 " becomes "  7".
                    row["CODE"] = !DBNull.Value.Equals(row["CODE"]) || row.IsNull("CODE")
                                      ? row["CODE"].ToString().Trim().PadLeft(3, ' ')
                                      : string.Empty;
                }
            }
            // Only relations whose name starts with the main table's name are kept. They are
            // collected first so the relation collection is not changed while it is being
            // enumerated.
            var idsRelationToBeDeleted = new List<DataRelation>();
            foreach (DataRelation relation in ds.Relations)
            {
                if (!relation.RelationName.StartsWith(ds.Tables[0].TableName))
                {
                    idsRelationToBeDeleted.Add(relation);
                }
            }
            foreach (var t in idsRelationToBeDeleted)
            {
                ds.Relations.Remove(t);
            }
        }

        return ds;
    }

    /// <summary>
    /// Stores client-side grid settings under the same "GRID_" + ProfileKey key that PreRender
    /// uses. Any error is swallowed.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void SaveGridSettings(string strGridSettings)
    {
        try
        {
            var mask = new Allabex.Core.DomainObjects.Settings.GridSettingsMask();
            GridUtils.SaveProfile(strGridSettings, string.Format("GRID_{0}",ProfileKey),mask);
        }
        catch (Exception)
        {

        }
    }



    /// <summary>
    /// Unlike the other Ajax methods it does not set PageId first, so ListID is resolved with
    /// whatever PageId this request yields. It throws when no controller is cached.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public int GetRowCount()
    {
        m_controller = SafeCache<DictionaryListController>.GetObject(ListID);
        if (m_controller == null)
        {
            throw new ArgumentException("Нет данных");
        }

        return DataUtils.GetRowCount(m_controller.Data.DataSet, true);
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void ReorderRow(int linkSelf, int link, int status, string pageId)
    {
        PageId = pageId;
        m_controller = SafeCache<DictionaryListController>.GetObject(ListID);
        if (m_controller == null)
        {
            throw new ArgumentException("Нет данных");
        }

        // The client sends the reorder status as an integer, which is cast directly to
        // ReorderStatus. Reordering works on the ORD column.
        var reorderStatus = (ReorderStatus)status;

        m_controller.ReorderRow(linkSelf, link, reorderStatus, "ORD");
    }

    /// <summary>
    /// Собирает все Линки по всем таблицам.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string GetAllLinks()
    {
        // Collects links from every table whose name starts with the main table's name. For
        // example, with main table "DEPT", the tables "DEPT" and "DEPT_CHILD" are read and "USERS"
        // is not.
        m_controller = SafeCache<DictionaryListController>.GetObject(ListID);
        if (m_controller == null)
        {
            throw new ArgumentException("Нет данных");
        }

        string links = string.Empty;
        var mainTableName = m_controller.Data.DataSet.Tables[0].TableName;
        foreach (DataTable table in m_controller.Data.DataSet.Tables)
        {
            if (table.TableName.StartsWith(mainTableName))
            {
                var q = DataUtils.GetLinks(table.Select());

                foreach (var l in q)
                {
                    links += l + ",";
                }
            }
        }
        return links.TrimEnd(new []{','});
    }

    /// <summary>
    /// Setting PageId first makes ListID, and so the controller, belong to the calling page. The
    /// result lists every descendant link of the row as a comma list.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string GetChildLinks(int link, string pageId)
    {
        PageId = pageId;
        m_controller = SafeCache<DictionaryListController>.GetObject(ListID);
        if (m_controller == null)
        {
            throw new ArgumentException("Нет данных");
        }

        DataRow row = DataUtilities.FindRow(m_controller.Data.DataSet, link);

        var links = String.Empty;
        var q = GetChildLinks(row);
        foreach (var l in q)
        {
            links += l + ",";
        }

        return links.TrimEnd(new[] { ',' });
    }

    /// <summary>
    /// Walks depth-first through every child relation. For each relation it adds the direct
    /// children and then the descendants of each child. For example, A with children B and C, where
    /// B has child D, gives B, C, D.
    /// </summary>
    private static List<Int32> GetChildLinks(DataRow row)
    {
        var res = new List<int>();
        var childRelations = row.Table.ChildRelations;
        if (childRelations == null)
            return res;
        foreach (DataRelation tableRelation in childRelations)
        {
            var childRows = row.GetChildRows(tableRelation);                    
            res.AddRange(DataUtils.GetLinks(childRows));
            if (childRows != null)
                foreach (var childRow in childRows)
                {
                    res.AddRange(GetChildLinks(childRow));
                }
        }
        return res;
    }

    /// <summary>
    /// Builds one label-and-editor row for each visible column of the extended table, but only for
    /// multiselect with an ExtendedSelectForDictionary in Tag. hfExtraField collects "name=type"
    /// pairs that the client sends back to GetExtendedValue.
    /// </summary>
    private void GenerateControlsForExtdendedInput()
    {
        if (Controller.Action != SelectListAction.Multiselect) //расширенный Input только при возможности выбора нескольких записей
        {
            return;
        }



        if (!(Tag is ExtendedSelectForDictionary))
        {
            return;
        }
        hfExtraField.Value = string.Empty;
        var ext = (ExtendedSelectForDictionary)Tag;

        Table generalTable = new Table(){Width = Unit.Percentage(100),CellPadding = 0,CellSpacing =0 };
        generalTable.Style.Add(HtmlTextWriterStyle.MarginTop,"5px");
        
        foreach (DataColumn col in ext.Table.Columns)
        {
            if (col.ExtendedProperties.Contains("Visible"))
            {
                if (!bool.Parse(col.ExtendedProperties["Visible"].ToString()))
                    continue;
            }
            // An Int32 column returns from the whole method, so the holder stays hidden and
            // hfExtraField keeps only the pairs added before it.
            if (col.DataType.Name == "Int32") //пропускаем парралельные таблицы
            {
                return;
            }
            var row = new TableRow();
            var cell1 = new TableCell { Width = Unit.Pixel(150), VerticalAlign = VerticalAlign.Top };
            var label = new Label { Text = col.Caption };
            label.ApplyStyle(StyleProject.GetStyle);
            cell1.Controls.Add(label); 
            cell1.Style.Add(HtmlTextWriterStyle.PaddingLeft,"5px");
            row.Cells.Add(cell1);
            

            var cell2 = new TableCell();
            // Client handler receiving the column name and type name, so the client can post the
            // changed value to SetExtendedValue.
            var OnChange = string.Format("ExtraField_ValueChanged('{0}','{1}')", col.ColumnName, col.DataType.Name);

            switch (col.DataType.Name)
            {
                case "String":
                    TextBox tb = new TextBox();
                    tb.ID = col.ColumnName;
                    tb.TextMode = TextBoxMode.MultiLine;
                    tb.Width = Unit.Percentage(99.2);
                    tb.Height = Unit.Pixel(40);
                    tb.Attributes.Add("onchange", OnChange);
                    tb.Attributes.Add("onkeydown", string.Format("ExtraField_OnKeyDown('{0}')", tb.ID));
                    tb.ApplyStyle(StyleProject.GetStyle);
                    cell2.Controls.Add(tb);

                    // A text editor takes vertical space, so the grid is shortened to 380 pixels.
                    uwgDictionary.Height = Unit.Pixel(380);
                    break;
                case "Int32":
                    
                    var dict = new DictionaryControl();

                    dict.Action = SelectListAction.SingleSelect;
                    dict.Code = col.ExtendedProperties["Dictionary"].ToString();
                    dict.DataSource = ext.Table;
                    dict.DataMember = col.ColumnName;
                    dict.DataBind();

                    break;
                case "Decimal":
                    var ce = new WebCurrencyEdit();
                    ce.ID = col.ColumnName;
                    ce.Width = Unit.Pixel(120);
                    ce.NumberFormat = CurrencyFormat.GetFormat;
                    ce.Font.Size = new FontUnit(Unit.Pixel(14));
                    ce.ClientSideEvents.ValueChange = OnChange;
                    cell2.Controls.Add(ce);

                    break;
                // Columns of other types get neither a row nor an hfExtraField entry.
                default:
                    continue;
            }

            row.Cells.Add(cell2);
            generalTable.Rows.Add(row);
            hfExtraField.Value += string.Format("{0}={1};", col.ColumnName, col.DataType.Name);
        }
        ExtControlsHolder.Visible = true;
        ExtControlsHolder.Controls.Add(generalTable);
        // The final value looks like "NOTE=String;SUM=Decimal".
        hfExtraField.Value = hfExtraField.Value.TrimEnd(new []{';'});
    }

    /// <summary>
    /// Takes the hfExtraField format, reads each named column from the extended row that matches
    /// the link and the main link, and returns a JSON object of strings. Keys with no matching row
    /// are left out.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string GetExtendedValue(int link, string pageID, string columns)
    {
        PageId = pageID;
        m_controller = SafeCache<DictionaryListController>.GetObject(ListID);
        if (m_controller == null)
        {
            throw new ArgumentException("Нет данных");
        }

        Json json = new Json();

        if (Tag is ExtendedSelectForDictionary)
        {
            foreach (string pair in columns.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var key = pair.Split('=')[0];
                ExtendedSelectForDictionary ext = (ExtendedSelectForDictionary)Tag;
                DataRow[] rows = ext.Table.Select(string.Format(
                    "{0}={1} and {2}={3}", ext.RelationField,
                    link, ext.MainField, ext.MainLink));
                if (rows.Length > 0)
                {
                    json.Add(key, rows[0][key].ToString());
                }
            }
        }
        return json.ToString();
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void CheckChanged(string link, bool check, string pageID)
    {
        PageId = pageID;
        m_controller = SafeCache<DictionaryListController>.GetObject(ListID);
        if (m_controller == null)
        {
            throw new ArgumentException("Нет данных");
        }

        if (Controller.Action != SelectListAction.Multiselect) //расширенный Input только при возможности выбора нескольких записей
        {
            return;
        }
        if (!(Tag is ExtendedSelectForDictionary))
        {
            return;
        }
        ExtendedSelectForDictionary ext = (ExtendedSelectForDictionary)Tag;

        // Deleted rows are not found by a default Select, so they are searched for with
        // DataViewRowState.Deleted. If they exist they are restored with RejectChanges; otherwise
        // a new row linking the main link to this link is loaded without accepting changes.
        if (check) // одна из записей выбрана
        {
            DataRow[] deletedRows = ext.Table.Select(string.Format(
                "{0}={1} and {2}={3}", ext.RelationField,
                link, ext.MainField, ext.MainLink), "", DataViewRowState.Deleted);

            if (deletedRows.Length != 0)
            {
                foreach (DataRow row in deletedRows)
                {
                    row.RejectChanges(); // строка вестаёт
                }
            }
            else
            {
                // строки нет
                DataRow newRow = ext.Table.NewRow();
                newRow[ext.MainField] = ext.MainLink;
                newRow[ext.RelationField] = link;
                object[] vals = newRow.ItemArray;
                ext.Table.LoadDataRow(vals, false);
            }
        }
        else // выбор отменён, удаляем запись
        {
            // Delete removes rows that were added and not yet accepted, and marks the other rows
            // as Deleted so that a later check can restore them.
            DataRow[] rows = ext.Table.Select(string.Format(
                "{0}={1} and {2}={3}", ext.RelationField,
                link, ext.MainField, ext.MainLink));

            for (int i = 0; i < rows.Length; i++)
            {
                DataRow row = rows[i];
                row.Delete();
            }
        }
        // Writes the object back to the session slot that Tag reads.
        Tag = ext;
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void SetExtendedValue(int link, string value, string column, string pageID)
    {
        PageId = pageID;
        if (!(Tag is ExtendedSelectForDictionary))
        {
            return;
        }

        ExtendedSelectForDictionary ext = (ExtendedSelectForDictionary)Tag;
        // Only the first row that matches the link and the main link is updated, and the value is
        // written as a string.
        DataRow[] rows = ext.Table.Select(string.Format(
            "{0}={1} and {2}={3}", ext.RelationField,
            link, ext.MainField, ext.MainLink));

        if (rows.Length > 0)
        {
            rows[0][column] = value;
        }
        Tag = ext;

    }

    /// <summary>
    /// Returns an empty string when the child may be placed under the parent, or when the check
    /// fails without errors. Otherwise it returns the controller's error message followed by
    /// "\n\r".
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string CanBeChild(int linkParent, int linkChild, string pageID)
    {
        PageId = pageID;
        m_controller = SafeCache<DictionaryListController>.GetObject(ListID);
        if (m_controller == null)
        {
            throw new ArgumentException("Нет данных");
        }

        DictionaryUpdController controller = m_controller.UpdController;
        DataRow rowParent = controller.GetRow(linkParent);
        DataRow rowChild = controller.GetRow(linkChild);

        bool canBeChild = controller.CanBeChild(rowParent, rowChild);
        string msg = string.Empty;
        if (!canBeChild && controller.HasErrors)
        {
            msg = string.Format("{0}\n\r{1}", controller.ErrorMessage, msg);
        }
        return msg;
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void MakeChild(int linkParent, int linkChild, bool canBeChild, string pageID)
    {
        PageId = pageID;
        m_controller = SafeCache<DictionaryListController>.GetObject(ListID);
        if (m_controller == null)
        {
            throw new ArgumentException("Нет данных");
        }

        DictionaryUpdController controller = m_controller.UpdController;
        DataRow rowParent;
        // A parent link of 0 makes the child a root item, with LINK_SELF set to DBNull.
        if (linkParent == 0)
        {
            rowParent = null;
        }
        else
        {
            rowParent = controller.GetRow(linkParent);
        }
        // The reparenting runs only if the child can be opened for editing. When canBeChild is
        // false, the update controller's MakeChild is also called before Save. Save errors are
        // logged and not rethrown.
        if (controller.Edit(linkChild))
        {
            controller.Row["LINK_SELF"] = rowParent == null ? DBNull.Value : rowParent["LINK"];

            if (!canBeChild)
            {
                controller.MakeChild(rowParent, controller.Row);
            }

            try
            {

                controller.Save();
            }
            catch (Exception e)
            {
                Loggers.Main.ErrorFormat("Ошибка при сохранении {0}", e);
            }
        }
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string PrintList(string pageId, string gridSettings)
    {
        PageId = pageId;
        m_controller = SafeCache<DictionaryListController>.GetObject(ListID);
        if (m_controller == null)
        {
            throw new ArgumentException("Нет данных");
        }

        // Prints from a separate grid bound to the FormatData copy, so the page's own grid is
        // untouched.
        DataSet set = FormatData();

        var wGrid = new UltraWebGrid { DataSource = set };
        wGrid.LoadPreset(Context.Server.MapPath("~/presets/grid.xml"), false);
        wGrid.DataBind();

        // Client settings are saved before the profile is loaded onto the export grid.
        if (!string.IsNullOrEmpty(gridSettings))
        {
            GridUtils.SaveProfile(gridSettings, string.Format("GRID_{0}", ProfileKey), new Allabex.Core.DomainObjects.Settings.GridSettingsMask());
        }


        GridUtilits.SetColumnProperties(set.Tables[0], wGrid);
        WebDictionaryManager.ShowDictionaryColumns(wGrid);

        GridUtilits.LoadProfile(wGrid, ProfileKey, PageId);


        // Bound again after the profile is applied, then exported. The returned URL is resolved
        // for the client.
        wGrid.DataBind();
        string url = GridExport.Run(wGrid);

        url = ResolveClientUrl(url); //возврашает url по относительному пути

        return url;
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void PrepareColumns(string pageId, string strGridSettings)
    {
        PageId = pageId;
        DictionaryListController controller = SafeCache<DictionaryListController>.GetObject(ListID);
        if (controller == null)
        {
            throw new ArgumentException("Нет данных");
        }

        // Uses the controller that ListID points to for the page given by pageId.
        GridUtilits.PrepareGridSettings(strGridSettings, controller, pageId);
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void PrepareForEdit(string pageId, int ord, bool addSlaveClicked)
    {
        PageId = pageId;
        m_controller = SafeCache<DictionaryListController>.GetObject(ListID);
        if (m_controller == null)
        {
            throw new ArgumentException("Нет данных");
        }

        // Stores the order and the add-slave flag on the update controller for the edit that
        // follows.
        m_controller.UpdController.CurrentOrder = ord;
        m_controller.UpdController.AddSlaveClicked = addSlaveClicked;

       }
#endregion

    #endregion
}
#endregion
