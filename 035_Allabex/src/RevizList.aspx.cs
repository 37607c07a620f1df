/*
 * Code-behind for an ASP.NET page that lists audits in a grid, filtered by a year, a money period
 * and a set of plan sections. The filter values are kept in session under keys that include the
 * page's PageId, and default to the user's profile held by a RevizListController taken from
 * SafeCache by that PageId. Page_Load loads that profile and sets up the filter controls; GetData
 * pushes the filter into the controller and reads its DataSet, which the grid's event handlers
 * bind, colour and lay out. The Ajax methods set the filter, look up dictionary names, save grid
 * settings, delete a row, export the list and prepare columns, each working against the same
 * cached controller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using AjaxPro;
using Infragistics.WebUI.UltraWebGrid;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.DomainObjects.Settings;
using Allabex.Core.Logging;
using Allabex.Core.ResourcesHelper;
using Allabex.Core.WebResources;
using Allabex.Core.WebViews.Utils;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Cache;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Styles;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;

public partial class RevizList : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// The DataSet last read by GetData from the controller; it stays null if GetData never ran or
    /// failed on a fresh request, which is why Page_Load checks it before counting rows.
    /// </summary>
    private DataSet m_dataset;

    /// <summary>
    /// Read from the ConnectionSettings object stored in session under "UserSession"; used as the
    /// key for loading and saving the controller's filter profile.
    /// </summary>
    private string UserName
    {
        get
        {
            return ((Allabex.Core.Data.ConnectionSettings)System.Web.HttpContext.Current.Session["UserSession"]).UserName;
        }
    }   

    /// <summary>
    /// Stored per PageId, so each copy of the page keeps its own grid profile key; an empty string
    /// is returned until Page_Load sets it.
    /// </summary>
    public string ProfileKey
    {
        get
        {
            object obj = this.Session[string.Format("ProfileKey_{0}", this.PageId)];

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
            this.Session[string.Format("ProfileKey_{0}", this.PageId)] = value;
        }
    }

    /// <summary>
    /// The date bound is kept in session under a key that includes the PageId, so two open copies
    /// of the page with different PageId values keep separate filters. If the session holds
    /// nothing, the user's default that Page_Load or GetData read is returned.
    /// </summary>
    public string Dt1
    {
        get
        {
            string date = (string)Page.Session[string.Format("Module_Reviz_DT1_{0}", PageId)];

            return date ?? m_dt1;
        }

        set
        {
            Page.Session[string.Format("Module_Reviz_DT1_{0}", PageId)] = value;
        }
    }

    /// <summary>
    /// Works like Dt1, under its own session key and with m_dt2 as the fallback; Dtm1 and Dtm2
    /// below do the same for the money period.
    /// </summary>
    public string Dt2
    {
        get
        {
            string value = (string)Page.Session[string.Format("Module_Reviz_DT2_{0}", PageId)];

            return value ?? m_dt2;
        }

        set
        {
            Page.Session[string.Format("Module_Reviz_DT2_{0}", PageId)] = value;
        }
    }

    public string Dtm1
    {
        get
        {
            string value = (string)Page.Session[string.Format("Module_Reviz_DTM1_{0}", PageId)];

            return value ?? m_dtm1;
        }

        set
        {
            Page.Session[string.Format("Module_Reviz_DTM1_{0}", PageId)] = value;
        }
    }

    public string Dtm2
    {
        get
        {
            string value = (string)Page.Session[string.Format("Module_Reviz_DTM2_{0}", PageId)];

            return value ?? m_dtm2;
        }

        set
        {
            Page.Session[string.Format("Module_Reviz_DTM2_{0}", PageId)] = value;
        }
    }

    /// <summary>
    /// The query string takes priority, and a request without PageId gives "0". The session copy is
    /// read only if reading the query string throws. The setter writes only to session, so the
    /// value set here is not what the getter returns while a query string is available.
    /// </summary>
    public string PageId
    {
        get
        {
            try
            {
                string value = Request.QueryString["PageId"];

                return value ?? "0";
            }
            catch (Exception)
            {
                return this.Page.Session["PageId_RevizList"] as string;
            }
        }

        set
        {
            this.Page.Session["PageId_RevizList"] = value;
        }
    }

    /// <summary>
    /// The plan sections filter is kept in session like the dates; without it the plans of this
    /// session's controller (loaded from the user's profile in Page_Load) are used. SetFilter stores
    /// an empty list when no sections are chosen (all plans).
    /// </summary>
    public List<int> PLan
    {
        get
        {
            if (Page.Session[string.Format("Module_Reviz_Plan_{0}", PageId)] == null)
            {
                return SafeCache<RevizListController>.GetObject(PageId).RazdelPlan;
            }
            else
            {
                return (List<int>)Page.Session[string.Format("Module_Reviz_Plan_{0}", PageId)];
            }            
        }

        set
        {
            Page.Session[string.Format("Module_Reviz_Plan_{0}", PageId)] = value;
        }
    }

    /// <summary>
    /// View state is kept on the server in session rather than sent back and forth in the page.
    /// </summary>
    protected override System.Web.UI.PageStatePersister PageStatePersister
    {
        get
        {
            return new SessionPageStatePersister(this);
        }
    }

    /// <summary>
    /// The grid handlers are attached before base.OnInit, so they are in place before the grid
    /// raises its own init and data events.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
        InitializeComponent();
        base.OnInit(e);
    }

    private void InitializeComponent()
    {
        this.uwgDictionary.InitializeLayout += this.uwgDictionary_InitializeLayout;
        this.uwgDictionary.InitializeRow += this.uwgDictionary_InitializeRow;
        this.uwgDictionary.InitializeDataSource += this.uwgDictionary_InitializeDataSource;
    }

    /// <summary>
    /// These fields act only as the fallback when the session holds no value for this PageId;
    /// Page_Load fills them from the controller profile, GetData from the controller.
    /// </summary>
    string m_dt1;
    string m_dt2;
    string m_dtm1;
    string m_dtm2;

    /// <summary>
    /// The list controller for this PageId, set by Page_Load, GetData or PrepareColumns from
    /// SafeCache; Delete relies on GetData having set it.
    /// </summary>
    RevizListController m_controller;
    /// <summary>
    /// The user's access to the plan document; any value other than None adds the plan check-box
    /// column in uwgDictionary_InitializeLayout.
    /// </summary>
    private ObjAccessMask m_accessToPlan;

    /// <summary>
    /// Добавление в страницу необходимых стилей и скриптов
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [JavaScriptLoad(ScriptsAllKey.AutocompleteJavascript,
        ScriptsAllKey.AutocompleteCss,
        ScriptsAllKey.MenuJavascript,
        ScriptsAllKey.MenuCss,
        ScriptsAllKey.UIKitCss,
        ScriptsAllKey.UIKitJavascript,
        ScriptsAllKey.WebDataInputJS,
        ScriptsAllKey.DateDefault)]
    protected void Page_Load(object sender, EventArgs e)
    {
        // Проверка данных пользовательской сессии
        if (Allabex.Revizor.Misc.User.IsError)
        {
            // With no user data the page cannot load a profile, so the error is logged and shown,
            // and the request is redirected and ended before anything below runs.
            Allabex.Core.Utils.ErrorHelper.ShowAndLogError(
                string.Format("Не заполнены пользовательские данные!{0}Открытие окна невозможно.{0} {0} {1}", Environment.NewLine, Allabex.Revizor.Misc.User.GetUserInfo()),
                new ArgumentException("Не заполнены пользовательские данные"));
            Response.Redirect("~/NotFoundUserSettings.aspx");
            Response.End();
            return;
        }

        // Registers this page type so its [AjaxMethod] members can be called from client script.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(RevizList));
        
        // The page id the page itself uses (PageId: "0" when the address has none), for the Ajax calls.
        this.PageId = Request.QueryString["PageID"] ?? "0";

        if (string.IsNullOrEmpty(PageId))
        {
            throw new ArgumentException("Не присвоен идентификатор страницы");
        }

        System.Type classRef = this.GetType();
        // Each script or style block is registered only once per page under its key, so repeated
        // loads of the control tree do not add it twice.
        if (!this.Page.ClientScript.IsClientScriptBlockRegistered("GridUtils"))
        {
            string scriptString = string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "GridUtils", "js"));
            this.Page.ClientScript.RegisterClientScriptBlock(classRef, "GridUtils", scriptString);
        }

        if (!this.Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
        {
            string scriptString = string.Format("<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery", "css", true));
            this.Page.ClientScript.RegisterClientScriptBlock(classRef, "jquery_style", scriptString);
        }

        Allabex.Revizor.Web.UI.Utils.Scripts.RegisterAllScripts(this);

        // Загружаем параметры фильтрации
        m_controller = SafeCache<RevizListController>.GetObject(PageId);        
        
        // Loads this user's saved filter into the controller, whose dates then become the defaults
        // below whenever the session holds no value for this PageId.
        m_controller.LoadProfile(UserName);
        
        m_dt1 = m_controller.DBegin.ToShortDateString();
        m_dt2 = m_controller.DEnd.ToShortDateString();
        m_dtm1 = m_controller.DBeginMoney.ToShortDateString();
        m_dtm2 = m_controller.DEndMoney.ToShortDateString();

        // Read on every load because uwgDictionary_InitializeLayout consults it when it builds the
        // columns.
        m_accessToPlan = RevizorDataController.GetAccess("DOCUMENT_PLANREVIZ");

        wnProv.NumberFormat = NumberFormat.GetFormat;
        cbKvartal.DataSource = Dates.GetQuarter();
        cbKvartal.DataTextField = "Name";
        cbKvartal.DataValueField = "ID";
        cbKvartal.DataBind();
        // The quarter list comes from Dates.GetQuarter; index 4 is the fifth item of that list.
        cbKvartal.SelectedIndex = 4;
        cbKvartal.DropDownLayout.RowSelectors = RowSelectors.No;
        cbKvartal.ClientSideEvents.AfterSelectChange = "Reviz_ChangeDate";
        
        // The combo's first child control is its drop-down grid; its Id column is hidden so only
        // the names show, 100 pixels wide with no borders.
        UltraWebGrid cbKvartalGrid = (UltraWebGrid)cbKvartal.Controls[0];
        if (cbKvartalGrid != null)
        {
            cbKvartalGrid.DisplayLayout.ActivationObject.BorderStyle = System.Web.UI.WebControls.BorderStyle.None;
            cbKvartalGrid.DisplayLayout.ScrollBarView = ScrollBarView.Vertical;
            cbKvartalGrid.DisplayLayout.ColHeadersVisibleDefault = ShowMarginInfo.No;
            cbKvartalGrid.Columns.FromKey("Id").Hidden = true;
            cbKvartalGrid.Columns.FromKey("Name").Width = System.Web.UI.WebControls.Unit.Pixel(100);
            cbKvartalGrid.Columns.FromKey("Name").CellStyle.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(0);
        }

        // Инициализируем контрол с плановыми заданиями
        DictionaryControlPlan.Code = "DICTIONARY_SPLAN";
        // The plan dictionary control shows the current plan filter: the session list if SetFilter
        // stored one, otherwise the controller's RazdelPlan.
        DictionaryControlPlan.Links = PLan;
        DictionaryControlPlan.DataBind();

        // Changes to the year, the money dates and the quarter all run the client-side date-change
        // handlers, which send the new filter back through SetFilter.
        wnProv.ClientSideEvents.ValueChange = "Reviz_ChangeDate";
        periodDTIn.ClientSideEvents.ValueChanged = "evReviz_ChangeDate";
        periodDTOut.ClientSideEvents.ValueChanged = "evReviz_ChangeDate";

        // The year box shows only the year of Dt1, and the money date pickers show Dtm1 and Dtm2
        // as short dates.
        wnProv.Value = Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(Dt1).Year;
        periodDTIn.Value = Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(Dtm1).ToShortDateString();
        periodDTOut.Value = Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(Dtm2).ToShortDateString();

        // Читаем DataSet
        if (!this.Page.IsPostBack)
        {
            // On a postback the data is read later, when the grid raises InitializeDataSource.
            this.GetData();
        }

        // The toolbar is built only on the first request; on postbacks it is restored from view
        // state.
        if (!this.Page.IsPostBack && m_controller.ToolbarController != null)
        {
            this.toolBar.BuildToolbar(m_controller.ToolbarController.Toolbar, true);
            ToolbarUtils.SetToolbarIconSize(this.toolBar);
        }

        cbKvartal.Attributes["onchange"] = "Reviz_ChangeDate();return false;";

        // The page count rounds up. With 45 rows and a page size of 20, 45 / 20 gives 2 and 45 %
        // 20 gives 5, which is above zero, so the total shown is 3. With no rows or no dataset it
        // is 1.
        if (m_dataset != null && m_dataset.Tables[0].Rows.Count > 0)
        {
            this.NavigatorFooterToolBar1.Items.Find("lbTotalPages").Text = (m_dataset.Tables[0].Rows.Count /
                this.uwgDictionary.DisplayLayout.Pager.PageSize + (m_dataset.Tables[0].Rows.Count %
                this.uwgDictionary.DisplayLayout.Pager.PageSize > 0 ? 1 : 0)).ToString();
        }
        else
        {
            this.NavigatorFooterToolBar1.Items.Find("lbTotalPages").Text = "1";
        }
        // The current page index is shown both in the PageNumber item and in the lbCurrentPage
        // item.
        this.NavigatorFooterToolBar1.Items.Find("PageNumber").Text = this.uwgDictionary.DisplayLayout.Pager.CurrentPageIndex.ToString();
        this.NavigatorFooterToolBar1.Items.Find("lbCurrentPage").Text = this.uwgDictionary.DisplayLayout.Pager.CurrentPageIndex.ToString();

        // The key joins the controller's Code and the numeric value of its Action: for Code ABC
        // and Action 3 it is ABC3. SaveGridSettings and PrintList store grid settings under
        // "GRID_" plus this key.
        this.ProfileKey = string.Format("{0}{1}", m_controller.Code, (int)m_controller.Action);

        // The money period row, the audit theme row and the plan filter are hidden by settings in
        // the controllers; the theme row is hidden when the user has no access to S_RTEMA in the
        // loaded data.
        if (RevizUpdController.HideMoneyPeriod)
        {
            this.MoneyPeriod.Visible = false;
        }

        if (DataUtils.GetAccess(m_controller.Data.DataSet.Tables[0], "S_RTEMA") == ObjAccessMask.None)
        {
            this.SRTEMA.Visible = false;
        }

        if (PlanUpdController.HideSPlan)
        {
            this.lblPlan.Visible = this.DictionaryControlPlan.Visible = false;
        }
    }

    /// <summary>
    /// Reads fresh data on every data-source request and binds the first table. If GetData failed
    /// on a fresh request, m_dataset is null and the grid keeps its old source.
    /// </summary>
    private void uwgDictionary_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        GetData();
        if (m_dataset != null)
        {
            this.uwgDictionary.DataSource = m_dataset.Tables[0];
        }
    }
    /// <summary>
    /// Wired from the markup; it attaches the same data-source handler that InitializeComponent
    /// attaches.
    /// </summary>
    protected void uwgDictionary_Init(object sender, EventArgs e)
    {
        this.uwgDictionary.InitializeDataSource += this.uwgDictionary_InitializeDataSource;
    }
    
    /// <summary>
    /// Colours each row from its STATUS value, from S_PERSON_CLOSED and from the overdue-task
    /// column. Which of these apply is chosen by the bit flags in RevizUpdController.RowColorType.
    /// Rows without a STATUS cell keep the default style.
    /// </summary>
    private void uwgDictionary_InitializeRow(object sender, RowEventArgs e)
    {
        Color cellColor = Color.Empty;
        Color cellSetColor = Color.Empty;

        bool isDone = false;

        if (e.Row.Cells.FromKey("STATUS") != null) // В таблицу добавлено поле статуса, значит отображаем строку в соответствии с ним
        {
            RevizStatus status;
            // Only the four listed statuses get colours, taken from the visible-colour attributes
            // on the RevizStatus members. Any other status leaves both colours Empty.
            if ((RevizUpdController.RowColorType & RevizorDataController.RowColor.Status) != 0)
            {
                status = (RevizStatus)System.Convert.ToInt32(e.Row.Cells.FromKey("STATUS").Value);
                switch (status)
                {
                    case RevizStatus.Active:
                    case RevizStatus.Done:
                    case RevizStatus.Delayed:
                    case RevizStatus.Completed:

                        cellColor = Attributes.GetVisibleBackgroundColorAttribute(typeof(RevizStatus), status.ToString()).Color;


                        cellSetColor = Attributes.GetVisibleTextColorAttribute(typeof(RevizStatus), status.ToString()).Color;
                        break;
                }

                // isDone is set only when status colouring is enabled; otherwise it stays false.
                isDone = (status == RevizStatus.Done) ? true : false;
            }

            // The closed colour is applied after the status colour and replaces it when the row's
            // S_PERSON_CLOSED names the person who closed the audit.
            if ((RevizUpdController.RowColorType & RevizorDataController.RowColor.Closed) != 0)
            {
                UltraGridCell closed = e.Row.Cells.FromKey("S_PERSON_CLOSED");
                if (closed != null && closed.Value != null && closed.Value != DBNull.Value)
                {
                    cellColor = Color.Silver;
                    cellSetColor = Color.Black;
                }
            }
            if (e != null)
            {
                // When the overdue flag is set and the row has the overdue-task column, the text
                // colour ignores the status colour. A Done row gets LightCoral, any other row Red.
                // Otherwise the status or closed text colour is used.
                bool overdueRowEnabled = (RevizUpdController.RowColorType & RevizorDataController.RowColor.OverdueTasks) != 0;
                e.Row.Style.BackColor = cellColor;
                e.Row.Style.ForeColor = (e.Row.Cells.FromKey(RevizListController.TaskOverdueColumnName) != null && overdueRowEnabled)
                    ? (!isDone ? Color.Red : Color.LightCoral)
                    : cellSetColor;
            }
            else
            {
                e.Row.Style.BackColor = cellColor;
                e.Row.Style.ForeColor = cellSetColor;
            }
        }
    }    

    /// <summary>
    /// Runs once the grid has its columns. It formats them, adds the plan column, applies the
    /// STATUS value list and loads the saved column profile.
    /// </summary>
    protected void uwgDictionary_InitializeLayout(object sender, LayoutEventArgs e)
    {
        GridUtils.LocalizeGrid(this.uwgDictionary);

        foreach (UltraGridColumn col in e.Layout.Bands[0].Columns)
        {
            // Decimal columns get the configured sum format and are right-aligned.
            if (col.DataType.Equals("System.Decimal", StringComparison.InvariantCultureIgnoreCase))
            {
                col.Format = SettingsManager.GetSumFormat();
                col.CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Right;
            }

            // The Exists check inside the loop adds the plan column only once, on the first column
            // visited. Its cell template is built on the current m_dataset.
            if (m_accessToPlan != ObjAccessMask.None &&
                !e.Layout.Bands[0].Columns.Exists("PLAN_EDITOR_COLUMN"))
            {
                TemplatedColumn planControlColumn = new TemplatedColumn();
                planControlColumn.Key = "PLAN_EDITOR_COLUMN";
                planControlColumn.AllowUpdate = AllowUpdate.No;
                planControlColumn.HeaderText = "План";
                planControlColumn.Type = ColumnType.CheckBox;
                planControlColumn.CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
                var template = new GridUtilits.PlanTypeItemTemplate(m_dataset);
                planControlColumn.CellTemplate = template;

                if (e.Layout.Bands[0].Columns.FromKey("PLAN_EDITOR_COLUMN") == null)
                {
                    e.Layout.Bands[0].Columns.Add(planControlColumn);
                }
            }

            // When the plan column exists but has no cell template, one built on the current
            // m_dataset is attached.
            if (e.Layout.Bands[0].Columns.Exists("PLAN_EDITOR_COLUMN") &&
                ((TemplatedColumn)e.Layout.Bands[0].Columns.FromKey("PLAN_EDITOR_COLUMN")).CellTemplate == null)
            {
                var t = new GridUtilits.PlanTypeItemTemplate(m_dataset);
                ((TemplatedColumn)e.Layout.Bands[0].Columns.FromKey("PLAN_EDITOR_COLUMN")).CellTemplate = t;
            }
        }

        // Shows STATUS values through the RevizStatus value list rather than as raw numbers.
        GridUtilits.SetColumnEnumList(uwgDictionary, "STATUS", typeof(RevizStatus));

        // Column properties taken from the data table are applied only on the first request.
        if (!this.IsPostBack)
        {
            GridUtilits.SetColumnProperties(m_dataset.Tables[0], uwgDictionary);
        }

        WebDictionaryManager.ShowDictionaryColumns(this.uwgDictionary);

        // The saved profile for ProfileKey and PageId is reloaded on the first request and on
        // every async postback of the refresh panel.
        if (!this.IsPostBack || WebAsyncRefreshPanel1.IsAsyncPostBack)
        {
            GridUtilits.LoadProfile(this.uwgDictionary, ProfileKey, PageId);
        }
    }
    /// <summary>
    /// функция чтения данных контроллера в DataSet
    /// </summary>
    public void GetData()
    {
        try
        {
            // PageId is "0" when the address has none, so this check fails only if the session
            // fallback gives null or empty.
            if (string.IsNullOrEmpty(PageId))
            {
                throw new ArgumentException("Не присвоен идентификатор страницы");
            }

            m_controller = SafeCache<RevizListController>.GetObject(PageId);
            // The defaults are this user's dates that the list's controller holds: a request whose
            // Page_Load has not run (the grid's data on a postback, an Ajax call) has none yet.
            m_dt1 = m_controller.DBegin.ToShortDateString();
            m_dt2 = m_controller.DEnd.ToShortDateString();
            m_dtm1 = m_controller.DBeginMoney.ToShortDateString();
            m_dtm2 = m_controller.DEndMoney.ToShortDateString();

            // Each date is the session value for this PageId, else the controller default set just
            // above. Each is converted to a date together with the plan list before the controller
            // builds its query arguments.
            m_controller.PrepareArgs(Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(Dt1),
                Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(Dt2), 
                Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(Dtm1), 
                Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(Dtm2), 
                PLan);
            
            // The filter just applied is saved to the user's profile, so LoadProfile on the next
            // Page_Load starts from it.
            m_controller.SaveProfile(UserName);
            
            // A postback re-reads through GetData(true), while a first request uses Get.
            if (this.Page.IsPostBack)
            {
                m_controller.GetData(true);
            }
            else
            {
                m_controller.Get();
            }

            // Logs the user's organisation beside the OrgP argument the controller will filter by.
            Loggers.Main.Info(string.Format("GetData Orgp{0}controller{1}", Allabex.Revizor.Misc.User.Org, m_controller.WhereArgs["OrgP"]));
            m_dataset = m_controller.Data.DataSet;
        }
        catch (Exception ex)
        {
            // Errors are logged and swallowed; m_dataset keeps its previous value, which is null
            // on a fresh request.
            Loggers.Main.Error("Ошибка вызова функции InitializeDataSource", ex);
        }
    }

    /// <summary>
    /// Called from client script when a filter control changes. It stores the new filter in session
    /// for pageId, and the next grid data request applies it through GetData. Null money dates
    /// leave the stored ones unchanged.
    /// </summary>
    [AjaxMethod]
    public void SetFilter(string pageId, string dt1, string dt2, string dtm1, string dtm2, string plain)
    {
        try
        {
            // The filter goes under the page id of the copy of the page that sets it.
            this.PageId = pageId;
            this.Dt1 = dt1;
            this.Dt2 = dt2;
            if (dtm1 != null)
                this.Dtm1 = dtm1;
            if (dtm2 != null)
                this.Dtm2 = dtm2;

            // The plan string arrives as comma-separated ids possibly prefixed with L, l or ':'.
            // These are blanked to spaces, and int.Parse accepts the surrounding spaces. For
            // example, "L:12,L:15" becomes "  12,  15", which gives [12, 15]. An empty string
            // stores an empty list.
            var temp = plain.Replace('L', ' ').Replace(':', ' ').Replace('l', ' ');
            List<int> listPlan = new List<int>();
            if (temp != string.Empty)
            {
                foreach (var v in temp.Split(','))
                    listPlan.Add(int.Parse(v));
            }
            this.PLan = listPlan;
        }
        catch (Exception ex)
        {
            Loggers.Main.Error(string.Format("Ошибка при установки параметров:>[{0}:{1}:{2}:{3}:{4}]", this.Dt1, this.Dt2, this.Dtm1, this.Dtm2, this.PLan), ex);
        }
    }
    /// <summary>
    /// Looks up five dictionary entries by id for the client and returns them joined as
    /// "code;name;" pairs in a fixed order: work, theme, basis, person, department. An empty id or
    /// an id with no row gives " ; ;" in its place. A person's name is last name, first name and
    /// patronymic joined by spaces. If an id does not parse or a lookup throws, the error is logged
    /// and an empty string is returned.
    /// </summary>
    [AjaxMethod]
    public string GetInSubInfo(string work, string rthema, string rosnov, string person, string otdel)
    {
        try
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // Each lookup builds a dictionary controller for one code, limits it to the single id
            // through InLinks, and reads only the first row; the controller is disposed after use.
            if (!string.IsNullOrEmpty(work))
            {
                List<int> il = new List<int>();
                il.Add(int.Parse(work));

                using (var Controller = ListManager.Create("DICTIONARY_SWORK"))
                {
                    Controller.Action = SelectListAction.Dictionary;
                    Controller.InLinks = il;
                    Controller.GetData();

                    var r = Controller.Data.DataSet.Tables[0].Rows;
                    if (r.Count > 0)
                    {
                        sb.AppendFormat("{0};{1};", r[0]["CODE"].ToString(), r[0]["NAME"].ToString());
                    }
                    else
                    {
                        sb.Append(" ; ;");
                    }
                }
            }
            else
            {
                sb.Append(" ; ;");
            }

            if (!string.IsNullOrEmpty(rthema))
            {
                List<int> il = new List<int>();
                il.Add(int.Parse(rthema));

                using (var Controller = ListManager.Create("DICTIONARY_SRTEMA"))
                {
                    Controller.Action = SelectListAction.Dictionary;
                    Controller.InLinks = il;
                    Controller.GetData();
                    var r = Controller.Data.DataSet.Tables[0].Rows;
                    if (r.Count > 0)
                    {
                        sb.AppendFormat("{0};{1};", r[0]["CODE"].ToString(), r[0]["NAME"].ToString());
                    }
                    else
                    {
                        sb.Append(" ; ;");
                    }
                }
            }
            else
            {
                sb.Append(" ; ;");
            }

            if (!string.IsNullOrEmpty(rosnov))
            {
                List<int> il = new List<int>();
                il.Add(int.Parse(rosnov));

                using (var Controller = ListManager.Create("DICTIONARY_SROSNOV"))
                {
                    Controller.Action = SelectListAction.Dictionary;
                    Controller.InLinks = il;
                    Controller.GetData();

                    var r = Controller.Data.DataSet.Tables[0].Rows;
                    if (r.Count > 0)
                    {
                        sb.AppendFormat("{0};{1};", r[0]["CODE"].ToString(), r[0]["NAME"].ToString());
                    }
                    else
                    {
                        sb.Append(" ; ;");
                    }
                }
            }
            else
            {
                sb.Append(" ; ;");
            }
            
            if (!string.IsNullOrEmpty(person))
            {
                List<int> il = new List<int>();
                il.Add(int.Parse(person));

                using (var Controller = ListManager.Create("DICTIONARY_SPERSON"))
                {
                    Controller.Action = SelectListAction.Dictionary;
                    Controller.InLinks = il;
                    Controller.GetData();
                    var r = Controller.Data.DataSet.Tables[0].Rows;
                    if (r.Count > 0)
                    {
                        sb.AppendFormat("{0};{1} {2} {3};",
                            r[0]["CODE"].ToString(), r[0]["LASTNAME"].ToString(), r[0]["FIRSTNAME"].ToString(), r[0]["PATRONYMIC"].ToString());
                    }
                    else
                    {
                        sb.Append(" ; ;");
                    }
                }
            }
            else
            {
                sb.Append(" ; ;");
            }

            if (!string.IsNullOrEmpty(otdel))
            {
                List<int> il = new List<int>();
                il.Add(int.Parse(otdel));

                using (var Controller = ListManager.Create("DICTIONARY_SOTDEL"))
                {
                    Controller.Action = SelectListAction.Dictionary;
                    Controller.InLinks = il;
                    Controller.GetData();

                    var r = Controller.Data.DataSet.Tables[0].Rows;
                    if (r.Count > 0)
                    {
                        sb.AppendFormat("{0};{1};", r[0]["CODE"].ToString(), r[0]["NAME"].ToString());
                    }
                    else
                    {
                        sb.Append(" ; ;");
                    }
                }
            }
            else
            {
                sb.Append(" ; ;");
            }

            return sb.ToString();
        }
        catch (Exception ex)
        {
            Loggers.Main.Error("Ошибка в функции GetInSubInfo", ex);
            return string.Empty;
        }
    }

    /// <summary>
    /// Saves the client's grid settings under "GRID_" plus this page's ProfileKey with no settings
    /// mask.
    /// </summary>
    [AjaxMethod]
    public void SaveGridSettings(string strGridSettings)
    {
        GridSettingsMask gridMask = GridSettingsMask.None;

        string code = ProfileKey;

        GridUtils.SaveProfile(strGridSettings, string.Format("GRID_{0}", code), gridMask);
    }

    /// <summary>
    /// Deletes the row whose id is passed as text. It returns an empty string on success, and
    /// otherwise the resource message "CannotDeleteMessage" followed by the controller's error
    /// message if it has one. An exception returns its message.
    /// </summary>
    [AjaxMethod]
    public string Delete(string links)
    {
        // GetData is called first because an Ajax request has not run Page_Load, and it is what
        // sets m_controller for this request.
        GetData();
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        try
        {
            if (!m_controller.UpdController.Delete(int.Parse(links)))
            {
                sb.Append(ResourceHelper.LoadString("Allabex.Revizor.DomainControllers", "CannotDeleteMessage"));
                if (m_controller.UpdController.HasErrors)
                {
                    sb.AppendLine();
                    sb.AppendLine(m_controller.UpdController.ErrorMessage);
                }
            }
            else
            {
                // The delete is saved only when Delete reports success.
                m_controller.UpdController.Save();
            }
            return sb.ToString();
        }
        catch (Exception ex)
        {
            Loggers.Main.Error(string.Format("Ошибка!!! При удалений строк с параметрами:{0} ", links), ex);
            return ex.Message;
        }
    }
    /// <summary>
    /// функция печати формы отчета, принимает параметры страницы
    /// </summary>
    [AjaxMethod]
    public string PrintList(string pageId, string gridSettings)
    {
        // Builds a separate grid for export from the cached controller's current data. It throws
        // when there is no controller or no data, and returns the export file's path as a client
        // URL.
        PageId = pageId;
        RevizListController controller = SafeCache<RevizListController>.GetObject(pageId);
        if (controller == null || controller.Data == null)
        {
            throw new ArgumentException("Нет данных!");
        }

        UltraWebGrid ultraWebGrid1 = new UltraWebGrid();
        ultraWebGrid1.DataSource = controller.Data.DataSet;
        UltraWebGrid ultraWebGridPrint = ultraWebGrid1;
        // The preset file gives the export grid its base layout before it is bound.
        ultraWebGridPrint.LoadPreset(HttpContext.Current.Server.MapPath("~/presets/grid.xml"), false);
        ultraWebGrid1.DataBind();

        // Settings sent with the request are saved first, so the LoadProfile call below exports
        // the columns as the user currently has them.
        if (!string.IsNullOrEmpty(gridSettings))
        {
            GridUtils.SaveProfile(gridSettings, string.Format("GRID_{0}", ProfileKey), GridSettingsMask.None);
        }

        // The same STATUS value list, column properties and profile as the on-screen grid are
        // applied, then the grid is bound again before export.
        GridUtilits.SetColumnEnumList(ultraWebGridPrint, "STATUS", typeof(RevizStatus));
        GridUtilits.SetColumnProperties(controller.Data.DataSet.Tables[0], ultraWebGridPrint);
        GridUtilits.LoadProfile(ultraWebGridPrint, ProfileKey, pageId);

        ultraWebGridPrint.DataBind();

        string path = GridExport.Run(ultraWebGridPrint);
        path = ResolveClientUrl(path);
        
        return path;
    }

    /// <summary>
    /// Passes the client's grid settings to GridUtilits together with the cached controller for
    /// pageId, and throws when no controller is cached.
    /// </summary>
    [AjaxMethod]
    public void PrepareColumns(string pageId, string strGridSettings)
    {
        PageId = pageId;
        m_controller = SafeCache<RevizListController>.GetObject(PageId);
        
        if (m_controller == null)
        {
            throw new ArgumentException("Нет данных");
        }

        GridUtilits.PrepareGridSettings(strGridSettings, m_controller, pageId);
    }
}
