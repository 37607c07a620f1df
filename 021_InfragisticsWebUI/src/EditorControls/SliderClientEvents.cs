using System;

using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Infragistics.Shared;
using Infragistics.Web.UI.Framework;
using System.Web.UI.HtmlControls;


namespace Infragistics.Web.UI.EditorControls
{
    /// <summary>
    /// Object for handling client side events of the Slider.
    /// </summary>
    public class SliderClientEvents : ClientEventsBase
    {
        #region Class Constants

        /// <summary>
        /// Each ID is the position of its event name in the combined name list. The base class
        /// holds positions 0 to 2, so the local IDs start at 3. ButtonMouseDown is entry 0 of
        /// _namesLocal and gets 3 + 0 = 3. Renumbering any constant without reordering _namesLocal
        /// makes that property read and write another event's handler.
        /// </summary>
        private const int ButtonMouseDownID = 3;
        private const int ButtonMouseOutID = 4;
        private const int ButtonMouseOverID = 5;

        /// <summary>
        /// Thumb IDs continue the sequence straight after the button IDs. They match entries 3 to 5
        /// of _namesLocal.
        /// </summary>
        private const int ThumbMouseDownID = 6;
        private const int ThumbMouseOutID = 7;
        private const int ThumbMouseOverID = 8;

        /// <summary>
        /// ValueChangedID is the one ID that PostBackAction checks. Changing it without moving
        /// "ValueChanged" in _namesLocal would attach the postback to the wrong event.
        /// </summary>
        private const int ValueChangingID = 9;
        private const int ValueChangedID = 10;
        
        /// <summary>
        /// Track, margin, tickmark and tickmark label IDs run in pairs, MouseDown before
        /// DoubleClick. This is the same order their names appear in _namesLocal.
        /// </summary>
        private const int TrackMouseDownID = 11;
        private const int TrackDoubleClickID = 12;

        private const int MarginMouseDownID = 13;
        private const int MarginDoubleClickID = 14;

        private const int TickmarkMouseDownID = 15;
        private const int TickmarkDoubleClickID = 16;

        private const int TickmarkLabelMouseDownID = 17;
        private const int TickmarkLabelDoubleClickID = 18;

        /// <summary>
        /// The constants here run Focus, Blur, KeyDown, the same order as the names in _namesLocal.
        /// The properties further down are declared in a different order, KeyDown first. Only the
        /// constants and the name list decide the mapping.
        /// </summary>
        private const int FocusID = 19;
        private const int BlurID = 20;
        private const int KeyDownID = 21;

        /// <summary>
        /// FormatValueLabelID is 22 because "FormatValueLabel" is entry 19 of _namesLocal, and 3 +
        /// 19 = 22.
        /// </summary>
        private const int FormatValueLabelID = 22;


        /// <summary>
		/// Number of properties for this object defined locally.
		/// </summary>
		private const int NumberOfPropertiesLocal = 21;

		/// <summary>
		/// Total number of properties for this object.
		/// </summary>
		protected const int NumberOfProperties = 24;


        #region Loaded

        /// <summary>
        /// LoadedID is the last ID, 23. It sits at entry 20, the final slot of _namesLocal. The
        /// local count is 21 names, IDs 3 through 23. The total count is 24 because of the 3 base
        /// positions. Adding an event means appending a name, giving it the next ID, and raising
        /// both counts by one.
        /// </summary>
        private const int LoadedID = 23;

        #endregion //Loaded
        #endregion //Class Constants



        #region Constructor (Internal)

        /// <summary>
        /// Initializes a new <b>SliderClientEvents</b> instance.
        /// </summary>
        /// <param name="owner">The object that owns this instance of SliderClientEvents.</param>
        /// <param name="trackViewState">Flag which, when true, indicates that we need to track the viewstate of this object.</param>
        protected internal SliderClientEvents(WebSlider owner, bool trackViewState)
            : base(owner, trackViewState)
        {
            // The local names are added once per instance, after the base constructor has
            // registered its own names. That order is what puts "ButtonMouseDown" at position 3.
            // Registering them earlier or twice would shift every ID above.
            this.AddNames(_namesLocal);
        }

        #endregion //Constructor (Internal)



        #region PostBackAction

