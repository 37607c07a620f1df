using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Drawing.Design;
using Infragistics.WebUI.Shared;
using Infragistics.WebUI.Design;

namespace Infragistics.WebUI.WebCombo
{
    /// <summary>
    /// This object defines the Client Side Events. These events 
    ///	will be trapped and processed in the client browser.
    /// </summary>
	public class ClientSideEvents : System.Web.UI.IStateManager
    {
        #region Constructors

        /// <summary>
        /// Creates a new ClientSideEvent object.
        /// </summary>
		public ClientSideEvents() { }

        #endregion //Constructors

		/// <summary>
		/// Every handler property below names this editor type by string. The design assembly is
		/// resolved only when a designer asks for it, so runtime pages never need it.
		/// </summary>
		private const string ClientSideEventEditor = "Infragistics.WebUI.Design.ClientSideEventEditor, " + AssemblyRef.Design;
		/// <summary>
		/// This records whether TrackViewState has been called, even when no StateBag exists yet.
		/// ViewState then applies tracking to a bag it creates later.
		/// </summary>
		private bool _isTrackingViewState = false;
		/// <summary>
		/// The bag is created lazily, so an object with no handlers set saves nothing.
		/// </summary>
		private System.Web.UI.StateBag _viewState = null;


        /// <summary>
        /// Returns a zero length string.
        /// </summary>
		/// <returns>A string.</returns>
        public override String ToString()
		{
			// Returning an empty string keeps the property grid from showing the type name beside
			// the expandable object.
			return "";
        }
		
		/// <summary>
		/// Initialize the combo similar to a dropdown list box control
		/// </summary>
		/// <remarks>
		/// The parameters that are passed to the event handler are as follows:
		/// <UL>
		///		<li>webComboId - A string containing the client side ID of the UltraWebGrid that fired the event.<li>
		///	</UL>
		/// <P class="code">Function UltraWebGrid_InitializeCombo(webComboId)
		/// {
		///		//insert your code here
		///	}</P>
		/// </remarks>
        [DefaultValue("")]
        [LocalizedDescription("LD_ClientSideEvents_P_InitializeCombo")]
		[ClientSideEventArguments("webComboId")]
		[NotifyParentProperty( true )]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		public String InitializeCombo
		{
			get
			{
				// Each handler is stored under a key equal to its property name. Renaming either
				// side alone loses the saved value on postback.
				object oInitializeCombo = ViewState["InitializeCombo"];

				// A handler that was never set reads as "" rather than null. Consumers can
				// therefore test its length without a null check.
				return oInitializeCombo == null ? "" : (String)oInitializeCombo; 
			}
			set
			{
				// Assigning null stores null, so the getter then returns "" again.
				ViewState["InitializeCombo"] = value;
			}
		}

