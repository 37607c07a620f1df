/*
 * Holds the child items of one explorer bar entry and keeps the owner's DataTreeNode child list in
 * step with it: adding or removing an item changes both the wrapper list and the owner's node
 * list, and replacing by index rebuilds the tail of the node list so the order matches.
 * AddOnNodeBound adds only the wrapper and leaves the node list untouched.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Drawing.Design;

namespace Infragistics.Web.UI.NavigationControls
{
    public class ExplorerBarItemCollection : ExplorerBarItemBaseCollection
    {
        #region Constructors
        public ExplorerBarItemCollection(ExplorerBarItemBase owner)
        {
            _owner = owner;
        }
        #endregion

        #region Properties - Public
        [Browsable(false)]
        public  ExplorerBarItemBase Owner
        {
            // Returns the owner stored by the constructor, or null if it is not an
            // ExplorerBarItemBase.
            get { return _owner as ExplorerBarItemBase; }
        }
        #endregion

        #region Properties - Indexers
        public new ExplorerBarItem this[int index]
        {
            get 
            {
                // Elements must be ExplorerBarItem instances, or the cast throws.
                return (ExplorerBarItem)base[index]; 
            }
            set
            {
                // Replaces the wrapper and puts its node at the same place in the owner's node list.
                int count = Count;
                // Example: with three items and index 1, nodes 1 and 2 are removed, wrapper 1 is
                // replaced, then the new node 1 and the old node 2 are appended again.
                for (int i = index; i < count; i++)
                    Owner.TreeNode.Nodes.Remove(base[i].TreeNode);
                base[index] = value;
                for (int i = index; i < count; i++)
                    Owner.TreeNode.Nodes.Add(base[i].TreeNode);
            }
        }

        #endregion

        #region Methods - Public
        public void Add(ExplorerBarItem item)
        {
            // The node is attached before the wrapper is stored, so both lists grow together.
            Owner.TreeNode.Nodes.Add(item.TreeNode);
            base.Add(item);
        }

        public ExplorerBarItem Add(string text)
        {
            ExplorerBarItem item = new ExplorerBarItem(text);
            this.Add(item);
            return item;
        }

        public ExplorerBarItem Add(string text, string value)
        {
            ExplorerBarItem item = new ExplorerBarItem(text, value);
            this.Add(item);
            return item;
        }

        public ExplorerBarItem Add(string text, string value, string navigateUrl, string imageUrl)
        {
            ExplorerBarItem item = new ExplorerBarItem(text, value, navigateUrl, imageUrl);
            Add(item);
            return item;
        }

        public override bool Remove(ExplorerBarItemBase item)
        {
            // Detaches the node from the owner's node list, then returns whether the base list
            // removed the wrapper.
            Owner.TreeNode.Nodes.Remove(item.TreeNode);
            return base.Remove(item);
        }
        #endregion

        #region Methods - Internal
        internal void AddOnNodeBound(ExplorerBarItem item)
        {
            base.Add(item);
        }

        #endregion
    }
}
