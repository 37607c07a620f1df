/*
 * Edits a row with a code, a name, a type, a linked dictionary code and a list. Page_Load runs
 * base.OnLoad first and then fills the controls from the row on every request, postbacks included.
 * OnPreRender builds the client DialogDocprop from the base arguments and the raw TYPE value.
 * SaveCommit and ApplyCommit call SetArgs first, which looks up the chosen dictionary entry in a
 * list controller kept in session and writes its DICTCODE to the row. PrepareItems and UpdateItems
 * move the controller's List between the controller, the session and a "#"-separated string from
 * the client.
 */
using System;
using Convert = System.Convert;
using System.Data;
using System.Collections.Generic;
using System.Web.UI;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Misc;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI;
using Allabex.Core.WebControls;
using AjaxPro;

[AjaxNamespace("EditSDocprop")]
public partial class EditSDocprop : PageDictionaryEdit
{
    /// <summary>
    /// The raw TYPE column value, not a combo index; -1 when TYPE is null.
    /// </summary>
    private int m_type;

    [JavaScriptLoad(ScriptsAllKey.PROTOTYPE, ScriptsAllKey.EFFECTS, ScriptsAllKey.FORMSUTILS, ScriptsAllKey.KSUTILS, ScriptsAllKey.DICTDOCPROPDIALOG, ScriptsAllKey.DICTIONARYDIALOG, ScriptsAllKey.WEBUTILS)]
    protected void Page_Load(object sender, EventArgs e)
    {
        AjaxPro.Utility.RegisterTypeForAjax(typeof(EditSDocprop));
        AjaxPro.Utility.RegisterTypeForAjax(typeof(PageDictionaryEdit));
        Scripts.RegisterAllScripts(this);

        // PageId comes from the query string only on the first load; on a postback it keeps
        // whatever value it already has.
        if (!IsPostBack)
            PageId = Request.QueryString["PageId"];

        base.OnLoad(sender, e);

        Title = GetTitle();

        DataRow row = ((RevizorDataController)Controller).Row;
        CODE.Value = row["CODE"];
        NAME.Value = row["NAME"];
        WebUtils.FillComboByEnum(TYPE, typeof(CalcType));

        // The chooser is bound once without links, and bound again below when the row already has
        // a dictionary code.
        dictChooseDict.DataBind();

        if (!row.IsNull("DICT_CODE") && row["DICT_CODE"].ToString() != "")
        {
            // Single quotes are doubled so the code stays inside the quoted filter literal; for
            // example O'K becomes 'O''K'.
            string w = string.Format("DICTCODE='{0}'", row["DICT_CODE"].ToString().Replace("'", "''"));
            dictChooseDict.Links = dictChooseDict.Controller.Find(dictChooseDict.WhereArgs, w, true);
            dictChooseDict.DataBind();
        }

        if (!row.IsNull("LIST") )
        {
            // The single-line box shows line breaks as semicolons, and the tooltip keeps the text
            // as stored.
            txtList.Value = row["LIST"].ToString().Replace(System.Environment.NewLine,";");		
            txtList.ToolTip = row["LIST"].ToString();
        }

        m_type = !row.IsNull("TYPE") ? Convert.ToInt32(row["TYPE"]) : -1;
    }

    protected override void OnPreRender(EventArgs e)
    {
        Type cstype = GetType();
        ClientScriptManager csm = Page.ClientScript;
        if (!csm.IsClientScriptBlockRegistered(cstype, String.Format("{0}_Init", ClientID)))
        {
            string strArgs = GetBaseArgs();
            // The base arguments come first and the type second, which is the reverse of the SCalc
            // dialog.
            Page.ClientScript.RegisterClientScriptBlock(cstype, String.Format("{0}_init", ClientID),
                String.Format("<script type=\"text/javascript\">var dialogDocprop = " +
                "new DialogDocprop({0}, {1});</script>", strArgs, m_type));
        }
        base.OnPreRender(e);
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string SaveCommit(string[] args)
    {
        SetArgs(args);
        return base.Save(args[0]);
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string ApplyCommit(string[] args)
    {
        SetArgs(args);
        return Apply(args[0]);
    }

    private void SetArgs(string[] args)
    {
        // args[0] is both the page id and the suffix of the session key that SetArgs reads.
        PageId = args[0];

        object val = DBNull.Value;

        // An id of "0" means nothing is chosen, so DICT_CODE becomes DBNull.
        if (args[1] != "0")
        {
            string name = args[0];
            // For page id p1 the key is "dictChooseDictp1"; if that entry is missing, the method
            // throws and the row is left unchanged.
            DictionaryListController lst = Context.Session["dictChooseDict" + name] as DictionaryListController;
            
            if (lst == null)
                throw new ApplicationException("Нет данных!");

            // If no row has this id, val stays DBNull and DICT_CODE is cleared.
            DataRow row = lst.Find(Convert.ToInt32(args[1]));
            if (row != null)
                val = row["DICTCODE"].ToString();
        }

        ((RevizorDataController)Controller).Row["DICT_CODE"] = val;
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void PrepareItems(string pageID)
    {
        PageId = pageID;
        // The list is stored under "ListItems" plus the page id, so a later request can find it by
        // that key.
        Session["ListItems" + pageID] = ((SPROPUpdController)Controller).List;
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void UpdateItems(string items, string pageID)
    {
        PageId = pageID;
        // Empty pieces are dropped and keys are numbered again from 0, so "a##b#" gives {0:"a",
        // 1:"b"}, and this replaces the whole list.
        Dictionary<int, string> lst = new Dictionary<int, string>();
        int i = 0;
        foreach (string item in items.Split(
            new string[] { "#" }, StringSplitOptions.RemoveEmptyEntries))
        {
            lst.Add(i, item);
            i++;
        }

        ((SPROPUpdController)Controller).List = lst;
    }
}
