/*
 * Edits one information record of an organization. Page_Load checks the orglink, infolink and
 * PageID query values. On a first request it opens the record through the base page's
 * UpdController and keeps the resulting InfoUpdController in Session for later requests.
 * Dictionary pickers and plain inputs are bound to the record's first table row, and each picker's
 * ValueChanged handler writes the chosen link back to InfoController.Row. The uwgDocProp grid
 * shows the record's T_SINFO_SPROP child rows sorted by ORD. The AjaxPro methods OnApply and
 * OnUnload commit through the controller found in SafeCache under the page id, and OnUnload also
 * clears InfoController so the next load opens the record again.
 */
#region using

using System;
using System.Collections.Generic;
using AjaxPro;
using Infragistics.WebUI.Misc;
using Infragistics.WebUI.UltraWebTab;
using Allabex.Core.Logging;
using Allabex.Core.WebResources;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI;
using Allabex.Revizor.Web.UI.Cache;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;
using Utils = Allabex.Revizor.Web.UI.Utils;
using Allabex.Core.WebViews.Utils;
using Infragistics.WebUI.UltraWebGrid;

#endregion

public partial class FormUpdInfoExt : IBasePageRevizEdit
{
    /// <summary>
    /// One Session entry under the fixed key "same", not keyed by page id. When it is non-empty,
    /// Page_Load passes it as AddOrEdit's third argument, so it must parse as an Int32.
    /// </summary>
    public string Same
    {
        get
        {
            var cc = Page.Session["same"] as string;
            return cc;
        }
        set
        {
            Page.Session["same"] = value;
        }
    }

    /// <summary>
    /// Never returns null: an unset Session entry reads as "0", which Page_Load treats as adding a
    /// record in the page title.
    /// </summary>
    public string InfoLink
    {
        get
        {
            var cc = Page.Session["InfoLink"] as string;
            return cc != null ? cc : "0";
        }
        set
        {
            Page.Session["InfoLink"] = value;
        }
    }

    /// <summary>
    /// The getter prefers the query string and yields "" when orglink is absent. The value the
    /// setter writes to Session is read back only when reading Request throws.
    /// </summary>
    public string orglink
    {
        get
        {
            try
            {
                return Request.QueryString["orglink"] ?? "";
            }
            catch (Exception)
            {
                return Page.Session["orglink"] as string;
            }
        }
        set
        {
            Page.Session["orglink"] = value;
        }
    }

    /// <summary>
    /// Holds the record's InfoUpdController across requests of the session. It is null before the
    /// first load and after OnUnload, and either case makes Page_Load open the record again.
    /// </summary>
    public InfoUpdController InfoController
    {
        get
        {
            return (InfoUpdController)Page.Session["InfoUpdController"];
        }
        set
        {
            Page.Session["InfoUpdController"] = value;
        }
    }

    /// <summary>
    /// Kept per page id: PageId "12" uses Session key "ProfileKey_12". An unset entry reads as
    /// empty, which gives the grid profile name "GRID_" in uwgDocProp_InitializeLayout.
    /// </summary>
    public string ProfileKey
    {
        get
        {
            var key = Session[string.Format("ProfileKey_{0}", PageId)];
            return key == null ? string.Empty : key.ToString();
        }
        set
        {
            Session[string.Format("ProfileKey_{0}", PageId)] = value;
        }
    }

    /// <summary>
    /// Same fallback as orglink: the query string wins, Session is used only when reading the
    /// request throws; the AjaxPro calls first store the page id the page's script passes.
    /// </summary>
    public string PageId
    {
        get
        {
            try
            {
                return Request.QueryString["PageId"] ?? "";
            }
            catch (Exception)
            {
                return Page.Session["FormUpdInfoExt_PageId"] as string;
            }
        }
        set
        {
            Page.Session["FormUpdInfoExt_PageId"] = value;
        }
    }

