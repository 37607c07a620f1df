/*
 * Edits an address record. On the first request, Page_Load binds seven dictionary selectors
 * (country, region, district, city, settlement, street, postal index) and the house fields to
 * Controller.Row, and points their client handlers at a script object oAdr that OnPreRender
 * declares. The Ajax methods narrow the next dictionary's list to the parent already chosen. Each
 * finds its list controller in session under the control name plus the page id, takes the deepest
 * nonzero parent link, and adds that parent's CODE, which GetCode reads from the parent
 * dictionary's own session controller.
 */
using System;
using Convert = System.Convert;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxPro;
using System.Web.UI.HtmlControls;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI.Scipts;
using System.Web;

[AjaxNamespace("Module_Dictionary_EditSAdr")]
public partial class Module_Dictionary_EditSAdr : PageDictionaryEdit
{
    #region Поля
    [JavaScriptLoad(new ScriptsAllKey[] { (ScriptsAllKey)2, (ScriptsAllKey)7, (ScriptsAllKey)39, (ScriptsAllKey)13, (ScriptsAllKey)9, (ScriptsAllKey)14, (ScriptsAllKey)4 })]
    protected void Page_Load(object sender, EventArgs e)
    {
        // Both the page type and its base type are registered, so the client can call AjaxMethod
        // members declared on either.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Module_Dictionary_EditSAdr));
        AjaxPro.Utility.RegisterTypeForAjax(typeof(PageDictionaryEdit));

        Scripts.RegisterAllScripts(this);

        // PageId separates this editing instance from others in the same session; the client sends
        // it back as pageID, and it suffixes every session key read by the Ajax methods below.
        PageId = Request.QueryString["PageId"];

        Title = "Адреса";

        // Controller.Row is read only after base.OnLoad, and every control below is bound to that
        // row.
        base.OnLoad(sender, e);
        var row = Controller.Row;
        // Selectors are bound and handlers assigned only on the first request, not on postbacks.
        if (!IsPostBack)
        {
            dictOKSM.DataSource = Controller.Row;
            dictOKSM.Action = SelectListAction.DirectSelect;

            // dict_Changed and the other handlers named below are members of oAdr, which the
            // script from OnPreRender creates.
            dictOKSM.ClientOnAfterClick = "oAdr.dict_Changed();";
            dictOKSM.IsWait = false;

            dictOKSM.DataBind();

            dictRegion.DataSource = Controller.Row;
            dictRegion.Action = SelectListAction.DirectSelect;
            // Region through index get a click handler on oAdr; the matching
            // dict..._BeforeCallDictionary methods below take the selected parent links and the
            // page id.
            dictRegion.ClientOnClick = "oAdr.dictRegion_OnClick()";
            dictRegion.ClientOnAfterClick = "oAdr.dict_Changed();";
            dictRegion.DataBind();

            dictRayon.DataSource = Controller.Row;
            dictRayon.Action = SelectListAction.DirectSelect;
            dictRayon.ClientOnClick = "oAdr.dictRayon_OnClick()";
            dictRayon.ClientOnAfterClick = "oAdr.dict_Changed();";
            dictRayon.DataBind();

            dictCity.DataSource = Controller.Row;
            dictCity.Action = SelectListAction.DirectSelect;
            dictCity.ClientOnClick = "oAdr.dictCity_OnClick();";
            dictCity.ClientOnAfterClick = "oAdr.dict_Changed();";
            dictCity.DataBind();

            dictNPunkt.DataSource = Controller.Row;
            dictNPunkt.Action = SelectListAction.DirectSelect;
            dictNPunkt.ClientOnClick = "oAdr.dictNPunkt_OnClick()";
            dictNPunkt.ClientOnAfterClick = "oAdr.dict_Changed();";
            dictNPunkt.DataBind();

            dictStreet.DataSource = Controller.Row;
            dictStreet.Action = SelectListAction.DirectSelect;
            dictStreet.ClientOnClick = "oAdr.dictStreet_OnClick()";
            dictStreet.ClientOnAfterClick = "oAdr.dict_Changed();";
            dictStreet.DataBind();

            dictIndex.DataSource = Controller.Row;
            dictIndex.Action = SelectListAction.DirectSelect;
            dictIndex.ClientOnClick = "oAdr.dictIndex_OnClick()";
            dictIndex.ClientOnAfterClick = "oAdr.dict_Changed();";
            dictIndex.DataBind();

            // HOUSE, CORP and FLAT receive a text copy of the row values, while ADDTEXT below is
            // data-bound to its column.
            HOUSE.Value = Controller.Row["HOUSE"].ToString();
            CORP.Value = Controller.Row["CORP"].ToString();
            FLAT.Value = Controller.Row["FLAT"].ToString();
            ADDTEXT.SetDataBinding(row, "ADDTEXT");
            ADDTEXT.ClientOnAfterChange = "oAdr.ADDTEXT_OnAfterChange";
        }
    }