        /// <summary>
        /// Decides, for one event position, whether the client may post back when that event fires.
        /// Only ValueChanged can post back; every other event, mouse, focus, key, format or load,
        /// returns Off.
        /// </summary>
        protected override AutoPostBackFlag PostBackAction(int indexOfClientEventName)
        {
            // The owner is the WebSlider passed to the constructor, so the cast holds for
            // instances built through it. The answer comes from the slider's own AutoPostBackFlags
            // at call time. A page that changes the flag later still sees the current setting.
            if (indexOfClientEventName == ValueChangedID)
                return ((WebSlider)this.Owner).AutoPostBackFlags.ValueChanged;
            // ValueChanging never posts back here, even though it fires just before ValueChanged.
            // A postback at that point would come before the value is settled.
            return AutoPostBackFlag.Off;
        }

        #endregion //PostBackAction

        #region Local Names

        /// <summary>
        /// The order of this array is the contract with the ID constants. Entry i belongs to ID 3 +
        /// i. Insert new names only at the end, or renumber every constant after the insertion
        /// point. The array is static and shared by all instances, so it must not be modified at
        /// run time.
        /// </summary>
        private static string[] _namesLocal = new string[] {
                "ButtonMouseDown",
                "ButtonMouseOut",
                "ButtonMouseOver",

                "ThumbMouseDown",
                "ThumbMouseOut",
                "ThumbMouseOver",

                "ValueChanging",
                "ValueChanged",

                "TrackMouseDown",
                "TrackDoubleClick",

                "MarginMouseDown",
                "MarginDoubleClick",

                "TickmarkMouseDown",
                "TickmarkDoubleClick",

                "TickmarkLabelMouseDown",
                "TickmarkLabelDoubleClick",

                "Focus",
                "Blur",
                "KeyDown",
                "FormatValueLabel", 

                "Loaded"
            };

        #endregion //Local Names



        #region Public Properties


        #region ButtonMouseDown

