/*
 * Implements the server side of an organisation editing page. The page's view state is kept in
 * session, and so are the edited data set, the region and norm list controllers and the selected
 * history row, all keyed by page id. On the first request Page_Load fills the text fields and the
 * dictionary pickers from the controller's current row. The grids get their data and column layout
 * through handlers wired up in OnInit. The client script created in OnPreRender then makes AJAX
 * calls back into the page to edit history rows, link departments to regions and norms, pick
 * employees, save grid layouts, and save, apply or cancel the edit; those methods change the same
 * session-held data set that the next save commits.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;

using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.WebCombo;
using Infragistics.WebUI.WebDataInput;
using Allabex.Core.WebControls;
using Allabex.Core.Logging;
using Allabex.Core.Views;
using Allabex.Revizor.Misc;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Web.UI;
using Allabex.Revizor.Web.UI.Scipts;
using Infragistics.WebUI.UltraWebTab;
using Allabex.Core.Data;
using Allabex.Core.WebViews.Utils;
using Infragistics.WebUI.WebSchedule;
using Infragistics.WebUI.UltraWebToolbar;
using Allabex.Revizor.Web.UI.Cache;
using Infragistics.WebUI.WebDropDown;
using AjaxPro;
using Allabex.Core.WebResources;
using Allabex.Core.DomainObjects.Settings;
using System.Drawing;
using Convert = System.Convert;

[AjaxNamespace("Module_Dictionary_EditSorg")]
public partial class Module_Dictionary_EditSorg : PageDictionaryEdit
{
    #region name_constant

    /// <summary>
    /// Control ids of the three grids inside the tab control. InitializeComponent uses them to find
    /// the grids, and they are also substituted into ProfileKey, so saved and reloaded grid
    /// settings land under the same key.
    /// </summary>
    private const string m_uwghist = "uwgHist";
    private const string m_uwgregion = "uwgRegion";
    private const string m_uwgrnorm = "uwgRNorm";

    #endregion

    #region Profile
    protected new DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)Context.Profile;
        }
    }
    #endregion

    #region ApplicationInstance
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)Context.ApplicationInstance;
        }
    }
    #endregion

    #region RegionDLC

    /// <summary>
    /// Region list controller shared through session under a fixed key that is the same for every
    /// page id. PrepareDLC builds the identical key "ListController_" + "DICTIONARY_SREGION", so
    /// this property and PrepareDLC address the same session slot.
    /// </summary>
    private DictionaryListController RegionDLC
    {
        get
        {
            string sessionKey = string.Format("ListController_DICTIONARY_SREGION");
            return (DictionaryListController)Page.Session[sessionKey];
        }
        set
        {
            string sessionKey = string.Format("ListController_DICTIONARY_SREGION");
            Page.Session[sessionKey] = value;
        }
    }

    #endregion
    #region RNormDLC

    /// <summary>
    /// Norm list controller, held in session under the fixed key that PrepareDLC builds for
    /// "DICTIONARY_SRNORM".
    /// </summary>
    private DictionaryListController RNormDLC
    {
        get
        {
            string sessionKey = string.Format("ListController_DICTIONARY_SRNORM");
            return (DictionaryListController)Page.Session[sessionKey];
        }
        set
        {
            string sessionKey = string.Format("ListController_DICTIONARY_SRNORM");
            Page.Session[sessionKey] = value;
        }
    }

    #endregion

    /// <summary>
    /// The history row last picked in the history grid, kept per page id. GetHistInfo sets it,
    /// Page_Load reads it, and SaveCommit and CancelCommit reset it to null.
    /// </summary>
    private DataRow HistRow
    {
        get
        {
            DataRow result = Page.Session["OrgHistRow" + PageId] as DataRow;
            // a row left by an earlier editor (not closed by ОК or Отмена) is of another organisation's data set
            return result != null && result.Table == Controller.DSEdit.Tables["ORG_HIST"] ? result : null;
        }
        set
        {
            Page.Session["OrgHistRow" + PageId] = value;
        }
    }


    /// <summary>
    /// View state is read from session instead of from the rendered page, keyed by the PageId query
    /// value. It must use exactly the same key as SavePageStateToPersistenceMedium, or postbacks
    /// would find no state.
    /// </summary>
    protected override object LoadPageStateFromPersistenceMedium()
    {
        string key = string.Format("DICTIONARY_SORG{0}", Request.QueryString["PageId"]);
        return Session[key];
    }

    /// <summary>
    /// Stores the view state in session under "DICTIONARY_SORG" followed by the page id, so two
    /// editor windows with different ids keep separate state.
    /// </summary>
    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        string key = string.Format("DICTIONARY_SORG{0}", Request.QueryString["PageId"]); 
        Session.Add(key, viewState);
    }

    /// <summary>
    /// Emits a script block that creates the client dialog object oOrg from GetBaseArgs(). The
    /// client handlers named in Page_Load, such as oOrg.dictPerson_OnClick(), depend on that
    /// object.
    /// </summary>
    protected override void OnPreRender(EventArgs e)
    {
        Type scriptKey = this.GetType();

        ClientScriptManager clientScript = this.Page.ClientScript;

        if (!clientScript.IsClientScriptBlockRegistered(scriptKey, this.ClientID + "_Init"))
        {
            string argum = GetBaseArgs();
            this.Page.ClientScript.RegisterClientScriptBlock(scriptKey, this.ClientID + "_init", string.Format(@"<script type=""text/javascript"">var oOrg = new DialogSOrg({0});</script>", argum));
        }
        base.OnPreRender(e);
    }

    [JavaScriptLoad(ScriptsAllKey.Main, ScriptsAllKey.SortedGridScript, ScriptsAllKey.CommentToolTip,
        ScriptsAllKey.GridUtils, ScriptsAllKey.Grid, ScriptsAllKey.CalendarDataInput, ScriptsAllKey.DateChooser,
        ScriptsAllKey.DictionaryControl)]
    protected void Page_Load(object sender, EventArgs e)
    {
        // Registers this page type and its base type with AjaxPro, so the client can call the
        // methods marked AjaxMethod here and in PageDictionaryEdit.
        Utility.RegisterTypeForAjax(typeof(Module_Dictionary_EditSorg));
        Utility.RegisterTypeForAjax(typeof(PageDictionaryEdit));

        if (!this.Page.ClientScript.IsClientScriptBlockRegistered("GridUtils"))
            this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "GridUtils",
                string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>",
                    WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "GridUtils", "js")));

        // Scripts.RegisterAllScripts(this.Page) registers the page's scripts.
        Scripts.RegisterAllScripts(this.Page);

        // The page id is taken from the query string only on the first request; on postbacks it is
        // kept from the earlier request.
        if (!Page.IsPostBack)
        {
            PageId = Request.QueryString["PageId"];
        }

        // PageId has to be assigned before the base load runs, since the base and Controller work
        // per page id; Controller.Row is used right after this call.
        base.OnLoad(sender, e);
        Page.Title = this.GetTitle();
        // Yields the string "EditSORG_{0}2". The {0} placeholder is later filled with a grid id,
        // for example m_uwghist, and wrapped as "GRID_{0}" when grid settings are saved and
        // loaded.
        this.ProfileKey = "EditSORG_{0}" + 2;

        DataRow sorgRow = Controller.Row;

        // Everything below binds initial values and runs once per page instance; later changes
        // reach the server through the AJAX methods.
        if (!Page.IsPostBack)
        {
            // The region list is filtered by the organisation's S_REGION. When that field is
            // DBNull, the current user's region is used instead.
            RegionDLC = PrepareRegionDLC(!Controller.Row.IsNull("S_REGION")
                                             ? Convert.ToInt32(Controller.Row["S_REGION"])
                                             : Allabex.Revizor.Misc.User.Region);
            RNormDLC = PrepareDLC("DICTIONARY_SRNORM");
            RNormDLC.GetData();

            //Основная информация
            ((WebTextEdit)uwtSOrg.FindControl("CODE")).Value = sorgRow["CODE"];
            ((WebTextEdit)uwtSOrg.FindControl("INN")).Value = sorgRow["INN"];
            ((WebTextEdit)uwtSOrg.FindControl("KPP")).Value = sorgRow["KPP"];
            ((WebTextEdit)uwtSOrg.FindControl("NAME")).Value = sorgRow["NAME"];
            ((WebTextEdit)uwtSOrg.FindControl("SNAME")).Value = sorgRow["SNAME"];
            ((WebTextEdit)uwtSOrg.FindControl("ABBR")).Value = sorgRow["ABBR"];
            ((WebTextEdit)uwtSOrg.FindControl("OGRN")).Value = sorgRow["OGRN"];
            ((WebTextEdit)uwtSOrg.FindControl("OKPO")).Value = sorgRow["OKPO"];

            // Departments allow multiple selection and are stored as child rows of the
            // T_SOTDEL_SORG relation. The extra object gets a copy of that table, so changes made
            // inside the picker do not touch the edited data set directly.
            DictionaryControl dictOtdel = (DictionaryControl)uwtSOrg.FindControl("DictionaryControl_SOTDEL");

            dictOtdel.Action = SelectListAction.Multi;
            dictOtdel.DataSource = Controller.Row;
            dictOtdel.DataSourceFieldLinks = "S_OTDEL";
            dictOtdel.Relation = "T_SOTDEL_SORG";
            dictOtdel.Extraobject = new ExtendedSelectForDictionary(Controller.DSEdit.Tables["T_SOTDEL_SORG"].Copy(), "S_OTDEL", (int)sorgRow["LINK"], "S_ORG");
            dictOtdel.ClientOnAfterClick = "dictOtdel_AfterClick();";
            dictOtdel.DataBind();

            DictionaryControl dictSOKFS = (DictionaryControl)uwtSOrg.FindControl("DictionaryControl_SOKFS");
            dictSOKFS.DataSource = Controller.Row;
            dictSOKFS.DataBind();

            DictionaryControl dictSOKVED = (DictionaryControl)uwtSOrg.FindControl("DictionaryControl_SOKVED");
            dictSOKVED.DataSource = Controller.Row;
            dictSOKVED.DataBind();

            DictionaryControl dictSOKOPF = (DictionaryControl)uwtSOrg.FindControl("DictionaryControl_SOKOPF");
            dictSOKOPF.DataSource = Controller.Row;
            dictSOKOPF.DataBind();

            DictionaryControl dictSKBK = (DictionaryControl)uwtSOrg.FindControl("DictionaryControl_SKBK");
            dictSKBK.DataSource = Controller.Row;
            dictSKBK.DataBind();

            DictionaryControl dictSREGION = (DictionaryControl)uwtSOrg.FindControl("DictionaryControl_SREGION");
            dictSREGION.DataSource = Controller.Row;
            dictSREGION.DataBind();

            DictionaryControl dictFINORG = (DictionaryControl)uwtSOrg.FindControl("DictionaryControl_FINORG");
            // The financing-organisation picker is limited by where-arguments built for
            // TypeOrg.FinOrg.
            dictFINORG.WhereArgs = SORGListController.GetTypeOrgWhereArgs(TypeOrg.FinOrg);
            dictFINORG.DataSource = Controller.Row;
            dictFINORG.DataBind();

            DictionaryControl dictTYPEORG = (DictionaryControl)uwtSOrg.FindControl("DictionaryControl_TYPEORG");
            dictTYPEORG.Action = SelectListAction.Multi;
            dictTYPEORG.DataSource = Controller.Row;
            dictTYPEORG.DataSourceFieldLinks = "S_TYPEORG";
            dictTYPEORG.Relation = "T_STYPEORG_SORG";
            dictTYPEORG.DataBind();

            DictionaryControl dictORGPRED = (DictionaryControl)uwtSOrg.FindControl("DictionaryControl_ORGPRED");
            dictORGPRED.Action = SelectListAction.Multi;
            // Predecessor candidates are filtered by where-arguments built from this
            // organisation's own LINK.
            dictORGPRED.WhereArgs = SORGListController.GetOrgPredWhereArgs((int)Controller.Row["LINK"]);
            dictORGPRED.DataSource = Controller.Row;
            dictORGPRED.DataSourceFieldLinks = "S_ORGPRED";
            dictORGPRED.Relation = "T_SORG_SORGPRED";
            dictORGPRED.DataBind();

            DictionaryControl dictDolg = (DictionaryControl)uwtSOrg.FindControl("dictDolg");
            dictDolg.Action = SelectListAction.Multi;
            dictDolg.DataSource = Controller.Row;
            dictDolg.DataSourceFieldLinks = "S_DOLG";
            dictDolg.Relation = "T_SORG_SDOLG";
            dictDolg.DataBind();

            #region Контактная информация

            DictionaryControl dictPerson = (DictionaryControl)uwtSOrg.FindControl("dictPerson");
            dictPerson.Action = SelectListAction.Single;
            // The where-arguments are cleared and then set to only this organisation's LINK, so
            // filters left from an earlier use of the control do not carry over. Links preselect
            // the persons already present in the S_PERSON table.
            dictPerson.ClientOnClick = "oOrg.dictPerson_OnClick()";
            ((Dictionary<string, object>)dictPerson.WhereArgs).Clear();
            ((Dictionary<string, object>)dictPerson.WhereArgs).Add("SOrg", Convert.ToInt32(Controller.Row["LINK"]));
            dictPerson.Links = DataUtils.GetLinks(((SORGUpdController)Controller).SPLC.Data.DataSet.Tables["S_PERSON"].Select());
            dictPerson.DataBind();

            // The selected history row is preferred, which matters when the page is rebuilt after
            // a history row was picked. Otherwise the first ORG_HIST row is used, and if that
            // table is empty, row stays null and the address and contact fields are left unbound.
            DataRow row = HistRow ?? (Controller.DSEdit.Tables["ORG_HIST"].Rows.Count > 0
                                          ? Controller.DSEdit.Tables["ORG_HIST"].Rows[0]
                                          : null);
            //адрес юр
            DictionaryControl dictAdrU = (DictionaryControl)uwtSOrg.FindControl("DictionaryControl_SAdressU");
            // With no history row, the address picker keeps its default source; only the client
            // after-click handler is attached.
            if (row != null)
            {
                dictAdrU.DataSource = row;
                dictAdrU.DataSourceFieldLinks = "S_ADRU";
            }
            // The client handler receives the control's client id and data member so it can locate
            // the changed address field.
            dictAdrU.ClientOnAfterClick = string.Format("DictAdr_AfterClick('{0}', '{1}');", dictAdrU.ClientID, dictAdrU.DataMember);
            dictAdrU.DataBind();
            //адрес факт
            DictionaryControl dictAdrF = (DictionaryControl)uwtSOrg.FindControl("DictionaryControl_SAdressF");
            if (row != null)
            {
                dictAdrF.DataSource = row;
                dictAdrF.DataSourceFieldLinks = "S_ADRF";
            }
            dictAdrF.ClientOnAfterClick = string.Format("DictAdr_AfterClick('{0}', '{1}');", dictAdrF.ClientID, dictAdrF.DataMember);
            dictAdrF.DataBind();

            //телефон, факс, email, кол-во сотрудников
            if (row != null)
            {
                ((WebTextEdit)uwtSOrg.FindControl("PHONE")).Value = row["PHONE"];
                ((WebTextEdit)uwtSOrg.FindControl("FAX")).Value = row["FAX"];
                ((WebTextEdit)uwtSOrg.FindControl("EMAIL")).Value = row["EMAIL"];
                ((WebTextEdit)(WebNumericEdit)uwtSOrg.FindControl("CNTPERSON")).Value = row["CNTPERSON"];
            }

            //список отделов организации в combobox
            DropDownList cmbOtdel = (DropDownList)uwtSOrg.FindControl("cmbOtdel");
            // The department combobox is rebuilt from scratch on every first load, so stale items
            // never remain.
            cmbOtdel.Items.Clear();

            // The third tab is shown only when the organisation has at least one department and
            // also has a T_STYPEORG_SORG row with S_TYPEORG = 1. For example, with LINK 42 the
            // filter is "S_ORG = 42 and S_TYPEORG = 1".
            if (dictOtdel.Links.Count == 0)
            {
                uwtSOrg.Tabs[2].Visible = false;
            }
            else
            {
                uwtSOrg.Tabs[2].Visible = Controller.DSEdit.Tables["T_STYPEORG_SORG"].Select(
                    string.Format("S_ORG = {0} and S_TYPEORG = {1}", Controller.Row["LINK"], 1)).Length > 0;
            }

            if (uwtSOrg.Tabs[2].Visible)
            {
                // This reads the department list controller that the dictionary control keeps in
                // session under its client id plus the page id; the department names come from it.
                var outList = (DictionaryListController)Page.Session[dictOtdel.ClientID + PageId];
                foreach (var link in dictOtdel.Links)
                {
                    // For each selected department, the T_SOTDEL_SORG row linking it to this
                    // organisation is found. The item value is that link row's LINK, not the
                    // department id, because the region and norm AJAX calls expect the link row.
                    DataRow[] rows = Controller.DSEdit.Tables["T_SOTDEL_SORG"].Select(
                        string.Format("S_ORG={0} and S_OTDEL={1}",
                                      sorgRow["LINK"], link));
                    if (rows.Length > 0)
                    {
                        // Departments that the list controller cannot resolve are skipped. A
                        // DBNull name becomes empty text.
                        DataRow foundRow = outList.UpdController.GetRow(link);
                        if (foundRow != null)
                        {
                            ListItem item = new ListItem();
                            item.Value = rows[0]["LINK"].ToString();
                            item.Text = (!Convert.IsDBNull(foundRow["NAME"])) ? foundRow["NAME"].ToString() : string.Empty;
                            cmbOtdel.Items.Add(item);
                        }
                    }
                }
            }

            // Client-side handlers for the region refresh panel and for key presses in the date
            // editor used by the history grid.
            uwgRegionRefreshPanel.ClientSideEvents.RefreshComplete = "uwgRegionRefreshPanel_RefreshCompleteHandler";

            wdcDH.ClientSideEvents.EditKeyDown = "GridUtils.gridDT_KeyDown";

            #endregion
        }
    }

    #region note_OnLoadComplete

    /// <summary>
    /// Saved grid layouts are loaded only on the first request. Exceptions are swallowed, so a
    /// missing or unreadable profile leaves the default layout and does not stop the page.
    /// </summary>
    protected override void OnLoadComplete(EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            try
            {
                // загружаем информацию о состоянии грида
                GridUtils.LoadProfile(uwgHist, "GRID_{0}".FormatStr(ProfileKey.FormatStr(m_uwghist)));
                GridUtils.LoadProfile(uwgRegion, "GRID_{0}".FormatStr(ProfileKey.FormatStr(m_uwgregion)));
                GridUtils.LoadProfile(uwgRNorm, "GRID_{0}".FormatStr(ProfileKey.FormatStr(m_uwgrnorm)));
            }
            catch (Exception)
            {

            }
        }

        // On every request, the first history row, when there is one, is selected and made active.
        if (uwgHist.Rows.Count > 0)
        {
            uwgHist.DisplayLayout.SelectedRows.Add(uwgHist.Rows[0]);
            uwgHist.DisplayLayout.ActiveRow = uwgHist.Rows[0];
        }

        base.OnLoadComplete(e);
    }

    #endregion
    
    
    /// <summary>
    /// Grid event handlers have to be attached before base.OnInit, so they are in place when the
    /// grids raise their initialization events.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
        InitializeComponent();
        base.OnInit(e);
    }

    #region Web Form Designer generated code

    #region InitializeComponent

    /// <summary>
    /// Each grid is found inside the tab control by its id constant, and its layout and data-source
    /// handlers are wired to it.
    /// </summary>
    private void InitializeComponent()
    {
        ((UltraWebGrid)uwtSOrg.FindControl(m_uwghist)).InitializeLayout += uwgHist_InitializeLayout;
        ((UltraWebGrid)uwtSOrg.FindControl(m_uwghist)).InitializeDataSource += uwgHist_InitializeDataSource;

        ((UltraWebGrid)uwtSOrg.FindControl(m_uwgregion)).InitializeLayout += uwgRegion_InitializeLayout;
        ((UltraWebGrid)uwtSOrg.FindControl(m_uwgregion)).InitializeDataSource += uwgRegion_InitializeDataSource;

        ((UltraWebGrid)uwtSOrg.FindControl(m_uwgrnorm)).InitializeLayout += uwgRNorm_InitializeLayout;
        ((UltraWebGrid)uwtSOrg.FindControl(m_uwgrnorm)).InitializeDataSource += uwgRNorm_InitializeDataSource;
    }

    #endregion

    #region Region

    /// <summary>
    /// The grid is bound to a copy of ORG_HIST filtered to the current organisation, for example
    /// "S_ORG = 42". Grid edits therefore reach the edited data set only through UpdateHist and
    /// UpdateDate.
    /// </summary>
    private void uwgHist_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        DataTable dt = Controller.DSEdit.Tables["ORG_HIST"].Copy();
        dt.DefaultView.RowFilter = "S_ORG = " + Controller.Row["LINK"];
        ((UltraWebGrid)uwtSOrg.FindControl(m_uwghist)).DataSource = dt.DefaultView;
    }

    /// <summary>
    /// Column setup runs only on the first request; postbacks keep the layout already built. Date
    /// columns are bound to the wdcDH date editor, and column footers are turned on.
    /// </summary>
    protected void uwgHist_InitializeLayout(object sender, LayoutEventArgs e)
    {
        if (Page.IsPostBack)
        {
            return;
        }
        GridUtilits.SetColumnProperties(Controller.DSEdit.Tables["ORG_HIST"], uwgHist);
        GridUtilits.SetColumnToDate(uwgHist, wdcDH);
        uwgHist.DisplayLayout.Bands[0].ColFootersVisible = ShowMarginInfo.Yes;
    }

    /// <summary>
    /// The grid is left without a data source when the region controller, its data or its data set
    /// is missing.
    /// </summary>
    private void uwgRegion_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        if (RegionDLC != null && RegionDLC.Data != null && RegionDLC.Data.DataSet != null)
        {
            uwgRegion.DataSource = RegionDLC.Data.DataSet.Tables[0];
        }
    }

    /// <summary>
    /// A checkbox column is added in front of the region columns; the client uses it to tick the
    /// regions linked to the selected department.
    /// </summary>
    protected void uwgRegion_InitializeLayout(object sender, LayoutEventArgs e)
    {
        if (Page.IsPostBack)
        {
            return;
        }

        GridUtilits.AddCheckedColumn(uwgRegion);
        GridUtilits.SetColumnProperties(RegionDLC.Data.DataSet.Tables[0], uwgRegion);
    }

    /// <summary>
    /// Uses the sender grid rather than a field and binds only when the norm controller has data
    /// loaded.
    /// </summary>
    private void uwgRNorm_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        UltraWebGrid grid = (UltraWebGrid)sender;

        if (RNormDLC != null && RNormDLC.Data != null && RNormDLC.Data.DataSet != null)
        {
            grid.DataSource = RNormDLC.Data.DataSet.Tables[0];
        }
    }

    /// <summary>
    /// Adds the checkbox column and the columns for norm rows, on the first request only.
    /// </summary>
    protected void uwgRNorm_InitializeLayout(object sender, LayoutEventArgs e)
    {
        UltraWebGrid grid = (UltraWebGrid)sender;

        if (Page.IsPostBack)
        {
            return;
        }

        GridUtilits.AddCheckedColumn(grid);
        GridUtilits.SetColumnProperties(RNormDLC.Data.DataSet.Tables[0], grid);
    }

    #endregion

    #endregion

    #region PrepareRegionDLC

    /// <summary>
    /// Gets the shared region controller, filters it by the given master region link, and reloads
    /// its data. Because the controller object lives in session, callers see the new rows through
    /// RegionDLC even without reassigning it.
    /// </summary>
    private DictionaryListController PrepareRegionDLC(int region)
    {
        DictionaryListController dlcRegion = PrepareDLC("DICTIONARY_SREGION");

        Dictionary<string, object> whereArg = ListController.GetLinkMasterWhereArgs(region);
        dlcRegion.SetPropertyFromWhereArgs(whereArg);

        dlcRegion.GetData();
        return dlcRegion;
    }

    #endregion

    #region PrepareDLC

    /// <summary>
    /// Returns the controller already cached under "ListController_" + code when the session holds
    /// one. Otherwise it creates a new one through ListManager and caches it. Only the first call
    /// for a code creates a controller.
    /// </summary>
    private DictionaryListController PrepareDLC(string code)
    {
        string controllerKey = "ListController_" + code;

        DictionaryListController dlc;
        if (HttpContext.Current.Session[controllerKey] == null)
        {
            dlc = (DictionaryListController)ListManager.Create(code);
            SafeCache<DictionaryListController>.SaveObject(controllerKey, dlc);
        }
        else
        {
            dlc = SafeCache<DictionaryListController>.GetObject(controllerKey);
        }
        return dlc;
    }

    #endregion

    #region Ajaxmetods

    #region Информация для таблички "История"

    /// <summary>
    /// AJAX calls run without the page life cycle, so the page id arrives as an argument and is set
    /// before Controller is used.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string GetHistInfo(int link, string pageID)
    {
        base.PageId = pageID;

        StringBuilder sb = new StringBuilder();

        // Returns an empty string when the history link is unknown. In that case HistRow stays
        // unchanged.
        DataRow row = Controller.DSEdit.Tables["ORG_HIST"].Rows.Find(link);
        if (row == null)
        {
            return string.Empty;
        }

        // Remembers the picked row so that Page_Load can bind the contact fields to it if the page
        // is rebuilt.
        HistRow = row;

        string strADRU = (!Convert.IsDBNull(row["S_ADRU"])) ? row["S_ADRU"].ToString() : string.Empty;
        string strADRF = (!Convert.IsDBNull(row["S_ADRF"])) ? row["S_ADRF"].ToString() : string.Empty;
        string strPHONE = (!Convert.IsDBNull(row["PHONE"])) ? row["PHONE"].ToString() : string.Empty;
        string strFAX = (!Convert.IsDBNull(row["FAX"])) ? row["FAX"].ToString() : string.Empty;
        string strEMAIL = (!Convert.IsDBNull(row["EMAIL"])) ? row["EMAIL"].ToString() : string.Empty;
        string strCNTPERSON = (!Convert.IsDBNull(row["CNTPERSON"])) ? row["CNTPERSON"].ToString() : string.Empty;

        // Produces "KEY=value;" pairs in a fixed order, with DBNull values as empty strings. For
        // example, a row with only PHONE 123 set gives
        // "ADRU=;ADRF=;PHONE=123;FAX=;EMAIL=;CNTPERSON=;".
        sb.AppendFormat("ADRU={0};", strADRU);
        sb.AppendFormat("ADRF={0};", strADRF);
        sb.AppendFormat("PHONE={0};", strPHONE);
        sb.AppendFormat("FAX={0};", strFAX);
        sb.AppendFormat("EMAIL={0};", strEMAIL);
        sb.AppendFormat("CNTPERSON={0};", strCNTPERSON);

        return sb.ToString();
    }

    #endregion

    #region Обновление строки с историей

    /// <summary>
    /// Writes a single column of a history row in the edited data set. An unknown history link is
    /// ignored.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void UpdateHist(int histlink, string column, object value)
    {
        object setValue = value;

        DataRow row = Controller.DSEdit.Tables["ORG_HIST"].Rows.Find(histlink);
        if (row == null)
        {
            return;
        }

        // A value starting with "l:" in any letter case is a dictionary link. The prefix and
        // surrounding spaces are removed, so "L: 15 " stores "15", and a bare "l:" stores DBNull.
        // Any other value is stored exactly as received.
        if (value.ToString().ToLower().StartsWith("l:"))
        {
            string link = value.ToString().ToLower().Replace("l:", "").TrimStart().TrimEnd();
            object dbValue;
            if (string.IsNullOrEmpty(link))
            {
                dbValue = DBNull.Value;
            }
            else
            {
                dbValue = link;
            }
            setValue = dbValue;
        }
        row[column] = setValue;
    }

    #endregion

    #region Обновление поля типа date

    /// <summary>
    /// The client date object is deserialized into a DateTime and written to the given column of
    /// the history row. The method always returns null.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public object UpdateDate(int link, string column, JavaScriptObject value)
    {
        DataRow row = Controller.DSEdit.Tables["ORG_HIST"].Rows.Find(link);

        var dt =
            (DateTime)
            JavaScriptDeserializer.Deserialize(value,
                                               typeof(DateTime));
        row[column] = dt;
        return null;
    }

    #endregion

    #region Сохранение настроек грида

    /// <summary>
    /// Сохранение настроек грида
    /// </summary>
    /// <param name="strGridSettings1"></param>
    /// <param name="strGridSettings2"></param>
    /// <param name="strGridSettings3"></param>
    public void SaveBounds(string strGridSettings1, string strGridSettings2, string strGridSettings3)
    {
        // Each of the three settings strings is saved only when it is non-empty, under the same
        // "GRID_" plus ProfileKey key that OnLoadComplete loads from. Any exception is swallowed,
        // so a failed save never blocks the commit that calls this method.
        try
        {
            if (!string.IsNullOrEmpty(strGridSettings1))
            {
                Loggers.Main.InfoFormat("Сохраняем настройки грида истории: {0}", strGridSettings1);

                var profileKey = ProfileKey.FormatStr(m_uwghist);
                GridUtils.SaveProfile(strGridSettings1, "GRID_{0}".FormatStr(profileKey), GridSettingsMask.None);
            }

            if (!string.IsNullOrEmpty(strGridSettings2))
            {
                Loggers.Main.InfoFormat("Сохраняем настройки грида территорий: {0}", strGridSettings2);

                var profileKey = ProfileKey.FormatStr(m_uwgregion);
                GridUtils.SaveProfile(strGridSettings2, "GRID_{0}".FormatStr(profileKey), GridSettingsMask.None);
            }

            if (!string.IsNullOrEmpty(strGridSettings3))
            {
                Loggers.Main.InfoFormat("Сохраняем настройки грида нормативов: {0}", strGridSettings3);

                var profileKey = ProfileKey.FormatStr(m_uwgrnorm);
                GridUtils.SaveProfile(strGridSettings3, "GRID_{0}".FormatStr(profileKey), GridSettingsMask.None);
            }
        }
        catch (Exception)
        {
        }
    }

    #endregion

    #region для работы с территориями

    #region Получение ссылок для выделения территорий в гриде

    /// <summary>
    /// Получение ссылок для выделения территорий в гриде
    /// </summary>
    /// <param name="totdelorglink"> </param>
    /// <returns></returns>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string GetRegionLinks(int totdelorglink)
    {
        // Returns the S_REGION values of the link row's T_SOTDEL_SREGION children joined with
        // commas, for example "5,8"; the client ticks those rows in the region grid.
        DataRow row = Controller.DSEdit.Tables["T_SOTDEL_SORG"].Rows.Find(totdelorglink);
        List<int> links = DataUtils.GetLinks(row.GetChildRows("T_SOTDEL_SREGION"), "S_REGION");
        return StringManager.Join(",", links);
    }

    #endregion

    #region Обработка выбора строки в грипе "Территории"

    /// <summary>
    /// Обработка выбора строки в грипе "Территории"
    /// </summary>
    /// <param name="otdelOrg"></param>
    /// <param name="check"></param>
    /// <param name="region"></param>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void ParseRegionLink(int otdelOrg, bool check, int region)
    {
        // Looks up the department-organisation link row and the region row, then lets the
        // controller add or remove the link depending on check.
        DataRow otdelOrgRow = Controller.DSEdit.Tables["T_SOTDEL_SORG"].Rows.Find(otdelOrg);
        DataRow regionRow = RegionDLC.Find(region);

        ((SORGUpdController)Controller).CheckRegion(otdelOrgRow, regionRow, check);
    }

    #endregion

    #region Получение ссылок для выделения нормативов в гриде

    /// <summary>
    /// Получение ссылок для выделения нормативов в гриде
    /// </summary>
    /// <param name="otdelOrg"></param>
    /// <param name="region"> </param>
    /// <returns></returns>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string GetRNormLinks(int otdelOrg, int region)
    {
        // The list of norms is worked out by the update controller for this department link and
        // region, then joined with commas for the client.
        DataRow otdelOrgRow = Controller.DSEdit.Tables["T_SOTDEL_SORG"].Rows.Find(otdelOrg);
        List<int> links = ((SORGUpdController)Controller).GetNormLinksForOtdelRegion(otdelOrgRow, region);
        return StringManager.Join(",", links);
    }

    #endregion

    #region Обработка выбора строки в гриде "Нормативы по территории"

    /// <summary>
    /// Обработка выбора строки в гриде "Нормативы по территории"
    /// </summary>
    /// <param name="otdelOrg"></param>
    /// <param name="check"></param>
    /// <param name="region"></param>
    /// <param name="rnorm"></param>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void ParseRNormLink(int otdelOrg, bool check, int region, int rnorm)
    {
        // Resolves the department link row, the region row and the norm row, then passes them with
        // check to the controller, which adds or removes the norm link.
        DataRow otdelOrgRow = Controller.DSEdit.Tables["T_SOTDEL_SORG"].Rows.Find(otdelOrg);
        DataRow regionRow = RegionDLC.Find(region);
        DataRow rnormRow = RNormDLC.Find(rnorm);

        ((SORGUpdController)Controller).CheckRNorm(otdelOrgRow, rnormRow, regionRow, check);
    }

    #endregion

    #region UpdateRegionDLC

    /// <summary>
    /// Обновление списка доступных территорий для подразделения в зависимости от выбранного МО
    /// </summary>
    /// <param name="region"></param>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void UpdateRegionDLC(int region)
    {
        // Re-filters and reloads the shared region controller for the chosen region. The grid
        // shows the new rows the next time it fetches its data source.
        PrepareRegionDLC(region);
    }

    #endregion

    #region ClearRegionLinks

    /// <summary>
    /// Очистка связей между подразделением и территориями, выставление по умолчанию
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void ClearRegionLinks()
    {
        ((SORGUpdController)Controller).DeleteOtdelRegionRows();
    }

    #endregion

    #endregion

    #region GetOtdelList

    /// <summary>
    /// The list controller is read from session under listID; a missing one raises an exception.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string GetOtdelList(string otdelLinks, string listID)
    {
        DictionaryListController outList = Page.Session[listID] as DictionaryListController;

        if (outList == null)
        {
            throw new Exception("Нет данных!");
        }

        const char rowseparator = ';';
        const char fieldseparator = ',';

        string result = string.Empty;
        // Input is department ids separated by commas, and empty entries are skipped. Each id that
        // the list knows and that has a T_SOTDEL_SORG child row of this organisation yields
        // "LINK,NAME;". For ids 3 and 7 with link rows 12 and 15, the result is
        // "12,name3;15,name7" after the last ';' is trimmed off.
        foreach (string link in otdelLinks.Split(new[] { fieldseparator }, StringSplitOptions.RemoveEmptyEntries))
        {
            DataRow foundRow = outList.Data.DataSet.FindRow(Convert.ToInt32(link));
            if (foundRow != null)
            {
                // The child rows are scanned by comparing S_OTDEL as a string, so the id must
                // match exactly as written, with no spaces or leading zeros.
                DataRow[] rows = Controller.Row.GetChildRows("T_SOTDEL_SORG");
                DataRow row = null;
                foreach (DataRow dataRow in rows)
                {
                    if (dataRow["S_OTDEL"].ToString().Equals(link))
                    {
                        row = dataRow;
                        break;
                    }
                }
                if (row != null)
                {
                    result = result + row["LINK"] + fieldseparator + foundRow["NAME"] + rowseparator;
                }
            }
        }
        return result.TrimEnd(rowseparator);
    }

    #endregion

    #region GetPesonLinks

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string GetPesonLinks(string pageID)
    {
        base.PageId = pageID;

        // Returns a JSON object holding the current person links and the organisation's position
        // links. A null position list is replaced by an empty one.
        List<int> personlinks = DataUtils.GetLinks(((SORGUpdController)Controller).SPLC.Data.DataSet.Tables["S_PERSON"].Select());
        List<int> dolgOrg = ((SORGUpdController)Controller).GetOrgDolgs((int)Controller.Row["LINK"]);
        dolgOrg = dolgOrg ?? new List<int>();

        Json json = new Json();
        json.Add("person", StringManager.Join(",", personlinks));
        json.Add("dolg", StringManager.Join(",", dolgOrg));
        return json.ToString();
    }

    #endregion


    #region Сохранение и отмена

    /// <summary>
    /// args[0] is passed to Save, and args[1] to args[3] are the history, region and norm grid
    /// settings. Grid settings are saved before the data. Added persons are forgotten only when
    /// Save returns an empty result, which is success; HistRow is cleared in every case.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string SaveCommit(string[] args)
    {
        SaveBounds(args[1], args[2], args[3]);
        string result = Save(args[0]);
        if (string.IsNullOrEmpty(result))
        {
            ((SORGUpdController)Controller).AddedPersons.Clear();
        }
        HistRow = null;
        return result;
    }

    /// <summary>
    /// The organisation's link is read before Cancel runs. When args[4] is "true", the record is
    /// deleted by that link after cancelling. Grid settings are saved even on cancel.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void CancelCommit(string[] args)
    {
        int link = Convert.ToInt32(Controller.Row["LINK"]);
        SaveBounds(args[1], args[2], args[3]);
        Cancel(args[0]);
        if (args[4] == "true")
        {
            Controller.Delete(link);
        }
        HistRow = null;
    }

    /// <summary>
    /// Applies without closing the editor. Grid settings are not saved and HistRow is kept, because
    /// the editor stays open.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string ApplyCommit(string[] args)
    {
        string result = Apply(args[0]);
        if (string.IsNullOrEmpty(result))
        {
            ((SORGUpdController)Controller).AddedPersons.Clear();
        }
        return result;
    }

    #endregion

    #region CheckSave

    /// <summary>
    /// Fails when the controller finds a problem with the history periods. The error message is
    /// returned with a "#" prefix, and the controller's messages are cleared so they do not carry
    /// into a later call.
    /// </summary>
    protected override string CheckSave()
    {
        string result = string.Empty;
        if (!((SORGUpdController)Controller).CheckPeriodsInHist(Controller.Row))
        {
            result = "#" + Controller.ErrorMessage;
            Controller.ClearErrorMessages();
            return result;
        }

        return result;
    }

    #endregion

    #region dictPerson_BeforeCallDictionary

    /// <summary>
    /// Runs before the employee picker opens. It returns a validation message, the controller's
    /// error, or "cancel" when Apply fails without errors; an empty string tells the client to open
    /// the picker.
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string dictPerson_BeforeCallDictionary(string listID, string pageID)
    {
        base.PageId = pageID;

        //проверяем данные на корректность
        string message = CheckForDBNull();
        if (!string.IsNullOrEmpty(message))
        {
            return message;
        }

        //проверяем статус строки
        if (!Controller.Apply())
        {
            if (Controller.HasErrors)
            {
                return Controller.ErrorMessage;
            }
            else
            {
                return "cancel";
            }
        }

        // The picker's list controller is kept in session under listID plus pageID. It is limited
        // to this organisation, and the organisation controller is stored beside it under the
        // "_ExtraObject" suffix.
        DictionaryListController outList = HttpContext.Current.Session[listID + pageID] as DictionaryListController;

        outList.SetPropertyFromWhereArgs(new Dictionary<string, object> { { "SOrg", Convert.ToInt32(((SORGUpdController)Controller).Row["LINK"]) } });
        HttpContext.Current.Session[listID + pageID + "_ExtraObject"] = Controller;
        // an employee added in the pick dialog gets the organisation as it is added (SPERSONUpdController.OnAdded)
        ((SPERSONUpdController)outList.UpdController).SOUC = (SORGUpdController)Controller;
        return string.Empty;
    }

    #endregion


    #endregion

}
