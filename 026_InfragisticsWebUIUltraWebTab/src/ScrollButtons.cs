using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using Infragistics.WebUI.Shared;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.Drawing.Design;
using Style = Infragistics.WebUI.Shared.Style;

namespace Infragistics.WebUI.UltraWebTab 
{

	/// <summary>
	/// Contains the display properties for the scroll buttons.
	/// </summary>
	/// <remarks>
	/// <p class="body">
	/// <para>The <b>ScrollButtons</b> class holds the settings that control the look and behavior of the left and right tab scroll buttons. This class is a property of the <see cref="RenderProps.ScrollButtons"/> class, which is itself a property of the <see cref="UltraWebTab.Layout"/> class. As a result, settings defined for this class with no key reference will apply to all tabs in the control. If you define settings with a key reference, they will only apply to the tab scroll buttons of the specified user agent.</para>
	/// </p>
	/// <p class="code">
	/// <para><b>[Visual Basic]</b></para>
	/// <para> </para>
	/// <para></para>
	/// <para><b>&lt;</b><see cref="UltraWebTab"/> <br/><b>&lt;</b><i>Layout</i> <br/><b>&lt;</b><i>RenderProps </i></para>
	/// <para>         <b>&lt;ScrollButtons</b> <br /></para>
	/// <para>            Visibility="<see cref="ScrollButtonsVisibility"/>" </para>
	/// <para>				HoverStyle-* </para>
	/// <para>				PressedStyle-* </para>
	/// <para>				DisabledStyle* </para>
	/// <para> 	/&gt;</para>
	/// <para>         </para>
	/// <para>         <b>&lt;LeftButton</b> </para>
	/// <para>            Image="skin-filepath" </para>
	/// <para>            HoverImage="skin-filepath" </para>
	/// <para>            PressedImage="skin-filepath" </para>
	/// <para>            DisabledImage="skin-filepath" </para>
	/// <para> 	     Stretch="<see langword="true" />|<see langword="false"/>"&gt; </para>
	/// <para>         <b>&lt;/LeftButton&gt;</b></para>
	/// <para>         </para>
	/// <para>         <b>&lt;RightButton</b> </para>
	/// <para>            Image="skin-filepath" </para>
	/// <para>            HoverImage="skin-filepath" </para>
	/// <para>            PressedImage="skin-filepath" </para>
	/// <para>            DisabledImage="skin-filepath" </para>
	/// <para> 	     Stretch="<see langword="true" />|<see langword="false"/>"&gt; </para>
	/// <para>         <b>&lt;/RightButton&gt;</b></para>
	/// <para>         </para>
	/// <para>         <b>&lt;MoreTabs</b></para>
	/// <para>            Visibility="<see cref="ScrollButtonsVisibility"/>"</para>
	/// <para>            ImageOnLeft="User string"</para>
	/// <para>            ImageOnRight="User string"</para>
	/// <para>         <b>/&gt;</b></para>
	/// <para></para>
	/// <para><b>&lt;/RenderProps&gt;</b></para>
	/// <para><b>&lt;/Layout&gt;</b></para>
	/// <para><b>&lt;/</b><i>UltraWebTab</i><b>&gt;</b></para>
	/// <para>&#160;</para>
	/// <para><b>&lt;Layout&gt;</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&lt;ExtraStyleSheets&gt;</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&lt;add value="<i>skin-filepath</i>" /&gt;</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&lt;/ExtraStyleSheets&gt;</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&lt;RenderProps&gt;</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&lt;ScrollButtons</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Visibility="<see cref="ScrollButtonsVisibility"/>"</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;HoverStyle-*</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;PressedStyle-*</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;DisabledStyle*</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;/&gt;</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&lt;RenderProps&gt;</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&lt;ScrollButtons</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Visibility="<see cref="ScrollButtonsVisibility"/>"</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;HoverStyle-*</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;PressedStyle-*</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;DisabledStyle*</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;/&gt;</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&lt;LeftButton</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Image="skin-filepath"</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;HoverImage="skin-filepath"</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;PressedImage="skin-filepath"</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;DisabledImage="skin-filepath"</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Stretch="<see langword="true" />|<see langword="false"/>"</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;/&gt;</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&lt;RightButton</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Image="skin-filepath"</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;HoverImage="skin-filepath"</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;PressedImage="skin-filepath"</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;DisabledImage="skin-filepath"</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Stretch="<see langword="true" />|<see langword="false"/>"</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;/&gt;</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&lt;MoreTabs</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Visibility="<see cref="ScrollButtonsVisibility"/>"</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;ImageOnLeft="User string"</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;ImageOnRight="User string"</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;/&gt;</b></para>
	/// <para><b>&nbsp;&nbsp;&nbsp;&nbsp;&lt;/RenderProps&gt;</b></para>
	/// <para><b>&lt;/Layout&gt;</b></para>
	/// <para>&#160;</para>
	/// <para><b>' Explicit reference versions are identical to implicit versions,</b></para>
	/// <para><b>' except that each property is named something other than "RenderProps",</b></para>
	/// <para><b>' and all settings are ignored when parsing the file.</b></para>
	/// </p>
	/// </remarks>
	/// <seealso cref="RenderProps.ScrollButtons"/>
	/// <seealso cref="BaseTabItem.ScrollButtons"/>
	public class ScrollButtons : IStateManager
	{
		#region Variables

		// Property IDs
		internal const string ImageLeftID = "A";
		/// <summary>
		/// These one-letter keys name entries in the shared property bag that is kept across
		/// postbacks. Each one must stay unique among the keys written to this bag, and renaming
		/// one means values saved under the old key are no longer found. Some letters are out of
		/// order, such as H and G, so check for clashes before adding a key.
		/// </summary>
		internal const string HoverImageLeftID = "B";
		internal const string PressedImageLeftID = "C";
		internal const string DisabledImageLeftID = "D";
		internal const string ImageRightID = "E";
		internal const string HoverImageRightID = "F";
		internal const string PressedImageRightID = "H";
		internal const string DisabledImageRightID = "G";
		internal const string StretchRightID = "I";
		internal const string StretchLeftID = "J";
		internal const string OuterBorderColorID = "K";
		internal const string MoreTabsImageOnRightID = "O";
		internal const string MoreTabsImageOnLeftID = "P";
		internal const string MoreTabsVisibilityID = "R";		
		private const string ShowPartialTabsID = "S";	
		private const string AllowScrollToLastTabID = "T";
		private const string UseBrowserDefaultsID = "U";
		private const string VisibilityID = "V";
		private const string DelayID = "W";
		private const string VerticalAlignID = "Y";

		private const int DefDelay = 300;
		private const ScrollButtonsVisibility DefVisibility = ScrollButtonsVisibility.OnRight;
		internal const ScrollButtonsVisibility DefMoreTabsVisibility = ScrollButtonsVisibility.None;

		internal Style style;		

		internal Style hoverStyle;
		
