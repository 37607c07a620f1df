/*
 * Turns a hierarchy of leaf items into UltraWebTree nodes. The Build overloads funnel into the one
 * that takes a LeafCollection and a check flag. That overload walks the items depth-first, calling
 * CreateNode for each item and recursing into its Items, so every level gets the same expand and
 * check values. CreateNode packs the leaf's ILeaf fields into the node tag and chooses the node's
 * image, checkbox and click script.
 */
using System.Collections.Generic;
using Infragistics.WebUI.UltraWebNavigator;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Nodes;
using Allabex.Core.WebResources;

namespace Allabex.Core.WebViews.UIBuilders
{
    /// <summary>
    /// Содержит методы, осуществляющие построение структуры дерева.
    /// </summary>
    public static class TreeBuilder<T> where T : class, ILeafBase<T>
    {
        public static void Build(UltraWebTree tree, ITreeStruct<T> leafs, bool expand)
        {
            Build(tree, leafs.Items, expand);
        }

        /// <summary>
        /// Строит структуру WebTree.
        /// </summary>
        /// <param name="tree">Дерево.</param>
        /// <param name="leafs">Элементы, из которых формируется дерево.</param>
        public static void Build(UltraWebTree tree, IEnumerable<T> leafs, bool expand)
        {
            Build(tree, leafs, expand, null);
        }
        
        /// <summary>
        /// Строит структуру WebTree.
        /// </summary>
        /// <param name="tree">Дерево.</param>
        /// <param name="leafs">Элементы, из которых формируется дерево.</param>
        /// <param name="key">Функциональный признак объекта, для которого построение дерева.</param>
        public static void Build(UltraWebTree tree, IEnumerable<T> leafs, bool expand, string key)
        {
            Build(tree.Nodes, leafs, expand);
        }

        /// <summary>
        /// Строит структуру WebTree.
        /// </summary>
        /// <param name="nodes">Дерево.</param>
        /// <param name="leafs">Элементы, из которых формируется дерево.</param>
        public static void Build(LeafCollection nodes, IEnumerable<T> leafs, bool expand)
        {
            Build(nodes, leafs, expand, false);
        }

        /// <summary>
        /// Each node's children are filled into node.Nodes before the node itself is added to the
        /// parent collection, and an empty Items sequence simply ends the recursion at that leaf.
        /// </summary>
        public static void Build(LeafCollection nodes, IEnumerable<T> leafs, bool expand, bool check)
        {
            foreach (T leaf in leafs) {
                Node node = CreateNode(leaf, check);
                node.Expanded = expand;
                Build(node.Nodes, leaf.Items, expand, check);
                nodes.Add(node);
            }
        }

        public static Node CreateNode(ILeafBase<T> leaf, bool check)
        {
            // The tag joins Link, RelID, Access, AccessBase, Mask and Code with '^', so a leaf
            // with Link 'docs', RelID 5, Access 1, AccessBase 0, Mask 'm' and Code 'c' gets the
            // tag 'docs^5^1^0^m^c'. The click script passes Access and AccessBase joined the same
            // way.
            Node node = new Node(
                leaf.Name,
                ((ILeaf)leaf).Link + "^" + ((ILeaf)leaf).RelID + "^" + ((ILeaf)leaf).Access + "^" +
                ((ILeaf)leaf).AccessBase + "^" + ((ILeaf)leaf).Mask + "^" + ((ILeaf)leaf).Code,
                WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", leaf.Image, "png"),
                "javascript:AccessObj('" + ((ILeaf)leaf).Access + "^" + ((ILeaf)leaf).AccessBase + "');",
                leaf.NodeType.ToString());
            node.DataPath = leaf is ILeaf ? ((ILeaf)leaf).Link : leaf.Id.ToString();
            // Toolbar-button leaves always get a checkbox, and other leaves get one only when
            // check is true. For an ILeaf the box is ticked whenever Access is non-zero, and the
            // click target is replaced with the toolbar script.
            if (leaf.NodeType == NodeType.ToolbarButton || check) {
                node.CheckBox = CheckBoxes.True;
                node.Checked = leaf is ILeaf ? ((ILeaf)leaf).Access != 0 : leaf.Checked;
                node.TargetUrl = "javascript:AccessToolbarObj();";
            }
            if (leaf is ILeaf && !string.IsNullOrEmpty(((ILeaf)leaf).SelectedImage)) {
                node.SelectedImageUrl = node.ImageUrl = WebResourceHelper.GetWebResourceUrl("Allabex.Core.Resources.dll", ((ILeaf)leaf).SelectedImage, "png");
            }
            return node;
        }
    }
}