        /// <summary>
        /// Specifies the client function called when the mouse is pressed down on either the left or right button in the <see cref="WebSlider"/>. The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
        /// The event handler has the following signature:<br></br>
        /// functionName(sender, eventArgs) <br></br>
        /// sender - the WebSlider control firing the event<br></br>
        /// eventArgs - an object providing information about the event. It has the following properties:<br></br>
        /// 1. slider - the current WebSlider<br></br>
        /// 2. button - the Infragistics.Web.UI.EditorControls.SliderButton that is pressed
        /// 3. originalEvent - the MouseEvent object
        /// </summary>
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderButtonMouseEventArgs")]
		[DefaultValue("")]
		[LocalizedDescription("LD_SliderClientEvents_P_ButtonMouseDown")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
        public string ButtonMouseDown
        {
            // Each getter reads the stored string for its own ID. The attributes declare an empty
            // string as the default, meaning no handler is set.
            get
            {
                return this.GetProperty(ButtonMouseDownID);
            }
            set
            {
                // The value is either a JavaScript function name or the function's source, as the
                // summary describes. It is stored under the ButtonMouseDown ID, so it follows
                // whatever view state tracking the constructor enabled.
                this.SetProperty(ButtonMouseDownID, value);
            }
        }
        #endregion //ButtonMouseDown

        #region ButtonMouseOut

        /// <summary>
        /// Specifies the client function called when the mouse leaves either the left or right button in the <see cref="WebSlider"/>. The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
        /// The event handler has the following signature:<br></br>
        /// functionName(sender, eventArgs) <br></br>
        /// sender - the WebSlider control firing the event<br></br>
        /// eventArgs - an object providing information about the event. It has the following properties:<br></br>
        /// 1. slider - the current WebSlider<br></br>
        /// 2. button - the Infragistics.Web.UI.EditorControls.SliderButton that is pressed
        /// 3. originalEvent - the MouseEvent object
        /// </summary>
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderButtonMouseEventArgs")]
		[DefaultValue("")]
		[LocalizedDescription("LD_SliderClientEvents_P_ButtonMouseOut")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
        public string ButtonMouseOut
        {
            get
            {
                return this.GetProperty(ButtonMouseOutID);
            }
            set
            {
                this.SetProperty(ButtonMouseOutID, value);
            }
        }
        #endregion //ButtonMouseOut


        #region ButtonMouseOver

        /// <summary>
        /// Specifies the client function called when the mouse moves over either the left or right button in the <see cref="WebSlider"/>. The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
        /// The event handler has the following signature:<br></br>
        /// functionName(sender, eventArgs) <br></br>
        /// sender - the WebSlider control firing the event<br></br>
        /// eventArgs - an object providing information about the event. It has the following properties:<br></br>
        /// 1. slider - the current WebSlider<br></br>
        /// 2. button - the Infragistics.Web.UI.EditorControls.SliderButton that is pressed
        /// 3. originalEvent - the MouseEvent object
        /// </summary>
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderButtonMouseEventArgs")]
		[DefaultValue("")]
		[LocalizedDescription("LD_SliderClientEvents_P_ButtonMouseOver")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
        public string ButtonMouseOver
        {
            get
            {
                return this.GetProperty(ButtonMouseOverID);
            }
            set
            {
                this.SetProperty(ButtonMouseOverID, value);
            }
        }
        #endregion //ButtonMouseOver


        #region ThumbMouseDown

        /// <summary>
        /// Specifies the client function called when the mouse is pressed down on a thumb in the <see cref="WebSlider"/>. The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
        /// The event handler has the following signature:<br></br>
        /// functionName(sender, eventArgs) <br></br>
        /// sender - the WebSlider control firing the event<br></br>
        /// eventArgs - an object providing information about the event. It has the following properties:<br></br>
        /// 1. slider - the current WebSlider<br></br>
        /// 2. thumb - the Infragistics.Web.UI.EditorControls.Thumb that is pressed
        /// 3. originalEvent - the MouseEvent object
        /// </summary>
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderThumbMouseEventArgs")]
		[DefaultValue("")]
		[LocalizedDescription("LD_SliderClientEvents_P_ThumbMouseDown")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
        public string ThumbMouseDown
        {
            get
            {
                // Thumb handlers use the thumb event args type while button handlers use the
                // button one. The ID alone picks the slot, so the args type in the attribute must
                // be kept in step by hand.
                return this.GetProperty(ThumbMouseDownID);
            }
            set
            {
                this.SetProperty(ThumbMouseDownID, value);
            }
        }
        #endregion //ThumbMouseDown

        #region ThumbMouseOut

        /// <summary>
        /// Specifies the client function called when the mouse leaves a thumb in the <see cref="WebSlider"/>. The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
        /// The event handler has the following signature:<br></br>
        /// functionName(sender, eventArgs) <br></br>
        /// sender - the WebSlider control firing the event<br></br>
        /// eventArgs - an object providing information about the event. It has the following properties:<br></br>
        /// 1. slider - the current WebSlider<br></br>
        /// 2. thumb - the Infragistics.Web.UI.EditorControls.Thumb that is pressed
        /// 3. originalEvent - the MouseEvent object
        /// </summary>
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderThumbMouseEventArgs")]
		[DefaultValue("")]
		[LocalizedDescription("LD_SliderClientEvents_P_ThumbMouseOut")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
        public string ThumbMouseOut
        {
            get
            {
                return this.GetProperty(ThumbMouseOutID);
            }
            set
            {
                this.SetProperty(ThumbMouseOutID, value);
            }
        }
        #endregion //ThumbMouseOut

        #region ThumbMouseOver

        /// <summary>
        /// Specifies the client function called when the mouse moves over a thumb in the <see cref="WebSlider"/>. The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
        /// The event handler has the following signature:<br></br>
        /// functionName(sender, eventArgs) <br></br>
        /// sender - the WebSlider control firing the event<br></br>
        /// eventArgs - an object providing information about the event. It has the following properties:<br></br>
        /// 1. slider - the current WebSlider<br></br>
        /// 2. thumb - the Infragistics.Web.UI.EditorControls.Thumb that is pressed
        /// 3. originalEvent - the MouseEvent object
        /// </summary>
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderThumbMouseEventArgs")]
		[DefaultValue("")]
		[LocalizedDescription("LD_SliderClientEvents_P_ThumbMouseOver")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
        public string ThumbMouseOver
        {
            get
            {
                return this.GetProperty(ThumbMouseOverID);
            }
            set
            {
                this.SetProperty(ThumbMouseOverID, value);
            }
        }
        #endregion //ThumbMouseOver

        #region ValueChanging

        /// <summary>
        /// Specifies the client function called before the value of the <see cref="WebSlider"/> changes. The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
        /// The event handler has the following signature:<br></br>
        /// functionName(sender, eventArgs) <br></br>
        /// sender - the WebSlider control firing the event<br></br>
        /// eventArgs - an object providing information about the event. It has the following properties:<br></br>
        /// 1. cancel - Allows you to cancel the vlaue change of the slider.
        /// 2. value - the new value of the slider<br></br>
        /// 3. slider - the WebSlider that is currently changing the value
        /// </summary>
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderValueChangingEventArgs")]
		[DefaultValue("")]
		[LocalizedDescription("LD_SliderClientEvents_P_ValueChanging")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
        public string ValueChanging
        {
            get
            {
                // ValueChanging runs before the change and its args carry a cancel flag. That is
                // why it is kept separate from ValueChanged, which cannot stop the change.
                return this.GetProperty(ValueChangingID);
            }
            set
            {
                this.SetProperty(ValueChangingID, value);
            }
        }
        #endregion //ValueChanging

        #region ValueChanged

        /// <summary>
        /// Specifies the client function called when the value of the <see cref="WebSlider"/> has changed .The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
        /// The event handler has the following signature:<br></br>
        /// functionName(sender, eventArgs) <br></br>
        /// sender - the WebSlider control firing the event<br></br>
        /// eventArgs - an object providing information about the event. It has the following properties:<br></br>
        /// 1. value - the new value of the slider<br></br>
        /// 2. slider - the WebSlider that is currently changing the value
        /// </summary>
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderValueChangedEventArgs")]
		[DefaultValue("")]
		[LocalizedDescription("LD_SliderClientEvents_P_ValueChanged")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
        public string ValueChanged
        {
            get
            {
                // This is the only stored handler whose event can also trigger a postback, through
                // PostBackAction. Setting a handler here does not itself turn postback on; the
                // owner's AutoPostBackFlags.ValueChanged decides that.
                return this.GetProperty(ValueChangedID);
            }
            set
            {
                // An empty value leaves the client handler unset. Whether a postback happens still
                // depends only on the owner's flag.
                this.SetProperty(ValueChangedID, value);
            }
        }

        #endregion //ValueChanged

        #region TrackMouseDown

        /// <summary>
        /// Specifies the client function called when the mouse is pressed down on the track of the <see cref="WebSlider"/> .The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
        /// The event handler has the following signature:<br></br>
        /// functionName(sender, eventArgs) <br></br>
        /// sender - the WebSlider control firing the event<br></br>
        /// eventArgs - an object providing information about the event. It has the following properties:<br></br>
        /// 1. slider - the WebSlider that is currently the mouse is pressed down on
        /// 2. track - the track currently under the mouse
        /// 3. originalEvent - the MouseEvent object
        /// </summary>
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderTrackMouseEventArgs")]
		[DefaultValue("")]
		[LocalizedDescription("LD_SliderClientEvents_P_TrackMouseDown")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
        public string TrackMouseDown
        {
            get
            {
                return this.GetProperty(TrackMouseDownID);
            }
            set
            {
                this.SetProperty(TrackMouseDownID, value);
            }
        }
        #endregion //TrackMouseDown

        #region TrackDoubleClick

        /// <summary>
        /// Specifies the client function called when the mouse is double clicked on the track of the <see cref="WebSlider"/> .The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
        /// The event handler has the following signature:<br></br>
        /// functionName(sender, eventArgs) <br></br>
        /// sender - the WebSlider control firing the event<br></br>
        /// eventArgs - an object providing information about the event. It has the following properties:<br></br>
        /// 1. slider - the WebSlider that is currently the mouse is pressed down on
        /// 2. track - the track currently under the mouse
        /// 3. originalEvent - the MouseEvent object
        /// </summary>
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderTrackMouseEventArgs")]
		[DefaultValue("")]
		[LocalizedDescription("LD_SliderClientEvents_P_TrackDoubleClick")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
        public string TrackDoubleClick
        {
            get
            {
                return this.GetProperty(TrackDoubleClickID);
            }
            set
            {
                this.SetProperty(TrackDoubleClickID, value);
            }
        }
        #endregion //TrackDoubleClick

        #region MarginMouseDown

        /// <summary>
        /// Specifies the client function called when the mouse is pressed down on the margin of the <see cref="WebSlider"/> .The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
        /// The event handler has the following signature:<br></br>
        /// functionName(sender, eventArgs) <br></br>
        /// sender - the WebSlider control firing the event<br></br>
        /// eventArgs - an object providing information about the event. It has the following properties:<br></br>
        /// 1. slider - the WebSlider that is currently the mouse is pressed down on
        /// 2. margin - the margin currently under the mouse
        /// 3. originalEvent - the MouseEvent object
        /// </summary>
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderButtonMouseEventArgs")]
		[DefaultValue("")]
		[LocalizedDescription("LD_SliderClientEvents_P_MarginMouseDown")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
        public string MarginMouseDown
        {
            get
            {
                // Margin events declare the button mouse event args type in their attribute rather
                // than a margin-specific one. A client handler should read the properties that
                // type provides.
                return this.GetProperty(MarginMouseDownID);
            }
            set
            {
                this.SetProperty(MarginMouseDownID, value);
            }
        }
        #endregion //MarginMouseDown

        #region MarginDoubleClick

        /// <summary>
        /// Specifies the client function called when the mouse is double clicked on the margin of the <see cref="WebSlider"/> .The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
        /// The event handler has the following signature:<br></br>
        /// functionName(sender, eventArgs) <br></br>
        /// sender - the WebSlider control firing the event<br></br>
        /// eventArgs - an object providing information about the event. It has the following properties:<br></br>
        /// 1. slider - the WebSlider that is currently the mouse is pressed down on
        /// 2. margin - the margin currently under the mouse
        /// 3. originalEvent - the MouseEvent object
        /// </summary>
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderButtonMouseEventArgs")]
		[DefaultValue("")]
		[LocalizedDescription("LD_SliderClientEvents_P_MarginDoubleClick")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
        public string MarginDoubleClick
        {
            get
            {
                return this.GetProperty(MarginDoubleClickID);
            }
            set
            {
                this.SetProperty(MarginDoubleClickID, value);
            }
        }
        #endregion //MarginDoubleClick


        #region TickmarkMouseDown

        /// <summary>
        /// Specifies the client function called when the mouse is pressed down on a tickmark of the <see cref="WebSlider"/> .The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
        /// The event handler has the following signature:<br></br>
        /// functionName(sender, eventArgs) <br></br>
        /// sender - the WebSlider control firing the event<br></br>
        /// eventArgs - an object providing information about the event. It has the following properties:<br></br>
        /// 1. slider - the WebSlider that is currently the mouse is pressed down on
        /// 2. tickmark - the tickmark currently under the mouse
        /// 3. originalEvent - the MouseEvent object
        /// </summary>
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderTickmarkMouseEventArgs")]
		[DefaultValue("")]
		[LocalizedDescription("LD_SliderClientEvents_P_TickmarkMouseDown")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
        public string TickmarkMouseDown
        {
            get
            {
                return this.GetProperty(TickmarkMouseDownID);
            }
            set
            {
                this.SetProperty(TickmarkMouseDownID, value);
            }
        }
        #endregion //TickmarkMouseDown

        #region TickmarkDoubleClick

        /// <summary>
        /// Specifies the client function called when the mouse is double clicked on a tickmark of the <see cref="WebSlider"/> .The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
        /// The event handler has the following signature:<br></br>
        /// functionName(sender, eventArgs) <br></br>
        /// sender - the WebSlider control firing the event<br></br>
        /// eventArgs - an object providing information about the event. It has the following properties:<br></br>
        /// 1. slider - the WebSlider that is currently the mouse is pressed down on
        /// 2. tickmark - the tickmark currently under the mouse
        /// 3. originalEvent - the MouseEvent object
        /// </summary>
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderTickmarkMouseEventArgs")]
		[DefaultValue("")]
		[LocalizedDescription("LD_SliderClientEvents_P_TickmarkDoubleClick")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
        public string TickmarkDoubleClick
        {
            get
            {
                return this.GetProperty(TickmarkDoubleClickID);
            }
            set
            {
                this.SetProperty(TickmarkDoubleClickID, value);
            }
        }
        #endregion //TickmarkDoubleClick


        #region TickmarkLabelMouseDown

        /// <summary>
        /// Specifies the client function called when the mouse is pressed down on a tickmark label of the <see cref="WebSlider"/> .The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
        /// The event handler has the following signature:<br></br>
        /// functionName(sender, eventArgs) <br></br>
        /// sender - the WebSlider control firing the event<br></br>
        /// eventArgs - an object providing information about the event. It has the following properties:<br></br>
        /// 1. slider - the WebSlider that is currently the mouse is pressed down on
        /// 2. tickmark - the tickmark currently under the mouse
        /// 3. originalEvent - the MouseEvent object
        /// </summary>
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderTickmarkMouseEventArgs")]
		[DefaultValue("")]
		[LocalizedDescription("LD_SliderClientEvents_P_TickmarkLabelMouseDown")]
		[NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
        public string TickmarkLabelMouseDown
        {
            get
            {
                // Tickmark label events share the tickmark event args type with tickmark events.
                // The handler tells them apart by which property, label or mark, it was registered
                // under, not by the args.
                return this.GetProperty(TickmarkLabelMouseDownID);
            }
            set
            {
                this.SetProperty(TickmarkLabelMouseDownID, value);
            }
        }
        #endregion //TickmarkLabelMouseDown

        #region TickmarkLabelDoubleClick

        /// <summary>
        /// Specifies the client function called when the mouse is double clicked on a tickmark label of the <see cref="WebSlider"/> .The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
        /// The event handler has the following signature:<br></br>
        /// functionName(sender, eventArgs) <br></br>
        /// sender - the WebSlider control firing the event<br></br>
        /// eventArgs - an object providing information about the event. It has the following properties:<br></br>
        /// 1. slider - the WebSlider that is currently the mouse is pressed down on
        /// 2. tickmark - the tickmark label currently under the mouse
        /// 3. originalEvent - the MouseEvent object
        /// </summary>
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderTickmarkMouseEventArgs")]
		[DefaultValue("")]
		[LocalizedDescription("LD_SliderClientEvents_P_TickmarkLabelDoubleClick")]
		[System.ComponentModel.NotifyParentProperty(true)]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [SwitchToDesignView(true)]
        public string TickmarkLabelDoubleClick
        {
            get
            {
                return this.GetProperty(TickmarkLabelDoubleClickID);
            }
            set
            {
                this.SetProperty(TickmarkLabelDoubleClickID, value);
            }
        }


        #endregion //TickmarkLabelDoubleClick

        #region KeyDown

        /// <summary>
        /// Specifies the client function called when a key is pressed while the <see cref="WebSlider"/> is focused. The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
        /// The event handler has the following signature:<br></br>
        /// functionName(sender, eventArgs) <br></br>
        /// sender - the WebSlider control firing the event<br></br>
        /// eventArgs - an object providing information about the event. It has the following properties:<br></br>
        /// 1. slider - the current WebSlider
        /// 2. originalEvent - the KeyboardEvent object
        /// </summary>
        [System.ComponentModel.NotifyParentProperty(true)]
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.EventArgs")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizedDescription("LD_SliderClientEvents_P_KeyDown")]
        [SwitchToDesignView(true)]
        [DefaultValue("")]
        public string KeyDown
        {
            get
            {
                // KeyDown has ID 21, after Focus and Blur, even though it is declared before them
                // in this class.
                return this.GetProperty(KeyDownID);
            }
            set
            {
                this.SetProperty(KeyDownID, value);
            }
        }
        #endregion //KeyDown


        #region Focus

        /// <summary>
        /// Specifies the client function called when the <see cref="WebSlider"/> is focused. The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
        /// The event handler has the following signature:<br></br>
        /// functionName(sender, eventArgs) <br></br>
        /// sender - the WebSlider control firing the event<br></br>
        /// eventArgs - an object providing information about the event. It has the following properties:<br></br>
        /// 1. slider - the current WebSlider
        /// </summary>
        [NotifyParentProperty(true)]
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.EventArgs")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [DefaultValue("")]
        [LocalizedDescription("LD_SliderClientEvents_P_Focus")]
        [SwitchToDesignView(true)]
        public string Focus
        {
            get
            {
                // Focus and Blur use the general event args type. Their handlers receive only the
                // slider, not an original browser event.
                return this.GetProperty(FocusID);
            }
            set
            {
                this.SetProperty(FocusID, value);
            }
        }
        #endregion //Focus

        #region Blur

        /// <summary>
        /// Specifies the client function called when the <see cref="WebSlider"/> loses the focus. The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
        /// The event handler has the following signature:<br></br>
        /// functionName(sender, eventArgs) <br></br>
        /// sender - the WebSlider control firing the event<br></br>
        /// eventArgs - an object providing information about the event. It has the following properties:<br></br>
        /// 1. slider - the current WebSlider
        /// </summary>
        [NotifyParentProperty(true)]
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.EventArgs")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizedDescription("LD_SliderClientEvents_P_Blur")]
        [SwitchToDesignView(true)]
        [DefaultValue("")]
        public string Blur
        {
            get
            {
                return this.GetProperty(BlurID);
            }
            set
            {
                this.SetProperty(BlurID, value);
            }
        }

        #endregion //Blur


        #region FormatValueLabel

        /// <summary>
		/// Specifies the client function called when the <see cref="WebSlider"/> is about to format tickmark labels as well as the tracker label. 
		/// The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
		/// The event handler has the following signature:<br></br>
		/// functionName(sender, eventArgs) <br></br>
		/// sender - the WebSlider control firing the event<br></br>
		/// eventArgs - an object providing information about the event. It has the following properties:<br></br>
		/// 1. tickmark - the Tickmark object being formatted. undefined if the label is that of the value tracker.
		/// 2. isValueTrackerLabel - True if the label currently being formatted is that of the value tracker. False otherwise.
		/// 3. formattedValue - the currently formatted value before this event is called. You can set your own 
		/// formatted value here (as a string) in which case the formatter (Format function) is not called, and thus 'prefix', 
		/// 'suffix', 'significantDigits' properties are not used to post-process the formattedValue. FormattingPreset is the only 
		/// formatting attribute used in that case.
		/// </summary>
		[Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.SliderFormatValueLabelEventArgs")]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]		
		[DefaultValue("")]
		[LocalizedDescription("LD_SliderClientEvents_P_FormatValueLabel")]
		[NotifyParentProperty(true)]
		[SwitchToDesignView(true)]
		public string FormatValueLabel
		{
			get
			{
				// When a handler sets formattedValue, the built-in formatter is skipped. Prefix,
				// suffix and significant digit settings are then not applied; only the formatting
				// preset is still used.
				return this.GetProperty( FormatValueLabelID );
			}
			set
			{
				this.SetProperty( FormatValueLabelID, value );
			}
		}

		#endregion // FormatValueLabel

        #region Loaded

        /// <summary>
        /// Specifies the client function called after the <see cref="WebSlider"/> has finished loading.. The name of JavaScript function which should be fired when the event occurs or the source of the JavaScript function. 
        /// The event handler has the following signature:<br></br>
        /// functionName(sender, eventArgs) <br></br>
        /// sender - the WebSlider control firing the event<br></br>
        /// eventArgs - an object providing information about the event. It has the following properties:<br></br>
        /// 1. slider - the WebSlider that has finished loading
        /// </summary>
        [Infragistics.Web.UI.Framework.ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSlider", "eventArgs", "Infragistics.Web.UI.EventArgs" )]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        [DefaultValue("")]
        [LocalizedDescription("LD_SliderClientEvents_P_Loaded")]
        [NotifyParentProperty(true)]
        [SwitchToDesignView(true)]
        public string Loaded
        {
            get
            {
                // Loaded reads the last slot, ID 23. Any event added later must take ID 24 and be
                // appended after "Loaded" in _namesLocal.
                return this.GetProperty(LoadedID);
            }
            set
            {
                this.SetProperty( LoadedID, value );
            }
        }

        #endregion //Loaded

        #endregion //Public Properties
    }
}
