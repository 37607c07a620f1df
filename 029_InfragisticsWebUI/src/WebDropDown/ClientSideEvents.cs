/*
 * Holds the names of client-side handler functions for the drop-down's events. Each name is kept
 * as a string in a lazily created StateBag so it survives postbacks through the view state cycle.
 * Every property reads and writes the bag under its own key and returns an empty string when
 * nothing was set. The owning control is expected to call TrackViewState, then SaveViewState and
 * LoadViewState through IStateManager. Tracking must begin before a value is set for that value to
 * be marked dirty and saved.
 */
using System.ComponentModel;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Infragistics.WebUI.WebDropDown;
using Infragistics.WebUI.Shared;
using Infragistics.WebUI.Design;

// ignore C4635
#pragma warning disable 1591

namespace Infragistics.WebUI.WebDropDown
{
	/// <summary>
	/// Collection of ClientSide Events for <see cref="WebDropDown"/>
	/// </summary>
	public class ClientSideEvents : IStateManager {
        /// <summary>
        /// Assembly-qualified type name of the design-time editor shared by every handler property;
        /// the Editor attributes resolve it by name.
        /// </summary>
        private const string ClientSideEventEditor = "Infragistics.WebUI.Design.ClientSideEventEditor, " + AssemblyInfo.DesignAssemblyName;

        #region Clone of ClientSideEvents

        /// <summary>
        /// Set by TrackViewState and never cleared. It is read when the bag is created late, so
        /// that the new bag tracks too.
        /// </summary>
        bool									_isTrackingViewState;
		/// <summary>
		/// Null until a property is read or written; SaveViewState and IsDataPossible treat null as
		/// holding no data.
		/// </summary>
		StateBag								_viewState;

        /// <summary>
        /// Clears every handler name but keeps the bag and its tracking state. Does nothing if the
        /// bag was never created.
        /// </summary>
        public void Reset() 
		{
			if ( _viewState != null ) 
			{
				_viewState.Clear();
			}
        }

		/// <summary>
		/// Returns true only when the bag exists and holds at least one entry. An entry may still
		/// be an empty string, so true means data may be present, not that a handler is set. A null
		/// argument gives false.
		/// </summary>
		internal static bool IsDataPossible( ClientSideEvents evts )
		{
			return evts != null && evts._viewState != null && evts._viewState.Count > 0;
		}

		#endregion // Clone of ClientSideEvents

		#region Properties

		/// <summary>
		/// Gets or sets client-side event handler specifies the name of the handler for the ValueChanged event.
		/// </summary>
		[LocalizedDescription("LD_ClientSideEvents_P_ValueChanged")]
		[DefaultValue( "" ), NotifyParentProperty( true )]
		[ClientSideEventArguments( "oDateChooser, newValue, oEvent" )]
		[Editor( ClientSideEventEditor, typeof( System.Drawing.Design.UITypeEditor ) )]
		public string ValueChanged
		{
			get 
			{
				// An unset key yields null from the bag, which is mapped here to an empty string
				// so callers never see null.
				object ce = this.ViewState[ "ValueChanged" ];
				return ( ce == null ) ? "" : (string)ce;
			}
			set { this.ViewState[ "ValueChanged" ] = value; }
		}

		/// <summary>
		/// Gets or sets client-side event handler specifies the name of the handler for the TextChanged event.
		/// </summary>
		[LocalizedDescription("LD_ClientSideEvents_P_TextChanged")]
		[DefaultValue( "" ), NotifyParentProperty( true )]
		[ClientSideEventArguments( "oDateChooser, newText, oEvent" )]
		[Editor( ClientSideEventEditor, typeof( System.Drawing.Design.UITypeEditor ) )]
		public string TextChanged
		{
			get 
			{
				object ce = this.ViewState[ "TextChanged" ];
				return ( ce == null ) ? "" : (string)ce;
			}
			set { this.ViewState[ "TextChanged" ] = value; }
		}

		/// <summary>
		/// Gets or sets client-side event handler specifies the name of the handler for the BeforeDropDown event.
		/// </summary>
		[LocalizedDescription("LD_ClientSideEvents_P_BeforeDropDown")]
		[DefaultValue( "" ), NotifyParentProperty( true )]
		[ClientSideEventArguments( "oDateChooser, dropDownPanel, oEvent" )]
		[Editor( ClientSideEventEditor, typeof( System.Drawing.Design.UITypeEditor ) )]
		public string BeforeDropDown
		{
			get 
			{
				object ce = this.ViewState[ "BeforeDropDown" ];
				return ( ce == null ) ? "" : (string)ce;
			}
			set { this.ViewState[ "BeforeDropDown" ] = value; }
		}

