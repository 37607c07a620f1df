using System;
using Infragistics.Web.UI;
using Infragistics.Web.UI.Framework;
using System.ComponentModel;
using System.Web.UI;

namespace Infragistics.Web.UI.ListControls
{
	/// <summary>
	/// Holds the client-side script handler names for a WebDropDown's events. Each event is stored
	/// under a fixed integer ID, and the name list passed to AddNames must follow the same order as
	/// those IDs.
	/// </summary>
	public class DropDownClientEvents : ClientEventsBase
	{
		/// <summary>
		/// Owner dropdown, kept so PostBackAction can read its AutoPostBack setting and
		/// AutoPostBackFlags.
		/// </summary>
		private WebDropDown _dropDown;

		/// <summary>
		/// IDs start at 3 and run without gaps up to 28. The local names array lists the events in
		/// exactly this order, so ItemMouseDown (3) is element 0 and ActivationChanged (28) is
		/// element 25. The lower IDs are left to the base class.
		/// </summary>
		const int ItemMouseDownID = 3;
		const int ItemMouseOutID = 4;
		const int ItemMouseOverID = 5;
		const int ValueChangingID = 6;
		const int ValueChangedID = 7;
		const int FocusID = 8;
		const int BlurID = 9;
		const int SelectionChangingID = 10;
		const int SelectionChangedID = 11;
		const int DropDownClosingID = 12;
		const int DropDownOpeningID = 13;
		/// <summary>
		/// ItemsRequested is 14 while AutoFilterStarted is 15. Any new event must take the next
		/// free ID and be appended to the end of the names array, or handler names will be stored
		/// under the wrong event.
		/// </summary>
		const int ItemsRequestedID = 14;
		const int AutoFilterStartedID = 15;
		const int AutoFilterStartingID = 16;
		const int DropDownClosedID = 17;
		const int DropDownOpenedID = 18;
		const int InputMouseDownID = 19;
		const int InputMouseOutID = 20;
		const int InputMouseOverID = 21;
		const int InputKeyDownID = 22;
		const int InputKeyUpID = 23;
		const int ItemAddedID = 24;
		const int ItemRemovedID = 25;
		const int ItemInsertedID = 26;
		/// <summary>
		/// ActivationChanging and ActivationChanged take the last two IDs, 27 and 28, and are the
		/// last two entries in the names array.
		/// </summary>
		const int ActivationChangingID = 27;
		const int ActivationChangedID = 28;

		/// <summary>
		/// This must equal the number of names in the local array. The array is declared with this
		/// size, so a mismatch will not compile. It also equals 28 - 3 + 1, which counts the IDs
		/// from 3 to 28.
		/// </summary>
		const int NumberOfPropertiesLocal = 26;
		/// <summary>
		/// Protected so subclasses can use it as a starting count. It is declared but not used
		/// anywhere in this class.
		/// </summary>
		protected const int NumberOfProperties = 29;

		/// <summary>
		/// The position of each name must match its ID minus 3. Moving, inserting or deleting an
		/// entry shifts every event after it onto a different handler.
		/// </summary>
		private static string[] _namesLocal = new string[NumberOfPropertiesLocal] {
			"ItemMouseDown", "ItemMouseOut", "ItemMouseOver", "ValueChanging", "ValueChanged", "Focus", "Blur",
			"SelectionChanging", "SelectionChanged", "DropDownClosing", "DropDownOpening", "ItemsRequested", 
			"AutoFilterStarted", "AutoFilterStarting", "DropDownClosed", "DropDownOpened", "InputMouseDown",
			"InputMouseOut", "InputMouseOver", "InputKeyDown", "InputKeyUp", "ItemAdded", "ItemRemoved", "ItemInserted",
			"ActivationChanging", "ActivationChanged"};

