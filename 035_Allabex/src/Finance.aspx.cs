/*
 * Shows the financing records of a revision act in a grid and lets the user tick which of them
 * belong to the act. Grid events run in order: InitializeDataSource refreshes the controller's
 * financing list and binds its data set, InitializeLayout adds checkbox columns and dictionary
 * settings, and InitializeRow sets each row's tick from the act's REVIZMONEY child rows. Ticks
 * from the browser reach CheckFinanc through the AJAX method SetSelection, and the budget
 * dictionary writes its chosen links to VbudjLinks. Every handler calls GetData before touching
 * UpdController. View state, ProfileKey and the page id are kept in the session under the page id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using Infragistics.WebUI.Misc;
using Infragistics.WebUI.UltraWebGrid;
using AjaxPro;

using Allabex.Core.WebViews;
using Allabex.Core.WebViews.Utils;

using Allabex.Revizor.Web.UI;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Utils;

using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;

using Allabex.Core.WebResources;


/// <summary>
/// Страница Акты ревизии/Финансирование
/// </summary>
public partial class Plugins_Revisions_Damages_Finance : IBasePageRevizEdit
{
    protected Allabex.Revizor.Web.UI.Controls.DictionaryControl dictVBudj;
    protected UltraWebGrid uwgDamagesFinancing;
    protected WebAsyncRefreshPanel WebAsyncRefreshPanel2;
    protected System.Web.UI.HtmlControls.HtmlForm FormListFinanc;
    /// <summary>
    /// Hides the base property with a cast; an UpdController of any other type throws
    /// InvalidCastException here.
    /// </summary>
    protected new RevizUpdController UpdController { get { return (RevizUpdController)base.UpdController; } }

    /// <summary>
    /// ключ для профиля грида
    /// </summary>
    public string ProfileKey
    {
        // One key per page id; for example, an FLC with Code "FIN" and Action value 2 is stored as
        // "FIN2".
        set { Session[String.Format("ProfileKey_{0}", PageId)] = value; }
        get
        {
            object obj = Session[String.Format("ProfileKey_{0}", PageId)];
            // Before InitializeDataSource has stored a key, callers get an empty string, not null.
            if (obj == null)
                return string.Empty;
            return obj.ToString();
        }
    }

    protected override void OnLoadComplete(EventArgs e)
    {
        //выделить первую запись если ничего не выделено
        if ((uwgDamagesFinancing.DisplayLayout.SelectedRows.Count == 0) && (uwgDamagesFinancing.Rows.Count > 0))
        {
            // With rows present and none selected, row 0 becomes both selected and active; an
            // empty grid is left as it is.
            uwgDamagesFinancing.DisplayLayout.SelectedRows.Add(uwgDamagesFinancing.Rows[0]);
            uwgDamagesFinancing.DisplayLayout.ActiveRow = uwgDamagesFinancing.Rows[0];
        }
        base.OnLoadComplete(e);
    }

    /// <summary>
    /// Идентификатор страницы для доступа к контроллку
    /// </summary>
    public string PageId
    {
        get
        {
            try
            {
                // A missing PageId parameter yields an empty string, not null.
                string p = Request.QueryString["PageId"];
                return p ?? "";
            }
            catch (Exception)
            {
                // The session copy is read only when reading the query string throws; the setter
                // writes only this session copy.
                return Page.Session["Plugins_Revisions_Damages_Finance_PageId"] as string;
            }
        }
        set { Page.Session["Plugins_Revisions_Damages_Finance_PageId"] = value; }
    }


    /// <summary>
    /// Загружает настройки для контролов на странице
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
        InitializeComponent();
        base.OnInit(e);
    }

    private void InitializeComponent()
    {
        uwgDamagesFinancing.InitializeLayout += new InitializeLayoutEventHandler(uwgFinancing_InitializeLayout);
        uwgDamagesFinancing.InitializeRow += new InitializeRowEventHandler(uwgDamagesFinancing_InitializeRow);
        uwgDamagesFinancing.InitializeDataSource += new InitializeDataSourceEventHandler(uwgFinancing_InitializeDataSource);
    }

    /// <summary>
    /// Обработка строки грида
    /// </summary>
    private void uwgDamagesFinancing_InitializeRow(object sender, RowEventArgs e)
    {
        //если необходимо форматировать под справочник "выбора"
        GetData();
        // Ticks are set only in financing mode, only for FINANC band rows, and only when the
        // CHECKED column added in InitializeLayout is present.
        if (!UpdController.IsFinanc) return;
        if (e.Row.Band.Key != "FINANC")
            return;
        if (!e.Row.Cells.Exists("CHECKED")) 
            return;
        int link = (int)e.Row.Cells.FromKey("LINK").Value;
        // Example: if the act's REVIZMONEY rows link financing 5 and 8, a row with LINK 8 is
        // ticked and a row with LINK 3 is cleared.
        if (DataUtils.GetLinks(UpdController.Row.GetChildRows("REVIZMONEY"), "FINANC").Contains(link))
            e.Row.Cells.FromKey("CHECKED").Value = true;
        else
            e.Row.Cells.FromKey("CHECKED").Value = false;
    }

    /// <summary>
    /// загрузка страницы
    /// </summary>
    [JavaScriptLoad(ScriptsAllKey.CommonClass, ScriptsAllKey.Dialog, ScriptsAllKey.Common, ScriptsAllKey.EventClass, ScriptsAllKey.Dictionary, ScriptsAllKey.Grid)]
    protected void Page_Load(object sender, EventArgs e)
    {
        //ajax
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Plugins_Revisions_Damages_Finance));

        //scripts
        Scripts.RegisterAllScripts(Page);


        //dictionaries
        dictVBudj.Code = "DICTIONARY_SVBUDJ";
        // The dictionary filters by the budget links already held by the controller. Its
        // ValueChanged handler is attached again on each load, because handlers added in code do
        // not persist across requests.
        dictVBudj.Action = SelectListAction.Filter;
        dictVBudj.Links = UpdController.VbudjLinks;
        dictVBudj.ValueChanged += new Allabex.Revizor.Web.UI.Controls.DictionaryControl.CheckChangedDelegate(dictVBudj_ValueChanged);
        dictVBudj.DataBind();

        ClientScriptManager cs = Page.ClientScript;

        Type utilsType = base.GetType();

        // Each block is registered once per page under its key, so a second registration of the
        // script or stylesheet is skipped.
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

        // These are names of client functions the grid calls after a cell edit, on double click
        // and before a row is deleted.
        uwgDamagesFinancing.DisplayLayout.ClientSideEvents.AfterCellUpdateHandler = "AfterFinanceUpdateClick";
        uwgDamagesFinancing.DisplayLayout.ClientSideEvents.DblClickHandler = "uwgDamagesFinancingDblClick";
        uwgDamagesFinancing.DisplayLayout.ClientSideEvents.BeforeRowDeletedHandler = "BeforeRowDelete";
    }

    /// <summary>
    /// Настройка грида 
    /// </summary>
    private void uwgFinancing_InitializeLayout(object sender, LayoutEventArgs e)
    {
        UltraWebGrid grid = (UltraWebGrid)sender;
        GridUtils.LocalizeGrid(grid);
        // All bands are read-only by default; only FINANC is reopened, so its checkbox columns can
        // be changed.
        uwgDamagesFinancing.DisplayLayout.AllowUpdateDefault = Infragistics.WebUI.UltraWebGrid.AllowUpdate.No;

        GridUtilits.AddCheckedColumn(uwgDamagesFinancing.DisplayLayout.Bands.FromKey("FINANC"));

        uwgDamagesFinancing.DisplayLayout.Bands.FromKey("FINANC").AllowUpdate = AllowUpdate.Yes;
        //свойства справочников
        FinancUI.SetColumnProperties(UpdController.FLC.Data.DataSet, uwgDamagesFinancing);
        //установка свойств справочников
        FinancUI.SetDictionaryColumns(UpdController.FLC.Data.DataSet, uwgDamagesFinancing);

        UltraGridBand tmpBand = uwgDamagesFinancing.Bands.FromKey("FINANC");
        // The "Повторно" checkbox column is added only when the band has no column under the
        // RevizMoneyAgain key.
        if (!tmpBand.Columns.Exists(UpdController.RevizMoneyAgain))
        {
           GridUtilits.AddCheckedColumn(tmpBand,"Повторно");
        }
    }

    /// <summary>
    /// Получение источника данных грда
    /// </summary>
    private void uwgFinancing_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        GetData();

        // Outside financing mode the list is not refreshed and no data source is bound.
        if (!UpdController.IsFinanc) return;

        UpdController.RefreshFinancListController();

        if (UpdController.FLC != null && UpdController.FLC.Data != null && UpdController.FLC.Data.DataSet != null)
        {
            uwgDamagesFinancing.DataSource = UpdController.FLC.Data.DataSet;
        }
        // The grid profile key is built from the list's code and its action value.
        ProfileKey = String.Format("{0}{1}", UpdController.FLC.Code, (int)UpdController.FLC.Action);
    }

    /// <summary>
    /// Установка выбора
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string SetSelection(string link, bool val)
    {
        GetData();

        // The link arrives as text; a non-numeric value makes int.Parse throw before CheckFinanc
        // runs.
        UpdController.CheckFinanc(int.Parse(link), val);

        return string.Empty;
    }

    /// <summary>
    /// Иземнение выделения справочника
    /// </summary>
    private void dictVBudj_ValueChanged(string[] value)
    {
        GetData();
        List<int> links = new List<int>();
        foreach (string val in value)
        {
            // Each selected value must be numeric or int.Parse throws. An empty selection stores
            // an empty list, replacing the previous links entirely.
            links.Add(int.Parse(val));
        }
        UpdController.VbudjLinks = links;
    }

    /// <summary>
    /// Загружает представление страницы из хранилища
    /// (переопределено для сохранения страницы в сессии для выполнения AJAX функций)
    /// </summary>
    protected override object LoadPageStateFromPersistenceMedium()
    {
        // The key joins the form ID and the page id, so AJAX calls that post no form still reach
        // the same state, and each open copy of the page keeps its own.
        return Session[Form.ID + "_" + PageId];
    }

    /// <summary>
    /// Сохраняет представление страницы в хранилище
    /// (переопределено для сохранения страницы в сессии для выполнения AJAX функций)
    /// </summary>
    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        // Session.Add overwrites the previous request's state stored under the same key.
        Session.Add(Form.ID + "_" + PageId, viewState);
    }

    /// <summary>
    /// Профайл текущего пользователя
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        // Typed access to the current profile in place of the base member.
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    /// <summary>
    /// Приложение
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        // Typed access to the application instance in place of the base member.
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }
}