		/// <summary>
		/// Event raised before the user opens the dropdown list.  
		/// This event will also be raised when the user clicks on the image
		/// button (at the end of the edit portion of the combo)
		/// </summary>
		/// <remarks>
		/// If this event returns "false" the opening of the dropdown portion
		/// of the combo will be cancelled.  This only works if the combo is
		/// in a dropdown mode - single-select list or readonly grid.
		/// <P>
		/// In normal editing mode, this event acts a notification, the opening of 
		/// the dropdown in editing mode can not be cancelled.
		/// </P>
		/// <p>You can test the ColumnDisplayStyle property for this column to determine
		/// what the current datasource is.  If it is "InGridColumn", this column indicates
		/// that the datasource is in this grid.  If not "InGridColumn" one of the other
		/// ColumnEditorDataSource properties (querystring, viewstate, etc.) is determining the
		/// combo's datasource.  This is needed to easily determine if you want to change
		/// the underlying data.
		/// </p>
		/// <p>
		/// This table contains the events that occur when a user performs an action
		/// on a combobox, the order in which they occur for both the readonly and
		/// the dropdown modes, and this information about the supplied arguments.
		/// </p>
		/// <table border=1 cellpadding=2>
		/// <tr>
		/// <th>Event</th>
		/// <th>Usage</th>
		/// <th>Where Applicable</th>
		/// <th>Argument List</th>
		/// <th>COMMENTS</th>
		/// <th>Initialize</th>
		/// </tr>
		/// <tr>
		/// <td>InitializeCombo</td>
		/// <td>
		/// This event fires when the combo is brought into the browser's view.  This occurs
		/// when first loading the page, when the grid is scrolled to bring the combo into
		/// view, or when the combo is visible and the grid is databinding.
		/// </td>
		/// <td>both</td>
		/// <td>comboid, rowid, colid</td>
		/// <td></td>
		/// <td><b>ONE TIME EVENT</b></td>
		/// </tr>
		/// <tr>
		/// <td>Click</td>
		/// <td>click on the edit portion of 
		/// the combo (use to cancel the event 
		/// event before event state change or 
		/// opening of dropdown in readonly mode)					
		/// </td>
		/// <td>both</td>
		/// <td>comboid, rowid, colid</td>
		/// <td></td>
		/// </tr>
		/// <tr>
		/// <td>BeforeDropDown</td>
		/// <td>
		/// Before the dropdown opens.
		/// </td>
		/// <td>both</td>
		/// <td>comboid, rowid, colid</td>
		/// <td></td>
		/// </tr>
		/// <tr>
		/// <td>AfterDropDown</td>
		/// <td>After the dropdown Opens</td>
		/// <td>both</td>
		/// <td>comboid, rowid, colid</td>
		/// <td></td>
		/// </tr>
		/// <tr>
		/// <td><i>user changes the selection</i></td>
		/// <td>(use the list box)
		/// </td>
		/// <td>both</td>
		/// <td>&nbsp;</td>
		/// <td></td>
		/// </tr>
		/// <tr>
		/// <td>BeforeCloseUp</td>
		/// <td>(use to cancel the closing of the 
		/// dropdown) 
		/// </td>
		/// <td>both</td>
		/// <td>comboid, rowid, colid</td>
		/// <td></td>
		/// </tr>
		/// <tr>
		/// <td><i>combo state changes</i></td>
		/// <td>(only if BeforeCloseUp indicates it 
		/// shouldn't be canceled)
		/// </td>
		/// <td>both</td>
		/// <td>&nbsp;</td>
		/// <td></td>
		/// </tr>
		/// <tr>
		/// <td>StateChanged</td>
		/// <td>After the state has changed 
		/// (BeforeCloseUp hasn't been cancelled) - 
		/// either in dropdown or edit mode</td>
		/// <td>both</td>
		/// <td>comboid, rowid, colid</td>
		/// <td></td>
		/// </tr>
		/// <tr>
		/// <td>AfterCloseUp</td>
		/// <td>After the dropdown is closed.</td>
		/// <td>both</td>
		/// <td>comboid, rowid, colid</td>
		/// <td></td>
		/// </tr>
		/// <tr>
		/// <td>Click</td>
		/// <td>Normal Click Event
		/// </td>
		/// <td>both</td>
		/// <td>comboid, rowid, colid</td>
		/// <td>Happens as the combo 'closes up'</td>
		/// </tr>
		/// </table>
		/// </remarks>
        [DefaultValue("")]
        [LocalizedDescription("LD_ClientSideEvents_P_BeforeDropDown")]
		[ClientSideEventArguments("webComboId")]
		[NotifyParentProperty( true )]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		public String BeforeDropDown
		{
			get
			{
				// The key must stay "BeforeDropDown" to round-trip through view state.
				object oBeforeDropDown = ViewState["BeforeDropDown"];

				// An unset or null value yields "".
				return oBeforeDropDown == null ? "" : (String)oBeforeDropDown; 
			}
			set
			{
				ViewState["BeforeDropDown"] = value;
			}
		}

