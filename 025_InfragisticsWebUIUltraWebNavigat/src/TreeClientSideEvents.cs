using System;
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;

using Infragistics.WebUI.Design;

namespace Infragistics.WebUI.UltraWebNavigator
{
	/// <summary>
	/// Collection of custom client events populated by <see cref="UltraWebTree"/> from &lt;NAVIGATOR &gt;.
	/// </summary>
	/// <remarks>
	/// <para class="body">For more information about client-side events see the Client
	/// Side Events topic in User's Guide.</para>
	/// </remarks>
	[Serializable()]
	public class TreeClientSideEvents : System.Web.UI.IStateManager
	{

		#region Event Attribute Constants
		// The editor fully qualified name has been abstracted out to 
		// keep it in one place.
		//
		private const string ClientSideEventEditor = 
			"Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";
		#endregion //Event Attribute Constants
		
		#region Private Members

		private bool _isTrackingViewState = false;
		private StateBag _viewState = null;
		
		#endregion //Private Members

		#region Constructor
		/// <summary>
		/// Collection of custom client events populated by <see cref="UltraWebTree"/> from &lt;NAVIGATOR &gt;.
		/// </summary>
		public TreeClientSideEvents() {}
		#endregion // Constructor
		
		#region 'Client' Event Handlers
		#region DragStart

