/*
 * Shows financing records in an Infragistics grid, filtered by a date range, a status and a
 * "financing only" flag. A controller cached under the PageID from the query string supplies the
 * data, and session keys prefixed "FinanceList_" keep the filters between requests. Page_Load
 * checks the user, reads the controller's profile defaults into the filter controls and wires
 * client handlers. On the first request it loads data with a refresh switch in session turned off,
 * then turns it on so the grid's next data request refetches. AJAX methods store new filters,
 * export a print copy of the grid and save grid settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Allabex.Core.DomainControllers;
using Allabex.Core.DomainObjects;
using Allabex.Core.DomainObjects.Settings;
using Allabex.Core.Logging;
using Allabex.Core.Data;
using Allabex.Core.Utils;
using Allabex.Core.WebControls;
using Allabex.Core.WebViews.Utils;
using Allabex.Core.WebResources;

using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Allabex.Core.Views;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Web.UI.Cache;
using Allabex.Core;
using AjaxPro;
using Infragistics.WebUI.UltraWebGrid;
using Allabex.Revizor.Reports.Web;
using Allabex.Revizor.Web.UI.Scipts;

public partial class FinanceList : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected override void OnInit(EventArgs e)
    {
        InitializeComponent();
        base.OnInit(e);
    }

    [JavaScriptLoad(new ScriptsAllKey[] { ScriptsAllKey.JQuery, ScriptsAllKey.Common, ScriptsAllKey.JQueryUI, ScriptsAllKey.GridUtils, ScriptsAllKey.Navigator, ScriptsAllKey.FinanceList, ScriptsAllKey.Toolbar, ScriptsAllKey.Print })]
    protected void Page_Load(object sender, EventArgs e)
    {
        //если пользователь не залогинился, идем на страницу входа в приложение
        if (Allabex.Revizor.Misc.User.IsError)
        {
            // The user's info is written into the logged message so the failing account can be
            // identified; the user is then sent to the settings-missing page and nothing below
            // runs.
            ErrorHelper.ShowAndLogError(string.Format("Не заполнены пользовательские данные!{0}Открытие окна невозможно.{0} {0} {1}", Environment.NewLine, Allabex.Revizor.Misc.User.GetUserInfo()), new ArgumentException("Не заполнены пользовательские данные"));
            Response.Redirect("~/NotFoundUserSettings.aspx");
            Response.End();
            return;
        }
        //Предоставить доступ к открытию страницы через AJAX
        AjaxPro.Utility.RegisterTypeForAjax(typeof(FinanceList));
        //регистрация общих скриптов и стилей
        Allabex.Revizor.Web.UI.Utils.Scripts.RegisterAllScripts(this);

        //получить идентификатор текущей страницы
        PageId = Request.QueryString["PageID"];
        // Every cached object and session key below is looked up by this id, so the page cannot go
        // on without it.
        if (string.IsNullOrEmpty(PageId))
        {
            throw new ArgumentException("Не присвоен идентификатор страницы");
        }


        //заполнить поля из контроллера документа(контроллер кэшируемый)
        m_controller = SafeCache<FinancListController>.GetObject(PageId);
        // The profile is loaded before DBegin, DEnd and FinOnly are read below, so those defaults
        // come from this user's saved profile.
        m_controller.LoadProfile(UserName);


        m_dt1 = m_controller.DBegin.ToShortDateString();

        m_dt2 = m_controller.DEnd.ToShortDateString();

        WebUtils.FillComboByEnum(cmbStatus, typeof(Allabex.Revizor.Misc.FinancStatus));
        //Статус
        if (Page.Session["FinanceList_Status"] == null)
            Status = m_controller.Status;
        // The status enum's value is used as the combo index, which holds only while the items are
        // added in the enum's order with values 0, 1, 2 and so on.
        cmbStatus.SelectedIndex = (int)Status;
        
        // m_checked is set first because the Checked getter falls back to it when the session
        // holds no value.
        m_checked = m_controller.FinOnly;    
        chkFinOnly.Checked = Checked;

        
        //Скрипты для грида
        Type cstype = this.GetType();
        // The guard emits the script tag once per page even if this block or another control
        // registers the same key.
        if (!Page.ClientScript.IsClientScriptBlockRegistered("GridUtils"))
        {

            Page.ClientScript.RegisterClientScriptBlock(cstype, "GridUtils",
            String.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "GridUtils", "js")));

        }
        if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
        {
            Page.ClientScript.RegisterClientScriptBlock(cstype, "jquery_style",
            String.Format("<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery", "css", true)));
        }
        


        //Клиентские события для грида
        uwgDamagesFinancing.DisplayLayout.ClientSideEvents.DblClickHandler = "uwgDamagesFinancingDblClick";
        // These handler names must exist in the client scripts loaded for this page.
        uwgDamagesFinancing.DisplayLayout.ClientSideEvents.BeforeRowDeletedHandler = "BeforeRowDelete";

        //Клиентские события для фильтров
        prdFinancDBEgin.ClientSideEvents.ValueChanged = "evFinanceList_ChangeDate";
        prdFinancDEnd.ClientSideEvents.ValueChanged = "evFinanceList_ChangeDate";
        chkFinOnly.Attributes["onClick"] = "FinanceList_ChangeDate();";
        // Returning false stops the select's default change handling after the filter function has
        // run.
        cmbStatus.Attributes["onchange"] = "FinanceList_ChangeDate();return false;";

        //Заполнить даты, из ранее полученных закэшированных данных
        prdFinancDBEgin.Value = Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(DT1).ToShortDateString();
        prdFinancDEnd.Value = Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(DT2).ToShortDateString();

        
        if (!IsPostBack)
        {
          
            // With RefreshDs false, GetData calls the controller's Get instead of GetData; setting
            // it back to true makes the grid's next data request fetch fresh data.
            RefreshDs = false;
            GetData();
            RefreshDs = true;
            #region Панель инструментов
            // The toolbar is built only on the first request of the page, and only when the
            // controller has a toolbar controller.
            if (m_controller.ToolbarController != null)
            {
                if (_mAutoRefresh)
                {
                    if (_mAutoRefresh)
                    {
                        toolBar.BuildToolbar(m_controller.ToolbarController.Toolbar, true);
                        _mAutoRefresh = false;
                    }
                }
            }
            #endregion
        }

        if (m_dataset != null && m_dataset.Tables[0].Rows.Count > 0)
        {
            // Total pages are rows divided by page size, rounded up: 45 rows with a page size of
            // 20 give 45 / 20 = 2, plus 1 for the remainder 5, so 3.
            NavigatorFooterToolBar1.Items.Find("lbTotalPages").Text = ((m_dataset.Tables[0].Rows.Count / uwgDamagesFinancing.DisplayLayout.Pager.PageSize) + (m_dataset.Tables[0].Rows.Count % uwgDamagesFinancing.DisplayLayout.Pager.PageSize > 0 ? 1 : 0)).ToString();
        }
        else
        {
            NavigatorFooterToolBar1.Items.Find("lbTotalPages").Text = "1";
        }
        // The pager's current index is shown as it stands, with no offset added.
        NavigatorFooterToolBar1.Items.Find("PageNumber").Text = uwgDamagesFinancing.DisplayLayout.Pager.CurrentPageIndex.ToString();
        NavigatorFooterToolBar1.Items.Find("lbCurrentPage").Text = uwgDamagesFinancing.DisplayLayout.Pager.CurrentPageIndex.ToString();
        
        //необходимо чищение профиля(профиль всегда сохраняется при вызове функции InitializeLayout)
        string pk = m_controller.Code + ((int)m_controller.Action).ToString();
        ProfileKey = pk;       
    }

    /// <summary>
    /// View state is kept in session instead of in a hidden form field.
    /// </summary>
    protected override System.Web.UI.PageStatePersister PageStatePersister
    {
        get
        {
            return new SessionPageStatePersister(this);
        }
    }
    #region web form designer generated code
    /// <summary>
    /// Each handler is removed before it is added, so calling this more than once still leaves a
    /// single subscription.
    /// </summary>
    private void InitializeComponent()
    {
        this.uwgDamagesFinancing.InitializeLayout -= new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(this.uwgDictionary_InitializeLayout);
        this.uwgDamagesFinancing.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(this.uwgDictionary_InitializeLayout);
        this.uwgDamagesFinancing.InitializeDataSource -= new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.uwgDictionary_InitializeDataSource);
        this.uwgDamagesFinancing.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.uwgDictionary_InitializeDataSource);
    }
    #endregion

    #region Свойства

    /// <summary>
    /// Stays true for a page instance until the toolbar has been built.
    /// </summary>
    private bool _mAutoRefresh = true;

    /// <summary>
    /// Получить имя пользователя
    /// </summary>
    private string UserName
    {
        get
        {
            // Assumes the session holds a ConnectionSettings under "UserSession"; the cast fails
            // if it holds another type.
            return ((ConnectionSettings)HttpContext.Current.Session["UserSession"]).UserName;
        }
    }
      
    /// <summary>
    /// Stored per page id, so several open lists keep separate profile keys; an empty string is
    /// returned until one is set.
    /// </summary>
    public string ProfileKey
    {
        get
        {
            object obj = Session[string.Format("ProfileKey_{0}", PageId)];
            if (obj == null)
            {
                return string.Empty;
            }
            else
            {
                return obj.ToString();
            }
        }
        set
        {
            Session[string.Format("ProfileKey_{0}", PageId)] = value;
        }
    }
    
    /// <summary>
    /// Получить идентификатор текущей страницы
    /// </summary>
    public string PageId
    {
        get
        {
            //при открытии окна PageID указывается в URL страницы
            try
            {
            // A missing PageId gives an empty string, not null.
            string pageId = Request.QueryString["PageId"];
            return pageId ?? "";
            }
            catch (System.Exception)
            {
                // Reached only when reading the query string throws; it returns what the setter
                // last stored.
                return Page.Session["FinanceList_PageId"] as string;
            }
        }
        set
        {
            Page.Session["FinanceList_PageId"] = value;
        }

    }
    public string DT1
    {
        get
        {
            // When the session holds no date, the user's default that Page_Load or GetData read
            // is used.
            string s = (string)Page.Session["FinanceList_DT1"];
            if (s == null)
                return m_dt1;
            else
                return s;
            
        }
        set
        {
            Page.Session["FinanceList_DT1"] = value;
        }
    
    }
    public string DT2
    {
        get
        {
            // Same fallback as DT1: a null session value gives the controller's end date.
            string s = (string)Page.Session["FinanceList_DT2"];
            if (s == null)
                return m_dt2;
            else
                return s;
        }
        set
        {
            Page.Session["FinanceList_DT2"] = value;
        }
    
    }
    public FinancStatus Status
    {
        get
        {
            // Page_Load writes the controller's status here whenever the key is empty.
            FinancStatus s= (FinancStatus)Page.Session["FinanceList_Status"];
            return s;
        }
        set
        {
            Page.Session["FinanceList_Status"] = value;
        }
    }
    public bool RefreshDs
    {
        get
        {
            // An unset key counts as true, so a first data request refreshes.
            if (Session["FinanceList_RefreshDs"] == null)
                return true;
            return (bool)Page.Session["FinanceList_RefreshDs"];
        }
        set
        {
            Page.Session["FinanceList_RefreshDs"]=value;
        }
    }
    public bool Checked
    {
        get
        {
            // This falls back to the default, the profile's value that Page_Load or GetData reads.
            if (Page.Session["FinanceList_Checked"] == null)
                return m_checked;
                
            return System.Convert.ToBoolean(Page.Session["FinanceList_Checked"]);
        }
        set
        {
            this.Page.Session["FinanceList_Checked"] = value;
        }
    }
    #endregion

    #region Переменные и константы
    
    private string m_dt1;

    private string m_dt2;
    private bool m_checked = false;

    /// <summary>
    /// Set by GetData; it stays null while GetData has not run or when it failed before its last
    /// step.
    /// </summary>
    private DataSet m_dataset = null;

    private FinancListController m_controller;

    #endregion

    #region Грид
    /// <summary>
    /// Заполнение грида
    /// </summary>
    private void uwgDictionary_InitializeDataSource(object sender, Infragistics.WebUI.UltraWebGrid.UltraGridEventArgs e)
    {
        // The data source is assigned only when GetData produced a dataset; on failure the grid
        // keeps whatever source it had.
        GetData();
        
        if (m_dataset != null)
        {
            uwgDamagesFinancing.DataSource = m_dataset;
        }
    }
    /// <summary>
    /// Событие происходит перед формированием грида
    /// </summary>
    protected void uwgDictionary_Init(object sender, EventArgs e)
    {
        uwgDamagesFinancing.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(uwgDictionary_InitializeDataSource);
    }

    /// <summary>
    /// Dictionary columns are set on every layout pass, but column properties only on the first
    /// request. The saved profile is loaded on the first request or an async postback of
    /// WebAsyncRefreshPanel5; any other postback saves the current layout under "GRID_" plus the
    /// profile key instead.
    /// </summary>
    protected void uwgDictionary_InitializeLayout(object sender, LayoutEventArgs e)
    {
        GridUtils.LocalizeGrid(uwgDamagesFinancing);
        FinancUI.SetDictionaryColumns(m_controller.Data.DataSet,uwgDamagesFinancing);   
        if (!IsPostBack)
        {
            FinancUI.SetColumnProperties(m_controller.Data.DataSet,uwgDamagesFinancing);            
        }
        if (!IsPostBack || this.WebAsyncRefreshPanel5.IsAsyncPostBack)
        {
            GridUtilits.LoadProfile(this.uwgDamagesFinancing, this.ProfileKey, this.PageId);
        }
        else
        {
            GridUtils.SaveProfile(uwgDamagesFinancing, String.Format("GRID_{0}", this.ProfileKey));
        }        
    }
    #endregion

    /// <summary>
    /// Получить данные грида
    /// </summary>
    public void GetData()
    {
        try
        {
            // The controller is looked up by this id, so the call cannot go on without it.
            if (string.IsNullOrEmpty(PageId))
            {
                throw new ArgumentException("Не присвоен идентификатор страницы");
            }

            m_controller = SafeCache<FinancListController>.GetObject(PageId);
            // The defaults are this user's values that the list's controller holds: a request whose
            // Page_Load has not run (the grid's data on a postback) has none yet.
            m_dt1 = m_controller.DBegin.ToShortDateString();
            m_dt2 = m_controller.DEnd.ToShortDateString();
            m_checked = m_controller.FinOnly;
            // An empty id list is passed, and the dates, flag and status come from the session or,
            // when unset, from the controller defaults read just above.
            m_controller.PrepareArgs(new List<System.Int32>(), Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(DT1), Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(DT2),Checked,Status);

            // The filters are saved to this user's profile before the data is fetched.
            m_controller.SaveProfile(UserName);

            // A full fetch runs at most once per raised switch, because the switch is cleared
            // right after; later calls use the controller's Get.
            if (RefreshDs)
            {
                m_controller.GetData();
                RefreshDs = false;
            }
            else
            {
                m_controller.Get();
            }

            m_dataset = m_controller.Data.DataSet;                        
        }
        catch (Exception ex)
        {
            // Any failure is logged and swallowed, so the caller continues with whatever m_dataset
            // held before.
            Loggers.Main.Error("Ошибка вызова функции InitializeDataSource", ex);
        }
        
    }

    #region ajax

    /// <summary>
    /// AJAX функция получения из интерфейса периода
    /// </summary>
    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
    public void SetFilter(string dt1,string dt2,bool check,string status)
    {
        try
        {
            // Values are stored in order, so if the status fails to parse, the dates and the flag
            // are already saved and the old status stays.
            DT1 = dt1;
            DT2 = dt2;
            Checked = System.Convert.ToBoolean(check);
            // Enum.Parse accepts a member name or a numeric string and throws on anything else,
            // which lands in the catch below.
            Status = (Allabex.Revizor.Misc.FinancStatus)Enum.Parse(typeof(Allabex.Revizor.Misc.FinancStatus), status);
        }
        catch (Exception ex)
        {
            Loggers.Main.Error("Ошибка при установки параметров ", ex);
        }
    }

    /// <summary>
    /// AJAX функция печати списка
    /// </summary>
    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
    public string PrintList(string pageId, string gridSettings)
    {
        // The page property is set from the argument, so the controller and the profile key are
        // those of the list printed.
        PageId = pageId;
        FinancListController controller = SafeCache<FinancListController>.GetObject(PageId);
        if ((controller == null)||(controller.Data == null))
            {
                // Printing needs data already loaded into the cached controller.
                throw new ArgumentException("Нет данных!");
            }
        // A new grid is built for export, so the page's own grid is not changed.
        UltraWebGrid grid = new UltraWebGrid();
        grid.DataSource = controller.Data.DataSet;

        grid.LoadPreset(HttpContext.Current.Server.MapPath("~/Presets/grid.xml"), false);
        grid.DataBind();
        if (!string.IsNullOrEmpty(gridSettings))
        {
            // The client's grid settings, when given, are saved first so the profile loaded below
            // includes them.
            GridUtils.SaveProfile(gridSettings, string.Format("GRID_{0}", ProfileKey), GridSettingsMask.None);
        }
        FinancUI.SetColumnProperties(controller.Data.DataSet,grid);
        FinancUI.SetDictionaryColumns(controller.Data.DataSet, grid);
        GridUtilits.LoadProfile(grid, this.ProfileKey,pageId);
        // The grid is bound again so the column setup and profile apply to the exported rows.
        grid.DataBind();
        string strFileName = GridExport.Run(grid);

        // The export's path is turned into a URL the client can open.
        strFileName = ResolveClientUrl(strFileName);

        return strFileName;
    }
    

    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
    public void PrepareColumns(string pageId, string strGridSettings)
    {
        PageId = pageId;
        FinancListController controller = SafeCache<FinancListController>.GetObject(PageId);
        if (controller == null)
        {
            throw new ArgumentException("Нет данных");
        }
        // The client's settings string is handed on with the controller and page id to prepare the
        // grid columns.
        GridUtilits.PrepareGridSettings(strGridSettings, controller,pageId);
    }

    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
    public void SaveGridSettings(string strGridSettings)
    {
        // The key is read from the session entry kept for the current page id.
        string pk = ProfileKey;
        GridUtils.SaveProfile(strGridSettings, string.Format("GRID_{0}", pk), GridSettingsMask.None);
    }
    #endregion
}