		/// <summary>
		/// Occurs after the dropdown list part of the combo is opened.
		/// </summary>
		/// <remarks>
		/// This client side event is raised when the user opens the dropdown
		/// list.  This can be in response to a click in the image button
		/// or perhaps by pressing keys or scrolling the mouse (if the 
		/// ScrollMouseToChangeSelection property is true).
		/// See the BeforeDropDown event for a list of events that happen
		/// as the combo is opened in edit or dropdown modes.
		/// <P>The parameters that are passed to the event handler are as follows:
		/// <UL>
		///		<li>webComboId - A string containing the client side ID of the UltraWebCombo that fired the event.<li>
		///	</UL>
		///<P class="code">Function MyWebCombo_AfterDropDown(webComboId)
		///{
		///		//insert your code here
		///	}</P>
		/// </remarks>
        [DefaultValue("")]
        [LocalizedDescription("LD_ClientSideEvents_P_AfterDropDown")]
		[ClientSideEventArguments("webComboId")]
		[NotifyParentProperty( true )]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		public String AfterDropDown
		{
			get
			{
				// The key must stay "AfterDropDown".
				object oAfterDropDown = ViewState["AfterDropDown"];

				// An unset or null value yields "".
				return oAfterDropDown == null ? "" : (String)oAfterDropDown; 
			}
			set
			{
				ViewState["AfterDropDown"] = value;
			}
		}

		/// <summary>
		/// Occurs before a cell goes out of edit (single or multiple-select) 
		/// or closes the dropdown (dropdown or readonly grid style).
		/// </summary>
		/// <remarks>
		/// <P>This event fires when a cell goes in and out of edit modes or when the dropdown closes including
		/// from the events listed below (in order):
		/// ?	User selects a row using the mouse (newrow event (before edit change))
		/// ?	User selects a row using the mouse (closeup event (before dropdown closes))
		/// ?	User presses Enter or Esc to leave edit mode (before Edit change)
		/// ?	User presses Enter to select a row (close-up before dropdown closes)
		/// ?	User clicks elsewhere in the grid (will trigger closeup and newrow events)
		/// ?	User clicks outside of the grid (active cell loses edit state)
		/// ?	Grid Scrolling including using keyboard keys (will trigger closeup and newrow events)
		/// ?	User presses Esc (just closes dropdown)
		/// </P>
		/// <P>
		/// Check the EditState property for the combo to determine if you are in edit mode and need to 
		/// update the underlying datasource as well (to save the members changed in the the list).
		/// You can test the ColumnDisplayStyle property for this column to determine
		/// what the current datasource is.  If it is "InGridColumn", this column indicates
		/// that the datasource is in this grid.  If not "InGridColumn" one of the other
		/// ColumnEditorDataSource properties (querystring, viewstate, etc.) is determining the
		/// combo's datasource.  This is needed to easily determine if you want to change
		/// the underlying data.
		/// </P>
		/// <P>The parameters that are passed to the event handler are as follows:
		/// <UL>
		///		<li>webComboId - A string containing the client side ID of the UltraWebGrid that fired the event.<li>
		///	</UL>
		///	Return false to cancel the close and keep the combo open.
		///<P class="code">Function UltraWebGrid_BeforeCloseUp(webComboId)
		///{
		///		//insert your code here
		///	}</P>
		/// </remarks>
        [DefaultValue("")]
        [LocalizedDescription("LD_ClientSideEvents_P_BeforeCloseUp")]
		[ClientSideEventArguments("webComboId")]
		[NotifyParentProperty( true )]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		public String BeforeCloseUp
		{
			get
			{
				// The key must stay "BeforeCloseUp".
				object oBeforeCloseUp = ViewState["BeforeCloseUp"];

				// An unset or null value yields "".
				return oBeforeCloseUp == null ? "" : (String)oBeforeCloseUp; 
			}
			set
			{
				ViewState["BeforeCloseUp"] = value;
			}
		}
		

