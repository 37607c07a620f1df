using System;
using System.Web;
using System.Web.UI;
using System.Drawing.Design;
using System.ComponentModel;
using System.Resources;
using Infragistics.WebUI.Design;


namespace Infragistics.WebUI.WebSchedule
{
	/// <summary>
	/// The CalendarClientSideEvents class. The CalendarClientSideEvents intercepts various client 
	/// side events and extends them using pre defined javascript functions.
	/// </summary>
	public class CalendarClientSideEvents : IStateManager
	{
		
		#region Private Variables
		/// <summary>
		/// Single-letter keys into the view state bag keep the saved page state small; each key
		/// must stay unique within this bag, and changing one drops values saved on earlier round
		/// trips.
		/// </summary>
		internal const string InitializeCalendarID	= "A";
		internal const string DateClickedID			= "B";
		internal const string MonthChangedID		= "C";
		internal const string MonthChangingID		= "D";
		internal const string ValueChangedID		= "E";
		internal const string ValueChangingID		= "F";
		internal const string RenderDayID			= "G";

		/// <summary>
		/// Assembly-qualified name of the design-time editor, given as a string so this assembly
		/// needs no compile-time reference to the design assembly.
		/// </summary>
		private const string ClientSideEventEditor	= "Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";

		// view state to save config into the viewstate of the requesting webpage
		internal bool isTrackingViewState;
		/// <summary>
		/// Created lazily by the ViewState property; stays null until a handler is read or set,
		/// which IsDataPossible and SaveViewState rely on.
		/// </summary>
		internal StateBag viewState;				//Stores the control's view state.
		#endregion //Private Variables
	
		#region Constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		public CalendarClientSideEvents() {}

		/// <summary>
		/// Creates new instance of the class.
		/// </summary>
		/// <param name="isTrack">Specify true to track view state, false otherwise.</param>
		internal CalendarClientSideEvents( bool isTrack )
		{
			// (2.c) complying with the IStateManager interface.. every aggregate object must comply..
			if ( isTrack )
				( ( IStateManager ) this ).TrackViewState();
		}

		#endregion Constructors

		#region Properties
		
		/// <summary>
		/// Gets or sets the InitializeCalendar Event.
		/// </summary>
		[ LocalizedDescription("LD_CalendarClientSideEvents_InitializeCalendar")
		, ClientSideEventArguments("oCalendar")
		, DefaultValue(""), NotifyParentProperty(true)
		, Editor( ClientSideEventEditor, typeof(UITypeEditor))
		]
		public string InitializeCalendar 
		{
			get
			{
				// Reading through ViewState creates the bag if it is absent, so even a getter
				// allocates state.
				object obj = ViewState[ InitializeCalendarID ];
				// Anything that is not a string, including a missing key, reads as empty, so
				// callers never see null.
				return ( obj is string ) ? ( string ) obj : string.Empty;
			}

			set { ViewState[ InitializeCalendarID ] = value; }
		}


		/// <summary>
		/// Gets or sets the DateClicked Event.
		/// </summary>
		[ LocalizedDescription( "LD_CalendarClientSideEvents_DateClicked" )
		, ClientSideEventArguments("oCalendar, oDate, oEvent")
		, DefaultValue(""), NotifyParentProperty(true)
		, Editor( ClientSideEventEditor, typeof(UITypeEditor))
		]
		public string DateClicked 
		{
			get
			{
				object obj = ViewState[ DateClickedID ];
				return ( obj is string ) ? ( string ) obj : string.Empty;
			}

			set { ViewState[ DateClickedID ] = value; }
		}

		/// <summary>
		/// Gets or sets the MonthChanged Event.
		/// </summary>
		[ LocalizedDescription("LD_CalendarClientSideEvents_MonthChanged")
		, ClientSideEventArguments("oCalendar, oDate, oEvent")
		, DefaultValue(""), NotifyParentProperty(true)
		, Editor( ClientSideEventEditor, typeof(UITypeEditor))
		]
		public string MonthChanged 
		{
			get
			{
				object obj = ViewState[ MonthChangedID ];
 
				return ( obj is string ) ? ( string ) obj : string.Empty;
			}

			set { ViewState[ MonthChangedID ] = value; }
		}

