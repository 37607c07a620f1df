using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AjaxPro;

using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.UltraWebNavigator;
using Infragistics.WebUI.UltraWebTab;
using Infragistics.WebUI.UltraWebChart;
using Infragistics.WebUI.Misc;

using Allabex.Core.WebViews;
using Allabex.Core.WebViews.Utils;


using Allabex.Revizor.Web.UI;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Utils;


using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;

using Allabex.Core.WebResources;

/// <summary>
/// Страница Акты ревизии/Нарушения СУБФ/Сведения о нарушениях на объектах проверки
/// </summary>
public partial class Plugins_Revisions_Damages_InfoNar : IBasePageRevizEdit
{
    protected UltraWebGrid uwgDamagesNar;
    protected WebAsyncRefreshPanel WebAsyncRefreshPanel5;
    protected HtmlForm form1;
    protected new RevizUpdController UpdController { get { return (RevizUpdController)base.UpdController; } }

    /// <summary>
    /// ключ для профиля грида
    /// </summary>
    public string ProfileKey
    {
        // The session slot is keyed by PageId, so two open copies of this page with different
        // PageID values keep separate grid profiles.
        set { Session[string.Format("ProfileKey_{0}", PageId)] = value; }
        get
        {
            object obj = Session[string.Format("ProfileKey_{0}", PageId)];
            // Before the data source has run there is no key yet, and an empty string is returned,
            // so the profile name becomes "GRID_".
            if (obj == null)
                return string.Empty;
            return obj.ToString();
        }
    }


