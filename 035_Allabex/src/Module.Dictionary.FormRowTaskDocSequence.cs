/*
 * Edits one TASKDOCSEQUENCE row, which describes the link between two tasks of a Gantt model kept
 * in session. On the first load it reads From and To from the query string and looks up the
 * matching constraint in the session GanttModel, throwing if there is no model. It stores the
 * constraint in session, makes sure the edit dataset exists, selects the row whose TASKDOCP and
 * TASKDOCC match and fills the controls from it. SaveArgs writes the client values back into ROW
 * and copies LEVEL and XOR into the constraint's custom properties. ApplyCommit then applies,
 * while SaveCommit and CancelCommit end through OnUnload with true or false.
 */
using System;
using System.Data;
using System.Web.UI;

using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.Web.UI;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Core.WebControls;
using Allabex.Core.DomainControllers;

using AjaxPro;

using QUAVANIA.Views.Gantt.Data;
using Convert = System.Convert;

[AjaxNamespace("Module_Dictionary_FormRowTaskDocSequence")]
public partial class Module_Dictionary_FormRowTaskDocSequence : PageRowEdit
{
    /// <summary>
    /// The constraint is kept under the single session key "IConstraint", so a newer page load in
    /// the same session replaces it. SaveArgs reads it on later AJAX calls.
    /// </summary>
    private IConstraint Constraint
    {
        get { return Session["IConstraint"] as IConstraint; }
        set { Session["IConstraint"] = value; }
    }

	[JavaScriptLoad(ScriptsAllKey.PROTOTYPE, ScriptsAllKey.EFFECTS, ScriptsAllKey.FORMSUTILS, ScriptsAllKey.KSUTILS, ScriptsAllKey.DIALOGFORMROWTASKDOCSEQUENCE, ScriptsAllKey.WEBUTILS)]
    protected void Page_Load(object sender, EventArgs e)
    {
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Module_Dictionary_FormRowTaskDocSequence));
        Scripts.RegisterAllScripts(this);

        Title = Misc.PadString(Title);

        if (!IsPostBack)
            PageId = Request.QueryString["PageId"];

        if (!IsPostBack)
        {
            string from = Request.QueryString["From"];
            string to = Request.QueryString["To"];

            // Other code must put the model in session before this page opens; otherwise the load
            // fails here.
            IGanttModel gm = Session["GanttModel"] as IGanttModel;
            if (gm == null)
                throw new Exception("No GanttModel");

            this.Constraint = gm.FindConstraint(from, to);

            // PrepareDSEdit runs only when ROW is null, so that DsEditRow exists before the Select
            // below.
            if (ROW == null)
                PrepareDSEdit();

            // From and To go into the filter unquoted, so they are compared as numbers and must be
            // numeric text.
            DataRow[] rowFilter = DsEditRow.Tables["TASKDOCSEQUENCE"].Select(string.Format("TASKDOCP = {0} and TASKDOCC = {1}", from, to));

            // If no row matches, the method returns with ROW unset and the controls left empty.
            if (rowFilter.Length == 0)
                return;

            DataRow row = rowFilter[0];

            ROW = row;
            ForEdit = true;

            // The row is filled first because GetFilterTypes reads from the filled row.
            STASKUpdController.FillTaskDocSequenceRow(row);
            DocType types = STASKUpdController.GetFilterTypes(row);
            
            docType.FilterTypes = types;
            // Unboxing with (byte) needs TYPE to hold a non-null byte; any other value throws
            // InvalidCastException.
            docType.DBTypes = (byte)row["TYPE"];
            docType.ClientOnAfterClick = "formRowTaskDocSequence.OnChange();";
            lblFrom.Text = string.Format("От : {0}", Constraint.FromActivity.Name);
            lblTo.Text = string.Format("К : {0}", Constraint.ToActivity.Name);

            txtCond.Value = row["COND"];
            nbXor.Value = row["XOR"];
            nbLevel.Value = row["LEVEL"];
            chkPMustBeDone.Checked = Convert.ToBoolean(row["PMUSTBEDONE"]);
        }
    }

    protected override void OnPreRender(EventArgs e)
    {
        Type cstype = GetType();
        ClientScriptManager csm = Page.ClientScript;
        if (!csm.IsClientScriptBlockRegistered(cstype, String.Format("{0}_Init", ClientID)))
        {
            Page.ClientScript.RegisterClientScriptBlock(cstype, String.Format("{0}_init", ClientID),
                String.Format("<script type=\"text/javascript\">var formRowTaskDocSequence = " +
                "new FormRowTaskDocSequence();</script>"));
        }
        base.OnPreRender(e);
    }

    private void SaveArgs(object[] args)
    {
        // The args are, in order: type, condition, xor, level and the must-be-done flag. An empty
        // type or "0" is stored as DBNull.
        ROW["TYPE"] = (args[0] != null && !string.IsNullOrEmpty(args[0].ToString()) && args[0].ToString() != "0") ? args[0] : DBNull.Value;
        ROW["COND"] = (args[1] != null && !string.IsNullOrEmpty(args[1].ToString())) ? args[1] : DBNull.Value;
        ROW["XOR"] = (args[2] != null && !string.IsNullOrEmpty(args[2].ToString())) ? args[2] : DBNull.Value;
        ROW["LEVEL"] = (args[3] != null && !string.IsNullOrEmpty(args[3].ToString())) ? args[3] : DBNull.Value;
        // args[4] must be true or false text, and it is stored as 1 or 0.
        ROW["PMUSTBEDONE"] = bool.Parse(args[4].ToString())?1:0;

        // A null LEVEL or XOR reaches the constraint as an empty string, because DBNull.ToString
        // returns "".
        if (this.Constraint != null)
        {
            SimpleGanttModel gm = this.Constraint.GanttModel as SimpleGanttModel;
            gm.CustomConstraintProperties["LEVEL"].SetValue(this.Constraint, ROW["LEVEL"].ToString());
            gm.CustomConstraintProperties["XOR"].SetValue(this.Constraint, ROW["XOR"].ToString());
        }
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void ApplyCommit(object[] args)
    {
        SaveArgs(args);
        // Unlike SaveCommit, this returns nothing to the client.
        Apply();
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string SaveCommit(object[] args)
    {
        SaveArgs(args);
        // The string that OnUnload(true) returns goes back to the client.
        return OnUnload(true);
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void CancelCommit(string pageID)
    {
        // OnUnload(false) runs without SaveArgs, so the row and the constraint keep their previous
        // values.
        OnUnload(false);
    }
}
