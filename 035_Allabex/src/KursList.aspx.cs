/*
 * Serves a page that lists currency rates in a grid for one date, and lets client script change
 * that date and add, edit or delete rates through AjaxPro methods. The date, the currency filter,
 * the refresh flag, the profile key and the view state are all kept in session under keys suffixed
 * with the page id, so several copies of the page in one session stay apart. Page_Load resolves
 * the id, takes the cached KursListController for it, settles the date and calls GetData. The
 * grid's events then bind the resulting DataSet, hide rows of other currencies and restore or save
 * the column layout. The Ajax methods change only session state and data, setting RefreshDs so the
 * next GetData reloads through the controller.
 */
using System;
using System.Data;
using System.Web;
using AjaxPro;
using Infragistics.WebUI.Shared;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.UltraWebGrid;
using Allabex.Core.Data;

using Infragistics.WebUI.UltraWebToolbar;
using Allabex.Core.WebViews.Utils;
using Allabex.Core.WebControls;
using Allabex.Core.Utils;
using Allabex.Revizor.Web.UI.Utils;

using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;
using Allabex.Revizor.Web.UI.Styles;
using Allabex.Revizor.Web.UI;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI.Cache;
using Allabex.Revizor.Web.UI.Scipts;
using Convert=Allabex.Revizor.Web.UI.Utils.Convert;
using Allabex.Revizor.Misc;

[AjaxNamespace("KursList")]
public partial class KursList : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{    
    protected HtmlHead Head1;
    protected KSWebToolbar toolBar;
    protected KSWebDateChooser svalDate;
    protected UltraWebGrid uwgKurs;
    protected Infragistics.WebUI.Misc.WebAsyncRefreshPanel WebAsyncRefreshPanel5;
    protected Infragistics.WebUI.WebDataInput.WebCurrencyEdit currencyBox;
    protected HtmlForm FormListKurs;

