/*
 * Wraps the Infragistics toolbar so its buttons are drawn from a tree model through a
 * WebToolbarViewUI that is then kept in session. BuildToolbar picks a session name, stores it
 * under the fixed key "SN", and stores the drawn view under that name. ChangeSelectedGroupItem
 * later finds the view through "SN" to change the selected button of group "GROUP". OnPreRender
 * adds script and style files, writes the session name into hidden field Toolbar1 and sets the
 * icon size, so BuildToolbar has to run before prerender for that field to hold a name.
 * Page_PreLoad registers the class with AjaxPro so the Ajax method is reachable from the page.
 */
using System;
using Allabex.Core.WebViews;
using System.Web;

using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Nodes;
using AjaxPro;
using Allabex.Core.Logging;
using Infragistics.WebUI.UltraWebToolbar;
using System.Web.UI;
using Allabex.Core.WebResources;

namespace Allabex.Core.WebControls
{
    public class KSWebToolbar: UltraWebToolbar
    {
        #region Свойства класса

	    
	        /// <summary>
	        /// The view that draws into this toolbar; BuildToolbar points its UltraToolBar at this
	        /// control.
	        /// </summary>
	        public WebToolbarViewUI ToolbarView
	        {
		        get { return this.m_toolbarView; }
	        }

	        private bool m_isShowMenu;

	        /// <summary>
	        /// When true, OnPreRender attaches the context menu initializer and adds the menu
	        /// styles and scripts.
	        /// </summary>
	        public bool ShowMenu
	        {
		        get { return m_isShowMenu; }
		        set { m_isShowMenu = value; }
	        }
        
        #endregion

        #region Поля класса

        /// <summary>
        /// Empty until a BuildToolbar overload sets it; OnPreRender writes it to hidden field
        /// Toolbar1.
        /// </summary>
        private string sessionName = "";
        WebToolbarViewUI m_toolbarView = new WebToolbarViewUI();

        #endregion

        #region Конструкторы класса

        public KSWebToolbar()
        {
            // Sets a default button width of 20 pixels; the client Click handler is named by the
            // string below.
            this.ItemWidthDefault = System.Web.UI.WebControls.Unit.Pixel(20);
            this.Init += new EventHandler(toolBar_Init);
            this.ClientSideEvents.Click = "OnToolbarItemMouseClick";

            // ShowMenu is read here before any property assignment from markup, so it is always
            // false at this point; OnPreRender sets the InitializeToolbar handler once the flag
            // is known.
            if (ShowMenu)
                this.ClientSideEvents.InitializeToolbar = "SetContextMenuToToolbar();";
        }
        
        protected override void OnInit(EventArgs e)
        {
            Page.PreLoad += new EventHandler(Page_PreLoad);
            base.OnInit(e);
        }

        private void Page_PreLoad(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(KSWebToolbar));
        }