		/// <summary>
		/// Gets or sets the MonthChanging Event.
		/// </summary>
		[ LocalizedDescription("LD_CalendarClientSideEvents_MonthChanging")
		, ClientSideEventArguments("oCalendar, oDate, oEvent")
		, DefaultValue(""), NotifyParentProperty(true)
		, Editor( ClientSideEventEditor, typeof(UITypeEditor))
		]
		public string MonthChanging 
		{
			get
			{
				object obj = ViewState[ MonthChangingID ];
				return ( obj is string ) ? ( string ) obj : string.Empty;
			}

			set { ViewState[ MonthChangingID ] = value; }
		}

		/// <summary>
		/// Gets or sets the ValueChanged Event.
		/// </summary>
		[ LocalizedDescription("LD_CalendarClientSideEvents_ValueChanged")
		, ClientSideEventArguments("oCalendar, oDate, oEvent")
		, DefaultValue(""), NotifyParentProperty(true)
		, Editor( ClientSideEventEditor, typeof(UITypeEditor))
		]
		public string ValueChanged 
		{
			get
			{
				object obj = ViewState[ ValueChangedID ];
				return ( obj is string ) ? ( string ) obj : string.Empty;
			}

			set { ViewState[ ValueChangedID ] = value; }
		}

		/// <summary>
		/// Gets or sets the ValueChanging Event.
		/// </summary>
		[ LocalizedDescription("LD_CalendarClientSideEvents_ValueChanging")
		, ClientSideEventArguments("oCalendar, oDate, oEvent")
		, DefaultValue(""), NotifyParentProperty(true)
		, Editor( ClientSideEventEditor, typeof(UITypeEditor))
		]
		public string ValueChanging 
		{
			get
			{
				object obj = ViewState[ ValueChangingID ];
				return ( obj is string ) ? ( string ) obj : string.Empty;
			}

			set { ViewState[ ValueChangingID ] = value; }
		}

		/// <summary>
		/// Gets or sets the RenderDay Event.
		/// </summary>
		[ LocalizedDescription("LD_CalendarClientSideEvents_RenderDay")
		, ClientSideEventArguments("oCalendar, oDay, oEvent")
		, DefaultValue(""), NotifyParentProperty(true)
		, Editor( ClientSideEventEditor, typeof(UITypeEditor))
		]
		public string RenderDay 
		{
			get
			{
				object obj = ViewState[ RenderDayID ];
				return ( obj is string ) ? ( string ) obj : string.Empty;
			}

			set { ViewState[ RenderDayID ] = value; }
		}
		#endregion Properties

		#region Methods

		/// <summary>
		/// Returns a displayable string representation of the CalendarClientSideEvents.
		/// </summary>
		public override string ToString()
		{
			// Stays empty when no handler is set or the resource is missing, so the property grid
			// shows nothing instead of failing.
			string toString = string.Empty;

			// get the manifest string
			if ( HasData( ) )
			{
				try
				{
					toString = Design.SR.GetString( "ToString_HasData" );
				}
				catch( MissingManifestResourceException ) { }
			}

			return toString;
		}

		/// <summary>Resets the set of client side events.</summary>
		/// <remarks>Removes all client side events that were set.</remarks>
		public void Reset()
		{
			if ( this.viewState != null )
				this.viewState.Clear();
		}

		// verifies if consumer actually set an event
		internal bool HasData( )
		{
			// Checked first so an empty or absent bag answers false without the getters creating a
			// bag.
			if ( !IsDataPossible( this ) )
				return false;

			return InitializeCalendar.Length > 0 
				|| DateClicked.Length > 0 
				|| MonthChanged.Length > 0 
				|| MonthChanging.Length > 0 
				|| ValueChanged.Length > 0 
				|| ValueChanging.Length > 0 
				|| RenderDay.Length > 0;
		}

