using System;
using System.Web.UI;
using System.Drawing.Design;
using System.ComponentModel;
using System.Web.UI.Design;


using Infragistics.Web.UI;
using Infragistics.Web.UI.Framework;



namespace Infragistics.Web.UI.LayoutControls
{
	/// <summary>
	/// Client-side events of the WebTab.
	/// </summary>
	public class TabClientEvents :Infragistics.Web.UI.Framework.ClientEventsBase
	{
		/// <summary>
		/// Intialize a new instance of the TabClientEvent class.
		/// </summary>
		protected internal TabClientEvents(WebTab owner, bool trackViewState)
			: base(owner, trackViewState)
		{
			// Registers this class's event names after the names the base class already holds, so
			// the position of each name must line up with its ID below. _namesLocal is a static
			// field initialized before any instance constructor runs, so it is already filled
			// here.
			this.AddNames( _namesLocal );
		}

		#region Constants

		// Local event names
		private const Int32
			MouseOverID							= 3,
			MouseOutID							= 4,
			MouseDownID							= 5,
			ScrollingID							= 6,
			ScrolledID							= 7,
			SelectedIndexChangingID				= 8,
			SelectedIndexChangedID				= 9,
			LoadedID							= 10,
			TabClosingID						= 11,
			TabClosedID							= 12,
			AjaxSubmittingID					= 13,
			AjaxSubmittedID						= 14,
			AjaxLoadedID						= 15,
			UrlSubmittingID						= 16,
			UrlSubmittedID						= 17,
			UrlLoadRequestID					= 18,
			UrlLoadedID							= 19,
			IndicatorShowID						= 20,
			IndicatorHideID						= 21,
			FocusID								= 22,
			BlurID								= 23,
			KeyDownID							= 24,
			ActiveTabChangeID					= 25,
			TabMovingStartID					= 26,
			TabMovingID							= 27,
			TabMovedID							= 28,
			TabMovingEndID						= 29,
			TabMovedEndID						= 30,
			TabAddingID							= 31,
			TabAddedID							= 32,
			TabAddAnimationEndedID				= 33,
			StartEditingID						= 34,
			EndEditingID						= 35

			;


		// NumberOfPropertiesLocal - the number of events declared in this class
		private const Int32	NumberOfPropertiesLocal	= EndEditingID - MouseOverID + 1;

		// NumberOfProperties - the total number of properties (for use in validating, here and in subclass)
		protected new const Int32 NumberOfProperties = MouseOverID + NumberOfPropertiesLocal;

		#endregion // Constants

		#region Private Members

		/// <summary>
		/// Holds the owner's flags after their first read, so the owner is not queried on every
		/// postback check.
		/// </summary>
		private TabAutoPostBackFlags _autoPostBack;

		#endregion // Private Members

		#region Events

