/*
 * Mutable tree node that implements ILeaf with settable fields and its own child list. A tree is
 * built by setting properties and adding child ILeaf objects to Items.
 */
using System;
using System.Collections.Generic;

namespace Allabex.Core.DomainObjects.Nodes
{
    /// <summary>
    /// Объект дерева объектов.
    /// </summary>
    [Serializable]
    public class Leaf : ILeaf
    {
        private readonly List<ILeaf> m_items = new List<ILeaf>();

        public int Id { get; set; }
        public string Link { get; set; }
        public string RelID { get; set; }
        public string ParentCode { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public string SelectedImage { get; set; }
        public string HotKey { get; set; }
        public string Link_Var { get; set; }
        public string PluginName { get; set; }
        public string PluginNameWeb { get; set; }
        public NodeType NodeType { get; set; }
        public UINodeStyle NodeStyle { get; set; }
        public ViewMask Mask { get; set; }
        public int Access { get; set; }
        public int AccessBase { get; set; }
        public bool Checked { get; set; }

        /// <summary>
        /// Returns the single backing list created with the node, so adding to it changes this
        /// node's children directly. It is never null.
        /// </summary>
        public IList<ILeaf> Items
        {
            get { return m_items; }
        }
    }
}
