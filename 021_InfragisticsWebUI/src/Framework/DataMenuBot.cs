/*
 * Prepares what the client-side data menu needs and turns posted-back client changes into
 * server-side menu events. On save it sets the descriptor's name and client type, registers the
 * animation script and two menu scripts, and writes many CSS class names and behaviour settings
 * under short keys. It also writes the full item list and a matching list of group settings: the
 * root group comes first with owner address "-1", then one entry per item. On postback,
 * LoadClientCollections hands each saved property array to the item its key resolves to.
 * FormatCollectionEvent queues click and selection entries in EventList, and
 * RaisePostDataChangedEvent reads the selection entries to update SelectedItem and raise the
 * menu's selected event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;

using Infragistics.Web.UI.NavigationControls;   
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.Framework.AppStyling;

namespace Infragistics.Web.UI.Framework
{
    /// <summary>
    /// Specialises NavBot for WebDataMenu. Most members below override a NavBot hook, and each one
    /// either adds to the base result or replaces it outright.
    /// </summary>
    internal class DataMenuBot : NavBot
    {
        #region Member Variables

        /// <summary>
        /// Typed view of the owning control. The methods below dereference it without a null check,
        /// so the owner passed to the constructor must be a WebDataMenu.
        /// </summary>
        private WebDataMenu _dataMenu;

        #endregion // Member Variables

        #region Constructor

        public DataMenuBot(IControlMain iControlMain)
            : base(iControlMain)
        {
            // The "as" cast gives null instead of throwing when the control is some other
            // IControlMain implementation.
            this._dataMenu = iControlMain as WebDataMenu ;
        }
        #endregion // Constructor

        #region DataMenu

        private WebDataMenu DataMenu
        {
            get { return this._dataMenu; }
        } 

        #endregion

        #region SupportsAjaxIndicator

        /// <summary>
        /// Constant true, so this control always reports support for the AJAX indicator.
        /// </summary>
        protected override bool SupportsAjaxIndicator
        {
            get
            {
                return true;
            }
        }
        #endregion //SupportsAjaxIndicator

        #region PopulateScriptDescriptor

        protected internal override void PopulateScriptDescriptor(ScriptBehaviorDescriptor descriptor)
        {
            base.PopulateScriptDescriptor(descriptor);
            // These run after the base populates the descriptor, so the name and type set here are
            // the values left in place, with the control ID as the client object name.
            descriptor.Name = this.Control.ID;
            descriptor.Type = "Infragistics.Web.UI.WebDataMenu";
        }

        #endregion // PopulateScriptDescriptor

        #region RegisterScripts

        protected override void RegisterScripts(List<ScriptReference> scriptReferences)
        {
            base.RegisterScripts(scriptReferences);

            // Added after the base references, so the shared animation script follows whatever the
            // base registered. Each call names two resource names and a script file.
            scriptReferences.Add(ResolveScriptReference("Infragistics.Web.UI.SharedScripts",
                "Infragistics.Web.UI.SharedScripts_obf", "igAnimation.js"));

            // Both menu scripts use the same pair of resource names and differ only in file name;
            // the item script is added after the menu script.
            scriptReferences.Add( ResolveScriptReference( "Infragistics.Web.UI.NavigationControls.WebDataMenu.js",
                "Infragistics.Web.UI.NavigationControls.WebDataMenu.js_obf", "igWebDataMenu.js" ) );
            scriptReferences.Add( ResolveScriptReference( "Infragistics.Web.UI.NavigationControls.WebDataMenu.js",
                "Infragistics.Web.UI.NavigationControls.WebDataMenu.js_obf", "igDataMenuItem.js" ) );            
        }  
        #endregion // RegisterScripts 

        #region WriteClientProperties

        /// <summary>
        /// Forwards to the base implementation and adds nothing of its own.
        /// </summary>
        protected internal void WriteClientProperties(StringBuilder builder)
        {
            base.WriteClientProperties(builder);
        }
        #endregion  // WriteClientProperties

        #region SaveClientCollections

        protected override void SaveClientCollections( ArrayList collectionList )
        {
            base.SaveClientCollections( collectionList );

            // The complete item list is sent as a single collection, placed after whatever the
            // base added.
            ArrayList itemList = this._dataMenu.Allitems;
            collectionList.Add( itemList );

            // Capacity is one root entry plus one per item. For 3 items the list ends with 4
            // entries: index 0 is the menu's own group settings and indexes 1 to 3 follow itemList
            // order.
            ArrayList groups = new ArrayList( itemList.Count + 1 );

            // The root group has no owning item, so "-1" is written as its owner address. Items
            // get their real FullAddress in the loop below.
            this._dataMenu.GroupSettings.OwnerItemFullAddress = "-1";
            groups.Add( this._dataMenu.GroupSettings );

            foreach ( DataMenuItem item in itemList )
            {
                // The owner address is refreshed on every save, so a group always carries its
                // item's current address even if the item has moved since the last save.
                item.GroupSettings.OwnerItemFullAddress = item.FullAddress;                
                groups.Add( item.GroupSettings );
            }

            // The final order in collectionList is the base's collections, then items, then
            // groups.
            collectionList.Add( groups );


        }

        /// <summary>
        /// Expects data[0] to be a dictionary that maps an item key to that item's saved property
        /// array. If it is not a dictionary, savedProps is null and the foreach throws.
        /// </summary>
        protected override void LoadClientCollections(Object[] data)
        {
            Dictionary<string, object> savedProps = data[0] as Dictionary<string, object>;
            
            foreach ( KeyValuePair<string, object> item in savedProps )
            {
                // Keys that resolve to no item are skipped. The direct cast throws if a resolved
                // item is not a DataMenuItem, and a value that is not an object array arrives as
                // null.
                DataMenuItem dataMenuItem = ( DataMenuItem )ResolveItem( item.Key );
                 if ( dataMenuItem != null )
                    dataMenuItem.CallLoadClientProperties( item.Value as Object[] );
            }
        }

        /// <summary>
        /// The item settings object is added before the base's objects, so it is always the first
        /// entry in propertyObjectList.
        /// </summary>
        protected override void SaveClientObjects(ArrayList propertyObjectList)
        {
            propertyObjectList.Add( this._dataMenu.ItemSettings );
            base.SaveClientObjects( propertyObjectList );
        } 

        #endregion // SaveClientCollections 

        #region SaveClientProperties

        /// <summary>
        /// Every value here is written as a client-only property under a short key. The menu's CSS
        /// class strings come first, then the behaviour settings, and the base's properties are
        /// written last.
        /// </summary>
        protected override void SaveClientProperties()
        {
            //write custom css classes
            //main stateNormal
            WriteClientOnlyProperty("mvDisabled", StyleBot.GetStyleClassString((int)WebMenu.CssProps.CssClassVerticalDisabled));
            WriteClientOnlyProperty("mvActive",   StyleBot.GetStyleClassString((int)WebMenu.CssProps.CssClassVerticalActive));
            
            //vertical classes
            WriteClientOnlyProperty("mgvRoot", StyleBot.GetStyleClassString((int)DataMenuProps.RootGroupClassVertical));
            // The vertical root, group, item, link and parent classes, plus their hover, active,
            // selected and disabled states, each come from their own DataMenuProps entry.
            WriteClientOnlyProperty("mivRoot", StyleBot.GetStyleClassString((int)DataMenuProps.RootItemClassVertical));
            WriteClientOnlyProperty("mivIcon", StyleBot.GetStyleClassString((int)DataMenuProps.RootItemIconClassVertical));
            WriteClientOnlyProperty("mivRootLink", StyleBot.GetStyleClassString((int)DataMenuProps.RootItemLinkClassVertical));
            WriteClientOnlyProperty("mivRootHover", StyleBot.GetStyleClassString((int)DataMenuProps.CssClassRootItemHoverVertical));
            WriteClientOnlyProperty("mivRootActive", StyleBot.GetStyleClassString((int)DataMenuProps.CssClassRootItemActiveVertical));
            WriteClientOnlyProperty("mivRootSelected", StyleBot.GetStyleClassString((int)DataMenuProps.CssClassRootItemSelectedVertical));
            WriteClientOnlyProperty("mivRootDisabled", StyleBot.GetStyleClassString((int)DataMenuProps.CssClassRootItemDisabledVertical));
            WriteClientOnlyProperty("mgv", StyleBot.GetStyleClassString((int)DataMenuProps.GroupClassVertical));
            WriteClientOnlyProperty("miv", StyleBot.GetStyleClassString((int)DataMenuProps.ItemClassVertical));
            WriteClientOnlyProperty("mivLink", StyleBot.GetStyleClassString((int)DataMenuProps.ItemLinkClassVertical));
            WriteClientOnlyProperty("mivParent", StyleBot.GetStyleClassString((int)DataMenuProps.ParentItemClassVertical));
            WriteClientOnlyProperty("mivParentLink", StyleBot.GetStyleClassString((int)DataMenuProps.ParentItemLinkClassVertical));
            WriteClientOnlyProperty("mivActive", StyleBot.GetStyleClassString((int)DataMenuProps.CssClassActiveItemVertical));
            WriteClientOnlyProperty("mivHover", StyleBot.GetStyleClassString((int)DataMenuProps.CssClassHoverItemVertical));
            WriteClientOnlyProperty("mivDisabled", StyleBot.GetStyleClassString((int)DataMenuProps.CssClassDisabledItemVertical));
            WriteClientOnlyProperty("mivSelected", StyleBot.GetStyleClassString((int)DataMenuProps.CssClassSelectedItemVertical));

            //Horiz classes
            WriteClientOnlyProperty("mhDisabled", StyleBot.GetStyleClassString((int)WebMenu.CssProps.CssClassHorizontalDisabled));
            WriteClientOnlyProperty("mhActive",   StyleBot.GetStyleClassString((int)WebMenu.CssProps.CssClassHorizontalActive));

            WriteClientOnlyProperty("mghRoot", StyleBot.GetStyleClassString((int)DataMenuProps.RootGroupClassHorizontal));
            WriteClientOnlyProperty("mihRoot", StyleBot.GetStyleClassString((int)DataMenuProps.RootItemClassHorizontal));
            WriteClientOnlyProperty("mihIcon", StyleBot.GetStyleClassString((int)DataMenuProps.RootItemIconClassHorizontal));
            WriteClientOnlyProperty("mihRootLink", StyleBot.GetStyleClassString((int)DataMenuProps.RootItemLinkClassHorizontal));
            WriteClientOnlyProperty("mihRootHover", StyleBot.GetStyleClassString((int)DataMenuProps.CssClassRootItemHoverHorizontal));
            WriteClientOnlyProperty("mihRootActive", StyleBot.GetStyleClassString((int)DataMenuProps.CssClassRootItemActiveHorizontal));
            WriteClientOnlyProperty("mihRootSelected", StyleBot.GetStyleClassString((int)DataMenuProps.CssClassRootItemSelectedHorizontal));
            WriteClientOnlyProperty("mihRootDisabled", StyleBot.GetStyleClassString((int)DataMenuProps.CssClassRootItemDisabledHorizontal));
            WriteClientOnlyProperty("mgh", StyleBot.GetStyleClassString((int)DataMenuProps.GroupClassHorizontal));
            WriteClientOnlyProperty("mih", StyleBot.GetStyleClassString((int)DataMenuProps.ItemClassHorizontal));
            WriteClientOnlyProperty("mihLink", StyleBot.GetStyleClassString((int)DataMenuProps.ItemLinkClassHorizontal));
            WriteClientOnlyProperty("mihParent", StyleBot.GetStyleClassString((int)DataMenuProps.ParentItemClassHorizontal));
            WriteClientOnlyProperty("mihParentLink", StyleBot.GetStyleClassString((int)DataMenuProps.ParentItemLinkClassHorizontal));
            WriteClientOnlyProperty("mihActive", StyleBot.GetStyleClassString((int)DataMenuProps.CssClassActiveItemHorizontal));
            WriteClientOnlyProperty("mihHover", StyleBot.GetStyleClassString((int)DataMenuProps.CssClassHoverItemHorizontal));
            WriteClientOnlyProperty("mihDisabled", StyleBot.GetStyleClassString((int)DataMenuProps.CssClassDisabledItemHorizontal));
            WriteClientOnlyProperty("mihSelected", StyleBot.GetStyleClassString((int)DataMenuProps.CssClassSelectedItemHorizontal));

            //other props
            WriteClientOnlyProperty("enableScrolling", this.DataMenu.EnableScrolling);
            // Tab index is sent as a string; the other behaviour settings are passed as they are.
            WriteClientOnlyProperty("tabIndex", this.DataMenu.TabIndex.ToString());
            WriteClientOnlyProperty("subMenuClosingDelay", this.DataMenu.SubMenuClosingDelay);
            WriteClientOnlyProperty("subMenuOpeningDelay", this.DataMenu.SubMenuOpeningDelay);
            WriteClientOnlyProperty("aoh", this.DataMenu.ActivateOnHover);
            WriteClientOnlyProperty("cmonc", this.DataMenu.CloseMenuOnClick);
			WriteClientOnlyProperty("enabled", this.DataMenu.Enabled); 
            // The selectedItemAdr key is written only when an item is selected, so with no
            // selection the client gets no such key at all.
            if(this.DataMenu.SelectedItem!=null)
                WriteClientOnlyProperty("selectedItemAdr",this.DataMenu.SelectedItem.FullAddress);


            // Base properties are written after the menu's own.
            base.SaveClientProperties();
        }

        #endregion // SaveClientProperties

        #region Javascript EventList handling  

        /// <summary>
        /// A true result means the change has been turned into a queued event here and the base is
        /// not consulted. Anything unmatched falls through to the base.
        /// </summary>
        protected override bool FormatCollectionEvent( NavItem item, int propIndex, object value )
        {
            // A click is queued under the Clicked index, which RaisePostDataChangedEvent does not
            // handle.
            if (propIndex == DataMenuItemProps.Clicked)
            {
                DataMenuItemEventArgs e = new DataMenuItemEventArgs(item as DataMenuItem);
                EventList.Add(new Pair(DataMenuItemProps.Clicked, e));
                return true;
            }
            // if selected state flag is set
            if ( propIndex == (int)NavItemProps.ItemState && ( ( DataMenuItem )item ).Selected == false && StateBot.CheckBoolFlag( ( int )value, ClientUIFlags.Selected ) )
            {
                // A selection entry is queued only when the item is not yet selected on the server
                // and the posted state value carries the Selected flag. For example, if an already
                // selected item posts its Selected flag again, nothing is queued here and the base
                // handles it. The item is hard-cast to DataMenuItem in that test.
                DataMenuItemEventArgs e = new DataMenuItemEventArgs( item as DataMenuItem );
                // The entry is keyed by propIndex, which here equals ItemState, the key
                // RaisePostDataChangedEvent looks for.
                EventList.Add( new Pair( propIndex, e ) );
                return true;
            }
            // Any other property, and any state change that is not a new selection, goes to the
            // base.
            return base.FormatCollectionEvent( item, propIndex, value );
        }
        
        /// <summary>
        /// Gives internal code read access to the protected event list that FormatCollectionEvent
        /// fills.
        /// </summary>
        internal List<Pair> EventListInternal
        {
            get { return this.EventList; }
        }
        /// <summary>
        /// Gives internal code read access to the base's TransactionLists.
        /// </summary>
        internal Object[] TransactionListsInternal
        {
            get { return this.TransactionLists; }
        }
        #endregion //Javascript EventList handling 

        #region Server Initiated Callback operations

        #region RaisePostDataChangedEvent
        /// <summary>
        /// Raise post data changed event if necessary
        /// </summary>
        protected override void RaisePostDataChangedEvent()
        {
            // Entries are handled in the order FormatCollectionEvent queued them, so when several
            // items were selected, the last one processed is left as SelectedItem.
            foreach( Pair eventPair in EventList )
            {
                // Only ItemState entries are handled here, so queued Clicked entries are passed
                // over.
                if ( (int)eventPair.First == NavItemProps.ItemState )
                {
                    DataMenuItemEventArgs e =  eventPair.Second as DataMenuItemEventArgs;
                    // SelectedItem changes only when the item exists and its FullAddress contains
                    // "-1" nowhere in the string.
                    if ( e.Item != null && e.Item.FullAddress.Contains( "-1" ) == false )
                        this._dataMenu.SelectedItem = e.Item;

                    // The selected event is raised for every ItemState entry, including ones whose
                    // item was not made the SelectedItem.
                    this._dataMenu.OnItemSelected( e );
                }
            }
        }  

        /// <summary>
        /// Deferral is requested only when view state was not loaded and the menu has no items.
        /// Either condition alone turns it off.
        /// </summary>
        protected override bool DeferLoadPostDataProcessing
        {
            get
            {
                // No need to run DeferLoadPostDataProcessing logic if ViewState was loaded
                if ( this.LoadViewStateCalled || this._dataMenu.Items.Count != 0 )
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Forwards to the base implementation unchanged.
        /// </summary>
        protected internal override void HandleRaisePostDataChangedEvent()
        {
            base.HandleRaisePostDataChangedEvent();
        }
        #endregion // Server Raise event methods

        #endregion

        #region EnsureFlags

        /// <summary>
        /// A fixed count that does not depend on the menu's contents.
        /// </summary>
        protected override int PropCount
        {
            get
            {
                return 6;
            }
        }

        /// <summary>
        /// The base flags are ensured first. Draggable and Droppable are then set to False for the
        /// whole control.
        /// </summary>
        protected override void EnsureFlags()
        {
            base.EnsureFlags();

            // Drag and drop is not supported, so dragging/dropping is disabled on control level.

            //this EnsureFlag call force the property in the js to be false
            
            this.EnsureFlag( ClientUIFlags.Draggable, DefaultableBoolean.False );
            this.EnsureFlag( ClientUIFlags.Droppable, DefaultableBoolean.False );
        }
        #endregion

        #region AppStyleInfo

        protected override AppStyleInfo AppStyleInfo()
        {
            // Each role has null and 0 as its last two arguments. Only ControlVertical and
            // ControlHorizontal use PrimaryAppstyleRole, and every other role uses Ignore.
            RoleInfo[] roleInfos = new RoleInfo[]{
				new RoleInfo("ControlVertical",							RoleInfo.PrimaryAppstyleRole,	null, 0),
				new RoleInfo("ControlVerticalActive",					RoleInfo.Ignore,				null, 0),
				new RoleInfo("ControlVerticalDisabled",					RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuGroupVerticalRoot",					RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemVerticalRoot",					RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemVerticalIcon",					RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemVerticalRootLink",				RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemVerticalRootSelected",			RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemVerticalRootActive",				RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemVerticalRootHover",				RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemVerticalRootDisabled",			RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuGroupVertical",						RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemVertical",						RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemVerticalLink",					RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemVerticalParent",					RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemVerticalParentLink",				RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemVerticalSelected",				RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemVerticalActive",					RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemVerticalHover",					RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemVerticalDisabled",				RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemVerticalSeparator",				RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuScrollContainerVertical",				RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuScrollerRootTop",						RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuScrollerRootBottom",					RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuScrollerTop",							RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuScrollerBottom",						RoleInfo.Ignore,				null, 0),
				new RoleInfo("ControlHorizontal",						RoleInfo.PrimaryAppstyleRole,	null, 0),
				new RoleInfo("ControlHorizontalActive",					RoleInfo.Ignore,				null, 0),
				new RoleInfo("ControlHorizontalDisabled",				RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuGroupHorizontalRoot",					RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemHorizontalRoot",					RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemHorizontalIcon",					RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemHorizontalRootLink",				RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemHorizontalRootSelected",			RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemHorizontalRootActive",			RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemHorizontalRootHover",				RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemHorizontalRootDisabled",			RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuGroupHorizontal",						RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemHorizontal",						RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemHorizontalLink",					RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemHorizontalParent",				RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemHorizontalParentLink",			RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemHorizontalSelected",				RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemHorizontalActive",				RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemHorizontalHover",					RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemHorizontalDisabled",				RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuItemHorizontalSeparator",				RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuScrollContainerHorizontal",			RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuScrollerRootLeft",					RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuScrollerRootRight",					RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuScrollerLeft",						RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuScrollerRight",						RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuScrollButton",						RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuScrollIcon",							RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuScrollIconTop",						RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuScrollIconBottom",					RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuScrollIconLeft",						RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuScrollIconRight",						RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuScrollContainer",						RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuScrollContainerRootVertical",			RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuScrollContainerRootHorizontal",		RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuGroupScrollingVertical",				RoleInfo.Ignore,				null, 0),
				new RoleInfo("MenuGroupScrollingHorizontal",			RoleInfo.Ignore,				null, 0)};
			// Ties the role list to the WebDataMenu control name, the ig_datamenu.css file and the
			// igdm_ class prefix.
			return new AppStyleInfo("WebDataMenu", "ig_datamenu.css","igdm_", roleInfos );
		}
		#endregion
    }
}
