/*
 * Shows a check-box tree of one object's access rights for a user and saves the choices through an
 * AjaxPro call. Page_Load stores the user id in session. GetData fetches the
 * AccessToolbarController cached under that id, configures it with the user, object code and name,
 * builds and draws the tree, then saves it back under the same key. SetAccess later looks up that
 * controller by the same id, replaces its permission list with leaves parsed from the client
 * string and saves them. The Accept button starts disabled, and clicking it runs the client
 * function AcceptToolbar.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Infragistics.WebUI.UltraWebNavigator;
using Infragistics.WebUI.WebCombo;
using Infragistics.WebUI.WebDataInput;
using Allabex.Revizor.Web.UI;
using Allabex.Revizor.Web.UI.Scipts;
using Utils = Allabex.Revizor.Web.UI.Utils;
using AjaxPro;
using Allabex.Core.DomainControllers.Access;
using Allabex.Core.WebViews;
using Allabex.Core.Views;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.WebResources;

/// <summary>
/// Класс формы управления доступом.
/// </summary>
public partial class AccessToolBar : System.Web.UI.Page
{
    protected System.Web.UI.WebControls.Label lbObject;
    protected System.Web.UI.WebControls.Label lbUserGroups;
    protected Infragistics.WebUI.UltraWebNavigator.UltraWebTree MainTree;
    protected System.Web.UI.WebControls.Button BtnAgree;
    protected System.Web.UI.WebControls.Button BtnCancel;
    protected System.Web.UI.WebControls.Button BtnAccept;
    protected System.Web.UI.HtmlControls.HtmlForm AccessEditSelect;

    /// <summary>
    /// Идентификатор пользователся
    /// </summary>
    public string userId
    {
        // QueryString lookups ignore case, so userID reads the same userid parameter that
        // Page_Load stores, and a request without it yields "0". When Request cannot be read, the
        // getter falls back to the session copy, which is null if no page load has stored one.
        get
        {
            try
            {
                string uid = Request.QueryString["userID"];
                if (uid == null)
                    return "0";
                else
                    return uid;
            }
            catch (Exception)
            {
                return this.Page.Session["userID_AccessToolBar"] as string;
            }
        }
        // The session key is fixed, so all AccessToolBar pages of one session share the stored id.
        set 
        {
            this.Page.Session["userID_AccessToolBar"] = value;
        }
    }
    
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
    private WebAccessToolbarViewUI view = new WebAccessToolbarViewUI();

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
        AjaxPro.Utility.RegisterTypeForAjax(typeof(AccessToolBar));

        Type csType = this.GetType();
        if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
            Page.ClientScript.RegisterClientScriptBlock(csType, "jquery_style", string.Format("<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery", "css", true)));

        Utils.Scripts.RegisterAllScripts(Page);

        // The id is written to session so the getter's fallback returns it, and with it the same
        // cache key, when Request cannot be read.
        this.userId = Request.QueryString["userid"]; 

        GetData();

        // Both names are round-tripped through windows-1251 and then HTML-encoded, so markup
        // characters in them show as text in the labels.
        this.lbObject.Text = HttpUtility.HtmlEncode(Encoding.GetEncoding("windows-1251").GetString(Encoding.Convert(Encoding.UTF8, Encoding.GetEncoding("windows-1251"), Encoding.UTF8.GetBytes(Request.QueryString["objname"]))));     
        this.lbUserGroups.Text = HttpUtility.HtmlEncode(Encoding.GetEncoding("windows-1251").GetString(Encoding.Convert(Encoding.UTF8, Encoding.GetEncoding("windows-1251"), Encoding.UTF8.GetBytes(Request.QueryString["username"]))));      

        this.BtnAccept.Enabled = false;
        // Returning false keeps the button from posting the form.
        this.BtnAccept.Attributes["onclick"] = "javascript:AcceptToolbar(); return false;";
    }

    private void GetData()
    {
        // The controller is kept per user id, so each load reconfigures the one that SetAccess
        // will read.
        AccessToolbarController m_accessController = Allabex.Revizor.Web.UI.Cache.SafeCache<AccessToolbarController>.GetObject(userId);  
       
        this.MainTree.CheckBoxes = true;
        // The first two tree levels get no check boxes, so only nodes from the third level down
        // can be checked.
        this.MainTree.Levels[0].LevelCheckBoxes = Infragistics.WebUI.UltraWebNavigator.CheckBoxes.False;
        this.MainTree.Levels[1].LevelCheckBoxes = Infragistics.WebUI.UltraWebNavigator.CheckBoxes.False;

        // This runs before Draw, so it can only select a node that is already in the tree at that
        // point.
        if (this.MainTree.Nodes != null && this.MainTree.Nodes.Count > 0)
        {
            this.MainTree.SelectedNode = this.MainTree.Nodes[0];
            this.MainTree.SelectedNode.Selected = true;
            this.MainTree.SelectedNode.Expanded = true;
        }


        MainTree.ClientSideEvents.NodeChecked = "AccessToolbarObjNodeCheck";

        this.view.UltraWebTree = this.MainTree; 
        
        // The username, objcode and objname parameters are each round-tripped through
        // windows-1251, and a missing one throws ArgumentNullException. userId must parse as an
        // integer.
        m_accessController.Configure(int.Parse(this.userId), Encoding.GetEncoding("windows-1251").GetString(Encoding.Convert(Encoding.UTF8, Encoding.GetEncoding("windows-1251"), Encoding.UTF8.GetBytes(Request.QueryString["username"]))), Encoding.GetEncoding("windows-1251").GetString(Encoding.Convert(Encoding.UTF8, Encoding.GetEncoding("windows-1251"), Encoding.UTF8.GetBytes(Request.QueryString["objcode"]))), Encoding.GetEncoding("windows-1251").GetString(Encoding.Convert(Encoding.UTF8, Encoding.GetEncoding("windows-1251"), Encoding.UTF8.GetBytes(Request.QueryString["objname"]))), "");

        object oModel = null;
        m_accessController.BuildDataModel(null, ref oModel, null);
        m_accessController.ConfigureView(this.view);
        m_accessController.Draw();
        
        // Saving after Draw keeps the configured controller for SetAccess, which looks it up by
        // the same userId.
        Allabex.Revizor.Web.UI.Cache.SafeCache<AccessToolbarController>.SaveObject(userId, m_accessController);

        this.MainTree.ExpandAll();
    }

    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public string SetAccess(string val)
    {
        try
        {
            AccessToolbarController cntrl = Allabex.Revizor.Web.UI.Cache.SafeCache<AccessToolbarController>.GetObject(userId);
            cntrl.Permissions = new List<ILeaf>();

            // val is a ;-separated list of code=access^base entries, with empty entries dropped.
            // For example, A1=3^1;B2=0^2; yields two leaves: Code A1 with Access 3 and AccessBase
            // 1, and Code B2 with Access 0 and AccessBase 2. An empty val saves an empty list,
            // replacing the previous one.
            string[] objects = val.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string OBJ in objects)
            {
                cntrl.Permissions.Add(new Allabex.Core.DomainObjects.Nodes.Leaf()
                {
                    Access = int.Parse(OBJ.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries)[1].Split(new string[] { "^" }, StringSplitOptions.RemoveEmptyEntries)[0])
                    ,
                    AccessBase = int.Parse(OBJ.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries)[1].Split(new string[] { "^" }, StringSplitOptions.RemoveEmptyEntries)[1])
                    ,
                    Code = OBJ.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries)[0]
                });
            }
            object obj;
            cntrl.SavePermissions(null, out obj, null);
        }
        catch (Exception ex)
        {
            // A null val, an entry missing = or ^, or a non-integer access value ends here: the
            // message goes back to the client and SavePermissions is not called. Permissions still
            // holds the entries parsed so far.
            return ex.Message;
        }
        // An empty string is the success result; failures return the exception message instead.
        return string.Empty;
    }
}
