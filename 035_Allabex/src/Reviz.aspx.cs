/*
 * Shows a paged grid of revision documents for one PageId, backed by a RevizListController taken
 * from SafeCache under that PageId. The period dates, the money-period dates and the plan filter
 * live in session; fields filled from the controller stand in as defaults until the client sets
 * them. Page_Load prepares the controls and loads data on the first request, and the grid's
 * data-source event then refetches through GetData. GetData refetches only while RefreshDs is set
 * and clears it afterwards, and SetFilter sets it again when the filter changes. Ajax methods
 * change the filter, look up dictionary entries, delete a document, export the grid for printing
 * and save column settings; view state is kept in session per form and PageId.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AjaxPro;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.UltraWebToolbar;
using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.WebSchedule;
using Allabex.Core.DomainObjects.Settings;
using Allabex.Core.Logging;
using Allabex.Core.Resources;
using Allabex.Core.WebControls;
using Allabex.Core.WebResources;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI;
using Allabex.Revizor.Web.UI.Cache;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Styles;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Core.WebViews.Utils;

using QUAVANIA.Views.Gantt.Prepared;

using Allabex.Core.Data;
using Allabex.Revizor.DomainControllers;
using Convert = Allabex.Revizor.Web.UI.Utils.Convert;


public partial class Module_Reviz : Page, IRequiresSessionState
{
    #region Свойства
    /// <summary>
    /// Активный профиль объекта
    /// </summary>
    protected new DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }
    /// <summary>
    /// Приложение
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }
    /// <summary>
    /// Зарегистрированный пользователь
    /// </summary>
    private string UserName
    {
        // Needs the "UserSession" entry to hold a ConnectionSettings object; the name keys the
        // controller profile loaded in Page_Load and saved in GetData.
        get { return ((ConnectionSettings)HttpContext.Current.Session["UserSession"]).UserName; }
    }
    
    /// <summary>
    /// Свойство для хранения ключа профайла кеширования
    /// </summary>
    public string ProfileKey
    {
        get
        {
            // Stored per PageId, so two lists open in one session keep separate grid-profile keys;
            // an unset key reads as an empty string.
            object objKey = Session[String.Format("ProfileKey_{0}", PageId)];
            if (objKey == null) return String.Empty;
            return objKey.ToString();
        }
        set
        {
            Session[String.Format("ProfileKey_{0}", PageId)] = value;
        }
    }

    /// <summary>
    /// Дата начала периода ревизии
    /// </summary>
    public string Dt1
    {
        // The session value wins. The fallback is the user's default, filled from the controller by
        // Page_Load and GetData.
        get { return (string)Page.Session["Module_Reviz_DT1"] ?? m_dt1; }
        set { Page.Session["Module_Reviz_DT1"] = value; }
    }
    /// <summary>
    /// Дата окончания периода ревизии
    /// </summary>
    public string Dt2
    {
        get { return (string)Page.Session["Module_Reviz_DT2"] ?? m_dt2; }
        set { Page.Session["Module_Reviz_DT2"] = value; }
    }
    /// <summary>
    /// Дата начала денег
    /// </summary>
    public string Dtm1
    {
        get
        {
            return (string)Page.Session["Module_Reviz_DTM1"] ?? m_dtm1;
        }
        set { Page.Session["Module_Reviz_DTM1"] = value; }
    }
    /// <summary>
    /// Дата окончания денег
    /// </summary>
    public string Dtm2
    {
        get
        {
            return (string)Page.Session["Module_Reviz_DTM2"] ?? m_dtm2;
        }
        set { Page.Session["Module_Reviz_DTM2"] = value; }
    }

    /// <summary>
    /// Свойство для получения ключа PageId
    /// </summary>
    public string PageId
    {
        get
        {
            try
            {
                // "0" is returned when the query string has no PageId; the session copy written by
                // the setter is read only if reading the query string throws.
                return Request.QueryString["PageId"] ?? "0";
            }
            catch (Exception)
            {
                return Page.Session["PageId_RevizList"] as string;
            }
        }

        set { Page.Session["PageId_RevizList"] = value; }
    }
    /// <summary>
    /// Свойство табличной части
    /// </summary>
    private string m_dt1;
    private string m_dt2;
    private string m_dtm1;
    private string m_dtm2;
    public bool RefreshDs
    {
        get
        {
            // A missing session value counts as true, so the first data request of a session
            // refetches.
            return Session["Module_Reviz_RefreshDs"] == null ||
                                 System.Convert.ToBoolean(Page.Session["Module_Reviz_RefreshDs"]);
        }
        set { Page.Session["Module_Reviz_RefreshDs"] = value; }
    }
    /// <summary>
    /// Значение для табличной части (Условие in) Статьи проведения
    /// </summary>
    public int TimeIn
    {
        get
        {
            // The fallback m_timein is static, so it is one value shared by every page instance.
            if (Session["Module_Reviz_TimeIn"] != null)
                return (int)Page.Session["Module_Reviz_TimeIn"];
            return m_timein;
        }
        set { Page.Session["Module_Reviz_TimeIn"] = value; }
    }
    private static int m_timein = 0;

    /// <summary>
    /// Значение для табличной части (Условие in) План
    /// </summary>
    public int PLan
    {
        get
        {
            // Falls back to m_plan, which Page_Load and GetData fill from the controller's
            // RazdelPlan.
            return Page.Session["Module_Reviz_PLan"] == null ? m_plan : (int)Page.Session["Module_Reviz_PLan"];
        }
        set { Page.Session["Module_Reviz_PLan"] = value; }
    }

    private int m_plan = 0;

    // Tab1: Local Revision of Form state.
    protected override object LoadPageStateFromPersistenceMedium()
    {
        // Get your state out, using whatever storage you're using
        return Page.Session[Form.ID + "_" + PageId];
    }

    /// <summary>
    /// View state is kept in session under the form id plus PageId rather than in the page; a later
    /// save for the same key replaces the earlier one.
    /// </summary>
    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        // Put your state away, using whatever storage you're using
        Page.Session.Add(Form.ID + "_" + PageId, viewState);
    }

    #endregion Свойства
    #region .ctor

    /// <summary>
    /// Attaches the grid's layout, row and data-source handlers before the base initialisation
    /// runs.
    /// </summary>
    protected override void OnInit(System.EventArgs e)
    {
        // CODEGEN: This method call is required by the ASP.NET Web Form Designer.
        // Do not modify it using the code editor.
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
        this.uwgDictionary.InitializeRow += new Infragistics.WebUI.UltraWebGrid.InitializeRowEventHandler(this.uwgDictionary_InitializeRow);
        this.uwgDictionary.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.uwgDictionary_InitializeDataSource);
    }
    #endregion .ctor

    /// <summary>
    /// Контроллер формы просмотра списка документов ревизии
    /// </summary>
    private Allabex.Revizor.DomainControllers.RevizListController m_controller;

    /// <summary>
    /// Флаг обновления тулбара
    /// </summary>
    private bool m_autorefresh = true;
    /// <summary>
    /// Инициализация полей формы
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    /// 
    [JavaScriptLoad(ScriptsAllKey.Drag, ScriptsAllKey.Confirm, ScriptsAllKey.ResolveUrl, ScriptsAllKey.Resources, ScriptsAllKey.Color1)]
    
    protected void Page_Load(object sender, EventArgs e)
    {
        // Registration lets client script call the methods marked AjaxMethod; those calls run on a
        // page instance whose Page_Load has not run.
        Utility.RegisterTypeForAjax(typeof(Module_Reviz));
        // получаем PageId формы из строки запроса
        PageId = Request.QueryString["PageID"];
        if (String.IsNullOrEmpty(PageId))
            throw new ArgumentException("Не присвоен идентификатор страницы");
        // The controller is shared through SafeCache by PageId, so Ajax calls that name the same
        // PageId reach the same object and its data.
        m_controller = SafeCache<RevizListController>.GetObject(PageId);
        m_controller.LoadProfile(UserName);

        // These fill the fallbacks used when the session has no filter dates or plan yet.
        m_dt1 = m_controller.DBegin.ToShortDateString();
        m_dt2 = m_controller.DEnd.ToShortDateString();
        m_dtm1 = m_controller.DBeginMoney.ToShortDateString();
        m_dtm2 = m_controller.DEndMoney.ToShortDateString();
        m_plan = m_controller.RazdelPlan; 
        // Регистрация скриптов
        Type cstype = GetType();
        // Emitted once per page, the script tag points to the GridUtils script embedded in the web
        // resources assembly.
        if (!Page.ClientScript.IsClientScriptBlockRegistered("GridUtils"))
            Page.ClientScript.RegisterClientScriptBlock(cstype, "GridUtils",
                string.Format(@"<script src=""{0}"" type=""text/javascript""></script>",
                WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "GridUtils", "js")));

        Scripts.RegisterAllScripts(this);
        wnProv.NumberFormat = NumberFormat.GetFormat;
        cbKvartal.DataSource = Dates.GetQuarter();
        cbKvartal.DataTextField = "Name";
        cbKvartal.DataValueField = "ID";
        // The index is set before DataBind, so the list needs at least five quarter entries from
        // Dates.GetQuarter.
        cbKvartal.SelectedIndex = 4;
        cbKvartal.DataBind();

        DictionaryControlPlan.Code = "DICTIONARY_SPLAN";
        DictionaryControlPlan.Link = PLan;
        DictionaryControlPlan.DataBind();
        wnProv.ClientSideEvents.ValueChange = "Reviz_ChangeDate"; 
        periodDTIn.ClientSideEvents.ValueChanged = "evReviz_ChangeDate";
        periodDTOut.ClientSideEvents.ValueChanged = "evReviz_ChangeDate";

        // These controls show the session filter if one exists, otherwise the controller defaults;
        // the year box takes only the year of the period start.
        wnProv.Value = Convert.ConvertStringToDate(Dt1).Year;
        periodDTIn.Value = Convert.ConvertStringToDate(Dtm1).ToShortDateString();
        periodDTOut.Value = Convert.ConvertStringToDate(Dtm2).ToShortDateString();

        // On the first request RefreshDs is cleared so GetData calls the controller's Get rather
        // than a forced GetData(true), then set again so the next data-source event refetches.
        if (!Page.IsPostBack)
        {
            RefreshDs = false;
            GetData();
            RefreshDs = true;

            // The toolbar is built only on the first request; m_autorefresh is reset to true on
            // each new page instance.
            if (m_controller.ToolbarController != null && m_autorefresh && m_autorefresh)
            {
                toolBar.BuildToolbar(m_controller.ToolbarController.Toolbar, true);
                m_autorefresh = false;
            }
        }
        cbKvartal.Attributes["onchange"] = "Reviz_ChangeDate();return false;";
        #region Параметры нумерации страниц

        //Высчитывание всего страниц
        if (m_dataset != null &&
            m_dataset.Tables[0].Rows.Count > 0)
        {
            // Total pages round up: 45 rows with a page size of 20 give 45 / 20 = 2 plus 1 for the
            // remainder 5, so "3"; an exact 40 rows give 2. An empty or unloaded dataset shows
            // "1".
            NavigatorFooterToolBar1.Items.Find("lbTotalPages").Text =
                ((m_dataset.Tables[0].Rows.Count) / uwgDictionary.DisplayLayout.Pager.PageSize +
                   ((m_dataset.Tables[0].Rows.Count % uwgDictionary.DisplayLayout.Pager.PageSize) > 0 ? 1 : 0)).ToString();
        }
        else
        {
            NavigatorFooterToolBar1.Items.Find("lbTotalPages").Text = "1";
        }
        // The same pager index fills both the editable page number and the current-page label.
        NavigatorFooterToolBar1.Items.Find("PageNumber").Text =
              uwgDictionary.DisplayLayout.Pager.CurrentPageIndex.ToString();
        NavigatorFooterToolBar1.Items.Find("lbCurrentPage").Text =
              uwgDictionary.DisplayLayout.Pager.CurrentPageIndex.ToString();
        #endregion
        // The key joins the controller code with the numeric action, so code C with action 2 gives
        // "C2"; grid profiles are then stored as "GRID_C2".
        ProfileKey = m_controller.Code + ((int)m_controller.Action).ToString();
        WebUtils.SetToolbarIconSize(toolBar);
    }

    #region Работа с Grid

    /// <summary>
    /// Формирование табличной части
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void uwgDictionary_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        // The grid binds to the first table only; if GetData failed and m_dataset is null, the
        // data source is left unset.
        GetData();
        if (m_dataset != null)
            uwgDictionary.DataSource = m_dataset.Tables[0];
    }

    protected void uwgDictionary_Init(object sender, EventArgs e)
    {
        uwgDictionary.InitializeDataSource += new InitializeDataSourceEventHandler(uwgDictionary_InitializeDataSource);        
    }

    /// <summary>
    /// Инициализация строк
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void uwgDictionary_InitializeRow(object sender, RowEventArgs e)
    {
        //Подсветка строк
        Color BackColor = Color.Empty;
        Color ForeColor = Color.Empty;
        // STATUS holds the numeric value of RevizStatus; Convert.ToInt32 reads it whether the cell
        // holds a number or a numeric string.
        RevizStatus curStatus = (RevizStatus)System.Convert.ToInt32(e.Row.Cells.FromKey("STATUS").Value);
        // Only these four statuses get colours, taken from the VisibleColor attributes on the enum
        // members; any other status leaves both colours at Color.Empty.
        switch (curStatus)
        {
            case RevizStatus.Process:
            case RevizStatus.AdditionalDoc:
            case RevizStatus.Mistake:
            case RevizStatus.Approved:
                VisibleColorAttribute visibleAttribute = (VisibleColorAttribute)
                    Attributes.GetVisibleBackgroundColorAttribute(typeof(RevizStatus), curStatus.ToString());
                BackColor = visibleAttribute.Color;
                visibleAttribute = (VisibleColorAttribute)
                    Attributes.GetVisibleTextColorAttribute(typeof(RevizStatus), curStatus.ToString());
                ForeColor = visibleAttribute.Color;
                break;
        }
        // Assigned for every row, so a row with another status gets Color.Empty rather than
        // keeping a colour from earlier styling.
        e.Row.Style.BackColor = BackColor;
        e.Row.Style.ForeColor = ForeColor;
    }
    /// <summary>
    /// Отображение названий столбов
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void uwgDictionary_InitializeLayout(object sender, LayoutEventArgs e)
    {
        // Локализация грида
       
        GridUtils.LocalizeGrid(uwgDictionary);
        // Выравнивание суммовых полей по правой стороне
        foreach (UltraGridColumn column in e.Layout.Bands[0].Columns)
        {
            // Only decimal columns get the configured sum format and right alignment; other
            // numeric types are left as they are.
            if (column.DataType.Equals("System.Decimal", StringComparison.InvariantCultureIgnoreCase))
            {
                column.Format = SettingsManager.GetSumFormat();
                column.CellStyle.HorizontalAlign = HorizontalAlign.Right;
            }
        }

        GridUtilits.SetColumnEnumList(uwgDictionary, "STATUS", typeof(RevizStatus));
        if (m_dataset != null)
            GridUtilits.SetColumnProperties(m_dataset.Tables[0], uwgDictionary);
        // Saved column settings and headers are applied on the first request and on async
        // postbacks of the refresh panel, but not on ordinary postbacks.
        if (!IsPostBack || WebAsyncRefreshPanel1.IsAsyncPostBack)
        {
            // чтение сохраненных параметров из профиля
            GridUtils.LoadProfile(uwgDictionary, string.Format("GRID_{0}", ProfileKey));
            // заголовки столбцов
            GridUtilits.FormatHeaders(uwgDictionary, PageId);
        }
    }
    // переменные для возврата сохраненного значения объекта DataSet
    private DataSet m_dataset;
    /// <summary>
    /// Получить данные
    /// </summary>
    public void GetData()
    {
        try
        {
            // Checked again because Ajax methods such as Delete call GetData without Page_Load
            // having run.
            if (String.IsNullOrEmpty(PageId))
                throw new ArgumentException("Не присвоен идентификатор страницы");
            m_controller = SafeCache<RevizListController>.GetObject(PageId);
            // The defaults are this user's values that the list's controller holds: a request whose
            // Page_Load has not run (an Ajax call) has none yet.
            m_dt1 = m_controller.DBegin.ToShortDateString();
            m_dt2 = m_controller.DEnd.ToShortDateString();
            m_dtm1 = m_controller.DBeginMoney.ToShortDateString();
            m_dtm2 = m_controller.DEndMoney.ToShortDateString();
            m_plan = m_controller.RazdelPlan;
            // Dates arrive as strings (session values or ToShortDateString defaults) and are
            // parsed back before being passed, with the plan, to the controller; the profile is
            // saved straight after.
            m_controller.PrepareArgs(Convert.ConvertStringToDate(Dt1), Convert.ConvertStringToDate(Dt2), Convert.ConvertStringToDate(Dtm1), Convert.ConvertStringToDate(Dtm2),PLan);
            m_controller.SaveProfile(UserName);
            // запрашиваем заново данные контроллера если RefreshDs истинно
            if (RefreshDs)
            {
                // A forced reload clears the flag, so later calls read the controller's current
                // data through Get until SetFilter or the first-request logic sets it again.
                m_controller.GetData(true);
                RefreshDs = false;
            }
            else
                m_controller.Get();

            // Only the first table is used by the grid and the page-count code.
            m_dataset = m_controller.Data.DataSet;
        }
        catch (Exception ex)
        {
            // Errors are logged and swallowed, so m_dataset may be left null (on a fresh instance)
            // and callers test it before use.
            Loggers.Main.Error("Ошибка вызова функции InitializeDataSource", ex);
        }
    }
    #endregion Работа с Grid


    /// <summary>
    /// Установка параметров
    /// </summary>
    /// <param name="dt1">Начало периода ответственности</param>
    /// <param name="dt2">Окончание периода ответственности</param>
    /// <param name="dtm1">Начало периода времени проведения денег</param>
    /// <param name="dtm2">Окончание периода оценки денег</param>
    /// <param name="plain">План</param>
    /// <param name="refreshDs">Флаг мя перезагрузки данных ds контроллера</param>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void SetFilter(string dt1, string dt2, string dtm1, string dtm2, string plain, string refreshDs)
    {
        try
        {
            // Any non-empty refreshDs forces a reload; otherwise a reload is requested only when a
            // date or the plan text differs from the stored values.
            if (!String.IsNullOrEmpty(refreshDs))
            {
                RefreshDs = true;
            }
            else if (Dt1 != dt1 || Dt2 != dt2 || Dtm1 != dtm1 || Dtm2 != dtm2 || !PLan.ToString().Equals(plain.Replace('L', ' ').Replace(':', ' ').Replace('l', ' ')))
            {
                RefreshDs = true;
            }
 
            // The new values are stored whether or not a reload was requested.
            Dt1 = dt1;
            Dt2 = dt2;
            Dtm1 = dtm1;
            Dtm2 = dtm2;
            // The characters L, l and : become spaces: "L:15" turns into "  15", which Int32.Parse
            // accepts because it allows leading and trailing white space, giving 15.
            string patern = plain.Replace('L', ' ').Replace(':', ' ').Replace('l', ' ');
            // An empty plan string stores 0. A string made only of the replaced characters leaves
            // blanks that Int32.Parse rejects; the exception is logged, the dates are already
            // stored and PLan keeps its old value.
            if (patern != string.Empty)
                PLan = Int32.Parse(patern);
            else
                PLan = 0;
        }
        catch (Exception ex)
        {
            // The message shows the values as stored at the moment of failure, not the arguments
            // received.
            Loggers.Main.Error(string.Format("Ошибка при установки параметров:>[{0}:{1}:{2}:{3}:{4}:{5}]", Dt1, Dt2, Dtm1, Dtm2, PLan, RefreshDs), ex);
        }
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string GetInSubInfo(string work, string rthema, string rosnov, string person, string otdel)
    {
        try
        {
            // The reply always holds five "code;name;" pairs in a fixed order (work, theme, basis,
            // person, department), so the client can split on ';'. An empty id or a missing row
            // yields " ; ;".
            StringBuilder result=new StringBuilder();

            if (!string.IsNullOrEmpty(work))
            {
                List<int> link = new List<int>();
                // A non-numeric id makes int.Parse throw, and the whole method then returns an
                // empty string.
                link.Add(int.Parse(work));
                // Each dictionary controller is created for one lookup, filtered to the single id
                // and disposed by the using block.
                using (DictionaryListController controller = (DictionaryListController)ListManager.Create("DICTIONARY_SWORK"))
                {
                    controller.Action = SelectListAction.Select;
                    controller.InLinks = link;
                    controller.GetData();
                    DataRowCollection rows = controller.Data.DataSet.Tables[0].Rows;
                    if (rows.Count > 0)
                        result.AppendFormat("{0};{1};", rows[0]["CODE"].ToString(), rows[0]["NAME"].ToString());
                    else
                        result.Append(" ; ;");
                }
            }
            else
                result.Append(" ; ;");

            if (!string.IsNullOrEmpty(rthema))
            {
                List<int> link = new List<int>();
                link.Add(int.Parse(rthema));
                using (DictionaryListController controller = (DictionaryListController)ListManager.Create("DICTIONARY_SRTEMA"))
                {
                    controller.Action = SelectListAction.Select;
                    controller.InLinks = link;
                    controller.GetData();
                    DataRowCollection rows = controller.Data.DataSet.Tables[0].Rows;
                    if (rows.Count > 0)
                        result.AppendFormat("{0};{1};", rows[0]["CODE"].ToString(), rows[0]["NAME"].ToString());
                    else
                        result.Append(" ; ;");
                }
            }
            else
                result.Append(" ; ;");

            if (!string.IsNullOrEmpty(rosnov))
            {
                List<int> link = new List<int>();
                link.Add(int.Parse(rosnov));
                using (DictionaryListController controller = (DictionaryListController)ListManager.Create("DICTIONARY_SROSNOV"))
                {
                    controller.Action = SelectListAction.Select;
                    controller.InLinks = link;
                    controller.GetData();
                    DataRowCollection rows = controller.Data.DataSet.Tables[0].Rows;
                    if (rows.Count > 0)
                        result.AppendFormat("{0};{1};", rows[0]["CODE"].ToString(), rows[0]["NAME"].ToString());
                    else
                        result.Append(" ; ;");
                }
            }
            else
                result.Append(" ; ;");

            if (!string.IsNullOrEmpty(person))
            {
                List<int> link = new List<int>();
                link.Add(int.Parse(person));
                using (DictionaryListController controller = (DictionaryListController)ListManager.Create("DICTIONARY_SPERSON"))
                {
                    controller.Action = SelectListAction.Select;
                    controller.InLinks = link;
                    controller.GetData();
                    DataRowCollection rows = controller.Data.DataSet.Tables[0].Rows;
                    // The person's name slot joins last name, first name and patronymic with
                    // single spaces.
                    if (rows.Count > 0)
                        result.AppendFormat("{0};{1} {2} {3};", rows[0]["CODE"].ToString(), rows[0]["LASTNAME"].ToString(), rows[0]["FIRSTNAME"].ToString(), rows[0]["PATRONYMIC"].ToString());
                    else
                        result.Append(" ; ;");
                }
            }
            else
                result.Append(" ; ;");

            if (!string.IsNullOrEmpty(otdel))
            {
                List<int> link = new List<int>();
                link.Add(int.Parse(otdel));
                using (DictionaryListController controller = (DictionaryListController)ListManager.Create("DICTIONARY_SOTDEL"))
                {
                    controller.Action = SelectListAction.Select;
                    controller.InLinks = link;
                    controller.GetData();
                    DataRowCollection rows = controller.Data.DataSet.Tables[0].Rows;
                    if (rows.Count > 0)
                        result.AppendFormat("{0};{1};", rows[0]["CODE"].ToString(), rows[0]["NAME"].ToString());
                    else
                        result.Append(" ; ;");
                }
            }
            else
                result.Append(" ; ;");

            return result.ToString();
        }
        catch (Exception ex)
        {
            Loggers.Main.Error("Ошибка в функции GetInSubInfo", ex);
            // Any failure, including a bad id, returns an empty string instead of a partial list.
            return string.Empty;
        }
    }

    /// <summary>
    /// Обработка метода ajax - сохранения параметров таблицы
    /// </summary>
    /// <param name="strGridSettings">строка сохраненных параметров таблицы</param>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void SaveGridSettings(string strGridSettings)
    {
        // The settings are stored under the same "GRID_" key that InitializeLayout and PrintList
        // load from.
        var mask = GridSettingsMask.None;
        string key = ProfileKey;
        GridUtils.SaveProfile(strGridSettings, string.Format("GRID_{0}", key), mask);
    }
    /// <summary>
    /// Удаление
    /// </summary>
    /// <param name="links"></param>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string Delete(string links)
    {
        // GetData loads the cached controller for this PageId, which Delete needs for its
        // UpdController.
        GetData();
        StringBuilder result = new StringBuilder();
        try
        {
            // The argument is parsed as one integer id, so it must hold exactly one document id.
            if (!m_controller.UpdController.Delete(int.Parse(links)))
            {
                // On refusal the reply starts with the localised cannot-delete message, followed
                // by the controller's error text on a new line when it has one.
                result.Append(ResourceHelper.LoadString("Allabex.Revizor.DomainControllers", "CannotDeleteMessage"));
                if (m_controller.UpdController.HasErrors)
                {
                    result.AppendLine();
                    result.AppendLine(m_controller.UpdController.ErrorMessage);
                }
            }
            else
            {
                // The deletion is saved only after Delete reports success; an empty reply tells
                // the client it worked.
                m_controller.UpdController.Save();
            }
            return result.ToString();
        }
        catch (Exception ex)
        {

            Loggers.Main.Error(string.Format("Ошибка!!! При удалений строк с параметрами:{0} ", links), ex);
            // Unexpected errors return the exception message as the reply text.
            return ex.Message;
        }
    }


    /// <summary>
    /// Загружает данные для грида для печати
    /// </summary>
    /// <param name="pageId"></param>
    /// <returns></returns>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string PrintList(string pageId, string gridSettings)
    {
        // Получаем контроллер и данные
        var controller = SafeCache<RevizListController>.GetObject(pageId);
        // The check runs before any grid is built; this exception is not caught here.
        if (controller == null || controller.Data == null)
            throw new ArgumentException("Нет данных!");


        // A grid built in code, not the one on the page, is used for export, so printing does not
        // change the displayed layout.
        UltraWebGrid gridPrint = new UltraWebGrid();
        gridPrint.DataSource = controller.Data.DataSet;
        UltraWebGrid uwg = gridPrint;
        // Устанавливаем настройки шаблона печати
        uwg.LoadPreset(HttpContext.Current.Server.MapPath(@"~/presets/grid.xml"), false);
        // It is bound once so the columns exist before enum lists, properties and saved settings
        // are applied, then bound again after them.
        uwg.DataBind();
        // применяем сохраненные параметры
        string key = (Session[String.Format("ProfileKey_{0}", pageId)] ?? String.Empty).ToString();
        // Settings sent by the client are saved first so the export uses the current column
        // layout.
        if (!string.IsNullOrEmpty(gridSettings))
        {
            GridUtils.SaveProfile(gridSettings, string.Format("GRID_{0}", key), GridSettingsMask.None);
        }
        GridUtilits.SetColumnEnumList(uwg, "STATUS", typeof(RevizStatus));
        GridUtilits.SetColumnProperties(controller.Data.DataSet.Tables[0], uwg);
        // The profile key is taken for the pageId argument.
        GridUtils.LoadProfile(uwg, string.Format("GRID_{0}", key));
        // заголовки столбцов
        GridUtilits.FormatHeaders(uwg, pageId);
        uwg.DataBind();
        //Экспортируем данные
        //И закидываем ссылку выгруженного файла в url
        string url = GridExport.Run(uwg);
        // GridExport.Run returns the file location, which is turned into a URL the client can
        // open.
        url = ResolveClientUrl(url);
        return url;
    }

    /// <summary>
    /// Подготовка параметров пользователя
    /// </summary>
    /// <param name="pageId"></param>
    /// <param name="strGridSettings"></param>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void PrepareColumns(string pageId, string strGridSettings)
    {
        // The setter writes the session copy of PageId, and the controller is looked up by that
        // id.
        PageId = pageId;
        m_controller = SafeCache<RevizListController>.GetObject(PageId);
        if (m_controller == null) throw new ArgumentException("Нет данных");

        // The settings string is handed to GridUtilits with the controller and pageId; the call
        // throws earlier if no controller is cached for that id.
        GridUtilits.PrepareGridSettings(strGridSettings, m_controller, pageId);
    }
}
