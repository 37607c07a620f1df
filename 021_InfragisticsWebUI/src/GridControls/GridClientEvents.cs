using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Web.UI;
using System;

using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;

using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI;


namespace Infragistics.Web.UI.GridControls
{
	/// <summary>
	/// Client events for the WebDataGrid
	/// </summary>
	public class GridClientEvents : ClientEventsBase
	{
		#region Constants and Fields
		/// <summary>
		/// Each ID is the slot of its event in the combined name list. The numbering starts at 3,
		/// after the three base events counted in NumberOfProperties. An ID must equal 3 plus the
		/// position of its name in _namesLocal, so ClickID is 11 because "Click" is at position 8.
		/// The property regions below are not in ID order, so keep the IDs tied to _namesLocal, not
		/// to the order of the properties.
		/// </summary>
		private const int
			KeyDownID = 3,
			KeyPressID = 4,
			KeyUpID = 5,
			MouseOverID = 6,
			MouseOutID = 7,
			MouseMoveID = 8,
			MouseDownID = 9,
			MouseUpID = 10,
			ClickID = 11,
			ContextMenuID = 12,
			DoubleClickID = 13,
			DataBindingID = 14,
			DataBoundID = 15,
			
			NumberOfPropertiesLocal = 13;
		/// <summary>
		/// The total count is the 13 local events plus the 3 base events, which is 16. When adding
		/// an event, raise both this value and NumberOfPropertiesLocal, give it the next ID (16),
		/// and append its name last in _namesLocal.
		/// </summary>
		protected const int
			NumberOfProperties = 16; // adding 3: OnPreRender, OnLoad, OnInit

		/// <summary>
		/// The order here must match the IDs above, starting at KeyDownID = 3. The trailing comma
		/// after "DataBound" is allowed by C# and adds no element, so the array has exactly 13
		/// names. Inserting a name in the middle shifts every later event onto the wrong slot.
		/// </summary>
		private static string[] _namesLocal = new string[]
			{
				"KeyDown",
				"KeyPress",
				"KeyUp",
				"MouseOver",
				"MouseOut",
				"MouseMove",
				"MouseDown",
				"MouseUp",
				"Click",
				"ContextMenu",
				"DoubleClick",
				"DataBinding",
				"DataBound",
			};
		#endregion

		#region Protected Constructor

		/// <summary>
		/// Create a new instance of the GridClientEvents
		/// </summary>
		protected internal GridClientEvents( WebDataGrid owner, bool trackViewState )
			: base( owner, trackViewState )
		{
			// The local names are registered at construction, before any property is read or
			// written through its ID. Calling AddNames again, or with a different array, would
			// shift the slot positions that the IDs rely on.
			this.AddNames( _namesLocal );
		}

		#endregion

		#region Public Properties

		#region KeyDown

