using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Resources;
using System.Web.UI;

using Infragistics.WebUI.Shared;
using Infragistics.WebUI.Design;

namespace Infragistics.WebUI.WebControls.Buttons
{
	#region ButtonClientSideEvents

	/// <summary>
	/// This type of Client Side Event class is limitted to raising only such events which make sense
	/// for 'button-like' user interface elements.
	/// </summary>
	public class ButtonClientSideEvents : IStateManager
	{
		#region Private Variables

		/// <summary>
		/// Each key names one handler in the state bag and in its saved state, so keys must stay
		/// distinct. The bag is created case-sensitive, so "A" and "a" would count as different
		/// keys.
		/// </summary>
		private const string InitializeID = "A";
		private const string ClickID = "B";
		private const string PaintID = "C";
		private const string KeyDownID = "D";
		private const string KeyUpID = "E";
		private const string BlurID = "F";
		private const string FocusID = "H";
		private const string MouseDownID = "G";
		private const string MouseUpID = "K";                                                                                                                                                                                                                       
		private const string MouseMoveID = "L";
		private const string MouseOutID = "M";
		private const string MouseOverID = "N";

		/// <summary>
		/// The editor is named by an assembly-qualified string, so the type is looked up by name
		/// only when a designer asks for it.
		/// </summary>
		private const string ClientSideEventEditor = "Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";

		#endregion //Private Variables
			
		#region Base Class Overrides

		#region ToString

		/// <summary>
		/// Retrieves a string representation of the instance.
		/// </summary>
		/// <returns>String if it has data, otherwise returns an empty string.</returns>
		public override string ToString()
		{
			// With no handler set, the result stays empty.
			string result = string.Empty;

			if ( HasData() )
			{
				try
				{
					// If the resource is missing, debug builds assert and release builds fall back
					// to the empty string.
					result = Shared.SR.GetString("Button_ToString_HasData");
				}
				catch (MissingManifestResourceException)
				{
					Debug.Assert( false, "Localizable string not found." );
				}
			}

			return result;
		}

		#endregion ToString

		#endregion //Base Class Overrides

		#region ClientSideEvents


        /// <summary>
        /// The name of a Javascript function or scripting expression that is executed when the button is initialized
        /// </summary>
        /// <remarks>The expression supplies a single parameter to the function, a reference to the Infragistics.WebUI.WebControls.Button's Javascript object. See Button object in the object model.<p></p>Event handlers take the form - function /*yourFunctionName*/(oButton){ /*Do Something*/ }</remarks>
        /// <example>
        /// <code title="Remarks Example">
        /// <![CDATA[
        /// function myButton_OnInitialize(oButton)
        /// {
        ///     alert('OnInitialize');
        /// }
        /// ]]>
        /// </code>
        /// </example>
        /// <seealso cref="Infragistics.WebUI.WebControls.Button.ClientSideEvents" />
		[
		DefaultValue(""),
		NotifyParentProperty(true),
		Editor(ClientSideEventEditor, typeof(UITypeEditor)),
		LocalizedDescription("LD_ClientSideEvents_Initialize"),
		Infragistics.WebUI.Design.ClientSideEventArguments("oButton")
		]
        public string Initialize
        {
            get 
			{
				// A missing entry, a null, or a non-string value all read as empty, so this getter
				// never returns null. Reading through ViewState creates the bag if it does not
				// exist yet.
				object o = ViewState[InitializeID];
				if ( o is String )
					return (string)o;

				return string.Empty; 
			}
            // Once tracking has started, a value set here is marked dirty and goes into the saved
            // state.
            set { ViewState[InitializeID] = value; }
        }


