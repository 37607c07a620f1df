/*
 * Shows a check-box list of access choices for one user, with a caption saying whether access is
 * granted or revoked and on which objects. Page_Load registers the page for AjaxPro calls and adds
 * the jQuery stylesheet link and the shared scripts. GetData then hands the check-box list to the
 * view and drives the access controller through Configure, BuildDataModel, ConfigureView and Draw,
 * in that order. The user id and name, the caption's scope and its grant-or-reset mode all come
 * from the query string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Allabex.Revizor.Web.UI;
using Allabex.Revizor.Web.UI.Scipts;
using Utils = Allabex.Revizor.Web.UI.Utils;
using AjaxPro;
using Allabex.Core.DomainControllers.Access;
using Allabex.Core.WebViews;
using Allabex.Core.Views;
using System.Text;
using Allabex.Core.WebResources;

/// <summary>
/// Класс формы управления доступом.
/// </summary>
public partial class AccessSelection : System.Web.UI.Page
{
    protected System.Web.UI.WebControls.Label lblCaption;
    protected System.Web.UI.WebControls.CheckBoxList chkBLAccessSel;
    protected System.Web.UI.WebControls.Panel pnlGroupBox;
    protected System.Web.UI.WebControls.Button BtnAgree;
    protected System.Web.UI.WebControls.Button BtnCancel;
    protected System.Web.UI.HtmlControls.HtmlForm AccessEditSelect;

    private WebAccessObjViewUI view = new WebAccessObjViewUI();
    private readonly AccessObjController m_accessController = new AccessObjController();

    /// <summary>
    /// Событие инициализации формы.
    /// </summary>
    /// <param name="e">Аргументы события.</param>
    protected override void OnInit(EventArgs e)
    {
        this.InitializeComponent();
        base.OnInit(e);
    }

    /// <summary>
    /// Инициализация компонентов.
    /// </summary>
    private void InitializeComponent()
    {
        
    }

    /// <summary>
    /// Событие загрузки страницы.
    /// </summary>
    /// <param name="sender">Источник события.</param>
    /// <param name="e">Аргументы события.</param>
    [JavaScriptLoad(
        ScriptsAllKey.RevizorExtendedJS
        , ScriptsAllKey.RevizorCommonFunctionsJS
        , ScriptsAllKey.RevizorCommonPageFunctionsJS
        , ScriptsAllKey.RevizorGlobalUtilsJS
        , ScriptsAllKey.RevizorApplicationUtilsJS
        , ScriptsAllKey.JQueryJS)]
    protected void Page_Load(object sender, EventArgs e)
    {
        AjaxPro.Utility.RegisterTypeForAjax(typeof(AccessSelection));

        Type csType = this.GetType();
        // The link is registered under the jquery_style key and only if that key is not yet taken,
        // so it is emitted once per page.
        if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
            Page.ClientScript.RegisterClientScriptBlock(csType, "jquery_style", string.Format("<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery", "css", true)));

        Utils.Scripts.RegisterAllScripts(Page);

        this.GetData();
        //заголовок
        string permissions = Request.QueryString["permissions"];
        // Convert.ToBoolean gives false for a missing parameter, so the caption then says
        // Сбросить. A value other than true or false, in any letter case, throws FormatException.
        bool permissionsAccess = Convert.ToBoolean(Request.QueryString["permissionsaccess"]);
        // An absent or unrecognised permissions value leaves lblCaption unchanged.
        if (!string.IsNullOrEmpty(permissions))
            switch (permissions.ToLower())
            {
                case "all":
                    this.lblCaption.Text = string.Format("{0} доступ на все объекты", permissionsAccess ? "Назначить" : "Сбросить");
                    break;
                case "current":
                    this.lblCaption.Text = string.Format("{0} доступ на текущий объект", permissionsAccess ? "Назначить" : "Сбросить");
                    break;
                case "child":
                    this.lblCaption.Text = string.Format("{0} доступ на дочерние объекты",permissionsAccess ? "Назначить" : "Сбросить");
                    break;
            }
    }

    private void GetData()
    {
        object oModel = null;

        this.view.CheckBoxList = this.chkBLAccessSel;

        // userid must be an integer, since int.Parse throws if it is missing or not numeric. The
        // username is encoded to windows-1251 and decoded back, so characters that code page lacks
        // are replaced by the encoding's fallback. A missing username throws ArgumentNullException
        // from GetBytes.
        this.m_accessController.Configure(int.Parse(Request.QueryString["userid"]), Encoding.GetEncoding("windows-1251").GetString(Encoding.Convert(Encoding.UTF8, Encoding.GetEncoding("windows-1251"), Encoding.UTF8.GetBytes(Request.QueryString["username"]))), String.Empty);
        
        // oModel is passed by ref but not read afterwards; the page goes straight on to
        // ConfigureView and Draw.
        this.m_accessController.BuildDataModel(null, ref oModel, null);
        this.m_accessController.ConfigureView(this.view);
        this.m_accessController.Draw();
    }
}
