using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.LayoutControls
{
	/// <summary>
	/// Provides the collection of client side events for the WebSplitter.
	/// </summary>
    public class SplitterClientEvents : ClientEventsBase
    {
        /// <summary>
        /// list of local property names
        /// </summary>
        private static string[] _namesLocal = new string[] {  "SplitterBarMouseDown",
        "SplitterBarMouseUp",
        "SplitterBarMouseOver",
        "SplitterBarMouseOut",
        "SplitterBarMoving",
        "SplitterBarPositionChanging",
        "SplitterBarPositionChanged",
	    "CollapseButtonMouseOver",
	    "CollapseButtonMouseOut",
	    "Collapsing",
	    "Collapsed",
        "Expanding",
	    "Expanded",
        "Loaded"};

        /// <summary>
        /// Number of Client-side event properties defined locally.
        /// </summary>
      const int NumberOfPropertiesLocal = 14;

        // Client-side event properties defined locally.
        const int SplitterBarMouseDownID = 3;
        /// <summary>
        /// IDs run from 3 upward because slots 0 through 2 are taken by properties defined in the
        /// base class, so each ID must stay equal to 3 plus the position of its name in
        /// _namesLocal.
        /// </summary>
        const int SplitterBarMouseUpID = 4;
        /// <summary>
        /// Keep these constants in the same order as the names array; swapping two IDs would bind a
        /// property to another event's name.
        /// </summary>
        const int SplitterBarMouseOverID = 5;
        const int SplitterBarMouseOutID = 6;
        const int SplitterBarMovingID = 7;
        const int SplitterBarPositionChangingID = 8;
        const int SplitterBarPositionChangedID = 9;
		const int CollapseButtonMouseOverID = 10;
		const int CollapseButtonMouseOutID = 11;
		const int CollapsingID = 12;
		const int CollapsedID = 13;
        const int ExpandingID = 14;
		const int ExpandedID = 15;
		/// <summary>
		/// LoadedID is the highest slot, and NumberOfProperties is derived from it, so a new event
		/// must take LoadedID + 1 and the count must follow.
		/// </summary>
		const int LoadedID = 16;        

        /// <summary>
        /// The number of Client-side event properties including the properties defined in the base WebComponent class.
        /// </summary>
        protected const int NumberOfProperties = LoadedID + 1;

        /// <summary>
		/// Fetching flags defining which events should cause AutoPostBack.
        /// </summary>
        private SplitterAutoPostBackFlags autoPostBack_;

        /// <summary>
		/// Constructor for ClientSide events.
        /// </summary>
        /// <param name="owner"></param>
        protected internal SplitterClientEvents(WebSplitter owner, bool trackViewState)
            : base(owner, trackViewState)
        {
            // The local names are appended after the base names, which is what lets the IDs above
            // start at 3 rather than 0.
            AddNames(_namesLocal);
        }

        #region Public Properties

        /// <summary>
        /// Gets/sets the name of the JavaScript function to be invoked when the <see cref="T:Infragistics.Web.UI.LayoutControls.WebSplitter"/> bar receives a mousedown event.
        /// </summary>
        /// <value>The name of the JavaScript function to be invoked when the <see cref="T:Infragistics.Web.UI.LayoutControls.WebSplitter"/> bar receives a mousedown event. The assigned string value needs to be a valid JavaScript function name. Otherwise, if the string value contains special characters (for instance a double quote) the rendered JavaScript code will have invalid syntax and will not be able to be properly parsed by the client browser.</value>
        [Framework.SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        [LocalizedDescription("LD_SplitterClientEvents_P_SplitterBarMouseDown")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSplitter", "eventArgs", "Infragistics.Web.UI.EventArgs")]
        public string SplitterBarMouseDown
        {
            get
            {
                // GetProperty reads the slot by its index, so this getter depends on
                // SplitterBarMouseDownID matching the first local name.
                return this.GetProperty( SplitterBarMouseDownID );
            }

			set
			{
                // The stored value is written out as a function name in browser script, so it has
                // to be a plain identifier.
                this.SetProperty( SplitterBarMouseDownID, value );
			}
		}

        /// <summary>
        /// Gets/sets the name of the JavaScript function to be invoked when the <see cref="T:Infragistics.Web.UI.LayoutControls.WebSplitter"/> bar receives a mouseup event.
        /// </summary>
        /// <value>The name of the JavaScript function to be invoked when the <see cref="T:Infragistics.Web.UI.LayoutControls.WebSplitter"/> bar receives a mouseup event. The assigned string value needs to be a valid JavaScript function name. Otherwise, if the string value contains special characters (for instance a double quote) the rendered JavaScript code will have invalid syntax and will not be able to be properly parsed by the client browser.</value>
        [Framework.SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        [LocalizedDescription("LD_SplitterClientEvents_P_SplitterBarMouseUp")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSplitter", "eventArgs", "Infragistics.Web.UI.EventArgs")]
        public string SplitterBarMouseUp
        {
            get
            {
                return this.GetProperty( SplitterBarMouseUpID );
            }

			set
			{
                this.SetProperty( SplitterBarMouseUpID, value );
			}
		}

        /// <summary>
        /// Gets/sets the name of the JavaScript function to be invoked when the <see cref="T:Infragistics.Web.UI.LayoutControls.WebSplitter"/> bar receives a mouseover event.
        /// </summary>
        /// <value>The name of the JavaScript function to be invoked when the <see cref="T:Infragistics.Web.UI.LayoutControls.WebSplitter"/> bar receives a mouseover event. The assigned string value needs to be a valid JavaScript function name. Otherwise, if the string value contains special characters (for instance a double quote) the rendered JavaScript code will have invalid syntax and will not be able to be properly parsed by the client browser.</value>
        [Framework.SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        [LocalizedDescription("LD_SplitterClientEvents_P_SplitterBarMouseOver")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSplitter", "eventArgs", "Infragistics.Web.UI.EventArgs")]
        public string SplitterBarMouseOver
        {
            get
            {
                return this.GetProperty( SplitterBarMouseOverID );
            }

			set
			{
                this.SetProperty( SplitterBarMouseOverID, value );
			}
		}

        /// <summary>
        /// Gets/sets the name of the JavaScript function to be invoked when the <see cref="T:Infragistics.Web.UI.LayoutControls.WebSplitter"/> bar receives a mouseout event.
        /// </summary>
        /// <value>The name of the JavaScript function to be invoked when the <see cref="T:Infragistics.Web.UI.LayoutControls.WebSplitter"/> bar receives a mouseout event. The assigned string value needs to be a valid JavaScript function name. Otherwise, if the string value contains special characters (for instance a double quote) the rendered JavaScript code will have invalid syntax and will not be able to be properly parsed by the client browser.</value>
        [Framework.SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        [LocalizedDescription("LD_SplitterClientEvents_P_SplitterBarMouseOut")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSplitter", "eventArgs", "Infragistics.Web.UI.EventArgs")]
        public string SplitterBarMouseOut
        {
            get
            {
                return this.GetProperty( SplitterBarMouseOutID );
            }

			set
			{
                this.SetProperty( SplitterBarMouseOutID, value );
			}
		}

        /// <summary>
        /// Gets/sets the name of the JavaScript function to be invoked when the <see cref="T:Infragistics.Web.UI.LayoutControls.WebSplitter"/> bar is moving.
        /// </summary>
        /// <value>The name of the JavaScript function to be invoked when the <see cref="T:Infragistics.Web.UI.LayoutControls.WebSplitter"/> bar is moving. The assigned string value needs to be a valid JavaScript function name. Otherwise, if the string value contains special characters (for instance a double quote) the rendered JavaScript code will have invalid syntax and will not be able to be properly parsed by the client browser.</value>
        [Framework.SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        [LocalizedDescription("LD_SplitterClientEvents_P_SplitterBarMoving")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSplitter", "eventArgs", "Infragistics.Web.UI.SplitterBarPositionCancelEventArgs")]
        public string SplitterBarMoving
        {
            get
            {
                // SplitterBarMoving gets cancelable event arguments, so a handler can refuse a
                // position while the bar is being dragged.
                return this.GetProperty( SplitterBarMovingID );
            }

			set
			{
                this.SetProperty( SplitterBarMovingID, value );
			}
		}

        /// <summary>
        /// Gets/sets the name of the JavaScript function to be invoked before moving of <see cref="T:Infragistics.Web.UI.LayoutControls.WebSplitter"/> bar has been finished.
        /// </summary>
        /// <value>The name of the JavaScript function to be invoked before moving of <see cref="T:Infragistics.Web.UI.LayoutControls.WebSplitter"/> bar has been finished. The assigned string value needs to be a valid JavaScript function name. Otherwise, if the string value contains special characters (for instance a double quote) the rendered JavaScript code will have invalid syntax and will not be able to be properly parsed by the client browser.</value>
        [Framework.SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        [LocalizedDescription("LD_SplitterClientEvents_P_SplitterBarPositionChanging")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSplitter", "eventArgs", "Infragistics.Web.UI.SplitterBarPositionCancelEventArgs")]
        public string SplitterBarPositionChanging
        {
            get
            {
                // This one also takes cancelable arguments, and it fires before the move is
                // committed, unlike SplitterBarPositionChanged.
                return this.GetProperty( SplitterBarPositionChangingID );
            }

			set
			{
                this.SetProperty( SplitterBarPositionChangingID, value );
			}
		}

        
        /// <summary>
		/// This event is fired after the position of the <see cref="T:Infragistics.Web.UI.LayoutControls.WebSplitter"/> bar has changed.
        /// </summary>
		[Framework.SwitchToDesignView( true )]
        [DefaultValue( "" )]
        [NotifyParentProperty( true )]
        [LocalizedDescription("LD_SplitterClientEvents_P_SplitterBarPositionChanged")]
        [Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSplitter", "eventArgs", "Infragistics.Web.UI.SplitterBarPositionEventArgs")]
        public string SplitterBarPositionChanged
        {
            get
            {
                // This is one of only three events that PostBackAction can map to a postback.
                return this.GetProperty( SplitterBarPositionChangedID );
            }

            set
            {
                this.SetProperty( SplitterBarPositionChangedID, value );
            }
        }

        /// <summary>
        /// This event is fired after the mouse is over of the <see cref="T:Infragistics.Web.UI.LayoutControls.WebSplitter"/> collapsing button.
        /// </summary>
		[Framework.SwitchToDesignView( true )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[LocalizedDescription("LD_SplitterClientEvents_P_CollapseButtonMouseOver")]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSplitter", "eventArgs", "Infragistics.Web.UI.EventArgs")]
		public string CollapseButtonMouseOver
		{
			get
			{
				return this.GetProperty( CollapseButtonMouseOverID );
			}

			set
			{
				this.SetProperty( CollapseButtonMouseOverID, value );
			}
		}

		/// <summary>
		/// This event is fired after the mouse is out of the <see cref="T:Infragistics.Web.UI.LayoutControls.WebSplitter"/> collapsing button.
		/// </summary>
		[Framework.SwitchToDesignView( true )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[LocalizedDescription("LD_SplitterClientEvents_P_CollapseButtonMouseOut")]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSplitter", "eventArgs", "Infragistics.Web.UI.EventArgs")]
		public string CollapseButtonMouseOut
		{
			get
			{
				return this.GetProperty( CollapseButtonMouseOutID );
			}

			set
			{
				this.SetProperty( CollapseButtonMouseOutID, value );
			}
		}

        /// <summary>
        /// This event is fired before the <see cref="T:Infragistics.Web.UI.LayoutControls.WebSplitter"/> pane that is located after splitter bar in the orientation is collapsed.
        /// </summary>
		[Framework.SwitchToDesignView( true )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[LocalizedDescription("LD_SplitterClientEvents_P_Collapsing")]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSplitter", "eventArgs", "Infragistics.Web.UI.SplitterCollapsedStateCancelEventArgs")]
		public string Collapsing
		{
			get
			{
				// Collapsing and Expanding are the cancelable pair; Collapsed and Expanded fire
				// afterwards and can trigger a postback.
				return this.GetProperty( CollapsingID );
			}

			set
			{
				this.SetProperty( CollapsingID, value );
			}
		}

        /// <summary>
        /// This event is fired after the <see cref="T:Infragistics.Web.UI.LayoutControls.WebSplitter"/> pane that is located after splitter bar in the orientation is collapsed.
        /// </summary>
		[Framework.SwitchToDesignView( true )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[LocalizedDescription("LD_SplitterClientEvents_P_Collapsed")]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSplitter", "eventArgs", "Infragistics.Web.UI.SplitterCollapsedStateEventArgs")]
		public string Collapsed
		{
			get
			{
				// PostBackAction maps this event to the Collapsed flag of the owner.
				return this.GetProperty( CollapsedID );
			}

			set
			{
				this.SetProperty( CollapsedID, value );
			}
		}

		/// <summary>
		/// This event is fired before the <see cref="T:Infragistics.Web.UI.LayoutControls.WebSplitter"/> pane that is located after splitter bar in the orientation is expanded.
		/// </summary>
		[Framework.SwitchToDesignView( true )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[LocalizedDescription("LD_SplitterClientEvents_P_Expanding")]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSplitter", "eventArgs", "Infragistics.Web.UI.SplitterCollapsedStateCancelEventArgs")]
		public string Expanding
		{
			get
			{
				// This event takes the same cancelable argument type as Collapsing.
				return this.GetProperty( ExpandingID );
			}

			set
			{
				this.SetProperty( ExpandingID, value );
			}
		}

		/// <summary>
		/// This event is fired after the <see cref="T:Infragistics.Web.UI.LayoutControls.WebSplitter"/> pane that is located after splitter bar in the orientation is expanded.
		/// </summary>
		[Framework.SwitchToDesignView( true )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[LocalizedDescription("LD_SplitterClientEvents_P_Expanded")]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSplitter", "eventArgs", "Infragistics.Web.UI.SplitterCollapsedStateEventArgs")]
		public string Expanded
		{
			get
			{
				// PostBackAction maps this event to the Expanded flag of the owner.
				return this.GetProperty( ExpandedID );
			}

			set
			{
				this.SetProperty( ExpandedID, value );
			}
		}

		/// <summary>
		/// This event is fired after the <see cref="T:Infragistics.Web.UI.LayoutControls.WebSplitter"/> client is loaded and all events created.
		/// </summary>
		[Framework.SwitchToDesignView( true )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[LocalizedDescription("LD_SplitterClientEvents_P_Loaded")]
		[Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebSplitter", "eventArgs", "Infragistics.Web.UI.EventArgs")]
		public string Loaded
		{
			get
			{
				return this.GetProperty( LoadedID );
			}

			set
			{
				this.SetProperty( LoadedID, value );
			}
		}

        #endregion

        /// <summary>
        /// The flags are looked up on the owning WebSplitter once and then cached, so this class
        /// assumes Owner is always a WebSplitter. Any other owner would make the cast throw.
        /// </summary>
        private SplitterAutoPostBackFlags AutoPostBackFlags
        {
            get
            {
                // The flags are fetched lazily on first use, because the owner's flags are not
                // read in the constructor.
                if ( null == this.autoPostBack_ )
                {
                    this.autoPostBack_ = ( ( Infragistics.Web.UI.LayoutControls.WebSplitter )Owner ).AutoPostBackFlags;
                }
                return this.autoPostBack_;
            }
        }

        /// <summary>
        /// This method receives a slot index rather than a position in the local list, which is why
        /// the cases compare against the ID constants.
        /// </summary>
        protected override AutoPostBackFlag PostBackAction( int indexOfClientEventName )
        {
            switch ( indexOfClientEventName )
            {
				case CollapsedID:
                    return this.AutoPostBackFlags.Collapsed;
				
				case ExpandedID:
                    return this.AutoPostBackFlags.Expanded;
						
				case SplitterBarPositionChangedID:
                    return this.AutoPostBackFlags.SplitterBarPositionChanged;
						
                // Every other event, including the cancelable ones and the mouse events, runs only
                // in the browser and never posts back.
                default:
                    return AutoPostBackFlag.Off;
            }
        }
    }
}