		/// <summary>
		/// Client-side event that is fired when the mouse pointer moves over a tab.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_MouseOver")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabMouseEventArgs")]
		public string MouseOver
		{
			// The name stored under MouseOverID is returned as the client handler name. The
			// DefaultValue("") attribute marks an empty name as the default that needs no
			// serialization.
			get
			{
				return this.GetProperty( MouseOverID );
			}

			set
			{
				// Stored by index through the base class, which was built with the owner's
				// view-state tracking choice, so the handler name follows the base class's state
				// handling.
				this.SetProperty( MouseOverID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when the mouse pointer leaves a tab.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_MouseOut")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabMouseEventArgs")]
		public string MouseOut
		{
			get
			{
				return this.GetProperty( MouseOutID );
			}

			set
			{
				this.SetProperty( MouseOutID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when the left mouse button is pressed.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_MouseDown")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabMouseEventArgs")]
		public string MouseDown
		{
			get
			{
				return this.GetProperty( MouseDownID );
			}

			set
			{
				this.SetProperty( MouseDownID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when a tab starts scrolling.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_Scrolling")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabScrollingEventArgs")]
		public string Scrolling
		{
			get
			{
				return this.GetProperty( ScrollingID );
			}

			set
			{
				this.SetProperty( ScrollingID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when a tab finishes scrolling.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_Scrolled")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabScrolledEventArgs")]
		public string Scrolled
		{
			get
			{
				return this.GetProperty( ScrolledID );
			}

			set
			{
				this.SetProperty( ScrolledID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when a new tab begins being selected.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_SelectedIndexChanging")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabSelectedIndexChangingEventArgs")]
		public string SelectedIndexChanging
		{
			get
			{
				// The event fired before the selection changes. Its arguments are
				// TabSelectedIndexChangingEventArgs, and it never posts back because
				// PostBackAction has no case for it.
				return this.GetProperty( SelectedIndexChangingID );
			}

			set
			{
				this.SetProperty( SelectedIndexChangingID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when a new tab has been selected.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_SelectedIndexChanged")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabItemPostBackEventArgs")]
		public string SelectedIndexChanged
		{
			get
			{
				// This is one of the four events that can post back, controlled by the
				// SelectedIndexChanged flag on the owner.
				return this.GetProperty( SelectedIndexChangedID );
			}

			set
			{
				this.SetProperty( SelectedIndexChangedID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when the WebTab has finished loading.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_Loaded")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.EventArgs")]
		public string Loaded
		{
			get
			{
				return this.GetProperty( LoadedID );
			}

			set
			{
				this.SetProperty( LoadedID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when a tab item is beginning to close.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_TabClosing")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabItemCancelEventArgs")]
		public string TabClosing
		{
			get
			{
				// The arguments are TabItemCancelEventArgs. This is the client-side step before a
				// close, and PostBackAction gives it no postback.
				return this.GetProperty( TabClosingID );
			}

			set
			{
				this.SetProperty( TabClosingID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when a tab item has been closed.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_TabClosed")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabItemPostBackEventArgs")]
		public string TabClosed
		{
			get
			{
				// Can post back, controlled by the TabClosed flag on the owner.
				return this.GetProperty( TabClosedID );
			}

			set
			{
				this.SetProperty( TabClosedID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when an Ajax postback is submitted.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_AjaxSubmitting")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabItemCancelEventArgs")]
		public string AjaxSubmitting
		{
			get
			{
				return this.GetProperty( AjaxSubmittingID );
			}

			set
			{
				this.SetProperty( AjaxSubmittingID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when an Ajax postback has been submitted.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_AjaxSubmitted")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabItemEventArgs")]
		public string AjaxSubmitted
		{
			get
			{
				return this.GetProperty( AjaxSubmittedID );
			}

			set
			{
				this.SetProperty( AjaxSubmittedID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when Ajax content is loaded.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_AjaxLoaded")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabItemEventArgs")]
		public string AjaxLoaded
		{
			get
			{
				return this.GetProperty( AjaxLoadedID );
			}

			set
			{
				this.SetProperty( AjaxLoadedID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when an Ajax content is submitted.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_UrlSubmitting")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabItemCancelEventArgs")]
		public string UrlSubmitting
		{
			get
			{
				// Shares the pattern of the Ajax events: a cancelable "submitting" step followed
				// by a "submitted" step that uses TabItemEventArgs.
				return this.GetProperty( UrlSubmittingID );
			}

			set
			{
				this.SetProperty( UrlSubmittingID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when an Ajax content has been submitted.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_UrlSubmitted")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabItemEventArgs")]
		public string UrlSubmitted
		{
			get
			{
				return this.GetProperty( UrlSubmittedID );
			}

			set
			{
				this.SetProperty( UrlSubmittedID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when an Ajax content is about to load.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_UrlLoadRequest")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabItemEventArgs")]
		public string UrlLoadRequest
		{
			get
			{
				return this.GetProperty( UrlLoadRequestID );
			}

			set
			{
				this.SetProperty( UrlLoadRequestID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when an Ajax content has been loaded.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_UrlLoaded")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabItemEventArgs")]
		public string UrlLoaded
		{
			get
			{
				return this.GetProperty( UrlLoadedID );
			}

			set
			{
				this.SetProperty( UrlLoadedID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired before the Ajax loading indicator is shown for a tab.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_IndicatorShow")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabItemCancelEventArgs")]
		public string IndicatorShow
		{
			get
			{
				// The arguments are cancelable, matching the description that it fires before the
				// indicator is shown.
				return this.GetProperty( IndicatorShowID );
			}

			set
			{
				this.SetProperty( IndicatorShowID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired before the Ajax content indicator is hidden for a tab.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_IndicatorHide")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabItemCancelEventArgs")]
		public string IndicatorHide
		{
			get
			{
				return this.GetProperty( IndicatorHideID );
			}

			set
			{
				this.SetProperty( IndicatorHideID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when the WebTab control's element has received the focus.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_Focus")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.EventArgs")]
		public string Focus
		{
			get
			{
				return this.GetProperty( FocusID );
			}

			set
			{
				this.SetProperty( FocusID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when the WebTab control's element has lost the focus.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_Blur")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.EventArgs")]
		public string Blur
		{
			get
			{
				return this.GetProperty( BlurID );
			}

			set
			{
				this.SetProperty( BlurID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when a key is pressed.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_KeyDown")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabItemCancelEventArgs")]
		public string KeyDown
		{
			get
			{
				// Uses TabItemCancelEventArgs rather than a keyboard-specific argument type.
				return this.GetProperty( KeyDownID );
			}

			set
			{
				this.SetProperty( KeyDownID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when a new tab will be activated using keyboard navigation.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_ActiveTabChange")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabItemCancelEventArgs")]
		public string ActiveTabChange
		{
			get
			{
				// Fires for keyboard navigation before a new tab becomes active. The arguments are
				// cancelable.
				return this.GetProperty( ActiveTabChangeID );
			}

			set
			{
				this.SetProperty( ActiveTabChangeID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when a tab item is beginning to move.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_TabMovingStart")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabMovingEventArgs")]
		public string TabMovingStart
		{
			get
			{
				// The moving sequence runs through the IDs in order: TabMovingStart, TabMoving,
				// TabMoved, TabMovingEnd, then TabMovedEnd. Only TabMovedEnd can post back.
				return this.GetProperty( TabMovingStartID );
			}

			set
			{
				this.SetProperty( TabMovingStartID, value );
			}
		}
		
		/// <summary>
		/// Client-side event that is fired while a tab item is moving.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_TabMoving")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabMovingEventArgs")]
		public string TabMoving
		{
			get
			{
				return this.GetProperty( TabMovingID );
			}

			set
			{
				this.SetProperty( TabMovingID, value );
			}
		}
		
		/// <summary>
		/// Client-side event that is fired when a tab item has been moved.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_TabMoved")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabMovedEventArgs")]
		public string TabMoved
		{
			get
			{
				return this.GetProperty( TabMovedID );
			}

			set
			{
				this.SetProperty( TabMovedID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when a tab item is about to stop moving.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_TabMovingEnd")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabMovingEventArgs")]
		public string TabMovingEnd
		{
			get
			{
				return this.GetProperty( TabMovingEndID );
			}

			set
			{
				this.SetProperty( TabMovingEndID, value );
			}
		}
		/// <summary>
		/// Client-side event that is fired when a tab item has stopped moving.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_TabMovedEnd")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabItemPostBackEventArgs")]
		public string TabMovedEnd
		{
			get
			{
				// This is the only moving event that PostBackAction maps to a flag, and it reads
				// the TabMoved flag.
				return this.GetProperty( TabMovedEndID );
			}

			set
			{
				this.SetProperty( TabMovedEndID, value );
			}
		}



		/// <summary>
		/// Client-side event that is fired when a tab item is beginning to get added.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_TabAdding")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabItemCancelEventArgs")]
		public string TabAdding
		{
			get
			{
				// Cancelable step before a tab is added. It never posts back.
				return this.GetProperty( TabAddingID );
			}

			set
			{
				this.SetProperty( TabAddingID, value );
			}
		}

		/// <summary>
		/// Client-side event that is fired when a tab item has been added.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_TabAdded")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabItemPostBackEventArgs")]
		public string TabAdded
		{
			get
			{
				// Can post back, controlled by the TabAdded flag on the owner.
				return this.GetProperty( TabAddedID );
			}

			set
			{
				this.SetProperty( TabAddedID, value );
			}
		}
		/// <summary>
		/// Client-side event that is fired when a tab item is about to finish being added.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_TabAddAnimationEnded")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabItemEventArgs")]
		public string TabAddAnimationEnded
		{
			get
			{
				// Uses TabItemEventArgs, so it is not cancelable. It never posts back.
				return this.GetProperty( TabAddAnimationEndedID );
			}

			set
			{
				this.SetProperty( TabAddAnimationEndedID, value );
			}
		}

		
		/// <summary>
		/// Client-side event that is fired when an editor makes a tab editable.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_StartEditing")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabItemCancelEventArgs")]
        public string StartEditing
        {
            get
            {
				// Fires when editing starts. The arguments are cancelable.
				return this.GetProperty( StartEditingID );
            }

            set
            {
                this.SetProperty( StartEditingID, value );
            }
        }

		/// <summary>
		/// Client-side event that is fired when an editor or users attempts to finish the edit state on a tab.
		/// </summary>
		[LocalizedDescription("LD_TabClientEvents_P_EndEditing")]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebTab", "eventArgs", "Infragistics.Web.UI.TabItemEndEditingEventArgs")]
        public string EndEditing
        {
            get
            {
				// The only event whose arguments are TabItemEndEditingEventArgs. It has the
				// highest local ID, so NumberOfPropertiesLocal is computed from this one.
				return this.GetProperty( EndEditingID );
            }

            set
            {
                this.SetProperty( EndEditingID, value );
            }
        }

		#endregion // Events
		#region Properties

		#region Internal

		
		/// <summary>
		/// Filled lazily from the owning WebTab on first access. The constructor only accepts a
		/// WebTab as owner, which is what makes the cast valid. After the first read the same
		/// reference is returned, so assigning a different flags object on the owner later is not
		/// seen here.
		/// </summary>
		private TabAutoPostBackFlags AutoPostBackFlags
		{
			get 
			{ 
				// Only the first read reaches the owner; every later read returns the stored
				// reference.
				if (_autoPostBack == null )
				{
					_autoPostBack = ((WebTab)Owner).AutoPostBackFlags;
				}

				return _autoPostBack;
			}
		}

		#endregion // Internal

		#endregion // Properties

		#region Methods

		 #region Protected

        /// <summary>
        /// Given the indexOfClientEventName of the ClientEventsBase class, returns the AutoPostBackFlag. 
        /// </summary>
		protected override AutoPostBackFlag PostBackAction(int indexOfClientEventName)
		{
			// Decides, per event index, whether firing that client event also posts back to the
			// server. Only four events can post back, and each reads its own setting from the
			// owner's flags. Any other index falls through to Off, so adding an event here needs
			// both a case and a matching flag on TabAutoPostBackFlags.
			switch (indexOfClientEventName)
			{
				// The cases are matched by index, so they rely on the ID constants staying in step
				// with the registered names.
				case TabClientEvents.SelectedIndexChangedID:
					return this.AutoPostBackFlags.SelectedIndexChanged;
			
				case TabClientEvents.TabAddedID:
					return this.AutoPostBackFlags.TabAdded;

				// The end of a move is what triggers a postback, and it uses the TabMoved flag.
				// TabMovedID, TabMovingID, TabMovingStartID and TabMovingEndID never post back, so
				// the server sees one postback per completed move rather than one per step.
				case TabClientEvents.TabMovedEndID:
					return this.AutoPostBackFlags.TabMoved;

				// Only the "after" event of closing can post back. TabClosing, the cancelable one,
				// stays on the client.
				case TabClientEvents.TabClosedID:
					return this.AutoPostBackFlags.TabClosed;
			}
			// Covers every other event, including indexes owned by the base class. Those events
			// only run their client script.
			return AutoPostBackFlag.Off;

		}
        #endregion // Protected


		#region Private
				

		/// <summary>
		/// Order must match the ID constants: entry i belongs to ID 3 + i. For example, "MouseOver"
		/// is index 0 and ID 3, and "EndEditing" is index 32 and ID 35. The array has 33 entries,
		/// which equals NumberOfPropertiesLocal. Swapping two entries would attach handlers to the
		/// wrong client event without any compile error.
		/// </summary>
		private static string[] _namesLocal = 
		{
			"MouseOver",
			"MouseOut",
			"MouseDown",
			"Scrolling",
			"Scrolled",
			"SelectedIndexChanging",
			"SelectedIndexChanged",
			"Loaded",
			"TabClosing",
			"TabClosed",
			"AjaxSubmitting",
			"AjaxSubmitted",
			"AjaxLoaded",
			"UrlSubmitting",
			"UrlSubmitted",
			"UrlLoadRequest",
			"UrlLoaded",
			"IndicatorShow",
			"IndicatorHide",
			"Focus",
			"Blur",
			"KeyDown",
			"ActiveTabChange",
			"TabMovingStart",
			"TabMoving",
			"TabMoved",
			"TabMovingEnd",
			"TabMovedEnd",
			"TabAdding",
			"TabAdded",
			"TabAddAnimationEnded",
			"StartEditing",
            "EndEditing"
		};
		#endregion // Private
		#endregion // Methods
	}
}
