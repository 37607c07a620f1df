/*
 * Holds the client-side script handler text for seven calendar view events as string properties.
 * Each property reads and writes through the base class's GetValue and SetValue, keyed by the name
 * at a fixed index in the shared static clientNames array. GetClientEventNameList returns that
 * same array to the base class, so the keys used for storage and the names it reports match in
 * content and order.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Infragistics.WebUI.Shared;
using Infragistics.WebUI.WebControls;
using Infragistics.WebUI.Design;


namespace Infragistics.WebUI.WebSchedule
{
	#region WebCalendarViewClientEvents
	/// <summary>
	/// Client-Side Event Handlers for WebControl.
	/// </summary>
	public class WebCalendarViewClientEvents : SmartClientEvents 
	{
		/// <summary>
		/// Passes the owner and view-state flag straight to the base class; the only other data
		/// this type has is the static name table.
		/// </summary>
		internal WebCalendarViewClientEvents(object owner, bool trackViewState) : base(owner, trackViewState)
		{		
		}

		/// <summary>
		/// Each property reads this array by position, so Initialize uses 0 and MouseUp uses 6;
		/// inserting or reordering a name changes which key every later property reads and writes.
		/// </summary>
		private static readonly string[] clientNames = new string[] { "initialize", "navigate", "renderday", 
																		"click" ,
																		"dblclick" ,
																		"mousedown" ,
																		"mouseup" };

		/// <summary>
		/// DefaultValue("") matches the String.Empty fallback the getter passes to GetValue, so an
		/// unset handler and an empty one compare equal to the default.
		/// </summary>
		[ LocalizedDescription("LC_WebCalendarViewClientEvents_P_Initialize") ]
		[ NotifyParentProperty( true ) ]
		[ DefaultValue("") ]
		[ ClientSideEventArguments("oCalendarView") ]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)) ]
		public string Initialize
		{
			get
			{
				// Reads the key "initialize"; if nothing has been stored under it, the
				// String.Empty fallback is returned.
				return GetValue( clientNames[0], String.Empty );
			}
			set
			{
				SetValue( clientNames[0], value );
			}
		}
	
 		/// <summary>
 		/// The declared handler arguments are oCalendarView, oEvent and date; the value is stored
 		/// under "navigate", index 1.
 		/// </summary>
 		[ LocalizedDescription("LC_WebCalendarViewClientEvents_P_Navigate") ]
		[ NotifyParentProperty( true ) ]
		[ DefaultValue("") ]
		[ ClientSideEventArguments("oCalendarView, oEvent, date") ]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)) ]
		public string Navigate
		{
			get
			{
				return GetValue( clientNames[1], String.Empty );
			}
			set
			{
				SetValue( clientNames[1], value );
			}
		}
	
 		/// <summary>
 		/// Stored under "renderday", index 2; its last handler argument is day, where Navigate has
 		/// date.
 		/// </summary>
 		[ LocalizedDescription("LC_WebCalendarViewClientEvents_P_RenderDay") ]
		[ NotifyParentProperty( true ) ]
		[ DefaultValue("") ]
		[ ClientSideEventArguments("oCalendarView, oEvent, day") ]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)) ]
		public string RenderDay
		{
			get
			{
				return GetValue( clientNames[2], String.Empty );
			}
			set
			{
				SetValue( clientNames[2], value );
			}
		}
	
		/// <summary>
		/// Click, DblClick, MouseDown and MouseUp share the argument list oCalendarView, oEvent,
		/// element and differ only in their key, indexes 3 through 6.
		/// </summary>
		[ LocalizedDescription("LC_WebCalendarViewClientEvents_P_Click") ]
		[ NotifyParentProperty( true ) ]
		[ DefaultValue("") ]
		[ ClientSideEventArguments("oCalendarView, oEvent, element") ]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)) ]
		public string Click
		{
			get
			{
				return GetValue( clientNames[ 3 ], String.Empty );
			}
			set
			{
				SetValue( clientNames[ 3 ], value );
			}
		}

		[ LocalizedDescription("LC_WebCalendarViewClientEvents_P_DblClick") ]
		[ NotifyParentProperty( true ) ]
		[ DefaultValue("") ]
		[ ClientSideEventArguments("oCalendarView, oEvent, element") ]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)) ]
		public string DblClick
		{
			get
			{
				return GetValue( clientNames[ 4 ], String.Empty );
			}
			set
			{
				SetValue( clientNames[ 4 ], value );
			}
		}
	
 		[ LocalizedDescription("LC_WebCalendarViewClientEvents_P_MouseDown") ]
		[ NotifyParentProperty( true ) ]
		[ DefaultValue("") ]
		[ ClientSideEventArguments("oCalendarView, oEvent, element") ]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)) ]
		public string MouseDown
		{
			get
			{
				return GetValue( clientNames[ 5 ], String.Empty );
			}
			set
			{
				SetValue( clientNames[ 5 ], value );
			}
		}
	
 		[ LocalizedDescription("LC_WebCalendarViewClientEvents_P_MouseUp") ]
		[ NotifyParentProperty( true ) ]
		[ DefaultValue("") ]
		[ ClientSideEventArguments("oCalendarView, oEvent, element") ]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)) ]
		public string MouseUp
		{
			get
			{
				return GetValue( clientNames[ 6 ], String.Empty );
			}
			set
			{
				SetValue( clientNames[ 6 ], value );
			}
		}
	

		/// <summary>
		/// Returns the same static array the properties index, so the base class sees exactly the
		/// seven keys in storage order.
		/// </summary>
		protected override string[] GetClientEventNameList()
		{
			return clientNames;
		}
	}
	#endregion //WebCalendarViewClientEvents


}
