/*
 * Runs at startup: it loads the project class, builds the navigator window title, and then
 * configures any web menu and toolbar controls found in the arguments. The menu controller builds
 * its data model from the project's main menu query. The toolbar controller takes the menu
 * controller's Model as it stands when the toolbar argument is reached. For the toolbar to get the
 * built model, the menu must come before it in the arguments.
 */
using System;
using System.Collections;
using Infragistics.WebUI.UltraWebNavigator;
using Allabex.Core.Configuration;
using Allabex.Core.DomainControllers.UI;
using Allabex.Core.DomainObjects;
using Allabex.Core.Logging;
using Allabex.Core.Multithreading;
using Allabex.Core.Plugins;
using Allabex.Core.Utils;
using Allabex.Core.DomainControllers;
using Allabex.Core.WebViews;
using Allabex.Core.WebDomainControllers;

namespace Allabex.Core.WebPlugins
{
    /// <summary>
    /// Only arguments whose runtime type is UltraWebMenu or UltraWebToolbar are acted on, and every
    /// other entry is skipped.
    /// </summary>
    [PluginArguments("MENU,TOOLBAR,CONTENT,CONNECTIONSETTINGS")]
    public class StartUpPlugin : IPlugin
    {
        private PluginCallBack m_pluginCallBack;
        private ProjectClass m_projectClass;
        private OnErrorCallBack ErrorCallBack;
        
        /// <summary>
        /// Both controllers live as long as the plugin instance, which lets the toolbar reuse the
        /// menu's model.
        /// </summary>
        readonly MainMenuController m_menuController = new MainMenuController();
        readonly ToolbarController m_toolbarController = new ToolbarController();
        public OnErrorCallBack OnErrorCallBack
        {
            get { return ErrorCallBack; }
            set { ErrorCallBack = value; }
        }

        public virtual object Execute(ArrayList arguments)
        {
            // If the project class cannot be loaded, the error is shown and Execute returns null
            // at once, so no control is configured and the callback is not called.
            try
            {
                m_projectClass = ProjectClassController.ProjectClass;
                Loggers.Main.InfoFormat("Получен ProjectClass. MainMenuQuery = {0}", m_projectClass.MainMenuQuery);
            }
            catch (Exception e)
            {
                ErrorHelper.ShowAndLogError("StartUpPlugin: Ошибка получения объекта инициализации комплекса.", e);
                return null;
            }
            // A failure while building the title is only reported, and startup continues.
            try
            {
                Loggers.Main.Info("StartUpPlugin: Установка заголовка окна навигатора");
                SetWindowTitle();
            }
            catch (Exception e)
            {
                ErrorHelper.ShowAndLogError("StartUpPlugin: Ошибка при установке заголовка окна.", e);
            }
            // Exceptions thrown while configuring a menu or toolbar are not caught here and
            // propagate out of Execute.
            foreach (object var in arguments)
            {
                if (var is UltraWebMenu)
                {
                    ConfigureMainMenu(var as UltraWebMenu);
                }
                if (var is Infragistics.WebUI.UltraWebToolbar.UltraWebToolbar)
                {
                    ConfigureMainToolBar(var as Infragistics.WebUI.UltraWebToolbar.UltraWebToolbar);
                }
            }
            // The callback receives null, and only after all arguments have been processed.
            if (m_pluginCallBack != null)
            {
                m_pluginCallBack(null);
            }
            return null;
        }

        public bool SupportsOffline
        {
            get { return true; }
        }

      public bool SupportsBatch
      {
        get { throw new NotSupportedException(); }
      }

      public PluginCallBack PluginCallBack
      {
        get { return m_pluginCallBack; }
        set { m_pluginCallBack = value; }
      }

    void ConfigureMainToolBar(Infragistics.WebUI.UltraWebToolbar.UltraWebToolbar bar)
      {
          Loggers.Main.Info("StartUpPlugin: Построение тулбара");
          // The toolbar view wraps the control and is registered under the control's ID.
          var barUI = new WebToolbarViewUI();
          barUI.Configure(bar);
          m_toolbarController.ConfigureView(bar.ID, barUI);
          m_toolbarController.Model = m_menuController.Model;
          m_toolbarController.Draw();
      }

    void ConfigureMainMenu(UltraWebMenu menu)
      {
        Loggers.Main.Info("StartUpPlugin: Построение главного меню");
          var menuUI = new WebMainMenuViewUI();
          // The order is fixed: bind the view, prepare the query, build the data model
          // synchronously with no background handler, then draw.
          m_menuController.ConfigureView(menuUI, menu);
          m_menuController.PrepareModel(m_projectClass.MainMenuQuery);
          IBackgroundHandler handler = null;
          object result;
          m_menuController.BuildDataModel(handler, out result);
          m_menuController.Draw();

      }

    string SetWindowTitle()
    {
      var result = string.Empty;

      try
      {
        result = string.Format("{0} :: {1} [{2}\\{3}\\{4}]",
                                  m_projectClass.Name,
                                  m_projectClass.Version,
                                  SystemSettings.Instance.Server,
                                  SystemSettings.Instance.DataBase,
                                  SystemSettings.Instance.UserName);
      }
      catch (Exception e)
      {
        // Any failure while reading the project or system settings is reported, and an empty title
        // is returned instead.
        ErrorHelper.ShowAndLogError("StartUpPlugin: Ошибка получения объекта инициализации комплекса.", e);
        result = string.Empty;
      }
      return result;
    }

  }
}
