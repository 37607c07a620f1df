using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.NavigationControls
{
    /// <summary>
    /// Class that exposes client side events for the web datatree.
    /// </summary>
    public class DataTreeClientEvents : ClientEventsBase
    {
        #region Member Variables

        /// <summary>
        /// Event IDs start at 3 and must stay contiguous and in the same order as _namesLocal,
        /// because a name's index in that array plus 3 gives its ID.
        /// </summary>
        private const int KeyDownID = 3;
        private const int KeyPressID = 4;
        private const int KeyUpID = 5;
        private const int NodeClickID = 6;
        private const int NodeCollapsedID = 7;
        private const int NodeCollapsingID = 8;
        private const int NodeExpandedID = 9;
        private const int NodeExpandingID = 10;
        private const int NodeHoveredID = 11;
        private const int NodeUnhoveredID = 12;
        private const int NodePopulatedID = 13;
        private const int NodePopulatingID = 14;
        private const int NodeEditingEnteredID = 15;
        private const int NodeEditingEnteringID = 16;
        private const int NodeEditingExitedID = 17;
        private const int NodeEditingExitingID = 18;
        private const int NodeEditingTextChangedID = 19;
        private const int NodeEditingTextChangingID = 20;
        private const int SelectionChangedID = 21;
        private const int SelectionChangingID = 22;
        private const int DragStartID = 23;
        private const int DragEnterID = 24;
        private const int DragMoveID = 25;
        private const int DragLeaveID = 26;
        private const int DragEndID = 27;
        private const int DragCancelID = 28;
        private const int NodeDroppingID = 29;
        private const int NodeDroppedID = 30;
        private const int ActivationChangedID = 31;
        private const int ActivationChangingID = 32;
        private const int CheckBoxSelectionChangedID = 33;
        private const int NodeCheckingID = 34;
        private const int DataBindingID = 35;
        private const int DataBoundID = 36;
        private const int NodeRenderingID = 37;
        private const int NodeRenderedID = 38;
        private const int NodeCollectionRenderingID = 39;
        private const int NodeCollectionRenderedID = 40;
        private const int NodeAddingID = 41;
        private const int NodeAddedID = 42;
        private const int NodeRemovingID = 43;
        private const int NodeRemovedID = 44;

        /// <summary>
        /// The 42 IDs run from 3 to 44 in steps of one, so this count must equal the number of
        /// names in _namesLocal and the number of ID constants. Adding an event means adding one to
        /// this count, adding an ID of 45, and appending its name at the end of the array.
        /// </summary>
        private const int NumberOfPropertiesLocal = 42;
        /// <summary>
        /// Three is added because the IDs here start at 3, below which three slots belong to the
        /// base class. With 42 local entries this gives 45 slots, enough to index IDs 0 to 44. A
        /// subclass that adds its own events should number them from this value onward.
        /// </summary>
        protected const int NumberOfProperties = NumberOfPropertiesLocal + 3;

        /// <summary>
        /// The position of each name must match its ID minus 3. For example, "KeyDown" is at index
        /// 0 for ID 3, and "NodeRemoved" is at index 41 for ID 44. Reordering or inserting entries
        /// without renumbering the constants would make the wrong handler name go with an ID.
        /// </summary>
        private static string[] _namesLocal = new string[]
        {
            "KeyDown",
            "KeyPress",
            "KeyUp",
            "NodeClick",
            "NodeCollapsed",
            "NodeCollapsing",
            "NodeExpanded",
            "NodeExpanding",
            "NodeHovered",
            "NodeUnhovered",
            "NodePopulated",
            "NodePopulating",
            "NodeEditingEntered",
            "NodeEditingEntering",
            "NodeEditingExited",
            "NodeEditingExiting",
            "NodeEditingTextChanged",
            "NodeEditingTextChanging",
            "SelectionChanged",
            "SelectionChanging",
            "DragStart",
            "DragEnter",
            "DragMove",
            "DragLeave",
            "DragEnd",
            "DragCancel",
            "NodeDropping",
            "NodeDropped",
            "ActivationChanged",
            "ActivationChanging",
            "CheckBoxSelectionChanged",
            "NodeChecking",
            "DataBinding",
            "DataBound",
            "NodeRendering",
            "NodeRendered",
            "NodeCollectionRendering",
            "NodeCollectionRendered",
            "NodeAdding",
            "NodeAdded",
            "NodeRemoving",
            "NodeRemoved",
        };

        /// <summary>
        /// This is null when the parameterless constructor is used. PostBackAction checks for that
        /// before reading any flags.
        /// </summary>
        private WebDataTree _dataTree;

        #endregion Member Variables 

        #region Constructor

        /// <summary>
        /// Constructs the DataTreeClientEvents class
        /// </summary>
        public DataTreeClientEvents()
            : base(null, false)
        {
            // The names are registered even without an owner, so the design-time and parameterless
            // paths keep the same name-to-ID layout as an owned instance.
            AddNames(_namesLocal);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataTreeClientEvents"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="trackViewState">if set to <c>true</c> [track view state].</param>
        public DataTreeClientEvents(WebDataTree owner, bool trackViewState)
            : base(owner, trackViewState)
        {
            // The names are registered before the owner is stored, so the base class sees the full
            // name list from the start of construction.
            AddNames(_namesLocal);

            // The owner is kept only so that PostBackAction can read its AutoPostBackFlags. A null
            // owner is accepted and leads to Off for every event.
            this._dataTree = owner;
        }
        #endregion Constructor

        #region Properties

        #region KeyDown
        /// <summary>
        /// Event triggered when the user presses down a key
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("Key down!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_KeyDown")]
        public string KeyDown
        {
            // The stored value is the name of a browser-side function. Each getter and setter pair
            // passes its own ID constant, so a copied accessor with the wrong ID would read or
            // overwrite another event's handler.
            get { return this.GetProperty(KeyDownID); }
            set { this.SetProperty(KeyDownID, value); }
        }
        #endregion

        #region KeyPress
        /// <summary>
        /// Event triggered when the user presses a key
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("Key press!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_KeyPress")]
        public string KeyPress
        {
            get { return this.GetProperty(KeyPressID); }
            set { this.SetProperty(KeyPressID, value); }
        }
        #endregion

        #region KeyUp
        /// <summary>
        /// Event triggered when the user presses up a key
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("Key up!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_KeyUp")]
        public string KeyUp
        {
            get { return this.GetProperty(KeyUpID); }
            set { this.SetProperty(KeyUpID, value); }
        }
        #endregion

        #region NodeClick
        /// <summary>
        /// Event triggered when the user clicks a node in the tree
        /// </summary>
        /// <remarks>
        /// 	<p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodeClick!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeClick")]
        public string NodeClick
        {
            get { return this.GetProperty(NodeClickID); }
            set { this.SetProperty(NodeClickID, value); }
        }
        #endregion

        #region NodeCollapsed
        /// <summary>
        /// Event triggered when a node in the tree has been collapsed
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodeCollapsed!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeCollapsed")]
        public string NodeCollapsed
        {
            get { return this.GetProperty(NodeCollapsedID); }
            set { this.SetProperty(NodeCollapsedID, value); }
        }
        #endregion

        #region NodeCollapsing
        /// <summary>
        /// Event triggered when a node in the tree is being collapsed
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodeCollapsing!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeCollapsing")]
        public string NodeCollapsing
        {
            get { return this.GetProperty(NodeCollapsingID); }
            set { this.SetProperty(NodeCollapsingID, value); }
        }
        #endregion

        #region NodeExpanded
        /// <summary>
        /// Event triggered when a node in the tree has been expanded
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodeExpanded!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeExpanded")]
        public string NodeExpanded
        {
            get { return this.GetProperty(NodeExpandedID); }
            set { this.SetProperty(NodeExpandedID, value); }
        }
        #endregion

        #region NodeExpanding
        /// <summary>
        /// Event triggered when a node in the tree is being expanded
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodeExpanding!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeExpanding")]
        public string NodeExpanding
        {
            get { return this.GetProperty(NodeExpandingID); }
            set { this.SetProperty(NodeExpandingID, value); }
        }
        #endregion

        #region NodeHovered        
        /// <summary>
        /// Event triggered when the user hovers over a node in the tree
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodeHovered!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeHovered")]
        public string NodeHovered
        {
            get { return this.GetProperty(NodeHoveredID); }
            set { this.SetProperty(NodeHoveredID, value); }
        }
        #endregion

        #region NodeUnhovered
        /// <summary>
        /// Event triggered when the user hovers out a node in the tree
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodeUnhovered!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeUnhovered")]
        public string NodeUnhovered
        {
            get { return this.GetProperty(NodeUnhoveredID); }
            set { this.SetProperty(NodeUnhoveredID, value); }
        }
        #endregion

        #region NodePopulated        
        /// <summary>
        /// Event triggered when a node in the tree has been populated
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodePopulated!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodePopulated")]
        public string NodePopulated
        {
            get { return this.GetProperty(NodePopulatedID); }
            set { this.SetProperty(NodePopulatedID, value); }
        }
        #endregion

        #region NodePopulating        
        /// <summary>
        /// Event triggered when a node in the tree is being populated
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodePopulating!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodePopulating")]
        public string NodePopulating
        {
            get { return this.GetProperty(NodePopulatingID); }
            set { this.SetProperty(NodePopulatingID, value); }
        }
        #endregion

        #region NodeEditingEntered
        /// <summary>
        /// Event triggered when the user clicks on a node that has allow editing set to true
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodeEditingEntered!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.NodeEditingEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeEditingEntered")]
        public string NodeEditingEntered
        {
            get { return this.GetProperty(NodeEditingEnteredID); }
            set { this.SetProperty(NodeEditingEnteredID, value); }
        }
        #endregion

        #region NodeEditingEntering
        /// <summary>
        /// Event triggered before the user can edit the text of a node in the tree
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodeEditingEntering!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.CancelNodeEditingEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeEditingEntering")]
        public string NodeEditingEntering
        {
            get { return this.GetProperty(NodeEditingEnteringID); }
            set { this.SetProperty(NodeEditingEnteringID, value); }
        }
        #endregion

        #region NodeEditingExited
        /// <summary>
        /// Event triggered when the user exits text editing mode on a node in the tree
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodeEditingExited!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.NodeEditingEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeEditingExited")]
        public string NodeEditingExited
        {
            get { return this.GetProperty(NodeEditingExitedID); }
            set { this.SetProperty(NodeEditingExitedID, value); }
        }
        #endregion

        #region NodeEditingExiting
        /// <summary>
        /// Event triggered before the user exits text editing mode on a node in the tree
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodeEditingExiting!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.CancelNodeEditingEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeEditingExiting")]
        public string NodeEditingExiting
        {
            get { return this.GetProperty(NodeEditingExitingID); }
            set { this.SetProperty(NodeEditingExitingID, value); }
        }
        #endregion

        #region NodeEditingTextChanged
        /// <summary>
        /// Event triggered after the editable text of a node has changed
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodeEditingTextChanged!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.TextChangeEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeEditingTextChanged")]
        public string NodeEditingTextChanged
        {
            get { return this.GetProperty(NodeEditingTextChangedID); }
            set { this.SetProperty(NodeEditingTextChangedID, value); }
        }
        #endregion

        #region NodeEditingTextChanging
        /// <summary>
        /// Event triggered before the editable text of a node changes
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodeEditingTextChanging!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.TextChangeEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeEditingTextChanging")]
        public string NodeEditingTextChanging
        {
            get { return this.GetProperty(NodeEditingTextChangingID); }
            set { this.SetProperty(NodeEditingTextChangingID, value); }
        }
        #endregion

        #region SelectionChanged        
        /// <summary>
        /// Event triggered after the tree's selected node has changed
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("SelectionChanged!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeSelectionEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_SelectionChanged")]
        public string SelectionChanged
        {
            get { return this.GetProperty(SelectionChangedID); }
            set { this.SetProperty(SelectionChangedID, value); }
        }
        #endregion

        #region SelectionChanging
        /// <summary>
        /// Event triggered before the selected node of the tree can be changed
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("SelectionChanging!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeSelectionEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_SelectionChanging")]
        public string SelectionChanging
        {
            get { return this.GetProperty(SelectionChangingID); }
            set { this.SetProperty(SelectionChangingID, value); }
        }
        #endregion

        #region CheckBoxSelectionChanged
        /// <summary>
        /// Event triggered after the tree's selected check boxes have changed
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("CheckBoxSelectionChanged!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeCheckBoxSelectionEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_CheckBoxSelectionChanged")]
        public string CheckBoxSelectionChanged
        {
            get { return this.GetProperty(CheckBoxSelectionChangedID); }
            set { this.SetProperty(CheckBoxSelectionChangedID, value); }
        }
        #endregion

        #region NodeChecking
        /// <summary>
        /// Event triggered before the tree's selected check boxes have changed
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodeChecking!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeChecking")]
        public string NodeChecking
        {
            get { return this.GetProperty(NodeCheckingID); }
            set { this.SetProperty(NodeCheckingID, value); }
        }
        #endregion

        #region DragStart
        /// <summary>
        /// Event triggered when dragging has started
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("DragStart!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "DataTreeDragMoveEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_DragStart")]
        public string DragStart
        {
            get { return this.GetProperty(DragStartID); }
            set { this.SetProperty(DragStartID, value); }
        }
        #endregion

        #region DragMove
        /// <summary>
        /// Event triggered after data has been dragged
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("DragMove!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "DataTreeDragMoveEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_DragOver")]
        public string DragMove
        {
            get { return this.GetProperty(DragMoveID); }
            set { this.SetProperty(DragMoveID, value); }
        }
        #endregion

        #region DragEnter
        /// <summary>
        /// Event triggered when data has been dragged over the tree
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("DragEnter!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "DataTreeDragDropEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_DragEnter")]
        public string DragEnter
        {
            get { return this.GetProperty(DragEnterID); }
            set { this.SetProperty(DragEnterID, value); }
        }
        #endregion

        #region DragLeave
        /// <summary>
        /// Event triggered when data has been dragged out of the tree
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("DragLeave!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "DataTreeDragDropEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_DragLeave")]
        public string DragLeave
        {
            get { return this.GetProperty(DragLeaveID); }
            set { this.SetProperty(DragLeaveID, value); }
        }
        #endregion

        #region DragEnd
        /// <summary>
        /// Event triggered when dragging has ended
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("DragEnd!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "DataTreeDragDropEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_DragEnd")]
        public string DragEnd
        {
            get { return this.GetProperty(DragEndID); }
            set { this.SetProperty(DragEndID, value); }
        }
        #endregion

        #region DragCancel
        /// <summary>
        /// Event triggered when dragging has been canceled
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("DragCancel!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "DataTreeDragDropEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_DragCancel")]
        public string DragCancel
        {
            get { return this.GetProperty(DragCancelID); }
            set { this.SetProperty(DragCancelID, value); }
        }
        #endregion

        #region NodeDropped
        /// <summary>
        /// Event triggered after a node in the tree has been dropped
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodeDropped!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "DataTreeDragDropEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_DragDroped")]
        public string NodeDropped
        {
            get { return this.GetProperty(NodeDroppedID); }
            set { this.SetProperty(NodeDroppedID, value); }
        }
        #endregion

        #region NodeDropping
        /// <summary>
        /// Event triggered before a node in the tree can be dropped
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodeDropping!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "DataTreeDragDropEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_DragDroping")]
        public string NodeDropping
        {
            get { return this.GetProperty(NodeDroppingID); }
            set { this.SetProperty(NodeDroppingID, value); }
        }
        #endregion

        #region ActivationChanged
        /// <summary>
        /// Event triggered after a node in the tree has been selected or activated
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("ActivationChanged!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeActivationEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_ActivationChanged")]
        public string ActivationChanged
        {
            get { return this.GetProperty(ActivationChangedID); }
            set { this.SetProperty(ActivationChangedID, value); }
        }
        #endregion

        #region ActivationChanging
        /// <summary>
        /// Event triggered before a node in the tree can be selected or activated
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("ActivationChanging!");<br />
        /// }	</p>
        /// </remarks>
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeActivationEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_ActivationChanging")]
        public string ActivationChanging
        {
            get { return this.GetProperty(ActivationChangingID); }
            set { this.SetProperty(ActivationChangingID, value); }
        }
        #endregion

        #region DataBinding        
        /// <summary>
        /// Event triggered just before the tree's data binding has started
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("DataBinding!");<br />
        /// }	</p>
        /// </remarks>
        [DefaultValue("")]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_DataBinding")]
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public string DataBinding
        {
            // DataBinding and the four rendering events below are hidden from the property grid
            // and editor browsing. They still use IDs in the same contiguous range, so their slots
            // and array entries must stay in place.
            get { return this.GetProperty(DataBindingID); }
            set { this.SetProperty(DataBindingID, value); }
        }
        #endregion

        #region DataBound
        /// <summary>
        /// Event triggered after the tree's data binding has finished
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("DataBound!");<br />
        /// }	</p>
        /// </remarks>
        [DefaultValue("")]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_DataBound")]
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public string DataBound
        {
            get { return this.GetProperty(DataBoundID); }
            set { this.SetProperty(DataBoundID, value); }
        }
        #endregion

        #region NodeRendering
        /// <summary>
        /// Event triggered just before a node in the tree has started rendering
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodeRendering!");<br />
        /// }	</p>
        /// </remarks>
        [DefaultValue("")]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeRendering")]
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public string NodeRendering
        {
            get { return this.GetProperty(NodeRenderingID); }
            set { this.SetProperty(NodeRenderingID, value); }
        }
        #endregion

        #region NodeRendered
        /// <summary>
        /// Event triggered after a node in the tree has finished rendering
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodeRendered!");<br />
        /// }	</p>
        /// </remarks>
        [DefaultValue("")]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeRendered")]
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public string NodeRendered
        {
            get { return this.GetProperty(NodeRenderedID); }
            set { this.SetProperty(NodeRenderedID, value); }
        }
        #endregion

        #region NodeCollectionRendering
        /// <summary>
        /// Event triggered just before a node collection in the tree has started rendering
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodeCollectionRendering!");<br />
        /// }	</p>
        /// </remarks>
        [DefaultValue("")]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeCollectionRendering")]
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public string NodeCollectionRendering
        {
            get { return this.GetProperty(NodeCollectionRenderingID); }
            set { this.SetProperty(NodeCollectionRenderingID, value); }
        }
        #endregion

        #region NodeCollectionRendered
        /// <summary>
        /// Event triggered after a node collection in the tree has finished rendering
        /// </summary>
        /// <remarks>
        /// <p class="body">JavaScript example with function takes two parameters
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("NodeCollectionRendered!");<br />
        /// }	</p>
        /// </remarks>
        [DefaultValue("")]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeCollectionRendered")]
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public string NodeCollectionRendered
        {
            get { return this.GetProperty(NodeCollectionRenderedID); }
            set { this.SetProperty(NodeCollectionRenderedID, value); }
        }
        #endregion

        #region NodeAdding
        /// <summary>
        /// Event triggered before a node is added to the tree's active node collection.
        /// </summary>
        /// <remarks>
        /// 	<p class="body">JavaScript example with function takes two parameters 
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("The " + eventArgs.getNode(eventArgs.getIndexPath()).get_text() + " node will be added to the tree!");<br />
        /// } </p>
        /// </remarks>		
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeAdding")]
        public string NodeAdding
        {
            get { return this.GetProperty(NodeAddingID); }
            set { this.SetProperty(NodeAddingID, value); }
        }
        #endregion

        #region NodeAdded
        /// <summary>
        /// Event triggered after a node has been added to the tree's active node collection.
        /// </summary>
        /// <remarks>
        /// 	<p class="body">JavaScript example with function takes two parameters 
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("The " + eventArgs.getNode(eventArgs.getIndexPath()).get_text() + " node was added to the tree!");<br />
        /// } </p>
        /// </remarks>		
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeAdded")]
        public string NodeAdded
        {
            get { return this.GetProperty(NodeAddedID); }
            set { this.SetProperty(NodeAddedID, value); }
        }
        #endregion

        #region NodeRemoving
        /// <summary>
        /// Event triggered before a node is removed from the tree's active node collection.
        /// </summary>
        /// <remarks>
        /// 	<p class="body">JavaScript example with function takes two parameters 
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("The " + eventArgs.getNode(eventArgs.getIndexPath()).get_text() + " node will be removed from the tree!");<br />
        /// } </p>
        /// </remarks>	
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeRemoving")]
        public string NodeRemoving
        {
            get { return this.GetProperty(NodeRemovingID); }
            set { this.SetProperty(NodeRemovingID, value); }
        }
        #endregion

        #region NodeRemoved
        /// <summary>
        /// Event triggered after a node has been removed from the tree's active node collection.
        /// </summary>
        /// <remarks>
        /// 	<p class="body">JavaScript example with function takes two parameters 
        /// Function testJScript(sender, eventArgs) <br />
        /// { <br />
        ///         alert("The " + eventArgs.getNode(eventArgs.getIndexPath()).get_text() + " node was removed from the tree!");<br />
        /// } </p>
        /// </remarks>		
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)), DefaultValue("")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs"), SwitchToDesignView(true)]
        [NotifyParentProperty(true), LocalizedDescription("LD_DT_CE_NodeRemoved")]
        public string NodeRemoved
        {
            get { return this.GetProperty(NodeRemovedID); }
            set { this.SetProperty(NodeRemovedID, value); }
        }
        #endregion

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns an indication of what AutoPostBack setting is associated with a client event
        /// </summary>
        /// <param name="indexOfClientEventName">The index of the client event for which to check the AutoPostBack setting</param>
        /// <returns>An AutoPostBackFlag value dictating whether AutoPostBack is set, not set, or not applicable for the client event</returns>
        protected override AutoPostBackFlag PostBackAction(int indexOfClientEventName)
        {
            // The tree is only set by the owner constructor. An instance made with the
            // parameterless constructor has no tree, so every event reports Off here.
            if (_dataTree != null)
            {
                // Only nine events map to an AutoPostBackFlags setting: NodeClick,
                // NodeEditingTextChanged, SelectionChanged, CheckBoxSelectionChanged,
                // NodeExpanded, NodeCollapsed, NodeAdded, NodeRemoved and NodeDropped. Every other
                // ID, including the "-ing" events that come before an action, reports Off.
                if (indexOfClientEventName == NodeClickID)
                {
                    // This returns the tree's own flag value unchanged. Whether a click posts back
                    // is decided by the tree's settings, not by this class.
                    return _dataTree.AutoPostBackFlags.NodeClick;
                }
                else if (indexOfClientEventName == NodeEditingTextChangedID)
                {
                    return _dataTree.AutoPostBackFlags.NodeEditingTextChanged;
                }
                else if (indexOfClientEventName == SelectionChangedID)
                {
                    return _dataTree.AutoPostBackFlags.SelectionChanged;
                }
                else if (indexOfClientEventName == CheckBoxSelectionChangedID)
                {
                    return _dataTree.AutoPostBackFlags.CheckBoxSelectionChanged;
                }
                else if (indexOfClientEventName == NodeExpandedID)
                {
                    return _dataTree.AutoPostBackFlags.NodeExpanded;
                }
                else if (indexOfClientEventName == NodeCollapsedID )
                {
                    return _dataTree.AutoPostBackFlags.NodeCollapsed;
                }
                else if (indexOfClientEventName == NodeAddedID)
                {
                    return _dataTree.AutoPostBackFlags.NodeAdded;
                }
                else if (indexOfClientEventName == NodeRemovedID)
                {
                    return _dataTree.AutoPostBackFlags.NodeRemoved;
                }
                else if (indexOfClientEventName == NodeDroppedID)
                {
                    // NodeDropped posts back according to its flag, but NodeDropping and the other
                    // drag events never post back from here.
                    return _dataTree.AutoPostBackFlags.NodeDropped;
                }
            }

            // This is reached both when there is no owning tree and when the ID has no postback
            // setting.
            return AutoPostBackFlag.Off;
        }

        #endregion Methods
    }
}
