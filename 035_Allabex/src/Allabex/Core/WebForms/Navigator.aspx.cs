/*
 * Builds and serves the navigator page, which holds a tree, a menu toolbar and a navigation
 * toolbar. On the first request, Page_Load queues DoTheAsyncTask to run on a pool thread between
 * PreRender and PreRenderComplete. That task runs the configured startup plugin, builds the model
 * and draws the tree and both toolbars. Page_PreRenderComplete then binds the tree and stores the
 * view and controller in session under fixed keys. Later postbacks, tree demand-loads and the
 * AjaxPro methods read those session copies back. OnPreRender registers the client scripts and
 * styles, and view state is kept in session.
 */
namespace Allabex.Core.WebForms
{
    using System;
    using System.Text;
    using System.Reflection;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Allabex.Core.Configuration;
    using Allabex.Core.WebViews;
    using Allabex.Core.Plugins;
    using Allabex.Core.Logging;
    using Allabex.Core.Enum;
    using Allabex.Core.DomainControllers.UI;
    using Allabex.Core.Data;
    using Allabex.Core.DomainControllers;
    using Infragistics.WebUI.UltraWebNavigator;
    using Infragistics.WebUI.UltraWebToolbar;
    using Allabex.Core.Personalization;
    using Allabex.Core.DomainControllers.Models;
    using Allabex.Core.Utils;
    using Allabex.Core.DomainObjects;
    using Allabex.Core.Multithreading;

    using Allabex.Core.DomainObjects.Nodes;
    using Allabex.Core.Nodes;
    using System.Web;
    using Allabex.Core.WebResources;
    using Allabex.Core.ResourcesHelper;

    public class Navigator : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
    {
        #region Поля

        /// <summary>
        /// Starts empty. DoTheAsyncTask attaches it to MainTree on first load; handlers that run
        /// later replace it with the copy stored under CS_TREEVIEW.
        /// </summary>
        WebTreeViewUI m_webTreeView = new WebTreeViewUI();
        /// <summary>
        /// Recreated on every Page_Load from the session connection settings. Demand-load and Ajax
        /// handlers replace it with the instance saved under CS_TREECONTROLLER, because that
        /// instance holds the built model.
        /// </summary>
        private NavigatorController m_treeController = null;

        protected global::System.Web.UI.WebControls.Literal pageTitle;
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::Infragistics.WebUI.UltraWebNavigator.UltraWebMenu MainMenu;
        protected global::Infragistics.WebUI.UltraWebToolbar.UltraWebToolbar MenuToolbar;
        protected global::Infragistics.WebUI.UltraWebToolbar.UltraWebToolbar NavigatorToolbar;
        protected global::Infragistics.WebUI.UltraWebNavigator.UltraWebTree MainTree;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// Holds the delegate started in BeginPluginExecute, so that EndPluginExecute can call
        /// EndInvoke on the same instance.
        /// </summary>
        protected AsyncTaskDelegate _func;

        #endregion

        #region Константы

        /// <summary>
        /// Session keys. The two toolbar key strings are also sent to the browser as hidden field
        /// values in Page_PreRenderComplete.
        /// </summary>
        private const string CS_TREECONTROLLER = "TreeController";
        private const string CS_TREEVIEW = "TreeView";
        private const string CS_WEBMENUTOOLBAR = "WebMenuToolbar";
        private const string CS_WEBNAVIGATORTOOLBAR = "WebNavigatorToolbar";
        /// <summary>
        /// CleanProfile copies the connection settings to this key, and RestoreSettings reads them
        /// back from it.
        /// </summary>
        private const string CS_SAVEDSETTINGS = "SavedUserSession";

        #endregion

        /// <summary>
        /// Matches DoTheAsyncTask, so that BeginInvoke can give the IAsyncResult the page's
        /// asynchronous pre-render task needs.
        /// </summary>
        protected delegate void AsyncTaskDelegate(object state);

