/*
 * Exposes the calendar view's client-side event handlers as string properties that a page or
 * designer can set. Each property reads and writes its value through the base class's GetValue and
 * SetValue, keyed by one fixed entry of the shared static clientNames array.
 * GetClientEventNameList hands that same array to the base class, so the property indexes and the
 * array order must stay in step. A handler that was never set comes back as an empty string.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Web.UI;
namespace Infragistics.WebUI.WebSchedule
{
	
	public class WebCalendarViewClientEvents : Infragistics.WebUI.WebControls.SmartClientEvents
    {
		/// <summary>
		/// Internal, so only code in this assembly can create the collection; owner and
		/// trackViewState pass to the base constructor unchanged.
		/// </summary>
		internal WebCalendarViewClientEvents(object owner, bool trackViewState) : base(owner, trackViewState)
		{
		}

		/// <summary>
		/// The ClientSideEventArguments attribute names the arguments of each handler: Initialize
		/// lists only oCalendarView, while the other six also list oEvent plus one item.
		/// </summary>
		[LocalizedDescription("LC_WebCalendarViewClientEvents_P_Initialize")]
		[System.ComponentModel.DefaultValue("")]
		[NotifyParentProperty(true)]
        [Infragistics.WebUI.Design.ClientSideEventArguments("oCalendarView")]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v9.1, Version=9.1.20091.1015, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		public string Initialize
		{
			get
			{
				// Reads the value stored under clientNames[0], which is "initialize", and falls
				// back to string.Empty, matching DefaultValue("").
				return base.GetValue(WebCalendarViewClientEvents.clientNames[0], string.Empty);
			}
			set
			{
				// Stores under the same key the getter reads, so a value set here comes back
				// unchanged from the getter.
				base.SetValue(WebCalendarViewClientEvents.clientNames[0], value);
			}
		}

		[System.ComponentModel.DefaultValue("")]
		[NotifyParentProperty(true)]
        [Infragistics.WebUI.Design.ClientSideEventArguments("oCalendarView, oEvent, date")]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v9.1, Version=9.1.20091.1015, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[LocalizedDescription("LC_WebCalendarViewClientEvents_P_Navigate")]
		public string Navigate
		{
			get
			{
				// Index 1 maps to "navigate"; its handler arguments also include a date.
				return base.GetValue(WebCalendarViewClientEvents.clientNames[1], string.Empty);
			}
			set
			{
				base.SetValue(WebCalendarViewClientEvents.clientNames[1], value);
			}
		}

		[NotifyParentProperty(true)]
		[System.ComponentModel.DefaultValue("")]
        [Infragistics.WebUI.Design.ClientSideEventArguments("oCalendarView, oEvent, day")]
		[LocalizedDescription("LC_WebCalendarViewClientEvents_P_RenderDay")]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v9.1, Version=9.1.20091.1015, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		public string RenderDay
		{
			get
			{
				// Index 2 maps to "renderday"; its handler arguments also include a day.
				return base.GetValue(WebCalendarViewClientEvents.clientNames[2], string.Empty);
			}
			set
			{
				base.SetValue(WebCalendarViewClientEvents.clientNames[2], value);
			}
		}

		[System.ComponentModel.DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v9.1, Version=9.1.20091.1015, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [Infragistics.WebUI.Design.ClientSideEventArguments("oCalendarView, oEvent, element")]
		[LocalizedDescription("LC_WebCalendarViewClientEvents_P_Click")]
		public string Click
		{
			get
			{
				// Click, DblClick, MouseDown and MouseUp all take oCalendarView, oEvent and
				// element, and differ only in their key: indexes 3 to 6 in clientNames.
				return base.GetValue(WebCalendarViewClientEvents.clientNames[3], string.Empty);
			}
			set
			{
				base.SetValue(WebCalendarViewClientEvents.clientNames[3], value);
			}
		}

		[System.ComponentModel.DefaultValue("")]
		[NotifyParentProperty(true)]
        [Infragistics.WebUI.Design.ClientSideEventArguments("oCalendarView, oEvent, element")]
		[LocalizedDescription("LC_WebCalendarViewClientEvents_P_DblClick")]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v9.1, Version=9.1.20091.1015, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		public string DblClick
		{
			get
			{
				return base.GetValue(WebCalendarViewClientEvents.clientNames[4], string.Empty);
			}
			set
			{
				base.SetValue(WebCalendarViewClientEvents.clientNames[4], value);
			}
		}

		[System.ComponentModel.DefaultValue("")]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v9.1, Version=9.1.20091.1015, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LC_WebCalendarViewClientEvents_P_MouseDown")]
        [Infragistics.WebUI.Design.ClientSideEventArguments("oCalendarView, oEvent, element")]
		public string MouseDown
		{
			get
			{
				return base.GetValue(WebCalendarViewClientEvents.clientNames[5], string.Empty);
			}
			set
			{
				base.SetValue(WebCalendarViewClientEvents.clientNames[5], value);
			}
		}

		[System.ComponentModel.DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LC_WebCalendarViewClientEvents_P_MouseUp")]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v9.1, Version=9.1.20091.1015, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [Infragistics.WebUI.Design.ClientSideEventArguments("oCalendarView, oEvent, element")]
		public string MouseUp
		{
			get
			{
				return base.GetValue(WebCalendarViewClientEvents.clientNames[6], string.Empty);
			}
			set
			{
				base.SetValue(WebCalendarViewClientEvents.clientNames[6], value);
			}
		}

		protected override string[] GetClientEventNameList()
		{
			// Returns the shared static array itself, so the base class sees every key the
			// properties use, in the same order.
			return WebCalendarViewClientEvents.clientNames;
		}

		/// <summary>
		/// Order is part of the contract: each property reads a hard-coded index. If an entry were
		/// inserted at the front, Initialize would read and write under "navigate" and the last key
		/// would move to index 7, where no property reads it.
		/// </summary>
		private static readonly string[] clientNames = new string[]
		{
			"initialize",
			"navigate",
			"renderday",
			"click",
			"dblclick",
			"mousedown",
			"mouseup"
		};
	}
}
