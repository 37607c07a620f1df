/*
 * Draws a navigation tree on an Infragistics UltraWebTree from a tree of leaves, one level per
 * call. Draw and DrawBranch hand a list of leaves and a target node collection to BuildNavigator.
 * BuildNavigator turns each leaf into a node through CreateNavigatorNode and marks nodes that have
 * children for load on demand, so deeper levels are filled by later DrawBranch calls into those
 * nodes. Each node's JavaScript link is composed from argument values that ReturnArgumentValue
 * looks up for the current leaf. Many interface members return null or an empty value, or do
 * nothing.
 */
using System.Collections.Generic;
using Allabex.Core.Configuration;
using Allabex.Core.DomainObjects;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Nodes;
using Allabex.Core.Views;
using Infragistics.WebUI.UltraWebNavigator;
using Allabex.Core.Views.EventHandlers;


namespace Allabex.Core.WebViews
{
#pragma warning disable 1591
    /// <summary>
    /// Класс, задающий визуализацию дерева для Web-обозревателя
    /// </summary>
    public class WebTreeViewUI : INavigatorViewUI
    {
        #region === Поля ===
        /// <summary>
        /// These static fields are kept per thread; CreateNavigatorNode sets
        /// them and ReturnArgumentValue reads them, so the two must run back to back for the same
        /// leaf.
        /// </summary>
        [System.ThreadStatic]
        private static ILeaf m_leaf;
        [System.ThreadStatic]
        private static Node m_node;
        /// <summary>
        /// Supplied through the UltraWebTree property or created by Configure; the drawing and
        /// selection methods work on it.
        /// </summary>
        private UltraWebTree m_ultraTree;

        #endregion

        #region === Свойства ===

        /// <summary>
        /// Дерево
        /// </summary>
        public UltraWebTree UltraWebTree
        {
            get { return m_ultraTree; }
            set { m_ultraTree = value; }
        }
        #endregion

        #region === События ===

        public event ViewEH CallHandler;

        #endregion

        #region === Методы ===

        public void Draw()
        {
            
        }

        /// <summary>
        /// Настройка управляющего элемента
        /// </summary>
        public void Configure()
        {
            // An existing tree is reused; only its font is reset.
            if (m_ultraTree == null)
            {
                m_ultraTree = new UltraWebTree();
            }

            m_ultraTree.Font.Name = "MS Sans Serif";
            m_ultraTree.Font.Size = 10;
        }

        public void MarkNodeHasNewItems(string objectCode, string text)
        {
            throw new System.NotImplementedException();
        }

        public void DecrementNodeNewItems(string objectCode)
        {
            throw new System.NotImplementedException();
        }

        public void UpdateNodeText(string objectCode, string val)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Отрисовка дерева
        /// </summary>
        /// <param name="treeModel">Модель данных для дерева</param>
        public void Draw(ITreeStruct<ILeaf> treeModel)
        {

            // Fills the root level of the tree. The control has to be supplied first, through
            // Configure or the UltraWebTree property.
            BuildNavigator(treeModel.Items, m_ultraTree.Nodes);
        }
        public void DrawBranch(ITreeStruct<ILeaf> treeModel, object node)
        {

        }
        public ILeaf GetActiveLeaf()
        {
            if (m_ultraTree.SelectedNode == null)
                return null;
            // The selected node's Tag is cast back to ILeaf, so a selected node whose Tag is not
            // an ILeaf makes this cast throw.
            return (ILeaf)((Infragistics.WebUI.UltraWebNavigator.Leaf)(m_ultraTree.SelectedNode)).Tag;
        }

        public ILeaf GetActiveLeaf_Prev()
        {
            return null;
        }

        public ILeaf GetActiveLeaf_Next()
        {
            return null;
        }

        public ILeaf GetActiveLeafParent()
        {
            return null;
        }

        public void ShowMessage(string msg)
        {

        }
        public void ActivateNode(object node)
        {

        }

        public void ActivateNodeByLink(string link)
        {
            
        }

        public void ActivateChildNode(object node, int index)
        {

        }

        public object GetNodeByLink(string link)
        {
            return null;
        }

        public string ChangeTextNode(string text, bool append)
        {
            return "";
        }

        public object GetTree()
        {
            return m_ultraTree;
        }

        public object GetComponent()
        {
            throw new System.NotImplementedException();
        }

        public object GetContextMenuComponent()
        {
            return null;
        }

        public void DrawToolbarNavigator(object toolbarmanager, ITreeStruct<ILeaf> treeModel)
        {
            // Returns without drawing when the manager is not a WebToolbarViewUI or when the
            // navigator toolbar is disabled in SystemSettings. Otherwise, the toolbar control's
            // own ID is passed as the branch code.
            WebToolbarViewUI uToolbar = toolbarmanager as WebToolbarViewUI;
            if (uToolbar == null)
            {
                return;
            }

            if (!SystemSettings.Instance.NavigatorToolbarEnabled)
            {
                return;
            }
            uToolbar.Draw(uToolbar.UltraToolBar.ID, treeModel);

        }

        public void Configure(string sourceID)
        {
            this.Configure();
        }

        public object GetSelectedNodes()
        {
            return null;
        }

        public object GetActiveNode()
        {
            return null;
        }

        public object GetActiveNodeParent()
        {
            return null;
        }

        public void PointToScreen(int x, int y, out int xs, out int ys)
        {
            xs = 0;
            ys = 0;
        }

        public void DrawBranch(IEnumerable<ILeaf> NodeItems, Node node)
        {
            // A null node leaves nowhere to attach children, so nothing is drawn.
            if (node == null)
            {
                return;
            }
            BuildNavigator(NodeItems, node.Nodes);
        }