    protected System.Web.Profile.DefaultProfile Profile { get { return (System.Web.Profile.DefaultProfile)Context.Profile; } }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }
    
    private string UserName
    {
        // Assumes a ConnectionSettings object was stored in session under "UserSession"; its user
        // name keys the controller's profile load and save.
        get { return ((ConnectionSettings)System.Web.HttpContext.Current.Session["UserSession"]).UserName; }
    }

    public string ProfileKey
    {
        // Yields an empty string, never null, while nothing is stored for this page id.
        get
        {
            object val = Session[string.Format("ProfileKey_{0}", PageId)];
            if (val == null)
            {
                return string.Empty;
            }

            return val.ToString();
        }
        set
        {
            Session[string.Format("ProfileKey_{0}", PageId)] = value;
        }
    }

    #region ViewState

    public string PageId
    {
        // The query string is read first; if reading Request throws, the id last stored by the
        // setter in session is used, which is why SetFilter sets PageId before anything else.
        get
        {
            try
            {
                string id = Request.QueryString["PageId"];
                return (id != null) ? id : "";
            }
            catch (Exception)
            {
                return this.Page.Session["KursList_PageId"] as string;
            }
        }
        set { this.Page.Session["KursList_PageId"] = value; }
    }

    public string Dt1
    {
        get
        {
            string val = (string)this.Page.Session[string.Format("KursList_DT1_{0}", PageId)];
            // Falls back to the static field, which is shared by every instance of the page rather
            // than kept per page id.
            return val ?? m_dt1;
        }
        set { this.Page.Session[string.Format("KursList_DT1_{0}", PageId)] = value; }
    }

    public string Sval
    {
        get { return (string)this.Page.Session[string.Format("KursList_S_VAL_{0}", PageId)]; }
        set { this.Page.Session[string.Format("KursList_S_VAL_{0}", PageId)] = value; }
    }

    public bool RefreshDs
    {
        // A missing entry counts as true, so the first GetData for a new page id loads data in
        // full; for example, on first load the key is absent, GetData calls the controller's
        // GetData and then stores false.
        get { return Session[string.Format("KursList_RefreshDs_{0}", PageId)] == null || (bool)this.Page.Session[string.Format("KursList_RefreshDs_{0}", PageId)]; }
        set { this.Page.Session[string.Format("KursList_RefreshDs_{0}", PageId)] = value; }
    }

    protected override object LoadPageStateFromPersistenceMedium()
    {
        // View state lives in session under the form id plus the page id instead of travelling in
        // the page, so each copy of the page restores its own state.
        return Page.Session[this.Form.ID + "_" + PageId];
    }

    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        // Session.Add replaces any earlier entry under the same key, so only the latest state per
        // form and page id is kept.
        Page.Session.Add(this.Form.ID + "_" + PageId, viewState);
    }
    #endregion

    #region WebForm Designer generated code

    protected override void OnInit(System.EventArgs e)
    {
        InitializeComponent();

        base.OnInit(e);
    }
    
    private void InitializeComponent()
    {
        uwgKurs.InitializeLayout += new InitializeLayoutEventHandler(uwgKurs_InitializeLayout);
        uwgKurs.InitializeRow += new Infragistics.WebUI.UltraWebGrid.InitializeRowEventHandler(uwgKurs_InitializeRow);
        uwgKurs.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(uwgKurs_InitializeDataSource);
    }
    #endregion

    [JavaScriptLoad(new[] { ScriptsAllKey.AjaxClient, ScriptsAllKey.EventHandlers, ScriptsAllKey.XmlHttpRequest, ScriptsAllKey.KursListAsy, ScriptsAllKey.KursList})]
    protected void Page_Load(object sender, EventArgs e)
    {
        // Stops with a logged error and a redirect when the user's data is not filled in, before
        // any session state or controller is touched.
        if (Allabex.Revizor.Misc.User.IsError)
        {
            ErrorHelper.ShowAndLogError(string.Format(
                "Не заполнены пользовательские данные!{0}" +
                "Открытие окна невозможно.{0} {0} {1}", Environment.NewLine, Allabex.Revizor.Misc.User.GetUserInfo()),
                            new ArgumentException("Не заполнены пользовательские данные"));
            Response.Redirect("~/NotFoundUserSettings.aspx");
            Response.End();
            return;
        }

        // Emits the client proxies for the AjaxMethod members, which the registered KursList
        // scripts call.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(KursList));
        Scripts.RegisterAllScripts(Page);

        PageId = Request.QueryString["PageID"];
        if (string.IsNullOrEmpty(PageId))
        {
            throw new ArgumentException("Не присвоен идентификатор страницы");
        }
        // The controller is looked up per page id, so every request and Ajax call for the same id
        // works on the same controller and its data.
        m_controller = SafeCache<KursListController>.GetObject(PageId);
        m_controller.LoadProfile(UserName);


        // An empty val is stored as null so that InitializeRow shows every row.
        Sval = string.IsNullOrEmpty(Request.QueryString["val"]) ? null : Request.QueryString["val"];
        if (string.IsNullOrEmpty(Request.QueryString["date"]))
        {
            // the profile's date opens the list; the date chosen then (SetFilter) stays
            Dt1 = Dt1 ?? m_controller.DCheck.ToShortDateString();
        }
        else
        {
            // A date given in the query string locks the date chooser, so the list stays on that
            // date.
            svalDate.ReadOnly = true;
            svalDate.Enabled = false;
            Dt1 = Request.QueryString["date"];
        }

        GetData();

        // Reached with RefreshDs false after a successful GetData; if GetData failed before
        // resetting the flag, the toolbar is not built.
        if (m_controller.ToolbarController != null && !RefreshDs)
        {
            toolBar.BuildToolbar(m_controller.ToolbarController.Toolbar, true);
        }

        svalDate.Value = Dt1;

        if (!string.IsNullOrEmpty(Request.QueryString["modal"]))
        {
            Title = Misc.PadString(Title);
        }
    }

    private void uwgKurs_InitializeRow(object sender, Infragistics.WebUI.UltraWebGrid.RowEventArgs e)
    {
        // Compares the cell text with the stored filter; with a filter of "A", a row whose S_Val
        // is "B" is hidden but stays in the bound data.
        if (!string.IsNullOrEmpty(Sval) && e.Row.Cells.FromKey("S_Val").Value.ToString() != Sval)
         {
             e.Row.Hidden = true;
         }
    }

	private void uwgKurs_InitializeDataSource(object sender, UltraGridEventArgs e)
	{
        // On the first request Page_Load has already run GetData; only on postbacks is the data
        // fetched here.
        if (IsPostBack) GetData();
        // GetData swallows its errors, so m_dataset may be null and the grid is then left unbound.
        if (m_dataset != null) uwgKurs.DataSource = m_dataset;        
	}

    static string m_dt1;

    DataSet m_dataset;
    private KursListController m_controller;
    
    protected void uwgDictionary_Init(object sender, EventArgs e)
    {
        uwgKurs.InitializeDataSource += new Infragistics.WebUI.UltraWebGrid.InitializeDataSourceEventHandler(uwgKurs_InitializeDataSource);
    }

    protected void uwgKurs_InitializeLayout(object sender, Infragistics.WebUI.UltraWebGrid.LayoutEventArgs e)
    {
        // Relies on m_dataset having been filled, since its first table supplies the column
        // properties.
        GridUtils.LocalizeGrid(uwgKurs);
        WebDictionaryManager.SetDictionaryColumn(uwgKurs, "S_VAL", null, true);
        
		GridUtilits.SetColumnProperties(m_dataset.Tables[0], uwgKurs);
        // The saved layout is applied on the first request and the current one is saved back on
        // postbacks, under a key built from ProfileKey.
        if (!IsPostBack)
        {
            GridUtilits.LoadProfile(uwgKurs, this.ProfileKey, PageId);
        }
        else
        {
            GridUtils.SaveProfile(uwgKurs, string.Format("GRID_{0}", ProfileKey));
        }
        currencyBox.NumberFormat = CurrencyFormat.GetFormat;
        // SUMMA cells get the currency editor whose number format was just taken from
        // CurrencyFormat.
        GridUtilits.SetColumnToCurrency((UltraWebGrid) sender, "SUMMA", currencyBox);        
    }

    public void GetData() 
    {
        try
        {

            if (string.IsNullOrEmpty(PageId))
            {
                throw new ArgumentException("Не присвоен идентификатор страницы");
            }

            m_controller = SafeCache<KursListController>.GetObject(PageId);
            // The date string from session is converted and handed to the controller before the
            // profile is saved and the data is fetched.
            m_controller.PrepareArgs(Convert.ConvertStringToDate(Dt1));
            m_controller.SaveProfile(UserName);
            // A full reload happens only when the flag is set; clearing it afterwards lets later
            // calls reuse the controller's data through Get. If the reload throws, the flag stays
            // true and the next call tries again.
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
        catch(Exception ex)
        {
            // Errors are logged and not rethrown, leaving m_dataset as it was.
            Allabex.Core.Logging.Loggers.Main.Error("Ошибка вызова функции InitializeDataSource", ex);
        }
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void SetFilter(string pageId, string dt1)
    {
        try
        {
            // The date goes under the page id of the copy of the page that sets it.
            PageId = pageId;
            Dt1 = dt1;
            RefreshDs = true;
        }
        catch (Exception ex)
        {
            // Failures are only logged, so the client gets no error from this call.
            Allabex.Core.Logging.Loggers.Main.Error(string.Format("Ошибка при установки параметров Dt1:[{0}]", Dt1), ex);
        }
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void SaveParams(string kurslink, string dt1, string val, string summa)
    {
        try
        {
            GetData();
            // the rate shown is of another date (or the currency has none): the rate of the chosen date is a new one of its currency
            DataRow shown = string.IsNullOrEmpty(kurslink) ? null : m_controller.Data.DataSet.Tables[0].Rows.Find(int.Parse(kurslink));
            if (shown != null && (shown.IsNull("DT") || (DateTime)shown["DT"] != Convert.ConvertStringToDate(dt1)))
            {
                val = shown["S_VAL"].ToString();
                kurslink = string.Empty;
            }
            // Set before the save so the next GetData reloads the changed rows.
            RefreshDs = true;
            // No link plus a non-zero amount adds a row; an empty or "0" amount with a link
            // deletes that rate; any other amount edits SUMMA of the linked rate.
            if (string.IsNullOrEmpty(kurslink) && !string.IsNullOrEmpty(summa) && summa != "0")
            {
                m_controller.UpdController.Add();
                m_controller.UpdController.Row["S_VAL"] = val;
                m_controller.UpdController.Row["DT"] = Convert.ConvertStringToDate(dt1);
                // Dots become commas before parsing, so the parse expects the current culture to
                // use a comma as its decimal separator, e.g. "12.5" becomes "12,5".
                m_controller.UpdController.Row["SUMMA"] = double.Parse(summa.Replace('.', ','));
                m_controller.UpdController.Save();
            }
            else
            {
                if ((string.IsNullOrEmpty(summa) || summa == "0") && kurslink != "")
                {
                    m_controller.UpdController.Delete(int.Parse(kurslink));
                }
                else
                {
                    if (summa != "0")
                    {
                        m_controller.UpdController.Edit(int.Parse(kurslink));
                        m_controller.UpdController.ChangeValue("SUMMA", double.Parse(summa.Replace('.', ',')));
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Allabex.Core.Logging.Loggers.Main.Error(
                string.Format("Ошибка при установки параметров:>[{0}][{1}]", Dt1, val), ex);
            // Unlike SetFilter, the error is rethrown after logging so the Ajax caller sees the
            // failure.
            throw;
        }
    }
}
