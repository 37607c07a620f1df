using System;
using System.Web.UI.WebControls;
using System.Drawing.Design;
using System.Web.UI;
using System.ComponentModel;

using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.EditorControls;
using IG = Infragistics.Web.UI.ListControls; 

namespace Infragistics.Web.UI.NavigationControls
{
    /// <summary>
    /// Implementation of the client event control used by the WebDataMenu.
    /// </summary>
    public class DataMenuClientEvents : ClientEventsBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the DataMenuClientEvents.
        /// </summary>
        /// <param name="owner">The control that owns the events class.</param>
        /// <param name="trackViewState">If true, the properties must track view state changes.</param>
        protected internal DataMenuClientEvents(WebDataMenu owner, Boolean trackViewState)
            : base(owner, trackViewState)
        {
            // _namesLocal is appended after the base names, so a name's position has to line up
            // with its ID below.
            AddNames(_namesLocal);
        }
        #endregion // Constructor
             
        #region Member Variables

        /// <summary>
        /// The IDs continue right after the base class's slots and run in the same order as
        /// _namesLocal. Example: KeyDown = 3 takes the first local name, and ItemSelecting = 12
        /// takes the tenth.
        /// </summary>
        private const Int32 KeyDownID = 3;
        private const Int32 ItemClickID = 4;
        private const Int32 ItemCollapsedID = 5;
        private const Int32 ItemCollapsingID = 6;
        private const Int32 ItemExpandedID = 7;
        private const Int32 ItemExpandingID = 8;
        private const Int32 ItemHoveredID = 9;
        private const Int32 ItemUnhoveredID = 10;
        private const Int32 ItemSelectedID = 11;
        private const Int32 ItemSelectingID = 12;

        private static String[] _namesLocal = new String[]
        { 
            "KeyDown",
            "ItemClick",
            "ItemCollapsed",
            "ItemCollapsing",
            "ItemExpanded",
            "ItemExpanding",
            "ItemHovered",
            "ItemUnhovered",
            "ItemSelected",
            "ItemSelecting"
        };

        /// <summary>
        /// This count must equal the number of entries in _namesLocal; NumberOfProperties adds it
        /// to the base count, giving base + 10.
        /// </summary>
        private const Int32 NumberOfPropertiesLocal = 10;

        /// <summary>
        /// Gets the number of properties.
        /// </summary> 
        protected const Int32 NumberOfProperties = ClientEventsBase.NumberOfProperties + NumberOfPropertiesLocal;

        #endregion

        #region Overrides used to display properties in client events dialog

        /// <summary>
        /// Gets or sets the name of a client JavaScript function that should be invoked when a key has been pressed.
        /// </summary>
        [LocalizedDescription("LD_DM_CE_KeyPress")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [SwitchToDesignView(true)]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataMenu",
         "eventArgs", "Infragistics.Web.UI.DataMenuItemCancelEventArgs")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        public string KeyDown
        {
            get
            {
                return this.GetProperty(DataMenuClientEvents.KeyDownID);
            }
            set
            {
                this.SetProperty(DataMenuClientEvents.KeyDownID, value);
            }
        }

        /// <summary>
        /// Gets or sets the name of a client JavaScript function that should be invoked when an item has been clicked.
        /// </summary>
        [LocalizedDescription("LD_DM_CE_ItemClick")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [SwitchToDesignView(true)]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataMenu",
         "eventArgs", "Infragistics.Web.UI.DataMenuItemCancelEventArgs")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        public string ItemClick
        {
            get
            {
                return this.GetProperty(DataMenuClientEvents.ItemClickID);
            }
            set
            {
                this.SetProperty(DataMenuClientEvents.ItemClickID, value);
            }
        }

        /// <summary>
        /// Gets or sets the name of a client JavaScript function that should be invoked when an item has been collapsed.
        /// </summary>
        [LocalizedDescription("LD_MD_CE_ItemCollapsed")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [SwitchToDesignView(true)]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataMenu",
         "eventArgs", "Infragistics.Web.UI.DataMenuItemCancelEventArgs")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        public string ItemCollapsed
        {
            get
            {
                return this.GetProperty(DataMenuClientEvents.ItemCollapsedID);
            }
            set
            {
                this.SetProperty(DataMenuClientEvents.ItemCollapsedID, value);
            }
        }

        /// <summary>
        /// Gets or sets the name of a client JavaScript function that should be invoked when an item is collapsing.
        /// </summary>
        [LocalizedDescription("LD_MD_CE_ItemCollapsing")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [SwitchToDesignView(true)]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataMenu",
         "eventArgs", "Infragistics.Web.UI.DataMenuItemCancelEventArgs")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        public string ItemCollapsing
        {
            get
            {
                return this.GetProperty(DataMenuClientEvents.ItemCollapsingID);
            }
            set
            {
                this.SetProperty(DataMenuClientEvents.ItemCollapsingID, value);
            }
        }

