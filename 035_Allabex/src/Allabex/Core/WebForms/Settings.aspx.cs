/*
 * Serves the object settings page. On the first GET it builds the object tree and property grid on
 * a thread-pool thread during PreRenderComplete. It then parks the settings controller, its web
 * view and the property grid in session state. Expanding a tree node and each AjaxPro method
 * called from the page's scripts read those session objects back, act on them and store them
 * again. All of them therefore depend on that first build having finished in the same session.
 * Property edits go into the grid through SetPropertyValue and are written out only when
 * SaveProperties asks the view to save. View state is also kept in session.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using AjaxPro;
using Allabex.Core;
using Allabex.Core.DomainControllers;
using Allabex.Core.DomainControllers.Settings;
using Allabex.Core.WebControls;
using Allabex.Core.WebViews;
using Allabex.Core.WebResources;
using Allabex.Core.Exceptions;

namespace Allabex.Core.WebForms
{
    public partial class Settings : System.Web.UI.Page
    {
        /// <summary>
        /// делегат для построения закладки. 
        /// </summary>
        /// <param name="state">параметры загрузки.</param>
        protected delegate void AsyncTaskDelegate(object state);

        /// <summary>
        /// Keeps the delegate started in BeginExecute so that EndExecute calls EndInvoke on that
        /// same instance. Delegate EndInvoke requires the instance that began the call.
        /// </summary>
        protected AsyncTaskDelegate _func;


        #region Свойства класса

        /// <summary>
        /// Объект пользовательского типа настройки сессии
        /// </summary>
        private ObjSettingsController objSettingsController = new ObjSettingsController();

        /// <summary>
        /// Объект пользовательского типа вывода данных
        /// </summary>
        private WebObjSettingsViewUI objSettingsView = new WebObjSettingsViewUI();

        /// <summary>
        /// Код объекта поля свойства
        /// </summary>
        private const string CS_OBJSETTINGCONTROLLER = "objSettingsController";

        /// <summary>
        /// Код объекта поля свойства
        /// </summary>
        private const string CS_OBJSETTINGSVIEW = "objSettingsView";

        /// <summary>
        /// Used both as the session key for the property grid and as the resource name of the grid
        /// stylesheet registered in Page_Load.
        /// </summary>
        private const string CS_PROPERTYGRID = "PropertyGrid";

        /// <summary>
        /// Состояние страницы хранится в сессии
        /// </summary>
        protected override PageStatePersister PageStatePersister
        {
            // A new SessionPageStatePersister is returned on each read. View state and control
            // state are held in session instead of the hidden field, so they add to session memory
            // and go when the session ends.
            get { return new SessionPageStatePersister(this); }
        }
        #endregion

        #region Обработчики событий

        /// <summary>
        /// обработчик события при нажатии на узел в дереве. 
        /// создает на нем ветку для отображения и сохраняет в сессию.
        /// </summary>
        /// <param name="sender">Объект вызвавший событие.</param>
        /// <param name="e">Агрументы события.</param>
        private void OnDemandLoad(object sender, Infragistics.WebUI.UltraWebNavigator.WebTreeNodeEventArgs e)
        {
            // Если из сессии удаляется объект objSettingsController, то необходимо записать в сессию его заново, 
            // так как объект является ссылочным и иначе его код будет недоступен
            objSettingsController = Session[CS_OBJSETTINGCONTROLLER] as ObjSettingsController;
            objSettingsView = Session[CS_OBJSETTINGSVIEW] as WebObjSettingsViewUI;

            // Both objects are the ones stored by DoTheAsyncTask or by an earlier expansion. If
            // either is missing, for example after the session expired, the node is left exactly
            // as it was.
            if (objSettingsController == null || objSettingsView == null)
                return;

            Infragistics.WebUI.UltraWebNavigator.Node node = e.Node;
            // Existing children are dropped first, so each expansion rebuilds the branch from
            // scratch.
            node.Nodes.Clear();
            // DataPath holds the link that GetLeafByLink looks up. The cast below throws
            // InvalidCastException if the controller's model is not a TreeModel.
            string dataPath = node.DataPath;

            // Находим связанный узел на дереве
            Allabex.Core.DomainObjects.Nodes.ILeaf leaf = ((Allabex.Core.DomainControllers.Models.TreeModel)objSettingsController.Model).GetLeafByLink(dataPath);

            // If no leaf matches, the node has already been emptied, stays collapsed, and the
            // session is not rewritten.
            if (leaf == null)
                return;

            objSettingsView.GetTreeView().DrawBranch(leaf.Items, e.Node);
            e.Node.Expanded = true;

            // После создания ветви необходимо для обновленного дерева записать ссылочные объекты заново
            Session.Add(CS_OBJSETTINGSVIEW, objSettingsView);
            // Session.Add replaces any value already stored under the key.
            Session.Add(CS_OBJSETTINGCONTROLLER, objSettingsController);
        }

        /// <summary>
        /// Загрузкка страницы
        /// </summary>
        /// <param name="sender">Вызывающий объект</param>
        /// <param name="e">Агументы</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            #region Регистрация стилей и скриптов

            // The stylesheet and the settings script are both served as web resources of
            // Allabex.Core.WebResources.dll, with URLs built by WebResourceHelper.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("pgStyle"))
            {
                Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "pgStyle", string.Format(@"<link rel=""stylesheet"" href=""{0}"" type=""text/css""></link>",
                WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", CS_PROPERTYGRID, "css")));
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("settings"))
            {
                Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "settings", string.Format(@"<script src=""{0}"" type=""text/javascript""></script>",
                WebResourceHelper.GetWebResourceUrl("Allabex.Core.WebResources.dll", "settings", "js")));
            }
            #endregion

            // Attached before the postback check, so the handler is in place on postbacks as well
            // as on the first request. Event handlers are not kept between requests.
            trObjectTree.DemandLoad += this.OnDemandLoad;

            // Повторый post-back страницы
            if (IsPostBack)
                return;

            // Регистрация типа класса        
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Settings));

            // Restores a grid kept from an earlier build in this session, replacing pg1 before
            // DoTheAsyncTask hands it to the view.
            if (Session[CS_PROPERTYGRID] is PropertyGrid)
                pg1 = Session[CS_PROPERTYGRID] as PropertyGrid;

            // Регистрация асинхронного обработчика построения дерева
            this.AddOnPreRenderCompleteAsync(new BeginEventHandler(BeginExecute), new EndEventHandler(EndExecute));
            Allabex.Core.Logging.Loggers.Main.Info(@"Начало загрузки страницы свойств объектов: Settings.aspx");

            cmbUserList.Attributes["onchange"] = "RefreshPropertyTreejs()";
            OkButton.Attributes["onclick"] = "SaveButtonClick()";
        }

        /// <summary>
        /// запуск диалога.
        /// </summary>
        /// <param name="sender">Объект вызвавший событие.</param>
        /// <param name="e">Агументы.</param>
        /// <param name="cb">Обработчик окончания события.</param>
        /// <param name="state">объект параметров.</param>
        /// <returns>результат выполнения.</returns>
        private IAsyncResult BeginExecute(object sender, EventArgs e, AsyncCallback cb, Object state)
        {
            // Runs at PreRenderComplete because it was registered with
            // AddOnPreRenderCompleteAsync. The page does not render until EndExecute has been
            // called through cb.
            _func = new AsyncTaskDelegate(DoTheAsyncTask);
            // The current HttpContext is passed as the delegate's argument because the delegate
            // runs on a thread-pool thread, where HttpContext.Current is not set.
            IAsyncResult ar = _func.BeginInvoke(HttpContext.Current, cb, state);
            return ar;
        }

        /// <summary>
        /// Выполняемые действия диалога.
        /// </summary>
        /// <param name="state">объект параметров.</param>
         public void DoTheAsyncTask(Object state)
        {
            // Installs the request's context on this pool thread so that Session and other
            // context-based calls below reach the current request.
            HttpContext.Current = (HttpContext)state;
            trObjectTree.ClientSideEvents.NodeClick = "ObjectTreeNodeClick";

            Logging.Loggers.Main.Info(@"Построение дерева объектов");

            // настройка и отображение панели настроек
            objSettingsView.SetObjectTree = trObjectTree;
            objSettingsView.SetUserDropDownList = cmbUserList;
            objSettingsView.ObjectPropertyGrid = pg1;

            // Run in this order: the controller is configured, the view is attached with
            // trObjectTree, cmbUserList and pg1, and the data model is built, all before Draw
            // renders into those controls.
            objSettingsController.Configure("");
            objSettingsController.ConfigureView(objSettingsView);

            Allabex.Core.Multithreading.IBackgroundHandler h = null;
            object data;
            // The background handler is passed as null, and the data out value is not used
            // afterwards.
            objSettingsController.BuildDataModel(h, out data);

            Logging.Loggers.Main.Info(@"Отрисовка дерева объектов");
            objSettingsController.Draw();

            // Stored here, as Navigator does: Mono calls EndExecute from the task's callback, after
            // the page has already gone on and may have answered.
            Session.Add(CS_OBJSETTINGSVIEW, objSettingsView);
            Session.Add(CS_OBJSETTINGCONTROLLER, objSettingsController);
            Session.Add(CS_PROPERTYGRID, pg1);
            HttpContext.Current = null;   // not left on the pool thread, as in Navigator
        }

        /// <summary>
        /// Обработчик окончания диалога.
        /// </summary>
        /// <param name="ar">Объект вызвавший событие.</param>
        private void EndExecute(IAsyncResult ar)
        {
            // EndInvoke rethrows any exception raised inside DoTheAsyncTask. A failed build
            // surfaces here, and the two log messages below are then not written.
            _func.EndInvoke(ar);
            
            Logging.Loggers.Main.Info(@"Дерево объектов отрисовано и сохранено в сессию");
            Logging.Loggers.Main.Info(@"Конец загрузки страницы свойств объектов: Settings.aspx");
        }

        #endregion

        /// <summary>
        /// Запрос для списка объектов
        /// </summary>
        /// <param name="ObjCode">код объекта</param>
        /// <param name="NodeText">Имя узела</param>
        /// <returns>имя узла и html таблицы свойств</returns>
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)] 
        public object[] ObjectPropertyRequest(string ObjCode, string NodeText)
        {
            Logging.Loggers.Main.InfoFormat(@"Выполнение object[] Settings.ObjectPropertyRequest({0},{1})", ObjCode, NodeText);

            objSettingsView = Session[CS_OBJSETTINGSVIEW] as WebObjSettingsViewUI;
            objSettingsController = Session[CS_OBJSETTINGCONTROLLER] as ObjSettingsController;

            // The controller is absent until DoTheAsyncTask has stored it. In that case a
            // one-element array with the message is returned instead of the usual pair.
            if (objSettingsController == null)
            {
                Logging.Loggers.Main.Error("Не определен objSettingsController");
                object[] returnValue2 = { "objSettingsController is not defined" };
                return returnValue2;
            }

            // ObjCode arrives as the tree link sent by the client and is swapped for the leaf's
            // own code, which the controller calls below receive.
            Allabex.Core.DomainObjects.Nodes.ILeaf leaf = ((Allabex.Core.DomainControllers.Models.TreeModel)objSettingsController.Model).GetLeafByLink(ObjCode);
            ObjCode = leaf.Code;

            // Loads the property for that code, builds the properties model with the arguments
            // {code, empty}, and redraws the properties before the grid is rendered below.
            objSettingsController.GetProperty(ObjCode, string.Empty, string.Empty, 0);

            Allabex.Core.Multithreading.IBackgroundHandler h = null;
            object data;

            objSettingsController.BuildPropertiesDataModel(h, out data, new string[] { ObjCode, string.Empty });
            objSettingsController.DrawProperties();

            // The grid is read from its own session key, where DoTheAsyncTask saved pg1. Without
            // it the one-element error array is returned, and the controller is not written back.
            PropertyGrid oPropertyGrid = Session[CS_PROPERTYGRID] as PropertyGrid;
            if (oPropertyGrid == null)
            {
                object[] returnValue1 = { "Property grid is not defined" };
                return returnValue1;
            }

            // The grid is rendered into a StringWriter rather than the response, so its HTML can
            // be returned as the second element.
            System.IO.StringWriter sw = new System.IO.StringWriter();
            HtmlTextWriter htmlWriter = new HtmlTextWriter(sw);

            oPropertyGrid.RenderControl(htmlWriter);
            string res = htmlWriter.InnerWriter.ToString();
       
            Session.Add(CS_OBJSETTINGCONTROLLER, objSettingsController);
            Session.Add(CS_OBJSETTINGSVIEW, objSettingsView);
            Logging.Loggers.Main.InfoFormat(@"Конец выполнения object[] Settings.ObjectPropertyRequest({0},{1})", ObjCode, NodeText);
            // A successful call always returns two elements, {NodeText, html}. Both failure paths
            // return one element, so the caller can tell them apart by length.
            object[] returnValue = { 
                                       NodeText,
                                       res
                                   };
            return returnValue;
        }

        /// <summary>
        /// Метод обновляет таблицу систнрок при смене пользователя
        /// </summary>
        /// <param name="usrName">Имя пользователя</param>
        /// <returns>html таблицы</returns>
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)] 
        public string RefreshPropertyTree(string usrName)
        {
            Logging.Loggers.Main.InfoFormat(@"Выполнение string Settings.RefreshPropertyTree({0})", usrName);
            objSettingsController = Session[CS_OBJSETTINGCONTROLLER] as ObjSettingsController;
            objSettingsView = Session[CS_OBJSETTINGSVIEW] as WebObjSettingsViewUI;
            // If a session object is missing, the error is logged and an English message string is
            // returned in place of the HTML.
            if (objSettingsView == null)
            {
                Logging.Loggers.Main.Error("Не определен objSettingsView");
                return "objSettingsView is not defined";
            }

            if (objSettingsController == null)
            {
                Logging.Loggers.Main.Error("Не определен objSettingsController");
                return "objSettingsController is not defined";
            }

            ((WebObjSettingsViewUI)objSettingsView).SetUser = usrName;

            // Redraws the properties after the view's SetUser has been set to usrName. The tree
            // itself is not rebuilt here.
            objSettingsController.DrawProperties();

            System.IO.StringWriter sw = new System.IO.StringWriter();
            HtmlTextWriter writer = new HtmlTextWriter(sw);

            // Renders the grid held by the view, not the one read from the PropertyGrid session
            // key in ObjectPropertyRequest.
            objSettingsView.ObjectPropertyGrid.RenderControl(writer);
            string res = writer.InnerWriter.ToString();

            Session.Add(CS_OBJSETTINGCONTROLLER, objSettingsController);
            Session.Add(CS_OBJSETTINGSVIEW, objSettingsView);
            

            Logging.Loggers.Main.InfoFormat(@"Конец выполнения string Settings.RefreshPropertyTree({0})", usrName);
            return res;
        }

        /// <summary>
        /// Метод устанавливает значение поля свойства
        /// </summary>
        /// <param name="ElementID">Код настройки</param>
        /// <param name="value">Значение</param>
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)] 
        public void SetPropertyValue(string ElementID, string value)
        {
            Logging.Loggers.Main.InfoFormat(@"Выполнение void Settings.SetPropertyValue({0},{1})", ElementID, value);

            objSettingsController = Session[CS_OBJSETTINGCONTROLLER] as ObjSettingsController;
            objSettingsView = Session[CS_OBJSETTINGSVIEW] as WebObjSettingsViewUI;

            if (objSettingsView == null)
            {
                Logging.Loggers.Main.Error("Не определен objSettingsView");
                return;
            }

            // Sets the value on the grid held by the session view. Nothing is saved here; that is
            // left to SaveProperties.
            objSettingsView.ObjectPropertyGrid.SetValue(ElementID, value);
            
            Session.Add(CS_OBJSETTINGCONTROLLER, objSettingsController);
            Session.Add(CS_OBJSETTINGSVIEW, objSettingsView);
            Logging.Loggers.Main.InfoFormat(@"Конец выполнения void Settings.SetPropertyValue({0},{1})", ElementID, value);
        }

        /// <summary>
        /// Метод сохраняет значения поля свойства пользователя в базе
        /// </summary>
        /// <param name="ObjCode">ObjCode</param>
        /// <returns>флаг успешности операции</returns>
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)] 
        public bool SaveProperties(string ObjCode)
        {
            // ObjCode is used only in the log messages. What gets saved is decided by the view.
            Logging.Loggers.Main.InfoFormat(@"Выполнение bool Settings.SaveProperties({0})", ObjCode);

            objSettingsView = Session[CS_OBJSETTINGSVIEW] as WebObjSettingsViewUI;
            if (objSettingsView == null)
            {
                Logging.Loggers.Main.Error("Не определен objSettingsView");
                return false;
            }

            // Returns the view's flag unchanged. The session objects are not written back after
            // saving.
            bool b_set_propers = objSettingsView.SaveProperties();

            Logging.Loggers.Main.InfoFormat(@"Конец выполнения bool Settings.SaveProperties({0})", ObjCode);
            return b_set_propers;
        }
    }
}
