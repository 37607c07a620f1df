/*
 * Edits a dictionary record with a code and name and four related-dictionary selectors. Page_Load
 * fills the fields from Controller.Row and gives three selectors an ExtendedSelectForDictionary
 * built over a copy of their link table. It then binds all four through SetDataBinding. Page state
 * is kept in session under "EDIT_" plus the PageId query value. The Ajax SaveCommit and
 * CancelCommit take the page id as args[0], clear the three selectors' session extra objects, and
 * then save or cancel.
 */
using System;
using Convert = System.Convert;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxPro;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI.Scipts;

public partial class EditSNar : PageDictionaryEdit
{
    #region Поля
    [JavaScriptLoad(new ScriptsAllKey[] { (ScriptsAllKey)2, (ScriptsAllKey)7, (ScriptsAllKey)39, (ScriptsAllKey)13, (ScriptsAllKey)9, (ScriptsAllKey)4 })]
    protected void Page_Load(object sender, EventArgs e)
    {
        AjaxPro.Utility.RegisterTypeForAjax(typeof(EditSNar));
        Scripts.RegisterAllScripts(this);
        // PageId is taken from the query string only on the first request.
        if (!IsPostBack)
            PageId = Request.QueryString["PageId"];
        base.OnLoad(sender, e);
        Title = GetTitle();
        var row = Controller.Row;
        CODE.Value = row["CODE"];
        NAME.Value = row["NAME"];
        // Each extra object is created only when absent, so an existing one is reused.
        // DataTable.Copy gives it its own table rather than the one held in DSEdit; the row LINK
        // identifies the record being edited.
        if (dictNPA_Nar.Extraobject == null)
            dictNPA_Nar.Extraobject =
                new ExtendedSelectForDictionary(Controller.DSEdit.Tables["T_SNAR_SNPA_NAR"].Copy(), "S_NPA", (int)row["LINK"], "S_NAR");
        if (dictNPA_Otv.Extraobject == null)
            dictNPA_Otv.Extraobject =
                new ExtendedSelectForDictionary(Controller.DSEdit.Tables["T_SNAR_SNPA_OTV"].Copy(), "S_NPA", (int)row["LINK"], "S_NAR");
        if (dictRespons.Extraobject == null)
            dictRespons.Extraobject =
               new ExtendedSelectForDictionary(Controller.DSEdit.Tables["T_SNAR_SRESPONS"].Copy(), "S_RESPONS", (int)row["LINK"], "S_NAR");
        SetDataBinding(dictNPA_Nar, "T_SNAR_SNPA_NAR", "S_NPA");
        SetDataBinding(dictNPA_Otv, "T_SNAR_SNPA_OTV", "S_NPA");
        SetDataBinding(dictRespons, "T_SNAR_SRESPONS", "S_RESPONS");
        // dictWork is bound like the others but gets no extra object.
        SetDataBinding(dictWork, "TEMP_T_SWORK_SNAR", "S_WORK");
    }

    /// <summary>
    /// Binds a selector to the current row through the named relation, with column giving the
    /// linked dictionary field.
    /// </summary>
    private void SetDataBinding(Allabex.Revizor.Web.UI.Controls.DictionaryControl dict, string relation, string column)
    {
        dict.DataSource = Controller.Row;
        dict.Relation = relation;
        dict.DataSourceFieldLinks = column;
        dict.DataBind();
    }

    protected override void OnPreRender(EventArgs e)
    {
        // регистрируем js объект который обслуживает текущую страницу
        Type csType = this.GetType();
        ClientScriptManager cs = Page.ClientScript;

        if (!cs.IsClientScriptBlockRegistered(csType, String.Format("{0}_Init", ClientID)))
        {
            // аргументы, которые передаются в конструктор DictionaryDialog
            string myArgs = GetBaseArgs();
            Page.ClientScript.RegisterClientScriptBlock(csType, String.Format("{0}_init", ClientID), String.Format("<script type=\"text/javascript\">var dictionaryDialog = new DictionaryDialog({0});</script>", myArgs));
        }
        base.OnPreRender(e);
    }


    protected Profile_Ex Profile
    {
        get { return (Profile_Ex)Context.Profile; }
    }

    protected Global ApplicationInstance
    {
        get { return (Global)Context.ApplicationInstance; }
    }
    #endregion

    /// <summary>
    /// View state is read from session instead of the page; with nothing saved for this PageId the
    /// result is null.
    /// </summary>
    protected override object LoadPageStateFromPersistenceMedium()
    {
        string key = String.Format("EDIT_{0}", Request.QueryString["PageId"]);
        return Session[key];
    }

    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        String key = String.Format("EDIT_{0}", Request.QueryString["PageId"]);
        // Session.Add overwrites any earlier state stored under the same key.
        Session.Add(key, viewState);
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string SaveCommit(string[] args)
    {
        // PageId must be set before ClearExtraObjects, because the session keys it clears include
        // it.
        PageId = args[0];
        ClearExtraObjects();
        return Save(args[0]);
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void CancelCommit(string[] args)
    {
        PageId = args[0];
        ClearExtraObjects();
        Cancel(args[0]);
    }

    /// <summary>
    /// Keys follow the pattern control name, page id, then "_ExtraObject", for example
    /// "dictNPA_Nar" + PageId + "_ExtraObject".
    /// </summary>
    private void ClearExtraObjects()
    {
        Session[String.Format("dictNPA_Nar{0}_ExtraObject", PageId)] = null;
        Session[String.Format("dictNPA_Otv{0}_ExtraObject", PageId)] = null;
        Session[String.Format("dictRespons{0}_ExtraObject", PageId)] = null;
    }
}
