/*
 * Runs the edit form for one record held by an InfoUpdController, taken from the
 * InfoListController cached in SafeCache under the page id and mirrored into the session.
 * Page_Load reads orglink, infolink, PageId and FormUpdInfoSame from the query string and calls
 * GetData. If the controller has no current row, it starts an add or edit, then binds the
 * dictionary pickers to the first table of the edit DataSet and fills the date, sum, currency and
 * content fields from Controller.Row. Each picker's ValueChanged handler writes the chosen code
 * into Controller.Row, and the grid lists the T_SINFO_SPROP child rows. The AjaxPro methods
 * OnUnload and OnApply get the page id and an array of field values from the page's script, write
 * them into the row, then save, cancel or apply and store the controller back in the cache.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using AjaxPro;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Core.DomainObjects;
using Allabex.Revizor.DomainControllers;
using Allabex.Core.WebResources;
using Allabex.Revizor.Web.UI.Cache;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;
using Allabex.Core.Logging;
using Allabex.Core.WebControls;
using System.Web.Caching;
using Allabex.Revizor.Web.UI.Scipts;
using Convert = Allabex.Revizor.Web.UI.Utils.Convert;
using DateTime = System.DateTime;
using Allabex.Revizor.Web.UI.Styles;
using Infragistics.WebUI.UltraWebGrid;
using DataTable = System.Data.DataTable;
using Allabex.Core;

public partial class FormUpdInfo : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Set from the controller's DSEdit in GetData and again in Page_Load after any add or edit, so
    /// the pickers bind to the DataSet as it is after that call.
    /// </summary>
    public DataSet m_dataSet;

    /// <summary>
    /// Идентификатор страницы
    /// </summary>
    public string PageId
    {
        get
        {
            try
            {
                // Page.Request throws HttpException when the page is not running a normal request,
                // such as inside the AjaxPro methods below. In that case the value those methods
                // set from the page's script is read from the session. When a request exists but
                // has no PageId, the result is an empty string, not the session value.
                var pageid = Request.QueryString["PageId"];
                return pageid ?? "";
            }
            catch (Exception)
            {
                return this.Page.Session["InfoList_PageId"] as string;
            }

        }
        // Only the session is written, so during a normal request the getter still returns the
        // query string value and not the one set here.
        set { this.Page.Session["InfoList_PageId"] = value; }
    }

    /// <summary>
    /// Held only in the session and null when unset. A non-empty value makes Page_Load parse it as
    /// an int and pass it as the third argument of AddOrEdit.
    /// </summary>
    public string Same
    {
        get
        {
            var same = this.Page.Session["same"] as string;
            return same;
        }
        set { this.Page.Session["same"] = value; }
    }

    public string InfoLink
    {
        get
        {
            var infolink = this.Page.Session["InfoLink"] as string;
            // A missing infolink parameter stores null, and this getter then returns "0".
            // Page_Load's emptiness check therefore passes and the record opens with link 0; only
            // an empty string that was stored fails the check.
            return infolink ?? "0";
        }
        set { this.Page.Session["InfoLink"] = value; }
    }

    public string orglink
    {
        get
        {
            // Same pattern as PageId: the query string while a request exists, otherwise the
            // session value.
            try
            {
                var orglink = Request.QueryString["orglink"];
                return orglink ?? "";
            }
            catch (Exception)
            {
                return this.Page.Session["orglink"] as string;
            }

        }
        set { this.Page.Session["orglink"] = value; }
    }

    /// <summary>
    /// Контроллер
    /// </summary>
    public InfoUpdController Controller
    {
        get
        {
            // Null until GetData copies UpdController from the cached list controller into the
            // session. OnUnload sets it back to null.
            return (InfoUpdController)this.Page.Session["FormUpdInfo_InfoUpdController"];
        }
        set { this.Page.Session["FormUpdInfo_InfoUpdController"] = value; }
    }

    /// <summary>
    /// Лист контроллер
    /// </summary>
    public InfoListController ListController
    {
        get
        {
            return (InfoListController)this.Page.Session["FormUpdInfo_InfoListController"];
        }
        set { this.Page.Session["FormUpdInfo_InfoListController"] = value; }
    }

    #region Хранение ViewState в сессии
    /// <summary>
    /// Хранение ViewState в сессии
    /// </summary>
    protected override object LoadPageStateFromPersistenceMedium()
    {
        // ViewState is kept in the session under the form's ID and the page id rather than in
        // the page, so each page instance in the same session uses its own slot.
        return Page.Session[Form.ID + "_" + PageId];
    }

    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        // Session.Add replaces any value already stored under the key, so each save overwrites the
        // previous ViewState for this form and page id.
        Page.Session.Add(Form.ID + "_" + PageId, viewState);
    }
    #endregion

    #region Web Form Designer generated code

    protected override void OnInit(EventArgs e)
    {
        // CODEGEN: This call is required by the ASP.NET Web Form Designer.
        InitializeComponent();

        // InitializeComponent runs first so the grid's events are wired before the base class
        // raises Init.
        base.OnInit(e);
    }

    #region OnInit

    /// <summary>
    ///		Required method for Designer support - do not modify
    ///		the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.uwgDocProp.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(this.uwgDocProp_InitializeDataSource);
        this.uwgDocProp.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(this.uwgDocProp_InitializeLayout);
    }

    #endregion

    #endregion

    [JavaScriptLoad(ScriptsAllKey.jquery_main, 
        ScriptsAllKey.jquery_ui,
        ScriptsAllKey.jquery_ExportEx,
        ScriptsAllKey.common,
        ScriptsAllKey.timepicker_addon_js)]
    protected void Page_Load(object sender, EventArgs e)
    {
        // Registers this class with AjaxPro so the page's script can call OnUnload and OnApply.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(FormUpdInfo));

        var scriptType = this.GetType();

        // The key check lets the stylesheet link be registered only once per page.
        if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
        {
            Page.ClientScript.RegisterClientScriptBlock(scriptType, "jquery_style", string.Format("<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery", "css", true)));
        }      

        Allabex.Revizor.Web.UI.Utils.Scripts.RegisterAllScripts(this.Page);

        #region ПОЛУЧАЕМ ПАРАМЕТРЫ ИЗ JS

        // Stored in the session through the property setter, where later code running without a
        // request can read it.
        this.orglink = Request.QueryString["orglink"];
        if (string.IsNullOrEmpty(orglink))
        {
            throw new ArgumentException("Не присвоен идентификатор организации");
        }

        this.InfoLink = Request.QueryString["infolink"];
        if (string.IsNullOrEmpty(InfoLink))
        {
            throw new ArgumentException("Не присвоен идентификатор связи");
        }

        // ASP.NET query string keys are case-insensitive, so "PageID" here and "PageId" in the
        // getter name the same parameter.
        this.PageId = Request.QueryString["PageID"];
        if (string.IsNullOrEmpty(PageId))
        {
            throw new ArgumentException("Не присвоен идентификатор страницы");
        }

        // Признак добавления документа в сопоставление
        this.Same = Request.QueryString["FormUpdInfoSame"];
     

        #endregion

        // GetData logs failures and does not throw, so if the cache lookup fails Controller keeps
        // whatever the session already holds. If that is null, the next line throws
        // NullReferenceException.
        GetData();

        // No current row means no add or edit has begun for this page. For example, infolink=0
        // with no FormUpdInfoSame adds " - добавление" to the title and calls AddOrEdit(0, 0).
        // With FormUpdInfoSame the suffix is always added. int.Parse throws FormatException on
        // non-numeric values.
        if (Controller.Row == null)
        {
            if (string.IsNullOrEmpty(this.Same))
            {
                if (int.Parse(InfoLink) == 0)
                {
                    this.Page.Title += "- добавление";
                }

                Controller.AddOrEdit(int.Parse(InfoLink), 0);
            }
            else
            {
                this.Page.Title += "- добавление";
                Controller.AddOrEdit(int.Parse(InfoLink), 0, int.Parse(Same));
            }
        }

        this.Title = Misc.PadString(Title);
        this.m_dataSet = Controller.DSEdit;    

        dictSOrgp.Code = "DICTIONARY_SORG";
        dictSOrgp.DataSource = m_dataSet.Tables[0];
        dictSOrgp.DataSourceFieldLinks = "S_ORGP";
        dictSOrgp.ValueChanged += dictSOrgp_ValueChanged;
        dictSOrgp.DataBind();

        // Defaults the receiving organization to orglink before dictSOrgc binds, so the picker
        // shows it. For example, orglink=15 with S_ORGC null stores 15, while orglink=0 leaves it
        // null.
        if (m_dataSet.Tables[0].Rows[0].IsNull("S_ORGC") && (int.Parse(this.orglink) != 0))
        {
            m_dataSet.Tables[0].Rows[0]["S_ORGC"] = int.Parse(this.orglink);
        }
       
        dictSOrgc.Code = "DICTIONARY_SORG";
        dictSOrgc.DataSource = m_dataSet.Tables[0];
        dictSOrgc.DataSourceFieldLinks = "S_ORGC";
        // The receiving picker is limited by the controller's WhereArgs, and the next picker is
        // limited to organizations of type R.
        dictSOrgc.WhereArgs = Controller.OrgCWhereArgs;
        dictSOrgc.ValueChanged += dictSOrgc_ValueChanged;
        dictSOrgc.DataBind();

        dictSOrgr.Code = "DICTIONARY_SORG";
        dictSOrgr.DataSource = m_dataSet.Tables[0];
        dictSOrgr.DataSourceFieldLinks = "S_ORGR";
        dictSOrgr.WhereArgs = SORGListController.GetTypeOrgWhereArgs(TypeOrg.R);
        dictSOrgr.ValueChanged += dictSOrgr_ValueChanged;
        dictSOrgr.DataBind();

        dictSInfo.Code = "DICTIONARY_SINFO";
        dictSInfo.DataSource = m_dataSet.Tables[0];
        dictSInfo.DataSourceFieldLinks = "S_INFO";
        dictSInfo.ValueChanged += dictSInfo_ValueChanged;
        dictSInfo.DataBind();

        dictSNar.Code = "DICTIONARY_SNAR";
        dictSNar.DataSource = m_dataSet.Tables[0];
        dictSNar.DataSourceFieldLinks = "S_NAR";
        dictSNar.ValueChanged += dictSNar_ValueChanged;
        dictSNar.DataBind();

        dictSPerson.Code = "DICTIONARY_SPERSON";
        dictSPerson.DataSource = m_dataSet.Tables[0];
        dictSPerson.DataSourceFieldLinks = "S_PERSON";
        dictSPerson.ValueChanged += dictSPerson_ValueChanged;
        dictSPerson.DataBind();

        // These fields read from Controller.Row rather than from m_dataSet.Tables[0]. InitEx
        // receives the date and sum controls before sumValControl binds.
        dbDT.Value = Controller.Row["DT"];
        cbSumma.NumberFormat = CurrencyFormat.GetFormat;
        cbSumma.Value = Controller.Row["Summa"]; 

        sumValControl.Val = Controller.Row["S_VAL"]; 
        sumValControl.SummVal = Controller.Row["SUMMAVAL"];

        sumValControl.InitEx(dbDT, cbSumma);

        sumValControl.DataBind();

        // DBNull.ToString() returns an empty string, so a null CONTENT shows an empty box.
        ebContent.Text = Controller.Row["CONTENT"].ToString();

    }

    /// <summary>
    /// Получить контроллер и данные
    /// </summary>
    public void GetData()
    {
        try
        {
            // PageId is reread from the query string only on the first load. HttpException, raised
            // when Request is unavailable, is ignored.
            if (!this.Page.IsPostBack)
            {
                try
                {
                    PageId = Request.QueryString["PageID"];
                }
                catch (HttpException) { }
            }

            // This exception is caught below and only logged, so a missing page id leaves the
            // controller properties unchanged.
            if (string.IsNullOrEmpty(PageId))
            {
                throw new ArgumentException("Не присвоен идентификатор страницы");
            }

            // The list controller is taken from the cache, and the edit controller and DataSet are
            // derived from its UpdController.
            this.ListController = SafeCache<InfoListController>.GetObject(PageId);
            this.Controller = this.ListController.UpdController;
            this.m_dataSet = ListController.UpdController.DSEdit;
        }
        catch (Exception exp)
        {
            Loggers.Main.Error("Не возможно получить данные", exp);
        }
    }

    private void uwgDocProp_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        // Without a controller or DSEdit the grid is given no data source.
        if (this.Controller != null && this.Controller.DSEdit != null)
        {
            uwgDocProp.DataSource = this.Controller.DSEdit.Tables["T_SINFO_SPROP"];      
        }
    }

    private void uwgDocProp_InitializeLayout(object sender, LayoutEventArgs e)
    {
        // Earlier sorting is cleared so ORD ends up as the only sorted column.
        this.uwgDocProp.DisplayLayout.Bands[0].SortedColumns.Clear();

        // S_PROP becomes a dictionary column whose lookup shows the CODE, NAME and TYPE fields.
        WebDictionaryManager.SetDictionaryColumn(this.uwgDocProp, this.uwgDocProp.Bands[0].Columns.FromKey("S_PROP"),
                                                          null, false, "CODE", "NAME", "TYPE");

        this.uwgDocProp.DisplayLayout.Bands[0].Columns.FromKey("ORD").SortIndicator = SortIndicator.Ascending;
        this.uwgDocProp.DisplayLayout.Bands[0].SortedColumns.Add(this.uwgDocProp.DisplayLayout.Bands[0].Columns.FromKey("ORD"));

        DictionaryListController refCntrlr = WebDictionaryManager.GetRefController(this.uwgDocProp.DisplayLayout.Bands[0].Columns.FromKey("S_PROP")) as DictionaryListController;
        if (refCntrlr != null)
        {
            refCntrlr.Action = SelectListAction.UpdInfo;
            // The S_PROP values of the current row's T_SINFO_SPROP child rows, collected by
            // DataUtils.GetLinks, are passed to the dictionary controller as its Links.
            var list = DataUtils.GetLinks(this.Controller.Row.GetChildRows("T_SINFO_SPROP"), "S_PROP");
            refCntrlr.Links = list;
        }

        GridUtilits.SetColumnProperties(this.Controller.DSEdit.Tables["T_SINFO_SPROP"], uwgDocProp);

        // S_PROP_TYPE shows its values as a list built from the CalcType enum.
        GridUtilits.SetColumnEnumList(uwgDocProp,"S_PROP_TYPE",typeof(CalcType));

        // VAL is set to allow updates.
        this.uwgDocProp.Columns.FromKey("VAL").AllowUpdate = AllowUpdate.Yes;
    }

    /// <summary>
    ///  Организация плательщик
    /// </summary>
    void dictSOrgp_ValueChanged(string[] value)
    {
        // Each picker handler parses the first selected value as an int into the session-held row.
        // An empty array throws IndexOutOfRangeException and non-numeric text throws
        // FormatException.
        Controller.Row["S_ORGP"] = int.Parse(value[0]);
    }

    /// <summary>
    /// Организация получатель
    /// </summary>
    void dictSOrgc_ValueChanged(string[] value)
    {
        Controller.Row["S_ORGC"] = int.Parse(value[0]);
    }

    /// <summary>
    /// Организация методически руководит
    /// </summary>
    void dictSOrgr_ValueChanged(string[] value)
    {
        Controller.Row["S_ORGR"] = int.Parse(value[0]);
    }

    void dictSInfo_ValueChanged(string[] value)
    {
        Controller.Row["S_INFO"] = int.Parse(value[0]);
    }


    void dictSNar_ValueChanged(string[] value)
    {
        Controller.Row["S_NAR"] = int.Parse(value[0]);
    }


    void dictSPerson_ValueChanged(string[] value)
    {
        // DataTable column lookup falls back to a case-insensitive match, so this writes the
        // S_PERSON column the picker is bound to.
        Controller.Row["S_Person"] = int.Parse(value[0]);
    }

    /// <summary>
    /// Обработка события OnUnload
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void OnUnload(bool oEvent, string[] arr, string pageId)
    {
        try
        {
            // Stored in the session so that the PageId getter, which cannot read Request here,
            // returns it.
            PageId = pageId;
            // InfoLink comes from the session value Page_Load stored.
            if (string.IsNullOrEmpty(this.InfoLink))
            {
                throw new ArgumentException("Не присвоен идентификатор связи");
            }

            if (string.IsNullOrEmpty(PageId))
            {
                throw new ArgumentException("Не присвоен идентификатор страницы");
            }

            // PageId here is the one the page's script passed, as Request is unavailable in an
            // AjaxPro call. The controller is read from the cache, not from the session.
            this.ListController = SafeCache<InfoListController>.GetObject(PageId);

            // true saves and false cancels. The array holds date, sum, content, currency sum and
            // currency code at indexes 0 to 4. A currency code of "0" leaves S_VAL unchanged, and
            // both sums are parsed with the currency number format.
            if (oEvent)
            {
                ListController.UpdController.Row["DT"] = Convert.ConvertStringToDate(arr[0]);
                ListController.UpdController.Row["Summa"] = Double.Parse(arr[1], CurrencyFormat.GetFormat);
                ListController.UpdController.Row["CONTENT"] = arr[2];
                ListController.UpdController.Row["SUMMAVAL"] = Double.Parse(arr[3], CurrencyFormat.GetFormat);
                               
                if (arr[4] != "0")
                {
                    ListController.UpdController.Row["S_VAL"] = int.Parse(arr[4]);
                }

                ListController.UpdController.Save();
            }
            else
            {
                ListController.UpdController.Cancel();
            }

            // The edited controller goes back into the cache. Clearing the session references
            // makes the next GetData read it again from the cache.
            SafeCache<InfoListController>.SaveObject(PageId, ListController);
            this.Controller = null;
            this.ListController = null;
        }
        catch (Exception exp)
        {
            // Every failure is logged and passed on to the client call.
            Loggers.Main.Error("Ошибка при обработке транзакции ", exp);
            throw;
        }
    }

    /// <summary>
    /// Обработка события OnApply
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void OnApply(string[] arr, string pageId)
    {
        try
        {
            PageId = pageId;
            if (string.IsNullOrEmpty(InfoLink))
            {
                throw new ArgumentException("Не присвоен идентификатор связи");
            }

            if (string.IsNullOrEmpty(PageId))
            {
                throw new ArgumentException("Не присвоен идентификатор страницы");
            }
            // Unlike OnUnload, only date, sum and content are written, Apply is called instead of
            // Save, and the session references are kept.
            this.ListController = SafeCache<InfoListController>.GetObject(PageId);

            ListController.UpdController.Row["DT"] = Convert.ConvertStringToDate(arr[0]);
            ListController.UpdController.Row["Summa"] = Double.Parse(arr[1], CurrencyFormat.GetFormat);
            ListController.UpdController.Row["CONTENT"] = arr[2];

            ListController.UpdController.Apply();
            SafeCache<InfoListController>.SaveObject(PageId, ListController);
        }
        catch (Exception exp)
        {
            Loggers.Main.Error("Ошибка при обработке транзакции ", exp);
            throw;
        }
    }

}