		///<summary>
		/// Constructor.
		///</summary>
		///<param name="owner">The UIObject.</param>
		///<param name="trackViewState">Pass false if the UIObject is not a child of another UIObject.</param>
		protected internal DropDownClientEvents(WebDropDown owner, bool trackViewState)
			: base(owner, trackViewState)
		{
			// Registers this class's event names with the base class, after the names it already
			// holds. The resulting index of each name is what GetProperty, SetProperty and
			// PostBackAction receive as an ID.
			this.AddNames(_namesLocal);
			// Saved after base construction so the postback override can reach the dropdown's
			// settings. The owner is typed as WebDropDown, so this is never a failed cast.
			this._dropDown = owner;
		}

		#region ItemMouseDown

		/// <summary>
		/// Gets/sets event that is raised when the user presses the mouse button down on an item in the dropdown portion of the WebDropDown control.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - the Infragistics.Web.UI.DropDownControl class instance which exposes an "item" property.
		/// Returns:
		/// If the event handler returns 'true' the event will be fired.
		/// If the event handler returns 'false' the event will not be fired and the CancelPostBack property set to true.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_ItemMouseDown")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string ItemMouseDown
		{
			// Every handler property reads and writes base storage keyed by its own constant.
			// Using a wrong constant in a getter or setter would silently share storage between
			// two events.
			get { return this.GetProperty(ItemMouseDownID); }
			set { this.SetProperty(ItemMouseDownID, value); }
		}

		#endregion //ItemMouseDown

		#region ItemMouseOut

		/// <summary>
		/// Gets/sets event that is raised when the user moves the mouse off an item in the dropdown portion of the WebDropDown control.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - the Infragistics.Web.UI.DropDownControl class instance which exposes an "item" property.
		/// Returns:
		/// If the event handler returns 'true' the event will be fired.
		/// If the event handler returns 'false' the event will not be fired and the CancelPostBack property set to true.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_ItemMouseOut")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string ItemMouseOut
		{
			get { return this.GetProperty(ItemMouseOutID); }
			set { this.SetProperty(ItemMouseOutID, value); }
		}

		#endregion //ItemMouseOut

		#region ItemMouseOver

		/// <summary>
		/// Gets/sets event that is raised when the user moves the mouse over an item in the dropdown portion of the WebDropDown control.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - the Infragistics.Web.UI.DropDownControl class instance which exposes an "item" property.
		/// Returns:
		/// If the event handler returns 'true' the event will be fired.
		/// If the event handler returns 'false' the event will not be fired and the CancelPostBack property set to true.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_ItemMouseOver")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string ItemMouseOver
		{
			get { return this.GetProperty(ItemMouseOverID); }
			set { this.SetProperty(ItemMouseOverID, value); }
		}

		#endregion //ItemMouseOver

		#region ValueChanging
		/// <summary>
		/// Gets/Sets event that is raised before the dropdown control's value is being changed to a new value.
		/// Returning true from this event's handler will raise the ValueChanged event. Returning false will prevent
		/// the ValueChanged event from being raised
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - The dropdown control
		/// eventArgs - The DropDownEditEventArgs that can be used to retrieve the new value
		/// Returns:
		/// Should return true if the ValueChanged event should be raised.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownEditEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_ValueChanging")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string ValueChanging
		{
			// ValueChanging has no postback rule in PostBackAction, so it always falls through to
			// AutoPostBackFlag.Off.
			get { return this.GetProperty(ValueChangingID); }
			set { this.SetProperty(ValueChangingID, value); }
		}
		#endregion //ValueChanging

		#region ValueChanged
		/// <summary>
		/// Gets/Sets event that is raised after the control's value has been changed to a new value.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - The dropdown control
		/// eventArgs - The DropDownEditEventArgs that can be used to retrieve the new value
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownEditEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_ValueChanged")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string ValueChanged
		{
			// ValueChanged is the only event whose postback can be forced by the dropdown's
			// AutoPostBack property. See PostBackAction.
			get { return this.GetProperty(ValueChangedID); }
			set { this.SetProperty(ValueChangedID, value); }
		}
		#endregion //ValueChanged

		#region Focus

		/// <summary>
		/// Gets/sets event that is raised when the dropdown portion of the WebDropDown control gets focus.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - undefined.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_Focus")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string Focus
		{
			get { return this.GetProperty(FocusID); }
			set { this.SetProperty(FocusID, value); }
		}

