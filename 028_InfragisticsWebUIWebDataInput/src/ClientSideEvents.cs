/*
 * Keeps the client-side script handler strings for an editor control in an ASP.NET StateBag, one
 * short case-sensitive key per event, so they take part in view state. Each property getter reads
 * its key and falls back to an empty string; each setter writes straight to the bag. The bag is
 * created lazily by ViewState. Tracking that was started through TrackViewState, before or after
 * the bag exists, is carried into it, so values set afterwards are marked dirty and saved. HasData
 * and Copy check IsDataPossible first, so an instance that never stored anything is not given a
 * bag just to be read. DesignerProxy.SR passes a resource lookup through to the namespace's
 * SR.GetString.
 */
namespace Infragistics.WebUI.WebDataInput 
{
	using System;
	using System.Web.UI.WebControls;
	using System.ComponentModel;
	using Infragistics.WebUI.Shared;
	using System.Web.UI;
	using Infragistics.WebUI.Design;

	public class ClientSideEvents : IStateManager
	{
		#region Static vars and constants

		// Property ID's
   		private const string InitializeID			= "A";
		/// <summary>
		/// These constants, like InitializeID above, are the StateBag keys; each property reads and
		/// writes only its own key, so two properties given the same letter would overwrite each
		/// other's handler.
		/// </summary>
		private const string CustomButtonPressID	= "B";
		private const string CustomButtonClickID	= "C";
		private const string BeforeValueChangeID	= "D";
		private const string ValueChangeID			= "E";
		private const string TextChangedID			= "F";
		private const string KeyDownID				= "G";
		private const string KeyPressID				= "H";
		private const string BlurID					= "K";
		private const string FocusID				= "L";
		private const string SpinID					= "M";
		private const string InvalidValueID			= "O";
		private const string MouseDownID			= "P";
		private const string MouseUpID				= "R";
		private const string MouseMoveID			= "S";
		private const string MouseOutID				= "T";

		/// <summary>
		/// Assembly-qualified type name handed to each Editor attribute below; the design-time
		/// editor type is resolved from this string, so it must match that type and assembly
		/// exactly.
		/// </summary>
		private const string ClientSideEventEditor	= "Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";
		#endregion // Static vars and constants

		#region Member Variables

		// The view state manager and "keeper of the data"
		private bool isTrackingViewState;
		/// <summary>
		/// Stays null until ViewState is first read; IsDataPossible, Reset and SaveViewState test
		/// this field directly so that they never create the bag themselves.
		/// </summary>
		private StateBag viewState;

		#endregion Member Variables

		#region Construction and Destruction
		/// <summary>
		/// Starts without tracking, so StateBag does not mark values set before TrackViewState as
		/// dirty, and SaveViewState leaves them out.
		/// </summary>
		public ClientSideEvents()
		{
		} // ClientSideEvents

		/// <summary>
		/// Lets the owner create an instance that is already tracking, so every handler assigned
		/// afterwards is marked dirty and saved with view state.
		/// </summary>
		internal ClientSideEvents( bool isTrack )
		{
			if ( isTrack )
			{
				((IStateManager)this).TrackViewState();
			}
		}
		#endregion // Construction and Destruction

		#region Public Properties

