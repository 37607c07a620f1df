#region Using directives

using System;
using System.Text;
using System.ComponentModel;
using Infragistics.WebUI.Shared;
using Infragistics.WebUI.Design;
using Infragistics.WebUI.UltraWebGauge;
using Infragistics.UltraGauge.Resources;
using System.Resources;

#endregion

namespace Infragistics.WebUI.UltraWebGauge
{
    /// <summary>
    /// Contains client side events relating to UltraGauge control.
    /// </summary>
    public class ClientSideEvents
    {

        #region Constructors

        /// <summary>
        /// The owner is stored but not used by any member shown here.
        /// </summary>
        internal ClientSideEvents( UltraGauge owner )
        {
            // A null owner is accepted without a check.
            this.owner = owner;
        }

        #endregion

        #region Public properties

		/// <summary>
		/// This event is fired after the gauge client side object is created.
		/// </summary>
		/// <remarks>
		/// <para class="body">This event is useful when the gauge is contained within other objects, like a grid column, so the gauge cannot be initialized until its container is initialized.</para>
		/// </remarks>
		[DefaultValue( "" )]
		[LocalizedDescription( "LC_ClientSideEvents_P_Initialize" )]
		[Editor( "Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( System.Drawing.Design.UITypeEditor ) )]
		[ClientSideEventArguments("oGauge")]
		[NotifyParentProperty( true )]
		public string Initialize
		{
			get
			{
				// Each property reads and writes a fixed slot in values. Slot i must stay paired
				// with names[i] (0 "initialize" through 7 "mouseout"), so the two arrays must be
				// reordered together.
				return this.values[0];
			}
			set
			{
				// Null is stored as an empty string, so values never holds null. IsEmpty relies on
				// this when it reads Length without a null check.
				this.values[0] = value != null ? value : string.Empty;
			}
		}
		/// <summary>
		/// This event occurs when the user clicks certain UltraGauge element 
		/// </summary>
		/// <remarks>
		/// <para class="body">You can create a long string containing text &amp; arguments that are evaluated to produce a string of JavaScript commands. For example: <b>UltraGauge11_sampleEvent(oGauge,oEvent,x,y)</b> where <b>x</b> represents the x-coordinate of the mouse pointer location when the event occurs, and <b>y</b> represent the y-coordinate of the mouse pointer location when the event occurs.</para>
		/// <para class="body">You can access the event doing the following: </para>
		/// <para class="body"><b>function sampleEvent(oGauge,oEvent,x,y);</b></para>
		/// </remarks>
		[DefaultValue( "" )]
		[LocalizedDescription( "LC_ClientSideEvents_P_Click" )]
		[Editor( "Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( System.Drawing.Design.UITypeEditor ) )]
		[ClientSideEventArguments("oGauge,oEvent,x,y")]
		[NotifyParentProperty( true )]
		public string Click
		{
			get
			{
				return this.values[1];
			}
			set
			{
				// Slot 1 pairs with "click". Null becomes an empty string.
				this.values[1] = value != null ? value : string.Empty;
			}
		}
		/// <summary>
		/// This event occurs when the user double-clicks certain UltraGauge element
		/// </summary>
		/// <remarks>
		/// <para class="body">You can create a long string containing text &amp; arguments that are evaluated to produce a string of JavaScript commands. For example: <b>UltraGauge11_sampleEvent(oGauge,oEvent,x,y)</b> where <b>x</b> represents the x-coordinate of the mouse pointer location when the event occurs, and <b>y</b> represent the y-coordinate of the mouse pointer location when the event occurs.</para>
		/// <para class="body">You can access the event doing the following: </para>
		/// <para class="body"><b>function sampleEvent(oGauge,oEvent,x,y);</b></para>
		/// </remarks>
		[DefaultValue( "" )]
		[LocalizedDescription( "LC_ClientSideEvents_P_DblClick" )]
		[Editor( "Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( System.Drawing.Design.UITypeEditor ) )]
		[ClientSideEventArguments("oGauge,oEvent,x,y")]
		[NotifyParentProperty( true )]
		public string DblClick
		{
			get
			{
				return this.values[2];
			}
			set
			{
				// Slot 2 pairs with "dblclick". Null becomes an empty string.
				this.values[2] = value != null ? value : string.Empty;
			}
		}
		/// <summary>
		/// This event is fired when the user presses down the mouse cursor on certain UltraGauge element
		/// </summary>
		/// <remarks>
		/// <para class="body">You can create a long string containing text &amp; arguments that are evaluated to produce a string of JavaScript commands. For example: <b>UltraGauge11_sampleEvent(oGauge,oEvent,x,y)</b> where <b>x</b> represents the x-coordinate of the mouse pointer location when the event occurs, and <b>y</b> represent the y-coordinate of the mouse pointer location when the event occurs.</para>
		/// <para class="body">You can access the event doing the following: </para>
		/// <para class="body"><b>function sampleEvent(oGauge,oEvent,x,y);</b></para>
		/// </remarks>
		[DefaultValue( "" )]
		[LocalizedDescription( "LC_ClientSideEvents_P_MouseDown" )]
		[Editor( "Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( System.Drawing.Design.UITypeEditor ) )]
		[ClientSideEventArguments("oGauge,oEvent,x,y")]
		[NotifyParentProperty( true )]
		public string MouseDown
		{
			get
			{
				return this.values[3];
			}
			set
			{
				// Slot 3 pairs with "mousedown". Null becomes an empty string.
				this.values[3] = value != null ? value : string.Empty;
			}
		}
		/// <summary>
		/// This event is fired when the users releases the mouse cursor on certain UltraGauge element
		/// </summary>
		/// <remarks>
		/// <para class="body">You can create a long string containing text &amp; arguments that are evaluated to produce a string of JavaScript commands. For example: <b>UltraGauge11_sampleEvent(oGauge,oEvent,x,y)</b> where <b>x</b> represents the x-coordinate of the mouse pointer location when the event occurs, and <b>y</b> represent the y-coordinate of the mouse pointer location when the event occurs.</para>
		/// <para class="body">You can access the event doing the following: </para>
		/// <para class="body"><b>function sampleEvent(oGauge,oEvent,x,y);</b></para>
		/// </remarks>
		[LocalizedDescription( "LC_ClientSideEvents_P_MouseUp" )]
		[DefaultValue( "" )]
		[Editor( "Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( System.Drawing.Design.UITypeEditor ) )]
		[ClientSideEventArguments("oGauge,oEvent,x,y")]
		[NotifyParentProperty( true )]
		public string MouseUp
		{
			get
			{
				return this.values[4];
			}
			set
			{
				// Slot 4 pairs with "mouseup". Null becomes an empty string.
				this.values[4] = value != null ? value : string.Empty;
			}
		}
		/// <summary>
		/// This event is fired when the user moves the mouse cursor over the ultra gauge.
		/// </summary>
		/// <remarks>
		/// <para class="body">You can create a long string containing text &amp; arguments that are evaluated to produce a string of JavaScript commands. For example: <b>UltraGauge11_sampleEvent(oGauge,oEvent,x,y)</b> where <b>x</b> represents the x-coordinate of the mouse pointer location when the event occurs, and <b>y</b> represent the y-coordinate of the mouse pointer location when the event occurs.</para>
		/// <para class="body">You can access the event doing the following: </para>
		/// <para class="body"><b>function sampleEvent(oGauge,oEvent,x,y);</b></para>
		/// </remarks>
		[DefaultValue( "" )]
		[ClientSideEventArguments("oGauge,oEvent,x,y")]
		[LocalizedDescription( "LC_ClientSideEvents_P_MouseMove" )]
		[NotifyParentProperty( true )]
		[Editor( "Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( System.Drawing.Design.UITypeEditor ) )]
		public string MouseMove
		{
			get
			{
				return this.values[5];
			}
			set
			{
				// Slot 5 pairs with "mousemove". Null becomes an empty string.
				this.values[5] = value != null ? value : string.Empty;
			}
		}
		/// <summary>
		/// This event is fired when the user hovers the mouse cursor over an specific UltraGauge element
		/// </summary>
		/// <remarks>
		/// <para class="body">You can create a long string containing text &amp; arguments that are evaluated to produce a string of JavaScript commands. For example: <b>UltraGauge11_sampleEvent(oGauge,oEvent,x,y)</b> where <b>x</b> represents the x-coordinate of the mouse pointer location when the event occurs, and <b>y</b> represent the y-coordinate of the mouse pointer location when the event occurs.</para>
		/// <para class="body">You can access the event doing the following: </para>
		/// <para class="body"><b>function sampleEvent(oGauge,oEvent,x,y);</b></para>
		/// </remarks>
		[ClientSideEventArguments("oGauge,oEvent,x,y")]
		[NotifyParentProperty( true )]
		[DefaultValue( "" )]
		[Editor( "Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( System.Drawing.Design.UITypeEditor ) )]
		[LocalizedDescription( "LC_ClientSideEvents_P_MouseOver" )]
		public string MouseOver
		{
			get
			{
				return this.values[6];
			}
			set
			{
				// Slot 6 pairs with "mouseover". Null becomes an empty string.
				this.values[6] = value != null ? value : string.Empty;
			}
		}
		/// <summary>
		/// This event is fired when the user moves the mouse cursor away from an UltraGauge element
		/// </summary>
		/// <remarks>
		/// <para class="body">You can create a long string containing text &amp; arguments that are evaluated to produce a string of JavaScript commands. For example: <b>UltraGauge11_sampleEvent(oGauge,oEvent,x,y)</b> where <b>x</b> represents the x-coordinate of the mouse pointer location when the event occurs, and <b>y</b> represent the y-coordinate of the mouse pointer location when the event occurs.</para>
		/// <para class="body">You can access the event doing the following: </para>
		/// <para class="body"><b>function sampleEvent(oGauge,oEvent,x,y);</b></para>
		/// </remarks>
		[DefaultValue( "" )]
		[ClientSideEventArguments("oGauge,oEvent,x,y")]
		[Editor( "Infragistics.WebUI.Design.ClientSideEventEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof( System.Drawing.Design.UITypeEditor ) )]
		[LocalizedDescription( "LC_ClientSideEvents_P_MouseOut" )]
		[NotifyParentProperty( true )]
		public string MouseOut
		{
			get
			{
				return this.values[7];
			}
			set
			{
				// Slot 7 pairs with "mouseout", the last slot. A new event needs a ninth entry in
				// both names and values.
				this.values[7] = value != null ? value : string.Empty;
			}
		}

        /// <summary>
        /// Returns true if no client-side event handler is set.
        /// </summary>
        [Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public bool IsEmpty
        {
            get
            {
                // The first non-empty handler ends the loop. A handler made only of whitespace
                // still counts as set.
                for ( int i = 0; i < this.values.Length; ++i )
                {
                    if ( this.values[i].Length > 0 )
                        return false;
                }

                return true;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Resets all client-side events to an empty string.
        /// </summary>
        public void Reset( )
        {
            // Slots are cleared to the empty string rather than null, which keeps the non-null
            // rule the setters enforce.
            for ( int i = 0; i < this.values.Length; ++i )
                this.values[i] = string.Empty;
        }

        /// <summary>
        /// Returns an empty string if the IsEmpty property is true, otherwise a text indicating that events are set.
        /// </summary>
        /// <returns></returns>
        public override string ToString( )
        {
            // When no handler is set, ToString returns an empty string instead of the localized
            // text.
            if ( this.IsEmpty )
                return string.Empty;

            return SR.GetString( "ToString_HasData" );
        }

        #endregion

        #region Private Variables

        internal UltraGauge owner;
        /// <summary>
        /// These are the lower-case event names, index-aligned with values. The two arrays must
        /// keep the same length and order.
        /// </summary>
        internal static readonly string[] names = { "initialize", "click", "dblclick", "mousedown", "mouseup", "mousemove", "mouseover", "mouseout" };
        /// <summary>
        /// Every slot starts as an empty string, never null, so IsEmpty and the getters work before
        /// any setter runs.
        /// </summary>
        internal string[] values = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

        #endregion

    }
}
