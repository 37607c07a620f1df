/*
 * Edits one address classifier entry. On the first load it takes the code input mask from the
 * controller, copies the row into the controls and binds the country dictionary for viewing only.
 * Unless USER_ADDED equals 1, it makes the whole page read-only, including the PH placeholder.
 * OnPreRender creates the generic client DictionaryDialog. The class declares no AJAX methods of
 * its own, but it registers PageDictionaryEdit for AJAX.
 */
using System;
using Convert = System.Convert;
using System.Data;
using System.Web.UI;

using AjaxPro;

using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Web.UI;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Misc;

[AjaxNamespace("EditSKladr")]
public partial class EditSKladr : PageDictionaryEdit
{
    [JavaScriptLoad(ScriptsAllKey.PROTOTYPE, ScriptsAllKey.EFFECTS, ScriptsAllKey.FORMSUTILS, ScriptsAllKey.KSUTILS, ScriptsAllKey.DICTIONARYDIALOG, ScriptsAllKey.WEBUTILS)]
    protected void Page_Load(object sender, EventArgs e)
    {
        AjaxPro.Utility.RegisterTypeForAjax(typeof(EditSKladr));
        AjaxPro.Utility.RegisterTypeForAjax(typeof(PageDictionaryEdit));
        Scripts.RegisterAllScripts(this);
        // PageId is read on every request, before base.OnLoad runs.
        PageId = Request.QueryString["PageId"];
        Title = "Классификатор адресов";
        base.OnLoad(sender, e);

        if (!IsPostBack)
        {
            DataRow row = ((RevizorDataController)Controller).Row;

            CODE.InputMask = ((SKLADRUpdController)Controller).InputMaskCode;
            CODE.Value = row["CODE"].ToString();
            NAME.Value = row["NAME"];
            // SOCR is bound to the row column instead of being given a copied value like the other
            // fields.
            SOCR.SetDataBinding(row, "SOCR");
            SOCR.ClientOnAfterChange = "socrAfterChange";
            P_INDEX.Value = row["P_INDEX"];
            GNINMB.Value = row["GNINMB"];
            UNO.Value = row["UNO"];

            dictOKSM.DataSource = ((RevizorDataController)Controller).Row;
            dictOKSM.DataSourceFieldLinks = "LINK_OKSM";
            dictOKSM.Action = SelectListAction.ViewOnly;
            dictOKSM.DataBind();

            // The page stays editable only when USER_ADDED is exactly 1; a null, 0 or 2 makes it
            // read-only.
            bool isnotuserAdded = row.IsNull("USER_ADDED") || !(Convert.ToInt32(row["USER_ADDED"]) == 1);

            if (isnotuserAdded)
            {
                SetReadOnly(true);
                // If the page has no PH control, only SetReadOnly(true) is applied.
                Control control = FindControl("PH");

                if (control != null)
                    WebUtils.SetReadOnly(control);
            }
        }
    }

    protected override void OnPreRender(EventArgs e)
    {
        Type cstype = GetType();
        ClientScriptManager csm = Page.ClientScript;
        if (!csm.IsClientScriptBlockRegistered(cstype, String.Format("{0}_Init", ClientID)))
        {
            string strArgs = GetBaseArgs();
            Page.ClientScript.RegisterClientScriptBlock(cstype, String.Format("{0}_init", ClientID),
                String.Format("<script type=\"text/javascript\">var dictionaryDialog = " +
                "new DictionaryDialog({0});</script>", strArgs));
        }
        base.OnPreRender(e);
    }
}
