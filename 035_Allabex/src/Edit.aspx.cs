/*
 * Edits one audit record in a popup window whose data lives in a RevizListController taken from
 * SafeCache under the page id. Page_Load reads Link, PageId and Same from the query string, opens
 * or copies the record through UpdController, sets up the closing-person dictionary and appends
 * the page id and link to every tab's URL. Later calls from the window's script arrive as AjaxPro
 * methods on a new page object. Each stores the passed page id, reads the controller from the
 * cache again and works on its UpdController. Apply and OnUnload then save the controller back,
 * and errors return to the script as message strings.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Collections.Generic;
using System.Web.Configuration;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using System.Web.SessionState;
using Allabex.Revizor;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Misc;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI.Cache;
using Allabex.Revizor.Web.UI.Scipts;
using AjaxPro;
using Allabex.Core.Logging;
using Allabex.Core.Utils;
using System.Data;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Core.WebResources;
using Allabex.Revizor.Reports.Web;

public partial class Module_Reviz_Edit : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
  #region Свойства страницы
    /// <summary>
    /// Returns the query-string value, or "0" when Link is absent. If reading the request throws,
    /// as on a page object built for an AjaxPro call, it returns the value last stored in session
    /// under a key built from PageId. The setter writes only that session entry.
    /// </summary>
    public string Link
    {
      get {
        string link;
        try
        {
          link = Request.QueryString["Link"];
          return link == null ? "0" : link;
        }
        catch (Exception)
        {
          return Page.Session[string.Format("link_Module_Reviz_Edit_{0}", PageId)] as string;
        }
      }
      set
      {
        Page.Session[string.Format("link_Module_Reviz_Edit_{0}", PageId)] = value;
      }
    }
    /// <summary>
    /// Same names the record to copy. Unlike Link it has no default, so it is null when the query
    /// string lacks it, which Page_Load treats as a plain create or edit; it falls back to session
    /// the same way as Link.
    /// </summary>
    public string Same
    {
      get
      {
        string same;
        try
        {
          same = Request.QueryString["Same"];
        }
        catch (Exception)
        {
          same = Page.Session[string.Format("same_Module_Reviz_Edit_{0}", PageId)] as string;
        }
        return same;
      }
      set
      {
        Page.Session[string.Format("same_Module_Reviz_Edit_{0}", PageId)] = value;
      }
    }
    /// <summary>
    /// The session key "PageId_RevizList" is shared by all instances, so the last page to set it
    /// wins for every fallback read; the AjaxPro calls first store the page id the window's script
    /// passes.
    /// </summary>
    public string PageId
    {
      // Returns "0" when the parameter is absent, and reads the shared session value only when the
      // request cannot be read.
      get
      {
        string pageId;
        try
        {
          pageId = Request.QueryString["PageId"];
          return pageId == null ? "0" : pageId;
        }
        catch (Exception)
        {
          return Page.Session["PageId_RevizList"] as string;
        }
      }
      set
      {
        Page.Session["PageId_RevizList"] = value;
      }
    }
    #endregion

     #region Обработка сохранения и отмены
    /// <summary>
    /// Returns true only when the SCkLC table of the cached UpdController has rows and its
    /// CheckDSCalc reports at least one item. cancel is overwritten on every call and set true only
    /// when that table is empty, so the value passed in is never read. A missing id throws
    /// ArgumentException.
    /// </summary>
    private bool CheckDSCalc(ref bool cancel)
    {
        bool result = false;
        //Если вынесли в таблицу и удалили все, то, чтоб при сохранении небыло проверки на ДС считается, то делем флаг
        cancel = false;

        if (string.IsNullOrEmpty(Link))
            throw new ArgumentException("Не присвоен идентификатор связи");
        if (string.IsNullOrEmpty(PageId))
            throw new ArgumentException("Не присвоен идентификатор страницы");

        RevizListController revizListController = SafeCache<RevizListController>.GetObject(PageId);
        if (revizListController.UpdController.SCkLC.Table.Rows.Count > 0)
        {
            if (revizListController.UpdController.CheckDSCalc().Count > 0)
            {
                result = true;
            }
        }
        else
        {
            cancel = true;
        }
        return result;
    }
     #endregion

    #region Обработка событий страницы
    [JavaScriptLoad(ScriptsAllKey.jquery, 
                                ScriptsAllKey.jquery_plugins_ts, 
                                ScriptsAllKey.jquery_plugins_hoverIntent, 
                                ScriptsAllKey.jquery_plugins_superfish, 
                                ScriptsAllKey.jquery_plugins_boxy, 
                                ScriptsAllKey.jquery_plugins_queryloader)]
    protected void Page_Load(object sender, EventArgs e)
    {
      // Registration lets the window's script call the AjaxPro methods below; the stylesheet block
      // is registered only once per page, by its key.
      AjaxPro.Utility.RegisterTypeForAjax(typeof(Module_Reviz_Edit));
      Type csType = this.GetType();

        if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
        {
          Page.ClientScript.RegisterClientScriptBlock(csType,
            "jquery_style",
            string.Format("<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery", "css", true)));
        }

        Scripts.RegisterAllScripts(Page);

        chkAccessClose.Attributes["onClick"] = "RevizEdit_AccessClose();";

        // Link and PageId are stored in session here so that AjaxPro calls, which fall back to
        // session, can find them; a missing or empty value stops the page with ArgumentException.
        Link = Request.QueryString["Link"];
        if (string.IsNullOrEmpty(Link))
        {
            throw new ArgumentException("Не присвоен идентификатор связи");
        }

        PageId = Request.QueryString["PageID"];
        if (string.IsNullOrEmpty(PageId))
        {
            throw new ArgumentException("Не присвоен идентификатор страницы");
        }

        Same = Request.QueryString["Same"];

        // The controller must already be in SafeCache under this page id. LinkPlanReviz, when
        // given, must be an integer, or int.Parse throws.
        RevizListController revizListController = SafeCache<RevizListController>.GetObject(PageId);
        if (!string.IsNullOrEmpty(Request.QueryString["LinkPlanReviz"]))
        {
            revizListController.UpdController.LinkPlanReviz = int.Parse(Request.QueryString["LinkPlanReviz"]);
        }

        // A first request opens the requested record, also over the row of a window closed
        // without Save or Cancel. Postbacks and a field's callback (ControlManager) reuse the
        // cached row instead of reloading it, which would drop unsaved edits.
        bool open = (!IsPostBack && Request.Form[ControlManager.ControlField] == null) || revizListController.UpdController.Row == null;
        // Without Same, Link 0 means a new record and any other value an existing one. With Same,
        // the page is titled as a creation and passes Same to AddOrEdit, e.g. Link=0&Same=15 opens
        // a new record built from record 15.
        if (string.IsNullOrEmpty(Same))
        {
            if (int.Parse(Link) == 0)
            {
                Page.Title += " - создание";
            }
            else
            {
                Page.Title += " - редактирование";
            }
            if (open)
            {
                revizListController.UpdController.AddOrEdit(int.Parse(Link), 0);
            }
        }
        else
        {
            Page.Title += " - создание";
            if (open)
            {
                revizListController.UpdController.AddOrEdit(int.Parse(Link), 0, int.Parse(Same));
            }
        }
       
        // Default periods are filled only when a blank new record is opened; a copy keeps the dates
        // it took from its source, and postbacks and callbacks keep the dates the user changed.
        if (open && revizListController.UpdController.Added && string.IsNullOrEmpty(Same))
        {
            revizListController.UpdController.Row["DT1"] = revizListController.DBegin;
            revizListController.UpdController.Row["DT2"] = revizListController.DEnd;
            revizListController.UpdController.Row["DTMONEY1"] = revizListController.DBeginMoney;
            revizListController.UpdController.Row["DTMONEY2"] = revizListController.DEndMoney;
        }
        
        Title = Misc.PadString(Title); 
        // The Respons tab is hidden when the user has no access to its task grid.
        if (revizListController.UpdController.ResponsTaskGridAccess == Allabex.Core.DomainObjects.Nodes.ObjAccessMask.None)
        {
            uwtRevizEdit.Tabs.FromKeyTab("Respons").Visible = false;
        }

        // From here on Link holds the id stored in the loaded row rather than the query-string
        // value, and the tab URLs and the session carry that id.
        Link = revizListController.UpdController.Row["Link"].ToString();


        bool readonlyControl = false;      
        
        #region Инициализация контрола AccessClose
       
        // The dictionary edits S_PERSON_CLOSED in the cached row's own table and offers persons of
        // the current user's organisation; choices reach the row through
        // dictAccessClose_ValueChanged.
        dictAccessClose.Code = "DICTIONARY_SPERSON";
        dictAccessClose.WhereArgs = new Dictionary<string, object>() { { "SOrgs", new List<int> { Allabex.Revizor.Misc.User.Org } } };
        dictAccessClose.DataSource = revizListController.UpdController.Row.Table;
        dictAccessClose.Action = SelectListAction.Append;
        dictAccessClose.DataSourceFieldLinks = "S_PERSON_CLOSED";   
        dictAccessClose.ValueChanged += dictAccessClose_ValueChanged;
        dictAccessClose.DataBind();

        // A record that already has a closing person opens locked: the checkbox is ticked, Save
        // and Apply are disabled in the browser and every tab URL gets readonly=true.
        if (dictAccessClose.Links.Count > 0)
        {
          chkAccessClose.Checked = true;
          BtnSave.Attributes["disabled"] = "disabled";
          BtnApply.Attributes["disabled"] = "disabled";
          readonlyControl = true;
        }

        #endregion

        #region Установка параметров загрузки страниц вкладок

        foreach (Infragistics.WebUI.UltraWebTab.Tab tab in uwtRevizEdit.Tabs)
        {
          // Appends to each tab's TargetUrl unless it is already there. It assumes the URL has no
          // query string of its own yet, otherwise a second '?' is produced.
          string query = string.Format("?PageId={0}&Link={1}{2}", PageId, Link, readonlyControl ? "&readonly=true" : string.Empty);
          if (tab.ContentPane.TargetUrl == null || !tab.ContentPane.TargetUrl.EndsWith(query))
              tab.ContentPane.TargetUrl += query;
        }

        #endregion
    }

    /// <summary>
    /// Only the first selected value is kept, and it must parse as an integer; an empty array or
    /// non-numeric text throws here.
    /// </summary>
    void dictAccessClose_ValueChanged(string[] value)
    {
      RevizListController revizListController = SafeCache<RevizListController>.GetObject(PageId);
      revizListController.UpdController.Row["S_PERSON_CLOSED"] = int.Parse(value[0]);
    }

    /// <summary>
    /// With oEvent true the record is saved, and with false it is cancelled. Returns null on
    /// success, otherwise the message for the script. The controller is written back to SafeCache
    /// on either path, so the next read under this page id sees the saved or cancelled state.
    /// </summary>
    [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string OnUnload(bool oEvent, string pageId)
    {
        string res = null;
        try
        {
            // Storing pageId first makes the Link getter and the cache key use the window's own
            // id, because these calls fall back to session.
            PageId = pageId;
            if (string.IsNullOrEmpty(Link))
                throw new ArgumentException("Не присвоен идентификатор связи");
            if (string.IsNullOrEmpty(PageId))
                throw new ArgumentException("Не присвоен идентификатор страницы");

            RevizListController revizListController = SafeCache<RevizListController>.GetObject(PageId);

            // A refused audit is reported and dropped as well: the window closes, the next new one starts empty.
            if (oEvent && !revizListController.UpdController.Save())
                res = revizListController.UpdController.ErrorMessage;
            if (!oEvent || res != null)
                revizListController.UpdController.Cancel();

            SafeCache<RevizListController>.SaveObject(PageId, revizListController);
        }
        catch (Exception ex)
        {
            Loggers.Main.Error("Ошибка при обработке транзакции ", ex);
            res = ex.Message;   // shown by the window's script, as a refusal is
        }
        return res;
    }
    /// <summary>
    /// Writes the edit through UpdController.Apply without closing it, so the window keeps working
    /// on the same cached controller. The result is null, the refusal message or the exception
    /// message.
    /// </summary>
    [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string Apply(string pageId)
    {
        string res = null;
        try
        {
            PageId = pageId;
            if (string.IsNullOrEmpty(Link))
                throw new ArgumentException("Не присвоен идентификатор связи");
            if (string.IsNullOrEmpty(PageId))
                throw new ArgumentException("Не присвоен идентификатор страницы");

            RevizListController revizListController = SafeCache<RevizListController>.GetObject(PageId);
            if (!revizListController.UpdController.Apply())
                res = revizListController.UpdController.ErrorMessage;
            SafeCache<RevizListController>.SaveObject(PageId, revizListController);

        }
        catch (Exception ex)
        {
            Loggers.Main.Error("Ошибка при обработке транзакции ", ex);
            res = ex.Message;   // shown by the window's script, as a refusal is
        }
        return res;
    }
    #endregion

    #region Обработка отчетов
    /// <summary>
    /// Returns either a report URL or a string starting with '#' that carries an error, the same
    /// convention CreateReport uses for its first name. A record in RowState Added is applied
    /// first, and printing stops with '#' and the error if that fails. Unlike the other AjaxPro
    /// methods, exceptions are not caught here.
    /// </summary>
    [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string PrintReport(bool notNull, string pageId)
    {
      PageId = pageId;
      Loggers.Main.InfoFormat("RevizEdit.aspx, Выполняем PrintReport, PageId: {0}", PageId);

      RevizListController revizListController = SafeCache<RevizListController>.GetObject(PageId);

      if (revizListController == null || revizListController.UpdController == null)
        throw new Exception("Нет данных!");
      
      DataRow dr = revizListController.UpdController.Row;

      if (dr.RowState == DataRowState.Added)
      {
        if (!revizListController.UpdController.Apply())
          return "#" + revizListController.UpdController.ErrorMessage;
      }

      Parameters reportParam;
      ReportsController reportsController = ReportsController.Create("422A_9761_32C5EA3B6454", out reportParam);

      if (reportsController == null || reportParam == null)
        return "#Отчет не найден";

      // The report receives either the record's LINK, when it declares @_nReviz, or its NUMBER and
      // DT, with a null DT passed as null. @iNotNull gets notNull in both cases.
      if (reportParam.GetParameterByName("@_nReviz") != null)
        {
            int nReviz = (int)dr["LINK"];
            reportParam["@_nReviz"].Value = nReviz;
            Loggers.Main.InfoFormat("RevizEdit.aspx, Выполняем PrintReport, параметры: {0}, {1}", nReviz, notNull);
        }
      else
        {
            object dDT = null;
            if (!dr.IsNull("DT"))
                dDT = System.Convert.ToDateTime(dr["DT"]);
            string cNumber = dr["NUMBER"].ToString();
            reportParam["@cNumber"].Value = cNumber;
            reportParam["@dDT"].Value = dDT;
            Loggers.Main.InfoFormat("RevizEdit.aspx, Выполняем PrintReport, параметры: {0}, '{1}', {2}", cNumber, dDT, notNull);
        }
      
        reportParam["@iNotNull"].Value = notNull;
        //реализация работает только в http
        string httpUrl = WebProductReport.GetOutHttp();
        List<string> reportNames = reportsController.CreateReport(reportParam, PathHelper.TempPath, httpUrl);

        // An empty result list gives an empty name; otherwise only the first file is used, turned
        // into an absolute path and then a client URL.
        string reportName = reportNames.Count > 0 ? reportNames[0] : string.Empty;

        if (reportName.StartsWith("#"))
        {
            return reportName;
        }
        string reportUrl = ResolveClientUrl(Misc.GetAbsolutePath(reportName));
        Loggers.Main.InfoFormat("RevizEdit.aspx, Получили URL отчета: {0}", reportUrl);
        return reportUrl;
    }
    #endregion

    #region Дополнительные страницы

    /// <summary>
    /// The recalculation runs on the cached controller. Returns an empty string on success,
    /// otherwise the exception message.
    /// </summary>
    [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string RecalcDSCalc(string pageId)
    {
        try
        {
            PageId = pageId;
            if (string.IsNullOrEmpty(Link))
                throw new ArgumentException("Не присвоен идентификатор связи");
            if (string.IsNullOrEmpty(PageId))
                throw new ArgumentException("Не присвоен идентификатор страницы");
            
            RevizListController revizListController = SafeCache<RevizListController>.GetObject(PageId);
            revizListController.UpdController.RecalcDSCalc();

            return string.Empty;
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
    }
    #endregion

    /// <summary>
    /// Returns an empty string when the record may be saved, otherwise a message. Example: force
    /// false, SCkLC has rows and CheckDSCalc reports items, so the controller's ErrorMessage is
    /// thrown as ArithmeticException and returned. With force true, or with an empty SCkLC table,
    /// the result is an empty string.
    /// </summary>
    [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string CalcCheck(bool force, string pageId)
    {
        bool cancel;
        try
        {
            PageId = pageId;
            // CheckDSCalc overwrites this value. When it returns true the table has rows, so
            // cancel is false there and only force decides whether the problem is reported.
            cancel = force;
            if (CheckDSCalc(ref cancel))
            {
                if (!cancel && !force)
                {
                    if (string.IsNullOrEmpty(PageId))
                       throw new ArgumentException("Не присвоен идентификатор страницы");

                    RevizListController revizListController = SafeCache<RevizListController>.GetObject(PageId);

                    throw new ArithmeticException(revizListController.UpdController.ErrorMessage);
                }
              }
            return string.Empty;
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
           
    }
}