		#endregion //Focus

		#region Blur

		/// <summary>
		/// Gets/sets event that is raised when the dropdown portion of the WebDropDown control loses focus.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - undefined.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_Blur")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string Blur
		{
			get { return this.GetProperty(BlurID); }
			set { this.SetProperty(BlurID, value); }
		}

		#endregion //Blur

		#region InputKeyDown

		/// <summary>
		/// Gets/sets event that is raised when the user presses a key down in the input of the WebDropDown control.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - the Infragistics.Web.UI.DropDownControl class instance which exposes an "item" property.
		/// Returns:
		/// If the event handler returns 'true' the event will be fired.
		/// If the event handler returns 'false' the event will not be fired and the CancelPostBack property set to true.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_InputKeyDown")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string InputKeyDown
		{
			get { return this.GetProperty(InputKeyDownID); }
			set { this.SetProperty(InputKeyDownID, value); }
		}

		#endregion //InputKeyDown

		#region InputKeyUp

		/// <summary>
		/// Gets/sets event that is raised when the user presses a key up in the input of the WebDropDown control.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - the Infragistics.Web.UI.DropDownControl class instance which exposes an "item" property.
		/// Returns:
		/// If the event handler returns 'true' the event will be fired.
		/// If the event handler returns 'false' the event will not be fired and the CancelPostBack property set to true.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_InputKeyUp")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string InputKeyUp
		{
			get { return this.GetProperty(InputKeyUpID); }
			set { this.SetProperty(InputKeyUpID, value); }
		}

		#endregion //InputKeyUp

		#region SelectionChanging

		/// <summary>
		/// Gets/sets event that is raised when the selection in the dropdown of the WebDropDown control is about to change.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - the Infragistics.Web.UI.DropDownSelectionChangingEventArgs class instance which exposes the "OldIndex" and the "NewIndex" properties.
		/// Returns:
		/// If the event handler returns 'true' the event will be fired.
		/// If the event handler returns 'false' the event will not be fired and the CancelPostBack property set to true.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownSelectionEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_SelectionChanging")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string SelectionChanging
		{
			get { return this.GetProperty(SelectionChangingID); }
			set { this.SetProperty(SelectionChangingID, value); }
		}

		#endregion //SelectionChanging

		#region SelectionChanged

		/// <summary>
		/// Gets/sets event that is raised when the selection in the dropdown of the WebDropDown control has changed.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - the Infragistics.Web.UI.DropDownSelectionChangingEventArgs class instance which exposes the "OldIndex" and the "NewIndex" properties.
		/// Returns:
		/// If the event handler returns 'true' the event will be fired.
		/// If the event handler returns 'false' the event will not be fired and the CancelPostBack property set to true.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownSelectionEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_SelectionChanged")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string SelectionChanged
		{
			// SelectionChanged posts back according to AutoPostBackFlags.SelectionChanged. The
			// AutoPostBack shortcut does not apply to it.
			get { return this.GetProperty(SelectionChangedID); }
			set { this.SetProperty(SelectionChangedID, value); }
		}
		#endregion //SelectionChanged

		#region DropDownClosing

		/// <summary>
		/// Gets/sets event that is raised as the dropdown portion of the WebDropDown control is closing.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - undefined.
		/// Returns:
		/// If the event handler returns 'true' the event will be fired.
		/// If the event handler returns 'false' the event will not be fired and the CancelPostBack property set to true.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownContainerEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_DropDownClosing")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string DropDownClosing
		{
			get { return this.GetProperty(DropDownClosingID); }
			set { this.SetProperty(DropDownClosingID, value); }
		}
		#endregion //DropDownClosing

		#region DropDownOpening

		/// <summary>
		/// Gets/sets event that is raised when the dropdown portion of the WebDropDown control is opening.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - undefined.
		/// Returns:
		/// If the event handler returns 'true' the event will be fired.
		/// If the event handler returns 'false' the event will not be fired and the CancelPostBack property set to true.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownContainerEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_DropDownOpening")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string DropDownOpening
		{
			get { return this.GetProperty(DropDownOpeningID); }
			set { this.SetProperty(DropDownOpeningID, value); }
		}