		/// <summary>
		/// Occurs after a cell is out of edit (single or multiple-select) 
		/// or closes the dropdown (dropdown or readonly grid style).
		/// </summary>
		/// <remarks>
		/// <P>This event fires when a cell goes in and out of edit modes or when the dropdown closes including
		/// from the events listed below (in order):
		/// ?	User selects a row using the mouse (newrow event (before edit change))
		/// ?	User selects a row using the mouse (closeup event (before dropdown closes))
		/// ?	User presses Enter or Esc to leave edit mode (before Edit change)
		/// ?	User presses Enter to select a row (close-up before dropdown closes)
		/// ?	User clicks elsewhere in the grid (will trigger closeup and newrow events)
		/// ?	User clicks outside of the grid (active cell loses edit state)
		/// ?	Grid Scrolling including using keyboard keys (will trigger closeup and newrow events)
		/// ?	User presses Esc (just closes dropdown)
		/// </P>
		/// <P>
		/// Check the EditState property for the combo to determine if you are in edit mode and need to 
		/// update the underlying datasource as well (to save the members changed in the the list).
		/// You can test the ColumnDisplayStyle property for this column to determine
		/// what the current datasource is.  If it is "InGridColumn", this column indicates
		/// that the datasource is in this grid.  If not "InGridColumn" one of the other
		/// ColumnEditorDataSource properties (querystring, viewstate, etc.) is determining the
		/// combo's datasource.  This is needed to easily determine if you want to change
		/// the underlying data.
		/// </P>
		/// <P>The parameters that are passed to the event handler are as follows:
		/// <UL>
		///		<li>webComboId - A string containing the client side ID of the UltraWebGrid that fired the event.<li>
		///	</UL>
		///<P class="code">Function UltraWebGrid_AfterCloseUp(webComboId)
		///{
		///		//insert your code here
		///	}</P>
		/// </remarks>
        [DefaultValue("")]
        [LocalizedDescription("LD_ClientSideEvents_P_AfterCloseUp")]
		[ClientSideEventArguments("webComboId")]
		[NotifyParentProperty( true )]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		public String AfterCloseUp
		{
			get
			{
				// The key must stay "AfterCloseUp".
				object oAfterCloseUp = ViewState["AfterCloseUp"];

				// An unset or null value yields "".
				return oAfterCloseUp == null ? "" : (String)oAfterCloseUp; 
			}
			set
			{
				ViewState["AfterCloseUp"] = value;
			}
		}

		/// <summary>
		/// Occurs after the selected item in the dropdown changes.
		/// </summary>
		/// <remarks>
		/// <P>You can test the ColumnDisplayStyle property for this column to determine
		/// what the current datasource is.  If it is "InGridColumn", this column indicates
		/// that the datasource is in this grid.  If not "InGridColumn" one of the other
		/// ColumnEditorDataSource properties (querystring, viewstate, etc.) is determining the
		/// combo's datasource.  This is needed to easily determine if you want to change
		/// the underlying data.
		/// </P>
		/// <P>The parameters that are passed to the event handler are as follows:
		/// <UL>
		///		<li>webComboId - A string containing the client side ID of the UltraWebCombo that fired the event.<li>
		///	</UL>		/// <P class="code">
		/// Function AfterSelectChange_Handler(webComboId)
		/// {
		///		window.alert("The AfterSelectChange was invoked");
		/// }
		/// </P>
		/// </remarks>
        [DefaultValue("")]
        [LocalizedDescription("LD_ClientSideEvents_P_AfterSelectChange")]
		[ClientSideEventArguments("webComboId")]
		[NotifyParentProperty( true )]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		public String AfterSelectChange
		{
			get
			{
				// The key must stay "AfterSelectChange".
				object oAfterSelectChange = ViewState["AfterSelectChange"];

				// An unset or null value yields "".
				return oAfterSelectChange == null ? "" : (String)oAfterSelectChange; 
			}
			set
			{
				ViewState["AfterSelectChange"] = value;
			}
		}

