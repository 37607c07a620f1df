using System;
using Infragistics.Web.UI.Framework;
using System.ComponentModel;
using System.Drawing.Design;

namespace Infragistics.Web.UI.EditorControls
{
    /// <summary>
    /// Represents a collection of events which client-side scripts can attach subscribers to for Date Editor control.
    /// </summary>
    public class DatePickerClientEvents : TextEditorClientEvents
    {
        private const string EventsDialogTypeName = "Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";
        /// <summary>
        /// Ids continue from the last text editor id (17), because these names are appended after
        /// the text editor's 15 names.
        /// </summary>
        private const int CalendarOpeningID = 18;
        private const int CalendarOpenedID = 19;
        private const int CalendarClosedID = 20;
        private const int CalendarAnimationStoppedID = 21;
		/// <summary>
		/// Must equal the four entries of _namesLocal below.
		/// </summary>
		private const int NumberOfPropertiesLocal = 4;
		/// <summary>
		/// `new` hides the base constant so that any further subclass counts from this total.
		/// </summary>
		protected new const int NumberOfProperties = NumberOfPropertiesLocal + TextEditorClientEvents.NumberOfProperties;

        /// <summary>
        /// The base constructor adds the text editor names first and this one then adds the
        /// calendar names, which gives ids 18 to 21.
        /// </summary>
        protected internal DatePickerClientEvents(WebDatePicker owner, bool trackViewState)
            : base(owner, trackViewState) 
        { 
            AddNames(_namesLocal); 
        }

		#region Public Properties

		/// <summary>
		/// The client-side equivalent of the CalendarOpening event.
		/// <para>
		/// This event is raised when the dropdown/calendar has started prepare to open up. This event is cancellable.
		/// </para>
		/// </summary>
		[LocalizedDescription("LD_DatePickerClientEvents_CalendarOpening")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDatePicker", "eventArgs", "Infragistics.Web.UI.CancelEventArgs" })]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[SwitchToDesignView(true), Editor(EventsDialogTypeName, typeof(UITypeEditor))]
		public string CalendarOpening
		{
			get
			{
				return GetProperty(CalendarOpeningID);
			}
			set
			{
				SetProperty(CalendarOpeningID, value);
			}
		}

		/// <summary>
		/// The client-side equivalent of the CalendarOpened event.
		/// <para>
		/// This event is raised when the dropdown/calendar has been open.
		/// </para>
		/// </summary>
		[LocalizedDescription("LD_DatePickerClientEvents_CalendarOpened")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDatePicker", "eventArgs", "Infragistics.Web.UI.EventArgs" })]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[SwitchToDesignView(true), Editor(EventsDialogTypeName, typeof(UITypeEditor))]
		public string CalendarOpened
		{
			get
			{
				return GetProperty(CalendarOpenedID);
			}
			set
			{
				SetProperty(CalendarOpenedID, value);
			}
		}

		/// <summary>
		/// The client-side equivalent of the CalendarClosed event.
		/// <para>
		/// This event is raised after the dropdown/calendar has been closed.
		/// </para>
		/// </summary>
		[LocalizedDescription("LD_DatePickerClientEvents_CalendarClosed")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDatePicker", "eventArgs", "Infragistics.Web.UI.TextEditorValueChangingEventArgs" })]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[SwitchToDesignView(true), Editor(EventsDialogTypeName, typeof(UITypeEditor))]
		public string CalendarClosed
		{
			get
			{
				return GetProperty(CalendarClosedID);
			}
			set
			{
				SetProperty(CalendarClosedID, value);
			}
		}

		/// <summary>
		/// The client-side equivalent of the CalendarAnimationStopped event.
		/// <para>
		/// This event is raised after the dropdown/calendar has been closed and the open/close animations have been fully completed.
		/// </para>
		/// </summary>
		[LocalizedDescription("LD_DatePickerClientEvents_CalendarAnimationStopped")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDatePicker", "eventArgs", "Infragistics.Web.UI.DatePickerAnimationStoppedEventArgs" })]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[SwitchToDesignView(true), Editor(EventsDialogTypeName, typeof(UITypeEditor))]
		public string CalendarAnimationStopped
		{
			get
			{
				return GetProperty(CalendarAnimationStoppedID);
			}
			set
			{
				SetProperty(CalendarAnimationStoppedID, value);
			}
		}
		#endregion Public Properties

        #region Member Variables
        /// <summary>
        /// Order matches CalendarOpeningID through CalendarAnimationStoppedID.
        /// </summary>
        private static string[] _namesLocal = new string[]{
               
            "CalendarOpening",
            "CalendarOpened",
            "CalendarClosed",
            "CalendarAnimationStopped"
        };
        #endregion //Member Variables
    }
}