		#endregion //DropDownOpening

		#region DropDownClosed

		/// <summary>
		/// Gets/sets event that is raised after the dropdown portion of the WebDropDown control has closed.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - undefined.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownContainerEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_DropDownClosed")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string DropDownClosed
		{
			get { return this.GetProperty(DropDownClosedID); }
			set { this.SetProperty(DropDownClosedID, value); }
		}

		#endregion //DropDownClosed

		#region DropDownOpened

		/// <summary>
		/// Gets/sets event that is raised after the dropdown portion of the WebDropDown control has opened.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - undefined.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownContainerEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_DropDownOpened")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string DropDownOpened
		{
			get { return this.GetProperty(DropDownOpenedID); }
			set { this.SetProperty(DropDownOpenedID, value); }
		}

		#endregion // DropDownOpened

		#region ItemsRequested

		/// <summary>
		/// Gets/sets event that is raised when items for a dynamically created item are requested from the server.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - the Infragistics.Web.UI.DropDownControl class instance which exposes an "item" property.
		/// Returns:
		/// If the event handler returns 'true' the event will be fired.
		/// If the event handler returns 'false' the event will not be fired and the CancelPostBack property set to true.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_ItemsRequested")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string ItemsRequested
		{
			get { return this.GetProperty(ItemsRequestedID); }
			set { this.SetProperty(ItemsRequestedID, value); }
		}

		#endregion //ItemsRequested

		#region AutoFilterStarted

		/// <summary>
		/// Gets/sets event that is raised when the auto filtering has finished.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - the Infragistics.Web.UI.DropDownEditEventArgs class instance which exposes an "curValue" and a "baseValue" properties.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownEditEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_AutoFilterStarted")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string AutoFilterStarted
		{
			get { return this.GetProperty(AutoFilterStartedID); }
			set { this.SetProperty(AutoFilterStartedID, value); }
		}

		#endregion //AutoFilterStarted

		#region AutoFilterStarting

		/// <summary>
		/// Gets/sets event that is raised when the auto filtering is about to be due.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - the Infragistics.Web.UI.DropDownEditEventArgs class instance which exposes an "curValue" and a "baseValue" properties.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownEditEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_AutoFilterStarting")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string AutoFilterStarting
		{
			get { return this.GetProperty(AutoFilterStartingID); }
			set { this.SetProperty(AutoFilterStartingID, value); }
		}

		#endregion // AutoFilterStarting

		#region InputMouseDown
		/// <summary>
		/// Gets/sets event that is raised when the user click on the input portion of the WebDropDown control.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - the Infragistics.Web.UI.DropDownControlEventArgs class instance which exposes an "item" property.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_InputMouseDown")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string InputMouseDown
		{
			get { return this.GetProperty(InputMouseDownID); }
			set { this.SetProperty(InputMouseDownID, value); }
		}

		#endregion //InputMouseDown

		#region InputMouseOver

		/// <summary>
		/// Gets/sets event that is raised when the user moves the mouse over the input portion of the WebDropDown control.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - the Infragistics.Web.UI.DropDownControlEventArgs class instance which exposes an "item" property.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_InputMouseOver")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string InputMouseOver
		{
			get { return this.GetProperty(InputMouseOverID); }
			set { this.SetProperty(InputMouseOverID, value); }
		}

		#endregion //InputMouseOver

		#region InputMouseOut

		/// <summary>
		/// Gets/sets event that is raised when the user moves the mouse off the input portion of the WebDropDown control.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - the Infragistics.Web.UI.DropDownControlEventArgs class instance which exposes an "item" property.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_InputMouseOut")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string InputMouseOut
		{
			get { return this.GetProperty(InputMouseOutID); }
			set { this.SetProperty(InputMouseOutID, value); }
		}

		#endregion //InputMouseOut

		#region ItemAdded