		/// <summary>
		/// Contains the body of a JavaScript function to call when the KeyDown event occurs.
		/// </summary>
		[Framework.SwitchToDesignView( true )]
		[ClientSideEventArguments( new string[] {
			"sender", "Infragistics.Web.UI.WebDataGrid",
			"eventArgs", "Infragistics.Web.UI.BrowserEventArgs"
		} )]
		[Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[LocalizedDescription( "LD_CV_GridEventsKeyDown" )]
		public string KeyDown
		{
			get
			{
				// An unset handler reads as the value recorded in DefaultValue, an empty script
				// body.
				return this.GetProperty( KeyDownID );

			}
			set
			{
				// The value is the JavaScript function body as written by the page author. The
				// editor attribute shows it in the script editor at design time.
				this.SetProperty( KeyDownID, value );
			}
		}

		#endregion

		#region KeyPress

		/// <summary>
		/// Contains the body of a JavaScript function to call when the KeyPress event occurs.
		/// </summary>
		[Framework.SwitchToDesignView( true )]
		[ClientSideEventArguments( new string[] {
			"sender", "Infragistics.Web.UI.WebDataGrid",
			"eventArgs", "Infragistics.Web.UI.BrowserEventArgs"
		} )]
		[Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[LocalizedDescription( "LD_CV_GridEventsKeyPress" )]
		public string KeyPress
		{
			get
			{
				return this.GetProperty( KeyPressID );

			}
			set
			{
				this.SetProperty( KeyPressID, value );
			}
		}

		#endregion

		#region KeyUp

		/// <summary>
		/// Contains the body of a JavaScript function to call when the KeyUp event occurs.
		/// </summary>
		[Framework.SwitchToDesignView( true )]
		[ClientSideEventArguments( new string[] {
			"sender", "Infragistics.Web.UI.WebDataGrid",
			"eventArgs", "Infragistics.Web.UI.BrowserEventArgs"
		} )]
		[Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[LocalizedDescription( "LD_CV_GridEventsKeyUp" )]
		public string KeyUp
		{
			get
			{
				return this.GetProperty( KeyUpID );

			}
			set
			{
				this.SetProperty( KeyUpID, value );
			}
		}

		#endregion

		#region MouseOver

		/// <summary>
		/// Contains the body of a JavaScript function to call when the MouseOver event occurs.
		/// </summary>
		[Framework.SwitchToDesignView( true )]
		[ClientSideEventArguments( new string[] {
			"sender", "Infragistics.Web.UI.WebDataGrid",
			"eventArgs", "Infragistics.Web.UI.ItemEventArgs"
		} )]
		[Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[LocalizedDescription( "LD_CV_GridEventsMouseOver" )]
		public string MouseOver
		{
			get
			{
				// The mouse, click and context-menu events declare ItemEventArgs, while the three
				// key events declare BrowserEventArgs. Keep the declared argument types in step
				// with what the client script passes.
				return this.GetProperty( MouseOverID );
			}
			set
			{
				this.SetProperty( MouseOverID, value );
			}
		}

		#endregion

		#region MouseOut

		/// <summary>
		/// Contains the body of a JavaScript function to call when the MouseOut event occurs.
		/// </summary>
		[Framework.SwitchToDesignView( true )]
		[ClientSideEventArguments( new string[] {
			"sender", "Infragistics.Web.UI.WebDataGrid",
			"eventArgs", "Infragistics.Web.UI.ItemEventArgs"
		} )]
		[Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[LocalizedDescription( "LD_CV_GridEventsMouseOut" )]
		public string MouseOut
		{
			get
			{
				return this.GetProperty( MouseOutID );

			}
			set
			{
				this.SetProperty( MouseOutID, value );
			}
		}

		#endregion

		#region MouseMove

		/// <summary>
		/// Contains the body of a JavaScript function to call when the MouseMove event occurs.
		/// </summary>
		[Framework.SwitchToDesignView( true )]
		[ClientSideEventArguments( new string[] {
			"sender", "Infragistics.Web.UI.WebDataGrid",
			"eventArgs", "Infragistics.Web.UI.ItemEventArgs"
		} )]
		[Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[LocalizedDescription( "LD_CV_GridEventsMouseMove" )]
		public string MouseMove
		{
			get
			{
				return this.GetProperty( MouseMoveID );

			}
			set
			{
				this.SetProperty( MouseMoveID, value );
			}
		}

		#endregion

		#region MouseDown

		/// <summary>
		/// Contains the body of a JavaScript function to call when the MouseDown event occurs.
		/// </summary>
		[Framework.SwitchToDesignView( true )]
		[ClientSideEventArguments( new string[] {
			"sender", "Infragistics.Web.UI.WebDataGrid",
			"eventArgs", "Infragistics.Web.UI.ItemEventArgs"
		} )]
		[Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[LocalizedDescription( "LD_CV_GridEventsMouseDown" )]
		public string MouseDown
		{
			get
			{
				return this.GetProperty( MouseDownID );
			}
			set
			{
				this.SetProperty( MouseDownID, value );
			}
		}

		#endregion

		#region MouseUp

		/// <summary>
		/// Contains the body of a JavaScript function to call when the MouseUp event occurs.
		/// </summary>
		[Framework.SwitchToDesignView( true )]
		[ClientSideEventArguments( new string[] {
			"sender", "Infragistics.Web.UI.WebDataGrid",
			"eventArgs", "Infragistics.Web.UI.ItemEventArgs"
		} )]
		[Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[LocalizedDescription( "LD_CV_GridEventsMouseUp" )]
		public string MouseUp
		{
			get
			{
				return this.GetProperty( MouseUpID );

			}
			set
			{
				this.SetProperty( MouseUpID, value );
			}
		}

		#endregion

		#region ContextMenu

		/// <summary>
		/// Contains the body of a JavaScript function to call when the ContextMenu event occurs.
		/// </summary>
		[Framework.SwitchToDesignView( true )]
		[ClientSideEventArguments( new string[] {
			"sender", "Infragistics.Web.UI.WebDataGrid",
			"eventArgs", "Infragistics.Web.UI.ItemEventArgs"
		} )]
		[Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[LocalizedDescription( "LD_CV_GridEventsContextMenu" )]
		public string ContextMenu
		{
			get
			{
				return this.GetProperty( ContextMenuID );

			}
			set
			{
				this.SetProperty( ContextMenuID, value );
			}
		}

		#endregion

		#region Click

		/// <summary>
		/// Contains the body of a JavaScript function to call when the Click event occurs.
		/// </summary>
		[Framework.SwitchToDesignView( true )]
		[ClientSideEventArguments( new string[] {
			"sender", "Infragistics.Web.UI.WebDataGrid",
			"eventArgs", "Infragistics.Web.UI.ItemEventArgs"
		} )]
		[Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[LocalizedDescription( "LD_CV_GridEventsClick" )]
		public string Click
		{
			get
			{
				return this.GetProperty( ClickID );
			}
			set
			{
				this.SetProperty( ClickID, value );
			}
		}

		#endregion

		#region DoubleClick

		/// <summary>
		/// Contains the body of a JavaScript function to call when the DoubleClick event occurs.
		/// </summary>
		[Framework.SwitchToDesignView( true )]
		[ClientSideEventArguments( new string[] {
			"sender", "Infragistics.Web.UI.WebDataGrid",
			"eventArgs", "Infragistics.Web.UI.ItemEventArgs"
		} )]
		[Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[LocalizedDescription( "LD_CV_GridEventsDoubleClick" )]
		public string DoubleClick
		{
			get
			{
				return this.GetProperty( DoubleClickID );
			}
			set
			{
				this.SetProperty( DoubleClickID, value );
			}
		}

		#endregion

		#region DataBinding

		/// <summary>
		/// Contains the body of a JavaScript function to call when the DataBinding event occurs.
		/// </summary>
		[Framework.SwitchToDesignView( true )]
		[ClientSideEventArguments( new string[] {
			"sender", "Infragistics.Web.UI.WebDataGrid",
			"eventArgs", "Infragistics.Web.UI.CancelEventArgs"
		} )]
		[Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[LocalizedDescription( "LD_CV_GridEventsDataBinding" )]
		public string DataBinding
		{
			get
			{
				// DataBinding declares CancelEventArgs, so the handler receives a cancellable
				// argument.
				return this.GetProperty( DataBindingID );
			}
			set
			{
				this.SetProperty( DataBindingID, value );
			}
		}

		#endregion

		#region DataBound

		/// <summary>
		/// Contains the body of a JavaScript function to call when the DataBound event occurs.
		/// </summary>
		[Framework.SwitchToDesignView( true )]
		[ClientSideEventArguments( new string[] {
			"sender", "Infragistics.Web.UI.WebDataGrid"
		} )]
		[Editor( "Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( UITypeEditor ) )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[LocalizedDescription( "LD_CV_GridEventsDataBound" )]
		public string DataBound
		{
			get
			{
				// DataBound declares only the sender, and no event argument is listed for it.
				return this.GetProperty( DataBoundID );
			}
			set
			{
				this.SetProperty( DataBoundID, value );
			}
		}

		#endregion

		#endregion // Public Properties

		/// <summary>
		/// Defines which of the client-side events will get postback code by default.
		/// Override to avoid postback on KeyDown.
		/// </summary>
		/// <param name="indexOfClientEventName">Index of client event handler name in the global static cache (_Names).</param>
		/// <returns>Returns Off for KeyDown and base.PostbackAction for all other client events.</returns>
		protected override AutoPostBackFlag PostBackAction( int indexOfClientEventName )
		{
			// KeyDownID is 3 and doubles as the index into the combined name list. This holds only
			// while the base names fill slots 0 to 2 and KeyDown is the first local name. If
			// either changes, a different event loses its automatic postback.
			if ( indexOfClientEventName == KeyDownID )
				return AutoPostBackFlag.Off;

			// Every event other than KeyDown keeps the postback setting chosen by the base class.
			return base.PostBackAction( indexOfClientEventName );
		}
	}
}
