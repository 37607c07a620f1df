using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Allabex.Core.Logging;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Reports.Web;
using Allabex.Revizor.Web.UI.Controls;
using AjaxPro;

[AjaxNamespace("Plugins_Reports_FormReport")]
public partial class Plugins_Reports_FormReport : PageFormParams, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Сохраненный в сессии объект Формы отчета.
    /// </summary>
    public WebProductReport REPORTWEB
    {
        get
        {
            // Each page instance keeps its own report object under a key suffixed with PageId, so
            // two open report tabs in one session do not overwrite each other.
            return this.Session[string.Format("REPORTWEB_{0}", this.PageId)] as WebProductReport;
        }
        set
        {
            this.Session[string.Format("REPORTWEB_{0}", this.PageId)] = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Получаем параметры из запроса.
        string link = string.Empty;
        string code = string.Empty;
        if (!string.IsNullOrEmpty(Request.QueryString[Allabex.Revizor.Misc.Constants.LinkName]))
            link = Request.QueryString[Allabex.Revizor.Misc.Constants.LinkName];
        if (!string.IsNullOrEmpty(Request.QueryString["CODE"]))
            code = Request.QueryString["CODE"];

        string title = string.Empty;
        if (!string.IsNullOrEmpty(Request.QueryString["TITLE"]))
            title = Request.QueryString["TITLE"];
        
        PageId = Request.QueryString["PageID"];

        // With no link in the query string the page renders nothing and does not redirect; a
        // non-numeric link makes Convert.ToInt32 throw below.
        if (string.IsNullOrEmpty(link))
            return;
        int linkVar = Convert.ToInt32(link);


        Loggers.Main.InfoFormat("FormReport.aspx, Начинаем получение параметров формы отчета, линк отчета {0}", link);

        AbstractFactoryReport factory = new ReportFactoryWeb();
        WebProductReport WebReport = factory.CreateProductReport() as WebProductReport;
        FormParameters pars = WebReport.CreateFormParams(linkVar, code, title, 0, "") as FormParameters;

        // When the factory cannot build a form the page stays put without storing anything in the
        // session or redirecting.
        if (pars == null)
        {
            Loggers.Main.InfoFormat("FormReport.aspx, Форма отчета не построена.", link);
            return; 
        }


        // Форма параметров на страницу
        WebFormParams wfp = new WebFormParams()
        {
            FormParams = pars,
            Name = "FormReport_" + WebReport.RC.VarCode,
            Caption = title,
            ClientOKClick = "SetParameters(CreateReport); return false;",
            Utils = typeof(Plugins_Reports_FormReport),
            Dialog = false,
            Tag = Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll","loading", "gif"),
            AfterGenerate = WebReport.AfterGenerateFormParameters
        } as WebFormParams;

        // Both session entries must be written before the redirect, because the shared parameters
        // page and the AJAX calls read them back under the same PageId.
        this.Session[string.Format(Constants.SessionKeyFormat, this.PageId)] = wfp;
        this.REPORTWEB = WebReport;

        // Strips the file name and then one more folder, so a path ending in
        // Plugins/Reports/FormReport.aspx yields the part up to Plugins, and the target
        // becomes Plugins/Misc/FormParams.aspx (the report's parameter form).
        string currentLocation = Request.Path.Substring(0, Request.Path.LastIndexOf('/'));
        currentLocation = currentLocation.Substring(0, currentLocation.LastIndexOf('/'));

        string redirectLocation = string.Format("{0}/Misc/FormParams.aspx?PageId={1}",
            currentLocation, this.PageId);
        Loggers.Main.InfoFormat("FormReport.aspx, Закончили получение параметров формы отчета, выполняем редирект, {0}", redirectLocation);

        Response.Redirect(redirectLocation);
    }

    /// <summary>
    /// Регистрируем страницу для AjaxPro
    /// </summary>
    /// <param name="e"></param>
    protected override void OnInit(EventArgs e)
    {
        // Registration is done in PreLoad so the AJAX proxies for both this page and the base
        // parameter page are in place before Page_Load redirects.
        this.Page.PreLoad += Page_PreLoad;
        base.OnInit(e);
    }

    private void Page_PreLoad(object sender, EventArgs e)
    {
        Utility.RegisterTypeForAjax(typeof(Plugins_Reports_FormReport));
        Utility.RegisterTypeForAjax(typeof(PageFormParams));
    }


    /// <summary>
    /// Регистрация справочника для вызова по Ajax
    /// </summary>
    /// <param name="id">Идентификатор справочника</param>
    /// <param name="paramName">Имя параметра отчета</param>
    /// <param name="keys">Ключи полей условий</param>
    /// <param name="values">Значения полей условий</param>
    /// <param name="conditions">Типы полей условий</param>
    /// <param name="types">Типы полей условий</param>
    /// <param name="texts">Значения полей условий</param>
    /// <param name="pageID">Идентификатор страницы</param>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void PrepareDLC(string id, string paramName, string[] keys, object[] values, string[] conditions, string[] types, string[] texts, string pageID)
    {
        string key = id + pageID;
        Allabex.Revizor.DomainControllers.DictionaryListController dlc = Allabex.Revizor.Web.UI.Cache.SafeCache<Allabex.Revizor.DomainControllers.DictionaryListController>.GetObject(key);
        // The dictionary controller must already have been cached under id plus pageID; otherwise
        // the call fails.
        if (dlc == null) throw new ArgumentException("Нет данных");

        // Получаем объект параметров фильтрации из сессии
        UpdateParameters(keys, values, conditions, types, texts, pageID);
        
        // Обновим параметры и получим объект с условиями для запроса
        REPORTWEB.RC.UpdateReportParameters(PARS);
        dlc.SetPropertyFromWhereArgs(REPORTWEB.RC.GetOtborWhereArgs(paramName));

        // Saving back under the same key lets the next dictionary request see the updated
        // conditions.
        Allabex.Revizor.Web.UI.Cache.SafeCache<Allabex.Revizor.DomainControllers.DictionaryListController>.SaveObject(id + pageID, dlc);
    }
}
