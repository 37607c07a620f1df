/*
 * Builds the current user's main menu from the object tree and hands it to a view. Call
 * PrepareModel before BuildDataModel, and ConfigureView before Draw, or those calls fail on the
 * unset field. BuildDataModel loads synchronously: it ignores bghandler and args and keeps the
 * loaded tree in Model for Draw to show.
 */
using System;
using Allabex.Core.Data;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Multithreading;
using Allabex.Core.Nodes;
using Allabex.Core.Views;

namespace Allabex.Core.DomainControllers.UI
{
    /// <summary>
    /// Контроллер главного меню текущего пользователя.
    /// </summary>
    public class MainMenuController : IController
    {
        private IMainMenuViewUI m_viewUI;
        private string m_query;

        /// <summary>
        /// Модель меню (после BuildDataModel)
        /// </summary>
        public ITreeStruct<ILeaf> Model { get; set; }

        /// <summary>
        /// Задает и конфигурирует представление меню.
        /// </summary>
        public void ConfigureView(IMainMenuViewUI viewUI, object menu)
        {
            m_viewUI = viewUI;
            m_viewUI.Configure(menu);
        }

        /// <summary>
        /// Готовит построение меню.
        /// </summary>
        /// <param name="mainMenuQuery">Код корня меню в дереве объектов (ProjectClass.MainMenuQuery)</param>
        public void PrepareModel(string mainMenuQuery)
        {
            m_query = mainMenuQuery;
        }

        public bool BuildDataModel(IBackgroundHandler bghandler, out object result, params object[] args)
        {
            // Both checks throw before any load, so on failure Model keeps its previous value.
            var settings = ConnectionSettings.Current;
            if (settings == null)
            {
                throw new InvalidOperationException("Пользователь не зарегистрирован");
            }
            if (string.IsNullOrEmpty(m_query))
            {
                throw new InvalidOperationException("Не задан запрос главного меню (MainMenuQuery)");
            }
            // Each call replaces Model, and result returns that same reference.
            Model = ObjectsTree.Load(settings.UserName, m_query);
            result = Model;
            // The result is true whenever no exception was thrown.
            return true;
        }

        public void Draw()
        {
            m_viewUI.Draw(Model);
        }
    }
}
