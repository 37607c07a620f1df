#region Using directives

using System;
using System.ComponentModel;
using System.Drawing.Design;
using Infragistics.WebUI.WebControls;

using Infragistics.WebUI.Design;


#endregion

namespace Infragistics.WebUI.WebSchedule
{
	/// <summary>
	/// Sub object describing the client-side programmable events of the owner web control.
	/// </summary>
	public class WebDayViewClientEvents : Infragistics.WebUI.WebControls.SmartClientEvents
	{
		internal WebDayViewClientEvents( object owner, bool trackViewState ) : base( owner, trackViewState )
		{
		}

		/// <summary>
		/// Each property reads and writes its handler under the name at a fixed index, so the order
		/// here must match the index used by every property below; reordering swaps handlers
		/// between events.
		/// </summary>
		private static readonly string[] clientNames = new string[] { "initialize", "navigatenext", "navigateprevious", "click", "dblclick", "mousedown", "mouseup" };

		/// <summary>
		/// Event raised when the client object is being initialized
		/// </summary>
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[DefaultValue("")]
		[ClientSideEventArguments( "oDayView" )]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LC_WebDayViewClientEvents_P_Initialize")]
		public string Initialize 
		{
			get 
			{	
				// An unset handler reads back as an empty string, matching DefaultValue(""), so
				// the designer does not persist it.
				return this.GetValue( clientNames[0], string.Empty );
			}
			set 
			{
				this.SetValue( clientNames[0], value );
			}
		}

		/// <summary>
		/// Event raised prior to navigating to the next interval (week, day)
		/// </summary>
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[DefaultValue("")]
		[ClientSideEventArguments( "oDayView, oEvent, numberOfDays" )]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LC_WebDayViewClientEvents_P_NavigateNext")]
		public string NavigateNext 
		{
			get 
			{	
				// NavigateNext and NavigatePrevious share the argument list oDayView, oEvent,
				// numberOfDays; only the stored key differs.
				return this.GetValue( clientNames[1], string.Empty );
			}
			set 
			{
				this.SetValue( clientNames[1], value );
			}
		}

		/// <summary>
		/// Event raised prior to navigating to the previous interval (week, day)
		/// </summary>
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[DefaultValue("")]
		[ClientSideEventArguments( "oDayView, oEvent, numberOfDays" )]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LC_WebDayViewClientEvents_P_NavigatePrevious")]
		public string NavigatePrevious 
		{
			get 
			{	
				return this.GetValue( clientNames[2], string.Empty );
			}
			set 
			{
				this.SetValue( clientNames[2], value );
			}
		}

		/// <summary>
		/// Event raised after an activity has been clicked.
		/// </summary>
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[DefaultValue("")]
		[ClientSideEventArguments( "oDayView, oEvent, element" )]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LC_WebDayViewClientEvents_P_Click")]
		public string Click 
		{
			get 
			{	
				return this.GetValue( clientNames[3], string.Empty );
			}
			set 
			{
				this.SetValue( clientNames[3], value );
			}
		}

		/// <summary>
		/// Event raised after an activity has been double clicked.
		/// </summary>
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[ClientSideEventArguments( "oDayView, oEvent, element" )]
		[LocalizedDescription("LC_WebDayViewClientEvents_P_DblClick")]
		public string DblClick 
		{
			get 
			{	
				return this.GetValue( clientNames[4], string.Empty );
			}
			set 
			{
				this.SetValue( clientNames[4], value );
			}
		}

		/// <summary>
		/// Event raised after an activity has been moused down.
		/// </summary>
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[DefaultValue("")]
		[ClientSideEventArguments( "oDayView, oEvent, element" )]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LC_WebDayViewClientEvents_P_MouseDown")]
		public string MouseDown 
		{
			get 
			{	
				return this.GetValue( clientNames[5], string.Empty );
			}
			set 
			{
				this.SetValue( clientNames[5], value );
			}
		}

		/// <summary>
		/// Event raised after an activity has been moused up.
		/// </summary>
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[DefaultValue("")]
		[ClientSideEventArguments( "oDayView, oEvent, element" )]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LC_WebDayViewClientEvents_P_MouseUp")]
		public string MouseUp 
		{
			get 
			{	
				return this.GetValue( clientNames[6], string.Empty );
			}
			set 
			{
				this.SetValue( clientNames[6], value );
			}
		}

		#region Base Class Overrides

		/// <summary>
		/// Called to get the client event array.
		/// </summary>
		/// <returns></returns>
		protected override string[] GetClientEventNameList()
		{
			// Returns the shared static array itself rather than a copy, so anything that writes
			// into it changes the names for every instance.
			return (string[])clientNames;
		}
		#endregion // Base Class Overrides

	}
}