		[ClientSideEventArguments("oEdit, text")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_ClientSideEvents_Initialize")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string Initialize
		{
			get
			{
				object o = this.ViewState[InitializeID];
				// A missing key or a non-string value reads as an empty string, so callers such as
				// HasData can test Length without a null check; reading any property creates the
				// bag through ViewState.
				return o is string ? (string)o : string.Empty;
			}
			set
			{
				// Writes go straight to the bag through the indexer, so while tracking is on the
				// key is marked dirty; every other property below follows the same get and set
				// pattern with its own key.
				this.ViewState[InitializeID] = value;
			}
		}

		[ClientSideEventArguments("oEdit, oldValue, oEvent")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_ClientSideEvents_ValueChange")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string ValueChange
		{
			get
			{
				object o = this.ViewState[ValueChangeID];
				return o is string ? (string)o : string.Empty;
			}
			set
			{
				this.ViewState[ValueChangeID] = value;
			}
		}

		[ClientSideEventArguments("oEdit, newText, oEvent")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_ClientSideEvents_TextChanged")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string TextChanged
		{
			get
			{
				object o = this.ViewState[TextChangedID];
				return o is string ? (string)o : string.Empty;
			}
			set
			{
				this.ViewState[TextChangedID] = value;
			}
		}


		[ClientSideEventArguments("oEdit, fields, oEvent")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_ClientSideEvents_InvalidValue")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string InvalidValue
		{
			get
			{
				object o = this.ViewState[InvalidValueID];
				return o is string ? (string)o : string.Empty;
			}
			set
			{
				this.ViewState[InvalidValueID] = value;
			}
		}

		[ClientSideEventArguments("oEdit, text, oEvent")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_ClientSideEvents_CustomButtonPress")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string CustomButtonPress
		{
			get
			{
				object o = this.ViewState[CustomButtonPressID];
				return o is string ? (string)o : string.Empty;
			}
			set
			{
				this.ViewState[CustomButtonPressID] = value;
			}
		}

		[ClientSideEventArguments("oEdit, keyCode, oEvent")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_ClientSideEvents_KeyDown")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string KeyDown
		{
			get
			{
				object o = this.ViewState[KeyDownID];
				return o is string ? (string)o : string.Empty;
			}
			set
			{
				this.ViewState[KeyDownID] = value;
			}
		}

		[ClientSideEventArguments("oEdit, keyCode, oEvent")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_ClientSideEvents_KeyPress")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string KeyPress
		{
			get
			{
				object o = this.ViewState[KeyPressID];
				return o is string ? (string)o : string.Empty;
			}
			set
			{
				this.ViewState[KeyPressID] = value;
			}
		}

		[ClientSideEventArguments("oEdit, text, oEvent")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_ClientSideEvents_Focus")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string Focus
		{
			get
			{
				object o = this.ViewState[FocusID];
				return o is string ? (string)o : string.Empty;
			}
			set
			{
				this.ViewState[FocusID] = value;
			}
		}

		[ClientSideEventArguments("oEdit, text, oEvent")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_ClientSideEvents_Blur")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string Blur
		{
			get
			{
				object o = this.ViewState[BlurID];
				return o is string ? (string)o : string.Empty;
			}
			set
			{
				this.ViewState[BlurID] = value;
			}
		}

		[ClientSideEventArguments("oEdit, delta, oEvent")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_ClientSideEvents_Spin")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string Spin
		{
			get
			{
				object o = this.ViewState[SpinID];
				return o is string ? (string)o : string.Empty;
			}
			set
			{
				this.ViewState[SpinID] = value;
			}
		}

		[ClientSideEventArguments("oEdit, text, oEvent")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_ClientSideEvents_MouseDown")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string MouseDown
		{
			get
			{
				object o = this.ViewState[MouseDownID];
				return o is string ? (string)o : string.Empty;
			}
			set
			{
				this.ViewState[MouseDownID] = value;
			}
		}

		[ClientSideEventArguments("oEdit, text, oEvent")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_ClientSideEvents_MouseUp")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string MouseUp
		{
			get
			{
				object o = this.ViewState[MouseUpID];
				return o is string ? (string)o : string.Empty;
			}
			set
			{
				this.ViewState[MouseUpID] = value;
			}
		}

		[ClientSideEventArguments("oEdit, text, oEvent")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_ClientSideEvents_MouseMove")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string MouseMove
		{
			get
			{
				object o = this.ViewState[MouseMoveID];
				return o is string ? (string)o : string.Empty;
			}
			set
			{
				this.ViewState[MouseMoveID] = value;
			}
		}

		[ClientSideEventArguments("oEdit, text, oEvent")]
		[Editor(ClientSideEventEditor, typeof(System.Drawing.Design.UITypeEditor))]
		[LocalizedDescription("LD_ClientSideEvents_MouseOut")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string MouseOut
		{
			get
			{
				object o = this.ViewState[MouseOutID];
				return o is string ? (string)o : string.Empty;
			}
			set
			{
				this.ViewState[MouseOutID] = value;
			}
		}
		#endregion // Public Properties

		#region Public Methods

		/// <summary>
		/// Gives the localized "has data" text only when HasData is true, otherwise an empty
		/// string.
		/// </summary>
		public override string ToString()
		{
			string z = string.Empty;
			
			if (this.HasData())
			{
				try
				{
					// If the resource is missing, the exception is caught below and z stays empty,
					// so ToString never throws for that reason.
					z = SR.GetString("ToString_HasData");	
				}
				catch (System.Resources.MissingManifestResourceException) {}
			}
			return z;
		} // ToString

		/// <summary>
		/// Clears all stored client side event handlers.
		/// </summary>
		public void Reset()
		{
			// Clears the bag only if one exists and leaves the tracking flag unchanged, so
			// handlers set later are still tracked.
			if (this.viewState != null)
			{
				this.viewState.Clear();
			}
		} // Reset
		#endregion // Public Methods

		#region Internal Methods

		internal bool HasData()
		{
			// IsDataPossible short-circuits first, so a null bag or an empty bag gives false
			// without the getters creating a bag. Example: a bag holding only KeyDown = "f()"
			// passes the KeyDown test and returns true; a bag whose only entry is an empty string
			// or a non-string returns false, because those read back as empty.
			return IsDataPossible(this) && (
						this.Initialize.Length > 0		||
						this.InvalidValue.Length > 0	||
						this.TextChanged.Length > 0		||
						this.ValueChange.Length > 0		||
						this.CustomButtonPress.Length > 0||
						this.KeyDown.Length > 0			||
						this.Blur.Length > 0			||
						this.Focus.Length > 0			||
						this.KeyPress.Length > 0		||
						this.Spin.Length > 0			||
						this.MouseDown.Length > 0		||
						this.MouseMove.Length > 0		||
						this.MouseOut.Length > 0		||
						this.MouseUp.Length > 0
						);
		} // HasData


		/// <summary>
		/// Copies the event handlers of another instance.
		/// </summary>
		public void Copy( ClientSideEvents evts )
		{
			// Copies only when the source has a non-empty bag; otherwise this instance keeps its
			// current handlers instead of being cleared. Each value goes through the setter, so
			// empty handlers in the source are stored as empty strings here, and all copied keys
			// are marked dirty when tracking is on.
			if (ClientSideEvents.IsDataPossible(evts))
			{
				this.Initialize			= evts.Initialize;
				this.InvalidValue		= evts.InvalidValue;
				this.TextChanged		= evts.TextChanged;
				this.ValueChange		= evts.ValueChange;
				this.CustomButtonPress	= evts.CustomButtonPress;
				this.KeyPress			= evts.KeyPress;
				this.KeyDown			= evts.KeyDown;
				this.Blur				= evts.Blur;
				this.Focus				= evts.Focus;
				this.Spin				= evts.Spin;
				this.MouseDown			= evts.MouseDown;
				this.MouseMove			= evts.MouseMove;
				this.MouseOut			= evts.MouseOut;
				this.MouseUp			= evts.MouseUp;
			}
		} // Copy

		/// <summary>
		/// Static method to verify that an instance can possibly have data.
		/// </summary>
		internal static bool IsDataPossible( ClientSideEvents evts )
		{ 
			// A null instance, an instance with no bag yet, and an empty bag all give false; only
			// a bag with at least one entry gives true.
			return evts != null && evts.viewState != null && evts.viewState.Count > 0;
		}

		#endregion // Internal Methods

		#region Infrastructure

		internal StateBag ViewState
		{
			get
			{
				// Creating the bag on first access keeps instances that never store a handler free
				// of a bag.
				if (this.viewState == null)
				{
					// NOTE: The statebag needs to NOT ignore case so we can
					// use case sensitive statebag keys
					this.viewState = new StateBag(false);
					// If TrackViewState ran before the bag existed, only the flag was set, so
					// tracking is started on the new bag here; without this, values written later
					// would not be saved.
					if (this.isTrackingViewState) 
					{
						((IStateManager)this.viewState).TrackViewState();
					}
				}
				return this.viewState;
			}
		}

		#region IStateManager Implementation

		bool IStateManager.IsTrackingViewState
		{
			get
			{
				return this.isTrackingViewState;
			}
		}
		/// <summary>
		/// Goes through ViewState rather than the field, so a bag is created on demand before the
		/// saved state is loaded into it.
		/// </summary>
		void IStateManager.LoadViewState(object savedState)
		{
			((IStateManager)this.ViewState).LoadViewState(savedState);
		}
		object IStateManager.SaveViewState()
		{
			// With no bag there is nothing to save, and null is returned.
			if (this.viewState != null) 
			{
				return ((IStateManager)this.viewState).SaveViewState();
			}
			return null;
		}
		void IStateManager.TrackViewState()
		{
			// Repeated calls return early, so the bag's own TrackViewState is started from here at
			// most once.
			if (this.isTrackingViewState) 
			{
				return;
			}
			this.isTrackingViewState = true;
			// When there is no bag yet, only the flag is kept; the ViewState getter applies it
			// when it creates the bag.
			if (this.viewState != null) 
			{
				((IStateManager)this.viewState).TrackViewState();
			}
		}
		#endregion // IStateManager Implementation
		#endregion // Infrastructure
	} // ClientSideEvents

	#region DesignerProxy class

	#pragma warning disable 1591
	/// <summary>
	/// Hidden from the code editor and the property browser; its nested SR only passes GetString
	/// through unchanged to the namespace's SR.GetString.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]	
	public static class DesignerProxy
	{
		#region SR

		#pragma warning disable 1591
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]	
		public static class SR
		{
			#region GetString
			[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]	
			public static string GetString(string name)
			{
				return Infragistics.WebUI.WebDataInput.SR.GetString(name);
			}

			#endregion // GetString			
		}
		#pragma warning restore 1591
		#endregion // SR	
	}
	#pragma warning restore 1591

	#endregion // DesignerProxy class
} // Infragistics.WebUI.WebDataInput
