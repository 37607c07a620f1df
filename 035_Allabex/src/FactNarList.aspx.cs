/*
 * Shows a grid of rows filtered by two date ranges and two lists of integer ids, keeping the
 * filter in session so postbacks and Ajax calls on fresh page instances see the same values.
 * Page_Load checks the user data, registers scripts, takes the controller cached under the page
 * id, loads the user's profile and fills the filter controls. On the first load it also fetches
 * data and builds the toolbar. GetData passes the session filter, or the profile's dates when none
 * is set, to that controller, runs the query and keeps the DataSet for the grid, the footer and
 * the Ajax methods. SetFilter is the Ajax path that changes the filter, and the next GetData picks
 * it up.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebGrid;
using Allabex.Core.Logging;
using System.Data;
using Allabex.Core.Utils;
using Allabex.Core.WebViews.Utils;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI.Cache;
using Allabex.Core.WebResources;
using Allabex.Revizor.Web.UI.Utils;
using AjaxPro;
using Allabex.Revizor.Functions;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Misc;
using Allabex.Core.DomainObjects.Settings;
using System.Data.OleDb;
using Allabex.Core.Data;
using System.Web;
using Allabex.Core.ResourcesHelper;

public partial class FactNarList : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
  #region Profile StateManager 
  protected System.Web.Profile.DefaultProfile Profile
  {
    get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
  }

  protected ASP.global_asax ApplicationInstance
  {
    get { return (ASP.global_asax)Context.ApplicationInstance; }
  }

  protected List<int> SVBUDJ
  {
    // When session holds nothing, including after SetFilter stored null, a new empty list is
    // returned so callers never get null. That list is not stored, so adding to it does not change
    // the filter.
    get { return System.Web.HttpContext.Current.Session["FactNarList_SVBUDJ"] as List<int> ?? new List<int>(); }
    set { System.Web.HttpContext.Current.Session["FactNarList_SVBUDJ"] = value; }
  }
  protected List<int> SNAR
  {
    get { return System.Web.HttpContext.Current.Session["FactNarList_SNAR"] as List<int> ?? new List<int>(); }
    set { System.Web.HttpContext.Current.Session["FactNarList_SNAR"] = value; }
  }

  /// <summary>
  /// Static, so one value is shared by every request in the application; TimeIn returns it only
  /// when session has no entry.
  /// </summary>
  private static int m_timein = 0;

  private DataSet m_dataset;
  // параметры используемые для фильтра 
  private string m_dt1;
  private string m_dt2;
  private string m_dtm1;
  private string m_dtm2;

  private FactNarListController m_controller;
  private string UserName
  {
    get { return ((ConnectionSettings)HttpContext.Current.Session["UserSession"]).UserName; }
  }

  public string ProfileKey
  {
    get
    {
      // Kept per page id. Page_Load sets it from the controller, so it is empty until a Page_Load
      // has run for this page id.
      var profileKey = Session[string.Format("ProfileKey_{0}", PageId)];
      return profileKey == null ? string.Empty : profileKey.ToString();
    }
    set { Session[string.Format("ProfileKey_{0}", PageId)] = value; }
  }

  public string Dt1
  {
    get
    {
      var dt1 = (string)Page.Session["Module_Reviz_DT1"];
      // Session value wins; the field is only a fallback: the dates of the user's profile, as
      // Page_Load and GetData read them.
      return dt1 ?? m_dt1;
    }
    set { Page.Session["Module_Reviz_DT1"] = value; }
  }
  public string Dt2
  {
    get
    {
      // Same fallback rule as Dt1: the session value first, then the profile date.
      var dt2 = (string)Page.Session["Module_Reviz_DT2"];
      return dt2 ?? m_dt2;
    }
    set { Page.Session["Module_Reviz_DT2"] = value; }
  }
  public string Dtm1
  {
    get
    {
      var dtm1 = (string)Page.Session["Module_Reviz_DTM1"];
      return dtm1 ?? m_dtm1;
    }
    set { Page.Session["Module_Reviz_DTM1"] = value; }
  }
  public string Dtm2
  {
    get
    {
      var dtm2 = (string)Page.Session["Module_Reviz_DTM2"];
      return dtm2 ?? m_dtm2;
    }
    set { Page.Session["Module_Reviz_DTM2"] = value; }
  }

  public string PageId
  {
    get
    {
      try
      {
        // A missing parameter gives "0", not null.
        var pageIdString = Request.QueryString["PageId"];
        return pageIdString ?? "0";
      }
      catch (Exception)
      {
        // Reached only if reading the query string throws. It then returns the id the setter
        // stored, which is why the Ajax methods assign PageId before using keys built from it.
        return Page.Session["PageId_FactNarList"] as string;
      }
    }
    set { Page.Session["PageId_FactNarList"] = value; }
  }

  public int TimeIn
  {
    // Falls back to the shared static field when the session has no entry.
    get { return Session["Module_Reviz_TimeIn"] != null ? (int)Page.Session["Module_Reviz_TimeIn"] : m_timein; }
    set { Page.Session["Module_Reviz_TimeIn"] = value; }
  }

  /// <summary>
  /// View state is kept in session under the form ID and the page id instead of in the page, so each
  /// copy of the page has its own entry; it lives only as long as the session.
  /// </summary>
  protected override System.Object LoadPageStateFromPersistenceMedium()
  {
    // Gives null when the session holds no entry for this key, for example after the session ends.
    return Page.Session[Form.ID + "_" + PageId];
  }
  protected override void SavePageStateToPersistenceMedium(System.Object viewState)
  {
    // Session.Add replaces any existing value for this key, so only the latest view state of this
    // copy of the form is kept.
    Page.Session.Add(Form.ID + "_" + PageId, viewState);
  }
  #endregion

  protected override void OnInit(EventArgs e)
  {
    // Attaches the grid's layout and data-source handlers before base initialization raises the
    // controls' events.
    InitializeComponent();
    base.OnInit(e);
  }

  private void InitializeComponent()
  {
    this.uwgDictionary.InitializeLayout += new InitializeLayoutEventHandler(uwgDictionary_InitializeLayout);
    this.uwgDictionary.InitializeDataSource += new InitializeDataSourceEventHandler(uwgDictionary_InitializeDataSource);
  }

  /// <summary>
  /// Загрузка страницы
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  [JavaScriptLoad(ScriptsAllKey.DateFunctions, ScriptsAllKey.Date, ScriptsAllKey.Misc, ScriptsAllKey.WebViewGrid, ScriptsAllKey.CompareDatesFunctions,
   ScriptsAllKey.ToolTip, ScriptsAllKey.Network, ScriptsAllKey.Dictionary)]
  protected void Page_Load(object sender, System.EventArgs e)
  {
    // The user data is checked before anything else. Redirect followed by End stops the rest of
    // the page from running.
    if (Allabex.Revizor.Misc.User.IsError)
    {
      ErrorHelper.ShowAndLogError(
          string.Format(
              "Не заполнены пользовательские данные!{0}Открытие окна невозможно.{0} {0} {1}",
              Environment.NewLine, Allabex.Revizor.Misc.User.GetUserInfo()), new ArgumentException("Не заполнены пользовательские данные"));
      Response.Redirect("~/NotFoundUserSettings.aspx");
      Response.End();
      return;
    }
    AjaxPro.Utility.RegisterTypeForAjax(typeof(FactNarList));
    // The getter reads this from the query string, but the setter also stores it in session, so
    // later Ajax calls can fall back to it.
    PageId = Request.QueryString["PageID"];
    // The getter turns a missing parameter into "0", so this check throws only when the parameter
    // is present but empty.
    if (string.IsNullOrEmpty(PageId))
    {
      throw new ArgumentException("Не присвоен идентификатор страницы");
    }

    Type page = this.GetType();

    // подключаем стили
    if (!this.Page.ClientScript.IsClientScriptBlockRegistered("GridUtils"))
    {
      this.Page.ClientScript.RegisterClientScriptBlock(
          page, "GridUtils", String.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "GridUtils", "js")));
    }
    if (!this.Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
    {
      this.Page.ClientScript.RegisterClientScriptBlock(
          page, "jquery_style", string.Format(@"<link rel=""stylesheet"" href=""{0}"" type=""text/css""></link>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery", "css", true)));
    }

    Scripts.RegisterAllScripts(Page);

    // The same cached controller is what GetData, PrintList and PrepareColumns later fetch with
    // this page id.
    m_controller = SafeCache<FactNarListController>.GetObject(PageId);
    m_controller.LoadProfile(UserName);
    // These fields are filled on every load from the controller's saved profile and serve as
    // defaults until the user sets a filter through SetFilter.
    m_dt1 = m_controller.DBegin.ToShortDateString();
    m_dt2 = m_controller.DEnd.ToShortDateString();
    m_dtm1 = m_controller.DBeginMoney.ToShortDateString();
    m_dtm2 = m_controller.DEndMoney.ToShortDateString();
    /// форматы
    wnProv.NumberFormat = Allabex.Revizor.Web.UI.Styles.NumberFormat.GetFormat;

    /// заполнение контролов данными
    cbKvartal.DataSource = Dates.GetQuarter();
    cbKvartal.DataTextField = "Name";
    cbKvartal.DataValueField = "ID";
    cbKvartal.SelectedIndex = 4;
    cbKvartal.DataBind();

    // The controller's lists are copied into session on every load, so after each Page_Load the
    // session filter matches the controller.
    SVBUDJ = m_controller.SVBudjs;
    dictSVBudjs.Code = "DICTIONARY_SVBUDJ";
    dictSVBudjs.Links = m_controller.SVBudjs;
    dictSVBudjs.DataBind();

    SNAR = m_controller.SNars;
    dictSNars.Code = "DICTIONARY_SNAR";
    dictSNars.Links = m_controller.SNars;
    dictSNars.DataBind();

    wnProv.ClientSideEvents.ValueChange = "Reviz_ChangeDate";

    periodDTIn.ClientSideEvents.ValueChanged = "evReviz_ChangeDate";
    periodDTOut.ClientSideEvents.ValueChanged = "evReviz_ChangeDate";

    // The numeric editor shows only the year of Dt1, which comes from session or else from the
    // profile default set above.
    wnProv.Value = Dt1.ConvertStringToDate().Year;

    periodDTIn.Value = Dtm1.ConvertStringToDate().ToShortDateString();
    periodDTOut.Value = Dtm2.ConvertStringToDate().ToShortDateString();

    // On postbacks the data is fetched instead by the grid's InitializeDataSource handler.
    if (!Page.IsPostBack)
    {
      GetData();
      if (m_controller.ToolbarController != null)
      {
        toolBar.BuildToolbar(m_controller.ToolbarController.Toolbar, true);
        ToolbarUtils.SetToolbarIconSize(toolBar);
      }
    }
    
    cbKvartal.Attributes["onchange"] = "Reviz_ChangeDate();return false;";

    // подвал
    if (m_dataset != null && m_dataset.Tables[0].Rows.Count > 0)
    {
      // Page count is the row count divided by the page size, rounded up. For example, 45 rows
      // with a page size of 20 give 45 / 20 = 2, and the remainder 5 adds 1, so 3 pages.
      NavigatorFooterToolBar1.Items.Find("lbTotalPages").Text = (m_dataset.Tables[0].Rows.Count /
          uwgDictionary.DisplayLayout.Pager.PageSize + (m_dataset.Tables[0].Rows.Count % uwgDictionary.DisplayLayout.Pager.PageSize > 0 ? 1 : 0)).ToString();
    }
    else
    {
      // No data, or a failed GetData, still shows one page.
      NavigatorFooterToolBar1.Items.Find("lbTotalPages").Text = "1";
    }

    NavigatorFooterToolBar1.Items.Find("PageNumber").Text = uwgDictionary.DisplayLayout.Pager.CurrentPageIndex.ToString();
    NavigatorFooterToolBar1.Items.Find("lbCurrentPage").Text = uwgDictionary.DisplayLayout.Pager.CurrentPageIndex.ToString(); ;

    // Code is concatenated with the numeric value of Action. The result keys the grid profile that
    // SaveGridSettings, PrintList and InitializeLayout use.
    ProfileKey = m_controller.Code + (int)m_controller.Action;
  }

  /// <summary>
  /// Инициализация источника данных
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  private void uwgDictionary_InitializeDataSource(object sender, UltraGridEventArgs e)
  {
    GetData();
    // GetData swallows its errors, so m_dataset can still be null here; the grid is then left
    // without a source.
    if (m_dataset != null) uwgDictionary.DataSource = m_dataset.Tables[0];
  }

  protected void uwgDictionary_Init(object sender, EventArgs e)
  {
    uwgDictionary.InitializeDataSource += new InitializeDataSourceEventHandler(uwgDictionary_InitializeDataSource);
  }

  /// <summary>
  /// Инициализация сетки
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  protected void uwgDictionary_InitializeLayout(object sender, LayoutEventArgs e)
  {
    GridUtils.LocalizeGrid(uwgDictionary);

    foreach (UltraGridColumn uc in e.Layout.Bands[0].Columns)
    {
      // Columns are matched by their type name, ignoring case. Only decimal columns get the sum
      // format and right alignment.
      if (uc.DataType.Equals("System.Decimal", StringComparison.InvariantCultureIgnoreCase))
      {
        uc.Format = SettingsManager.GetSumFormat();
        uc.CellStyle.HorizontalAlign = HorizontalAlign.Right;
      }
    }

    if (!IsPostBack)
    {
      // On the first load m_dataset was filled by Page_Load's GetData before the grid lays out.
      GridUtilits.SetColumnProperties(m_dataset.Tables[0], this.uwgDictionary);
    }
    Allabex.Revizor.Web.UI.Utils.WebDictionaryManager.WebDictionaryManager.ShowDictionaryColumns(uwgDictionary);
    uwgDictionary.DisplayLayout.AllowUpdateDefault = AllowUpdate.No;

    // The saved grid profile is applied on the first load and on refreshes from the async panel,
    // not on other postbacks.
    if (!IsPostBack || WebAsyncRefreshPanel1.IsAsyncPostBack)
    {
      GridUtilits.LoadProfile(uwgDictionary, ProfileKey, PageId);
    }
  }

  /// <summary>
  /// Получить данные
  /// </summary>
  public void GetData()
  {
    try
    {
      if (string.IsNullOrEmpty(PageId))
      {
        throw new ArgumentException("Не присвоен идентификатор страницы");
      }
      // This is fetched again because Ajax calls run on a new page instance where Page_Load has
      // not set m_controller.
      m_controller = SafeCache<FactNarListController>.GetObject(PageId);
      // The defaults are this user's dates that the list's controller holds: a request whose
      // Page_Load has not run (the grid's data on a postback, an Ajax call) has none yet.
      m_dt1 = m_controller.DBegin.ToShortDateString();
      m_dt2 = m_controller.DEnd.ToShortDateString();
      m_dtm1 = m_controller.DBeginMoney.ToShortDateString();
      m_dtm2 = m_controller.DEndMoney.ToShortDateString();
      // Each property returns the session value if SetFilter stored one; otherwise it returns the
      // default assigned just above.
      m_controller.PrepareArgs(Dt1.ConvertStringToDate(), Dt2.ConvertStringToDate(), Dtm1.ConvertStringToDate(), Dtm2.ConvertStringToDate(), SVBUDJ, SNAR);
      // This runs before the query, so it still happens when the query then throws.
      m_controller.SaveProfile(UserName);
      if (Page.IsPostBack)
      {
        // Postbacks call GetData(true) and the first load calls Get; m_dataset is taken from the
        // controller's Data either way.
        m_controller.GetData(true);
      }
      else
      {
        m_controller.Get();
      }
      m_dataset = m_controller.Data.DataSet;


    }
    catch (Exception ex)
    {
      // The error is logged and not rethrown, so m_dataset keeps its previous value, which is null
      // on a new page instance.
      Loggers.Main.Error("Ошибка вызова функции InitializeDataSource", ex);
    }
  }
  #region Ajax methods
  /// <summary>
  /// Установка параметров фильтра
  /// </summary>
  /// <param name="dt1"></param>
  /// <param name="dt2"></param>
  /// <param name="dtm1"></param>
  /// <param name="dtm2"></param>
  /// <param name="svbudj"></param>
  /// <param name="snar"></param>
  [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
  public void SetFilter(string dt1, string dt2, string dtm1, string dtm2, string svbudj, string snar)
  {
    try
    {
      // Dt1 and Dt2 are always overwritten, even with null, which makes the getters fall back to
      // the user's defaults. Money dates change only when they are sent.
      Dt1 = dt1;
      Dt2 = dt2;
      if (dtm1 != null)
      {
        Dtm1 = dtm1;
      }
      if (dtm2 != null)
      {
        Dtm2 = dtm2;
      }
      // The text may carry "L:" markers, which are removed, and then splits on ';'. For example,
      // "L:3;7" gives [3, 7]. An empty piece, such as one from a trailing ';', makes int.Parse
      // throw. The dates are already stored by then, and the list keeps its old value.
      if (!string.IsNullOrEmpty(svbudj))
      {
        var list = new List<int>();
        foreach (string s in svbudj.Replace("L:", string.Empty).Split(';'))
        {
          list.Add(int.Parse(s));
        }
        SVBUDJ = list;
      }
      else
      {
        // Storing null makes the getter return an empty list.
        SVBUDJ = null;
      }
      if (!string.IsNullOrEmpty(snar))
      {
        var list = new List<int>();
        foreach (string s in snar.Replace("L:", string.Empty).Split(';'))
        {
           list.Add(int.Parse(s));
        }
        SNAR = list;
      }
      else
      {
        SNAR = null;
      }
    }
    catch (Exception ex)
    {
      // The values are logged to show what was received when parsing failed.
      Loggers.Main.Error(string.Format("Ошибка при установки параметров:>[{0}:{1}:{2}:{3}:{4}:{5}]", Dt1, Dt2, Dtm1, Dtm2, svbudj, snar), ex);
    }
  }

  /// <summary>
  /// Получить инфо-текст из грида
  /// </summary>
  /// <param name="link">ID строки</param>
  [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
  public string GetInSubInfo(string link)
  {
    try
    {
      var result = new StringBuilder();
      if (!string.IsNullOrEmpty(link))
      {
        // GetData is run again so this Ajax instance has the current rows for the stored filter.
        GetData();
        var linkId = int.Parse(link);
        // Only the first row whose link equals the parsed id is used. No match returns an empty
        // string.
        var rows = m_dataset.Tables[0].Select(string.Format(CultureInfo.InvariantCulture, "link={0}", linkId));
        if (rows.Length > 0)
        {
          result.AppendFormat("{0}", rows[0]["CONTENT"].ToString());
        }
      }
      return result.ToString();
    }
    catch (Exception e)
    {
      Loggers.Main.Error("Ошибка в функции GetInSubInfo", e);
      // Any failure returns an empty string, including a non-numeric link or no data from GetData.
      return string.Empty;
    }
  }
  
  /// <summary>
  /// Сохранение состояния наборов грида
  /// </summary>
  /// <param name="strGridSettings"></param>
  [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
  public void SaveGridSettings(string strGridSettings)
  {
    var gridSetingsMask = GridSettingsMask.None;
    var key = ProfileKey;
    // Settings are stored under "GRID_" plus the ProfileKey for the page id kept in session, which
    // is the key LoadProfile reads back.
    GridUtils.SaveProfile(strGridSettings, "GRID_" + key, gridSetingsMask);
  }

  [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
  public string Delete(string links)
  {
    // GetData runs outside the try, but it catches its own errors. It sets m_controller, whose
    // UpdController does the delete.
    GetData();
    var message = new StringBuilder();

    try
    {
      // The argument must parse as one integer; otherwise the exception message is returned.
      if (!m_controller.UpdController.Delete(int.Parse(links)))
      {
        message.Append(ResourceHelper.LoadString("Allabex.Revizor.DomainControllers", "CannotDeleteMessage"));
        if (m_controller.UpdController.HasErrors)
        {
          message.AppendLine();
          message.AppendLine(m_controller.UpdController.ErrorMessage);
        }
      }
      else
      {
        // Save runs only after a successful delete. A refused delete returns the resource message
        // plus any error text, and an empty string means success.
        m_controller.UpdController.Save();
      }

      return message.ToString();
    }
    catch (Exception e)
    {
      Loggers.Main.Error(string.Format("Ошибка!!! При удалений строк с параметрами:{0} ", links), e);
      return e.Message;
    }
  }


  [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
  public string PrintList(string pageId, string gridSettings)
  {
    // Stored first so ProfileKey, which is keyed by PageId, reads this page's key.
    PageId = pageId;
    // The export reads the FactNarListController this page fills, cached under the given page id.
    var factFinansController = SafeCache<FactNarListController>.GetObject(pageId);
    if (factFinansController == null || factFinansController.Data == null)
    {
      throw new ArgumentException("Нет данных!");
    }

    // The grid is built off-screen only for the export and is never added to the page.
    var UltraWebGrid1 = new UltraWebGrid();
    UltraWebGrid1.DataSource = factFinansController.Data.DataSet;

    UltraWebGrid1.LoadPreset(HttpContext.Current.Server.MapPath(@"~/Presets/grid.xml"), false);
    UltraWebGrid1.DataBind();

    if (!string.IsNullOrEmpty(gridSettings))
    {
      // Incoming settings are saved before LoadProfile below, so the export uses them.
      GridUtils.SaveProfile(gridSettings, "GRID_" + ProfileKey, GridSettingsMask.None);
    }

    GridUtilits.SetColumnProperties(factFinansController.Data.DataSet.Tables[0], UltraWebGrid1);
    GridUtilits.LoadProfile(UltraWebGrid1, ProfileKey, pageId);
    // The grid is bound a second time after column properties and the profile are applied.
    UltraWebGrid1.DataBind();

    string path = GridExport.Run(UltraWebGrid1);
    // The export's path is turned into a URL the browser can request.
    path = ResolveClientUrl(path);
    return path;
  }

  [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
  public void PrepareColumns(string pageId, string strGridSettings)
  {
    // Stored so session lookups that use PageId refer to this page.
    PageId = pageId;

    m_controller = SafeCache<FactNarListController>.GetObject(PageId);

    if (m_controller == null)
    {
      throw new ArgumentException("Нет данных");
    }

    // Throws when nothing is cached for the id; otherwise the controller and the page id go to
    // PrepareGridSettings.
    GridUtilits.PrepareGridSettings(strGridSettings, m_controller, pageId);
  }
  #endregion

}