		/// <summary>
		/// Called when dragging has started.  Allows the application to set the data transfer object.  
		/// This function must ultimately return dragObject.dragData = oNode.value; otherwise the drag action will be cancelled.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_DragStart")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("oTree, oNode, oDataTransfer, oEvent")]
		public string DragStart
		{
			get 
			{
				// A handler that has never been set reads as null, not as an empty string.
				object ctl = ViewState["DragStart"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			
			}
			// StateBag removes the entry when null is assigned, so setting null returns the
			// handler to the unset state.
			set {ViewState["DragStart"] = value;}
		}


		#endregion //DragStart

		#region Drag

		/// <summary>
		/// Called while dragging is in progress.  
		/// Allows the application to set the data transfer object and the effect to apply to this drag operation.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_Drag")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("oTree, oNode, oDataTransfer, oEvent")]
		public string Drag
		{
			get 
			{
				object ctl = ViewState["Drag"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			
			}
			set {ViewState["Drag"] = value;}
		}


		#endregion //Drag

		#region Drop

		/// <summary>
		/// Called to signal a valid drop.
		/// Allows the application to get the data transfer object and to modify the tree.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_Drop")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("oTree, oNode, oDataTransfer, oEvent")]
		public string Drop
		{
			get 
			{
				object ctl = ViewState["Drop"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			
			}
			set {ViewState["Drop"] = value;}
		}


		#endregion //Drop

		#region DragEnd
			
		/// <summary>
		/// Indicates the end of a drag action. 
		/// This function is called after the Drop or the DragLeave event depending on if the drag enters a valid content area or not.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_DragEnd")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("oTree, oNode, oDataTransfer, oEvent")]
		public string DragEnd
		{
			get 
			{
				object ctl = ViewState["DragEnd"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["DragEnd"] = value;}
		}


		#endregion //DragEnd

		#region DragEnter

		/// <summary>
		/// This function is called to signal the beginning of a drag over this object. 
		/// Use it to activate potential drop sites and/or do any initialization you might require at the start of a drag gesture.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_DragEnter")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("oTree, oNode, oDataTransfer, oEvent")]
		public string DragEnter
		{
			get 
			{
				object ctl = ViewState["DragEnter"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["DragEnter"] = value;}
		}


		#endregion //DragEnter

		#region DragLeave

		/// <summary>
		/// This function is called to signal that a drag operation has exited this object. 
		/// Use it to cleanup any drag enter or drag over customizations.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_DragLeave")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("oTree, oNode, oDataTransfer, oEvent")]
		public string DragLeave
		{
			get 
			{
				object ctl = ViewState["DragLeave"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["DragLeave"] = value;}
		}


		#endregion //DragLeave

		#region DragOver

		/// <summary>
		/// Called periodically while dragging until the mouse leaves this content area.  
		/// Allows the application to control the drag effect and pointer.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_DragOver")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("oTree, oNode, oDataTransfer, oEvent")]
		public string DragOver
		{
			get 
			{
				object ctl = ViewState["DragOver"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["DragOver"] = value;}
		}


		#endregion //DragOver

		#region AfterBeginNodeEdit

		/// <summary>
		/// Fires after the editing (in-place edit) mode of a node is initiated.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_AfterBeginNodeEdit")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("treeId, nodeId")]
		public string AfterBeginNodeEdit
		{
			get 
			{
				object ctl = ViewState["AfterBeginNodeEdit"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["AfterBeginNodeEdit"] = value;}
		}


		#endregion //AfterBeginNodeEdit

		#region AfterEndNodeEdit

		/// <summary>
		/// Fires after the editing (in-place edit) mode of a node is completed.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_AfterEndNodeEdit")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("treeId, nodeId")]
		public string AfterEndNodeEdit
		{
			get 
			{
				object ctl = ViewState["AfterEndNodeEdit"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["AfterEndNodeEdit"] = value;}
		}


		#endregion //AfterEndNodeEdit

		#region AfterNodeSelectionChange

		/// <summary>
		/// Fires after a new node is selected in the tree, or after node selection is removed.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_AfterNodeSelectionChange")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("treeId, nodeId")]
		public string AfterNodeSelectionChange
		{
			get 
			{
				object ctl = ViewState["AfterNodeSelectionChange"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["AfterNodeSelectionChange"] = value;}
		}


		#endregion //AfterNodeSelectionChange

		#region AfterNodeUpdate

		/// <summary>
		/// Fires after a node has been updated. 
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_AfterNodeUpdate")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("treeId, nodeId")]
		public string AfterNodeUpdate
		{
			get 
			{
				object ctl = ViewState["AfterNodeUpdate"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["AfterNodeUpdate"] = value;}
		}


		#endregion //AfterNodeUpdate

		#region BeforeBeginNodeEdit

		/// <summary>
		/// Receives event notification just prior to editing (in-place edit) the text in a node.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_BeforeBeginNodeEdit")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("treeId, nodeId")]
		public string BeforeBeginNodeEdit
		{
			get 
			{
				object ctl = ViewState["BeforeBeginNodeEdit"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["BeforeBeginNodeEdit"] = value;}
		}


		#endregion //BeforeBeginNodeEdit

		#region BeforeEndNodeEdit

		/// <summary>
		/// Fires after the cell is no longer in an editable state.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_BeforeEndNodeEdit")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("treeId, nodeId, newValue")]
		public string BeforeEndNodeEdit
		{
			get 
			{
				object ctl = ViewState["BeforeEndNodeEdit"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["BeforeEndNodeEdit"] = value;}
		}


		#endregion //BeforeEndNodeEdit

		#region BeforeNodeSelectionChange

		/// <summary>
		/// Fires immediately prior to a new node being selected in the tree or the selection
		/// being cleared.  Use this event to determine what node was or is going to be selected.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_BeforeNodeSelectionChange")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("treeId, oldNodeId, newNodeId")]
		public string BeforeNodeSelectionChange
		{
			get 
			{
				object ctl = ViewState["BeforeNodeSelectionChange"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["BeforeNodeSelectionChange"] = value;}
		}


		#endregion //BeforeNodeSelectionChange

		#region BeforeNodeUpdate

		/// <summary>
		/// Fires just before the node is to be persisted.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_BeforeNodeUpdate")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("treeId, nodeId, newValue")]
		public string BeforeNodeUpdate
		{
			get 
			{
				object ctl = ViewState["BeforeNodeUpdate"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["BeforeNodeUpdate"] = value;}
		}


		#endregion //BeforeNodeUpdate

		#region NodeChecked

		/// <summary>
		/// Occurs when a node is checked or unchecked.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_NodeChecked")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("treeId, nodeId, bChecked")]
		public string NodeChecked
		{
			get 
			{
				object ctl = ViewState["NodeChecked"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["NodeChecked"] = value;}
		}
		

		#endregion //NodeChecked

		#region EditKeyDown

		/// <summary>
		/// Fires when a node is in edit mode and a key is pressed.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_EditKeyDown")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("treeId, nodeId, keyCode")]
		public string EditKeyDown
		{
			get 
			{
				object ctl = ViewState["EditKeyDown"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["EditKeyDown"] = value;}
		}
		

		#endregion //EditKeyDown

		#region EditKeyUp

		/// <summary>
		/// Fires when a node is in edit mode and the user releases a depressed key.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_EditKeyUp")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("treeId, nodeId, keyCode")]
		public string EditKeyUp
		{
			get 
			{
				object ctl = ViewState["EditKeyUp"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["EditKeyUp"] = value;}
		}
		

		#endregion //EditKeyUp

		#region InitializeTree

		/// <summary>
		/// Fired when the tree has completed initializing itself.  
		/// Typically used to delay initialization of tree properties until the tree has completed. 
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_InitializeTree")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("treeId")]
		public string InitializeTree
		{
			get 
			{
				object ctl = ViewState["InitializeTree"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["InitializeTree"] = value;}
		}


		#endregion //InitializeTree

		#region KeyDown

		/// <summary>
		/// Fires when a key is pressed and a node has focus.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_KeyDown")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("treeId, keyCode")]
		public string KeyDown
		{
			get 
			{
				object ctl = ViewState["KeyDown"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["KeyDown"] = value;}
		}


		#endregion //KeyDown

		#region KeyUp

		/// <summary>
		/// Fires when the user releases a depressed key when a node has focus.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_KeyUp")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("treeId, keyCode")]
		public string KeyUp
		{
			get 
			{
				object ctl = ViewState["KeyUp"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["KeyUp"] = value;}
		}


		#endregion //KeyUp

		#region NodeClick

		/// <summary>
		/// Fires when the mouse button is clicked when the cursor is positioned over a node.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_NodeClick")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("treeId, nodeId, button")]
		public string NodeClick
		{
			get 
			{
				object ctl = ViewState["NodeClick"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["NodeClick"] = value;}
		}


		#endregion //NodeClick

		#region NodeCollapse

		/// <summary>
		/// Fires when a node is collapsed.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_NodeCollapse")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("treeId, nodeId")]
		public string NodeCollapse
		{
			get 
			{
				object ctl = ViewState["NodeCollapse"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["NodeCollapse"] = value;}
		}


		#endregion //NodeCollapse

		#region NodeExpand

		/// <summary>
		/// Fires when a node is expanded.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_NodeExpand")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("treeId, nodeId")]
		public string NodeExpand
		{
			get 
			{
				object ctl = ViewState["NodeExpand"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["NodeExpand"] = value;}
		}


		#endregion //NodeExpand

		#region DemandLoad Event

		/// <summary>
		/// Fires when the node is expanded and DemandLoadOnClick is True.
		/// </summary>
		/// <remarks>
		/// <para class="body">For more information about client-side events & the arguments 
		/// they receive please view the Client Events 
		/// topic in the User's Guide.</para>
		/// </remarks>
		[LocalizedDescription("LD_TreeClientSideEvents_P_DemandLoad")]
		[NotifyParentProperty(true)]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		[ClientSideEventArguments("treeId, nodeId")]
		public string DemandLoad
		{
			get 
			{
				object ctl = ViewState["DemandLoad"];
				if (ctl!=null) 
					return (string)ctl;
				return null;
			}
			set {ViewState["DemandLoad"] = value;}
		}


		#endregion //DemandLoad Event

		#endregion //'Client' Event Handlers

		/// <summary>
		/// Creates a text version of this object.
		/// </summary>
		public override string ToString()
		{
			// An empty string keeps the expandable object's value cell blank in a property grid.
			return "";
		}

		/// <summary>
		/// Resets the object to its default values and recursively on any family properties.
		/// </summary>
		public void Reset()
		{
			// Reset writes "" rather than null, so after a reset these entries exist in ViewState
			// and read back as "". DragStart, Drag, Drop, DragEnd, DragEnter, DragLeave and
			// DragOver are left untouched here.
			AfterBeginNodeEdit = "";
			AfterEndNodeEdit="";
			AfterNodeSelectionChange="";
			AfterNodeUpdate="";
			BeforeBeginNodeEdit="";
			BeforeEndNodeEdit="";
			BeforeNodeSelectionChange="";
			BeforeNodeUpdate="";
			NodeChecked="";
			EditKeyDown="";
			EditKeyUp="";
			InitializeTree="";
			KeyDown="";
			KeyUp="";
			NodeClick="";
			NodeCollapse="";
			NodeExpand="";
			DemandLoad="";
		}

		#region CopyFrom
		/// <summary>
		/// Copies the properties of the object passed in.
		/// </summary>
		/// <param name="passin">The TreeClientSideEvents object to be copied.</param>
		/// <returns>TreeClientSideEvents</returns>
		public TreeClientSideEvents CopyFrom(TreeClientSideEvents passin)
		{
			
			// Every listed property is copied, nulls included. An unset handler on the source
			// therefore clears the same handler here.
			this.AfterBeginNodeEdit = passin.AfterBeginNodeEdit;
			this.AfterEndNodeEdit = passin.AfterEndNodeEdit;
			this.AfterNodeSelectionChange = passin.AfterNodeSelectionChange;
			this.AfterNodeUpdate = passin.AfterNodeUpdate;
			this.BeforeBeginNodeEdit = passin.BeforeBeginNodeEdit;
			this.BeforeEndNodeEdit = passin.BeforeEndNodeEdit;
			this.BeforeNodeSelectionChange = passin.BeforeNodeSelectionChange;
			this.BeforeNodeUpdate = passin.BeforeNodeUpdate;
			this.NodeChecked = passin.NodeChecked;
			this.EditKeyDown = passin.EditKeyDown;
			this.EditKeyUp = passin.EditKeyUp;
			this.InitializeTree = passin.InitializeTree;
			this.KeyDown = passin.KeyDown;
			this.KeyUp = passin.KeyUp;
			this.NodeClick = passin.NodeClick;
			this.NodeCollapse = passin.NodeCollapse;
			this.NodeExpand = passin.NodeExpand;
			this.DemandLoad = passin.DemandLoad;
			
			// The argument is returned, not this instance.
			return passin;
		}
		#endregion

		#region CopyFromSerializable
		/// <summary>
		/// Copies the properties of the object passed in to the object that is serialized to viewstate.
		/// </summary>
		/// <param name="passin">The TreeClientSideEvents object to be copied.</param>
		/// <returns>The passed in TreeClientSideEvents object after the properties have been copied over to the object that will be serialized.</returns>
		internal TreeClientSideEvents CopyFromSerializable(TreeClientSideEvents passin)
		{
			// Only handlers that are set on the source are copied. A null on the source leaves the
			// existing value here unchanged, so this merges rather than replaces.
			if (passin.AfterBeginNodeEdit != null)
				this.AfterBeginNodeEdit = passin.AfterBeginNodeEdit;
			if (passin.AfterEndNodeEdit != null)
				this.AfterEndNodeEdit = passin.AfterEndNodeEdit;
			if (passin.AfterNodeSelectionChange != null)
				this.AfterNodeSelectionChange = passin.AfterNodeSelectionChange;
			if (passin.AfterNodeUpdate != null)
				this.AfterNodeUpdate = passin.AfterNodeUpdate;
			if (passin.BeforeBeginNodeEdit != null)
				this.BeforeBeginNodeEdit = passin.BeforeBeginNodeEdit;
			if (passin.BeforeEndNodeEdit != null)
				this.BeforeEndNodeEdit = passin.BeforeEndNodeEdit;
			if (passin.BeforeNodeSelectionChange != null)
				this.BeforeNodeSelectionChange = passin.BeforeNodeSelectionChange;
			if (passin.BeforeNodeUpdate != null)
				this.BeforeNodeUpdate = passin.BeforeNodeUpdate;
			if (passin.NodeChecked != null)
				this.NodeChecked = passin.NodeChecked;
			if (passin.EditKeyDown != null)
				this.EditKeyDown = passin.EditKeyDown;
			if (passin.EditKeyUp != null)
				this.EditKeyUp = passin.EditKeyUp;
			if (passin.InitializeTree != null)
				this.InitializeTree = passin.InitializeTree;
			if (passin.KeyDown != null)
				this.KeyDown = passin.KeyDown;
			if (passin.KeyUp != null)
				this.KeyUp = passin.KeyUp;
			if (passin.NodeClick != null)
				this.NodeClick = passin.NodeClick;
			if (passin.NodeCollapse != null)
				this.NodeCollapse = passin.NodeCollapse;
			if (passin.NodeExpand != null)
				this.NodeExpand = passin.NodeExpand;
			if (passin.DemandLoad != null)
				this.DemandLoad = passin.DemandLoad;
			
			// The argument is returned, not this instance.
			return passin;
		}
		#endregion

		#region Internal Implementation
		#region IStateManager interface implementation

		/// <summary>
		/// Returns the ViewState object for this control, if the object has not been previously
		/// created, then it is constructed and returned.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected StateBag ViewState
		{
			get 
			{
				// The bag is created on first use, so an object with no handlers set and no loaded
				// state carries no StateBag.
				if (this._viewState == null)
				{
					// Passing false makes the StateBag keys case-sensitive, so "KeyDown" and
					// "keydown" would be separate entries.
					this._viewState = new StateBag(false);
					// A bag created after TrackViewState was called must start tracking at once.
					// Without that, values set on it would be left out of the saved state.
					if (_isTrackingViewState == true )
					{
						((IStateManager)_viewState).TrackViewState();
					}

				}
				return _viewState;
			}
		}


		bool IStateManager.IsTrackingViewState
		{
			get { return this._isTrackingViewState; }
		}

		/// <summary>
		/// The ViewState property is used here rather than the field, so a bag is created to
		/// receive the loaded state.
		/// </summary>
		void IStateManager.LoadViewState(Object savedState)
		{
			((IStateManager)(this.ViewState)).LoadViewState(savedState);
		}

		Object IStateManager.SaveViewState()
		{
			// When no bag was ever created, nothing is saved and null is returned.
			if (this._viewState != null)
				return ((IStateManager)(this._viewState)).SaveViewState();
			else
				return null;
		}

		void IStateManager.TrackViewState()
		{
			// The flag is set even when no bag exists yet, so that a bag created later starts
			// tracking on creation.
			this._isTrackingViewState = true;
			if (this._viewState != null)
			{
				((IStateManager)(this._viewState)).TrackViewState();
			}
		}

		#endregion IStateManager interface implementation
		#endregion Internal Implementation

		
	}

}
