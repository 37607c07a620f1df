namespace Infragistics.WebUI.WebNavBar
{
	#region Using directives

	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using Infragistics.WebUI.Shared;
	using Infragistics.WebUI.UltraWebToolbar;
	using Infragistics.WebUI.UltraWebGrid;
	using Infragistics.WebUI.Design;
	#endregion // Using directives

	#region ClientSideEvents
	/// <summary>
	/// Encapsulates events hooked to client-side functions
	/// </summary>
	public class ClientSideEvents : IStateManager
	{
		//
		// Declare constants for the designer
		//
		private const string ClientSideEventEditor = "Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v9.1, Version=9.1.20091.1015, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";

		//
		// Declare class members
		//
		internal WebNavBar parent;
		/// <summary>
		/// Remembers that tracking was requested even while no local bag exists yet, so the
		/// ViewState getter can start tracking when it creates one.
		/// </summary>
		private bool isTrackingViewState = false;
		/// <summary>
		/// Stays null while an owning navigation bar supplies the state; it is also set back to
		/// null by Reset.
		/// </summary>
		StateBag			_viewState;

		//
		// Constructors
		//

		/// <summary>
		///	Constructor.
		/// </summary>
		public ClientSideEvents()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="parent">The navigation bar that owns these events.</param>
		internal ClientSideEvents(WebNavBar parent)
		{
			// With an owner set, all reads and writes go through the owner's view state.
			this.parent = parent;
		}

		//
		//				PUBLIC PROPERTIES
		//

		#region Click
		/// <summary>
		/// Gets or sets the name of the client-side function to call when the user clicks a NavBar button.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property specifies the name of the client-side function to call when the user clicks an 
		/// UltraWebNavBar button. The called function can access the properties of the NavBar, 
		/// the clicked NavBar button, and the element using the oNavBar, oButton, and oEvent arguments.</p>
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_P_Click")]
		[DefaultValue("")]
		[Editor(ClientSideEventEditor, typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[ClientSideEventArgumentsAttribute("oNavBar, oButton, oEvent")]
		public string Click
		{
			get
			{
				// Each property stores its function name under a key equal to its own name. An
				// unset entry reads back as null, so callers must handle null as well as the empty
				// string.
				object o = this.ViewState["Click"];
				// The cast assumes only strings are stored under these keys. Any other type put
				// there would throw InvalidCastException here.
				if (o != null)
					return (string)o;
				return null;
			}

			// The value goes into whichever bag ViewState resolves to: the owner's bag or the
			// local one.
			set { this.ViewState["Click"] = value; }
		}
		#endregion Click

		#region Initialize
		/// <summary>
		/// Gets or sets the name of the client-side function to call when an UltraWebNavBar is initialized.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property specifies the name of the client-side function to call when an UltraWebNavBar control is first loaded. 
		/// The called function can access the properties of the NavBar and the 
		/// element using the oNavBar and oEvent arguments.</p>
		/// <p class="body">Click here for an example that uses the <b>Initialize</b> event to set properties of an UltraWebNavBar control.</p>
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_P_Initialize")]
		[DefaultValue("")]
		[Editor(ClientSideEventEditor, typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[ClientSideEventArgumentsAttribute("oNavBar, oEvent")]
		public string Initialize
		{
			// Absent entries read as null. The key here matches the property name, as it does for
			// every function name below.
			get
			{
				object o = this.ViewState["Initialize"];
				if (o != null)
					return (string)o;
				return null;
			}

			set { this.ViewState["Initialize"] = value; }
		}
		#endregion Initialize
		
		#region MouseOver
		/// <summary>
		/// Gets or sets the name of the client-side function to call when the mouse pointer moves over an UltraWebNavBar button.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property specifies the name of the client-side function to call when the user moves the mouse pointer over 
		/// an UltraWebNavBar button. The called function can access the properties of the NavBar, 
		/// the clicked NavBar button, and the element using the oNavBar, oItem, and oEvent arguments. </p>
		/// <p class="body">Click here for an example that uses the <b>MouseOver</b> event to update a control when the mouse 
		/// pointer moves over an UltraWebNavBar control.
		/// </p>
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_P_MouseOver")]
		[DefaultValue("")]
		[Editor(ClientSideEventEditor, typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[ClientSideEventArgumentsAttribute("oNavBar, oItem, oEvent")]
		public string MouseOver
		{
			// Same storage rule as Click: the entry is stored under its property name and reads
			// null when absent.
			get
			{
				object o = this.ViewState["MouseOver"];
				if (o != null)
					return (string)o;
				return null;
			}

			set { this.ViewState["MouseOver"] = value; }
		}
		#endregion MouseOver

		#region MouseOut
		/// <summary>
		/// Gets or sets the name of the client-side function to call when the mouse pointer moves away from an UltraWebNavBar button.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property specifies the name of the client-side function to call when the user moves the mouse pointer away from 
		/// an UltraWebNavBar button. The called function can access the properties of the NavBar, 
		/// the clicked NavBar button, and the element using the oNavBar, oButton, and oEvent arguments.</p>
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_P_MouseOut")]
		[DefaultValue("")]
		[Editor(ClientSideEventEditor, typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[ClientSideEventArgumentsAttribute("oNavBar, oButton, oEvent")]
		public string MouseOut
		{
			get
			{
				object o = this.ViewState["MouseOut"];
				if (o != null)
					return (string)o;
				return null;
			}

			set { this.ViewState["MouseOut"] = value; }
		}
		#endregion MouseOut
		
		#region BeforeMoveToStart
		/// <summary>
		/// Gets or sets the name of the client-side function to call before an UltraWebNavBar moves to the first button.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property specifies the name of the client-side function to call before an UltraWebNavBar moves to the first NavBar button. 
		/// The called function can access the properties of the NavBar and the element using 
		/// the oNavBar, oButton, and oEvent arguments.</p>
		/// <p class="body">Click here for an example that shows how to use the <b>BeforeMoveToStart</b> event.</p>
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_P_BeforeMoveToStart")]
		[DefaultValue("")]
		[Editor(ClientSideEventEditor, typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[ClientSideEventArgumentsAttribute("oNavBar, oButton, oEvent")]
		public string BeforeMoveToStart
		{
			get
			{
				object o = this.ViewState["BeforeMoveToStart"];
				if (o != null)
					return (string)o;
				return null;
			}

			set { this.ViewState["BeforeMoveToStart"] = value; }
		}
		#endregion BeforeMoveToStart

		#region AfterMoveToStart
		/// <summary>
		/// Gets or sets the name of the client-side function to call after an UltraWebNavBar moves to the first button.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property specifies the name of the client-side function to call after an UltraWebNavBar moves to the first NavBar button. 
		/// The called function can access the properties of the NavBar and the element using 
		/// the oNavBar, oButton, and oEvent arguments.</p>
		/// <p class="body">Click here for an example that shows how to use the <b>AfterMoveToStart</b> event.</p>
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_P_AfterMoveToStart")]
		[DefaultValue("")]
		[Editor(ClientSideEventEditor, typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[ClientSideEventArgumentsAttribute("oNavBar, oButton, oEvent")]
		public string AfterMoveToStart
		{
			get
			{
				object o = this.ViewState["AfterMoveToStart"];
				if (o != null)
					return (string)o;
				return null;
			}

			set { this.ViewState["AfterMoveToStart"] = value; }
		}
		#endregion AfterMoveToStart

		#region BeforeMoveBackward
		/// <summary>
		/// Gets or sets the name of the client-side function to call before an UltraWebNavBar scrolls toward the first button.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property specifies the name of the client-side function to call before an UltraWebNavBar scrolls toward its first NavBar button. 
		/// The called function can access the properties of the NavBar and the element using 
		/// the oNavBar, oButton, and oEvent arguments.</p>
		/// <p class="body">Click here for an example that shows how to use the <b>BeforeMoveBackward</b> event.</p>
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_P_BeforeMoveBackward")]
		[DefaultValue("")]
		[Editor(ClientSideEventEditor, typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[ClientSideEventArgumentsAttribute("oNavBar, oButton, oEvent")]
		public string BeforeMoveBackward
		{
			get
			{
				object o = this.ViewState["BeforeMoveBackward"];
				if (o != null)
					return (string)o;
				return null;
			}

			set { this.ViewState["BeforeMoveBackward"] = value; }
		}
		#endregion BeforeMoveBackward

		#region AfterMoveBackward
		/// <summary>
		/// Gets or sets the name of the client-side function to call after an UltraWebNavBar scrolls toward the first button.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property specifies the name of the client-side function to call after an UltraWebNavBar scrolls toward its first NavBar button. 
		/// The called function can access the properties of the NavBar and the element using 
		/// the oNavBar, oButton, and oEvent arguments.</p>
		/// <p class="body">Click here for an example that shows how to use the <b>AfterMoveBackward</b> event.</p>
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_P_AfterMoveBackward")]
		[DefaultValue("")]
		[Editor(ClientSideEventEditor, typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[ClientSideEventArgumentsAttribute("oNavBar, oButton, oEvent")]
		public string AfterMoveBackward
		{
			get
			{
				object o = this.ViewState["AfterMoveBackward"];
				if (o != null)
					return (string)o;
				return null;
			}

			set { this.ViewState["AfterMoveBackward"] = value; }
		}
		#endregion AfterMoveBackward

		#region BeforeMovePrev
		/// <summary>
		/// Gets or sets the name of the client-side function to call before an UltraWebNavBar scrolls to the previous button.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property specifies the name of the client-side function to call before an UltraWebNavBar scrolls to the previous NavBar button. 
		/// The called function can access the properties of the NavBar and the element using 
		/// the oNavBar, oButton, and oEvent arguments.</p>
		/// <p class="body">Click here for an example that shows how to use the <b>BeforeMovePrev</b> event.</p>
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_P_BeforeMovePrev")]
		[DefaultValue("")]
        [Editor(ClientSideEventEditor, typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[ClientSideEventArgumentsAttribute("oNavBar, oButton, oEvent")]
		public string BeforeMovePrev
		{
			get
			{
				object o = this.ViewState["BeforeMovePrev"];
				if (o != null)
					return (string)o;
				return null;
			}

			set { this.ViewState["BeforeMovePrev"] = value; }
		}
		#endregion BeforeMovePrev

		#region AfterMovePrev
		/// <summary>
		/// Gets or sets the name of the client-side function to call after an UltraWebNavBar scrolls to the previous button.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property specifies the name of the client-side function to call after an UltraWebNavBar scrolls to the previous NavBar button. 
		/// The called function can access the properties of the NavBar and the element using 
		/// the oNavBar, oButton, and oEvent arguments.</p>
		/// <p class="body">Click here for an example that shows how to use the <b>AfterMovePrev</b> event.</p>
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_P_AfterMovePrev")]
		[DefaultValue("")]
        [Editor(ClientSideEventEditor, typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[ClientSideEventArgumentsAttribute("oNavBar, oButton, oEvent")]
		public string AfterMovePrev
		{
			get
			{
				object o = this.ViewState["AfterMovePrev"];
				if (o != null)
					return (string)o;
				return null;
			}

			set { this.ViewState["AfterMovePrev"] = value; }
		}
		#endregion AfterMovePrev

		#region BeforeMoveNext
		/// <summary>
		/// Gets or sets the name of the client-side function to call before an UltraWebNavBar scrolls to the next button.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property specifies the name of the client-side function to call before an UltraWebNavBar scrolls to the next NavBar button. 
		/// The called function can access the properties of the NavBar and the element using 
		/// the oNavBar, oButton, and oEvent arguments.</p>
		/// <p class="body">Click here for an example that shows how to use the <b>BeforeMoveNext</b> event.</p>
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_P_BeforeMoveNext")]
		[DefaultValue("")]
        [Editor(ClientSideEventEditor, typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[ClientSideEventArgumentsAttribute("oNavBar, oButton, oEvent")]
		public string BeforeMoveNext
		{
			get
			{
				object o = this.ViewState["BeforeMoveNext"];
				if (o != null)
					return (string)o;
				return null;
			}

			set { this.ViewState["BeforeMoveNext"] = value; }
		}
		#endregion BeforeMoveNext

		#region AfterMoveNext
		/// <summary>
		/// Gets or sets the name of the client-side function to call after an UltraWebNavBar scrolls to the next button.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property specifies the name of the client-side function to call after an UltraWebNavBar scrolls to the next NavBar button. 
		/// The called function can access the properties of the NavBar and the element using 
		/// the oNavBar, oButton, and oEvent arguments.</p>
		/// <p class="body">Click here for an example that shows how to use the <b>AfterMoveNext</b> event.</p>
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_P_AfterMoveNext")]
		[DefaultValue("")]
        [Editor(ClientSideEventEditor, typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[ClientSideEventArgumentsAttribute("oNavBar, oButton, oEvent")]
		public string AfterMoveNext
		{
			get
			{
				object o = this.ViewState["AfterMoveNext"];
				if (o != null)
					return (string)o;
				return null;
			}

			set { this.ViewState["AfterMoveNext"] = value; }
		}
		#endregion AfterMoveNext

		#region BeforeMoveForward
		/// <summary>
		/// Gets or sets the name of the client-side function to call before an UltraWebNavBar scrolls toward the last button.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property specifies the name of the client-side function to call before an UltraWebNavBar scrolls toward its last 
		/// NavBar button. The called function can access the properties of the NavBar and the 
		/// element using the oNavBar, oButton, and oEvent arguments.</p>
		/// <p class="body">Click here for an example that shows how to use the <b>BeforeMoveForward</b> event.</p>
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_P_BeforeMoveForward")]
		[DefaultValue("")]
        [Editor(ClientSideEventEditor, typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[ClientSideEventArgumentsAttribute("oNavBar, oButton, oEvent")]
		public string BeforeMoveForward
		{
			get
			{
				object o = this.ViewState["BeforeMoveForward"];
				if (o != null)
					return (string)o;
				return null;
			}

			set { this.ViewState["BeforeMoveForward"] = value; }
		}
		#endregion BeforeMoveForward

		#region AfterMoveForward
		/// <summary>
		/// Gets or sets the name of the client-side function to call after an UltraWebNavBar scrolls toward the last button.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property specifies the name of the client-side function to call after an UltraWebNavBar scrolls toward its last 
		/// NavBar button. The called function can access the properties of the NavBar and the 
		/// element using the oNavBar, oButton, and oEvent arguments.</p>
		/// <p class="body">Click here for an example that shows how to use the <b>AfterMoveForward</b> event.</p>
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_P_AfterMoveForward")]
		[DefaultValue("")]
        [Editor(ClientSideEventEditor, typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[ClientSideEventArgumentsAttribute("oNavBar, oButton, oEvent")]
		public string AfterMoveForward
		{
			get
			{
				object o = this.ViewState["AfterMoveForward"];
				if (o != null)
					return (string)o;
				return null;
			}

			set { this.ViewState["AfterMoveForward"] = value; }
		}
		#endregion AfterMoveForward

		#region BeforeMoveToEnd
		/// <summary>
		/// Gets or sets the name of the client-side function to call before an UltraWebNavBar moves to the last button.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property specifies the name of the client-side function to call before an UltraWebNavBar moves to its last NavBar button. 
		/// The called function can access the properties of the NavBar and the element using 
		/// the oNavBar, oButton, and oEvent arguments.</p>
		/// <p class="body">Click here for an example that shows how to use the <b>BeforeMoveToEnd</b> event.</p>
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_P_BeforeMoveToEnd")]
		[DefaultValue("")]
        [Editor(ClientSideEventEditor, typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[ClientSideEventArgumentsAttribute("oNavBar, oButton, oEvent")]
		public string BeforeMoveToEnd
		{
			get
			{
				object o = this.ViewState["BeforeMoveToEnd"];
				if (o != null)
					return (string)o;
				return null;
			}

			set { this.ViewState["BeforeMoveToEnd"] = value; }
		}
		#endregion BeforeMoveToEnd

		#region AfterMoveToEnd
		/// <summary>
		/// Gets or sets the name of the client-side function to call after an UltraWebNavBar moves to the last button.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property specifies the name of the client-side function to call after an UltraWebNavBar moves to its last NavBar button. 
		/// The called function can access the properties of the NavBar and the element using 
		/// the oNavBar, oButton, and oEvent arguments.</p>
		/// <p class="body">Click here for an example that shows how to use the <b>AfterMoveToEnd</b> event.</p>
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_P_AfterMoveToEnd")]
		[DefaultValue("")]
        [Editor(ClientSideEventEditor, typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[ClientSideEventArgumentsAttribute("oNavBar, oButton, oEvent")]
		public string AfterMoveToEnd
		{
			get
			{
				object o = this.ViewState["AfterMoveToEnd"];
				if (o != null)
					return (string)o;
				return null;
			}

			set { this.ViewState["AfterMoveToEnd"] = value; }
		}
		#endregion AfterMoveToEnd

		#region BeforeInsertRow
		/// <summary>
		/// Gets or sets the name of the client-side function to call before an UltraWebNavBar groups a new row.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property specifies the name of the client-side function to call before an UltraWebNavBar groups a new row of 
		/// NavBar buttons. The called function can access the properties of the NavBar and the 
		/// element using the oNavBar, oButton, and oEvent arguments.</p>
		/// <p class="body">Click here for an example that shows how to use the <b>BeforeInsertRow</b> event.</p>
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_P_BeforeInsertRow")]
		[DefaultValue("")]
		[Editor(ClientSideEventEditor, typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[ClientSideEventArgumentsAttribute("oNavBar, oButton, oEvent")]
		public string BeforeInsertRow
		{
			get
			{
				object o = this.ViewState["BeforeInsertRow"];
				if (o != null)
					return (string)o;
				return null;
			}

			set { this.ViewState["BeforeInsertRow"] = value; }
		}
		#endregion BeforeInsertRow

		#region AfterInsertRow
		/// <summary>
		/// Gets or sets the name of the client-side function to call after an UltraWebNavBar groups a new row.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property specifies the name of the client-side function to call after an UltraWebNavBar groups a new row of 
		/// NavBar buttons. The called function can access the properties of the NavBar and the 
		/// element using the oNavBar, oButton, and oEvent arguments.</p>
		/// <p class="body">Click here for an example that shows how to use the <b>AfterInsertRow</b> event.</p>
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_P_AfterInsertRow")]
		[DefaultValue("")]
		[Editor(ClientSideEventEditor, typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[ClientSideEventArgumentsAttribute("oNavBar, oButton, oEvent")]
		public string AfterInsertRow
		{
			get
			{
				object o = this.ViewState["AfterInsertRow"];
				if (o != null)
					return (string)o;
				return null;
			}

			set { this.ViewState["AfterInsertRow"] = value; }
		}
		#endregion AfterInsertRow
		
		#region BeforeDeleteRow
		/// <summary>
		/// Gets or sets the name of the client-side function to call before an UltraWebNavBar ungroups a row.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property specifies the name of the client-side function to call before an UltraWebNavBar ungroups a row of NavBar buttons. 
		/// The called function can access the properties of the NavBar and the element using the oNavBar, oButton, and oEvent arguments.</p>
		/// <p class="body">Click here for an example that shows how to use the <b>BeforeDeleteRow</b> event.</p>
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_P_BeforeDeleteRow")]
		[DefaultValue("")]
		[Editor(ClientSideEventEditor, typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[ClientSideEventArgumentsAttribute("oNavBar, oButton, oEvent")]
		public string BeforeDeleteRow
		{
			get
			{
				object o = this.ViewState["BeforeDeleteRow"];
				if (o != null)
					return (string)o;
				return null;
			}

			set { this.ViewState["BeforeDeleteRow"] = value; }
		}
		#endregion BeforeDeleteRow

		#region AfterDeleteRow
		/// <summary>
		/// Gets or sets the name of the client-side function to call after an UltraWebNavBar ungroups a row.
		/// </summary>
		/// <remarks>
		/// <p class="body">This property specifies the name of the client-side function to call after an UltraWebNavBar ungroups a row of NavBar buttons. 
		/// The called function can access the properties of the NavBar and the element using the oNavBar, oButton, and oEvent arguments.</p>
		/// <p class="body">Click here for an example that shows how to use the <b>AfterDeleteRow</b> event.</p>
		/// </remarks>
		[LocalizedDescription("LD_ClientSideEvents_P_AfterDeleteRow")]
		[DefaultValue("")]
		[Editor(ClientSideEventEditor, typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[ClientSideEventArgumentsAttribute("oNavBar, oButton, oEvent")]
		public string AfterDeleteRow
		{
			get
			{
				object o = this.ViewState["AfterDeleteRow"];
				if (o != null)
					return (string)o;
				return null;
			}

			set { this.ViewState["AfterDeleteRow"] = value; }
		}
		#endregion AfterDeleteRow

		//
		//					METHODS
		//

		/// <summary>Builds a string containing the current object definition.</summary>
		/// <returns>String containing Object definition</returns>
		public override string ToString()
		{
			// Always returns the empty string, whatever names are set.
			return "";
		}

		/// <summary>Resets to the default value(s)</summary>
		public void Reset()
		{
			// Dropping the local bag clears every stored name at once. The next access builds a
			// fresh, empty bag, and tracking is restored from isTrackingViewState. While an owner
			// supplies the state, this field is already null, so the owner's values are not
			// touched.
			_viewState = null;

		}
		
		/// <summary>Copies the given ClientSideEvents to another instance</summary>
		/// <param name="passin">Object to copy.</param>
		public ClientSideEvents CopyFrom(ClientSideEvents passin)
		{
			// Copying from itself returns at once. A null passin is not checked and throws
			// NullReferenceException on the next line.
			if(passin==this)
				return this;

			// Each copy goes through the property setters, so the values land in this instance's
			// resolved bag and are marked dirty if that bag is tracking.
			Click = passin.Click;
			Initialize = passin.Initialize;
			MouseOver= passin.MouseOver;
			MouseOut= passin.MouseOut;
			BeforeMoveToStart = passin.BeforeMoveToStart;
			AfterMoveToStart = passin.AfterMoveToStart;
			BeforeMoveBackward = passin.BeforeMoveBackward;
			AfterMoveBackward = passin.AfterMoveBackward;
			BeforeMovePrev = passin.BeforeMovePrev;
			AfterMovePrev = passin.AfterMovePrev;
			BeforeMoveNext = passin.BeforeMoveNext;
			AfterMoveNext = passin.AfterMoveNext;
			BeforeMoveForward = passin.BeforeMoveForward;
			AfterMoveForward = passin.AfterMoveForward;
			BeforeMoveToEnd = passin.BeforeMoveToEnd;
			AfterMoveToEnd = passin.AfterMoveToEnd;
			BeforeInsertRow = passin.BeforeInsertRow;
			AfterInsertRow = passin.AfterInsertRow;
			BeforeDeleteRow = passin.BeforeDeleteRow;
			AfterDeleteRow = passin.AfterDeleteRow;
			
			// Returns this instance so calls can be chained.
			return this;
		}

		//
		//				PROTECTED PROPERTIES
		//

		/// <summary>
		/// Gets or sets whether the view state is being tracked.
		/// </summary>
		protected bool IsTrackingViewState
		{
			// Reflects only the flag set by TrackViewState or by this setter. It does not check
			// whether a bag exists or is tracking.
			get
			{
				return this.isTrackingViewState;
			}

			// Setting this to false does not stop tracking on a bag that already tracks. It only
			// affects bags created afterwards.
			set { this.isTrackingViewState = value; }
		}

		/// <summary>
		/// Gets the view state.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),	Browsable(false)] 
		protected StateBag ViewState
		{
			// With no owning navigation bar, the bag is created lazily on first access and kept in
			// _viewState. With an owner, nothing is cached here: every access returns the owner's
			// GetVS() bag, so these names are stored in the owner's state and _viewState stays
			// null.
			get
			{
				if (_viewState == null)
				{
					// The branch is decided on every access until a local bag exists. Setting
					// parent after a local bag was created has no effect, because the cached bag
					// is returned first.
					if (this.parent == null)
					{
						// The false argument makes key lookups case-sensitive, so "Click" and
						// "click" would be separate entries.
						_viewState = new StateBag(false);
						// If TrackViewState ran before this bag existed, tracking is started now.
						// Without this, values set later would not be marked dirty and
						// SaveViewState would leave them out.
						if (this.IsTrackingViewState)
							((IStateManager)_viewState).TrackViewState();
					}
					else
						return this.parent.GetVS();
				}

				// Only reached when a local bag exists, either created above or on an earlier
				// call.
				return _viewState;
			}
		}

		/// <summary>
		/// Marks every key in the local bag dirty so SaveViewState includes all of them, including
		/// values set before tracking began. Nothing happens when the bag is null, which is always
		/// the case while an owner supplies the state.
		/// </summary>
		internal void SetDirty()
		{
			
			// With no local bag there is nothing to mark, so the method returns without effect.
			if (this._viewState != null)
			{
				// Only keys already in the bag are marked. Entries added after this call are
				// marked only if tracking is on by then.
				ICollection keys=this._viewState.Keys;

				// Every existing key is marked dirty, whether or not its value has changed.
				foreach(string key in keys)
					_viewState.SetItemDirty(key, true);
			}
		}


		//==============================================================================
		#region IStateManager Interface Members
		//------------------------------------------------------------------------------
		bool System.Web.UI.IStateManager.IsTrackingViewState
		{
			// Exposes the same flag through the interface. Page framework code reads it to decide
			// whether to call TrackViewState.
			get { return IsTrackingViewState; }
		}

		/// <summary>
		/// A null savedState is ignored and leaves current values as they are. Otherwise the state
		/// is loaded through the ViewState property, so with an owner it goes into the owner's bag,
		/// and without one a local bag is created first.
		/// </summary>
		void System.Web.UI.IStateManager.LoadViewState(object savedState)
		{
			// The null check lets a page with no saved entries for this object skip creating a
			// bag.
			if(savedState!=null)
			{
				((IStateManager)ViewState).LoadViewState( savedState );
			}
		}

		/// <summary>
		/// Returns only what the local bag records as changed since tracking began. It returns null
		/// when no local bag exists, including whenever the owner's bag holds the values; those are
		/// then saved by the owner.
		/// </summary>
		object System.Web.UI.IStateManager.SaveViewState()
		{
			object asmsm = null;

			// A local bag is read only if one exists; a missing bag is never created just to save.
			if ( _viewState != null )
			{
				// A tracked bag with no dirty entries can also yield null here.
				asmsm = ((IStateManager)_viewState).SaveViewState();
				return asmsm;
			}

			return null;
		}

		/// <summary>
		/// The flag is set before touching the bag so that a bag created later by the ViewState
		/// getter also starts tracking.
		/// </summary>
		void System.Web.UI.IStateManager.TrackViewState()
		{
			IsTrackingViewState = true;
			// If no bag exists yet, tracking is deferred until the getter creates one.
			if ( _viewState != null )
			{
				((IStateManager)_viewState).TrackViewState();
			}
		}

		//------------------------------------------------------------------------------
		#endregion   IStateManager Interface Members
		//==============================================================================
	}
	#endregion // ClientSideEvents
}