		internal Style pressedStyle;

		internal Style disabledStyle;

		private ScrollButton leftButton;
		private ScrollButton rightButton;

		private MoreTabs moreTabs;

		private bool isTrackingViewState;
		internal StateBag viewState;

		private RenderProps owner;

		#endregion // Variables

		#region ctor
		
		internal ScrollButtons( RenderProps owner ) 
		{
			this.owner = owner;
			// If the owner is already tracking when this is built, this object starts tracking at
			// once. Without this, settings made now would not be saved across postbacks.
			if ( owner.IsTrackingViewState ) 
				( (IStateManager)this ).TrackViewState( );
		}

		#endregion // ctor

		#region Style

		/// <summary>
		/// This is a shared style object that applies to both the left and right scroll buttons.
		/// </summary>
		/// <p>
		/// <b>[Visual Basic]</b>
		/// </p>
		/// <p>See the <see cref="ScrollButtons">ScrollButtons object model</see> for additional code examples.</p>
		/// <p class="code">
		/// <b>&lt;</b><see cref="UltraWebTab"/> <br/><b>&lt;</b><i>Layout</i> <br/><b>&lt;</b><i>RenderProps </i></p>
		/// <p class="code">
		/// <b>&nbsp;&nbsp;&nbsp;&nbsp; &lt;</b>ScrollButtons<b>&gt;</b> <br/>
		/// <b>&nbsp;&nbsp;&nbsp;&nbsp; &lt;</b>Style<b> </b>fontsize=<i>integer</i> forecolor=<i>color</i> ... <b>/&gt;</b> <br/>
		/// <b>&nbsp;&nbsp;&nbsp;&nbsp; &lt;/</b>ScrollButtons<b>&gt;</b> <br />
		/// <b>&lt;/</b>RenderProps<b>&gt;</b> <br />
		/// <b>&lt;/</b>Layout<b>&gt;</b> <br />
		/// <b>&lt;/</b><i>UltraWebTab</i><b>&gt;</b> <br />
		/// <br />
		/// <b>&lt;</b>Layout<b>&gt;</b> <br />
		/// <b>&lt;</b>ExtraStyleSheets<b>&gt;</b> <br />
		/// <b>&lt;</b>add value=&quot;<i>skin-filepath</i>&quot; <b>/&gt;</b> <br />
		/// <b>&lt;/</b>ExtraStyleSheets<b>&gt;</b> <br />
		/// <b>&lt;</b>RenderProps<b>&gt;</b> <br />
		/// <b>&lt;</b>ScrollButtons<b>&gt;</b> <br />
		/// <b>&lt;</b>Style <b>/&gt;</b> <br />
		/// <b>&lt;/</b>ScrollButtons<b>&gt;</b> <br />
		/// <b>&lt;/</b>RenderProps<b>&gt;</b> <br />
		/// <b>&lt;</b>RenderProps<b>&gt;</b> <br />
		/// <b>&lt;</b>ScrollButtons<b>&gt;</b> <br />
		/// <b>&lt;</b>Style <b>/&gt;</b> <br />
		/// <b>&lt;/</b>ScrollButtons<b>&gt;</b> <br />
		/// <b>&lt;/</b>RenderProps<b>&gt;</b> <br />
		/// <b>&lt;/</b>Layout<b>&gt;</b></p>
		[ 
		LocalizedDescription("LD_ScrollButtons_Style"),
		NotifyParentProperty(true),
		PersistenceMode(PersistenceMode.InnerProperty),
		Editor("Infragistics.WebUI.Design.StyleEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor)),
		TypeConverter(typeof(ExpandableObjectConverter)) 
		]
		public Style Style 
		{
			get 
			{
				if ( null == style )
					style = CreateStyle( );
				return style;
			}
		}

		/// <summary>
		/// Determines whether the <see cref="Style"/> property should be serialized by the VS.NET Forms designer.
		/// </summary>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		protected bool ShouldSerializeStyle( ) 
		{ 
			return Infragistics.WebUI.Shared.Style.HasData( style ); 
		}

		/// <summary>
		/// Returns the property back to its default value for the use of the VS.NET Forms designer.
		/// </summary>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		public void ResetStyle( )	
		{ 
			// Reset runs only when the style exists and has data. That way reading nothing never
			// creates a style, and the designer is refreshed only when something really changed.
			if ( ShouldSerializeStyle( ) ) 
			{ 
				this.style.Reset( );

				UpdateDesigner( );
			} 
		}

		#endregion // Style

		#region HoverStyle

		/// <summary>
		/// This is a shared style object that applies to both the left and right scroll buttons.
		/// </summary>
		/// <p>
		/// <b>[Visual Basic]</b>
		/// </p>
		/// <p>See the <see cref="ScrollButtons">ScrollButtons object model</see> for additional code examples.</p>
		/// <p class="code">
		/// <b>&lt;</b><see cref="UltraWebTab"/> <br/><b>&lt;</b><i>Layout</i> <br/><b>&lt;</b><i>RenderProps </i></p>
		/// <p class="code">
		/// <b>&nbsp;&nbsp;&nbsp;&nbsp; &lt;</b>ScrollButtons<b>&gt;</b> <br/>
		/// <b>&nbsp;&nbsp;&nbsp;&nbsp; &lt;</b>HoverStyle<b> </b>fontsize=<i>integer</i> forecolor=<i>color</i> ... <b>/&gt;</b> <br/>
		/// <b>&nbsp;&nbsp;&nbsp;&nbsp; &lt;/</b>ScrollButtons<b>&gt;</b> <br />
		/// <b>&lt;/</b>RenderProps<b>&gt;</b> <br />
		/// <b>&lt;/</b>Layout<b>&gt;</b> <br />
		/// <b>&lt;/</b><i>UltraWebTab</i><b>&gt;</b> <br />
		/// <br />
		/// <b>&lt;</b>Layout<b>&gt;</b> <br />
		/// <b>&lt;</b>ExtraStyleSheets<b>&gt;</b> <br />
		/// <b>&lt;</b>add value=&quot;<i>skin-filepath</i>&quot; <b>/&gt;</b> <br />
		/// <b>&lt;/</b>ExtraStyleSheets<b>&gt;</b> <br />
		/// <b>&lt;</b>RenderProps<b>&gt;</b> <br />
		/// <b>&lt;</b>ScrollButtons<b>&gt;</b> <br />
		/// <b>&lt;</b>HoverStyle <b>/&gt;</b> <br />
		/// <b>&lt;/</b>ScrollButtons<b>&gt;</b> <br />
		/// <b>&lt;/</b>RenderProps<b>&gt;</b> <br />
		/// <b>&lt;</b>RenderProps<b>&gt;</b> <br />
		/// <b>&lt;</b>ScrollButtons<b>&gt;</b> <br />
		/// <b>&lt;</b>HoverStyle <b>/&gt;</b> <br />
		/// <b>&lt;/</b>ScrollButtons<b>&gt;</b> <br />
		/// <b>&lt;/</b>RenderProps<b>&gt;</b> <br />
		/// <b>&lt;/</b>Layout<b>&gt;</b></p>
		[ 
		LocalizedDescription("LD_ScrollButtons_HoverStyle"),
		NotifyParentProperty(true),
		PersistenceMode(PersistenceMode.InnerProperty),
		Editor("Infragistics.WebUI.Design.StyleEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor)),
		TypeConverter(typeof(ExpandableObjectConverter))
		]
		public Style HoverStyle 
		{
			get 
			{
				if ( null == hoverStyle )
					hoverStyle = CreateStyle( );
				return hoverStyle;
			}
		}

		/// <summary>
		/// Determines whether the <see cref="HoverStyle"/> property should be serialized by the VS.NET Forms designer.
		/// </summary>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		protected bool ShouldSerializeHoverStyle( ) 
		{ 
			return Infragistics.WebUI.Shared.Style.HasData( hoverStyle ); 
		}

		/// <summary>
		/// Returns the property back to its default value for the use of the VS.NET Forms designer.
		/// </summary>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		public void ResetHoverStyle( )	
		{ 
			if ( ShouldSerializeHoverStyle( ) ) 
			{ 
				this.hoverStyle.Reset( );

				UpdateDesigner( );
			} 
		}

		#endregion // HoverStyle

		#region PressedStyle

		/// <summary>
		/// This is a shared style object that applies to both the left and right scroll buttons.
		/// </summary>
		/// <p>
		/// <b>[Visual Basic]</b>
		/// </p>
		/// <p>See the <see cref="ScrollButtons">ScrollButtons object model</see> for additional code examples.</p>
		/// <p class="code">
		/// <b>&lt;</b><see cref="UltraWebTab"/> <br/><b>&lt;</b><i>Layout</i> <br/><b>&lt;</b><i>RenderProps </i></p>
		/// <p class="code">
		/// <b>&nbsp;&nbsp;&nbsp;&nbsp; &lt;</b>ScrollButtons<b>&gt;</b> <br/>
		/// <b>&nbsp;&nbsp;&nbsp;&nbsp; &lt;</b>PressedStyle<b> </b>fontsize=<i>integer</i> forecolor=<i>color</i> ... <b>/&gt;</b> <br/>
		/// <b>&nbsp;&nbsp;&nbsp;&nbsp; &lt;/</b>ScrollButtons<b>&gt;</b> <br />
		/// <b>&lt;/</b>RenderProps<b>&gt;</b> <br />
		/// <b>&lt;/</b>Layout<b>&gt;</b> <br />
		/// <b>&lt;/</b><i>UltraWebTab</i><b>&gt;</b> <br />
		/// <br />
		/// <b>&lt;</b>Layout<b>&gt;</b> <br />
		/// <b>&lt;</b>ExtraStyleSheets<b>&gt;</b> <br />
		/// <b>&lt;</b>add value=&quot;<i>skin-filepath</i>&quot; <b>/&gt;</b> <br />
		/// <b>&lt;/</b>ExtraStyleSheets<b>&gt;</b> <br />
		/// <b>&lt;</b>RenderProps<b>&gt;</b> <br />
		/// <b>&lt;</b>ScrollButtons<b>&gt;</b> <br />
		/// <b>&lt;</b>PressedStyle <b>/&gt;</b> <br />
		/// <b>&lt;/</b>ScrollButtons<b>&gt;</b> <br />
		/// <b>&lt;/</b>RenderProps<b>&gt;</b> <br />
		/// <b>&lt;</b>RenderProps<b>&gt;</b> <br />
		/// <b>&lt;</b>ScrollButtons<b>&gt;</b> <br />
		/// <b>&lt;</b>PressedStyle <b>/&gt;</b> <br />
		/// <b>&lt;/</b>ScrollButtons<b>&gt;</b> <br />
		/// <b>&lt;/</b>RenderProps<b>&gt;</b> <br />
		/// <b>&lt;/</b>Layout<b>&gt;</b></p>
		[ 
		LocalizedDescription("LD_ScrollButtons_PressedStyle"),
		NotifyParentProperty(true),
		PersistenceMode(PersistenceMode.InnerProperty),
		Editor("Infragistics.WebUI.Design.StyleEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor)),
		TypeConverter(typeof(ExpandableObjectConverter))
		]
		public Style PressedStyle 
		{
			get 
			{
				if ( null == pressedStyle )
					pressedStyle = CreateStyle( );
				return pressedStyle;
			}
		}

		/// <summary>
		/// Determines whether the <see cref="PressedStyle"/> property should be serialized by the VS.NET Forms designer.
		/// </summary>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		protected bool ShouldSerializePressedStyle( ) 
		{ 
			return Infragistics.WebUI.Shared.Style.HasData( pressedStyle ); 
		}

		/// <summary>
		/// Returns the property back to its default value for the use of the VS.NET Forms designer.
		/// </summary>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		public void ResetPressedStyle( )	
		{ 
			if ( ShouldSerializePressedStyle( ) ) 
			{ 
				this.pressedStyle.Reset( );

				UpdateDesigner( );
			} 
		}

		#endregion // PressedStyle

		#region DisabledStyle

		/// <summary>
		/// This is a shared style object that applies to both the left and right scroll buttons.
		/// </summary>
		/// <p>
		/// <b>[Visual Basic]</b>
		/// </p>
		/// <p>See the <see cref="ScrollButtons">ScrollButtons object model</see> for additional code examples.</p>
		/// <p class="code">
		/// <b>&lt;</b><see cref="UltraWebTab"/> <br/><b>&lt;</b><i>Layout</i> <br/><b>&lt;</b><i>RenderProps </i></p>
		/// <p class="code">
		/// <b>&nbsp;&nbsp;&nbsp;&nbsp; &lt;</b>ScrollButtons<b>&gt;</b> <br/>
		/// <b>&nbsp;&nbsp;&nbsp;&nbsp; &lt;</b>DisabledStyle<b> </b>fontsize=<i>integer</i> forecolor=<i>color</i> ... <b>/&gt;</b> <br/>
		/// <b>&nbsp;&nbsp;&nbsp;&nbsp; &lt;/</b>ScrollButtons<b>&gt;</b> <br />
		/// <b>&lt;/</b>RenderProps<b>&gt;</b> <br />
		/// <b>&lt;/</b>Layout<b>&gt;</b> <br />
		/// <b>&lt;/</b><i>UltraWebTab</i><b>&gt;</b> <br />
		/// <br />
		/// <b>&lt;</b>Layout<b>&gt;</b> <br />
		/// <b>&lt;</b>ExtraStyleSheets<b>&gt;</b> <br />
		/// <b>&lt;</b>add value=&quot;<i>skin-filepath</i>&quot; <b>/&gt;</b> <br />
		/// <b>&lt;/</b>ExtraStyleSheets<b>&gt;</b> <br />
		/// <b>&lt;</b>RenderProps<b>&gt;</b> <br />
		/// <b>&lt;</b>ScrollButtons<b>&gt;</b> <br />
		/// <b>&lt;</b>DisabledStyle <b>/&gt;</b> <br />
		/// <b>&lt;/</b>ScrollButtons<b>&gt;</b> <br />
		/// <b>&lt;/</b>RenderProps<b>&gt;</b> <br />
		/// <b>&lt;</b>RenderProps<b>&gt;</b> <br />
		/// <b>&lt;</b>ScrollButtons<b>&gt;</b> <br />
		/// <b>&lt;</b>DisabledStyle <b>/&gt;</b> <br />
		/// <b>&lt;/</b>ScrollButtons<b>&gt;</b> <br />
		/// <b>&lt;/</b>RenderProps<b>&gt;</b> <br />
		/// <b>&lt;/</b>Layout<b>&gt;</b></p>
		[ 
		LocalizedDescription("LD_ScrollButtons_DisabledStyle"),
		NotifyParentProperty(true),
		PersistenceMode(PersistenceMode.InnerProperty),
		Editor("Infragistics.WebUI.Design.StyleEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor)),
		TypeConverter(typeof(ExpandableObjectConverter))
		]
		public Style DisabledStyle 
		{
			get 
			{
				if ( null == disabledStyle )
					disabledStyle = this.CreateStyle( );
				return disabledStyle;
			}
		}

		/// <summary>
		/// Determines whether the <see cref="DisabledStyle"/> property should be serialized by the VS.NET Forms designer.
		/// </summary>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		protected bool ShouldSerializeDisabledStyle( ) 
		{ 
			return Infragistics.WebUI.Shared.Style.HasData( disabledStyle ); 
		}

		/// <summary>
		/// Returns the property back to its default value for the use of the VS.NET Forms designer.
		/// </summary>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		public void ResetDisabledStyle( )	
		{ 
			if ( ShouldSerializeDisabledStyle( ) ) 
			{ 
				this.disabledStyle.Reset( );				

				UpdateDesigner( );
			} 
		}

		#endregion // DisabledStyle

		#region LeftButton

		/// <summary>
		/// Contains the settings that are specific to the left scroll button of the tab strip.
		/// </summary>
		[ 
		LocalizedDescription("LD_ScrollButtons_LeftButton"),
		TypeConverter(typeof(ExpandableObjectConverter)),
		NotifyParentProperty(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public ScrollButton LeftButton 
		{
			get 
			{
				if ( null == this.leftButton ) 
					this.leftButton = new ScrollButton( true );

				// The owner is set again on every read, not only when the button is created.
				// ScrollButton keeps no state of its own, and all its values go to this object's
				// bag through owner.
				this.leftButton.owner = this;
				return this.leftButton;
			}
		}

		/// <summary>
		/// Determines whether the <see cref="LeftButton"/> property should be serialized by the VS.NET Forms designer.
		/// </summary>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		protected bool ShouldSerializeLeftButton( ) 
		{ 
			return this.leftButton != null && !this.leftButton.IsEmpty( ); 
		}

		/// <summary>
		/// Returns the property back to its default value for the use of the VS.NET Forms designer.
		/// </summary>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		public void ResetLeftButton() 
		{
			if ( null != this.leftButton ) 
			{
				this.leftButton.Reset( );
				UpdateDesigner( );
			}
		}

		#endregion // LeftButton

		#region RightButton

		/// <summary>
		/// Contains the settings that are specific to the right scroll button of the tab strip.
		/// </summary>
		[ 
		LocalizedDescription("LD_ScrollButtons_RightButton"),
		TypeConverter(typeof(ExpandableObjectConverter)),
		NotifyParentProperty(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public ScrollButton RightButton 
		{
			get 
			{
				if ( null == this.rightButton ) 
					this.rightButton = new ScrollButton( false );

				this.rightButton.owner = this;
				return this.rightButton;
			}
		}

		/// <summary>
		/// Determines whether the <see cref="RightButton"/> property should be serialized by the VS.NET Forms designer.
		/// </summary>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		protected bool ShouldSerializeRightButton( ) 
		{ 
			return this.rightButton != null && !this.rightButton.IsEmpty( ); 
		}

		/// <summary>
		/// Returns the property back to its default value for the use of the VS.NET Forms designer.
		/// </summary>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		public void ResetRightButton() 
		{
			if ( null != this.rightButton ) 
			{
				this.rightButton.Reset( );
				UpdateDesigner( );
			}
		}

		#endregion // RightButton

		#region MoreTabs

		/// <summary>
		/// Specifies appearance of the more tabs button.
		/// </summary>
		[ 
		LocalizedDescription("LD_ScrollButtons_MoreTabs"),
		TypeConverter(typeof(ExpandableObjectConverter)),
		NotifyParentProperty(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public MoreTabs MoreTabs 
		{
			get 
			{
				if ( null == this.moreTabs ) 
					this.moreTabs = new MoreTabs( );

				this.moreTabs.owner = this;
				return this.moreTabs;
			}
		}

		/// <summary>
		/// Determines whether the <see cref="MoreTabs"/> property should be serialized by the VS.NET Forms designer.
		/// </summary>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		protected bool ShouldSerializeMoreTabs( ) 
		{ 
			return this.moreTabs != null && !this.moreTabs.IsEmpty( ); 
		}

		/// <summary>
		/// Returns the property back to its default value for the use of the VS.NET Forms designer.
		/// </summary>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		public void ResetMoreTabs() 
		{
			if ( null != this.moreTabs ) 
			{
				this.moreTabs.Reset( );
				UpdateDesigner( );
			}
		}

		#endregion // MoreTabs

		#region UseBrowserDefaults

		/// <summary>
		/// Indicates whether or not browser-specific default settings are used (when possible).
		/// </summary>
		[ 
		LocalizedDescription("LD_ScrollButtons_UseBrowserDefaults"),
		NotifyParentProperty(true),
		DefaultValue(true) 
		]
		public bool UseBrowserDefaults 
		{
			get 
			{ 
				return StyleHelper.GetProp( ViewState, UseBrowserDefaultsID, true ); 
			}
			set 
			{ 
				StyleHelper.SetProp( ViewState, UseBrowserDefaultsID, value, true );
			}
		}

		#endregion // UseBrowserDefaults
		
		#region Delay

		/// <summary>
		/// Determines the time delay (in milliseconds) between each tab scrolling movement.
		/// </summary>
		[
		LocalizedDescription("LD_ScrollButtons_Delay"),
		DefaultValue(DefDelay),
		NotifyParentProperty(true)
		]
		public int Delay 
		{
			get 
			{ 
				return StyleHelper.GetProp( ViewState, DelayID, DefDelay ); 
			}
			set 
			{ 
				StyleHelper.SetProp( ViewState, DelayID, value, DefDelay ); 
			}
		}

		#endregion // Delay

		#region Visibility

		/// <summary>
		/// Indicates whether the scroll buttons are located to the left, right or to both sides of the tab set. Default is OnRight.
		/// </summary>
		[
		LocalizedDescription("LD_ScrollButtons_Visibility"),
		DefaultValue(DefVisibility),
		NotifyParentProperty(true)
		]
		public ScrollButtonsVisibility Visibility 
		{
			get 
			{ 
				// Enums are stored as int so that the bag holds a plain value type. The default is
				// passed as int too, so that it matches the stored type.
				return (ScrollButtonsVisibility)StyleHelper.GetProp( ViewState, VisibilityID, (int)DefVisibility ); 
			}
			set 
			{ 
				StyleHelper.SetProp( ViewState, VisibilityID, (int)value, (int)DefVisibility );
			}
		}

		#endregion // Visibility
		
		#region VerticalAlign

		/// <summary>
		/// Specifies or determines the vertical alignment of the scroll buttons.
		/// </summary>
		[ 
		LocalizedDescription( "LD_ScrollButtons_VerticalAlign" ),
		DefaultValue( VerticalAlign.NotSet ),
		NotifyParentProperty( true )
		]
		public VerticalAlign VerticalAlign 
		{
			get 
			{ 
				return (VerticalAlign)StyleHelper.GetProp( ViewState, VerticalAlignID, (int)VerticalAlign.NotSet ); 
			}
			set 
			{ 
				StyleHelper.SetProp( ViewState, VerticalAlignID, (int)value, (int)VerticalAlign.NotSet );
			}
		}

		#endregion // VerticalAlign

		#region ShowPartialTabs

		/// <summary>
		/// Determines whether a tab will be shown in a partial manner if the tab is smaller than the available tab strip space.
		/// </summary>
		/// <remarks>
		/// <p class="note"><b>Note: </b>Setting this property to false will help reduce the size of the control because the control 
		/// will not display controls partially. It will display full tab items that fit in control's
		/// size and then display the scroll buttons.</p>
		/// </remarks>
		[
		LocalizedDescription("LD_ScrollButtons_ShowPartialTabs"),
		DefaultValue(true),
		NotifyParentProperty(true)
		]
		public bool ShowPartialTabs 
		{
			get 
			{ 
				return StyleHelper.GetProp( ViewState, ShowPartialTabsID, true ); 
			}
			set 
			{
				StyleHelper.SetProp( ViewState, ShowPartialTabsID, value, true );
			}
		}

		#endregion // ShowPartialTabs

		#region AllowScrollToLastTab

		/// <summary>
		/// Determines whether or not the last tab in the strip can be scrolled such that it aligns with the left side of the control.
		/// </summary>
		[
		LocalizedDescription("LD_ScrollButtons_AllowScrollToLastTab"),
		DefaultValue(false),
		NotifyParentProperty(true)
		]
		public bool AllowScrollToLastTab 
		{
			get 
			{ 
				return StyleHelper.GetProp( ViewState, AllowScrollToLastTabID, false ); 
			}
			set 
			{
				StyleHelper.SetProp( ViewState, AllowScrollToLastTabID, value, false );
			}
		}

		#endregion // AllowScrollToLastTab

		#region OuterBorderColor

		/// <summary>
		/// Indicates the color of the button borders that face away from the tab item above and between the buttons.
		/// </summary>
		[ 
		LocalizedDescription("LD_ScrollButtons_OuterBorderColor"),
		DefaultValue(typeof(System.Drawing.Color), ""),
		NotifyParentProperty(true)
		]
		public System.Drawing.Color OuterBorderColor 
		{
			get 
			{
				// Color.Empty is the default, so an unset color is not written to the bag. This
				// matches the empty-string DefaultValue that the designer uses.
				return StyleHelper.GetProp( ViewState, OuterBorderColorID, Color.Empty ); 
			}
			set 
			{ 
				StyleHelper.SetProp( ViewState, OuterBorderColorID, value, Color.Empty );
			}
		}

		#endregion // OuterBorderColor

		#region UpdateDesigner

		internal void UpdateDesigner( )
		{

			// With no owner, such as an instance not yet attached, the designer is not told about
			// changes.
			if( null != owner ) 
				Infragistics.WebUI.Shared.Style.UpdateDesigner( owner.owner, "ScrollButtons" );
		}

		#endregion // UpdateDesigner

		#region CreateStyle

		private Style CreateStyle( ) 
		{
			// The new style is built with the current tracking flag, so a style created after
			// TrackViewState still records its changes for the next postback.
			Style retValue = new Style( this.isTrackingViewState );
			// The designer owner is set only when this object has an owner; with no owner the
			// style gets no designer owner.
			if ( null != this.owner ) retValue.SetDesignerOwner( this.owner.owner, "ScrollButtons" );

			return retValue;
		}

		#endregion // CreateStyle

		#region ToString

		/// <summary>
		/// Returns the string representation of this instance.
		/// </summary>
		/// <returns>The string representation of this instance.</returns>
		public override string ToString() 
		{ 
			return this.Visibility.ToString( );
		}

		#endregion // ToString

		#region Reset

		/// <summary>
		/// Resets the properties of the instance.
		/// </summary>
		public void Reset() 
		{	
			ResetStyle();
			ResetHoverStyle();
			ResetPressedStyle();
			ResetDisabledStyle();
			
			ResetLeftButton( );
			ResetRightButton( );
			ResetMoreTabs( );

			this.Visibility = DefVisibility;
			this.Delay = DefDelay;			
			
			this.UseBrowserDefaults = true;
			this.AllowScrollToLastTab = false;
			this.ShowPartialTabs = true;
			
			VerticalAlign = VerticalAlign.NotSet;
		}

		#endregion // Reset

		#region CopyFrom

		/// <summary>
		/// Copies the properties of the source instance into this instance.
		/// </summary>
		public void CopyFrom( ScrollButtons source ) 
		{
			// A null source is taken to mean the default values, so the target is reset instead of
			// being left unchanged.
			if ( null == source ) 
			{
				Reset();
				return;
			}
			
			// OuterBorderColor is not copied here, and it is not reset or checked in IsEmpty
			// either. Its value stays as it was through CopyFrom and Reset.
			this.Visibility = source.Visibility;
			this.UseBrowserDefaults = source.UseBrowserDefaults;
			this.Delay = source.Delay;
			
			this.VerticalAlign = source.VerticalAlign;
			this.ShowPartialTabs = source.ShowPartialTabs;
			this.AllowScrollToLastTab = source.AllowScrollToLastTab;

			// Each call passes the source field rather than the property. A button the source
			// never created comes through as null, and the matching target button is then reset.
			LeftButton.CopyFrom( source.leftButton );
			RightButton.CopyFrom( source.rightButton );

			// Copy more tabs even if source.moreTabs is null because it needs to be reset then.
			this.MoreTabs.CopyFrom( source.moreTabs );

			// Styles are merged, not replaced. The shown code does not make clear whether the true
			// argument also clears target values that the source leaves unset, so check Merge
			// before relying on that.
			Style.Merge( source.style, true );
			HoverStyle.Merge( source.hoverStyle, true );
			PressedStyle.Merge( source.pressedStyle, true );
			DisabledStyle.Merge( source.disabledStyle, true );
			
		}

		#endregion // CopyFrom

		#region IsEmpty

		/// <summary>
		/// Returns true if all properties of this instance are at their default value.
		/// </summary>
		/// <returns>Returns true if all properties of this instance are at their default value.</returns>
		public bool IsEmpty( ) 
		{
			// The style and child checks use the fields without creating them. The scalar checks
			// read the bag, and reading the ViewState property creates the bag if it is missing.
			return
				!this.ShouldSerializeStyle( ) &&			
				!this.ShouldSerializeHoverStyle( ) &&
				!this.ShouldSerializePressedStyle( ) &&
				!this.ShouldSerializeDisabledStyle( ) &&			
				!this.ShouldSerializeLeftButton( ) &&
				!this.ShouldSerializeRightButton( ) &&
				!this.ShouldSerializeMoreTabs( ) &&
				DefDelay == this.Delay &&
				this.UseBrowserDefaults &&
				this.ShowPartialTabs &&
				!this.AllowScrollToLastTab &&
				DefVisibility == this.Visibility &&
				VerticalAlign.NotSet == this.VerticalAlign;
			
		}

		#endregion // IsEmpty

		#region State Management

		internal StateBag ViewState 
		{ 
			get 
			{ 
				if ( null == this.viewState ) 
				{
					this.viewState = new StateBag( false );
					// A bag created after tracking has started must track too. Otherwise values
					// set on it would not be marked dirty and would drop out of the saved state.
					if ( this.isTrackingViewState )
						( (IStateManager)this.viewState ).TrackViewState( );
				}

				return this.viewState;
			} 
		}
		
		bool IStateManager.IsTrackingViewState { get { return this.isTrackingViewState; } }

		void IStateManager.LoadViewState( object savedState )	
		{
			// A saved state that is not an array comes from SaveViewState's single-slot case and
			// holds only the property bag. Null means nothing was saved, and the current values
			// stay as they are.
			if ( !( savedState is object[] ) )
			{
				if ( null != savedState )
					( (IStateManager)this.ViewState ).LoadViewState( savedState );

				return;
			}



			object[] state = (object[])savedState;

			object o;
			int i = 0;

			// Every slot is read only if the array reaches it, because SaveViewState trims
			// trailing null slots. A shorter array leaves the later styles untouched.
			if ( state.Length > i )
			{
				if ( null != ( o = state[ i ] ) )
					( (IStateManager)this.ViewState ).LoadViewState( o );
			}
			i++;

			if (state.Length > i)
			{
				// Going through the Style property creates the style on demand. Its tracking flag
				// is set from isTrackingViewState, so loaded values also count as changed when
				// tracking is on.
				if (null != (o = state[i]))
					((IStateManager)this.Style).LoadViewState(o);
			}
			i++;

			if (state.Length > i)
			{
				if (null != (o = state[i]))
					((IStateManager)this.HoverStyle).LoadViewState(o);
			}
			i++;

			if (state.Length > i)
			{
				if (null != (o = state[i]))
					((IStateManager)this.PressedStyle).LoadViewState(o);
			}
			i++;

			if (state.Length > i)
			{
				if (null != (o = state[i]))
					((IStateManager)this.DisabledStyle).LoadViewState(o);
			}
		}

		object IStateManager.SaveViewState( )	
		{			
			// Slot order is the contract with LoadViewState: 0 property bag, 1 Style, 2
			// HoverStyle, 3 PressedStyle, 4 DisabledStyle. Moving or inserting a slot means
			// changing both methods in step, or old saved state will load into the wrong object.
			object[] state = new object[ 5 ];

			int index = 0;
			// The inner null test is the same as the outer one, so each slot is either null or the
			// part's own saved state.
			state[ index++ ] = ( null == viewState ? null : ( null == viewState ? null : ( (IStateManager)viewState ).SaveViewState( ) ) );
			state[ index++ ] = ( null == style ? null : ( null == style ? null : ( (IStateManager)style ).SaveViewState( ) ) );
			state[ index++ ] = ( null == hoverStyle ? null : ( null == hoverStyle ? null : ( (IStateManager)hoverStyle ).SaveViewState( ) ) );
			state[ index++ ] = ( null == pressedStyle ? null : ( null == pressedStyle ? null : ( (IStateManager)pressedStyle ).SaveViewState( ) ) );
			state[ index++ ] = ( null == disabledStyle ? null : ( null == disabledStyle ? null : ( (IStateManager)disabledStyle ).SaveViewState( ) ) );

			// This walks back from the end to find the last non-null slot. If only the bag has
			// data, index stops at 0. If every slot is null, index ends at -1.
			while ( index-- > 0 ) 
			{
				if ( null != state[ index ] )
					break;
			}

			// When index is 0 or -1, the result is the bare bag state, or null when nothing was
			// saved. LoadViewState accepts that non-array form and feeds it straight to the bag.
			if ( index <= 0 ) // if all elements are null, return null
				return state[ 0 ];

			// This keeps the slots up to and including the last non-null one. For example, if only
			// HoverStyle has data, index is 2 and a 3-element array is returned, so trailing nulls
			// never take up room in the page state.
			object[] trimmedState = new object[ index = index + 1 ];

			while ( index-- > 0 ) 
				trimmedState[ index ] = state[ index ];

			return trimmedState;
		}

		void IStateManager.TrackViewState( )
		{
			// Calling this more than once does nothing after the first call. Only parts that
			// already exist are switched to tracking here. Parts created later pick the flag up in
			// CreateStyle and ViewState.
			if ( !isTrackingViewState )
			{
				this.isTrackingViewState = true;

				if ( null != this.viewState )
					((IStateManager)this.viewState).TrackViewState( );

				if ( null != this.style )
					((IStateManager)this.style).TrackViewState( );

				if ( null != this.hoverStyle )
					((IStateManager)this.hoverStyle).TrackViewState( );

				if ( null != this.pressedStyle )
					((IStateManager)this.pressedStyle).TrackViewState( );
					
				if ( null != this.disabledStyle )
					((IStateManager)this.disabledStyle).TrackViewState( );
			}
		}

		#endregion // State Management
	}

	/// <summary>
	/// Contains the display properties for the tab scrolling buttons.
	/// </summary>
	public class ScrollButton
	{
		#region Variables

		internal ScrollButtons owner;
		private bool left = true;

		#endregion // Variables

		#region ctor
		
		internal ScrollButton( bool left ) 
		{
			// This flag picks which set of bag keys the button uses. With it, the left and right
			// buttons can share one bag without overwriting each other.
			this.left = left;
		}

		#endregion // ctor

		#region Image

		/// <summary>
		/// Path to the buttons's image.
		/// </summary>
		[ 
		NotifyParentProperty(true),
		LocalizedDescription("LD_ScrollButtons_Image"),
		DefaultValue(""),
		Editor("Infragistics.WebUI.Design.FilePathUIEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))
		]
		public string Image
		{
			get 
			{ 
				return StyleHelper.GetProp( ViewState, left ? ScrollButtons.ImageLeftID : ScrollButtons.ImageRightID, string.Empty ); 
			}
			set 
			{ 
				StyleHelper.SetProp( ViewState, left ? ScrollButtons.ImageLeftID : ScrollButtons.ImageRightID, value, string.Empty );
			}
		}

		#endregion // Image

		#region HoverImage

		/// <summary>
		/// Path to the button's image when it is hovered over
		/// </summary>
		[ 
		NotifyParentProperty(true),
		LocalizedDescription("LD_ScrollButtons_HoverImage"),
		DefaultValue(""),
		Editor("Infragistics.WebUI.Design.FilePathUIEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))
		]
		public string HoverImage
		{
			get 
			{ 
				return StyleHelper.GetProp( ViewState, left ? ScrollButtons.HoverImageLeftID : ScrollButtons.HoverImageRightID, string.Empty ); 
			}
			set 
			{ 
				StyleHelper.SetProp( ViewState, left ? ScrollButtons.HoverImageLeftID : ScrollButtons.HoverImageRightID, value, string.Empty );
			}
		}

		#endregion // HoverImage

		#region PressedImage

		/// <summary>
		/// Path to the button's image when it is being clicked.
		/// </summary>
		[ 
		NotifyParentProperty(true),
		LocalizedDescription("LD_ScrollButtons_PressedImage"),
		DefaultValue(""),
		Editor("Infragistics.WebUI.Design.FilePathUIEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))
		]
		public string PressedImage
		{
			get 
			{ 
				return StyleHelper.GetProp( ViewState, left ? ScrollButtons.PressedImageLeftID : ScrollButtons.PressedImageRightID, string.Empty ); 
			}
			set 
			{ 
				StyleHelper.SetProp( ViewState, left ? ScrollButtons.PressedImageLeftID : ScrollButtons.PressedImageRightID, value, string.Empty );
			}
		}

		#endregion // PressedImage

		#region DisabledImage

		/// <summary>
		/// Path to the button's image when it is disabled.
		/// </summary>
		[ 
		NotifyParentProperty(true),
		LocalizedDescription("LD_ScrollButtons_DisabledImage"),
		DefaultValue(""),
		Editor("Infragistics.WebUI.Design.FilePathUIEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))
		]
		public string DisabledImage
		{
			get { return StyleHelper.GetProp( ViewState, left ? ScrollButtons.DisabledImageLeftID : ScrollButtons.DisabledImageRightID, string.Empty ); }
			set { StyleHelper.SetProp( ViewState, left ? ScrollButtons.DisabledImageLeftID : ScrollButtons.DisabledImageRightID, value, string.Empty ); }
		}

		#endregion // DisabledImage

		#region Stretch

		/// <summary>
		/// Whether the image should be stretched to fit the element.
		/// </summary>
		[
		NotifyParentProperty(true),
		LocalizedDescription("LD_ScrollButtons_Stretch"),
		DefaultValue(false)
		]
		public bool Stretch
		{
			get 
			{ 
				return StyleHelper.GetProp( ViewState, left ? ScrollButtons.StretchLeftID : ScrollButtons.StretchRightID, false ); 
			}
			set 
			{ 
				StyleHelper.SetProp( ViewState, left ? ScrollButtons.StretchLeftID : ScrollButtons.StretchRightID, 
					value, false ); 
			}
		}

		#endregion // Stretch

		#region ToString

		/// <summary>
		/// Returns the string representation of this instance.
		/// </summary>
		/// <returns>The string representation of this instance.</returns>
		public override string ToString()
		{
			// The property grid shows an empty text for a button with no images, or a localized
			// marker when at least one image is set.
			if ( IsEmpty( ) ) return string.Empty;
			return SR.GetString( "UltraWebTab_HasData" );
		}

		#endregion // ToString

		#region Reset

		/// <summary>
		/// Resets the properties of the instance.
		/// </summary>
		public void Reset() 
		{
			// Reset clears only the four image paths. Stretch keeps its value, and IsEmpty does
			// not look at Stretch either.
			this.Image = string.Empty;
			this.HoverImage = string.Empty;
			this.PressedImage = string.Empty;
			this.DisabledImage = string.Empty;
		}

		#endregion // Reset

		#region CopyFrom

		/// <summary>
		/// Copies the properties of the source instance into this instance.
		/// </summary>
		public void CopyFrom( ScrollButton source ) 
		{
			if ( null == source ) 
			{
				Reset();
				return;
			}
			
			// Stretch is not copied, so the target keeps its own Stretch setting.
			this.Image = source.Image;
			this.HoverImage = source.HoverImage;
			this.PressedImage = source.PressedImage;
			this.DisabledImage = source.DisabledImage;
		}

		#endregion // CopyFrom

		#region IsEmpty

		/// <summary>
		/// Returns true if all properties of this instance are at their default value.
		/// </summary>
		/// <returns>Returns true if all properties of this instance are at their default value.</returns>
		public bool IsEmpty( ) 
		{
			return this.Image.Length == 0 &&  
				this.HoverImage.Length == 0 &&  
				this.PressedImage.Length == 0 &&  
				this.DisabledImage.Length == 0;
		}

		#endregion // IsEmpty

		#region ViewState

		/// <summary>
		/// The left and right buttons and MoreTabs share their owner's bag and tell their values
		/// apart only by the ID constants. Without an owner this returns null, and what StyleHelper
		/// then does is decided there.
		/// </summary>
		internal StateBag ViewState
		{
			get
			{
				if ( null != owner )
					return owner.ViewState;

				return null;
			}
		}

		#endregion // ViewState
	}

	/// <summary>
	/// Contains the display properties for the more tabs area.
	/// </summary>
	public class MoreTabs
	{
		#region Constants

		/// <summary>
		/// This default string also serves as the empty value. IsEmpty compares both strings
		/// against it by ordinal, case-sensitive equality.
		/// </summary>
		private const string DefMoreTabs = "...";

		#endregion Constants

		#region Variables

		internal ScrollButtons owner;

		#endregion Variables

		#region ImageOnRight

		/// <summary>
		/// Specifies or determine the more indicator string shown when it is to the right of the tab strip.
		/// </summary>
		[
		LocalizedDescription("LD_ScrollButtons_MoreTabsImageOnRight"),
		NotifyParentProperty(true),
		DefaultValue( DefMoreTabs ),
		Editor("Infragistics.WebUI.Design.FilePathUIEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))
		]
		public string ImageOnRight
		{
			get 
			{
				return StyleHelper.GetProp( ViewState, ScrollButtons.MoreTabsImageOnRightID, DefMoreTabs );
			}
			set
			{
				StyleHelper.SetProp( ViewState, ScrollButtons.MoreTabsImageOnRightID, value, DefMoreTabs ); 
			}
		}

		#endregion // ImageOnRight

		#region ImageOnLeft

		/// <summary>
		/// Specifies or determine the more indicator string shown when it is to the left of the tab strip.
		/// </summary>
		[ 
		NotifyParentProperty(true), 
		LocalizedDescription("LD_ScrollButtons_MoreTabsImageOnLeft"),
		DefaultValue( DefMoreTabs ),
		Editor("Infragistics.WebUI.Design.FilePathUIEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))
		]
		public string ImageOnLeft
		{
			get 
			{ 
				return StyleHelper.GetProp( ViewState, ScrollButtons.MoreTabsImageOnLeftID, DefMoreTabs );
			}
			set
			{
				StyleHelper.SetProp( ViewState, ScrollButtons.MoreTabsImageOnLeftID, value, DefMoreTabs ); 
			}
		}

		#endregion // ImageOnLeft

		#region Visibility

		/// <summary>
		/// Shows the more indication button on the specified side.
		/// </summary>
		[ 
		NotifyParentProperty(true),
		LocalizedDescription("LD_ScrollButtons_MoreTabsVisibility"),
		DefaultValue( ScrollButtonsVisibility.None ) 
		]
		public ScrollButtonsVisibility Visibility
		{
			get 
			{ 
				return (ScrollButtonsVisibility)StyleHelper.GetProp( ViewState, ScrollButtons.MoreTabsVisibilityID, (int)ScrollButtons.DefMoreTabsVisibility ); 
			}
			set 
			{ 
				StyleHelper.SetProp( ViewState, ScrollButtons.MoreTabsVisibilityID, (int)value, (int)ScrollButtons.DefMoreTabsVisibility );
			}
		}

		#endregion // Visibility

		#region ToString

		/// <summary>
		/// Returns the string representation of this instance.
		/// </summary>
		/// <returns>The string representation of this instance.</returns>
		public override string ToString()
		{
			return this.Visibility.ToString();
		}
		

		#endregion // ToString

		#region Reset

		/// <summary>
		/// Resets the properties of the instance.
		/// </summary>
		public void Reset()
		{
			this.ImageOnLeft = DefMoreTabs;
			this.ImageOnRight = DefMoreTabs;
			this.Visibility = ScrollButtons.DefMoreTabsVisibility;
		}

		#endregion // Reset

		#region CopyFrom

		/// <summary>
		/// Copies the properties of the source instance into this instance.
		/// </summary>
		public void CopyFrom(MoreTabs source)
		{
			if (null == source) 
			{
				Reset();
				return;
			}
			
			this.ImageOnLeft = source.ImageOnLeft;
			this.ImageOnRight = source.ImageOnRight;
			this.Visibility = source.Visibility;
		}

		#endregion // CopyFrom

		#region IsEmpty

		/// <summary>
		/// Returns true if all properties of this instance are at their default value.
		/// </summary>
		/// <returns>Returns true if all properties of this instance are at their default value.</returns>
		public bool IsEmpty()
		{
			return
				DefMoreTabs.Equals( ImageOnLeft ) &&
				DefMoreTabs.Equals( ImageOnRight ) &&
				ScrollButtons.DefMoreTabsVisibility == Visibility;
		}

		#endregion // IsEmpty

		#region ViewState

		internal StateBag ViewState
		{
			get
			{
				if ( null != owner )
					return owner.ViewState;

				return null;
			}
		}

		#endregion // ViewState
	}

	#region SR Class

	internal sealed class SR
	{
		#region Member Variables

		/// <summary>
		/// This is a lazily created singleton that wraps the assembly's string resources.
		/// </summary>
		private  static SR					_loader  = null;
		private  System.Resources.ResourceManager	_resources;

		#endregion // Member Variables

		#region Ctor

		private SR()
		{
			string lookup = "Infragistics.WebUI.UltraWebTab.Strings";
			_resources = new System.Resources.ResourceManager(lookup, GetType().Assembly);
		}

		#endregion //Ctor

		#region Methods

		private static SR GetLoader()
		{
			// This is double-checked locking on the type object. The outer check skips the lock
			// once the loader exists, and the inner check stops two threads that both saw null
			// from each building a loader.
			if (_loader == null)
			{
				System.Type type = typeof(SR);
				System.Threading.Monitor.Enter(type);
				try 
				{
					if (_loader == null)
						_loader = new SR();
				} 
				finally
				{
					System.Threading.Monitor.Exit(type);
				}
			}


			return _loader;
		}

		public static string GetString(string name) 
		{
			return GetString(null, name);
		}

		public static string GetString(string name, params object[] args) 
		{
			return GetString(null, name, args);
		}

		public static string GetString(System.Globalization.CultureInfo culture, string name) 
		{
			// The cast picks the params overload with a null array, so no formatting takes place.
			return GetString(culture, name, (object[])null);
		}

		public static string GetString(System.Globalization.CultureInfo culture, string name, params object[] args) 
		{
			SR sys = GetLoader();
			// GetLoader always returns an instance, so this branch only guards the code against a
			// null loader.
			if (sys == null)
				return null;					// explosion avoidance
			string res = sys._resources.GetString(name, culture);
			// Formatting happens only when arguments are given, so a resource text that holds
			// braces but gets no arguments is returned as it is. A key that is not found gives
			// null from ResourceManager, and string.Format throws on that when arguments are
			// present.
			if (args != null && args.Length > 0) 
			{
				res = string.Format(culture, res, args);
			}
			return res;
		}

		#endregion //Methods
	}

	#endregion // SR Class

	#region LocalizedCategoryAttribute

	[AttributeUsage(AttributeTargets.All)]
	internal sealed class LocalizedCategoryAttribute : System.ComponentModel.CategoryAttribute
	{
		public LocalizedCategoryAttribute(string category) : base(category)
		{
		}

		protected override string GetLocalizedString(string value) 
		{
			return SR.GetString(value);
		}		

	}

	#endregion

	#region LocalizedDescriptionAttribute 

	[AttributeUsage(AttributeTargets.All)]
	internal sealed class LocalizedDescriptionAttribute : System.ComponentModel.DescriptionAttribute 
	{
		private bool Loaded = false;

		public LocalizedDescriptionAttribute(string description) : base(description)
		{ 
		}

		public override string Description 
		{ get
		  { 
			  // The resource lookup happens on the first read only. After that, base.Description
			  // returns the stored localized text. A key that is not found sets the description to
			  // null.
			  if (!Loaded)
			  {
				  Loaded = true;
				  this.DescriptionValue = SR.GetString(base.Description);
 			  }

			  return base.Description;
			}
		}	
	}
	#endregion // LocalizedDescriptionAttribute 
}
