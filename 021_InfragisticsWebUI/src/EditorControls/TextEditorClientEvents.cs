using System;
using Infragistics.Web.UI.Framework;
using System.ComponentModel;
using System.Drawing.Design;


namespace Infragistics.Web.UI.EditorControls
{
    /// <summary>
    /// Represents a collection of events which client-side scripts can attach subscribers to for Text Editor control.
    /// </summary>
    public class TextEditorClientEvents : ClientEventsBase
    {
        /// <summary>
        /// Editor used by the designer for every event property here, named by full
        /// assembly-qualified type.
        /// </summary>
        private const string EventsDialogTypeName = "Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";
        /// <summary>
        /// Ids begin at 3 and appear to follow those of ClientEventsBase; the order must match
        /// _namesLocal, where ValueChanging is the first entry.
        /// </summary>
        private const int ValueChangingID = 3;
        private const int ValueChangedID = 4;
        private const int TextChangedID = 5;
        private const int KeyDownID = 6;
        private const int KeyPressID = 7;
        private const int KeyUpID = 8;
        private const int MouseDownID = 9;
        private const int MouseUpID = 10;
        private const int MouseMoveID = 11;
        private const int MouseOutID = 12;
        private const int FocusID = 13;
        private const int BlurID = 14;
        private const int SpinID = 15;
        private const int InvalidValueID = 16;
        private const int CustomButtonClickID = 17;
		/// <summary>
		/// Must equal the number of entries in _namesLocal (15) and the span of ids 3 to 17.
		/// </summary>
		private const int NumberOfPropertiesLocal = 15;
		/// <summary>
		/// Derived classes add their own count on top of this, so ids and names keep running on
		/// without overlap.
		/// </summary>
		protected const int NumberOfProperties = NumberOfPropertiesLocal + ClientEventsBase.NumberOfProperties;

        /// <summary>
        /// The local names are appended after the base names, so their order decides which id each
        /// name gets.
        /// </summary>
        protected internal TextEditorClientEvents(WebTextEditor owner, bool trackViewState)
            : base(owner, trackViewState) 
        { 
            AddNames(_namesLocal); 
        }

		#region Public Properties

