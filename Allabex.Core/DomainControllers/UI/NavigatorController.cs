/*
 * Builds the navigator tree for the registered user from the NAVIGATOR root, draws it, and loads a
 * node's context menu. Calls go ConfigureView, PrepareModel, BuildDataModel, then Draw.
 * BuildDataModel throws until PrepareModel has set the root code, and Draw reads both Model and
 * the view.
 */
using System;
using Allabex.Core.Data;
using Allabex.Core.DomainControllers.Models;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Multithreading;
using Allabex.Core.Nodes;
using Allabex.Core.Views;

namespace Allabex.Core.DomainControllers.UI
{
    /// <summary>
    /// Контроллер дерева навигатора: дерево объектов под корнем NAVIGATOR, доступное пользователю.
    /// </summary>
    public class NavigatorController : IController
    {
        private const string NAVIGATOR_ROOT = "NAVIGATOR";

        private readonly ConnectionSettings m_settings;
        private INavigatorViewUI m_viewUI;
        private string m_rootCode;

        public NavigatorController(ConnectionSettings settings)
        {
            m_settings = settings;
        }

        /// <summary>
        /// Модель дерева (после BuildDataModel)
        /// </summary>
        public TreeModel Model { get; private set; }

        /// <summary>
        /// Задает представление дерева.
        /// </summary>
        /// <param name="viewUI">Представление</param>
        /// <param name="configure">Сконфигурировать представление</param>
        public void ConfigureView(INavigatorViewUI viewUI, bool configure)
        {
            m_viewUI = viewUI;
            // Passing false attaches the view without calling Configure.
            if (configure)
            {
                m_viewUI.Configure();
            }
        }

        /// <summary>
        /// Готовит построение модели дерева навигатора.
        /// </summary>
        public void PrepareModel()
        {
            m_rootCode = NAVIGATOR_ROOT;
        }

        public bool BuildDataModel(IBackgroundHandler bghandler, out object result, params object[] args)
        {
            if (m_rootCode == null)
            {
                throw new InvalidOperationException("Модель дерева навигатора не подготовлена (PrepareModel)");
            }
            // The tree is loaded for the user in the constructor's settings; null settings throw
            // before loading. Each call replaces Model, and bghandler and args are not used.
            Model = new TreeModel(ObjectsTree.Load(UserName(m_settings), m_rootCode));
            result = Model;
            return true;
        }

        public void Draw()
        {
            m_viewUI.Draw(Model.Tree);
        }

        /// <summary>
        /// Контекстное меню объекта: аргументы - код объекта и вид его узла.
        /// </summary>
        public ITreeStruct<ILeaf> GetLeafMenu(CommandArguments args)
        {
            // Only the first argument is used, converted to a string as the object code. The user
            // comes from the arguments' settings when present, otherwise from the constructor's.
            if (args == null || args.Arguments.Length == 0)
            {
                throw new ArgumentException("Не задан код объекта", "args");
            }
            return ObjectsTree.LoadContextMenu(UserName(args.ConnectionSettings ?? m_settings), Convert.ToString(args.Arguments[0]));
        }

        /// <summary>
        /// Both loads go through here, so neither runs without a registered user.
        /// </summary>
        private static string UserName(ConnectionSettings settings)
        {
            if (settings == null)
            {
                throw new InvalidOperationException("Пользователь не зарегистрирован");
            }
            return settings.UserName;
        }
    }
}