        protected global::System.Web.Profile.DefaultProfile Profile
        {
            get
            {
                return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }

        protected global::ASP.global_asax ApplicationInstance
        {
            get
            {
                return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
            }
        }

        /// <summary>
        /// View state is saved in session rather than in a hidden page field, so it lives as long
        /// as the session does.
        /// </summary>
        protected override PageStatePersister PageStatePersister
        {
            get
            {
                return new SessionPageStatePersister(this);
            }
        }

        #region обработчики событий

        /// <summary>
        /// Fills an expanded node's children from the model stored in session. If either session
        /// object is missing, it returns and leaves the node as it is.
        /// </summary>
        private void UltraWebTree1_DemandLoad(object sender, Infragistics.WebUI.UltraWebNavigator.WebTreeNodeEventArgs e)
        {
            m_treeController = Session[CS_TREECONTROLLER] as NavigatorController;
            m_webTreeView = Session[CS_TREEVIEW] as WebTreeViewUI;

            if (m_treeController == null || m_webTreeView == null) return;

            Node node = e.Node;
            // Clearing first makes a repeated expansion redraw the children instead of appending
            // them. If the link is not found below, the node stays empty.
            node.Nodes.Clear();

            // DataPath carries the leaf's link, the same key GetTag uses to look leaves up in the
            // model.
            string s = ((Infragistics.WebUI.UltraWebNavigator.Leaf)node).DataPath;

            ILeaf leaf = m_treeController.Model.GetLeafByLink(s);
            if (leaf == null)
                return;

            m_webTreeView.DrawBranch(leaf.Items, e.Node);
            m_webTreeView.UltraWebTree.DataBind();

            // Session.Add overwrites the entries under these keys, so the session keeps pointing
            // at the objects that now hold the drawn branch.
            Session.Add(CS_TREEVIEW, m_webTreeView);
            Session.Add(CS_TREECONTROLLER, m_treeController);
        }

        #endregion

        /// <summary>
        /// Registers the page type with AjaxPro so the browser can call the AjaxMethod members,
        /// then emits tags for styles and scripts embedded in the resource assembly. Each block is
        /// keyed by name and only added if not yet registered. Blocks are written in registration
        /// order, so jQuery comes before the ui.* scripts.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {

            AjaxPro.Utility.RegisterTypeForAjax(typeof(Navigator));

            base.OnPreRender (e);

            Type csType = this.GetType();

            if (!Page.ClientScript.IsClientScriptBlockRegistered("menu"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    csType, "menu",
                    string.Format("<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "menu", "css"))
                    );
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("menu-core"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    csType, "menu-core",
                    string.Format("<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "menu-core", "css"))
                    );
            }


            // Registered before the ui.core, ui.dialog, ui.draggable and ui.resizable blocks
            // because those jQuery UI scripts need jQuery already loaded.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    csType, "jquery",
                    string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery-1.9.1.min", "js")));
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("core"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    csType, "core",
                    string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "ui.core", "js")));
            }
            if (!Page.ClientScript.IsClientScriptBlockRegistered("dialog"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    csType, "dialog",
                    string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "ui.dialog", "js")));
            }
            if (!Page.ClientScript.IsClientScriptBlockRegistered("draggable"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    csType, "draggable",
                    string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "ui.draggable", "js")));
            }
            if (!Page.ClientScript.IsClientScriptBlockRegistered("resizable"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    csType, "resizable",
                    string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "ui.resizable", "js")));
            }
            if (!Page.ClientScript.IsClientScriptBlockRegistered("jquery_style"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    csType, "jquery_style",
                    string.Format("<link rel=\"stylesheet\" href=\"{0}\" type=\"text/css\"></link>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "jquery", "css")));
            }
            if (!Page.ClientScript.IsClientScriptBlockRegistered("navigator"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    csType, "navigator",
                    string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "navigator", "js")));
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("yahoo-min"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    csType, "yahoo-min",
                    string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "yahoo-min", "js")));
            }
            if (!Page.ClientScript.IsClientScriptBlockRegistered("event-min"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    csType, "event-min",
                    string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "event-min", "js")));
            }
            if (!Page.ClientScript.IsClientScriptBlockRegistered("dom-min"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    csType, "dom-min",
                    string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "dom-min","js")));
            }
            if (!Page.ClientScript.IsClientScriptBlockRegistered("container_core-min"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    csType, "container_core-min",
                    string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "container_core-min", "js")));
            }
            if (!Page.ClientScript.IsClientScriptBlockRegistered("menu-min"))
            { 
             
            Page.ClientScript.RegisterClientScriptBlock(
                    csType, "menu-min",
                    string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "menu-min", "js"))); 
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("settings"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    csType, "settings",
                    string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "settings", "js")));
            }
                       
            if (!Page.ClientScript.IsClientScriptBlockRegistered("ToolbarSettings"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    this.GetType(), "ToolbarSettings",
                    string.Format("<script src=\"{0}\" type=\"text/javascript\"></script>", WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "ToolbarSettings", "js")));
            }

            // Startup scripts render after the blocks above. The call is wrapped in jQuery's ready
            // handler, so it runs once the DOM is loaded. The final true makes ASP.NET add the
            // script tags.
            Page.ClientScript.RegisterStartupScript(
              this.GetType(),
              "SetContextMenuToToolbar",
              "   $(function () {SetContextMenuToToolbar();});", true
              );
        }


        /// <summary>
        /// The DemandLoad handler and the client click events are wired on every request, postbacks
        /// included, because event wiring is not kept between requests.
        /// </summary>
        protected void Page_Load( object sender, EventArgs e )
        {
            MainTree.DemandLoad += new DemandLoadEventHandler(UltraWebTree1_DemandLoad);
            MenuToolbar.ClientSideEvents.Click = NavigatorToolbar.ClientSideEvents.Click = "OnToolbarItemMouseClick";
            // If the session holds no ConnectionSettings under "UserSession", the cast yields null
            // and null is passed to the controller.
            m_treeController = new NavigatorController(HttpContext.Current.Session["UserSession"] as ConnectionSettings);

            // Postbacks stop here, so the tree is built only once per page display. Later requests
            // use the session copies. On the first request, the asynchronous task below runs after
            // PreRender and finishes before Page_PreRenderComplete binds and stores the tree.
            if (IsPostBack)
                return;

            // Начало загрузки страницы навигатора
            AddOnPreRenderCompleteAsync(
                new BeginEventHandler(BeginPluginExecute),
                new EndEventHandler(EndPluginExecute));
            Loggers.Main.Info("Начало загрузки страницы навигатора: Navigator.aspx");
        }

        /// <summary>
        /// Starts DoTheAsyncTask on a pool thread through the delegate's BeginInvoke. The current
        /// HttpContext is passed as the argument because that thread does not have it. ASP.NET
        /// resumes the page through cb when the task finishes.
        /// </summary>
        private IAsyncResult BeginPluginExecute(
            object sender, EventArgs e, AsyncCallback cb, object state)
        {
            _func = new AsyncTaskDelegate(DoTheAsyncTask);
            IAsyncResult result = _func.BeginInvoke(HttpContext.Current, cb, state);
            return result;
        }

        /// <summary>
        /// Инициализация комплекса и дерева навигатора
        /// </summary>
        public void DoTheAsyncTask(object state)
        {
            // Puts the request's context on this pool thread so that Session and the page controls
            // can be used below.
            HttpContext.Current = state as HttpContext;

            #region Получение инициализации комплекса
            // получение инициализации комплекса
            ProjectClass objectInitMethodWeb;
            // Any failure reading ProjectClass is logged and replaced by a generic exception. It
            // reaches the request through EndInvoke in EndPluginExecute.
            try
            {
                objectInitMethodWeb = ProjectClassController.ProjectClass;
                Loggers.Main.InfoFormat("Получен ProjectClass. MainMenuQuery = {0}", objectInitMethodWeb.MainMenuQuery);
            }
            catch (Exception ex)
            {
                ErrorHelper.ShowAndLogError("Navigator.aspx: Ошибка получения объекта инициализации комплекса.", ex);
                throw new Exception("Не задан объект инициализации комплекса.");
            }
            // A null ProjectClass and an empty StartUpMethod both end initialization with the same
            // generic exception.
            if (objectInitMethodWeb == null)
            {
                Loggers.Main.Error("Не задан объект инициализации комплекса. см. OBJECT_INIT_METHOD_WEB");
                throw new Exception("Не задан объект инициализации комплекса.");
            }
            else
                if (string.IsNullOrEmpty(objectInitMethodWeb.StartUpMethod))
                {
                    Loggers.Main.Error("Не задан объект инициализации комплекса. см. OBJECT_INIT_METHOD_WEB");
                    throw new Exception("Не задан объект инициализации комплекса.");
                }
            #endregion

            #region Выполнение инициализации комплекса
            // Startup plugin failures are logged and shown but not rethrown, so the tree is still
            // built. ReturnArgumentValue is passed in so the plugin can fetch page controls and
            // connection settings by key.
            try
            {
                PluginHandler.Execute(objectInitMethodWeb.StartUpMethodWeb, ReturnArgumentValue, null, null);
                
            }
            catch(Exception ex)
            {
                Loggers.Main.ErrorFormat("Ошибка инициализации комплекса: {0}", ex.Message);
                ErrorHelper.ShowAndLogError("Ошибка инициализации комплекса.", ex);
            }
            #endregion

            // Needs a ConnectionSettings in session under "UserSession"; without one, this line
            // throws.
            string login = (HttpContext.Current.Session["UserSession"] as ConnectionSettings).UserName;
            var profile = new Profile<object>(login);
            profile.CreateProfileFolder("");

            // Only NodeChecked is set here. NodeClick and InitializeTree are set in
            // Page_PreRenderComplete.
            MainTree.ClientSideEvents.NodeChecked = "SetNodeSelectedOnRightClick";
            // The view is attached to the page's tree before the controller is configured with it,
            // so the build steps below work against MainTree.
            m_webTreeView.UltraWebTree = MainTree;
            
            // построить дерево по меню
            m_treeController.ConfigureView(m_webTreeView, false);
            // The steps run in a fixed order: configure the view, prepare the model, build the
            // data model, then draw. A null background handler is passed, and the result that
            // comes out is not read here.
            m_treeController.PrepareModel();

            IBackgroundHandler handler = null;
            object result;
            m_treeController.BuildDataModel(handler, out result);
            m_treeController.Draw();


            //построить меню
            WebToolbarViewUI menuToolbarUi = new WebToolbarViewUI();
            // The menu toolbar's Code is its control ID, so its profile key below is "TOOLBAR_"
            // plus that ID, for example "TOOLBAR_MenuToolbar".
            menuToolbarUi.UltraToolBar = MenuToolbar;
            menuToolbarUi.Code = MenuToolbar.ID;
            Session.Add(CS_WEBMENUTOOLBAR, menuToolbarUi);
            WebViews.Utils.ToolbarUtils.LoadProfile(menuToolbarUi, string.Format("TOOLBAR_{0}",menuToolbarUi.Code));

            //построить толбар навигации
            WebToolbarViewUI navigatorToolbarUi = new WebToolbarViewUI();
            // Code is not assigned here, so the profile key below uses whatever Code holds after
            // DrawToolbarNavigator runs.
            navigatorToolbarUi.UltraToolBar = NavigatorToolbar;
            m_webTreeView.DrawToolbarNavigator(navigatorToolbarUi, m_treeController.Model.Tree);
            Session.Add(CS_WEBNAVIGATORTOOLBAR, navigatorToolbarUi);
            WebViews.Utils.ToolbarUtils.LoadProfile(navigatorToolbarUi,string.Format("TOOLBAR_{0}", navigatorToolbarUi.Code));

            // Mono leaves the context on the pool thread: a timer run there later (the session
            // expiry raising Session_End) would take this finished request for its own.
            HttpContext.Current = null;
        }

        /// <summary>
        /// EndInvoke rethrows any exception from DoTheAsyncTask, so the success message is logged
        /// only when initialization completed.
        /// </summary>
        private void EndPluginExecute(IAsyncResult ar)
        {
            _func.EndInvoke(ar);
            Loggers.Main.Info("Дерево навигатора успешно построено. И сохранено в сессию");
        }

        /// <summary>
        /// заполнение pageTitle.
        /// это нельзя переносить в датасет 
        /// так как в датасете страница является BasePage
        /// а в каждом комплексе - Navigator
        /// надо запретить разработчику корректировать title.text
        /// </summary>
        protected void Page_PreRenderComplete( object sender, EventArgs e )
        {
            // The hidden fields go on every request: ToolbarSettings reads them from the main
            // frame after its postbacks too.
            Control rootPath = Page.FindControl("RootPath");
            // A hidden field is added only when no control with the same ID exists. Toolbar2 is
            // also added only when the navigator toolbar is enabled.
            if (rootPath == null)
                Page.ClientScript.RegisterHiddenField("RootPath", Page.Request.ApplicationPath);

            Control toolBar1 = Page.FindControl("Toolbar1");
            if (toolBar1 == null)
                Page.ClientScript.RegisterHiddenField("Toolbar1", CS_WEBMENUTOOLBAR);

            Control toolBar2 = Page.FindControl("Toolbar2");
            if (SystemSettings.Instance.NavigatorToolbarEnabled && toolBar2 == null)
                Page.ClientScript.RegisterHiddenField("Toolbar2", CS_WEBNAVIGATORTOOLBAR);

            // Only the first request goes on. By this point the asynchronous task has built the
            // tree, so binding it and saving it to session happen after the build.
            if (IsPostBack)
                return;

            MainTree.ClientSideEvents.NodeClick = "SetNodeSelectedOnRightClick";
            MainTree.ClientSideEvents.InitializeTree = "SetContextMenuToTree";

            MainMenu.ImageDirectory = "Images/";
            MenuToolbar.ImageDirectory = string.Empty;
            NavigatorToolbar.ImageDirectory = string.Empty;

            // One embedded background image is assigned to the bars, buttons and separators of
            // both toolbars through a chained assignment.
            MenuToolbar.BackgroundImage =
                 MenuToolbar.ButtonStyle.BackgroundImage =
                 MenuToolbar.SeparatorStyle.BackgroundImage =
                 NavigatorToolbar.BackgroundImage =
                 NavigatorToolbar.ButtonStyle.BackgroundImage =
                 NavigatorToolbar.SeparatorStyle.BackgroundImage = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", "ig_tb_back03", "png");
            
            if(!SystemSettings.Instance.NavigatorToolbarEnabled)
                NavigatorToolbar.Visible = false;

            pageTitle.Text = string.Format(SystemSettings.Instance.UserApplicationName);

            MainTree.DataBind();

            // These are the instances DemandLoad, GetTag and ContextMenuRequest read back later.
            // They are stored only on non-postback requests.
            Session.Add(CS_TREEVIEW, m_webTreeView);
            Session.Add(CS_TREECONTROLLER, m_treeController);
        }

        /// <summary>
        /// Вернуть значения аргументов.
        /// </summary>
        /// <param name="key">ключ</param>
        /// <returns>значение аргумента</returns> 
        public object ReturnArgumentValue( string key )
        {
            // Keys are matched exactly and are case-sensitive. Any other key returns null, as does
            // "CONNECTIONSETTINGS" when the session has no settings.
            switch (key)
            {
                case "MENU":
                    return MainMenu;
                case "TOOLBAR":
                    return MenuToolbar;
                case "CONTENT":
                    return MainTree;
                case "CONNECTIONSETTINGS":
                    return Session["UserSession"] as ConnectionSettings;
            }
            return null;
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string HTMLInfoApplication()
        {
            Loggers.Main.Info("Выполнение Navigator.HTMLInfoApplication(). Вызов \"О программе\"");

            ProjectClass objectInitMethod = ProjectClassController.ProjectClass;
            var sb = new StringBuilder();
            if (objectInitMethod != null)
            {
                sb.Append("<table>");
                sb.AppendFormat("<tr align=\"left\"><td><b>{0}</b></td><td>&nbsp;{1}&nbsp;({2})</td></tr>", objectInitMethod.Name, objectInitMethod.Version, Assembly.GetExecutingAssembly().GetName().Version);
                sb.AppendFormat("<tr align=\"left\"><td colspan=\"2\"><b>©&nbsp;ООО&nbsp;Примерсофт,&nbsp;2008.&nbsp;Все&nbsp;права&nbsp;защищены.</b></td></tr>");
                sb.Append("<tr align=\"left\"><td>&nbsp;</td></tr>");
                sb.AppendFormat("<tr align=\"left\"><td><b>Сервер</b></td><td>&nbsp;{0}</td></tr>", SystemSettings.Instance.Server);
                sb.AppendFormat("<tr align=\"left\"><td><b>База данных</b></td><td>&nbsp;{0}</td></tr>", SystemSettings.Instance.DataBase);
                sb.AppendFormat("<tr align=\"left\"><td><b>Версия БД&nbsp;</b></td><td>&nbsp;&nbsp;{0}</td></tr>", objectInitMethod.DbVersion);
                sb.Append("<tr align=\"left\"><td>&nbsp;</td></tr>");
                sb.AppendFormat("<tr align=\"left\"><td><b>HTTP</b></td><td>&nbsp;{0}</td></tr>", ResourceHelper.LoadString("Allabex.Core.Views", "About_Web"));
                sb.AppendFormat("<tr align=\"left\"><td><b>E-MAIL</b></td><td>&nbsp;{0}</td></tr>", objectInitMethod.Email);
                sb.AppendFormat("<tr align=\"left\"><td><b>Телефон</b></td><td>&nbsp;{0}</td></tr>", ResourceHelper.LoadString("Allabex.Core.Views", "About_Phone"));
                sb.Append("</table>");
                // Doubles every backslash in the finished markup, for example a server named
                // HOST\SQL becomes HOST\\SQL. This applies only in this branch, not to the
                // fallback table below.
                sb = sb.Replace(@"\", @"\\");

                Loggers.Main.Info("Конец выполнения Navigator.HTMLInfoApplication()");
            }
            else
            {
                // Fallback shown when no ProjectClass is available, with the phone and e-mail
                // taken from resources.
                sb.Append("<table>");
                sb.Append("<tr align=\"center\"><td><b>Ошибка чтения данных.Обратитесь к разработчику</b></td></tr>");
                sb.AppendFormat("<tr align=\"left\"><td><b>Телефон</b></td><td>&nbsp;{0}</td></tr>", ResourceHelper.LoadString("Allabex.Core.Views", "About_Phone"));
                sb.AppendFormat("<tr align=\"left\"><td><b>E-MAIL</b></td><td>&nbsp;{0}</td></tr>", ResourceHelper.LoadString("Allabex.Core.Views", "About_Email"));
                sb.Append("</table>");
            }
            return sb.ToString();
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public object[] GetTag(string NodeLink)
        {
            Loggers.Main.InfoFormat("Выполнение object[] Navigator.GetTag({0})", NodeLink);

            m_treeController = Session[CS_TREECONTROLLER] as NavigatorController;
            m_webTreeView = Session[CS_TREEVIEW] as WebTreeViewUI;

            ILeaf leaf = m_treeController.Model.GetLeafByLink(NodeLink);

            Loggers.Main.InfoFormat("Конец выполнения object[] Navigator.GetTag({0})", NodeLink);
            Loggers.Main.InfoFormat("Возвращаемые значения: TreeLeaf.Link = {0}, TreeLeaf.Code={1}, TreeLeaf.Text = {2}", leaf.Link, ((ILeafTree<ILeaf>)leaf).Code, ((ILeafTree<ILeaf>)leaf).Name);

            return new object[] { leaf.Link, ((ILeafTree<ILeaf>)leaf).Code, ((ILeafTree<ILeaf>)leaf).Name };
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public bool WriteToLog( string logMessage, string Type )
        {
            try
            {
                switch (Type)
                {
                    case "Info":
                        Loggers.Main.Info( logMessage );
                        break;
                    case "Err":
                        Loggers.Main.Error( logMessage );
                        break;
                    default:
                        Loggers.Main.Info( logMessage );
                        break;
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

		/// <summary>
		/// отображение контекстного меню
		/// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public object[] ContextMenuRequest(string leafCode, string leafNodeType, string leafText)
        {
            Loggers.Main.InfoFormat("Выполнение object[] Navigator.ContextMenuRequest({0},{1},{2})", leafCode, leafNodeType, leafText);

            m_treeController = Session[CS_TREECONTROLLER] as NavigatorController;
            // leafNodeType must be a NodeType member name. Enum.Parse runs outside the try below,
            // so an unknown name throws out of the call.
            NodeType nodeType = (NodeType)Enum.Parse(typeof (NodeType), leafNodeType);

            // The arguments carry the leaf code and node type under "NAVIGATOR", with caching off.
            CommandArguments args = CommandArgumentsBuilder.Create(new object[] { leafCode, nodeType }, "NAVIGATOR", CACHE_MODE.None);
           
            // The leaf text is always returned second. The menu structure is null when the session
            // has no settings or GetLeafMenu throws.
            if (HttpContext.Current.Session["UserSession"] as ConnectionSettings != null)
            {
                args.SetConnectionSettings(HttpContext.Current.Session["UserSession"] as ConnectionSettings);

                ITreeStruct<ILeaf> structLeaf;
                try
                {
                   structLeaf = m_treeController.GetLeafMenu(args);
                   Loggers.Main.InfoFormat("Конец выполнения object[] Navigator.ContextMenuRequest({0},{1},{2})", leafCode, leafNodeType, leafText);
                   return new object[] { structLeaf, leafText };
                }
                catch (Exception ex)
                {
                    return new object[] { null, leafText };
                }
            }
            else
            {
                return new object[] { null, leafText };
            }
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public void Disconnect()
        {
            // Does nothing when the session has no "UserSession" entry. Otherwise it passes true
            // to RegController.Disconnect for that user.
            if (HttpContext.Current.Session["UserSession"] != null)
            {
                ConnectionSettings settings = HttpContext.Current.Session["UserSession"] as ConnectionSettings;   
                RegController rc = new RegController(settings);
                Loggers.Main.InfoFormat("Пользователь {0} пробуем удалить из пула через навигатор", settings.UserName);
                rc.Disconnect(true);
            }
        }


        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public ConnectionSettings CleanProfile()
        {
            ConnectionSettings settings = HttpContext.Current.Session["UserSession"] as ConnectionSettings;
            // Saves the current settings under CS_SAVEDSETTINGS before clearing the profile, so
            // RestoreSettings can put them back. The same settings are returned to the caller.
            HttpContext.Current.Session[CS_SAVEDSETTINGS] = settings;
            string login = settings.UserName;
            
            Profile<object> profile = new Profile<object>(login);
            profile.Clear(false);

            return settings;
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public void RestoreSettings(ConnectionSettings settings)
        {
            // Restores the settings CleanProfile saved. If none were saved, "UserSession" is left
            // unchanged.
            ConnectionSettings saved = HttpContext.Current.Session[CS_SAVEDSETTINGS] as ConnectionSettings;
            if (saved != null)
                HttpContext.Current.Session["UserSession"] = saved;
        }
    }
}
