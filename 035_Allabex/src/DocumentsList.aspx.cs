/*
 * Serves a paged grid of documents filtered by check and execution date ranges, document kinds, a
 * task list and an overdue flag. Filter values are kept in session under keys that include the
 * page id from the query string, so several copies of the page in one session keep separate
 * filters and view state. When a key is empty, the property falls back to defaults that Page_Load
 * or GetData copy from the DocumentsListController cached in SafeCache under the same page id.
 * GetData hands the filter to that controller, saves the user's profile and keeps the resulting
 * DataSet, which the grid's data-source and layout events then use. AjaxPro methods let the
 * browser set the filter, open a record for editing, delete one, save grid settings and export the
 * list; most of them find the controller again by page id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using AjaxPro;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.WebCombo;
using Allabex.Core.Logging;
using Allabex.Core.WebViews.Utils;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Functions;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Cache;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Utils;
using System.Web.UI.WebControls;
using Allabex.Core.DomainObjects.Settings;
using Allabex.Core.WebResources;
using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;
using Allabex.Core.ResourcesHelper;
using Allabex.Core.Utils;
using Convert = System.Convert;
using Allabex.Revizor.Web.UI.Styles;
using Allabex.Revizor.Web.UI;
using Allabex.Core.WebControls;
using Infragistics.WebUI.WebSchedule;
using System.Data.SqlClient;
using Allabex.Core.Data;
using System.Data.OleDb;
using System.Data.Common;
using Infragistics.WebUI.UltraWebToolbar;

public partial class DocumentsList : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// DataSet from the last successful GetData; it stays null when GetData has not run or failed,
    /// and the grid and pager code check for that.
    /// </summary>
    private DataSet m_dataset;

    // дата начала проверки
    private string m_dt1 = null;

    // дата окончания проверки
    private string m_dt2 = null;

    // дата начала исполнения 
    private string m_dtm1 = null;

    // дата окончания исполнения
    private string m_dtm2 = null;

    // вид документа
    List<int> m_DocVid = null;
    static List<int> m_sTask = null;
    DocumentsListController m_controller = null;

    /// <summary>
    /// Default copied from the controller in Page_Load; Overdue returns it only while session has
    /// no value.
    /// </summary>
    private bool m_overdue;

    /// <summary>
    /// Reads the session's "UserSession" object as ConnectionSettings; the name keys loading and
    /// saving of the controller's profile.
    /// </summary>
    private string UserName
    {
        get
        {
            return ((ConnectionSettings)System.Web.HttpContext.Current.Session["UserSession"]).UserName;
        }
    }

    /// <summary>
    /// Kept per page id and empty when unset; Page_Load sets it to the controller's code followed
    /// by its action number, so code "X" with action 3 gives "X3" and grid settings are saved under
    /// "GRID_X3".
    /// </summary>
    public String ProfileKey
    {
        get
        {
            object o = Session[String.Format("ProfileKey_{0}", PageId)];
            if (o == null)
                return String.Empty;
            return o.ToString();
        }
        set
        {
            Session[String.Format("ProfileKey_{0}", PageId)] = value;
        }
    }

    public String Dt1
    {
        get
        {
            // A session value wins; the field default exists only in a request where Page_Load or
            // GetData ran, otherwise the result is null.
            string s = (String)this.Page.Session[string.Format("DocumentsList_DT1_{0}", PageId)];
            return s != null ? s : m_dt1;
        }
        set
        {
            this.Page.Session[string.Format("DocumentsList_DT1_{0}", PageId)] = value;
        }
    }

    public String Dt2
    {
        get
        {
            string s = (String)this.Page.Session[string.Format("DocumentsList_DT2_{0}", PageId)];
            return s != null ? s : m_dt2;
        }
        set
        {
            this.Page.Session[string.Format("DocumentsList_DT2_{0}", PageId)] = value;
        }
    }


    public String Dtm1
    {
        get
        {
            string s = (String)this.Page.Session[string.Format("DocumentsList_DTM1_{0}", PageId)];
            return s != null ? s : m_dtm1;
        }
        set
        {
            this.Page.Session[string.Format("DocumentsList_DTM1_{0}", PageId)] = value;
        }
    }


    public String Dtm2
    {
        get
        {
            string s = (String)this.Page.Session[string.Format("DocumentsList_DTM2_{0}", PageId)];
            return s != null ? s : m_dtm2;
        }
        set
        {
            this.Page.Session[string.Format("DocumentsList_DTM2_{0}", PageId)] = value;
        }
    }

    /// <summary>
    /// The getter prefers the query string, while the setter writes only to session.
    /// </summary>
    public String PageId
    {
        get
        {
            try
            {
                string pageId = Request.QueryString["PageId"];
                // A missing PageId yields "0", so Page_Load's empty check throws only when the
                // query string carries an empty value.
                return pageId != null ? pageId : "0";
            }
            catch (Exception)
            {
                // If reading the query string throws, the id last stored in session by the setter
                // is used.
                return Page.Session["PageId_DocumentsList"] as String;
            }
        }
        set
        {
            Page.Session["PageId_DocumentsList"] = value;
        }
    }

    public List<int> DocVid
    {
        get
        {
            // Without a session list, the document kinds copied from the controller are used.
            if (this.Page.Session[string.Format("DocumentsList_DocVid_{0}", PageId)] == null)
            {
                return m_DocVid;
            }
            return (List<int>)this.Page.Session[string.Format("DocumentsList_DocVid_{0}", PageId)];
        }
        set
        {
            this.Page.Session[string.Format("DocumentsList_DocVid_{0}", PageId)] = value;
        }
    }

    public List<int> sTask
    {
        get
        {
            // Without a session list, the static m_sTask is returned, which every instance of the
            // page shares.
            if (Page.Session[string.Format("DocumentsList_sTask_{0}", PageId)] == null)
            {
                return m_sTask;
            }
            return (List<int>)Page.Session[string.Format("DocumentsList_sTask_{0}", PageId)];
        }
        set
        {
            Page.Session[string.Format("DocumentsList_sTask_{0}", PageId)] = value;
        }
    }

    public Boolean Overdue
    {
        get
        {
            // Unlike the other filter values, this flag uses a single session key for all page
            // ids; a stored value is read with Convert.ToBoolean.
            return Page.Session["DocumentsList_overdue"] == null ? m_overdue : Convert.ToBoolean(Page.Session["DocumentsList_overdue"]);
        }

        set
        {
            Page.Session["DocumentsList_overdue"] = value;
        }
    }

    /// <summary>
    /// View state is kept in session under the form id plus the page id, so copies of the page with
    /// different ids don't overwrite each other's state, and it lasts only as long as the session.
    /// </summary>
    protected override object LoadPageStateFromPersistenceMedium()
    {
        return this.Page.Session[Form.ID + "_" + PageId];
    }

    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        // Session.Add replaces any value under the same key, so only the latest state per page id
        // is kept.
        this.Page.Session.Add(Form.ID + "_" + PageId, viewState);
    }

    /// <summary>
    /// Grid handlers are attached before base.OnInit so they are in place when the grid raises its
    /// layout, row and data-source events.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
        InitializeComponent();
        base.OnInit(e);
    }

    private void InitializeComponent()
    {
        this.uwgDictionary.InitializeLayout += new InitializeLayoutEventHandler(this.uwgDictionary_InitializeLayout);
        this.uwgDictionary.InitializeRow += new InitializeRowEventHandler(this.uwgDictionary_InitializeRow);
        this.uwgDictionary.InitializeDataSource += new InitializeDataSourceEventHandler(this.uwgDictionary_InitializeDataSource);
    }

    [JavaScriptLoad(ScriptsAllKey.WindowPart,
         ScriptsAllKey.ajax,
         ScriptsAllKey.DateTimePicker,
         ScriptsAllKey.DataGrid,
         ScriptsAllKey.FormElements,
         ScriptsAllKey.Tabs,
         ScriptsAllKey.TreeView,
         ScriptsAllKey.Toolbar)]
    protected void Page_Load(object sender, EventArgs e)
    {
        // Without user data the request is sent to another page; Response.End stops processing
        // there.
        if (Allabex.Revizor.Misc.User.IsError)
        {
            Allabex.Core.Utils.ErrorHelper.ShowAndLogError(
                String.Format("Не заполнены пользовательские данные!{0}Открытие окна невозможно.{0} {0} {1}"
                    , Environment.NewLine, Allabex.Revizor.Misc.User.GetUserInfo())
                , new ArgumentException("Не заполнены пользовательские данные"));
            Response.Redirect("~/NotFoundUserSettings.aspx");
            Response.End();
            return;
        }

        // Lets client script call the members marked AjaxMethod.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(DocumentsList));
        // Storing the id in session lets the PageId getter fall back to it when the query string
        // cannot be read.
        PageId = Request.QueryString["PageID"];
        if (string.IsNullOrEmpty(PageId))
        {
            throw new ArgumentException("Не присвоен идентификатор страницы");
        }
        Type csType = this.GetType();
        // Регистрация утилит грида
        if (!Page.ClientScript.IsClientScriptBlockRegistered("GridUtils"))
        {
            Page.ClientScript.RegisterClientScriptBlock(csType, "GridUtils"
                , string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>"
                    , WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "GridUtils", "js")));
        }
        if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
        {
            Page.ClientScript.RegisterClientScriptBlock(csType, "jquery_style"
                , string.Format("<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>"
                    , WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery", "css", true)));

        }


        Scripts.RegisterAllScripts(Page);
        // The profile is loaded before the defaults are read, so the copied dates, kinds and
        // overdue flag reflect it.
        m_controller = SafeCache<DocumentsListController>.GetObject(PageId);
        m_controller.LoadProfile(UserName);
        m_dt1 = m_controller.DRBegin.ToShortDateString();
        m_dt2 = m_controller.DREnd.ToShortDateString();

        m_dtm1 = m_controller.DBeginMoney.ToShortDateString();
        m_dtm2 = m_controller.DEndMoney.ToShortDateString();
        m_DocVid = m_controller.DocVid;
        m_overdue = m_controller.Overdue;

        // Установка пользовательского формата для дробной части
        wnProv.NumberFormat = NumberFormat.GetFormat;
        cbKvartal.DataSource = Dates.GetQuarter();
        cbKvartal.DataTextField = "Name";
        cbKvartal.DataValueField = "ID";
        cbKvartal.DataBind();
        // Selects the fifth entry of the list from Dates.GetQuarter.
        cbKvartal.SelectedIndex = 4;
        // Стилизация комбобокса под дропдаун
        cbKvartal.DropDownLayout.RowSelectors = RowSelectors.No;
        cbKvartal.ClientSideEvents.AfterSelectChange = "Documents_ChangeDate";

        // The combo's first child is cast to UltraWebGrid; if it is not one, the drop-down styling
        // is skipped.
        UltraWebGrid grid = cbKvartal.Controls[0] as UltraWebGrid;
        if (grid != null)
        {
            grid.DisplayLayout.ActivationObject.BorderStyle = BorderStyle.None;
            grid.DisplayLayout.ScrollBarView = ScrollBarView.None;
            grid.DisplayLayout.ColHeadersVisibleDefault = ShowMarginInfo.No;
            grid.Columns.FromKey("Id").Hidden = true;
            grid.Columns.FromKey("Name").Width = Unit.Pixel(100);
            grid.Columns.FromKey("Name").CellStyle.BorderWidth = Unit.Pixel(0);
        }

        dictSDocVid.Code = "DICTIONARY_SDOCVID";
        // The selector is bound with the current document kinds, from session or the controller.
        dictSDocVid.Links = DocVid;
        dictSDocVid.Action = SelectListAction.Organization;
        dictSDocVid.DataBind();

        wnProv.WebTextEditor.ClientSideEvents.ValueChange = "Documents_ChangeDate";
        periodDTIn.ClientSideEvents.ValueChanged = "evDocuments_ChangeDate";
        periodDTOut.ClientSideEvents.ValueChanged = "evDocuments_ChangeDate";

        // The year editor shows only the year of Dt1; the two money-period pickers show Dtm1 and
        // Dtm2 reformatted as short dates.
        wnProv.Value = Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(Dt1).Year;
        periodDTIn.Value = Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(Dtm1).ToShortDateString();
        periodDTOut.Value = Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(Dtm2).ToShortDateString();
        if (RevizUpdController.HideMoneyPeriod)
            MoneyPeriod.Visible = false;
        chkOverdue.Checked = Overdue;
        // Data and toolbar are built only on first load; on a postback the grid asks for data
        // through InitializeDataSource, which calls GetData.
        if (!Page.IsPostBack)
        {
            GetData();
            if (m_controller.ToolbarController != null)
            {
                toolBar.BuildToolbar(m_controller.ToolbarController.Toolbar, true);
                ToolbarUtils.SetToolbarIconSize(toolBar);
            }
        }
        cbKvartal.Attributes.Add("onchange", "Reviz_ChangeDate();return false;");
        // Pages are rows divided by page size, rounded up: 45 rows at 20 per page give 2 + 1 = 3,
        // and 40 rows give exactly 2; with no data the total is "1".
        if (m_dataset != null && m_dataset.Tables[0].Rows.Count > 0)
        {
            NavigatorFooterToolBar1.Items.Find("lbTotalPages").Text =
                (m_dataset.Tables[0].Rows.Count / uwgDictionary.DisplayLayout.Pager.PageSize +
                 ((m_dataset.Tables[0].Rows.Count % uwgDictionary.DisplayLayout.Pager.PageSize) > 0 ? 1 : 0))
                    .ToString();
        }
        else
        {
            NavigatorFooterToolBar1.Items.Find("lbTotalPages").Text = "1";
        }
        // Both labels show the pager's CurrentPageIndex unchanged.
        NavigatorFooterToolBar1.Items.Find("PageNumber").Text = uwgDictionary.DisplayLayout.Pager.CurrentPageIndex.ToString();
        NavigatorFooterToolBar1.Items.Find("lbCurrentPage").Text = uwgDictionary.DisplayLayout.Pager.CurrentPageIndex.ToString();
        // Set after the controller is loaded, since the key comes from its code and action.
        ProfileKey = m_controller.Code + Convert.ToInt32(m_controller.Action);
    }

    /// <summary>
    /// Инициализация источника данных грида документов проверки
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void uwgDictionary_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        // GetData refills m_dataset; when it fails and the field is still null, no data source is
        // assigned.
        GetData();
        if (m_dataset != null)
        {
            this.uwgDictionary.DataSource = m_dataset.Tables[0];
        }
    }

    protected void uwgDictionary_Init(object sender, EventArgs e)
    {
        this.uwgDictionary.InitializeDataSource += new InitializeDataSourceEventHandler(uwgDictionary_InitializeDataSource);
    }

    private void uwgDictionary_InitializeRow(object sender, RowEventArgs e)
    {

    }

    /// <summary>
    /// Инициализация грида документов проверки
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void uwgDictionary_InitializeLayout(object sender, LayoutEventArgs e)
    {
        // Localizing first matters: SetGridBandProperty hides any column whose caption still
        // equals its key.
        GridUtils.LocalizeGrid(uwgDictionary);
        WebDictionaryManager.ShowDictionaryColumns(uwgDictionary);
        SetGridBandProperty(null, uwgDictionary, m_dataset);
        uwgDictionary.DisplayLayout.IndentationTypeDefault = IndentationType.MultiRow;
    }


    /// <summary>
    /// форматирование грида и его колонок
    /// </summary>
    /// <param name="row"></param>
    /// <param name="Grid"></param>
    public static void SetGridBandProperty(DataRow row, UltraWebGrid Grid, DataSet dataSet)
    {
        WebDictionaryManager.SetDictionaryColumn(Grid, Grid.Bands[0].Columns.FromKey("S_PERSON"), new String[] { "SNAME" });
        WebDictionaryManager.SetDictionaryColumn(Grid, Grid.Bands[0].Columns.FromKey("REVIZRUC"), new String[] { "SNAME" });
        Grid.Bands[0].Columns.FromKey("REVIZRUC_SNAME").Header.Caption = "Участники";
        // The columns of a task grid with its defaults (no task list, no settings of another page).
        new TaskGridControl().SetAdditionalColumns(Grid);
        foreach (UltraGridBand uwgb in Grid.DisplayLayout.Bands)
        {
            // Only bands whose key starts with DOCUMENTS are styled; the nested ones, other than
            // DOCUMENTS itself, lose their headers.
            if (uwgb.Key.StartsWith("DOCUMENTS"))
            {
                if (uwgb.Key != "DOCUMENTS")
                {
                    uwgb.ColHeadersVisible = ShowMarginInfo.No;
                }
                for (int i = 0; i < uwgb.Columns.Count; i++)
                {

                    UltraGridColumn column = uwgb.Columns[i];
                    // A caption equal to the key means no display name was given, so the column is
                    // hidden.
                    if (column.Header.Caption == column.Key)
                    {
                        column.Hidden = true;
                    }
                }
                WebDictionaryManager.SetDictionaryColumn(Grid, uwgb.Columns.FromKey("S_DOCVID"), new[] { "NAME" }, null, true);
                WebDictionaryManager.SetDictionaryColumn(Grid, Grid.Bands[0].Columns.FromKey("S_ORGCORR"));
                WebDictionaryManager.SetDictionaryColumn(Grid, Grid.Bands[0].Columns.FromKey("S_PERSONCORR"), new[] { "SNAME" }, null, false, Grid.Bands[0].Columns.FromKey("S_ORGCORR"));
                Grid.Bands[0].Columns.FromKey("S_PERSONCORR_SNAME").Header.Caption = "Сотрудник";
                GridUtilits.SetColumnToFile(uwgb, uwgb.Columns.FromKey("FileColumn"), "TEMP_EXT");
                // The raw S_DOCVID id is hidden, and its NAME lookup column becomes the visible
                // "Документ" column, 200 pixels wide.
                if (uwgb.Columns.Exists("S_DOCVID"))
                {
                    uwgb.Columns.FromKey("S_DOCVID").Hidden = true;
                }
                if (uwgb.Columns.Exists("S_DOCVID_NAME"))
                {
                    UltraGridColumn column = uwgb.Columns.FromKey("S_DOCVID_NAME");
                    column.Header.Caption = "Документ";
                    column.Width = Unit.Pixel(200);
                    // пришлось сделать захардкоро. изза того что контроллеры не хранят формат значения типа "заказной нормативный документ"
                    column.Header.RowLayoutColumnInfo.OriginY = 0;
                    column.Header.RowLayoutColumnInfo.OriginX = 0;
                }
            }
        }
        // Column properties are applied table by table, so every band built from the DataSet is
        // covered.
        foreach (DataTable dt in dataSet.Tables)
        {
            GridUtilits.SetColumnProperties(dt, Grid);
        }
        // Applies only when the task band and its NAME column both exist.
        if (Grid.Bands.Exists("S_TASK") && Grid.Bands.FromKey("S_TASK").Columns.Exists("NAME"))
        {
            Grid.Bands.FromKey("S_TASK").Columns.FromKey("NAME").Width = Unit.Pixel(300);
            Grid.Bands.FromKey("S_TASK").Columns.FromKey("NAME").Header.Style.HorizontalAlign = HorizontalAlign.Center;
        }

        Grid.DisplayLayout.GroupByBox.Hidden = true;

    }

    /// <summary>
    /// Any failure, including a missing page id, is logged and swallowed, leaving m_dataset as it
    /// was; callers check it for null.
    /// </summary>
    public void GetData()
    {
        try
        {
            if (string.IsNullOrEmpty(PageId))
            {
                throw new ArgumentException("Не присвоен идентификатор страницы");
            }
            m_controller = SafeCache<DocumentsListController>.GetObject(PageId);
            // The defaults are this user's values that the list's controller holds: a request whose
            // Page_Load has not run (the grid's data on a postback, an Ajax call) has none yet.
            m_dt1 = m_controller.DRBegin.ToShortDateString();
            m_dt2 = m_controller.DREnd.ToShortDateString();
            m_dtm1 = m_controller.DBeginMoney.ToShortDateString();
            m_dtm2 = m_controller.DEndMoney.ToShortDateString();
            m_DocVid = m_controller.DocVid;
            // An unchecked box sends no form field, so a missing key sets Overdue to false.
            if (Page.IsPostBack)
                Overdue = Request.Form[chkOverdue.UniqueID] != null;   // the check box as posted (the grid asks for its data before the box reads its value)

            // Each argument is the session value if one exists, else the default just copied from
            // the controller.
            m_controller.PrepareArgs(Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(Dt1), Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(Dt2), Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(Dtm1), Allabex.Revizor.Web.UI.Utils.Convert.ConvertStringToDate(Dtm2), DocVid, sTask, Overdue);
            m_controller.SaveProfile(UserName);

            // A postback uses GetData(true) and first load uses Get(); either way the result is
            // read from the controller's Data.
            if (Page.IsPostBack)
            {
                m_controller.GetData(true);
            }
            else
            {
                m_controller.Get();
            }
            Loggers.Main.Info("GetData Orgp" + Allabex.Revizor.Misc.User.Org);
            m_dataset = m_controller.Data.DataSet;
        }
        catch (Exception exp)
        {
            Loggers.Main.Error("Ошибка вызова функции InitializeDataSource", exp);
        }
    }

    /// <summary>
    /// Dates and kinds go into session for the given page id, and the next GetData for that id
    /// passes them to the controller.
    /// </summary>
    [AjaxMethod]
    public void SetFilter(string pageId, string dt1, string dt2, string dtm1, string dtm2, string docvid)
    {
        try
        {
            // The filter goes under the page id of the copy of the page that sets it.
            PageId = pageId;
            // Dt1 and Dt2 are always written; a null argument clears the session value, so the
            // controller's default applies again.
            Dt1 = dt1;
            Dt2 = dt2;
            if (dtm1 != null)
                Dtm1 = dtm1;
            if (dtm2 != null)
                Dtm2 = dtm2;
            // Letters L, l and colons become spaces, and int.Parse tolerates the surrounding
            // spaces: "L:12,L:15" yields [12, 15], and empty entries are dropped.
            string me_docvid = docvid.Replace('L', ' ').Replace(':', ' ').Replace('l', ' ');
            var list = new List<int>();
            foreach (string a in me_docvid.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                list.Add(int.Parse(a));

            DocVid = list;
        }
        catch (Exception exp)
        {
            // A parse error lands here after the dates are already stored, so the document kinds
            // keep their previous value.
            Allabex.Core.Logging.Loggers.Main.Error(string.Format("Ошибка при установки параметров:>[{0}:{1}:{2}:{3}:{4}]", Dt1, Dt2, Dtm1, Dtm2, docvid),exp);
        }
    }
    [AjaxMethod]
    public string Edit(string pageid, string revizLink, string documentlink)
    {
        // GetData supplies m_controller for the page id in session or the query string; pageid is
        // used only to store the edit controller.
        RevizUpdController controller = new RevizUpdController();
        GetData();
        // revizLink must parse as an integer; a parse failure is not caught and reaches the Ajax
        // caller.
        controller.Edit(Int32.Parse(revizLink));
        m_controller.UpdController.RUC = controller;
        // The update controller, holding the loaded record, is cached under the caller's pageid,
        // which is returned.
        SafeCache<DocumentsUpdController>.SaveObject(pageid, m_controller.UpdController);
        return pageid;
    }
    /// <summary>
    /// Сохраняем настройки грида пользователя в профайле
    /// </summary>
    /// <param name="strGridSettings"></param>
    [AjaxMethod]
    public void SaveGridSettings(string strGridSettings)
    {
        // No mask bits are set; the key comes from ProfileKey for the current page id.
        GridSettingsMask flags = 0;
        var key = ProfileKey;
        GridUtils.SaveProfile(strGridSettings, string.Format("GRID_{0}", key), flags);
    }

    [AjaxMethod]
    public string Delete(string links)
    {
        // links must be a single integer; an empty string is returned on success, otherwise a
        // message, or the exception text if anything throws.
        GetData();
        var errorMessage = new StringBuilder();
        try
        {
            if (!m_controller.UpdController.Delete(Int32.Parse(links)))
            {
                errorMessage.Append(ResourceHelper.LoadString("Allabex.Revizor.DomainControllers", "CannotDeleteMessage"));
                if (m_controller.UpdController.HasErrors)
                {
                    errorMessage.AppendLine();
                    errorMessage.AppendLine(m_controller.UpdController.ErrorMessage);
                }
            }
            else
            {
                // Changes are saved only after Delete reports success.
                m_controller.UpdController.Save();
            }
            return errorMessage.ToString();
        }
        catch (Exception e)
        {
            Allabex.Core.Logging.Loggers.Main.Error(String.Format("Ошибка!!! При удалений строк с параметрами:{0} ", links), e);
            return e.Message;
        }
    }

    [AjaxMethod]
    public string PrintList(string pageId, string gridSettings)
    {
        // Set first so that ProfileKey reads the session key of this page id.
        PageId = pageId;
        DocumentsListController controller = SafeCache<DocumentsListController>.GetObject(pageId);
        // The ArgumentException is not caught and reaches the Ajax caller.
        if (controller == null || controller.Data == null)
        {
            throw new ArgumentException("Нет данных!");
        }

        var grid = new UltraWebGrid { DataSource = controller.Data.DataSet };
        grid.LoadPreset(System.Web.HttpContext.Current.Server.MapPath("~/Presets/grid.xml"), false);
        // The first bind creates the columns that the profile and column properties then adjust;
        // the second bind applies them.
        grid.DataBind();

        if (!string.IsNullOrEmpty(gridSettings))
            GridUtils.SaveProfile(gridSettings, string.Format("GRID_{0}", ProfileKey), 0);
        GridUtilits.SetColumnProperties(controller.Data.DataSet.Tables[0], grid);
        GridUtilits.LoadProfile(grid, ProfileKey, pageId);

        grid.DataBind();

        var downloadLink = GridExport.Run(grid);
        // GridExport returns a link that is turned into a URL the browser can open.
        return this.ResolveClientUrl(downloadLink);
    }
    /// <summary>
    /// Подготовка колонок для экспорта
    /// </summary>
    /// <param name="pageId"></param>
    /// <param name="strGridSettings"></param>
    [AjaxMethod]
    public void PrepareColumns(string pageId, string strGridSettings)
    {
        // Set first so the controller and settings are looked up under the caller's page id; a
        // missing controller throws to the Ajax caller.
        PageId = pageId;
        m_controller = SafeCache<DocumentsListController>.GetObject(PageId);
        if (m_controller == null)
        {
            throw new ArgumentException("Нет данных");
        }
        GridUtilits.PrepareGridSettings(strGridSettings, m_controller, pageId);
    }
    
}
