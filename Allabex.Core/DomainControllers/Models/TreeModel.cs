/*
 * Wraps an object tree and finds a node by its link through a recursive depth-first search that
 * treats each leaf as a subtree of its own.
 */
using System;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Nodes;

namespace Allabex.Core.DomainControllers.Models
{
    /// <summary>
    /// Модель дерева объектов.
    /// </summary>
    [Serializable]
    public class TreeModel
    {
        private readonly ITreeStruct<ILeaf> m_tree;

        public TreeModel(ITreeStruct<ILeaf> tree)
        {
            m_tree = tree;
        }

        /// <summary>
        /// Дерево объектов
        /// </summary>
        public ITreeStruct<ILeaf> Tree
        {
            get { return m_tree; }
        }

        /// <summary>
        /// Объект дерева по ссылке; null, если такого нет.
        /// </summary>
        public ILeaf GetLeafByLink(string link)
        {
            return Find(m_tree, link);
        }

        /// <summary>
        /// The search is pre-order: a node is tested before its children, and the first match in
        /// item order wins. With duplicate links, the match in the earliest branch is returned.
        /// null is returned only after the whole tree has been walked.
        /// </summary>
        private static ILeaf Find(ITreeStruct<ILeaf> tree, string link)
        {
            foreach (var leaf in tree.Items)
            {
                if (leaf.Link == link)
                {
                    return leaf;
                }
                var found = Find(leaf, link);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