		/// <summary>Copies the client side events from the specified instance to the current instance.</summary>
		/// <param name="evts">instance of <b>CalendarClientSideEvents</b> that will be copied to the current instance</param>
		public void Copy( CalendarClientSideEvents evts )
		{
			// A null source, or one with no stored values, leaves this instance unchanged.
			if ( ! IsDataPossible( evts ) )
				return;

			// Only non-empty handlers are copied, so a blank in the source never clears a handler
			// already set here; this is a merge, not a replacement.
			string clientEvent = evts.InitializeCalendar;
			if ( clientEvent.Length > 0 )
				this.InitializeCalendar = clientEvent;

			clientEvent = evts.DateClicked;
			if ( clientEvent.Length > 0 )
				this.DateClicked = clientEvent;

			clientEvent = evts.MonthChanged;
			if ( clientEvent.Length > 0 )
				this.MonthChanged = clientEvent;

			clientEvent = evts.MonthChanging;
			if ( clientEvent.Length > 0 )
				this.MonthChanging = clientEvent;

			clientEvent = evts.ValueChanged;
			if ( clientEvent.Length > 0 )
				this.ValueChanged = clientEvent;

			clientEvent = evts.ValueChanging;
			if ( clientEvent.Length > 0 )
				this.ValueChanging = clientEvent;

			clientEvent = evts.RenderDay;
			if ( clientEvent.Length > 0 )
				this.RenderDay = clientEvent;
		}

		// Use this method before calling any method or property, which accesses 
		// the ViewState, instead of calling them directly. This is because
		// comparisons in ASP.NET 2.0 to the ViewState fail and even throw ArgumentNullExceptions
		// even before we check whether HasData() has returned true.
		internal static bool IsDataPossible(CalendarClientSideEvents evts)
		{
			// Count above zero means at least one key was stored, though its value may still be an
			// empty string, so HasData must still test lengths.
			return (evts != null && evts.viewState != null && evts.viewState.Count > 0);
		}

		#endregion Methods

		#region Internal Properties

		//Gets the underlying viewstate bag of the control.
		internal StateBag ViewState 
		{
			get
			{
				// A bag created after tracking has started must track too, or values set now would
				// be marked unchanged and lost on the next round trip.
				if (viewState == null)
				{
					// (2.a) Create a viewstate statebag for the new aggregate instance
					viewState = new StateBag(false);

					// (2.b) Make sure the new instance's viewstate is tracking if
					// the current object is tracking its viewstate changes.
					if (this.isTrackingViewState)
						((IStateManager)this.viewState).TrackViewState();

				}
				return viewState;
			}
		}
		#endregion Internal Properties

		#region IStateManager Members

		bool IStateManager.IsTrackingViewState 
		{ 
			get{ return isTrackingViewState; }
		}

		/// <summary>
		/// Goes through the ViewState property so a bag exists to load into even when nothing was
		/// set on this request.
		/// </summary>
		void IStateManager.LoadViewState(object savedState)
		{
			((IStateManager)this.ViewState).LoadViewState(savedState);
		}

		object IStateManager.SaveViewState()
		{
			// Returning null when no bag was ever created saves nothing to the page for unused
			// events.
			if ( viewState != null )
				return ( (IStateManager) viewState ).SaveViewState();

			return null;
		}

		void IStateManager.TrackViewState()
		{
			// The guard makes repeated calls harmless and avoids restarting tracking on the bag.
			if (isTrackingViewState == false)
			{
				isTrackingViewState = true;
				//If we have a statebag - then tell it to start tracking
				if (viewState != null)
					((IStateManager)viewState).TrackViewState();
			}

		}

		#endregion
	}
}