		/// <summary>
		/// Gets/sets event that is raised when an item has been added to the dropdown in the WebDropDown control.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - the Infragistics.Web.UI.DropDownControl class instance which exposes an "item" property.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_ItemAdded")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string ItemAdded
		{
			get { return this.GetProperty(ItemAddedID); }
			set { this.SetProperty(ItemAddedID, value); }
		}

		#endregion //ItemAdded

		#region ItemRemoved

		/// <summary>
		/// Gets/sets event that is raised when an item has been removed to the dropdown in the WebDropDown control.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - the Infragistics.Web.UI.DropDownControl class instance which exposes an "item" property.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_ItemRemoved")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string ItemRemoved
		{
			get { return this.GetProperty(ItemRemovedID); }
			set { this.SetProperty(ItemRemovedID, value); }
		}

		#endregion //ItemRemoved

		#region ItemInserted

		/// <summary>
		/// Gets/sets event that is raised when an item has been inserted to the dropdown in the WebDropDown control.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - the client instance of the WebDropDown control that raised the event.
		/// eventArgs - the Infragistics.Web.UI.DropDownControl class instance which exposes an "item" property.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownControlEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_ItemInserted")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string ItemInserted
		{
			get { return this.GetProperty(ItemInsertedID); }
			set { this.SetProperty(ItemInsertedID, value); }
		}

		#endregion //ItemInserted

		#region ActivationChanging
		/// <summary>
		/// Gets/Sets event that is raised before the active item and/or node is being changed to a new value.
		/// Returning true from this event's handler will raise the ActivationChanged event. Returning false 
		/// will prevent the ActivationChanged event from being raised
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - The dropdown control
		/// eventArgs - The DropDownActivationEventArgs
		/// Returns:
		/// Should return true if the ActivationChanged event should be raised.
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownActivationEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_ActivationChanging")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string ActivationChanging
		{
			get { return this.GetProperty(ActivationChangingID); }
			set { this.SetProperty(ActivationChangingID, value); }
		}
		#endregion //ActivationChanging

		#region ActivationChanged
		/// <summary>
		/// Gets/Sets event that is raised after the control's value has been changed to a new value.
		/// </summary>
		/// <remarks>
		/// Arguments:
		/// sender - The dropdown control
		/// eventArgs - The DropDownActivationEventArgs that can be used to retrieve the new value
		/// </remarks>
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebDropDown", "eventArgs", "Infragistics.Web.UI.DropDownActivationEventArgs" })]
		[SwitchToDesignView(true)]
		[LocalizedDescription("LD_DD_CE_ActivationChanged")]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string ActivationChanged
		{
			get { return this.GetProperty(ActivationChangedID); }
			set { this.SetProperty(ActivationChangedID, value); }
		}
		#endregion //ActivationChanged

		#region Base Overrides

		#region GetPostBackAction

		/// <summary>
		/// Decides, for each client event ID, whether the client posts back to the server. Only
		/// ValueChanged and SelectionChanged can ever return anything other than Off. Every other
		/// ID, including IDs owned by the base class, returns Off.
		/// </summary>
		protected override AutoPostBackFlag PostBackAction(int indexOfClientEventName)
		{			
			// the ValueChanged event should result in a postback if the this control's AutoPostBack property
			// is set to true, so the AutoPostBack property's value should override the AutoPostBackFlags value

			if ((this._dropDown.AutoPostBack == true && indexOfClientEventName == ValueChangedID))
				return AutoPostBackFlag.On;

			// Reached only when AutoPostBack is false or the ID is not ValueChanged. The
			// dropdown's per-event ValueChanged flag then decides, so it can be On even while
			// AutoPostBack is false.
			if (indexOfClientEventName == ValueChangedID)
				return this._dropDown.AutoPostBackFlags.ValueChanged;

			// The else branch covers every remaining ID. A new event that should post back needs
			// its own check placed before it.
			if (indexOfClientEventName == SelectionChangedID)
				return this._dropDown.AutoPostBackFlags.SelectionChanged;
			else
				return AutoPostBackFlag.Off;
		}

		#endregion //GetPostBackAction

		#endregion //Base Overrides
	}
}
