/*
 * Shows the response tasks of a revision in a task grid. Page_Load loads the revision data through
 * the inherited GetData. It fails when no DataSet is found, and otherwise configures the grid for
 * the response task types using the controller's access rules. Page view state is stored in
 * session instead of the page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Web.UI.Utils.WebDictionaryManager;
using Allabex.Revizor.Web.UI;
using AjaxPro;
using Allabex.Revizor.Web.UI.Controls;
using Allabex.Revizor.Web.UI.Scipts;
using Allabex.Revizor.DomainControllers;
using Infragistics.WebUI.UltraWebGrid;
using Allabex.Core.WebViews.Utils;
using System.Windows.Forms;

public partial class Plugins_Revisions_Response : IBasePageRevizEdit, System.Web.SessionState.IRequiresSessionState
{
    protected global::Allabex.Revizor.Web.UI.Controls.TaskGridControl gridResp;
    protected global::Infragistics.WebUI.Misc.WebAsyncRefreshPanel WARP_gridResp;
    protected global::System.Web.UI.HtmlControls.HtmlForm Responce;

    protected override object LoadPageStateFromPersistenceMedium()
    {
        // All instances of this page in one session share this single key for view state.
        return Session["Plugins_Revisions_Response"];
    }

    protected override void SavePageStateToPersistenceMedium(object viewState)
    {
        // Session.Add replaces an existing value under the same key, so only the most recent view
        // state is kept.
        Session.Add("Plugins_Revisions_Response", viewState);
    }

    [JavaScriptLoad(ScriptsAllKey.wwa_sh_da,
                    ScriptsAllKey.da_wwa,
                    ScriptsAllKey.All_scripts_Revizor,
                    ScriptsAllKey.All_scrips_webtoolbars,
                    ScriptsAllKey.Library_GridFunction)]
    protected void Page_Load(object sender, EventArgs e)
    {
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Plugins_Revisions_Response));
        Scripts.RegisterAllScripts(this);
        GetData();
        if (m_dataSet == null)
        {
           // Throws rather than rendering an empty grid when GetData finds no revision DataSet.
           throw new ArgumentException("DataSet is NULL");
        }
        // UpdController must be a RevizUpdController, or the casts throw.
        gridResp.Configure(STASKUpdController.STasksResp, ((RevizUpdController)UpdController).DLC, ((RevizUpdController)UpdController). ResponsTaskGridAccess, null, null, null, true, true, ((RevizUpdController)UpdController).SWork);
    }
}