    protected override void OnPreRender(EventArgs e)
    {
        // регистрируем js объект который обслуживает текущую страницу
        Type csType = GetType();
        ClientScriptManager cs = Page.ClientScript;

        // The registered script declares oAdr once per page and passes GetBaseArgs as the
        // DialogSAdr constructor arguments.
        if (!cs.IsClientScriptBlockRegistered(csType, String.Format("{0}_Init", ClientID)))
        {
            // аргументы, которые передаются в конструктор DialogSAdr
            string myArgs = GetBaseArgs();
            Page.ClientScript.RegisterClientScriptBlock(csType, String.Format("{0}_init", ClientID), String.Format(@"<script type=""text/javascript"">var oAdr = new DialogSAdr({0});</script>", myArgs));
        }
        base.OnPreRender(e);

    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void dictRegion_BeforeCallDictionary(int country, string pageID)
    {
        // A missing session controller means no list data for this page id, so the call fails with
        // an exception.
        var lc = HttpContext.Current.Session["dictRegion" + pageID] as DictionaryListController;
        if (lc == null)
            throw new Exception("Нет данных!");

        // Clearing first leaves country (SOKSM) as the only filter on the region list.
        lc.WhereArgs.Clear();
        lc.WhereArgs.Add("SOKSM", country);
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void dictRayon_BeforeCallDictionary(int region, string pageID)
    {
        var lc = HttpContext.Current.Session["dictRayon" + pageID] as DictionaryListController;
        if (lc == null)
            throw new Exception("Нет данных!");

        // Districts are filtered by the region link and by the region's CODE as ParentCode.
        var wa = ListController.GetLinkSelfWhereArgs(region);
        wa.Add("ParentCode", GetCode(region, "dictRegion", pageID));
        lc.SetPropertyFromWhereArgs(wa);
    }

    /// <summary>
    /// Looks up the controller of dictionary dictID for this page, reads the row with the given
    /// link, and returns its CODE. A missing row gives an empty string; a missing controller
    /// throws.
    /// </summary>
    private static string GetCode(int link, string dictID, string pageID)
    {
        var lc = HttpContext.Current.Session[dictID + pageID] as DictionaryListController;
        if (lc == null)
            throw new Exception("Нет данных!");
        var row = lc.UpdController.GetRow(link);
        return row == null ? string.Empty : row["CODE"].ToString();
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void dictCity_BeforeCallDictionary(int rayon, int region, string pageID)
    {
        var lc = HttpContext.Current.Session["dictCity" + pageID] as DictionaryListController;
        if (lc == null)
            throw new Exception("Нет данных!");
        // A zero argument means nothing is selected, so the district falls back to the region.
        // With rayon=0 and region=15, link 15 is used and ParentCode comes from row 15 of
        // dictRegion.
        var wa = ListController.GetLinkSelfWhereArgs(rayon != 0 ? rayon : region);
        wa.Add("ParentCode", rayon != 0 ? GetCode(rayon, "dictRayon", pageID) : GetCode(region, "dictRegion", pageID));
        lc.SetPropertyFromWhereArgs(wa);
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void dictNPunkt_BeforeCallDictionary(int city, int rayon, string pageID)
    {
        var lc = HttpContext.Current.Session["dictNPunkt" + pageID] as DictionaryListController;
        if (lc == null)
            throw new Exception("Нет данных!");
        // Settlements use the city if one is chosen, otherwise the district.
        var wa = ListController.GetLinkSelfWhereArgs(city != 0 ? city : rayon);
        wa.Add("ParentCode", city != 0 ? GetCode(city, "dictCity", pageID) : GetCode(rayon, "dictRayon", pageID));
        lc.SetPropertyFromWhereArgs(wa);
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void dictStreet_BeforeCallDictionary(int region, int npunkt, int city, string pageID)
    {
        var lc = HttpContext.Current.Session["dictStreet" + pageID] as DictionaryListController;
        if (lc == null)
            throw new Exception("Нет данных!");
        // Streets use the settlement, then the city, then the region; the district is not
        // consulted. With npunkt=0, city=7 and region=3, link 7 is used and ParentCode comes from
        // dictCity.
        var wa = ListController.GetLinkSelfWhereArgs(npunkt != 0 ? npunkt : city != 0 ? city : region);
        wa.Add("ParentCode", npunkt != 0 ? GetCode(npunkt, "dictNPunkt", pageID) : city != 0 ? GetCode(city, "dictCity", pageID) : GetCode(region, "dictRegion", pageID));
        lc.SetPropertyFromWhereArgs(wa);
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void dictIndex_BeforeCallDictionary(int street, int npunkt, string pageID)
    {
        var lc = HttpContext.Current.Session["dictIndex" + pageID] as DictionaryListController;
        if (lc == null)
            throw new Exception("Нет данных!");
        // The postal index uses the street if one is chosen, otherwise the settlement.
        var wa = ListController.GetLinkSelfWhereArgs(street != 0 ? street : npunkt);
        wa.Add("ParentCode", street != 0 ? GetCode(street, "dictStreet", pageID) : GetCode(npunkt, "dictNPunkt", pageID));
        lc.SetPropertyFromWhereArgs(wa);
    }

    /// <summary>
    /// Casts the request profile and application instance to the project's own types.
    /// </summary>
    protected Profile_Ex Profile
    {
        get { return (Profile_Ex)Context.Profile; }
    }

    protected Global ApplicationInstance
    {
        get { return (Global)Context.ApplicationInstance; }
    }
    #endregion
}
