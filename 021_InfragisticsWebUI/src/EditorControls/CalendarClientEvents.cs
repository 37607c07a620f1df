using System;

using System.ComponentModel;

using Infragistics.Web.UI.Framework;


namespace Infragistics.Web.UI.EditorControls
{
	/// <summary>
	/// Class that holds the client events of the <see cref="WebMonthCalendar"/>
	/// </summary>
	public class CalendarClientEvents : ClientEventsBase
	{

		#region Private Variables

		/// <summary>
		/// The IDs run from 3 to 18 without gaps, sixteen values, matching NumberOfPropertiesLocal
		/// and the sixteen entries of _namesLocal. Indices 0 to 2 are left to the base class.
		/// </summary>
		private const int VisibleMonthChangingID = 3;
		private const int VisibleMonthChangedID = 4;
		private const int SelectionChangingID = 5;
		private const int SelectionChangedID = 6;
		private const int RenderDayID = 7;
		private const int MouseDownID = 8;
		private const int MouseOverID = 9;
		private const int MouseOutID = 10;
		private const int KeyDownID = 11;
		private const int FocusID = 12;
		private const int BlurID = 13;
		private const int ListOpeningID = 14;
		private const int ListOpenedID = 15;
		private const int ListClosingID = 16;
		private const int ListClosedID = 17;
		private const int ListAnimationStoppedID = 18;
		/// <summary>
		/// Must equal both the count of ID constants above and the length of _namesLocal. Add an
		/// event here, there and in NumberOfProperties together.
		/// </summary>
		private const int NumberOfPropertiesLocal = 16;

		/// <summary>
		/// Number of properties that we have (not total number of stored properties)
		/// Number of our properties + Number of base class properties
		/// </summary>
		protected const int NumberOfProperties = 19;
		
		#endregion // Private Variables
		
		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="owner">Owner of the properties</param>
		/// <param name="trackViewState">Indicates whether the class should track view state</param>
		protected internal CalendarClientEvents( WebMonthCalendar owner, bool trackViewState ) : base( owner, trackViewState ) 
		{
			// Add the events to the collection
			this.AddNames( _namesLocal );
		} //Constructor
		
		#endregion // Constructor

		#region Public Properties

