/*
 * Edits per-object settings in a tree with a user picker, reading and writing property values
 * through AjaxPro calls. Page_Load stores the PageId in session. GetData fetches the
 * ObjSettingsController cached under that id, configures it with the session's connection
 * settings, builds the model, all branches and the drawn tree, then caches it again.
 * GetObjProperties and SetObjProperties later take the same controller by PageId, build the
 * property model for one object and property, and return the property dictionary, or null on any
 * exception. SaveRefer updates a property's dictionary references for a user through
 * ObjSettingsManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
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
using Allabex.Core.DomainControllers.Settings;
using Allabex.Core.WebViews;
using Allabex.Core.Views;
using Allabex.Core.Data;
using Allabex.Core.DomainObjects;
using Allabex.Core.DomainObjects.Settings;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Utils;
using Allabex.Core.DomainControllers.Models;
using Allabex.Core.WebResources;
using Allabex.Core.Multithreading;

/// <summary>
/// Класс формы управления настройками.
/// </summary>
public partial class Settings : System.Web.UI.Page
{
    protected Infragistics.WebUI.UltraWebNavigator.UltraWebTree MainTree;
    protected Infragistics.WebUI.WebCombo.WebCombo userlist;
    protected System.Web.UI.WebControls.Button BtnAgree;
    protected System.Web.UI.WebControls.Button BtnCancel;
    protected System.Web.UI.WebControls.Button BtnAccept;
    protected System.Web.UI.HtmlControls.HtmlForm SettingsEdit;

    private ObjSettingsController m_objSettingsController;
    
    /// <summary>
    /// Идентификатор страницы
    /// </summary>
    public string PageId
    {
        get
        {
            try
            {
                // QueryString ignores case, so PageId here and PageID in Page_Load read the same
                // parameter. Without it the id is "0".
                string pageID = Request.QueryString["PageId"];
                if (pageID == null)
                    return "0";
                else
                    return pageID;
            }
            catch (Exception)
            {
                // An AjaxPro call (no request here): the page's PageId, "0" as above when its address had none.
                return this.Page.Session["Settings_PageId"] as string ?? "0";
            }
        }
        set
        {
            // The session key is fixed, so Settings pages open in one session share the stored
            // PageId.
            this.Page.Session["Settings_PageId"] = value;
        }
    }

    private ObjSettingsViewUI view = new ObjSettingsViewUI();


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
        , ScriptsAllKey.RevizorGlobalUtilsJS
        , ScriptsAllKey.RevizorCommonPageFunctionsJS
        , ScriptsAllKey.RevizorGlobalUtilsJS
        , ScriptsAllKey.RevizorApplicationUtilsJS)]
    protected void Page_Load(object sender, EventArgs e)
    {
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Settings));
        Type csType = this.GetType();
        if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
            Page.ClientScript.RegisterClientScriptBlock(csType, "jquery_style", string.Format("<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery", "css", true)));
        Utils.Scripts.RegisterAllScripts(Page);

        // The id is stored in session so the getter's fallback returns it, and with it the cached
        // controller, when Request cannot be read.
        this.PageId = Request.QueryString["PageID"];

        GetData();


        // Changing the selected user runs the client function AccessObj. The Accept button starts
        // disabled, and its click runs Accept without posting the form.
        this.userlist.ClientSideEvents.AfterSelectChange = "AccessObj";
        this.BtnAccept.Enabled = false;
        this.BtnAccept.Attributes["onclick"] = "javascript:Accept(); return false;";
    }

    private void GetData()
    {
        // The controller is kept per PageId, so the AjaxPro methods reuse the one configured here.
        this.m_objSettingsController = Allabex.Revizor.Web.UI.Cache.SafeCache<ObjSettingsController>.GetObject(this.PageId);

        this.view.UltraWebTree = this.MainTree;
        this.view.UserList = this.userlist;
        object oModel = null;

        // The as cast gives null if the UserSession entry is missing or of another type.
        this.m_objSettingsController.Configure(HttpContext.Current.Session["UserSession"] as ConnectionSettings, null);

        // PropertyHandler is empty but virtual, so a derived page's override is what the
        // controller receives.
        this.m_objSettingsController.OptionalHandler = new PropertyHandlerCommand(PropertyHandler);

        this.m_objSettingsController.BuildDataModel(null, out oModel, null);
        this.m_objSettingsController.ConfigureView(this.view);
        this.m_objSettingsController.BuildAllBranch();
        this.m_objSettingsController.Draw();

        // The controller is saved after Draw, so later AjaxPro calls get the built model.
        Allabex.Revizor.Web.UI.Cache.SafeCache<ObjSettingsController>.SaveObject(this.PageId, this.m_objSettingsController);        
    }

    protected virtual void PropertyHandler(PropertiesStructure objProperties)
    {
    }

    protected virtual void SetPropertyValue(ObjProperty prop, PropertySpec ps, object value)
    {
        // A property with a TypeName stores the value's text whatever its DataType. Otherwise, BIT
        // stores as text the value's index in the list held by ps.ExtValue. With a list of false
        // and true, true gives 1, and a value not in the list gives -1.
        if (prop.TypeName != null)
            prop.Value = value.ToString();
        else
            switch (prop.DataType)
            {
                case "BIT":
                    prop.Value = ((IList)ps.ExtValue).IndexOf(value).ToString();
                    break;
                case "DATETIME":
                    prop.Value = ((DateTime)value).ToDBFormatString();
                    break;
                // CASE and COMBO keep the raw value in ExtValue and store the list value that
                // CaseList builds from it. MCASE keeps the raw value too but builds from the
                // MCaseList alone.
                case "CASE":
                case "COMBO":
                    prop.ExtValue = value;
                    prop.Value = ((CaseList)ps.ExtValue).BuildListValue((string)value);
                    break;
                case "MCASE":
                    prop.ExtValue = value;
                    prop.Value = ((MCaseList)ps.ExtValue).BuildListValue();
                    break;
                default:
                    // A null value throws here, as it does in the TypeName branch.
                    prop.Value = value.ToString();
                    break;
            }
    }


    /// <summary>
    /// Изменение свойств объекта
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public Dictionary<string, ObjProperty> SetObjProperties(int userid, string tag, string category, string name, string propCode, string objCode, string val)
    {
        try
        {
            object oModel = null;
            this.m_objSettingsController = Allabex.Revizor.Web.UI.Cache.SafeCache<ObjSettingsController>.GetObject(this.PageId);
            this.m_objSettingsController.BuildPropertiesDataModel(null, out oModel, new string[] { objCode, propCode });
            string propKey = null;
            // The property key is found by prefix: the category followed by the name. With
            // category Main and name Color, both MainColor and MainColorBg match, and the last key
            // enumerated wins.
            string findKey = string.Format("{0}{1}", category, name);
            foreach (string key in this.m_objSettingsController.Model.Properties.Items.Keys)
            {
                if (key.StartsWith(findKey))
                    propKey = key;
            }
            // No match throws, and the catch turns that into a null result.
            if (propKey == null)
                throw new Exception("не найден ключ");

            ObjProperty prop = this.m_objSettingsController.Model.Properties.Items[propKey];

            // The raw string val is stored and marked as changed, then SaveProperties writes the
            // model for userid.
            prop.Value = val;
            prop.Changed = true;

            this.m_objSettingsController.Model.SaveProperties(userid);
            // The whole property dictionary is returned, not just the changed entry.
            return this.m_objSettingsController.Model.Properties.Items; 
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Сохранение ссылки на справочник
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public void SaveRefer(string prop, string dictCode, string objcode, int user, string links)
    {
        List<int> oldrefs = ObjSettingsManager.GetRefer(objcode, prop, user);

        List<int> newrefs = new List<int>();

        // links is a comma-separated list of integer ids with empty entries dropped, so "3,,7"
        // gives 3 and 7. A non-integer throws FormatException out of the method, since nothing
        // here catches it.
        string[] linksref = links.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < linksref.Length; i++)
        {
            newrefs.Add(int.Parse(linksref[i]));
        }

        // Both the stored id list and the new one are passed for the object, property and user.
        ObjSettingsManager.SaveRefer(objcode, prop, dictCode, oldrefs, newrefs, user);
    }

    /// <summary>
    /// Получение свойств объекта
    /// </summary>
    [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
    public Dictionary<string, ObjProperty> GetObjProperties(string tag, string prop, int user)
    {
        try
        {
            object oModel = null;
            this.m_objSettingsController = Allabex.Revizor.Web.UI.Cache.SafeCache<ObjSettingsController>.GetObject(this.PageId);
            // The values are those of the user picked (user 0: the common ones).
            this.m_objSettingsController.GetProperty(tag, prop, string.Empty, user);
            // The property model is built for the tag and property passed in, and any exception
            // returns null.
            this.m_objSettingsController.BuildPropertiesDataModel(null, out oModel, new string[] { tag, prop });
            
            return this.m_objSettingsController.Model.Properties.Items;
        }
        catch (Exception)
        {
            return null;
        }
    }

    private void UltraWebTree1_DemandLoad(object sender, WebTreeNodeEventArgs e)
    {
        Infragistics.WebUI.UltraWebNavigator.Node owner = e.Node;
        // Children are cleared first, so a node with no matching leaf is left empty.
        owner.Nodes.Clear();

        string dataPath = owner.DataPath;
        // This needs m_objSettingsController set by GetData; the node's DataPath is the link used
        // to find its leaf.
        ILeaf leaf = this.m_objSettingsController.Model.GetLeafByLink(dataPath);
        if (leaf == null)
            return;
        this.view.UltraWebTree.DataBind();
    }
}
