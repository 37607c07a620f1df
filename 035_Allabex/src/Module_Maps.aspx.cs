/*
 * Serves a map page that colours regions by a chosen indicator and lists the underlying rows in a
 * grid, both filtered by organisations, budgets, two date ranges and two further lists. A per-page
 * controller, taken from a cache under the PageID query value, holds the filter, the loaded data
 * and the user's saved settings. Page_Load reads that controller, and GetData pushes the page's
 * filter into it, reloads the data and saves the profile. The map and the grid both read the
 * controller's Data. Ajax methods store the browser's changes to filters, indicator, region and
 * title flags, and the next postback or panel refresh reruns GetData with them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using AjaxPro;
using Infragistics.WebUI.Misc;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.UltraWebToolbar;
using Infragistics.WebUI.WebSchedule;
using Allabex.Core.Logging;
using Allabex.Core.Utils;
using Allabex.Core.WebControls;
using Allabex.Core.WebForms;
using Allabex.Core.WebResources;
using Allabex.Core.WebViews.Utils;
using Allabex.Revizor.DomainControllers;

using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Cache;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Utils;
using Utils = Allabex.Core.Utils.Utils;
using Convert = Allabex.Revizor.Web.UI.Utils.Convert;



/// <summary>
/// странице карты данных
/// </summary>
[AjaxNamespace("Module_Maps")]
public class Module_Maps : MapBase, System.Web.SessionState.IRequiresSessionState
{
    #region Props

    protected Allabex.Core.WebControls.KSWebToolbar toolBar;
    protected UltraWebGrid uwgDictionary;
    protected Allabex.Revizor.Web.UI.Controls.DictionaryControl DictionaryControl_SORG;
    protected Allabex.Revizor.Web.UI.Controls.DictionaryControl DictionaryControl_SVBUDJ;
    protected Allabex.Revizor.Web.UI.Controls.DictionaryControl DictionaryControl_SNAR;
    protected Allabex.Revizor.Web.UI.Controls.DictionaryControl DictionaryControl_SCALC;
    protected System.Web.UI.HtmlControls.HtmlGenericControl DivBudjet;
    protected System.Web.UI.WebControls.Literal pageTitle;
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected System.Web.UI.WebControls.CheckBox chkByRevizRegion;
    protected Allabex.Core.WebControls.KSWebDateChooser DBegin;
    protected System.Web.UI.WebControls.Label Label2;
    protected Allabex.Core.WebControls.KSWebDateChooser DEnd;
    protected Allabex.Core.WebControls.KSWebDateChooser periodIn;
    protected System.Web.UI.WebControls.Label Label1;
    protected Allabex.Core.WebControls.KSWebDateChooser periodTo;
    protected System.Web.UI.WebControls.CheckBoxList lbIndicatorsShown;
    protected System.Web.UI.WebControls.Panel Panel1;
    protected System.Web.UI.WebControls.DropDownList cmbPriznak;
    protected System.Web.UI.WebControls.CheckBox chkOrg;
    protected Allabex.Core.WebForms.Map Mymap;
    protected Infragistics.WebUI.Misc.WebAsyncRefreshPanel mapRefreshPanel;
    protected System.Web.UI.HtmlControls.HtmlGenericControl REGION_1;
    protected Infragistics.WebUI.Misc.WebAsyncRefreshPanel gridRefreshPanel;
    protected System.Web.UI.WebControls.Panel PNL_SPLITTER;
    protected System.Web.UI.WebControls.HiddenField hfWidth;
    protected System.Web.UI.WebControls.HiddenField hfHeight;
    protected System.Web.UI.WebControls.HiddenField hfSplitterPos;
    protected System.Web.UI.HtmlControls.HtmlForm Form_Map;

    /// <summary>
    /// Typed access to the request's profile, cast from Context.Profile; the cast throws if the
    /// profile is of another type.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)(Context.Profile);
        }
    }

    /// <summary>
    /// Typed access to the running application object, cast from Context.ApplicationInstance.
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)(Context.ApplicationInstance);
        }
    }

    #endregion



    #region События

    protected override void OnInit(EventArgs e)
    {
        // Grid handlers are attached before base.OnInit runs, so they are in place before the grid
        // raises its layout and data-source events.
        InitializeComponent();
        base.OnInit(e);
    }

    private void InitializeComponent()
    {
        this.uwgDictionary.InitializeLayout += new InitializeLayoutEventHandler(uwgDictionary_InitializeLayout);
        this.uwgDictionary.InitializeDataSource += new InitializeDataSourceEventHandler(uwgDictionary_InitializeDataSource);
    }

    /// <summary>
    /// Keeps the page's view state in the session instead of sending it to the browser, so only a
    /// key travels with each postback.
    /// </summary>
    protected override System.Web.UI.PageStatePersister PageStatePersister
    {
        get
        {
            return new SessionPageStatePersister(this);
        }
    }

    /// <summary>
    /// отобразить подсказки с районами
    /// </summary>
    private bool ShowTitles
    {
        // No value in the session yet means city titles are shown, so a new session starts with
        // them on.
        get
        {
            return Page.Session["ShowTitles"] == null || (bool)Page.Session["ShowTitles"];
        }

        set
        {
            Page.Session["ShowTitles"] = value;
        }
    }

    private bool ShowRegionTitles
    {
        // Unlike ShowTitles, this defaults to off when the session holds nothing.
        get 
        {
            if (Page.Session["ShowRegionTitles"] == null)
            {
                return false;
            }

            return (bool)Page.Session["ShowRegionTitles"];
        }

        set
        {
            Page.Session["ShowRegionTitles"] = value;
        }
    }
    
    /// <summary>
    /// Загрузка страницы
    /// </summary>
    [JavaScriptLoad(ScriptsAllKey.AjaxPro, ScriptsAllKey.jQuery, ScriptsAllKey.Maps, ScriptsAllKey.SegmentChart)]
    protected void Page_Load(object sender, EventArgs e)
    {
        // A user without filled-in settings is logged, sent to the settings-missing page and gets
        // no further processing.
        if (Allabex.Revizor.Misc.User.IsError)
        {
            ErrorHelper.ShowAndLogError(string.Format("Не заполнены пользовательские данные!{0}Открытие окна невозможно.{0} {0} {1}", Environment.NewLine, Allabex.Revizor.Misc.User.GetUserInfo()),
                new ArgumentException("Не заполнены пользовательские данные"));
            Response.Redirect("~/NotFoundUserSettings.aspx");
            Response.End();
            return;
        }

        // Makes the [AjaxMethod] members of this page callable from the browser scripts.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Module_Maps));

        Scripts.RegisterAllScripts(this);
        var first = IsPostBack == false;

        if (first)
        {
            // The query string of the first request is kept in the session; postbacks do not
            // overwrite it.
            Page.Session["map_url"] = Request.QueryString;
        }

        if (Request.QueryString["Title"] != null)
        {
            // The title comes from the query string and is HTML-encoded before it goes into the
            // page.
            this.pageTitle.Text = System.Web.HttpUtility.HtmlEncode(Request.QueryString["Title"]);
        }
        var pageId = Request.QueryString["PageID"];

        // Every later step looks up the controller by this id, so a request without PageID stops
        // here with an exception.
        if (string.IsNullOrEmpty(pageId))
        {
            throw new ArgumentException("Не присвоен идентификатор страницы");
        }

        PageId = pageId;
        // The controller is shared through the cache under the page id; loading the user's profile
        // restores their saved filter, split position and indicator choices into it.
        this.m_controller = SafeCache<MapListController>.GetObject(PageId);
        m_controller.LoadProfile(this.UserName);

        if (!IsPostBack)
        {
            DBegin.NullDateLabel = Constants.DateMin.ToShortDateString();
            DBegin.ClientSideEvents.ValueChanged = "listenerOfDateChanged";

            DEnd.NullDateLabel = Constants.DateMax.ToShortDateString();
            DEnd.ClientSideEvents.ValueChanged = "DateChanged";

            periodIn.NullDateLabel = Constants.DateMin.ToShortDateString();
            periodIn.ClientSideEvents.ValueChanged = "DateChanged";

            periodTo.NullDateLabel = Constants.DateMax.ToShortDateString();
            periodTo.ClientSideEvents.ValueChanged = "DateChanged";

            // Copies the controller's stored filter into the page-side properties that GetData
            // later passes back to PrepareArgs, so a reopened page starts from the user's last
            // filter.
            DTM1 = m_controller.DBeginMoney.ToShortDateString();
            DTM2 = m_controller.DEndMoney.ToShortDateString();
            DPeriodIn = m_controller.DBegin.ToShortDateString();
            DPeriodOut = m_controller.DEnd.ToShortDateString();
            Sorgs = m_controller.SOrgs;
            Budget = m_controller.SVbudjs;
            SNAR = m_controller.SNars;
            SCALC = m_controller.SCalcs;
            Priznak = m_controller.HighlightPriznakName;
            CurrentRegion = m_controller.OKATO;
            ByRevizRegion = m_controller.ByRevizRegion > 0;

            // The date choosers show the same strings that were just taken from the controller.
            DBegin.Value = DTM1;
            DEnd.Value = DTM2;
            periodIn.Value = DPeriodIn;
            periodTo.Value = DPeriodOut;
            GetData();

            int indicatorIndex = 0;

            // DefaultIndicators and IndicatorsShown are parallel: the item at index i is ticked
            // when IndicatorsShown[i] is true, e.g. defaults [A, B] with flags [true, false] tick
            // only A.
            foreach (var item in m_controller.DefaultIndicators)
            {
                var newItem = new ListItem(item, item);
                newItem.Selected = Controller.IndicatorsShown[indicatorIndex];

                var li = newItem;
                lbIndicatorsShown.Items.Add(li);
                indicatorIndex++;
            }

            this.InitCmbPriznak();
            this.cmbPriznak.Attributes["onchange"] = "PriznakChange();";

            // Each dictionary control gets its code, the current selection and a client callback
            // that reruns the filter after a pick; the organisation list is limited to controlled
            // organisations by its where-arguments.
            this.chkOrg.Checked = this.Controller.ПодсвечиватьОрганизации;
            this.chkOrg.Attributes["onclick"] = "chkOrg_onChange();";
            this.DictionaryControl_SORG.Code = "DICTIONARY_SORG";
            this.DictionaryControl_SORG.Links = Sorgs;
            this.DictionaryControl_SORG.Action = SelectListAction.UpdateList;
            this.DictionaryControl_SORG.WhereArgs = SORGListController.GetTypeOrgWhereArgs(TypeOrg.Контролируемое);
            this.DictionaryControl_SORG.ClientOnAfterClick = "DateChanged();";
            this.DictionaryControl_SORG.DataBind();

            this.DictionaryControl_SVBUDJ.Code = "DICTIONARY_SVBUDJ";
            this.DictionaryControl_SVBUDJ.Links = Budget;
            this.DictionaryControl_SVBUDJ.Action = SelectListAction.UpdateList;
            this.DictionaryControl_SVBUDJ.ClientOnAfterClick = "DateChanged();";
            this.DictionaryControl_SVBUDJ.DataBind();

            this.DictionaryControl_SNAR.Code = "DICTIONARY_SNAR";
            this.DictionaryControl_SNAR.Links = SNAR;
            this.DictionaryControl_SNAR.Action = SelectListAction.UpdateList;
            this.DictionaryControl_SNAR.ClientOnAfterClick = "DateChanged();";
            this.DictionaryControl_SNAR.DataBind();

            this.DictionaryControl_SCALC.Code = "DICTIONARY_SCALC";
            this.DictionaryControl_SCALC.Links = SCALC;
            this.DictionaryControl_SCALC.Action = SelectListAction.UpdateList;
            this.DictionaryControl_SCALC.ClientOnAfterClick = "DateChanged();";
            this.DictionaryControl_SCALC.DataBind();

            // The toolbar is built only when the controller supplies one, and hidden when the
            // build yields no items.
            if (this.m_controller.ToolbarController != null)
            {
                this.toolBar.BuildToolbar(this.m_controller.ToolbarController.Toolbar, true);

                if (this.toolBar.Items.Count == 0)
                {
                    this.toolBar.Visible = false;
                }
                else
                {
                    // FromKey gives null when the key is absent, hence the check below.
                    TBarButton button = (TBarButton)this.toolBar.Items.FromKey("BUTTON_SHOW_REGIONS");

                    if (button != null)
                    {
                        // The tooltip depends on the current level: "00" gives "Показать
                        // субъекты", any other code gives "Показать районы".
                        button.ToolTip = Controller.OKATO != "00" ? "Показать районы" : "Показать субъекты";
                    }
                }
            }

            this.chkByRevizRegion.Checked = this.ByRevizRegion;
            this.chkByRevizRegion.Attributes["onclick"] = "DateChanged();";

            // Runs once per first load; a failure to create the folder is logged and the page
            // still opens.
            CheckChartImagesPath();

            //подпись на завершение обновления панели с картой
            this.mapRefreshPanel.ClientSideEvents.RefreshComplete = "AfterRefreshMap";

            //подпись на завершение обновления панели с гридом
            this.gridRefreshPanel.ClientSideEvents.RefreshComplete = "AfterRefreshGrid";

            // Zero is taken as no stored position, and the hidden field keeps its markup value;
            // any other value is handed to the client through hfSplitterPos.
            if (Controller.LSplitPos != 0)
            {
                hfSplitterPos.Value = Controller.LSplitPos.ToString();
            }

            // Users for whom IsFinanc is false do not see the budget filter block at all.
            if (Allabex.Revizor.Misc.User.IsFinanc == false)
            {
                DivBudjet.Style.Add("display", "none");
            }
        }
        else
        {
            // A postback (a filter changed, see SetFilter) shows the stored filter's links in its
            // fields, which the page's filter script reads at the next change.
            DictionaryControl_SORG.Links = Sorgs ?? new List<int>();
            DictionaryControl_SVBUDJ.Links = Budget ?? new List<int>();
            // Unlike the organisation and budget lists, these two are passed on as stored and may
            // be null.
            DictionaryControl_SNAR.Links = SNAR;
            DictionaryControl_SCALC.Links = SCALC;
        }

        // Runs on every request so the map and grid reflect the filter last set by SetFilter,
        // SetIndicator or ChangeMapLevel.
        GetData();

        // The map's level follows the controller's OKATO, which MapLevelUp changes; the title
        // flags come from the session.
        Mymap.MapID = Controller.OKATO;
        Mymap.ShowRegionTitles = ShowRegionTitles;
        Mymap.ShowTitles = ShowTitles;

        if (Controller.Data != null)
        {
            Dictionary<string, System.Drawing.Color> colorTable = null;

            // With an indicator chosen, settlement markers become transparent and regions are
            // coloured by a gradient over the map data; with none, or with the "..." entry,
            // markers use fixed colours and the colour table is empty.
            if (!string.IsNullOrEmpty(Priznak) && Priznak != "...")
            {
                Mymap.CapitalColor = Mymap.CityColor = Mymap.TownColor = System.Drawing.Color.Transparent;
                colorTable = Controller.GetGradientDict(Priznak, Mymap.MapData);
            }
            else
            {
                Mymap.CapitalColor = System.Drawing.Color.Red;
                Mymap.CityColor = System.Drawing.Color.Blue;
                Mymap.TownColor = System.Drawing.Color.Green;
            }

            // The map always receives a colour table, empty when no gradient was built.
            Mymap.ColorTable = colorTable ?? new Dictionary<string, System.Drawing.Color>();
        }

        // The hidden width and height fields carry pixel sizes from the browser; an empty field
        // leaves the map's size as is, a filled one must parse as an integer.
        if (!string.IsNullOrEmpty(this.hfWidth.Value))
        {
            Mymap.MapWidth = Unit.Pixel(System.Convert.ToInt32(hfWidth.Value));
        }

        if (!string.IsNullOrEmpty(this.hfHeight.Value))
        {
            Mymap.MapHeight = Unit.Pixel(System.Convert.ToInt32(hfHeight.Value));
        }

        if (this.toolBar != null)
        {
            // A toolbar 24 pixels high gives a splitter panel of 630 pixels, any other height
            // gives 640.
            this.PNL_SPLITTER.Height = this.toolBar.Height == Unit.Pixel(24)
                ? Unit.Pixel(640 - 10)
                : Unit.Pixel(640);
        }
    }

    /// <summary>
    /// Makes sure a ChartImages folder exists under the page's path; any failure is only logged.
    /// </summary>
    private void CheckChartImagesPath()
    {
        try
        {
            var directoryName = this.Server.MapPath("ChartImages");

            if (!System.IO.Directory.Exists(directoryName))
            {
                System.IO.Directory.CreateDirectory(directoryName);
            }
        }
        catch (Exception ex)
        {
            Loggers.Main.ErrorFormat("Ошибка в CheckChartImagesPath, {0}", ex);
        }
    }

    /// <summary>
    /// Получить информацию
    /// </summary>
    public void GetData()
    {
        // The controller is fetched again from the cache, so this method also works when called
        // from Ajax methods and grid events on their own.
        var pageId = PageId;
        this.m_controller = SafeCache<MapListController>.GetObject(pageId);
        // The filter is passed as stored page values: the date strings are converted back to dates
        // and the region-of-audit flag becomes 1 or 0.
        m_controller.PrepareArgs(Sorgs, Budget, DTM1.ConvertStringToDate(), DTM2.ConvertStringToDate(), DPeriodIn.ConvertStringToDate(), DPeriodOut.ConvertStringToDate(), SNAR, SCALC, CurrentRegion, ByRevizRegion ? 1 : 0);
        // Saving here makes every data reload also store the current filter in the user's profile,
        // which LoadProfile restores on the next visit.
        m_controller.SaveProfile(this.UserName);

        // A postback reloads through GetData(true), while the first load uses Get().
        if (this.Page.IsPostBack)
        {
            m_controller.GetData(true);
        }
        else
        {
            m_controller.Get();
        }

        // When the controller has no data, m_dataSet keeps what it held before, and that value is
        // what goes into the session.
        if (m_controller.Data != null)
        {
            this.m_dataSet = m_controller.Data.DataSet;
        }

        this.Page.Session["Module_Maps"] = this.m_dataSet;

        Controller = m_controller;

        // Builds the per-region information from the data set, grouped by the region-of-audit
        // flag; GetRegionInfo later reads from it through GetInfo.
        GetInfoFromDS(this.ByRevizRegion);
    }

    /// <summary>
    /// Инициализировать выбор признака
    /// </summary>
    private void InitCmbPriznak()
    {
        // Item values are list positions, not names, e.g. indicators [A, B, C] give values "0",
        // "1", "2".
        this.cmbPriznak.Items.Clear();

        BindingList<string> items = Controller.Indicators;

        for (int i = 0; i < items.Count; i++)
        {
            string item = items[i];
            ListItem cmbItem = new ListItem(item, i.ToString());
            this.cmbPriznak.Items.Add(cmbItem);
        }

        // If the saved highlight indicator is still in the list, it is selected by its index and
        // becomes the current Priznak; e.g. saved "B" in [A, B, C] selects value "1".
        if (items.Contains(Controller.HighlightPriznakName))
        {
            cmbPriznak.SelectedValue = items.IndexOf(Controller.HighlightPriznakName).ToString();
            Priznak = Controller.HighlightPriznakName;
        }
    }

    #endregion

    #region Реакция грида

    /// <summary>
    /// Событие инициализации грида
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void uwgDictionary_InitializeLayout(object sender, LayoutEventArgs e)
    {
        // Localises the grid and gives every decimal column the configured sum format,
        // right-aligned; the type name is compared case-insensitively.
        GridUtils.LocalizeGrid((UltraWebGrid)sender);
        //Форматирование денежных полей
        foreach (UltraGridColumn item in e.Layout.Bands[0].Columns)
        {
            if (item.DataType.Equals("System.Decimal", StringComparison.InvariantCultureIgnoreCase))
            {
                item.Format = SettingsManager.GetSumFormat();
                item.CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Right;
            }
        }

        GridUtilits.ParserHideFileds((Infragistics.WebUI.UltraWebGrid.UltraWebGrid)sender);
        // Column settings come from the first table of the controller's data, so this handler
        // expects Data to be loaded already.
        GridUtilits.SetColumnProperties(this.Controller.Data.DataSet.Tables[0], (Infragistics.WebUI.UltraWebGrid.UltraWebGrid)sender);
    }

    protected void uwgDictionary_Init(object sender, EventArgs e)
    {
        ((UltraWebGrid)sender).InitializeDataSource += new InitializeDataSourceEventHandler(uwgDictionary_InitializeDataSource);
    }

    /// <summary>
    /// Событие инциализации данных
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void uwgDictionary_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        // On postback the data is reloaded first, so the grid shows the filter last stored by the
        // Ajax methods.
        if (this.Page.IsPostBack)
        {
            GetData();
        }

        // When no data is present the grid gets no source and shows nothing.
        if (this.Controller != null && this.Controller.Data != null)
        {
            ((UltraWebGrid)sender).DataSource = this.Controller.Data.DataSet.Tables[0];
        }
    }

    #endregion

    #region Ajax

    /// <summary>
    /// Установка выбранный показателей
    /// </summary>
    /// <param name="indicators"></param>
    /// <returns></returns>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string SetIndicator(string indicators)
    {
        try
        {
            // The indicator names arrive as one string joined by ';'.
            var listInicators = indicators.Split(';').ToList();

            // Each default indicator is shown only if its exact name is in the list, e.g. "A;C"
            // with defaults [A, B, C] gives flags true, false, true.
            for (int i = 0; i < Controller.DefaultIndicators.Length; i++)
            {
                var attr = Controller.DefaultIndicators[i];
                Controller.IndicatorsShown[i] = listInicators.Contains(attr);
            }

            Indicator = listInicators;
            GetData();
        }
        catch (System.Exception e)
        {
            // Any failure is returned to the script as the exception text instead of the usual
            // result.
            return e.Message;
        }

        return m_ret;
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string GetRegionInfo(string regionInfo)
    {
        // regionInfo is parsed as a query string, with values URL-decoded; e.g. "OKATO=45&Name=X"
        // gives code "45" and name "X".
        string okato = System.Web.HttpUtility.ParseQueryString(regionInfo).Get("OKATO");
        string regionName = System.Web.HttpUtility.ParseQueryString(regionInfo).Get("Name");

        string info = GetInfo(okato);

        // When no information is stored for the region, only its name is returned, kept on one
        // line.
        if (string.IsNullOrEmpty(info))
        {
            return string.Format("<nobr>{0}</nobr>", regionName);
        }
        else
        {
            return info;
        }
    }
    /// <summary>
    /// Установка выбранного признака
    /// </summary>
    /// <param name="priznak"></param>
    /// <returns></returns>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string SetPriznak(string priznak)
    {
        try
        {
            // Only stores the choice; the map is recoloured by Page_Load on the next request, from
            // the check on Priznak.
            Priznak = priznak;
        }
        catch (System.Exception e)
        {
            return e.Message;
        }

        return m_ret;
    }

    /// <summary>
    /// Отобразить подсказки с районами
    /// </summary>
    /// <param name="check"></param>
    /// <returns></returns>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string ShowCities(bool check)
    {
        // City titles and region titles exclude each other: turning city titles on while region
        // titles are on switches region titles off.
        ShowTitles = check;

        if (ShowRegionTitles && ShowTitles)
        {
            ShowRegionTitles = false;
        }

        return "";
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string ShowRegionsTitles(bool check)
    {
        // The mirror of ShowCities: turning region titles on switches city titles off.
        ShowRegionTitles = check;

        if (ShowRegionTitles && ShowTitles)
        {
            ShowTitles = false;
        }

        return "";
    }

    /// <summary>
    /// Установка выбранных фильтров
    /// </summary>
    /// <param name="orgLinks"></param>
    /// <param name="budjLink"></param>
    /// <param name="dtm1"></param>
    /// <param name="dtm2"></param>
    /// <param name="periodIn"></param>
    /// <param name="periodout"></param>
    /// <param name="narkinds"></param>
    /// <param name="indicator"></param>
    /// <param name="byRevizRegion"></param>
    /// <returns></returns>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string SetFilter(string orgLinks, string budjLink, string dtm1, string dtm2, string periodIn, string periodout, string narkinds, string indicator, bool byRevizRegion)
    {
        try
        {
            // The dates are stored as the strings the client sent; GetData converts them when the
            // data is next loaded.
            DTM1 = dtm1;
            DTM2 = dtm2;
            DPeriodIn = periodIn;
            DPeriodOut = periodout;

            if (!string.IsNullOrEmpty(orgLinks))
            {
                // A list such as "L:3;7" loses every "L:" and is split on ';', giving [3, 7]; an
                // empty list string clears that filter to null.
                List<int> sorg = orgLinks.Replace("L:", string.Empty).Split(';').Select(val => int.Parse(val)).ToList();
                Sorgs = sorg;
            }
            else
            {
                Sorgs = null;
            }

            if (!string.IsNullOrEmpty(budjLink))
            {
                List<int> budj = budjLink.Replace("L:", string.Empty).Split(';').Select(i => int.Parse(i)).ToList();
                Budget = budj;
            }
            else
            {
                Budget = null;
            }

            if (!string.IsNullOrEmpty(narkinds))
            {
                List<int> buff = narkinds.Replace("L:", string.Empty).Split(';').Select(i => int.Parse(i)).ToList();
                SNAR = buff;
            }
            else
            {
                SNAR = null;
            }

            // The indicator argument fills the SCALC list, not the Indicator property that
            // SetIndicator sets.
            if (!string.IsNullOrEmpty(indicator))
            {
                List<int> buff = indicator.Replace("L:", string.Empty).Split(';').Select(i => int.Parse(i)).ToList();
                SCALC = buff;
            }
            else
            {
                SCALC = null;
            }
            ByRevizRegion = byRevizRegion;
            // Nothing is reloaded here; the next postback or grid refresh runs GetData with these
            // values.
            return m_ret;
        }
        catch (Exception ex)
        {
            // A list item that is not an integer, e.g. the empty item after a trailing ';', makes
            // int.Parse throw; the dates are logged and the message is returned, and values set
            // before the failure stay.
            Loggers.Main.Error(string.Format("Ошибка при установки параметров:>[{0}:{1}:{2}:{3}]", DTM1, DTM2, DPeriodIn, DPeriodOut), ex);
            return ex.Message;
        }
    }

    /// <summary>
    /// Изменение текущего уровня отображения карты
    /// </summary>
    /// <param name="okato"></param>
    /// <returns></returns>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string ChangeMapLevel(string okato)
    {
        // The new level is stored and echoed back, and takes effect at the next data load through
        // PrepareArgs.
        CurrentRegion = okato;
        return CurrentRegion;
    }

    /// <summary>
    /// Переход на уровень выше
    /// </summary>
    /// <returns></returns>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string MapLevelUp()
    {
        // Moves one level up; when there is no parent code the level falls back to "00", the same
        // value the toolbar tooltip tests for.
        Controller.OKATO = SREGIONUpdController.GetParentOkato(Controller.OKATO);
        Controller.OKATO = Controller.OKATO.IsNullOrEmpty() ? "00" : Controller.OKATO;
        CurrentRegion = Controller.OKATO;
        return CurrentRegion;
    }

    /// <summary>
    /// включить или выключить подсветку организаций
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void ChangeChkOrg(bool value)
    {
        // The flag lives on the shared controller, so Page_Load reads it back into chkOrg on the
        // next first load.
        this.Controller.ПодсвечиватьОрганизации = value;
    }

    /// <summary>
    /// изменить положение сплиттера и сохранить в профиле
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void ChangeSplitterPos(int pos)
    {
        // The position is saved straight into the profile, which Page_Load hands to hfSplitterPos
        // on the next first load.
        m_controller = SafeCache<MapListController>.GetObject(PageId);
        m_controller.LSplitPos = pos;
        m_controller.SaveProfile(this.UserName);
    }

    /// <summary>
    /// Получить список индикаторов для выбранного меню
    /// </summary>
    /// <returns></returns>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public BindingList<string> GetItems()
    {
        // Returns the same list InitCmbPriznak fills the selector from, so list positions match
        // its item values.
        return Controller.Indicators;
    }

    #endregion
}
