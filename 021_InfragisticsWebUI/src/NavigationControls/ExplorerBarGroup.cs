/*
 * Represents a top-level group of the explorer bar as a thin wrapper over a DataTreeNode:
 * constructors forward to the shared item base, and the only group-specific setting, the height of
 * the group's contents, is read from and written to the wrapped node.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.Web.UI.NavigationControls
{
    public class ExplorerBarGroup : ExplorerBarItemBase
    {
        #region Constructors
        public ExplorerBarGroup() : base() { }
        public ExplorerBarGroup(string text) : base(text) { }
        public ExplorerBarGroup(string text, string value) : base(text, value){ }
        public ExplorerBarGroup(string text, string value, string navigateUrl, string imageUrl)
            : base(text, value, navigateUrl, imageUrl) { }
        internal ExplorerBarGroup(DataTreeNode node) : base(node) { }
        #endregion

        #region Properties - Public

        /// <summary>
        /// Stored on the wrapped node as NodeContentsHeight, not on this object; markup persistence
        /// skips it while it equals the zero default.
        /// </summary>
        [DefaultValue(typeof(Unit), "0"),
        LocalizedCategory("LC_Appearance"),
        LocalizedDescription("LD_WEB_G_P_GroupContentsHeight"),
        PersistenceMode(PersistenceMode.Attribute)]
        public Unit GroupContentsHeight
        {
            get { return TreeNode.NodeContentsHeight; }
            set { TreeNode.NodeContentsHeight = value; }
        }
        #endregion

        #region Implicit conversion
        /// <summary>
        /// Lets a group be passed wherever a DataTreeNode is expected by returning the node it
        /// wraps.
        /// </summary>
        public static implicit operator DataTreeNode(ExplorerBarGroup grp)
        {
            return grp.TreeNode;
        }
        #endregion
    }
}
