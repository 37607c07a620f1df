/*
 * Page for the plan list whose load only checks the user's data: when it is missing, the error and
 * the user's info are logged and shown, and the browser is sent to the page for missing user
 * settings. Any further handling for this page would run after that check.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Allabex.Core.DomainControllers;
using Allabex.Core.DomainObjects;
using Allabex.Core.DomainObjects.Settings;
using Allabex.Core.Logging;
using Allabex.Core.Data;
using Allabex.Core.Utils;
using Allabex.Core.WebControls;
using Allabex.Core.WebViews.Utils;
using Allabex.Core.WebResources;

using Infragistics.WebUI.UltraWebNavigator;
using Infragistics.WebUI.UltraWebGrid;

using Allabex.Revizor.DomainControllers;
using Allabex.Revizor.Misc;
using Allabex.Core.Views;
using Allabex.Revizor.Web.UI.Utils;
using Allabex.Revizor.Web.UI.Cache;
using Allabex.Core;

using AjaxPro;


public partial class Plugins_Plan_PlanList : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        //если пользователь не залогинился, идем на страницу входа в приложение
        if (Allabex.Revizor.Misc.User.IsError)
        {
            // The user's info is part of the logged message, so the failing account can be traced.
            ErrorHelper.ShowAndLogError(string.Format("Не заполнены пользовательские данные!{0}Открытие окна невозможно.{0} {0} {1}", Environment.NewLine, Allabex.Revizor.Misc.User.GetUserInfo()), new ArgumentException("Не заполнены пользовательские данные"));
            Response.Redirect("~/NotFoundUserSettings.aspx");
            Response.End();
        }
    }
}