        /// <summary>
        /// The name of a Javascript function or scripting expression that is executed when the button is clicked
        /// </summary>
        /// <remarks>The expression supplies two parameters to the function, a reference to the Infragistics.WebUI.WebControls.Button's Javascript object (see Button object in the object model) and a reference to the object representing the event.<p></p>Event handlers take the form - function /*yourFunctionName*/(oButton, oEvent){ /*Do Something*/ }</remarks>
        /// <example>
        /// <code title="Remarks Example">
        /// <![CDATA[
        /// function myButton_OnClick(oButton, oEvent)
        /// {
        ///     alert('OnClick');
        ///     oEvent.cancel = true;
        /// }
        /// ]]>
        /// </code>
        /// </example>
        /// <seealso cref="Infragistics.WebUI.WebControls.Button.ClientSideEvents" />
		[
		DefaultValue(""),
		NotifyParentProperty(true),
		Editor(ClientSideEventEditor, typeof(UITypeEditor)),
		LocalizedDescription("LD_ClientSideEvents_Click"),
		Infragistics.WebUI.Design.ClientSideEventArguments("oButton, oEvent")
		]
		public string Click
        {
            get 
			{
				object o = ViewState[ClickID];
				if ( o is String )
					return (string)o;

				return string.Empty; 
			}
			set { ViewState[ClickID] = value; }
        }


        /// <summary>
        /// The name of a Javascript function or scripting expression that is executed when the button is rendered on the client. Does not work in Opera.
        /// </summary>
        /// <remarks>The expression supplies two parameters to the function, a reference to the Infragistics.WebUI.WebControls.Button's Javascript object (see Button object in the object model) and a reference to the object representing the event.<p></p>Event handlers take the form - function /*yourFunctionName*/(oButton, oEvent){ /*Do Something*/ }</remarks>
        /// <example>
        /// <code title="Remarks Example">
        /// <![CDATA[
        /// function myButton_Paint(oButton, oEvent)
        /// {
        ///     alert('Paint');
        ///     oEvent.cancel = true;
        /// }
        /// ]]>
        /// </code>
        /// </example>
        /// <seealso cref="Infragistics.WebUI.WebControls.Button.ClientSideEvents" />
		[
		DefaultValue(""),
		NotifyParentProperty(true),
		Editor(ClientSideEventEditor, typeof(UITypeEditor)),
		LocalizedDescription("LD_ClientSideEvents_Paint"),
		Infragistics.WebUI.Design.ClientSideEventArguments("oButton, oEvent")
		]
		public string Paint
        {
            get 
			{
				object o = ViewState[PaintID];
				if ( o is String )
					return (string)o;

				return string.Empty; 
			}
			set { ViewState[PaintID] = value; }
        }


        /// <summary>
        /// The name of a Javascript function or scripting expression that is executed when a key is pressed, browser specific behavior for onkeypress: http://msdn.microsoft.com/workshop/author/dhtml/reference/events.asp?frame=true#onkeypress_1
        /// </summary>
        /// <remarks>The expression supplies two parameters to the function, a reference to the Infragistics.WebUI.WebControls.Button's Javascript object (see Button object in the object model) and a reference to the object representing the event.<p></p>Event handlers take the form - function /*yourFunctionName*/(oButton, oEvent){ /*Do Something*/ }</remarks>
        /// <example>
        /// <code title="Remarks Example">
        /// <![CDATA[
        /// function myButton_KeyDown(oButton, oEvent)
        /// {
        ///     alert('OnKeyDown');
        ///     oEvent.cancel = true;
        /// }
        /// ]]>
        /// </code>
        /// </example>
        /// <seealso cref="Infragistics.WebUI.WebControls.Button.ClientSideEvents" />
		[
		DefaultValue(""),
		NotifyParentProperty(true),
		Editor(ClientSideEventEditor, typeof(UITypeEditor)),
		LocalizedDescription("LD_ClientSideEvents_KeyDown"),
		Infragistics.WebUI.Design.ClientSideEventArguments("oButton, oEvent")
		]
		public string KeyDown
        {
            get 
			{
				object o = ViewState[KeyDownID];
				if ( o is String )
					return (string)o;

				return string.Empty; 
			}
			set { ViewState[KeyDownID] = value; }
        }