		/// <summary>
		/// The client-side equivalent of the ValueChanging event.
		/// <para>
		/// This event is raised when a new value has been entered but the value hasn't changed in the text editor. This event is cancellable.
		/// </para>
		/// </summary>
		[LocalizedDescription("LD_TextEditorClientEvents_ValueChanging")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.TextEditorValueChangingEventArgs" })]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[SwitchToDesignView(true), Editor(EventsDialogTypeName, typeof(UITypeEditor))]
		public string ValueChanging
		{
			get
			{
				return GetProperty(ValueChangingID);
			}
			set
			{
				SetProperty(ValueChangingID, value);
			}
		}

		/// <summary>
		/// The client-side equivalent of the ValueChanged event.
		/// <para>
		/// This event is raised after the value has been changed in the text editor.
		/// </para>
		/// </summary>
		[LocalizedDescription("LD_TextEditorClientEvents_ValueChanged")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.TextEditorValueChangedEventArgs" })]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[SwitchToDesignView(true), Editor(EventsDialogTypeName, typeof(UITypeEditor))]
		public string ValueChanged
		{
			get
			{
				return GetProperty(ValueChangedID);
			}
			set
			{
				SetProperty(ValueChangedID, value);
			}
		}

		/// <summary>
		/// The client-side equivalent of the TextChanged event.
		/// <para>
		/// This event is raised after the text has been changed in the text editor (this event may be raised on olur multiple times even after the value was changed).
		/// </para>
		/// </summary>
		[LocalizedDescription("LD_TextEditorClientEvents_TextChanged")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.TextEditorTextChangedEventArgs" })]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[SwitchToDesignView(true), Editor(EventsDialogTypeName, typeof(UITypeEditor))]
		public string TextChanged
		{
			get
			{
				return GetProperty(TextChangedID);
			}
			set
			{
				SetProperty(TextChangedID, value);
			}
		}

		/// <summary>
		/// The client-side equivalent of the KeyDown event.
		/// <para>
		/// This event is raised when a keyboard key has been pressed down in the text editor. This event is cancellable.
		/// </para>
		/// </summary>
		[LocalizedDescription("LD_TextEditorClientEvents_KeyDown")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.TextEditorKeyEventArgs" })]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[SwitchToDesignView(true), Editor(EventsDialogTypeName, typeof(UITypeEditor))]
		public string KeyDown
		{
			get
			{
				return GetProperty(KeyDownID);
			}
			set
			{
				SetProperty(KeyDownID, value);
			}
		}

		/// <summary>
		/// The client-side equivalent of the KeyPress event.
		/// <para>
		/// This event is raised when a keyboard key has been pressed in the text editor. This event is cancellable.
		/// </para>
		/// </summary>
		[LocalizedDescription("LD_TextEditorClientEvents_KeyPress")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.TextEditorKeyPressEventArgs" })]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[SwitchToDesignView(true), Editor(EventsDialogTypeName, typeof(UITypeEditor))]
		public string KeyPress
		{
			get
			{
				return GetProperty(KeyPressID);
			}
			set
			{
				SetProperty(KeyPressID, value);
			}
		}

		/// <summary>
		/// The client-side equivalent of the KeyUp event.
		/// <para>
		/// This event is raised when a pressed keyboard key has been released in the text editor. This event is cancellable.
		/// </para>
		/// </summary>
		[LocalizedDescription("LD_TextEditorClientEvents_KeyUp")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.TextEditorKeyEventArgs" })]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[SwitchToDesignView(true), Editor(EventsDialogTypeName, typeof(UITypeEditor))]
		public string KeyUp
		{
			get
			{
				return GetProperty(KeyUpID);
			}
			set
			{
				SetProperty(KeyUpID, value);
			}
		}

		/// <summary>
		/// The client-side equivalent of the Focus event.
		/// <para>
		/// This event is raised when the text editor has received the focus.
		/// </para>
		/// </summary>
		[LocalizedDescription("LD_TextEditorClientEvents_Focus")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.EventArgs" })]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[SwitchToDesignView(true), Editor(EventsDialogTypeName, typeof(UITypeEditor))]
		public string Focus
		{
			get
			{
				return GetProperty(FocusID);
			}
			set
			{
				SetProperty(FocusID, value);
			}
		}

		/// <summary>
		/// The client-side equivalent of the Blur event.
		/// <para>
		/// This event is raised before the text editor is about to be removed from the focus flow and can be used for early validation purposed.
		/// </para>
		/// </summary>
		[LocalizedDescription("LD_TextEditorClientEvents_Blur")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.EventArgs" })]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[SwitchToDesignView(true), Editor(EventsDialogTypeName, typeof(UITypeEditor))]
		public string Blur
		{
			get
			{
				return GetProperty(BlurID);
			}
			set
			{
				SetProperty(BlurID, value);
			}
		}

		/// <summary>
		/// The client-side equivalent of the Spin event.
		/// <para>
		/// Called when the text editor value is about to get changed - The spin is defined either via the spin buttons or via the mouse wheel. This event is cancellable.
		/// </para>
		/// </summary>
		[LocalizedDescription("LD_TextEditorClientEvents_Spin")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.TextEditorSpinEventArgs" })]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[SwitchToDesignView(true), Editor(EventsDialogTypeName, typeof(UITypeEditor))]
		public string Spin
		{
			get
			{
				return GetProperty(SpinID);
			}
			set
			{
				SetProperty(SpinID, value);
			}
		}

		/// <summary>
		/// The client-side equivalent of the InvalidValue event.
		/// <para>
		/// This event is raised when the value entered by the user is in not in the ValueRange.
		/// </para>
		/// </summary>
		[LocalizedDescription("LD_TextEditorClientEvents_InvalidValue")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.EventArgs" })]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[SwitchToDesignView(true), Editor(EventsDialogTypeName, typeof(UITypeEditor))]
		public string InvalidValueEntered
		{
			get
			{
				return GetProperty(InvalidValueID);
			}
			set
			{
				SetProperty(InvalidValueID, value);
			}
		}

		/// <summary>
		/// The client-side equivalent of the MouseDown event.
		/// <para>
		/// This event is raised when a mouse button is pressed inside editor area. This event is cancellable.
		/// </para>
		/// </summary>
		[LocalizedDescription("LD_TextEditorClientEvents_MouseDown")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.CancelEventArgs" })]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[SwitchToDesignView(true), Editor(EventsDialogTypeName, typeof(UITypeEditor))]
		public string MouseDown
		{
			get
			{
				return GetProperty(MouseDownID);
			}
			set
			{
				SetProperty(MouseDownID, value);
			}
		}

		/// <summary>
		/// The client-side equivalent of the MouseUp event.
		/// <para>
		/// This event is raised when mouse button is released inside editor area.
		/// </para>
		/// </summary>
		[LocalizedDescription("LD_TextEditorClientEvents_MouseUp")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.EventArgs" })]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[SwitchToDesignView(true), Editor(EventsDialogTypeName, typeof(UITypeEditor))]
		public string MouseUp
		{
			get
			{
				return GetProperty(MouseUpID);
			}
			set
			{
				SetProperty(MouseUpID, value);
			}
		}

		/// <summary>
		/// The client-side equivalent of the MouseMove event.
		/// <para>
		/// This event is raised when mouse pointer is moved over the editor area.
		/// </para>
		/// </summary>
		[LocalizedDescription("LD_TextEditorClientEvents_MouseMove")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.EventArgs" })]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[SwitchToDesignView(true), Editor(EventsDialogTypeName, typeof(UITypeEditor))]
		public string MouseMove
		{
			get
			{
				return GetProperty(MouseMoveID);
			}
			set
			{
				SetProperty(MouseMoveID, value);
			}
		}

		/// <summary>
		/// The client-side equivalent of the MouseOut event.
		/// <para>
		/// This event is raised when mouse pointer is moved out of the editor area.
		/// </para>
		/// </summary>
		[LocalizedDescription("LD_TextEditorClientEvents_MouseOut")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.EventArgs" })]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[SwitchToDesignView(true), Editor(EventsDialogTypeName, typeof(UITypeEditor))]
		public string MouseOut
		{
			get
			{
				return GetProperty(MouseOutID);
			}
			set
			{
				SetProperty(MouseOutID, value);
			}
		}


		/// <summary>
		///  The client-side equivalent of the CustomButtonClick event.
		/// <para>
		/// This event is raised when a custom button or an automatically added spin button is clicked. 		  
		/// All properties of the event args are enumerated by the cmdName property.
		/// The cmdName property for automatically added spin buttons are "Start.Spin.Up",  "Start.Spin.Down", 
		/// "Stop.Spin.Up" and "Stop.Spin.Down"
		/// </para>
		/// </summary>
		[LocalizedDescription("LD_TextEditorClientEvents_CustomButton")]
		[ClientSideEventArguments(new string[] { "sender", "Infragistics.Web.UI.WebTextEditor", "eventArgs", "Infragistics.Web.UI.CancelEventArgs" })]
		[DefaultValue("")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[SwitchToDesignView(true), Editor(EventsDialogTypeName, typeof(UITypeEditor))]
		public string CustomButtonClick
		{
			get
			{
				return GetProperty(CustomButtonClickID);
			}
			set
			{
				SetProperty(CustomButtonClickID, value);
			}
		}

		#endregion Public Properties

        #region Base class overrides


        /// <summary>
        /// Gets whether the specified client event will be post to the server after it is fired 
        /// before executing themb client side handler.
        /// </summary>
        /// <param name="indexOfClientEventName">The client-side event to check for postback usage</param>
        /// <returns></returns>
        protected override AutoPostBackFlag PostBackAction(int indexOfClientEventName)
        {
            // Only ValueChanged and CustomButtonClick can trigger a postback; their flags come
            // from the owning WebTextEditor.
            if (indexOfClientEventName == ValueChangedID)
                return ((WebTextEditor)Owner).AutoPostBackFlags.ValueChanged;
            else if (indexOfClientEventName == CustomButtonClickID)
                return ((WebTextEditor)Owner).AutoPostBackFlags.CustomButtonClick;

            // Every other client event stays on the client.
            return AutoPostBackFlag.Off;
        }
        #endregion Base class overrides

        #region Member Variables
        /// <summary>
        /// Order matters: entry i maps to id 3 + i, so reordering or inserting names would pair the
        /// properties above with the wrong client events.
        /// </summary>
        private static string[] _namesLocal = new string[]{
            
			"ValueChanging"
			, "ValueChanged"
			, "TextChanged"
			, "KeyDown"
			, "KeyPress"
			, "KeyUp"
			, "MouseDown"
			, "MouseUp"
			, "MouseMove"
			, "MouseOut"
			, "Focus"
			, "Blur"
			, "Spin"
			, "InvalidValue"
			, "CustomButtonClick"	
		};
		#endregion //Member Variables
    }
}
