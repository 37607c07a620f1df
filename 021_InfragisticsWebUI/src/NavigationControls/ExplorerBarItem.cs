/*
 * Represents an ordinary child entry of the explorer bar; it adds nothing to the shared item base
 * except constructors that forward to it and a conversion that yields the wrapped DataTreeNode.
 */
using System.Web.UI;
using System.Drawing.Design;
using System.Web.UI.WebControls;

namespace Infragistics.Web.UI.NavigationControls
{
    public class ExplorerBarItem : ExplorerBarItemBase
    {
        #region Constructors
        public ExplorerBarItem() : base() { }
        public ExplorerBarItem(string text) : base(text) { }
        public ExplorerBarItem(string text, string value) : base(text, value) { }
        public ExplorerBarItem(string text, string value, string navigateUrl, string imageUrl)
            : base(text, value, navigateUrl, imageUrl) { }
        /// <summary>
        /// Unlike the group's node constructor this one is public, so callers can wrap an existing
        /// node.
        /// </summary>
        public ExplorerBarItem(DataTreeNode node) : base(node) { }
        #endregion

        #region Implicit conversion
        public static implicit operator DataTreeNode(ExplorerBarItem item)
        {
            return item.TreeNode;
        }
        #endregion
    }
}