        /// <summary>
        /// The name of a Javascript function or scripting expression that is executed when a key is released, browser specific behavior for onkeyup: http://msdn.microsoft.com/workshop/author/dhtml/reference/events.asp?frame=true#onkeyup
        /// </summary>
        /// <remarks>The expression supplies two parameters to the function, a reference to the Infragistics.WebUI.WebControls.Button's Javascript object (see Button object in the object model) and a reference to the object representing the event.<p></p>Event handlers take the form - function /*yourFunctionName*/(oButton, oEvent){ /*Do Something*/ }</remarks>
        /// <example>
        /// <code title="Remarks Example">
        /// <![CDATA[
        /// function myButton_KeyUp(oButton, oEvent)
        /// {
        ///     alert('OnKeyUp');
        ///     oEvent.cancel = true;
        /// }
        /// ]]>
        /// </code>
        /// </example>
        /// <seealso cref="Infragistics.WebUI.WebControls.Button.ClientSideEvents" />
		[
		DefaultValue(""),
		NotifyParentProperty(true),
		Editor(ClientSideEventEditor, typeof(UITypeEditor)),
		LocalizedDescription("LD_ClientSideEvents_KeyUp"),
		Infragistics.WebUI.Design.ClientSideEventArguments("oButton, oEvent")
		]
		public string KeyUp
        {
            get 
			{
				object o = ViewState[KeyUpID];
				if ( o is String )
					return (string)o;

				return string.Empty; 
			}
			set { ViewState[KeyUpID] = value; }
        }


        /// <summary>
        /// The name of a Javascript function or scripting expression that is executed when the button is in focus
        /// </summary>
        /// <remarks>The expression supplies two parameters to the function, a reference to the Infragistics.WebUI.WebControls.Button's Javascript object (see Button object in the object model) and a reference to the object representing the event.<p></p>Event handlers take the form - function /*yourFunctionName*/(oButton, oEvent){ /*Do Something*/ }</remarks>
        /// <example>
        /// <code title="Remarks Example">
        /// <![CDATA[
        /// function myButton_Focus(oButton, oEvent)
        /// {
        ///     alert('OnFocus');
        ///     oEvent.cancel = true;
        /// }
        /// ]]>
        /// </code>
        /// </example>
        /// <seealso cref="Infragistics.WebUI.WebControls.Button.ClientSideEvents" />
		[
		DefaultValue(""),
		NotifyParentProperty(true),
		Editor(ClientSideEventEditor, typeof(UITypeEditor)),
		LocalizedDescription("LD_ClientSideEvents_Focus"),
		Infragistics.WebUI.Design.ClientSideEventArguments("oButton, oEvent")
		]
		public string Focus
        {
            get 
			{
				object o = ViewState[FocusID];
				if ( o is String )
					return (string)o;

				return string.Empty; 
			}
			set { ViewState[FocusID] = value; }
        }


        /// <summary>
        /// The name of a Javascript function or scripting expression that is executed when the button loses focus
        /// </summary>
        /// <remarks>The expression supplies two parameters to the function, a reference to the Infragistics.WebUI.WebControls.Button's Javascript object (see Button object in the object model) and a reference to the object representing the event.<p></p>Event handlers take the form - function /*yourFunctionName*/(oButton, oEvent){ /*Do Something*/ }</remarks>
        /// <example>
        /// <code title="Remarks Example">
        /// <![CDATA[
        /// function myButton_Blur(oButton, oEvent)
        /// {
        ///     alert('OnBlur');
        ///     oEvent.cancel = true;
        /// }
        /// ]]>
        /// </code>
        /// </example>
        /// <seealso cref="Infragistics.WebUI.WebControls.Button.ClientSideEvents" />
		[
		DefaultValue(""),
		NotifyParentProperty(true),
		Editor(ClientSideEventEditor, typeof(UITypeEditor)),
		LocalizedDescription("LD_ClientSideEvents_Blur"),
		Infragistics.WebUI.Design.ClientSideEventArguments("oButton, oEvent")
		]
		public string Blur
        {
            get 
			{
				object o = ViewState[BlurID];
				if ( o is String )
					return (string)o;

				return string.Empty; 
			}
			set { ViewState[BlurID] = value; }
        }


