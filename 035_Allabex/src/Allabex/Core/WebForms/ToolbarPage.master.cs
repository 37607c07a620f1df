/*
 * Master page that draws an Infragistics toolbar from a tree model and keeps the drawn view in
 * session so that later AJAX calls can change it. BuildToolbar clears and redraws the toolbar,
 * loads its saved profile and stores the view under a session name, and it records that name under
 * the "SN" key. Page_Load passes the name and the application path to the client as hidden fields
 * and emits the menu styles and scripts. ChangeSelectedGroupItem finds the view through "SN",
 * selects a button in the "GROUP" button group and saves the profile under the same key that
 * BuildToolbar loaded it from.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Web;
using Allabex.Core.WebViews;
using Allabex.Core.WebViews.Utils;
using Allabex.Core.Nodes;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Data;
using Allabex.Core.Configuration;
using Allabex.Core.Logging;
using Infragistics.WebUI.UltraWebToolbar;
using Infragistics.WebUI.Shared;
using System.Resources;
using Allabex.Core.WebResources;

namespace Allabex.Core.WebForms
{
    public class ToolbarPage : System.Web.UI.MasterPage
    {
        /// <summary>
        /// Stays empty until BuildToolbar runs; Page_Load sends its current value to the client.
        /// </summary>
        private string sessionName = "";
        /// <summary>
        /// The one view that BuildToolbar draws into and stores in session.
        /// </summary>
        private WebToolbarViewUI m_toolbarView = new WebToolbarViewUI();

        public WebToolbarViewUI ToolbarView
        {
            get
            {
                return m_toolbarView;
            }
        }

        protected System.Web.UI.WebControls.Literal DictTitle;
        protected System.Web.UI.HtmlControls.HtmlHead Head1;

        public string SetPageTitle
        {
            get
            {
                return DictTitle.Text;
            }
            set
            {
                DictTitle.Text = value;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The hidden field is added only when the page has no control named RootPath, so two
            // elements never share that name.
            Control control = Page.FindControl("RootPath");
            if (control == null)
            {
                Page.ClientScript.RegisterHiddenField("RootPath", Page.Request.ApplicationPath);
            }

            Control control1 = Page.FindControl("Toolbar1");
            if (control1 == null)
            {
                // The content page must call BuildToolbar before this Page_Load runs, or the field
                // holds an empty name.
                Page.ClientScript.RegisterHiddenField("Toolbar1", sessionName);
            }

            Control control2 = Page.FindControl("Toolbar2");
            // The Toolbar2 field is added only when the navigator toolbar is enabled in the system
            // settings.
            if (SystemSettings.Instance.NavigatorToolbarEnabled)
            {
                if (control2 == null)
                {
                    Page.ClientScript.RegisterHiddenField("Toolbar2", "");
                }
            }

            // Registers this type with AjaxPro so the client can call ChangeSelectedGroupItem.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ToolbarPage));

            // Each block is registered once per page by key, and blocks are emitted in
            // registration order, so the styles and the base scripts come before the menu and
            // toolbar scripts that use them.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("menu"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    GetType(), "menu",
                    String.Format(
                    "<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>",
                    Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl(
                        "Allabex.Core.WebResources.dll", "menu", "css")));
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("menu-core"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    GetType(), "menu-core",
                    String.Format(
                    "<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>",
                    Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl(
                        "Allabex.Core.WebResources.dll", "menu-core", "css")));
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("yahoo-min"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    GetType(), "yahoo-min",
                    String.Format(
                    "<script src=\"{0}\" type=\"text/javascript\"></script>",
                    Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl(
                        "Allabex.Core.WebResources.dll", "yahoo-min", "js")));
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("event-min"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    GetType(), "event-min",
                    String.Format(
                    "<script src=\"{0}\" type=\"text/javascript\"></script>",
                    Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl(
                        "Allabex.Core.WebResources.dll", "event-min", "js")));
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("dom-min"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    GetType(), "dom-min",
                    String.Format(
                    "<script src=\"{0}\" type=\"text/javascript\"></script>",
                    Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl(
                        "Allabex.Core.WebResources.dll", "dom-min", "js")));
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("container_core-min"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    GetType(), "container_core-min",
                    String.Format(
                    "<script src=\"{0}\" type=\"text/javascript\"></script>",
                    Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl(
                        "Allabex.Core.WebResources.dll", "container_core-min", "js")));
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("menu-min"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    GetType(), "menu-min",
                    String.Format(
                    "<script src=\"{0}\" type=\"text/javascript\"></script>",
                    Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl(
                        "Allabex.Core.WebResources.dll", "menu-min", "js")));
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("ToolbarSettings"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    GetType(), "ToolbarSettings",
                    String.Format(
                    "<script src=\"{0}\" type=\"text/javascript\"></script>",
                    Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl(
                        "Allabex.Core.WebResources.dll", "ToolbarSettings", "js")));
            }
        }

        public void BuildToolbar(ITreeStruct<ILeaf> toolbarModel)
        {
            Random random = new Random();
            // Removes the view stored under the previous name, so repeated builds keep a single
            // toolbar view in the session.
            string previousName = Context.Session["SN"] as string;
            if (previousName != null)
                Context.Session.Remove(previousName);
            // Builds a fresh name for each call, for example "toolBar" followed by the number
            // returned by Random.Next.
            sessionName = "toolBar" + Convert.ToString(random.Next());
            Context.Session["SN"] = sessionName;

            m_toolbarView.UltraToolBar = this.toolBar;
            // Clears the items before drawing so that a rebuild does not add the buttons a second
            // time.
            m_toolbarView.UltraToolBar.Items.Clear();
            m_toolbarView.Draw(toolBar.ID, toolbarModel);
            // The profile is loaded after Draw because the key uses the view's Code, for example
            // Code "X" gives "TOOLBAR_X", the same key ChangeSelectedGroupItem saves to.
            ToolbarUtils.LoadProfile(m_toolbarView, string.Format("TOOLBAR_{0}", m_toolbarView.Code));
            Context.Session[sessionName] = m_toolbarView;
        }

        public void BuildToolbar(ITreeStruct<ILeaf> toolbarModel, bool overrideSession)
        {
            // Uses the fixed name "toolBar" and does not remove a view stored under an earlier
            // random name.
            sessionName = "toolBar";
            Context.Session["SN"] = sessionName;

            m_toolbarView.UltraToolBar = this.toolBar;
            m_toolbarView.UltraToolBar.Items.Clear();
            m_toolbarView.Draw(toolBar.ID, toolbarModel);
            ToolbarUtils.LoadProfile(m_toolbarView, string.Format("TOOLBAR_{0}", m_toolbarView.Code));
            Context.Session[sessionName] = m_toolbarView;
        }

        protected void toolBar_Init(object sender, EventArgs e)
        {
            ResolveClientUrl("~");
            // One resource image URL is assigned to the toolbar, button and separator backgrounds
            // by a chained assignment.
            toolBar.BackgroundImage = toolBar.ButtonStyle.BackgroundImage =
                				toolBar.SeparatorStyle.BackgroundImage = 
                				                           WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "ig_tb_back03", "png");
            
            toolBar.ImageDirectory = "Images/";            
           
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public void ChangeSelectedGroupItem(int index)
        {
            // The view is found in two steps: "SN" gives the session name, and that name gives the
            // view.
            WebToolbarViewUI wtvUI = HttpContext.Current.Session[HttpContext.Current.Session["SN"] as string] as WebToolbarViewUI;

            if (wtvUI == null)
            {
                Loggers.Main.Error("ToolbarPage: не удалось загрузить тулбар из сессии WebToolbarViewUI");
                return;
            }

            // The index from the client is 1-based, so index 1 selects Buttons[0]; an index of 0
            // or one past the last button throws.
            wtvUI.UltraToolBar.Items.FromKeyButtonGroup("GROUP").SelectedButton = wtvUI.UltraToolBar.Items.FromKeyButtonGroup("GROUP").Buttons[index - 1];
            
            // Saves the selection under the same key that BuildToolbar loads from.
            ToolbarUtils.SaveProfile(wtvUI, string.Format("TOOLBAR_{0}", wtvUI.Code));

            // Stores the changed view back under the same session name.
            HttpContext.Current.Session[HttpContext.Current.Session["SN"] as string] = wtvUI;
        }

        protected System.Web.Profile.DefaultProfile Profile { get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; } }
        protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)this.Context.ApplicationInstance; } }
        protected Infragistics.WebUI.UltraWebToolbar.UltraWebToolbar toolBar;
        protected ContentPlaceHolder CPH;
        protected HtmlForm DictionaryMasterForm;
    }
}
