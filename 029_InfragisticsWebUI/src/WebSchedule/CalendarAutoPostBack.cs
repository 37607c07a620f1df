using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using Infragistics.WebUI.Design;

namespace Infragistics.WebUI.WebSchedule
{
	/// <summary>
	/// The CalendarAutoPostBack class. 
	/// This is a class with which to add AutoPostBack behavior to WebCalendar.
	/// </summary>
	/// <remarks>
	/// <p class="body">
	/// Use this class to set the ValueChanged (WebCalendar's value) or 
	/// VisibleMonthChanged (the currently visible month) to force a 
	/// server side postback back to the server when either property is set.
	/// </p>
	/// </remarks>
	public class CalendarAutoPostBack
	{
		/// <summary>
		/// These keys live in the owner calendar's own bag, shared with the calendar's other state,
		/// so they must not collide with keys the calendar uses.
		/// </summary>
		internal const string MonthChangedID	= "MonthID";
		internal const string ValueChangedID	= "ValueID";

		private WebCalendar owner; //The control that this AutoPostBack object belongs to.
 
		/// <summary>Constructor that takes in the WebCalendar that it belongs to as a parameter.</summary>
		/// <param name="owner">The WebCalendar this property belongs to.</param>
		public CalendarAutoPostBack( WebCalendar owner )
		{	
			// Every property reads the owner's bag, so a null owner would only fail later on first
			// access; rejecting it here fails early.
			if (owner == null)
				throw new System.ArgumentException("Null parameter in constructor of CalendarAutoPostBack is not allowed");
			
			this.owner = owner;
		}
 
		//Gets the underlying viewstate bag of the control.
		private StateBag ViewState 
		{
			get
			{
				return owner.GetBag();
			}
		}
 
		/// <summary>Gets or sets if ValueChanged events will cause a <i>postback</i>.</summary>
		/// <remarks>The WebCalendar's Value property that this AutoPostBack belongs to can be set on this property.</remarks>
		[ DefaultValue( false )
		, NotifyParentProperty( true )
		, LocalizedDescription("LD_CalendarAutoPostBack_ValueChanged")
		]
		public bool ValueChanged
		{
			get
			{
				object obj = ViewState[ ValueChangedID ];
				// A missing or non-bool entry reads as false, matching the declared default.
				return ( obj is bool ) ? ( bool ) obj : false;
			}

			set { ViewState[ ValueChangedID ] = value; }
		}

		/// <summary>Gets or sets if any changes in the visbile month will cause a <i>postback</i>.</summary>
		/// <remarks>The currently visible Month that this AutoPostBack belongs to can be set on this property.</remarks>
		[ NotifyParentProperty( true )
		, DefaultValue( false )
		, LocalizedDescription("LD_CalendarAutoPostBack_VisibleMonthChanged")
		] 
		public bool VisibleMonthChanged
		{
			get
			{
				object obj = ViewState[ MonthChangedID ];
				return ( obj is bool ) ? ( bool ) obj : false;
			}

			set { ViewState[ MonthChangedID ] = value; }
		}

		/// <summary>Returns the CalendarAutoPostBack in displayable format.</summary>
		/// <returns>A string that represents the CalendarAutoPostBack</returns>
		public override string ToString()
		{
			string toString = string.Empty;
			
			// Both flags set gives "VisibleMonthChanged, ValueChanged"; neither gives an empty
			// string.
			if ( VisibleMonthChanged )
				toString = "VisibleMonthChanged";
			
			if ( ValueChanged )
			{
				if ( toString.Length > 0 )
					toString += ", ";
				
				return toString + "ValueChanged";
			}
			
			return toString;
		}
		
		/// <summary>Resets the AutoPostBack behavior of the owner calendar.</summary>
		/// <remarks>Toggles both <b>VisibleMonthChanged</b> and <b>ValueChanged</b> properties to false.</remarks>
		public void Reset()
		{
			// Removing the keys rather than storing false keeps the defaults out of the saved page
			// state.
			if ( this.ViewState[ MonthChangedID ] != null )
				this.ViewState.Remove( MonthChangedID );
			
			if ( this.ViewState[ ValueChangedID ] != null )
				this.ViewState.Remove( ValueChangedID );
		}
		
		// verifies if consumer actually set an event
		internal bool HasData( )
		{
			return VisibleMonthChanged || ValueChanged;
		}
	}
}