        /// <summary>
        /// The name of a Javascript function or scripting expression that is executed when a mouse button is depressed
        /// </summary>
        /// <remarks>The expression supplies two parameters to the function, a reference to the Infragistics.WebUI.WebControls.Button's Javascript object (see Button object in the object model) and a reference to the object representing the event.<p></p>Event handlers take the form - function /*yourFunctionName*/(oButton, oEvent){ /*Do Something*/ }</remarks>
        /// <example>
        /// <code title="Remarks Example">
        /// <![CDATA[
        /// function myButton_MouseDown(oButton, oEvent)
        /// {
        ///     alert('OnMouseDown');
        ///     oEvent.cancel = true;
        /// }
        /// ]]>
        /// </code>
        /// </example>
        /// <seealso cref="Infragistics.WebUI.WebControls.Button.ClientSideEvents" />
		[
		DefaultValue(""),
		NotifyParentProperty(true),
		Editor(ClientSideEventEditor, typeof(UITypeEditor)),
		LocalizedDescription("LD_ClientSideEvents_MouseDown"),
		Infragistics.WebUI.Design.ClientSideEventArguments("oButton, oEvent")
		]
		public string MouseDown
        {
            get 
			{
				object o = ViewState[MouseDownID];
				if ( o is String )
					return (string)o;

				return string.Empty; 
			}
			set { ViewState[MouseDownID] = value; }
        }


        /// <summary>
        /// The name of a Javascript function or scripting expression that is executed when a mouse button is released
        /// </summary>
        /// <remarks>The expression supplies two parameters to the function, a reference to the Infragistics.WebUI.WebControls.Button's Javascript object (see Button object in the object model) and a reference to the object representing the event.<p></p>Event handlers take the form - function /*yourFunctionName*/(oButton, oEvent){ /*Do Something*/ }</remarks>
        /// <example>
        /// <code title="Remarks Example">
        /// <![CDATA[
        /// function myButton_MouseUp(oButton, oEvent)
        /// {
        ///     alert('OnMouseUp');
        ///     oEvent.cancel = true;
        /// }
        /// ]]>
        /// </code>
        /// </example>
        /// <seealso cref="Infragistics.WebUI.WebControls.Button.ClientSideEvents" />
		[
		DefaultValue(""),
		NotifyParentProperty(true),
		Editor(ClientSideEventEditor, typeof(UITypeEditor)),
		LocalizedDescription("LD_ClientSideEvents_MouseUp"),
		Infragistics.WebUI.Design.ClientSideEventArguments("oButton, oEvent")
		]
		public string MouseUp
        {
            get 
			{
				object o = ViewState[MouseUpID];
				if ( o is String )
					return (string)o;

				return string.Empty; 
			}
			set { ViewState[MouseUpID] = value; }
        }


        /// <summary>
        /// The name of a Javascript function or scripting expression that is executed when the mouse moves
        /// </summary>
        /// <remarks>The expression supplies two parameters to the function, a reference to the Infragistics.WebUI.WebControls.Button's Javascript object (see Button object in the object model) and a reference to the object representing the event.<p></p>Event handlers take the form - function /*yourFunctionName*/(oButton, oEvent){ /*Do Something*/ }</remarks>
        /// <example>
        /// <code title="Remarks Example">
        /// <![CDATA[
        /// function myButton_MouseMove(oButton, oEvent)
        /// {
        ///     alert('OnMouseMove');
        ///     oEvent.cancel = true;
        /// }
        /// ]]>
        /// </code>
        /// </example>
        /// <seealso cref="Infragistics.WebUI.WebControls.Button.ClientSideEvents" />
		[
		DefaultValue(""),
		NotifyParentProperty(true),
		Editor(ClientSideEventEditor, typeof(UITypeEditor)),
		LocalizedDescription("LD_ClientSideEvents_MouseMove"),
		Infragistics.WebUI.Design.ClientSideEventArguments("oButton, oEvent")
		]
		public string MouseMove
        {
            get 
			{
				object o = ViewState[MouseMoveID];
				if ( o is String )
					return (string)o;

				return string.Empty; 
			}
			set { ViewState[MouseMoveID] = value; }
        }