    /// <summary>
    /// Загружает настройки для контролов на странице
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
        // Handlers must be attached before base.OnInit so the grid's initialization events already
        // reach them.
        InitializeComponent();
        base.OnInit(e);
    }

    private void InitializeComponent()
    {
        uwgDamagesNar.InitializeLayout += new InitializeLayoutEventHandler(uwgDamagesNar_InitializeLayout);
        uwgDamagesNar.InitializeDataSource += new InitializeDataSourceEventHandler(uwgDamagesNar_InitializeDataSource);
        uwgDamagesNar.InitializeRow += new InitializeRowEventHandler(uwgDamagesNar_InitializeRow);
    }

    /// <summary>
    /// загрузка страницы
    /// </summary>
    [JavaScriptLoad(ScriptsAllKey.CommonClass, ScriptsAllKey.Dialog, ScriptsAllKey.Common, ScriptsAllKey.EventClass, ScriptsAllKey.Layer, ScriptsAllKey.Grid)]
    protected void Page_Load(object sender, EventArgs e)
    {
        //ajax
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Plugins_Revisions_Damages_InfoNar));

        //scripts
        Scripts.RegisterAllScripts(Page);
        ClientScriptManager cs = Page.ClientScript;
        Type utilsType = base.GetType();

        if (!Page.ClientScript.IsClientScriptBlockRegistered("GridUtils"))
        {
            string scriptUrlGrid = WebResourceHelper.GetWebResourceUrl(@"Allabex.Core.WebResources.dll", "GridUtils", "js");
            Page.ClientScript.RegisterClientScriptBlock(utilsType, "GridUtils", string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", scriptUrlGrid));
        }
        if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
        {
            string scriptUrlScriptsjScroll = WebResourceHelper.GetWebResourceUrl(@"Allabex.Core.WebResources.dll", "jquery", @"css", true);
            Page.ClientScript.RegisterClientScriptBlock(utilsType, "jquery_style", string.Format("<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>", scriptUrlScriptsjScroll));
        }
        uwgDamagesNar.DisplayLayout.ClientSideEvents.DblClickHandler = "uwgDamagesNarDblClick";
    }

    /// <summary>
    /// Формирование грида
    /// </summary>
    private void uwgDamagesNar_InitializeLayout(object sender, LayoutEventArgs e)
    {
        GridUtils.LocalizeGrid(uwgDamagesNar);
        uwgDamagesNar.DisplayLayout.AllowUpdateDefault = Infragistics.WebUI.UltraWebGrid.AllowUpdate.No;
        //установка свойств справочников
        InfoUI.SetDictionaryColumns(UpdController.ILC, uwgDamagesNar);

        // Column properties come from the controller's first two tables and are applied only on
        // the first load; postbacks keep what the grid restored from view state.
        if (!IsPostBack)
        {
            GridUtilits.SetColumnProperties(UpdController.ILC.Data.DataSet.Tables[0], uwgDamagesNar);
            GridUtilits.SetColumnProperties(UpdController.ILC.Data.DataSet.Tables[1], uwgDamagesNar);
        }


        //update от профиля
        if (!IsPostBack)
            GridUtils.LoadProfile(uwgDamagesNar, String.Format("GRID_{0}", ProfileKey));
        else
            GridUtils.SaveProfile(uwgDamagesNar, String.Format("GRID_{0}", ProfileKey));
    }

    /// <summary>
    /// Получение источника данных для грида
    /// </summary>
    private void uwgDamagesNar_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        // GetData runs before PageId is read from the query string, so it sees whatever PageId
        // held before this request.
        GetData();

        PageId = Request.QueryString["PageID"];
        if (string.IsNullOrEmpty(PageId))
        {
            // A missing PageID stops the request, because the session keys and the controller
            // cache both depend on it.
            throw new ArgumentException("Не присвоен идентификатор страницы");
        }

        //в случае если данные не обновились необходимо пересоздать контроллер всех нарушений объектов ревизии
        UpdController.RefreshInfoListController();

        // Without a list controller the grid gets no data source and ProfileKey is left unchanged.
        if (UpdController.ILC == null) 
            return;
        UpdController.ILC.GetData();

        // If the data or its DataSet is null the grid keeps its previous data source rather than
        // being cleared.
        if (UpdController.ILC.Data != null && UpdController.ILC.Data.DataSet != null)
        {
            uwgDamagesNar.DataSource = UpdController.ILC.Data.DataSet;
        }
        // The profile key joins the controller code and the numeric action, e.g. code "X" with
        // action 2 gives "X2", so each list and mode keeps its own layout.
        ProfileKey = String.Format("{0}{1}", UpdController.ILC.Code, (int)UpdController.ILC.Action);
    }
    
    /// <summary>
    /// обработка строки в гриде
    /// </summary>
    private void uwgDamagesNar_InitializeRow(object sender, RowEventArgs e)
    {
        // Rows are coloured only in the info mode; otherwise they keep the grid defaults.
        if (!UpdController.IsInfo) return;

        System.Drawing.Color backColor = System.Drawing.Color.Empty;
        System.Drawing.Color foreColor = System.Drawing.Color.Empty;

        // The table is found by the name of the bound view's table and the row by the grid row's
        // DataKey, so each band resolves against its own table.
        DataRow row = UpdController.ILC.Data.DataSet.Tables[((DataRowView)e.Data).DataView.Table.ToString()].Rows.Find(e.Row.DataKey);
        // A row that is not found gets Color.Empty, which clears any colour left from a previous
        // binding.
        if (row != null)
        {
            System.Collections.Generic.Dictionary<string, System.Drawing.Color> clros = UpdController.ILC.GetRowColor(row);
            // GetRowColor must return both "BackColor" and "TextColor" keys, or the indexer
            // throws.
            backColor = clros["BackColor"];
            foreColor = clros["TextColor"];
        }

        e.Row.Style.BackColor = backColor;
        e.Row.Style.ForeColor = foreColor;
    }

    /// <summary>
    /// Событие срабатывает после выполнения метода Page.OnLoad.
    /// </summary>
    protected override void OnLoadComplete(EventArgs e)
    {
        //выделить первую запись если ничего не выделено
        if ((uwgDamagesNar.DisplayLayout.SelectedRows.Count == 0) && (uwgDamagesNar.Rows.Count > 0))
        {
            // Runs after all load handlers so a selection restored from the postback is kept; only
            // an empty selection on a non-empty grid falls back to the first row.
            uwgDamagesNar.DisplayLayout.SelectedRows.Add(uwgDamagesNar.Rows[0]);
            uwgDamagesNar.DisplayLayout.ActiveRow = uwgDamagesNar.Rows[0];
        }
        base.OnLoadComplete(e);
    }



    /// <summary>
    /// Загружает представление страницы из хранилища
    /// (переопределено для сохранения страницы в сессии для выполнения AJAX функций)
    /// </summary>
    protected override object LoadPageStateFromPersistenceMedium()
    {
        // View state lives in the session under the form ID and the page id instead of the page, so
        // AJAX calls that have no posted form still share it; each copy of the page has its own.
        return Session[Form.ID + "_" + PageId];
    }

    /// <summary>
    /// Сохраняет представление страницы в хранилище
    /// (переопределено для сохранения страницы в сессии для выполнения AJAX функций)
    /// </summary>
    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        Session.Add(Form.ID + "_" + PageId, viewState);
    }

    /// <summary>
    /// Профайл текущего пользователя
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile) Context.Profile; }
    }

    /// <summary>
    /// Приложение
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }
}
