/*
 * Wraps a DataTreeNode so that explorer bar entries can be edited as objects: almost every public
 * property reads or writes a member of the wrapped node, so the node, not this wrapper, holds the
 * data. Each wrapper also knows the collection it sits in (Owner), the WebExplorerBar it belongs
 * to (Control) and a lazily created collection of child items, which is given the control. Through
 * IStateManager the wrapper saves the node's full address and its children's state in a private
 * StateBag; on reload that address lets TreeNode find the matching node in the control's tree when
 * no node is held. Changes are recorded as dirty only after TrackViewState has run.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web.UI;
using System.Drawing.Design;
using System.Web.UI.WebControls;

namespace Infragistics.Web.UI.NavigationControls
{
    [ParseChildren(true), PersistChildren(false)]
    public class ExplorerBarItemBase : IStateManager
    {
        /// <summary>
        /// Wrapped node; every public constructor fills it, and while it is null TreeNode looks it
        /// up through _adr.
        /// </summary>
        protected DataTreeNode _node;
        /// <summary>
        /// Full address of the node as read back from view state; used only to relocate the node
        /// while _node is null.
        /// </summary>
        private string _adr;
        private ExplorerBarItemBaseCollection _owner;
        private ExplorerBarItemCollection _items;
        private WebExplorerBar _control;
        private StateBag _viewState;
        private bool _isTrackingViewState;

        /// <summary>
        /// Each public constructor creates a fresh node, so a new item belongs to no tree until a
        /// collection adds its node.
        /// </summary>
        public ExplorerBarItemBase()
            : this(new DataTreeNode()) { }
        /// <summary>
        /// Text is assigned only after the fresh node exists, because the setter writes through to
        /// TreeNode.
        /// </summary>
        public ExplorerBarItemBase(string text):this(new DataTreeNode()) { Text = text; }
        public ExplorerBarItemBase(string text, string value):this(text){Value = value;}
        public ExplorerBarItemBase(string text, string value, string navigateUrl, string imageUrl)
            : this(text, value)
        {
            NavigateUrl = navigateUrl;
            ImageUrl = imageUrl;
        }

        /// <summary>
        /// Keeps the given node as it is; passing null defers to the address lookup in TreeNode.
        /// </summary>
        internal ExplorerBarItemBase(DataTreeNode node) { _node = node; }

        #region Properties - Public
        [PersistenceMode(PersistenceMode.InnerProperty),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        TypeConverter(typeof(ExpandableObjectConverter))]
        public ExplorerBarItemCollection Items
        {
            get
            {
                // Created on first read and handed the current control, so a collection made after
                // Control was set still receives it.
                if (_items == null)
                {
                    _items = new ExplorerBarItemCollection(this);
                    _items.Control = Control;
                }
                return _items;
            }
        }

        /// <summary>
        /// Like the other public properties, this one stores nothing in the wrapper;
        /// NotifyParentProperty lets the designer mark the parent as changed when it is edited.
        /// </summary>
        [DefaultValue(""),
        Editor("Infragistics.Web.UI.Design.ExplorerBarUrlEditor,Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)),
        LocalizedCategory("LC_Behavior"),
        LocalizedDescription("LD_WEBI_P_NavigateUrl"),
        NotifyParentProperty(true)]
        public string NavigateUrl
        {
            get { return TreeNode.NavigateUrl; }
            set { TreeNode.NavigateUrl = value;}
        }

        [DefaultValue(""),
        LocalizedCategory("LC_Behavior"),
        LocalizedDescription("LD_WEBI_P_ImageUrl"),
        Editor("Infragistics.Web.UI.Design.ExplorerBarImageUrlEditor,Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)),
        NotifyParentProperty(true)]
        public string ImageUrl
        {
            get { return TreeNode.ImageUrl; }
            set { TreeNode.ImageUrl = value;}
        }

        [DefaultValue(""),
        LocalizedCategory("LC_Behavior"),
        LocalizedDescription("LD_WEBI_P_ToolTip"),
        NotifyParentProperty(true)]
        public string ToolTip
        {
            get { return TreeNode.ToolTip; }
            set { TreeNode.ToolTip = value;}
        }

        [DefaultValue(""),
        LocalizedCategory("LC_Behavior"),
        LocalizedDescription("LD_WEBI_P_ImageToolTip"),
        NotifyParentProperty(true)]
        public string ImageToolTip
        {
            get { return TreeNode.ImageToolTip; }
            set { TreeNode.ImageToolTip = value;}
        }

        [DefaultValue(""),
        LocalizedCategory("LC_Behavior"),
        LocalizedDescription("LD_WEB_P_ImageAltText"),
        NotifyParentProperty(true)]
        public string ImageAltText
        {
            get { return TreeNode.ImageAltText; }
            set { TreeNode.ImageAltText = value; }
        }

        [DefaultValue(""),
        LocalizedCategory("LC_Behavior"),
        LocalizedDescription("LD_WEBI_P_Target"),
        NotifyParentProperty(true)]
        public string Target
        {
            get { return TreeNode.Target; }
            set { TreeNode.Target = value;}
        }

        [DefaultValue(""),
        LocalizedCategory("LC_Behavior"),
        LocalizedDescription("LD_WEBI_P_Text"),
        NotifyParentProperty(true)]
        public string Text
        {
            get { return TreeNode.Text; }
            set { TreeNode.Text = value;}
        }

        [DefaultValue(""),
        LocalizedCategory("LC_Behavior"),
        LocalizedDescription("LD_WEBI_P_Value"),
        NotifyParentProperty(true)]
        public string Value
        {
            get { return TreeNode.Value; }
            set { TreeNode.Value = value;}
        }

        [DefaultValue(false),
        LocalizedCategory("LC_Behavior"),
        LocalizedDescription("LD_WEBI_P_Selected"),
        NotifyParentProperty(true)]
        public bool Selected
        {
            get { return TreeNode.Selected; }
            set { TreeNode.Selected = value;}
        }

        [DefaultValue(false),
        LocalizedCategory("LC_Behavior"),
        LocalizedDescription("LD_WEBI_P_Expanded"),
        NotifyParentProperty(true)]
        public bool Expanded
        {
            get { return TreeNode.Expanded; }
            set { TreeNode.Expanded = value;}
        }

        [DefaultValue(true),
        LocalizedCategory("LC_Behavior"),
        LocalizedDescription("LD_WEBI_P_Enabled"),
        NotifyParentProperty(true)]
        public bool Enabled
        {
            get { return TreeNode.Enabled; }
            set { TreeNode.Enabled = value;}
        }

        [DefaultValue(true),
        LocalizedCategory("LC_Behavior"),
        LocalizedDescription("LD_WEBI_P_Visible"),
        NotifyParentProperty(true)]
        public bool Visible
        {
            get { return TreeNode.Visible; }
            set { TreeNode.Visible = value;}
        }

        [DefaultValue(""),
        LocalizedCategory("LC_Behavior"),
        LocalizedDescription("LD_WEBI_P_CssClass"),
        NotifyParentProperty(true)]
        public string CssClass
        {
            get { return TreeNode.CssClass; }
            set { TreeNode.CssClass = value;}
        }

        [DefaultValue(""),
        LocalizedCategory("LC_Behavior"),
        LocalizedDescription("LD_WEBI_P_SelectedCssClass"),
        NotifyParentProperty(true)]
        public string SelectedCssClass
        {
            get { return TreeNode.SelectedCssClass; }
            set { TreeNode.SelectedCssClass = value;}
        }

        [DefaultValue(""),
        LocalizedCategory("LC_Behavior"),
        LocalizedDescription("LD_WEBI_P_ActiveCssClass"),
        NotifyParentProperty(true)]
        public string ActiveCssClass
        {
            get { return TreeNode.ActiveCssClass; }
            set { TreeNode.ActiveCssClass = value;}
        }

        [DefaultValue(""),
        LocalizedCategory("LC_Behavior"),
        LocalizedDescription("LD_WEBI_P_HoverCssClass"),
        NotifyParentProperty(true)]
        public string HoverCssClass
        {
            get { return TreeNode.HoverCssClass; }
            set { TreeNode.HoverCssClass = value;}
        }

        [DefaultValue(""),
        LocalizedCategory("LC_Behavior"),
        LocalizedDescription("LD_WEBI_P_DisabledCssClass"),
        NotifyParentProperty(true)]
        public string DisabledCssClass
        {
            get { return TreeNode.DisabledCssClass; }
            set { TreeNode.DisabledCssClass = value;}
        }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExplorerBarItemBaseCollection Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        /// <summary>
        /// Answers from the node's own children, not from Items, so it reflects nodes present in
        /// the tree.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasChildren
        {
            get { return TreeNode.HasChildren; }
        }

        /// <summary>
        /// Goes through the owning collection to the item that owns it, so Owner must be set.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExplorerBarItemBase ParentItem
        {
            get { return Owner.Owner; }
        }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExplorerBarItemBase PreviousItem
        {
            // Index comes from the node, and the range check yields null at the start; e.g. Index
            // 0 gives -1, which fails the first test, so null.
            get { return (Index - 1 >= 0 && Index - 1 < Owner.Count) ? Owner[Index - 1] : null;}
        }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExplorerBarItemBase NextItem
        {
            // Mirrors PreviousItem at the end: for Index 2 in a collection of 3, Index + 1 is 3,
            // not below Count, so null.
            get { return (Index + 1 >= 0 && Index + 1 < Owner.Count) ? Owner[Index + 1] : null; }
        }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Index
        {
            get { return TreeNode.Index; }
        }

        [Browsable(false)]
        public int Level
        {
            get { return TreeNode.Level; }
        }
        #endregion

        #region Templates

        [DefaultValue(""),
        LocalizedCategory("LC_Data"),
        LocalizedDescription("LD_WEB_P_TemplateId")]
        public string TemplateId
        {
            get { return TreeNode.TemplateId; }
            set { TreeNode.TemplateId = value; }
        }

        protected internal void ClearTemplate()
        {
            TreeNode.ClearTemplate();
        }

        public void EnsureTemplate()
        {
            TreeNode.EnsureTemplate();
        }

        [PersistenceMode(PersistenceMode.InnerProperty),
        Browsable(false)]
        public ITemplate Template
        {
            get { return TreeNode.Template; }
            set
            {
                TreeNode.Template = value;
                // Flags the node's template as user defined on every assignment, including null.
                TreeNode.IsUserDefinedTemplate = true;
            }
        }

        [Browsable(false)]
        public virtual object DataItem 
        {
            get { return TreeNode.DataItem; }
            set { TreeNode.DataItem = value; }
        }
        #endregion

        #region Methods - Public
        /// <summary>
        /// Does nothing for an item in no collection; otherwise the owner's Remove runs, which for
        /// an ExplorerBarItemCollection also detaches the node from the parent node.
        /// </summary>
        public void Remove()
        {
            if(Owner != null)
                Owner.Remove(this);
        }

        public void Toggle()
        {
            Expanded = !Expanded;
        }

        public string GetFullPath(string delimiter)
        {
            return TreeNode.GetFullPath(delimiter);
        }

        public System.Web.UI.Control FindControl(string id)
        {
            return TreeNode.FindControl(id);
        }

        #endregion

        #region Properties - Internal, Protected
        internal WebExplorerBar Control
        {
            get { return _control; }
            set 
            { 
                // The control is stored first, so reading Items below creates the child collection
                // with the new value; the explicit assignment updates a collection that already
                // existed.
                _control = value;
                if (this.Items.Count > 0)
                    Items.Control = value;
            }
        }
        
        internal DataTreeNode TreeNode
        {
            // Returns the held node directly; otherwise matches the address restored from view
            // state and caches the node found. Yields null when that address is empty or no node
            // in the control matches it.
            get 
            {
                if (_node == null)
                    _node = FindNodeByAddress(_adr);

                return _node;
            }
        }

        protected internal virtual string FullAddress
        {
            get { return TreeNode.FullAddress; }
        }
        #endregion

        #region Methods - Private, Internal
        /// <summary>
        /// Linear scan over all nodes of the control's internal tree comparing full addresses
        /// exactly; Control must be set whenever the address is non-empty, because it is
        /// dereferenced.
        /// </summary>
        private DataTreeNode FindNodeByAddress(string adr)
        {
            if (!String.IsNullOrEmpty(adr))
            {
                foreach (DataTreeNode item in Control.InternalTree.AllNodes)
                    if (item.FullAddress.Equals(adr))
                        return item;
            }
            return null;
        }
        #endregion

        #region Implicit conversion
        /// <summary>
        /// Goes through TreeNode, so the conversion can also trigger the address lookup.
        /// </summary>
        public static implicit operator DataTreeNode(ExplorerBarItemBase item)
        {
            return item.TreeNode;
        }
        #endregion
        #region ViewState

        /// <summary>
        /// Used to hold ViewState data
        /// </summary>
        protected StateBag ViewState
        {
            // Created on demand with case-sensitive keys; if tracking has already begun the new
            // bag starts tracking at once, so values set afterwards are saved.
            get
            {
                if (_viewState == null)
                {
                    _viewState = new StateBag(false);
                    if (_isTrackingViewState)
                        ((IStateManager)_viewState).TrackViewState();
                }
                return _viewState;
            }
        }

        /// <summary>
        /// Marks each key already in the bag as dirty so the next save writes all of them, not only
        /// values changed since tracking began; does nothing while no bag exists.
        /// </summary>
        internal void SetDirty()
        {
            if (_viewState != null)
            {
                ICollection keys = _viewState.Keys;
                foreach (string key in keys)
                {
                    _viewState.SetItemDirty(key, true);
                }
            }
        }

        #region IStateManager Members

        bool IStateManager.IsTrackingViewState
        {
            get { return _isTrackingViewState; }
        }

        void IStateManager.LoadViewState(object state)
        {
            // Null state means nothing was saved, so the item keeps its current values.
            if (state != null)
            {
                ((IStateManager)ViewState).LoadViewState(state);

                // An empty address is ignored so a known address is not overwritten; TreeNode uses
                // _adr only while no node is held.
                string adr = (string)ViewState["adr"];
                if (!String.IsNullOrEmpty(adr))
                    _adr = adr;

                // Child state exists only if children had state at save time; loading it creates
                // the child collection.
                object itemState = ViewState["items"];
                if (itemState != null)
                    ((IStateManager)Items).LoadViewState(itemState);
            }
        }

        object System.Web.UI.IStateManager.SaveViewState()
        {
            // Reading ViewState here creates the bag, so there is always one to hold the address.
            string adr = (string)ViewState["adr"];
            string fullAdr = TreeNode.FullAddress;

            // Writes the address only when it differs from the stored one, so an unchanged address
            // is not marked dirty again.
            if (!fullAdr.Equals(adr))
                ViewState["adr"] = fullAdr;

            // Children are saved only when some exist; reading Count also creates the child
            // collection.
            if (Items.Count > 0)
            {
                object itemsState = ((IStateManager)Items).SaveViewState();
                if (itemsState != null)
                    ViewState["items"] = itemsState;
            }

            // A StateBag saves only its dirty entries, so values set before tracking or never
            // changed are not included.
            return _viewState != null ? ((IStateManager)_viewState).SaveViewState() : null;
        }

        void IStateManager.TrackViewState()
        {
            // The flag is set first so a bag created later by the ViewState getter starts
            // tracking; the children begin tracking only once, and an existing bag is switched on
            // here.
            _isTrackingViewState = true;
            if (!((IStateManager)Items).IsTrackingViewState)
                ((IStateManager)Items).TrackViewState();
            if (_viewState != null)
                ((IStateManager)_viewState).TrackViewState();

        }

        #endregion

        #endregion
    }
}