        /// <summary>
        /// The name of a Javascript function or scripting expression that is executed when the mouse moves from over the button to still nearby but not directly over the button
        /// </summary>
        /// <remarks>The expression supplies two parameters to the function, a reference to the Infragistics.WebUI.WebControls.Button's Javascript object (see Button object in the object model) and a reference to the object representing the event.<p></p>Event handlers take the form - function /*yourFunctionName*/(oButton, oEvent){ /*Do Something*/ }</remarks>
        /// <example>
        /// <code title="Remarks Example">
        /// <![CDATA[
        /// function myButton_MouseOut(oButton, oEvent)
        /// {
        ///     alert('OnMouseOut');
        ///     oEvent.cancel = true;
        /// }
        /// ]]>
        /// </code>
        /// </example>
        /// <seealso cref="Infragistics.WebUI.WebControls.Button.ClientSideEvents" />
		[
		DefaultValue(""),
		NotifyParentProperty(true),
		Editor(ClientSideEventEditor, typeof(UITypeEditor)),
		LocalizedDescription("LD_ClientSideEvents_MouseOut"),
		Infragistics.WebUI.Design.ClientSideEventArguments("oButton, oEvent")
		]
		public string MouseOut
        {
            get 
			{
				object o = ViewState[MouseOutID];
				if ( o is String )
					return (string)o;

				return string.Empty; 
			}
			set { ViewState[MouseOutID] = value; }
        }


        /// <summary>
        /// The name of a Javascript function or scripting expression that is executed when the mouse moves over the button
        /// </summary>
        /// <remarks>The expression supplies two parameters to the function, a reference to the Infragistics.WebUI.WebControls.Button's Javascript object (see Button object in the object model) and a reference to the object representing the event.<p></p>Event handlers take the form - function /*yourFunctionName*/(oButton, oEvent){ /*Do Something*/ }</remarks>
        /// <example>
        /// <code title="Remarks Example">
        /// <![CDATA[
        /// function myButton_MouseOver(oButton, oEvent)
        /// {
        ///     alert('OnMouseOver');
        ///     oEvent.cancel = true;
        /// }
        /// ]]>
        /// </code>
        /// </example>
        /// <seealso cref="Infragistics.WebUI.WebControls.Button.ClientSideEvents" />
		[
		DefaultValue(""),
		NotifyParentProperty(true),
		Editor(ClientSideEventEditor, typeof(UITypeEditor)),
		LocalizedDescription("LD_ClientSideEvents_MouseOver"),
		Infragistics.WebUI.Design.ClientSideEventArguments("oButton, oEvent")
		]
		public string MouseOver
        {
            get 
			{
				object o = ViewState[MouseOverID];
				if ( o is String )
					return (string)o;

				return string.Empty; 
			}
			set { ViewState[MouseOverID] = value; }
        }


		#endregion //ClientSideEvents

		#region Methods

        /// <summary>
        /// Clears the contents of the ViewState, resetting this object back to its default/unset status.
        /// </summary>
        public void Reset()
        {
            // This reads the field rather than the property, so an instance that never stored
            // anything does not allocate a bag just to clear it. Clearing does not stop tracking.
            // Afterwards IsDataPossible returns false until something is set again.
            if ( this.viewState != null )
                this.viewState.Clear();				
        }

        #endregion Methods

        #region ButtonClientSideEvents

        private bool isTrackingViewState;
        private StateBag viewState;
		
		#region ButtonClientSideEvents - Constructors

        /// <summary>
        /// The default constructor.
        /// </summary>
        public ButtonClientSideEvents()
        {

        }

		internal ButtonClientSideEvents(bool isTrack)
		{
            // Tracking starts before any value can be set, so every later assignment is recorded
            // and saved.
            if (isTrack) ((IStateManager)this).TrackViewState();
		}

        #endregion //ButtonClientSideEvents - Constructors

        #region ButtonClientSideEvents - Properties - (Internal)

        internal StateBag ViewState
        {
            get
            {
                if (this.viewState == null)
                {
                    // Passing false makes the bag case-sensitive.
                    this.viewState = new StateBag(false);
                    // A bag created after TrackViewState was called still has to record changes.
                    // The tracking state is applied here because TrackViewState could only forward
                    // it to a bag that already existed.
                    if (this.isTrackingViewState)
                        ((IStateManager)this.viewState).TrackViewState();
                }

                return this.viewState;
            }
        }