        /// <summary>
        /// Gets or sets the name of a client JavaScript function that should be invoked when an item has been expanded.
        /// </summary>
        [LocalizedDescription("LD_DM_CE_ItemExpanded")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [SwitchToDesignView(true)]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataMenu",
         "eventArgs", "Infragistics.Web.UI.DataMenuItemCancelEventArgs")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        public string ItemExpanded
        {
            get
            {
                return this.GetProperty(DataMenuClientEvents.ItemExpandedID);
            }
            set
            {
                this.SetProperty(DataMenuClientEvents.ItemExpandedID, value);
            }
        }

        /// <summary>
        /// Gets or sets the name of a client JavaScript function that should be invoked when an item is expanding.
        /// </summary>
        [LocalizedDescription("LD_DM_CE_ItemExpanding")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [SwitchToDesignView(true)]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataMenu",
         "eventArgs", "Infragistics.Web.UI.DataMenuItemCancelEventArgs")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        public string ItemExpanding
        {
            get
            {
                return this.GetProperty(DataMenuClientEvents.ItemExpandingID);
            }
            set
            {
                this.SetProperty(DataMenuClientEvents.ItemExpandingID, value);
            }
        }

        /// <summary>
        /// Gets or sets the name of a client JavaScript function that should be invoked when an item has been hovered.
        /// </summary>
        [LocalizedDescription("LD_DM_CE_ItemHovered")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [SwitchToDesignView(true)]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataMenu",
         "eventArgs", "Infragistics.Web.UI.DataMenuItemCancelEventArgs")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        public string ItemHovered
        {
            get
            {
                return this.GetProperty(DataMenuClientEvents.ItemHoveredID);
            }
            set
            {
                this.SetProperty(DataMenuClientEvents.ItemHoveredID, value);
            }
        }

        /// <summary>
        /// Gets or sets the name of a client JavaScript function that should be invoked when the mouse is no longer hovering an item.
        /// </summary>
        [LocalizedDescription("LD_DM_CE_ItemUnHovered")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [SwitchToDesignView(true)]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataMenu",
         "eventArgs", "Infragistics.Web.UI.DataMenuItemCancelEventArgs")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        public string ItemUnhovered
        {
            get
            {
                return this.GetProperty(DataMenuClientEvents.ItemUnhoveredID);
            }
            set
            {
                this.SetProperty(DataMenuClientEvents.ItemUnhoveredID, value);
            }
        }

        /// <summary>
        /// Gets or sets the name of a client JavaScript function that should be invoked when an item has been selected.
        /// </summary>
        [LocalizedDescription("LD_DM_CE_ItemSelected")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [SwitchToDesignView(true)]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataMenu",
         "eventArgs", "Infragistics.Web.UI.DataMenuItemCancelEventArgs")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        public string ItemSelected
        {
            get
            {
                return this.GetProperty(DataMenuClientEvents.ItemSelectedID);
            }
            set
            {
                this.SetProperty(DataMenuClientEvents.ItemSelectedID, value);
            }
        }

        /// <summary>
        /// Gets or sets the name of a client JavaScript function that should be invoked when an item is selecting.
        /// </summary>
        [LocalizedDescription("LD_DM_CE_ItemSelecting")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [SwitchToDesignView(true)]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataMenu",
         "eventArgs", "Infragistics.Web.UI.DataMenuItemCancelEventArgs")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        public string ItemSelecting
        {
            get
            {
                return this.GetProperty(DataMenuClientEvents.ItemSelectingID);
            }
            set
            {
                this.SetProperty(DataMenuClientEvents.ItemSelectingID, value);
            }
        }
        #endregion //Overrides used to display properties in client events dialog

        #region Overrides

        /// <summary>
        /// Retrieves autopostback settings for specified event
        /// </summary>
        /// <param name="indexOfClientEventName">The index of the client event.</param>
        /// <returns>Autopostback flag</returns>
        protected override AutoPostBackFlag PostBackAction( int indexOfClientEventName )
        {
            // If the owner is not a WebDataMenu, every event falls back to the base postback
            // setting.
            WebDataMenu menu = this.Owner as WebDataMenu;

            if ( menu != null )
            {
                // Handle ItemClick event first
                if ( indexOfClientEventName == DataMenuClientEvents.ItemClickID && menu.HasItemClick )
                    return menu.AutoPostBackFlags.ItemClick;

                // ItemSelected always uses the menu's own flag, even when no server handler is
                // attached.
                if ( indexOfClientEventName == DataMenuClientEvents.ItemSelectedID )
                    return menu.AutoPostBackFlags.ItemSelected;
            }

            return base.PostBackAction( indexOfClientEventName );
        }
        #endregion
    }
}