		/// <summary>
		/// Occurs when a key is pressed down in the edit portion of the
		/// combo and allows the OnKeyDown event to be cancelled.
		/// </summary>
		/// <remarks>
		/// <P>If you return false or call the event.cancel = true in the KeyDownHandler
		/// function you trap the key and the default key-below-it-is-pressed behavior
		/// of the combobox and since you have intercepted the keypress no other 
		/// events are fired.
		/// </P>
		/// <P>If not canceled, the default key-below-it-is-pressed behavior is
		/// set and this code will not be executed.</P>
		/// <P>You can test the ColumnDisplayStyle property for this column to determine
		/// what the current datasource is.  If it is "InGridColumn", this column indicates
		/// that the datasource is in this grid.  If not "InGridColumn" one of the other
		/// ColumnEditorDataSource properties (querystring, viewstate, etc.) is determining the
		/// combo's datasource.  This is needed to easily determine if you want to change
		/// the underlying data.
		/// </P>
		/// <P>The parameters that are passed to the event handler are as follows:
		/// <UL>
		///		<li>webComboId - A string containing the client side ID of the UltraWebCombo that cancelled the operation.<li>
		///		<li>newValue - A string containing the value that will be placed in the edit string
		///					if the combo is allowed to handle the event. This value is built as follows:
		///					EditorValueBefore + 'key value' + EditorValueAfter.<li>
		///		<li>keyCode - Indicates which key cancelled the operation.  This is a numeric value - the keycode.<li>
		///	</UL>
		/// <P class="code">Function Edit_KeyDown(webComboId,newValue,keyCode)
		/// {
		/// if(keyCode!=13)
		/// {//only allow reutrn key to be typed
		///  return false;
		///  }
		///}</P>
		/// </remarks>
        [DefaultValue("")]
        [LocalizedDescription("LD_ClientSideEvents_P_EditKeyDown")]
		[ClientSideEventArguments("webComboId,newValue,keyCode")]
		[NotifyParentProperty( true )]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		public String EditKeyDown
		{
			get
			{
				// The key must stay "EditKeyDown". This handler takes three arguments, as declared
				// in its ClientSideEventArguments attribute.
				object oEditKeyDown = ViewState["EditKeyDown"];

				// An unset or null value yields "".
				return oEditKeyDown == null ? "" : (String)oEditKeyDown; 
			}
			set
			{
				ViewState["EditKeyDown"] = value;
			}
		}

		/// <summary>
		/// Occurs when key is released (pressed) in the edit portion of the
		/// combo allows the keyUp to be cancelled before executing.
		/// </summary>
		/// <remarks>
		/// <P>
		/// If you return false in the OnKeyUp
		/// function you trap the key and the default behavior
		/// of the combobox and since you have intercepted the keypress no other 
		/// events are fired.
		/// <P>
		/// If not canceled, the default key-below-it-is-pressed behavior is
		/// set and this code will not be executed.
		/// </P>
		/// <P>You can test the ColumnDisplayStyle property for this column to determine
		/// what the current datasource is.  If it is "InGridColumn", this column indicates
		/// that the datasource is in this grid.  If not "InGridColumn" one of the other
		/// ColumnEditorDataSource properties (querystring, viewstate, etc.) is determining the
		/// combo's datasource.  This is needed to easily determine if you want to change
		/// the underlying data.
		/// </P>
		/// <P>
		/// What a key executes can also be determined in the ServerChange event on 
		/// the server-side.
		/// </P>
		/// <P>The parameters that are passed to the event handler are as follows:
		/// <UL>
		///		<li>webComboId - A string containing the client side ID of the UltraWebCombo that cancelled the operation.<li>
		///		<li>newValue - A string containing the value that will be placed in the edit string
		///					if the combo is allowed to handle the event. This value is built as follows:
		///					EditorValueBefore + 'key value' + EditorValueAfter.<li>
		///		<li>keyCode - Indicates which key cancelled the operation.  This is a numeric value - the keycode.<li>
		///	</UL>
		/// <P class="code">Function Edit_KeyUp(webComboId,newValue,keyCode)
		///{
		///if(keyCode!=13)
		///{//only allow reutrn key to be typed
		///return false;
		///}
		///}</P>
		/// </remarks>
        [DefaultValue("")]
        [LocalizedDescription("LD_ClientSideEvents_P_EditKeyUp")]
		[ClientSideEventArguments("webComboId,newValue,keyCode")]
		[NotifyParentProperty( true )]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		public String EditKeyUp
		{
			get
			{
				// The key must stay "EditKeyUp".
				object oEditKeyUp = ViewState["EditKeyUp"];

				// An unset or null value yields "".
				return oEditKeyUp == null ? "" : (String)oEditKeyUp; 
			}
			set
			{
				ViewState["EditKeyUp"] = value;
			}
		}