        public void Draw(ITreeStruct<ILeaf> treeModel, Node node)
        {
            BuildNavigator(treeModel.Items, node.Nodes);
        }

        /// <summary>
        /// Построить и возвратить узел навигатора
        /// </summary>
        private static void BuildNavigator(IEnumerable<ILeaf> navigatorNodes, Infragistics.WebUI.UltraWebNavigator.Nodes nodes)
        {
      
            // Only this level is created, and leaves are added in enumeration order. A leaf with
            // children gets LoadOnDemand, so its subnodes can be requested later and drawn into
            // that node by DrawBranch.
            foreach (ILeaf leaf in navigatorNodes)
            {
                //Формируем узел для навигатора и добавляем в коллекцию
                Node uNode = CreateNavigatorNode(leaf);

                if (leaf.Items.Count != 0)
                {
                    uNode.LoadOnDemand = true;
                }
                nodes.Add(uNode);
            }
        }

        /// <summary>
        /// Метод, возвращающий узел навигатора для построения дерева навигатора
        /// </summary>
        /// <param name="leaf">Холдер</param>
        public static Node CreateNavigatorNode(ILeaf leaf)
        {

            System.Text.StringBuilder link = new System.Text.StringBuilder();
            m_leaf = leaf;
            // The image URL is resolved from the resources assembly using the leaf's Image name
            // and a png extension. The same URL is assigned again below to ImageUrl and
            // SelectedImageUrl.
            m_node = new Node(leaf.Name, leaf.Code, Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", leaf.Image, "png"), string.Empty, leaf.NodeType.ToString()) { DataPath = leaf.Link };

            // Without PluginNameWeb, the link stays empty and the node gets an empty TargetUrl.
            if (!string.IsNullOrEmpty(leaf.PluginNameWeb))
            {
                link.Append("\"javascript:OpenSpecifiedPage('");
                // PluginNameWeb has the form page@KEY@KEY. The first segment is the page, and the
                // remaining segments name values for the query string.
                string[] templinkvars = leaf.PluginNameWeb.Split('@');



                link.Append(templinkvars[0]);
                // The question mark is written even when no argument follows it.
                link.Append("?");

                // Every segment, including the page, is passed to ReturnArgumentValue, and only
                // recognized keys with non-null values are kept. Each kept pair is written as
                // key=value followed by &. Example: "Page.aspx@CODE" for a leaf with code 12
                // yields "javascript:OpenSpecifiedPage('Page.aspx?CODE=12&')" wrapped in double
                // quotes. A segment that appears twice with a non-null value makes Dictionary.Add
                // throw.
                if (templinkvars.Length >= 2)
                {
                    var args = new Dictionary<string, object>();

                    foreach (string argName in templinkvars)
                    {
                        object obj1 = ReturnArgumentValue(argName);
                        if (obj1 != null)
                        {
                            args.Add(argName, obj1);
                        }
                    }
                    if (args.Count > 0)
                    {
                        foreach (string key in args.Keys)
                        {
                            link.AppendFormat("{0}={1}&", key, args[key]);
                        }
                    }
                }
                link.Append("')\"");
            }
            // m_node is assigned before the argument values are read, so "LEAF", "PARENT",
            // "ULTRAPARENT" and "ULTRATREENODE" refer to the node of the current leaf.
            m_node.TargetUrl = link.ToString();

            m_node.SelectedImageUrl = m_node.ImageUrl = Allabex.Core.WebResources.WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", leaf.Image, "png");

            return m_node;
        }

        /// <summary>
        /// Установка активного холдера в дереве
        /// </summary>
        /// <param name="LeafID">Идентификатор холдера</param>
        public void SetActiveLeaf(string LeafID)
        {
            m_ultraTree.SelectedNode = m_ultraTree.GetNodeFromId(LeafID);
        }

        /// <summary>
        /// Возвращает значения аргументов, с которыми связан данный контроллер
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static object ReturnArgumentValue(string key)
        {
            // Before any CreateNavigatorNode call on this thread, both fields are null. Unknown
            // keys, such as the page segment of PluginNameWeb, return null, which
            // CreateNavigatorNode treats as leaving that argument out.
            switch (key)
            {
                case "LEAF":
                    {
                        return m_node.Tag;
                    }
                case "LINK":
                    {
                        return m_leaf.Link;
                    }
                case "CODE":
                    {
                        return m_leaf.Code;
                    }
                case "TITLE":
                    {
                        return m_leaf.Name;
                    }
                case "LINK_VAR":
                    {
                        return m_leaf.Link_Var;
                    }
                case "PARENT":
                    {
                        // For PARENT, the parent node is only checked for presence; the value
                        // returned is the current leaf's Link.
                        if (m_node.Parent == null)
                        {
                            return null;
                        }
                        else
                        {
                            return m_leaf.Link;
                        }
                    }
                case "ULTRAPARENT":
                    {
                        return m_node.Parent;
                    }
                case "ULTRATREENODE":
                    {
                        return m_node;
                    }

                default:
                    {
                        return null;
                    }
            }
        }

        #endregion

    }

    /// <summary>
    /// Keeps the user and group lists passed to Draw(usersList, groupsList) in public fields;
    /// nothing is rendered.
    /// </summary>
    public class WebUsersViewUI : IUsersViewUI
    {

        public List<UserInfo> m_usersList;
        public List<UserInfo> m_groupList;

        public event ViewEH CallHandler;

        public void Configure()
        {
        }

        public void Draw()
        {
            throw new System.NotImplementedException();
        }

        public void Draw(List<UserInfo> usersList, List<UserInfo> groupsList)
        {
            m_usersList = usersList;
            m_groupList = groupsList;
        }


    }
#pragma warning restore 1591
}