    protected override void OnInit(EventArgs e)
    {
        InitializeComponent();
        base.OnInit(e);
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary> 
    private void InitializeComponent()
    {
        uwgDocProp.InitializeDataSource += uwgDocProp_InitializeDataSource;
        uwgDocProp.InitializeLayout += uwgDocProp_InitializeLayout;
    }


    [JavaScriptLoad(
        ScriptsAllKey.DisplayData,
        ScriptsAllKey.SortGrid,
        ScriptsAllKey.QIP,
        ScriptsAllKey.GridUtils,
        ScriptsAllKey.RevizUtils)]
    protected void Page_Load(object sender, EventArgs e)
    {
        // Registering the type lets client script call OnUnload, OnApply and UpdateSPerson through
        // AjaxPro.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(FormUpdInfoExt));
        var cstype = this.GetType();
        // The key check keeps the stylesheet link from being emitted twice when the same key is
        // already registered on the page.
        if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
        {
            Page.ClientScript.RegisterClientScriptBlock(cstype, "jquery_style",
                                                        String.Format(
                                                            "<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>",
                                                            WebResourceHelper.GetWebResourceUrl(
                                                                "Allabex.Core.WebResources.dll", "jquery", "css", true)));
        }

        Utils.Scripts.RegisterAllScripts(this);


        //определям организацию
        orglink = Request.QueryString["orglink"];
        // Each identifier is required, and a missing one throws ArgumentException before any
        // controller work. The setters copy the values into Session so the AjaxPro calls can reach
        // them.
        if (string.IsNullOrEmpty(orglink))
            throw new ArgumentException("Не присвоен идентификатор организации");

        InfoLink = Request.QueryString["infolink"];

        if (string.IsNullOrEmpty(InfoLink))
            throw new ArgumentException("Не присвоен идентификатор связи");

        PageId = Request.QueryString["PageID"];
        if (string.IsNullOrEmpty(PageId))
            throw new ArgumentException("Не присвоен идентификатор страницы");

        Same = Request.QueryString["FormUpdInfoSame"];

        // A first request opens the requested record; a field's callback (ControlManager), which
        // runs the page as a first request too, reuses the InfoController kept in Session.
        GetData();
        // The InfoController == null test forces the record to open even on a postback, for
        // example after OnUnload has cleared it.
        if ((!IsPostBack && Request.Form[ControlManager.ControlField] == null) || InfoController == null)
        {
            if (string.IsNullOrEmpty(Same))
            {
                // Without Same, InfoLink 0 only adds the adding suffix to the title. AddOrEdit
                // receives the parsed link in either case, and Int32.Parse throws on a non-numeric
                // value.
                if (Int32.Parse(InfoLink) == 0)
                    Page.Title += "- добавление";

                // A RevizUpdController holds the information controller in ILC.UpdController, so
                // the call goes to that nested controller.
                if(UpdController is RevizUpdController)
                    ((RevizUpdController)UpdController).ILC.UpdController.AddOrEdit(Int32.Parse(InfoLink), 0);
                else
                    UpdController.AddOrEdit(Int32.Parse(InfoLink), 0);
            }
            else
            {
                // With Same set, the title always gets the adding suffix, and Same goes to
                // AddOrEdit as its third argument.
                Page.Title += "- добавление";

                if (UpdController is RevizUpdController)
                    ((RevizUpdController)UpdController).ILC.UpdController.AddOrEdit(Int32.Parse(InfoLink), 0, Int32.Parse(Same));
                else
                    UpdController.AddOrEdit(Int32.Parse(InfoLink), 0, Int32.Parse(Same));
            }

            // Only the Reviz path refreshes its list controller before taking the nested
            // controller. The other path casts UpdController directly, and that cast throws if it
            // is not an InfoUpdController.
            if (UpdController is RevizUpdController)
            {
                ((RevizUpdController)UpdController).RefreshInfoListController();
                InfoController = ((RevizUpdController)UpdController).ILC.UpdController;
            }
            else
            {
                InfoController = (InfoUpdController)UpdController;
            }
        }
        Title = Utils.Misc.PadString(Title);

        // Every dictionary below binds to Tables[0] of this dataset and reads or writes its first
        // row, so that row must exist.
        m_dataSet = InfoController.DSEdit;

        dictSOrgp.Code = "DICTIONARY_SORG";
        dictSOrgp.DataSource = m_dataSet.Tables[0];
        dictSOrgp.DataSourceFieldLinks = "S_ORGP";
        dictSOrgp.ValueChanged += (dictSOrgp_ValueChanged);
        dictSOrgp.DataBind();

        // S_ORGC defaults to the query string's organization, but only when the column is empty
        // and orglink is not 0. int.Parse throws on a non-numeric orglink.
        if ((m_dataSet.Tables[0].Rows[0].IsNull("S_ORGC")) && (int.Parse(orglink) != 0))
        {
            m_dataSet.Tables[0].Rows[0]["S_ORGC"] = int.Parse(orglink);
        }

        dictSOrgc.Code = "DICTIONARY_SORG";
        dictSOrgc.DataSource = m_dataSet.Tables[0];
        dictSOrgc.DataSourceFieldLinks = "S_ORGC";
        // The S_ORGC picker is limited by InfoController.RRegions, and the S_ORGR picker below is
        // limited to TypeOrg.Revizor organizations.
        dictSOrgc.WhereArgs = SORGListController.GetRegionOrgWhereArgs(InfoController.RRegions, 0);
        dictSOrgc.ValueChanged += (dictSOrgc_ValueChanged);
        dictSOrgc.DataBind();

        dictSOrgr.Code = "DICTIONARY_SORG";
        dictSOrgr.DataSource = m_dataSet.Tables[0];
        dictSOrgr.DataSourceFieldLinks = "S_ORGR";
        dictSOrgr.WhereArgs = SORGListController.GetTypeOrgWhereArgs(TypeOrg.Revizor);
        dictSOrgr.ValueChanged += (dictSOrgr_ValueChanged);
        dictSOrgr.DataBind();

        dictSInfo.Code = "DICTIONARY_SINFO";
        dictSInfo.DataSource = m_dataSet.Tables[0];
        dictSInfo.DataSourceFieldLinks = "S_INFO";
        dictSInfo.ValueChanged += (dictSInfo_ValueChanged);
        dictSInfo.DataBind();

        dictSNar.Code = "DICTIONARY_SNAR";
        dictSNar.DataSource = m_dataSet.Tables[0];
        dictSNar.DataSourceFieldLinks = "S_NAR";
        dictSNar.ValueChanged += (dictSNar_ValueChanged);
        dictSNar.DataBind();

        dictSPerson.Code = "DICTIONARY_SPERSON";
        dictSPerson.DataSource = m_dataSet.Tables[0];
        dictSPerson.DataSourceFieldLinks = "S_PERSON";
        dictSPerson.ValueChanged += (dictSPerson_ValueChanged);
        dictSPerson.ClientOnBeforeClick = "dictSPerson_onBefore();";
        // блокируем вызов JS-обработчика разблокировки бразуера при нажатии справочника
        dictSPerson.IsWait = true;
        dictSPerson.DataBind();

        // An empty date defaults to the end date of the information list the record belongs to
        // (the audit's or the information list's).
        if (m_dataSet.Tables[0].Rows[0].IsNull("DT"))
        {
            m_dataSet.Tables[0].Rows[0]["DT"] = ((InfoListController)InfoController.List).DEnd;
        }

        // These three columns are written back only by OnApply and OnUnload, from arr[0], arr[1]
        // and arr[2].
        dbDT.Value = InfoController.Row["DT"];
        cbSumma.Value = InfoController.Row["Summa"];
        ebContent.Text = InfoController.Row["CONTENT"].ToString();

        sumValControl.Val = InfoController.Row["S_VAL"];
        sumValControl.SummVal = InfoController.Row["SUMMAVAL"];
        // sumValControl receives the row's S_VAL and SUMMAVAL values plus the date and sum inputs
        // before it is bound.
        sumValControl.InitEx(dbDT, cbSumma);

        sumValControl.DataBind();
    }

    private void uwgDocProp_InitializeDataSource(object sender, UltraGridEventArgs e)
    {
        // The guard tests the base UpdController and its dataset, but the table bound is the one
        // in InfoController's dataset.
        if (UpdController != null && UpdController.DSEdit != null)
            uwgDocProp.DataSource = InfoController.DSEdit.Tables["T_SINFO_SPROP"];
    }

    private void uwgDocProp_InitializeLayout(object sender, LayoutEventArgs e)
    {
        // Clearing first leaves ORD ascending as the only sorted column of band 0.
        uwgDocProp.DisplayLayout.Bands[0].SortedColumns.Clear();

        WebDictionaryManager.SetDictionaryColumn(
            uwgDocProp,
            uwgDocProp.Bands[0].Columns.FromKey("S_PROP"),
            new[] { "CODE", "NAME", "TYPE" }, null, false);

        UltraGridColumn orderColumn = uwgDocProp.DisplayLayout.Bands[0].Columns.FromKey("ORD");
        orderColumn.SortIndicator = SortIndicator.Ascending;
        uwgDocProp.DisplayLayout.Bands[0].SortedColumns.Add(orderColumn);

        // Gives the S_PROP dictionary the links already present in the record's child rows, taken
        // from InfoController.Row.
        ListController ld = WebDictionaryManager.GetRefController(
            uwgDocProp.DisplayLayout.Bands[0].Columns.FromKey("S_PROP")) as DictionaryListController;
        if (ld != null)
        {
            // Action is reset to Empty before Links is set. For example, child rows with S_PROP 3
            // and 8 give Links [3, 8].
            ld.Action = SelectListAction.Empty;
            List<Int32> tmp = DataUtils.GetLinks(
                InfoController.Row.GetChildRows("T_SINFO_SPROP"),
                "S_PROP");
            ld.Links = tmp;
        }
        GridUtilits.SetColumnProperties(InfoController.DSEdit.Tables["T_SINFO_SPROP"], uwgDocProp);
        GridUtilits.SetColumnEnumList(uwgDocProp, "S_PROP_TYPE", typeof(CalcType));
        // Only VAL is made editable here. Other columns keep what SetColumnProperties gave them.
        uwgDocProp.Columns.FromKey("VAL").AllowUpdate = AllowUpdate.Yes;

        // The saved column profile is applied only on the first request, so a postback keeps the
        // grid's current layout.
        if (IsPostBack == false)
        {
            GridUtils.LoadProfile(uwgDocProp, string.Format("GRID_{0}", ProfileKey));
        }
    }

    private void dictSOrgp_ValueChanged(string[] value)
    {
        // Picker values arrive as strings. "0" clears the link to DBNull, and any other value is
        // parsed, so ["25"] stores 25. A non-numeric value throws FormatException. The handlers
        // below apply the same rule to their own columns.
        InfoController.Row["S_ORGP"] = value[0] == "0" ? DBNull.Value : (object)Int32.Parse(value[0]);
    }

    private void dictSOrgc_ValueChanged(string[] value)
    {
        InfoController.Row["S_ORGC"] = value[0] == "0" ? DBNull.Value : (object)Int32.Parse(value[0]);
    }

    private void dictSOrgr_ValueChanged(string[] value)
    {
        InfoController.Row["S_ORGR"] = value[0] == "0" ? DBNull.Value : (object)Int32.Parse(value[0]);
    }

    private void dictSInfo_ValueChanged(string[] value)
    {
        InfoController.Row["S_INFO"] = value[0] == "0" ? DBNull.Value : (object)Int32.Parse(value[0]);
    }

    private void dictSNar_ValueChanged(string[] value)
    {
        InfoController.Row["S_NAR"] = value[0] == "0" ? DBNull.Value : (object)Int32.Parse(value[0]);
    }

    private void dictSPerson_ValueChanged(string[] value)
    {
        InfoController.Row["S_Person"] = value[0] == "0" ? DBNull.Value : (object)Int32.Parse(value[0]);
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void OnUnload(bool oEvent, string[] arr, string pageId)
    {
        try
        {
            // The page id is stored before the checks so that they, and the SafeCache key below,
            // use the id the client sent.
            PageId = pageId;
            if (string.IsNullOrEmpty(InfoLink))
                throw new ArgumentException("Не присвоен идентификатор связи");
            if (string.IsNullOrEmpty(PageId))
                throw new ArgumentException("Не присвоен идентификатор страницы");
            ListController l = SafeCache<ListController>.GetObject(PageId);
            // For a RevizListController the information controller is nested two levels down.
            // Otherwise the cached list is used as an InfoListController.
            InfoUpdController controller = (l is RevizListController) ?
                (l as RevizListController).UpdController.ILC.UpdController :
                (l as InfoListController).UpdController;

            if (oEvent)
            {
                controller.Row["DT"] = Utils.Convert.ConvertStringToDate(arr[0]);
                // Double.Parse uses the server's current culture, so arr[1] must use its decimal
                // separator.
                controller.Row["Summa"] = Double.Parse(arr[1]);
                controller.Row["CONTENT"] = arr[2];
                controller.Save();
            }
            else
            {
                controller.Cancel();
            }
            // The list controller is written back to the cache after Save or Cancel.
            // InfoController is then cleared so the next Page_Load opens the record afresh.
            SafeCache<ListController>.SaveObject(PageId, l);
            InfoController = null;
        }
        catch (Exception ex)
        {
            // Every error, including a missing identifier, is logged and passed on to the client.
            Loggers.Main.Error("Ошибка при обработке транзакции ", ex);
            throw;
        }
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void OnApply(string[] arr, string pageId)
    {
        try
        {
            PageId = pageId;
            if (string.IsNullOrEmpty(InfoLink))
                throw new ArgumentException("Не присвоен идентификатор связи");
            if (string.IsNullOrEmpty(PageId))
                throw new ArgumentException("Не присвоен идентификатор страницы");
            ListController l = SafeCache<ListController>.GetObject(PageId);
            InfoUpdController controller = (l is RevizListController) ?
                (l as RevizListController).UpdController.ILC.UpdController :
                (l as InfoListController).UpdController;
            controller.Row["DT"] = Utils.Convert.ConvertStringToDate(arr[0]);
            controller.Row["Summa"] = Double.Parse(arr[1]);
            controller.Row["CONTENT"] = arr[2];
            controller.Apply();
            SafeCache<ListController>.SaveObject(PageId, l);
        }
        catch(Exception ex)
        {
            Loggers.Main.Error("Ошибка при обработке транзакции ", ex);
            throw;
        }
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void UpdateSPerson(string ID, string PageID)
    {
        if (string.IsNullOrEmpty(ID))
            throw new ArgumentException("не определен ID");
        if (string.IsNullOrEmpty(PageID))
            throw new ArgumentException("не определен PageID");

        // The dictionary controller is read under ID and PageID joined and upper-cased:
        // "dictSPerson" with "ab1" reads key "DICTSPERSONAB1".
        var dc = (DictionaryListController)Page.Session[string.Format("{0}{1}", ID, PageID).ToUpper()];

        dc.Action = SelectListAction.Empty;
        // Resets the selection action, then applies the person where arguments that InfoController
        // provides.
        dc.SetPropertyFromWhereArgs(InfoController.PersonWhereArgs);

        Page.Session[ID + PageID] = dc;
    }

   
}