		/// <summary>
		/// Occurs before the selected item in the dropdown changes.
		/// </summary>
		/// <remarks>
		/// <P>You can test the ColumnDisplayStyle property for this column to determine
		/// what the current datasource is.  If it is "InGridColumn", this column indicates
		/// that the datasource is in this grid.  If not "InGridColumn" one of the other
		/// ColumnEditorDataSource properties (querystring, viewstate, etc.) is determining the
		/// combo's datasource.  This is needed to easily determine if you want to change
		/// the underlying data.
		/// </P>
		/// <P>The parameters that are passed to the event handler are as follows:
		/// <UL>
		///		<li>webComboId - A string containing the client side ID of the UltraWebCombo that fired the event.<li>
		///	</UL>
		/// <P class="code">
		/// Function BeforeSelectChange_Handler(webComboId)
		/// {
		///		window.alert("The BeforeSelectChange was invoked");
		/// }
		/// </P>
		/// <P>
		/// You can cancel this event and prevent the AfterSelectChange event from firing if
		/// BeforeSelectChange returns false!
		/// </P>
		/// </remarks>
        [DefaultValue("")]
        [LocalizedDescription("LD_ClientSideEvents_P_BeforeSelectChange")]
		[ClientSideEventArguments("webComboId")]
		[NotifyParentProperty( true )]
		[Editor(ClientSideEventEditor,typeof(UITypeEditor))]
		public String BeforeSelectChange
		{
			get
			{
				// The key must stay "BeforeSelectChange".
				object oBeforeSelectChange = ViewState["BeforeSelectChange"];

				// An unset or null value yields "".
				return oBeforeSelectChange == null ? "" : (String)oBeforeSelectChange; 
			}
			set
			{
				ViewState["BeforeSelectChange"] = value;
			}
		}
		#region ViewState

		/// <summary>
		/// Gets the dictionary of view state values for this object.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected System.Web.UI.StateBag ViewState
		{
			// Every getter and setter above goes through this property, so reading a handler also
			// creates the bag.
			get 
			{
				if( _viewState == null )
				{
					// Passing false means keys are compared case-sensitively, so "AfterDropDown"
					// and "afterdropdown" are separate entries.
					_viewState = new System.Web.UI.StateBag( false );
					// If tracking began before the bag existed, it is switched on now. Otherwise
					// values set after tracking would not be marked dirty and would not be saved.
					if ( _isTrackingViewState )
					{
						((IStateManager)_viewState).TrackViewState();
					}
				}
				return _viewState;
			}
		}

		#region IStateManager methods

		bool IStateManager.IsTrackingViewState
		{
			get
			{
				return _isTrackingViewState;
			}
		}
        
		/// <summary>
		/// The saved state is loaded through ViewState, which creates the bag if needed. A null
		/// state is skipped, so no bag is created for it.
		/// </summary>
		void IStateManager.LoadViewState(object savedState)
		{
			if(savedState != null)
			{
				((IStateManager)ViewState).LoadViewState( savedState );
			}
		}

		object IStateManager.SaveViewState()
		{
			// If the bag was never created, null is returned so the parent saves nothing for this
			// object.
			if ( _viewState != null )
			{
				return ((IStateManager)_viewState).SaveViewState();
			}
			return null;
		}
        
		void IStateManager.TrackViewState()
		{
			// The flag is set first, so a bag created later by ViewState also starts tracking.
			_isTrackingViewState = true;

			if ( _viewState != null )
			{
				((IStateManager)_viewState).TrackViewState();
			}
		}
		#endregion //IStateManager methods
		#endregion //ViewState
		

	}
}