		/// <summary>
		/// Gets or sets client-side event handler specifies the name of the handler for the AfterDropDown event.
		/// </summary>
		[LocalizedDescription("LD_ClientSideEvents_P_AfterDropDown")]
		[DefaultValue( "" ), NotifyParentProperty( true )]
		[ClientSideEventArguments( "oDateChooser, dropDownPanel, oEvent" )]
		[Editor( ClientSideEventEditor, typeof( System.Drawing.Design.UITypeEditor ) )]
		public string AfterDropDown
		{
			get 
			{
				object ce = this.ViewState[ "AfterDropDown" ];
				return ( ce == null ) ? "" : (string)ce;
			}
			set { this.ViewState[ "AfterDropDown" ] = value; }
		}

		/// <summary>
		/// Gets or sets client-side event handler specifies the name of the handler for the EditKeyDown event.
		/// </summary>
		[LocalizedDescription("LD_ClientSideEvents_P_EditKeyDown")]
		[DefaultValue( "" ), NotifyParentProperty( true )]
		[ClientSideEventArguments( "oDateChooser, keyCode, oEvent" )]
		[Editor( ClientSideEventEditor, typeof( System.Drawing.Design.UITypeEditor ) )]
		public string EditKeyDown
		{
			get 
			{
				object ce = this.ViewState[ "EditKeyDown" ];
				return ( ce == null ) ? "" : (string)ce;
			}
			set { this.ViewState[ "EditKeyDown" ] = value; }
		}

		/// <summary>
		/// Gets or sets client-side event handler specifies the name of the handler for the EditKeyUp event.
		/// </summary>
		[LocalizedDescription("LD_ClientSideEvents_P_EditKeyUp")]
		[DefaultValue( "" ), NotifyParentProperty( true )]
		[ClientSideEventArguments( "oDateChooser, keyCode, oEvent" )]
		[Editor( ClientSideEventEditor, typeof( System.Drawing.Design.UITypeEditor ) )]
		public string EditKeyUp
		{
			get 
			{
				object ce = this.ViewState[ "EditKeyUp" ];
				return ( ce == null ) ? "" : (string)ce;
			}
			set { this.ViewState[ "EditKeyUp" ] = value; }
		}

		/// <summary>
		/// Gets or sets client-side event handler specifies the name of the handler for the BeforeCloseUp event.
		/// </summary>
		[LocalizedDescription("LD_ClientSideEvents_P_BeforeCloseUp")]
		[DefaultValue( "" ), NotifyParentProperty( true )]
		[ClientSideEventArguments( "oDateChooser, dropDownPanel, oEvent" )]
		[Editor( ClientSideEventEditor, typeof( System.Drawing.Design.UITypeEditor ) )]
		public string BeforeCloseUp
		{
			get 
			{
				object ce = this.ViewState[ "BeforeCloseUp" ];
				return ( ce == null ) ? "" : (string)ce;
			}
			set { this.ViewState[ "BeforeCloseUp" ] = value; }
		}
		
		/// <summary>
		/// Gets or sets client-side event handler specifies the name of the handler for the AfterCloseUp event.
		/// </summary>
		[LocalizedDescription("LD_ClientSideEvents_P_AfterCloseUp")]
		[DefaultValue( "" ), NotifyParentProperty( true )]
		[ClientSideEventArguments( "oDateChooser, dropDownPanel, oEvent" )]
		[Editor( ClientSideEventEditor, typeof( System.Drawing.Design.UITypeEditor ) )]
		public string AfterCloseUp
		{
			get 
			{
				object ce = this.ViewState[ "AfterCloseUp" ];
				return ( ce == null ) ? "" : (string)ce;
			}
			set { this.ViewState[ "AfterCloseUp" ] = value; }
		}

		/// <summary>
		/// Gets access to the StateBag internal use.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		protected StateBag ViewState
		{
			get 
			{
				if ( this._viewState == null ) 
				{
					// Keys are case-sensitive because ignoreCase is false, so each property's key
					// must match exactly between reads and writes.
					this._viewState = new StateBag( false );

					// If tracking started before the bag existed, the new bag must track too.
					// Otherwise values set now would not be marked dirty and would be missing from
					// the saved state.
					if ( _isTrackingViewState ) 
					{
						((IStateManager)this._viewState).TrackViewState();
					}
				}

				return this._viewState;
			}
		}

		#endregion // Properties (done)

		#region State Management Implementation
		bool IStateManager.IsTrackingViewState
		{
			get { return _isTrackingViewState; }
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public virtual void LoadViewState( object savedState ) 
		{
			// A null saved state leaves the bag untouched and avoids creating it.
			if ( savedState != null ) 
			{
				((IStateManager)ViewState).LoadViewState( savedState );
			}
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public virtual object SaveViewState() 
		{
			// Returns null when the bag was never created, so an unused instance adds nothing to
			// the page's view state.
			if (_viewState != null)
				return ((IStateManager)_viewState).SaveViewState();
			else
				return null;
		}

		[EditorBrowsable( EditorBrowsableState.Never )]
		public virtual void TrackViewState() 
		{
			// The flag is set before the bag check so that a bag created later through ViewState
			// starts tracking as well.
			_isTrackingViewState = true;

			if ( _viewState != null ) 
			{
				((IStateManager)_viewState).TrackViewState();
			}
		}

		#endregion // State Management Implementation
    }
}