        #endregion //ButtonClientSideEvents - Properties - (Internal)

        #region ButtonClientSideEvents - Methods - (Internal)

        internal bool HasData()
        {
            
            // This check reads the field, not the property, so asking an untouched instance
            // whether it has data never creates a bag.
            if (!IsDataPossible(this))
                return false;

			// A bag can hold entries that are all empty strings, for example after copying from an
			// instance with only one handler set. In that case IsDataPossible is true but this
			// returns false. The order of the checks does not affect the result.
			return 
				this.Initialize.Length > 0 || 
				this.Click.Length > 0 || 
				this.Blur.Length > 0 || 
				this.Focus.Length > 0 || 
				this.KeyDown.Length > 0 || 
				this.KeyUp.Length > 0 || 
				this.MouseDown.Length > 0 || 
				this.MouseMove.Length > 0 || 
				this.MouseOut.Length > 0 || 
				this.MouseUp.Length > 0 || 
				this.MouseOver.Length > 0 || 
                this.Paint.Length > 0;
        }

        #endregion //ButtonClientSideEvents - Methods - (Internal)

        #region ButtonClientSideEvents - Methods - (Public)

        /// <summary>
        /// Copies the specified instance over to the current instance.
        /// </summary>
        /// <param name="evts"></param>
		public void Copy(ButtonClientSideEvents evts)
        {
            // A null source, or one with an empty or never-created bag, leaves this instance
            // unchanged; it is not cleared.
            if (!IsDataPossible(evts))
                return;

			// Every property is written, including empty ones, so this bag ends up with all twelve
			// keys. For example, copying a source where only Click is set gives Count 12, with
			// eleven empty entries. When tracking is on, all twelve entries are marked dirty and
			// saved.
			this.Initialize = evts.Initialize;
			this.Click = evts.Click;
			this.KeyUp = evts.KeyUp;
			this.KeyDown = evts.KeyDown;
			this.Blur = evts.Blur;
			this.Focus = evts.Focus;
			this.MouseDown = evts.MouseDown;
			this.MouseMove = evts.MouseMove;
			this.MouseOut = evts.MouseOut;
			this.MouseUp = evts.MouseUp;
			this.MouseOver = evts.MouseOver;
            this.Paint = evts.Paint;
        }

        #region IsDataPossible

        /// <summary>
        /// True only means the bag has at least one entry. The entries may all be empty strings, so
        /// HasData makes the real check. The field is used so the bag is never allocated here.
        /// </summary>
        internal static bool IsDataPossible(ButtonClientSideEvents evts)
        {
            return evts != null && evts.viewState != null && evts.viewState.Count > 0;
        }

        #endregion //IsDataPossible

        #endregion //ButtonClientSideEvents - Methods - (Public)

        #endregion //ButtonClientSideEvents

        #region IStateManager

        bool IStateManager.IsTrackingViewState
        {
            get { return this.isTrackingViewState; }
        }

        /// <summary>
        /// Going through the property creates the bag on demand, so a fresh instance can receive
        /// saved state. A newly created bag also picks up the current tracking state.
        /// </summary>
        void IStateManager.LoadViewState(object savedState)
        {
            ((IStateManager)this.ViewState).LoadViewState(savedState);
        }

        object IStateManager.SaveViewState()
        {
            // When no bag was ever created, null is returned without allocating one.
            return (this.viewState != null) ? ((IStateManager)this.viewState).SaveViewState() : null;
        }

        void IStateManager.TrackViewState()
        {
            // Repeated calls do nothing after the first.
            if (this.isTrackingViewState) return;

            this.isTrackingViewState = true;

            // If no bag exists yet, the ViewState getter turns tracking on when it creates one, so
            // skipping it here loses nothing.
            if (this.viewState != null)
                ((IStateManager)this.viewState).TrackViewState();
        }

        #endregion //IStateManager
    }
	#endregion // ButtonClientSideEvents


}
