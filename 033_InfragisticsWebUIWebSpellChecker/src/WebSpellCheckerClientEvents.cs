using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Web.UI;

using Infragistics.WebUI;
using Infragistics.WebUI.WebControls;
using Infragistics.WebUI.Design;

namespace Infragistics.WebUI.WebSpellChecker
{
	/// <summary>
	///  Contains properties for registering clientside event handlers. Also inherits
	///  client event properties from SmartClientEvents
	/// </summary>
	public class WebSpellCheckerClientEvents : SmartClientEvents
	{
 		/// <summary>
 		/// The owner and the view state tracking flag go straight to SmartClientEvents. The
 		/// constructor is internal, so page code reaches an instance only through the owning
 		/// control.
 		/// </summary>
 		internal WebSpellCheckerClientEvents(object owner, bool trackViewState)
			: base(owner, trackViewState)
		{
		}
	
		// clientNames is comprised of the names of all the events (client-side) 
		// from all classes in this file.
		private static readonly string[] clientNames =
		{
			"GetText",
			"SetText",
			"SpellCheckComplete",
			"WordCorrected",
			"BeforeSpellCheckBegins"
		};

		/// <summary>
		/// The name of the function to be called when the text from the ASPxControl is 
		/// needed
		/// </summary>
            [LocalizedDescription("LD_WebSpellCheckerClientEvents_P_GetText")]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[ClientSideEventArguments("oWebSpellChecker, oEvent, uncheckedText")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string GetText
		{
			// Each property keys its stored value by the clientNames entry at its enum index, so
			// the array order must match WebSpellCheckerClientEventsIndexes; reordering either one
			// makes properties read and write each other's values.
			get { return GetValue(clientNames[(int)WebSpellCheckerClientEventsIndexes.GetText], string.Empty); }
			set { SetValue(clientNames[(int)WebSpellCheckerClientEventsIndexes.GetText], value); }
		}

		/// <summary>
		/// The name of the function to be called when the text from the ASPxControl is 
		/// set
		/// </summary>
            [LocalizedDescription("LD_WebSpellCheckerClientEvents_P_SetText")]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[ClientSideEventArguments("oWebSpellChecker, oEvent, checkedText ")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string SetText
		{
			// Shares the clientNames lookup with the other event properties, so its index must
			// stay aligned with the array entry "SetText".
			get { return GetValue(clientNames[(int)WebSpellCheckerClientEventsIndexes.SetText], string.Empty); }
			set { SetValue(clientNames[(int)WebSpellCheckerClientEventsIndexes.SetText], value); }
		}

		/// <summary>
		/// The name of the function to be called when a spellcheck operation is complete.
		/// </summary>
		/// <remarks>
		/// The spellcheck operation may have involved multiple strings and may have also 
		/// involved potentially many requests/responses back to the server
		/// </remarks>
            [LocalizedDescription("LD_WebSpellCheckerClientEvents_P_SpellCheckComplete")]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[ClientSideEventArguments("oWebSpellChecker, oEvent, uncheckedText, checkedText")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string SpellCheckComplete
		{
			// May fire only after several strings and several server round trips have been
			// handled, not after each request.
			get { return GetValue(clientNames[(int)WebSpellCheckerClientEventsIndexes.SpellCheckComplete], string.Empty); }
			set { SetValue(clientNames[(int)WebSpellCheckerClientEventsIndexes.SpellCheckComplete], value); }
		}

		/// <summary>
		/// The name of the function to be called when a word is corrected.
		/// </summary>
            [LocalizedDescription("LD_WebSpellCheckerClientEvents_P_WordCorrected")]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[ClientSideEventArguments("oWebSpellChecker, oEvent, uncheckedWord, checkedWord")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string WordCorrected
		{
			// Returns string.Empty when nothing has been set, which matches the DefaultValue
			// attribute, so the designer treats an unset name as the default.
			get { return GetValue(clientNames[(int)WebSpellCheckerClientEventsIndexes.WordCorrected], string.Empty); }
			set { SetValue(clientNames[(int)WebSpellCheckerClientEventsIndexes.WordCorrected], value); }
		}

		/// <summary>
		/// The name of the function to be called when a spellcheck operation on a string 
		/// is about to begin
		/// </summary>
		/// <remarks>
		/// Return true by the event handler if it is desirable that the 
		/// WebSpellChecker proceeds with the spellcheck. 
		/// Return false from the event handler to indicate that the spellcheck should be 
		/// skipped for the string
		/// </remarks>
            [LocalizedDescription("LD_WebSpellCheckerClientEvents_P_BeforeSpellCheckBegins")]
		[Editor("Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[ClientSideEventArguments("oWebSpellChecker, oEvent, uncheckedText")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string BeforeSpellCheckBegins
		{
			// The function named here decides per string whether checking goes ahead: returning
			// false skips that string. An empty name, the default, means no handler is named.
			get { return GetValue(clientNames[(int)WebSpellCheckerClientEventsIndexes.BeforeSpellCheckBegins], string.Empty); }
			set { SetValue(clientNames[(int)WebSpellCheckerClientEventsIndexes.BeforeSpellCheckBegins], value); }
		}

		#region Protected Method Overrides

		/// <summary>
		/// Method used for retrieving the names of the client events for each of the properties that are viewstate enabled
		/// </summary>
		/// <returns>An array contained the string names of the properties</returns>
		protected override string[] GetClientEventNameList()
		{
			// Returns the shared static array itself, not a copy, so a caller that writes into it
			// would change the key names for every instance.
			return WebSpellCheckerClientEvents.clientNames;
		}

		#endregion
	}
}
