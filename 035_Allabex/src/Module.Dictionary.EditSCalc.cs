/*
 * Edits one calculation row that the controller holds. On the first load it fills the type and
 * auto-person combos from enums, copies the row into the controls and binds the linked work
 * dictionary. It marks the row as new or edited, locks some controls when LINK_SELF is set, and
 * stores three values in view state: the type index, the auto-person index and whether slave rows
 * exist. A postback skips that setup and reads the three values back from view state. OnPreRender
 * passes them to the client DialogSCalc object. The AJAX methods SaveCommit and ApplyCommit first
 * pass args[1] to the controller's ChangeChildWork flag, then save or apply with args[0].
 */
using System;
using System.Data;
using System.Web.UI;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Misc;
using Allabex.Core.WebControls;
using AjaxPro;
using Convert = System.Convert;

[AjaxNamespace("Module_Dictionary_EditSCalc")]
public partial class Module_Dictionary_EditSCalc : PageDictionaryEdit
{
    /// <summary>
    /// Position of the selected TYPE item in the combo, not the stored value; -1 when the row has
    /// no TYPE.
    /// </summary>
    int m_Type;
    /// <summary>
    /// Position of the selected AUTOPERSON item in the combo; -1 when the row has no AUTOPERSON.
    /// </summary>
    int m_AutoPerson;
    /// <summary>
    /// True when the controller reports at least one slave row.
    /// </summary>
    bool m_HasSlaveRows;

