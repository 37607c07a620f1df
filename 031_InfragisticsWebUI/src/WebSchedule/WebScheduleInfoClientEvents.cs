using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using Infragistics.WebUI.Shared;
using Infragistics.WebUI.WebSchedule;
using Infragistics.WebUI.Design;
using System.ComponentModel.Design;

namespace Infragistics.WebUI.WebSchedule
{
    public class WebScheduleInfoClientEvents : Infragistics.WebUI.WebControls.SmartClientEvents
    {
        /// <summary>
        /// The position of each name is its key: every property below reads and writes through a
        /// fixed index, and IsAutoPostBack tests index 0. Add new events only at the end, and keep
        /// each property's index matched to its own name.
        /// </summary>
        private static readonly string[] clientNames = new string[] {"ActiveDayChanging", "ActiveDayChanged",
			                                                        "ActivityAdding", "ActivityDialogEdit", "ActivityUpdating", "ActivityDeleting",
			                                                        "ActivityDialogOpening",
                                                                    "ReminderDialogOpening",
                                                                    "ActiveResourceChanging",
                                                                    "ActiveResourceChanged"};

        #region Constructor

        
        /// <summary>
        /// The owner is kept by the base class. IsAutoPostBack later casts it to WebScheduleInfo,
        /// so this type expects that owner. trackViewState is handed to the base unchanged.
        /// </summary>
        internal WebScheduleInfoClientEvents(object owner, bool trackViewState) : base(owner, trackViewState)
        {
        }

		#endregion // Constructor

		#region Events Handlers
		
		/// <summary>
		/// Gets and sets the name of the function that is fired when the active day is about to change.
		/// </summary>
		[LocalizedDescription("LC_WebScheduleInfo_P_ActiveDayChanging")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[ClientSideEventArguments("oScheduleInfo, oEvent, oldDate, newDate")]
		public string ActiveDayChanging
		{
			get
			{
				// Reads stored under the event name as key, so an unset handler yields an empty
				// string, matching DefaultValue("") so the designer does not persist it.
				return base.GetValue(clientNames[0], string.Empty); 
			}
			set
			{
				// Stores the function name under the same key the getter reads. The value is taken
				// as a script function name and is not checked here.
				base.SetValue(clientNames[0], value); 
			}
		}

		/// <summary>
		/// Gets and sets the name of the function that is fired when the active day changed.
		/// </summary>
		[LocalizedDescription("LC_WebScheduleInfo_P_ActiveDayChanged")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[ClientSideEventArguments("oScheduleInfo, oEvent, newDate")]
		public string ActiveDayChanged
		{
			get
			{
				return base.GetValue(clientNames[1], string.Empty); 
			}
			set
			{
				base.SetValue(clientNames[1], value);
			}
		}

		/// <summary>
		/// Gets and sets the name of the function that is fired when an activity is being added.
		/// </summary>
		[LocalizedDescription("LC_WebScheduleInfo_P_ActivityAdding")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[ClientSideEventArguments("oScheduleInfo, oEvent, oActivity, id")]
		public string ActivityAdding
		{
			get
			{
				// ActivityAdding sits at index 2.
				return base.GetValue(clientNames[2], string.Empty);
			}
			set
			{
				base.SetValue(clientNames[2], value);
			}
		}

		/// <summary>
		/// Gets and sets the name of the function that is fired before the activity dialog opens for editing.
		/// </summary>
		[LocalizedDescription("LC_WebScheduleInfo_P_ActivityDialogEdit")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[ClientSideEventArguments("oScheduleInfo, oEvent, oActivityEditProps")]
		public string ActivityDialogEdit
		{
			get
			{
				return base.GetValue(clientNames[3], string.Empty);
			}
			set
			{
				base.SetValue(clientNames[3], value); 
			}
		}

		/// <summary>
		/// Gets and sets the name of the function that is fired when the activity is being updated.
		/// </summary>
		[LocalizedDescription("LC_WebScheduleInfo_P_ActivityUpdating")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[ClientSideEventArguments("oScheduleInfo, oEvent, oActivityUpdateProps, oActivity, id")]
		public string ActivityUpdating
		{
			get
			{ 
				return base.GetValue(clientNames[4], string.Empty); 
			}
			set
			{ 
				base.SetValue(clientNames[4], value); 
			}
		}

		/// <summary>
		/// Gets and sets the name of the function that is fired when the activity is being deleted.
		/// </summary>
		[LocalizedDescription("LC_WebScheduleInfo_P_ActivityDeleting")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[ClientSideEventArguments("oScheduleInfo, oEvent, oActivity, id")]
		public string ActivityDeleting
		{
			get
			{
				return base.GetValue(clientNames[5], string.Empty);
			}
			set
			{
				base.SetValue(clientNames[5], value); 
			}
		}

		/// <summary>
		/// Gets and sets the name of the function that is fired when the activity dialog opens.
		/// </summary>
		[LocalizedDescription("LC_WebScheduleInfo_P_ActivityDialogOpening")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments("oScheduleInfo, oEvent, oDialog, oActivity")]
		public string ActivityDialogOpening
		{
			get
			{ 
				return base.GetValue(clientNames[6], string.Empty); 
			}
			set
			{ 
				base.SetValue(clientNames[6], value);
			}
		}

        /// <summary>
        /// Gets and sets the name of the function that is fired when the reminder dialog opens.
        /// </summary>
        [LocalizedDescription("LC_WebScheduleInfo_P_ReminderDialogOpening")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments("oScheduleInfo, oEvent")]
        public string ReminderDialogOpening
        {
            get
            {
                return base.GetValue(clientNames[7], string.Empty);
            }
            set
            {
                base.SetValue(clientNames[7], value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the function that is fired when the active resource is about to change.
        /// </summary>
        [LocalizedDescription("LC_WebScheduleInfoClientEvents_P_ARChanging")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments("oScheduleInfo, oEvent, newResKey")]
        public string ActiveResourceChanging
        {
            get
            {
                // Index 8 pairs with ActiveResourceChanging. The resource events were appended
                // after the reminder event, so the earlier indices stay where they were.
                return base.GetValue(clientNames[8], string.Empty);
            }
            set
            {
                base.SetValue(clientNames[8], value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the function that is fired when the active resource has changed.
        /// </summary>
        [LocalizedDescription("LC_WebScheduleInfoClientEvents_P_ARChanged")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
        [ClientSideEventArguments("oScheduleInfo, oEvent")]
        public string ActiveResourceChanged
        {
            get
            {
                // Index 9 is the last entry in clientNames. A new event would take index 10.
                return base.GetValue(clientNames[9], string.Empty);
            }
            set
            {
                base.SetValue(clientNames[9], value);
            }
        }

		#endregion //Events Handlers

        /// <summary>
        /// Called with an index into the list returned by GetClientEventNameList. It returns true
        /// only for the active-day-changing event, and only while the owner has day-change handlers
        /// registered.
        /// </summary>
        protected override bool IsAutoPostBack(int indexOfClientEventName)
        {
            // Index 0 is "ActiveDayChanging" in clientNames, so only that event can post back, and
            // only when the owning WebScheduleInfo reports that day-change handlers are
            // registered. Reordering clientNames changes which event this applies to. The cast
            // throws InvalidCastException if the owner is not a WebScheduleInfo.
            return indexOfClientEventName == 0 && ((WebScheduleInfo)this.Owner).ActiveDayEventsRegistered();
        }

        /// <summary>
        /// Returns the shared static array itself, not a copy, so any caller that writes into it
        /// changes the names for every instance.
        /// </summary>
        protected override string[] GetClientEventNameList()
        {
            return clientNames;
        }
    }
}
