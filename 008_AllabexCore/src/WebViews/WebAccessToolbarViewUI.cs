using System;
using System.Collections.Generic;
using System.Collections;
using Infragistics.WebUI.UltraWebNavigator;
using Infragistics.WebUI.UltraWebToolbar;
using System.Web.UI.WebControls;
using Allabex.Core.Views;
using Allabex.Core.DomainObjects;
using Allabex.Core.Nodes;
using Allabex.Core.ServiceHelper;
using Allabex.Core.WebViews.UIBuilders;
using System.Web;
using Allabex.Core.WebResources;
using Allabex.Core.DomainObjects.Nodes;

namespace Allabex.Core.WebViews
{
    /// <summary>
    /// Tree view for access-rights setup. It also maps sections that redirect through RelID onto
    /// the section they point to.
    /// </summary>
    public class WebAccessToolbarViewUI : IAccessToolbarViewUI
    {
        private UltraWebTree m_ultraTree;
        public UltraWebTree UltraWebTree
        {
            get { return m_ultraTree; }
            set { m_ultraTree = value; }
        }

        #region Перенаправление связанных разделов

        /// <summary>
        /// Словарь перенаправленных разделов - для настройки прав доступа.
        /// Ключом является ссылка(RelID) по которой происходит перенаправление. Первый элемент списка - непосредственно раздел "получатель". Остальные элементы списка - перенаправленные разделы.
        /// </summary>
        private readonly Dictionary<string, List<ILeaf>> m_redirectedLeafs = new Dictionary<string, List<ILeaf>>();

        /// <summary>
        /// Построить перенаправление информации дочерних разделов.
        /// </summary>
        private void BuildRedirectedLeafs()
        {
            // Ищем перенаправленные разделы
            BuildForwardingLeafs(m_treeModel.Items);
            // Must run after BuildForwardingLeafs, because it only fills slot 0 of lists that pass
            // already made. If no section's Link matches a RelID, slot 0 stays null.
            BuildRedirectedLeafs(m_treeModel.Items);
        }


        /// <summary>
        /// Создаёт список перенаправленных разделов, рекурсивно обходит все дочерние разделы.
        /// </summary>
        /// <param name="leafs"></param>
        private void BuildForwardingLeafs(IEnumerable<ILeaf> leafs)
        {
            foreach (ILeaf leaf in leafs)
            {
                if (!String.IsNullOrEmpty(leaf.RelID))
                {
                    // Slot 0 is reserved as null for the target section; the redirected sections
                    // follow it.
                    if (!m_redirectedLeafs.ContainsKey(leaf.RelID))
                    {
                        m_redirectedLeafs.Add(leaf.RelID, new List<ILeaf>());
                        // Entries are only ever added, so a second Draw adds the same sections
                        // again to the existing lists.
                        m_redirectedLeafs[leaf.RelID].Add(null);
                    }
                    m_redirectedLeafs[leaf.RelID].Add(leaf);
                }

                BuildForwardingLeafs(leaf.Items);
            }
        }


        /// <summary>
        /// Создаёт список дочерних разделов на которые перенаправлен другие разделы, рекурсивно обходит все дочерние разделы.
        /// </summary>
        /// <param name="leafs"></param>
        private void BuildRedirectedLeafs(IEnumerable<ILeaf> leafs)
        {
            foreach (ILeaf leaf in leafs)
            {
                // If several sections share a Link, the last one visited becomes the target.
                if (m_redirectedLeafs.ContainsKey(leaf.Link))
                {
                    m_redirectedLeafs[leaf.Link][0] = leaf;
                }

                BuildRedirectedLeafs(leaf.Items);
            }
        }


        /// <summary>
        /// Возвращает раздел на который ссылается ralativeID раздела
        /// </summary>
        /// <param name="leaf"></param>
        /// <returns></returns>
        private ILeaf GetRedirectedLeaf(ILeaf leaf)
        {
            if (leaf == null || String.IsNullOrEmpty(leaf.RelID)) return leaf;

            if (!m_redirectedLeafs.ContainsKey(leaf.RelID)) return leaf;

            // Follows the redirect chain to its end. When the target is null it returns the
            // section itself. Sections that redirect to each other in a cycle recurse without end.
            return GetRedirectedLeaf(m_redirectedLeafs[leaf.RelID][0]) ?? leaf;
        }

        #endregion


        public void Draw(ITreeStruct<ILeaf> treeModel, int userID, string userName, string objCode, string objName)
        {
            m_treeModel = treeModel;
            if (m_ultraTree != null)
                TreeBuilder<ILeaf>.Build(m_ultraTree, treeModel, false);
            // Runs even when no tree control is set, because it reads only the model.
            BuildRedirectedLeafs();
        }
        public void SaveComplete(bool result, string message, Exception exception)
        {
            throw new NotSupportedException();
        }

        #region IView Members
        public event Views.EventHandlers.ViewEH CallHandler;
        #endregion

        private AccessOptions m_options;
        private ITreeStruct<ILeaf> m_treeModel;


        #region IView Members

        public void Configure()
        {
        }

        #endregion

        #region IView Members


        public void Draw()
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