    [JavaScriptLoad(ScriptsAllKey.PROTOTYPE, ScriptsAllKey.EFFECTS, ScriptsAllKey.FORMSUTILS, ScriptsAllKey.KSUTILS, ScriptsAllKey.DICTIONARYDIALOG, ScriptsAllKey.DIALOGDICTIONARY, ScriptsAllKey.WEBUTILS)]
    protected void Page_Load(object sender, EventArgs e)
    {
        // Registering these types lets client script call their AjaxMethod members.
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Module_Dictionary_EditSCalc));
        AjaxPro.Utility.RegisterTypeForAjax(typeof(PageDictionaryEdit));
        AjaxPro.Utility.RegisterTypeForAjax(typeof(KSWebDateChooser));

        Scripts.RegisterAllScripts(this);
        // PageId and Title are set on every request, postbacks included.
        PageId = Request.QueryString["PageId"];
        Title = GetTitle();
        if (!IsPostBack)
        {
            WebUtils.FillComboByEnum(TYPE, typeof(CalcType));
            WebUtils.FillComboByEnum(AUTOPERSON, typeof(AutoPersonMethod));

            DataRow row = ((RevizorDataController)Controller).Row;
            CODE.Value = row["CODE"];
            NAME.Value = row["NAME"];
            FORMULA.Value = row["FORMULA"];

            if (!row.IsNull("TYPE"))
            {
                // This must come after FillComboByEnum, because the item has to exist before
                // SelectedValue can match it and SelectedIndex can give its position.
                TYPE.SelectedValue = row["TYPE"].ToString();
                m_Type = TYPE.SelectedIndex;
            }
            else
                m_Type = -1;

            if (!row.IsNull("AUTOPERSON"))
            {
                AUTOPERSON.SelectedValue = row["AUTOPERSON"].ToString();
                m_AutoPerson = AUTOPERSON.SelectedIndex;
            }
            else
                m_AutoPerson = -1;

            // A null AUTOPERSON leaves the box unchecked and m_AutoPerson at -1, so the two stay
            // consistent.
            chbAUTOPERSON.Checked = !row.IsNull("AUTOPERSON");

            if (!row.IsNull("RECALC"))
            {
                bool t;
                // TryParse sets t to false for any text other than true or false, ignoring case,
                // so a stored "1" shows as unchecked.
                bool.TryParse(row["RECALC"].ToString(), out t);
                RECALC.Checked = t;
            }

            if (!row.IsNull("LATER"))
            {
                bool t;
                bool.TryParse(row["LATER"].ToString(), out t);
                LATER.Checked = t;
            }

            // A null bound becomes Constants.DateMin or Constants.DateMax, so a missing DH1 or DH2
            // leaves that end of the period open.
            DH.DBegin = row.IsNull("DH1") ? Constants.DateMin : Convert.ToDateTime(((RevizorDataController)Controller).Row["DH1"]);
            DH.DEnd = row.IsNull("DH2") ? Constants.DateMax : Convert.ToDateTime(((RevizorDataController)Controller).Row["DH2"]);

            DictionaryControl_SWORK.DataSource = ((RevizorDataController)Controller).Row;
            DictionaryControl_SWORK.Relation = "TEMP_T_SWORK_SCALC";
            DictionaryControl_SWORK.DataSourceFieldLinks = "S_WORK";
            DictionaryControl_SWORK.Action = SelectListAction.Virtual;
            DictionaryControl_SWORK.DataBind();
            DictionaryControl_SWORK.ClientOnAfterClick = "dialogSCalc.DictSWork_OnAfterClick();";

            DH.ClientOnAfterChange = "DH_ValueChanged('DH')";
            // This is counted only on the first load; later requests use the copy kept in view
            // state.
            m_HasSlaveRows = Controller.GetSlaveRows().Count > 0;

            // The client sees "New" only for rows in the Added state and "Edit" for every other
            // state.
            hfAction.Value = ((RevizorDataController)Controller).Row.RowState == DataRowState.Added ? "New" : "Edit";

            // A row with LINK_SELF set keeps code, name and formula editable but locks type,
            // auto-person, later, recalc and the period.
            if (!row.IsNull("LINK_SELF"))
            {
                TYPE.Enabled = false;
                chbAUTOPERSON.Enabled = false;
                LATER.Enabled = false;
                RECALC.Enabled = false;
                DH.Enabled = false;
            }

            // Postbacks skip this block, so OnPreRender can only get these values from view state.
            ViewState["SCalc_Type"] = m_Type;
            ViewState["SCalc_AutoPerson"] = m_AutoPerson;
            ViewState["SCalc_HasSlaveRows"] = m_HasSlaveRows;

            base.OnLoad(sender, e);
        }
        else
        {
            // Each value is restored only if its entry exists, so a missing entry leaves the field
            // at 0 or false.
            if (ViewState["SCalc_Type"] != null)
                m_Type = (int)ViewState["SCalc_Type"];
            if (ViewState["SCalc_AutoPerson"] != null)
                m_AutoPerson = (int)ViewState["SCalc_AutoPerson"];
            if (ViewState["SCalc_HasSlaveRows"] != null)
                m_HasSlaveRows = (bool)ViewState["SCalc_HasSlaveRows"];
        }
    }

    protected override void OnPreRender(EventArgs e)
    {
        Type cstype = GetType();
        ClientScriptManager csm = Page.ClientScript;
        if (!csm.IsClientScriptBlockRegistered(cstype, String.Format("{0}_Init", ClientID)))
        {
            // m_Type, m_AutoPerson and m_HasSlaveRows are set on first load; on a postback
            // they are restored from view state.
            string strArgs = GetBaseArgs();
            // The flag is written as 1 or 0 because a C# bool would print as True or False, which
            // are not JavaScript literals.
            Page.ClientScript.RegisterClientScriptBlock(cstype, String.Format("{0}_init", ClientID),
                String.Format("<script type=\"text/javascript\">var dialogSCalc = " +
                "new DialogSCalc({0},{1},{2},{3});</script>", m_Type, m_AutoPerson, m_HasSlaveRows ? 1 : 0, strArgs));
        }
        base.OnPreRender(e);
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string SaveCommit(string[] args)
    {
        // SetArgs runs first so that ChangeChildWork is already set when this save runs.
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
        // Convert.ToBoolean accepts only true or false text here; any other value throws
        // FormatException before the controller is changed.
        bool val = Convert.ToBoolean(args[1]);
        ((SCALCUpdController)Controller).ChangeChildWork = val;
    }
}