		/// <summary>
		/// Name of the client function of the VisibleMonthChanging event
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_VisibleMonthChanging")]
		[DefaultValue("")]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.VisibleMonthChangingEventArgs")]
		[NotifyParentPropertyAttribute(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		public string VisibleMonthChanging
		{
			get
			{
				// Each accessor passes its own ID constant. Copying a property and forgetting to
				// change the constant makes two properties share one stored value.
				return base.GetProperty(VisibleMonthChangingID);
			}
			set
			{
				// The value is the name of a browser-side function, not script code. The declared
				// default is the empty string.
				base.SetProperty(VisibleMonthChangingID, value);
			}
		}

		/// <summary>
		/// Name of the client function of the VisibleMonthChanged event
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_VisibleMonthChanged")]
		[DefaultValue("")]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.VisibleMonthChangedEventArgs")]
		[NotifyParentPropertyAttribute(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		public string VisibleMonthChanged
		{
			get
			{
				return base.GetProperty(VisibleMonthChangedID);
			}
			set
			{
				base.SetProperty(VisibleMonthChangedID, value);
			}
		}

		/// <summary>
		/// Name of the client function of the SelectionChanging event
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_SelectionChanging")]
		[DefaultValue("")]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.CalendarSelectionChangingEventArgs")]
		[NotifyParentPropertyAttribute(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		public string SelectionChanging
		{
			get
			{
				return base.GetProperty(SelectionChangingID);
			}
			set
			{
				base.SetProperty(SelectionChangingID, value);
			}
		}

		/// <summary>
		/// Name of the client function of the SelectionChanged event
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_SelectionChanged")]
		[DefaultValue("")]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.CalendarSelectionChangedEventArgs")]
		[NotifyParentPropertyAttribute(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		public string SelectionChanged
		{
			get
			{
				return base.GetProperty(SelectionChangedID);
			}
			set
			{
				base.SetProperty(SelectionChangedID, value);
			}
		}

		/// <summary>
		/// Name of the client function of the RenderDay event
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_RenderDay")]
		[DefaultValue("")]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.CalendarRenderDayEventArgs")]
		[NotifyParentPropertyAttribute(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		public string RenderDay
		{
			get
			{
				// RenderDay has its own ID, 7. It does not affect postback, because PostBackAction
				// only maps SelectionChanged and VisibleMonthChanged.
				return base.GetProperty(RenderDayID);
			}
			set
			{
				base.SetProperty(RenderDayID, value);
			}
		}

		/// <summary>
		/// Name of the client function of the onmousedown event.
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_MouseDown")]
		[DefaultValue("")]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.CancelEventArgs")]
		[NotifyParentPropertyAttribute(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		public string MouseDown
		{
			get
			{
				// MouseDown and KeyDown declare CancelEventArgs for their client handler. The
				// mouse-over, mouse-out, focus and blur events declare plain EventArgs.
				return base.GetProperty(MouseDownID);
			}
			set
			{
				base.SetProperty(MouseDownID, value);
			}
		}

		/// <summary>
		/// Name of the client function of the onmouseover event.
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_MouseOver")]
		[DefaultValue("")]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.EventArgs")]
		[NotifyParentPropertyAttribute(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		public string MouseOver
		{
			get
			{
				return base.GetProperty(MouseOverID);
			}
			set
			{
				base.SetProperty(MouseOverID, value);
			}
		}

		/// <summary>
		/// Name of the client function of the onmouseout event.
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_MouseOut")]
		[DefaultValue("")]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.EventArgs")]
		[NotifyParentPropertyAttribute(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		public string MouseOut
		{
			get
			{
				return base.GetProperty(MouseOutID);
			}
			set
			{
				base.SetProperty(MouseOutID, value);
			}
		}

		/// <summary>
		/// Name of the client function of the OnKeyDown event.
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_KeyDown")]
		[DefaultValue("")]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.CancelEventArgs")]
		[NotifyParentPropertyAttribute(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		public string KeyDown
		{
			get
			{
				return base.GetProperty(KeyDownID);
			}
			set
			{
				base.SetProperty(KeyDownID, value);
			}
		}

		/// <summary>
		/// Name of the client function of the onFocus event
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_Focus")]
		[DefaultValue("")]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.EventArgs")]
		[NotifyParentPropertyAttribute(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		public string Focus
		{
			get
			{
				return base.GetProperty(FocusID);
			}
			set
			{
				base.SetProperty(FocusID, value);
			}
		}

		/// <summary>
		/// Name of the client function of the onBlur event
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_Blur")]
		[DefaultValue("")]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.EventArgs")]
		[NotifyParentPropertyAttribute(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		public string Blur
		{
			get
			{
				return base.GetProperty(BlurID);
			}
			set
			{
				base.SetProperty(BlurID, value);
			}
		}

		/// <summary>
		/// Name of the client function of the ListOpening event
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_ListOpening")]
		[DefaultValue("")]		
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.CalendarListOpeningEventArgs")]
		[NotifyParentPropertyAttribute(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
				typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		public string ListOpening
		{
			get
			{
				return base.GetProperty(ListOpeningID);
			}
			set
			{
				base.SetProperty(ListOpeningID, value);
			}
		}

		/// <summary>
		/// Name of the client function of the ListOpened event
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_ListOpened")]
		[DefaultValue("")]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.CalendarListOpenedEventArgs")]
		[NotifyParentPropertyAttribute(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		public string ListOpened
		{
			get
			{
				return base.GetProperty(ListOpenedID);
			}
			set
			{
				base.SetProperty(ListOpenedID, value);
			}
		}

		/// <summary>
		/// Name of the client function of the ListClosing event
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_ListClosing")]
		[DefaultValue("")]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.CalendarListCloseEventArgs")]
		[NotifyParentPropertyAttribute(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		public string ListClosing
		{
			get
			{
				// ListClosing and ListClosed both declare CalendarListCloseEventArgs as their
				// client argument type.
				return base.GetProperty(ListClosingID);
			}
			set
			{
				base.SetProperty(ListClosingID, value);
			}
		}

		/// <summary>
		/// Name of the client function of the ListClosed event
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_ListClosed")]
		[DefaultValue("")]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.CalendarListCloseEventArgs")]
		[NotifyParentPropertyAttribute(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]		
		[SwitchToDesignView(true)]
		public string ListClosed
		{
			get
			{
				return base.GetProperty(ListClosedID);
			}
			set
			{
				base.SetProperty(ListClosedID, value);
			}
		}

		/// <summary>
		/// Name of the client function of the ListAnimationStopped event
		/// </summary>
		[LocalizedDescription("LD_CalendarClientEvents_ListAnimationStopped")]
		[DefaultValue("")]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebMonthCalendar", "eventArgs", "Infragistics.Web.UI.CalendarListAnimationStoppedEventArgs")]
		[NotifyParentPropertyAttribute(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb",
			typeof(System.Drawing.Design.UITypeEditor))]
		[SwitchToDesignView(true)]
		public string ListAnimationStopped
		{
			get
			{
				return base.GetProperty(ListAnimationStoppedID);
			}
			set
			{
				base.SetProperty(ListAnimationStoppedID, value);
			}
		}

		#endregion // Public Properties

		/// <summary>
		/// Returns appropriate PostBack action based on the clientEvent property index.
		/// </summary>
		/// <param name="indexOfClientEventName">Index of the clientEventName if the collection is already created. -1 if it is not yet created or it is not a member of the collection</param>
		/// <returns>PostBack action value.</returns>
		protected override AutoPostBackFlag PostBackAction( int indexOfClientEventName )
		{
			// The switch compares against the same ID constants the properties use. If an ID is
			// renumbered, the postback mapping follows it automatically.
			switch ( indexOfClientEventName )
			{
				// Only the two "Changed" events can trigger a postback. Their flags come from the
				// owner's AutoPostBackFlags, so they are configured on the calendar rather than
				// here.
				case SelectionChangedID:
					// The cast relies on Owner being the WebMonthCalendar passed to the
					// constructor. It would throw if the base class held some other owner type.
					return ((WebMonthCalendar)this.Owner).AutoPostBackFlags.SelectionChanged;
				case VisibleMonthChangedID:
					return ((WebMonthCalendar)this.Owner).AutoPostBackFlags.VisibleMonthChanged;
				// This branch covers every other event, the "Changing" events and an index of -1.
				// They never post back from this class.
				default:
					return AutoPostBackFlag.Off;
			}
		} //PostBackAction

		#region Private Variables

		/// <summary>
		/// Entry k names the event whose ID is k + 3. Keep this order in step with the ID
		/// constants, or a client handler will attach to the wrong event.
		/// </summary>
		private static string[] _namesLocal = new string[] { "VisibleMonthChanging",	"VisibleMonthChanged", 
			"SelectionChanging", "SelectionChanged", "RenderDay", "MouseDown", "MouseOver", "MouseOut", 
			"KeyDown", "Focus", "Blur", "ListOpening", "ListOpened", "ListClosing", "ListClosed", "ListAnimationStopped" };

		#endregion		
	}

	// CalendarClientEvents Class

}
