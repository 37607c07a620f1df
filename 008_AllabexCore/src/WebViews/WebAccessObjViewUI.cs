/*
 * Holds the web controls for editing access to tree sections. Draw stores the tree model, renders
 * it into the UltraWebTree when one is attached, and then builds a redirect map. The map links
 * each section that carries a RelID to the section whose Link matches it, and GetRedirectedLeaf
 * follows that map. Configure(options) adds one CheckBoxList item per access option, so
 * CheckBoxList must be set first. The parameterless Draw and SaveComplete throw, which leaves Draw
 * with a model as the only drawing path.
 */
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
    public class WebAccessObjViewUI : IAccessObjViewUI
    {
        private UltraWebTree m_ultraTree;
        public UltraWebTree UltraWebTree
        {
            get { return m_ultraTree; }
            set { m_ultraTree = value; }
        }
        private CheckBoxList m_chkBoxList;
        public CheckBoxList CheckBoxList
        {
            get { return m_chkBoxList; }
            set { m_chkBoxList = value; }
        }

        #region Перенаправление связанных разделов

        private readonly Dictionary<ILeaf, int> m_changedObjects = new Dictionary<ILeaf, int>();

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
            // Must run after BuildForwardingLeafs, because this pass fills slot 0 only for RelID
            // keys that the first pass created.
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
                // Sections with no RelID are not recorded, but the walk still descends into their
                // children.
                if (!String.IsNullOrEmpty(leaf.RelID))
                {
                    if (!m_redirectedLeafs.ContainsKey(leaf.RelID))
                    {
                        m_redirectedLeafs.Add(leaf.RelID, new List<ILeaf>());
                        // Reserves slot 0 for the target section. It stays null if no section's
                        // Link matches the RelID.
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
                // When several sections share a Link, the last one visited in depth-first order
                // becomes the target.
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

            // Follows chains of redirections: if the target has its own RelID, that target's
            // target is used. A null slot 0 makes the recursive call return null, so the leaf
            // itself is returned.
            return GetRedirectedLeaf(m_redirectedLeafs[leaf.RelID][0]) ?? leaf;
        }

        #endregion

        public void Draw(ITreeStruct<ILeaf> treeModel, int userID, string userName)
        {
            m_treeModel = treeModel;
            if (m_ultraTree != null)
                TreeBuilder<ILeaf>.Build(m_ultraTree, treeModel, false);
            // The map is not cleared, so a second Draw appends the same sections again and
            // rewrites slot 0.
            BuildRedirectedLeafs();
        }
        public void SaveComplete(bool result, string message)
        {
            // Saving is not handled by this view.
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

        public void Configure(AccessOptions options)
        {
            m_options = options;
            foreach (AccessOptions.Option option in m_options.Items)
            {
                #region CheckBoxList Items.Add;
                string Text = option.Name;
                int Value = option.Value;
                // The item value joins option.Value and option.Inv with '^', and the somevalue
                // attribute adds options.InvMask as a third part. For example, Value 4 with Inv 0
                // and InvMask 15 gives '4^0' and '4^0^15'.
                ListItem item = new ListItem(Text, Value.ToString() + "^" + option.Inv);
                item.Attributes["somevalue"] = option.Value.ToString() + "^" + option.Inv + "^" + options.InvMask;
                // Items are appended without clearing, so calling Configure twice lists each
                // option twice.
                CheckBoxList.Items.Add(item);
                #endregion
            }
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