        protected override void OnPreRender(EventArgs e)
        {
            // The handler is set here rather than in the constructor because ShowMenu is only
            // known after markup properties have been applied.
            if (ShowMenu)
            {
                this.ClientSideEvents.InitializeToolbar = "SetContextMenuToToolbar();";
                // Each block is registered under this control's type and its own key: the two CSS
                // links first, then the scripts in this order, with menu-min last.
                if (!Page.ClientScript.IsClientScriptBlockRegistered("menu"))
                    Page.ClientScript.RegisterClientScriptBlock(this.GetType(),
                            "menu", string.Format(@"<link rel=""stylesheet"" href=""{0}"" type=""text/css""></link>",
                                WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "menu", "css")));
                if (!Page.ClientScript.IsClientScriptBlockRegistered("menu-core"))
                    Page.ClientScript.RegisterClientScriptBlock(this.GetType(),
                            "menu-core", string.Format(@"<link rel=""stylesheet"" href=""{0}"" type=""text/css""></link>", 
                                WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "menu-core", "css")));
                if (!Page.ClientScript.IsClientScriptBlockRegistered("yahoo-min"))
                    Page.ClientScript.RegisterClientScriptBlock(this.GetType(),
                            "yahoo-min", string.Format(@"<script src=""{0}"" type=""text/javascript""></script>",
                                WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "yahoo-min", "js")));
                if (!Page.ClientScript.IsClientScriptBlockRegistered("event-min"))
                    Page.ClientScript.RegisterClientScriptBlock(this.GetType(),
                            "event-min", string.Format(@"<script src=""{0}"" type=""text/javascript""></script>", 
                                WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "event-min", "js")));
                if (!Page.ClientScript.IsClientScriptBlockRegistered("dom-min"))
                    Page.ClientScript.RegisterClientScriptBlock(this.GetType(),
                            "dom-min", string.Format(@"<script src=""{0}"" type=""text/javascript""></script>", 
                                WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "dom-min", "js")));
                if (!Page.ClientScript.IsClientScriptBlockRegistered("container_core-min"))
                    Page.ClientScript.RegisterClientScriptBlock(this.GetType(),
                            "container_core-min", string.Format(@"<script src=""{0}"" type=""text/javascript""></script>", 
                                WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "container_core-min", "js")));
                if (!Page.ClientScript.IsClientScriptBlockRegistered("menu-min"))
                    Page.ClientScript.RegisterClientScriptBlock(this.GetType(),
                            "menu-min", string.Format(@"<script src=""{0}"" type=""text/javascript""></script>", 
                                WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "menu-min", "js")));
            }

            // Registered whether or not ShowMenu is set.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("ToolbarSettings"))
                Page.ClientScript.RegisterClientScriptBlock(this.GetType(),
                        "ToolbarSettings", string.Format(@"<script src=""{0}"" type=""text/javascript""></script>",
                            WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "ToolbarSettings", "js")));

            // Each hidden field is added only when the page has no control with the same ID, so a
            // page can supply its own RootPath, Toolbar1 or Toolbar2.
            Control rootPathControl = Page.FindControl("RootPath");
            if( rootPathControl == null)
                Page.ClientScript.RegisterHiddenField("RootPath", Page.Request.ApplicationPath);
	    
            Control toolbarControl1 = Page.FindControl("Toolbar1");
            if (toolbarControl1 == null)
                Page.ClientScript.RegisterHiddenField("Toolbar1", sessionName);
            
            Control toolbarControl2 = Page.FindControl("Toolbar2");
            if (toolbarControl2 == null)
                Page.ClientScript.RegisterHiddenField("Toolbar2", "");
            
            // Runs before base prerender so the icon size is in place when the toolbar renders.
            Allabex.Core.WebViews.Utils.ToolbarUtils.SetToolbarIconSize(this);
            base.OnPreRender(e);
        }

        #endregion

        #region Методы класса

        /// <summary>
        /// Draws the toolbar under a fresh session name and removes the view stored under the name
        /// previously held in "SN", so the view from the last call to this overload replaces the
        /// one before it. For example, with ID "tb1" and random value 4711 the name is "tb14711",
        /// and Session["tb14711"] receives the view.
        /// </summary>
        public void BuildToolbar(ITreeStruct<ILeaf> toolbarModel)
        {
            Random rand = new Random();
            string previousName = HttpContext.Current.Session["SN"] as string;
            // On the first call there is no previous name, so nothing is removed.
            if (previousName != null)
                HttpContext.Current.Session.Remove(previousName);
            sessionName = this.ID + rand.Next().ToString();            
            HttpContext.Current.Session["SN"] = sessionName;

            m_toolbarView.UltraToolBar = this;
            // Items are cleared so a rebuild does not add to buttons left from an earlier draw.
            this.ToolbarView.UltraToolBar.Items.Clear();

            ToolbarView.Draw(sessionName, toolbarModel);

            // Icon size is applied only if settings exist for "MenuToolbar"; otherwise the drawn
            // size stays.
            var settings = Allabex.Core.WebViews.Utils.ToolbarUtils.GetToolbarSettings("MenuToolbar");

            if (settings != null)
                Allabex.Core.WebViews.Utils.ToolbarUtils.SetToolbarIconSize(ToolbarView, settings.IconSize);

            // Stored last so the session holds the view after drawing and resizing.
            HttpContext.Current.Session[sessionName] = ToolbarView;
        }

        /// <summary>
        /// Uses the control ID itself as the session name, so repeated calls overwrite the same
        /// entry, and nothing is removed under a previous "SN" name. Settings are read under
        /// "TOOLBAR_MenuToolbar" instead of "MenuToolbar".
        /// </summary>
        public void BuildToolbar(ITreeStruct<ILeaf> toolbarModel, bool overrideSession)
        {
            sessionName = this.ID;
            HttpContext.Current.Session["SN"] = sessionName;

            m_toolbarView.UltraToolBar = this;
            this.ToolbarView.UltraToolBar.Items.Clear();

            ToolbarView.Draw(sessionName, toolbarModel);

            var settings = Allabex.Core.WebViews.Utils.ToolbarUtils.GetToolbarSettings(string.Format("TOOLBAR_{0}", "MenuToolbar"));

            if (settings != null)
                Allabex.Core.WebViews.Utils.ToolbarUtils.SetToolbarIconSize(ToolbarView, settings.IconSize);

            HttpContext.Current.Session[sessionName] = ToolbarView;
        }

        #endregion

        #region Вспомогательные методы и функции

        internal bool IsDesign
        {
            get
            {
                return DesignMode ||
                    (Site != null && Site.DesignMode) ||
                    (Page != null && Page.Site != null && Page.Site.DesignMode);
            }
        }

        #endregion

        #region Обработчики событий

        protected void toolBar_Init(object sender, EventArgs e)
        {
	      
	    }

        #endregion

        #region AjaxPro методы
        
        /// <summary>
        /// Selects a button of group "GROUP" in the session-held view using a 1-based index, so
        /// index 1 selects Buttons[0].
        /// </summary>
        [AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public void ChangeSelectedGroupItem(int index)
        {
            var toolbar = HttpContext.Current.Session[HttpContext.Current.Session["SN"] as string] 
                as WebToolbarViewUI;

            // When no view is found under the name in "SN", for example before any BuildToolbar
            // call, an error is logged and nothing changes.
            if (toolbar == null)
            {
                Loggers.Main.Error("ToolbarPage: не удалось загрузить тулбар из сессии WebToolbarViewUI");
                return;
            }

            toolbar.UltraToolBar.Items.FromKeyButtonGroup("GROUP").SelectedButton =
                toolbar.UltraToolBar.Items.FromKeyButtonGroup("GROUP").Buttons[index - 1];

            // Written back under the same name that was read above.
            HttpContext.Current.Session[HttpContext.Current.Session["SN"] as string] =
                toolbar;
        }

        #endregion
    }
}
