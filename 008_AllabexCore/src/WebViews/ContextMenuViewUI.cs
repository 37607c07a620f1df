/*
 * Adapts the context-menu view contract to the web, where most members do nothing. Draw with a
 * FilterMenu forwards to Build, which throws ArgumentNullException for a null menu model and walks
 * the model's top-level items as ILeaf. The generic Draw overload throws NotSupportedException.
 */
using System;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Nodes;
using Allabex.Core.Views;

namespace Allabex.Core.WebViews
{
    public class ContextMenuViewUI<T> : IContextMenuView<T> where T : class, ILeafBase<T>
    {
        private ITreeViewUI m_treeViewUI;

        #region Implementation of IContextMenuView<T>

        public event ContextMenuViewEventHandler_ItemClicked<T> CallItemClicked;

        public void Configure(object contextMenuComponent)
        {
        }

        public void Close()
        {
        }

        public void Build(ITreeStruct<T> menuModel, FilterMenu<T> filterMenu)
        {
            if (menuModel == null) {
                throw new ArgumentNullException("menuModel", "Не инициализирована структура меню.");
            }

            foreach (var item in menuModel.Items) {
                var leaf = (ILeaf)item;
            }
        }

        /// <summary>
        /// Every call to this overload fails, so web callers must use the FilterMenu overload
        /// instead.
        /// </summary>
        public void Draw<TNode>(ITreeStruct<T> menuModel, int x, int y, TNode node, Func<T, TNode, bool> filter) where TNode : class
        {
            throw new NotSupportedException();
        }

        public void Draw(ITreeStruct<T> menuModel, int x, int y, FilterMenu<T> filterMenu)
        {
            Build(menuModel, filterMenu);
        }

        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {
        }

        #endregion
    }
}
