using System;
using System.Drawing.Design;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Collections;
using System.ComponentModel;
using Infragistics.WebUI.Shared;
using Infragistics.WebUI.Design;
using System.Globalization;
using System.Resources;
using Style = Infragistics.WebUI.Shared.Style;

namespace Infragistics.WebUI.WebDropDown
{
	/// <summary>
	/// Class for WebDropDown.DropButton property.
	/// <para>Note: This class representes an individual button (not a collection).</para>
	/// </summary>
	public class DropButton: IStateManager
    {
		internal const string				Image1Name			= "igsch_xpblueup.gif";
		internal const string Image2Name					= "igsch_xpbluedn.gif";
		
		internal const string				AltTextDefault		= "[Default]";
		internal const string DefImageUp					= "";
		internal const string DefImageDown					= "";
		internal const string DefImageHover					= "";
		internal const string DefImageDisabled				= "";

		private Style style;
		private Style hoverStyle;
		internal object owner;
		private bool isTrackingViewState;
		private StateBag viewState;

		public DropButton()
		{
		}

		#region Properties

		/// <summary>
		/// Gets or sets the alternate text for DropButton when an image is specified for <see cref="ImageUrl1"/> or <see cref="ImageUrl2"/>.
		/// Default to the string "[Default]".
		/// </summary>
		[NotifyParentProperty( true )]
		[DefaultValue( "[Default]" )]
		[LocalizedDescription("LD_DropButton_P_AlternateText")] 
		public string AlternateText
		{
			get
			{				
				Object	alt	= ViewState[ "alt" ];

				if ( !( alt is string ) )
					return AltTextDefault;

				return (string)alt;
			}
			set { ViewState["alt"] = value; }
		}

		/// <summary>
		/// Gets or sets the url of the image to be displayed in the down state
		/// </summary>
		[NotifyParentProperty( true )]        
		[UrlProperty()]		                            
		[DefaultValue( "" )]
		[Editor ( "Infragistics.WebUI.Design.FilePathUIEditor, " + AssemblyInfo.DesignAssemblyName, typeof(System.Drawing.Design.UITypeEditor) )]
		[LocalizedCategory("LC_Images")]
		[LocalizedDescription("LD_DropButton_P_ImageUrl1")] 
		public string ImageUrl1
		{				
			
			get
			{				
				Object	url = ViewState[ "ImageUrl1" ];

				if ( !( url is string ) )
					return "";
				
				return (string)url;
			}
			set 
			{ 
				ViewState["ImageUrl1"] = value; 
			}
		}

		/// <summary>
		/// Gets or sets the url of the image to be displayed in the up state
		/// </summary>
		[NotifyParentProperty( true )]        
		[UrlProperty()]		                            
		[DefaultValue( "" )]
		[Editor ( "Infragistics.WebUI.Design.FilePathUIEditor, " + AssemblyInfo.DesignAssemblyName, typeof(System.Drawing.Design.UITypeEditor) )]
		[LocalizedCategory("LC_Images")]
		[LocalizedDescription("LD_DropButton_P_ImageUrl2")] 
		public string ImageUrl2
		{				
			
			get
			{				
				Object	url = ViewState[ "ImageUrl2" ];

				if ( !( url is string ) )
					return "";
				return (string)url;
			}
			set 
			{ 
				ViewState["ImageUrl2"] = value; 
			}
		}

		/// <summary>
		/// Gets or sets the url of the image to be displayed when the element is hovered.
		/// </summary>
		[NotifyParentProperty( true )]        
		[UrlProperty()]		                            
		[DefaultValue( "" )]
		[Editor ( "Infragistics.WebUI.Design.FilePathUIEditor, " + AssemblyInfo.DesignAssemblyName, typeof(System.Drawing.Design.UITypeEditor) )]
		[LocalizedCategory("LC_Images")]
		[LocalizedDescription("LD_DropButton_P_ImageUrlHover")] 
		public string ImageUrlHover
		{				
			
			get
			{				
				Object	url = ViewState[ "ImageUrlHover" ];

				if ( !( url is string ) )
					return "";
				
				return (string)url;
			}
			set 
			{ 
				ViewState["ImageUrlHover"] = value; 
			}
		}

		/// <summary>
		/// Gets or sets the url of the image to be displayed when the element is disabled.
		/// </summary>
		[NotifyParentProperty( true )]        
		[UrlProperty()]		                            
		[DefaultValue( "" )]
		[Editor ( "Infragistics.WebUI.Design.FilePathUIEditor, " + AssemblyInfo.DesignAssemblyName, typeof(System.Drawing.Design.UITypeEditor) )]
		[LocalizedCategory("LC_Images")]
		[LocalizedDescription("LD_DropButton_P_ImageUrlDisabled")]
		public string ImageUrlDisabled
		{				
			
			get
			{				
				Object	url = this.ViewState[ "ImageUrlDisabled" ];

				if ( !( url is string ) )
					return "";
				
				return (string)url;
			}
			set 
			{ 
				this.ViewState["ImageUrlDisabled"] = value; 
			}
		}
		

		/// <summary>
		/// The collection of style attributes applied to the DropButton.
		/// </summary>
		[NotifyParentProperty( true )]
		[TypeConverter( typeof( ExpandableObjectConverter ) )]
		[LocalizedDescription("LD_DropButton_P_Style")] 
		[Editor( "Infragistics.WebUI.Design.StyleEditor, " + AssemblyInfo.DesignAssemblyName, typeof( UITypeEditor ) )]		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		public Style Style
		{
			get
			{
				if ( style == null)
				{
					style = new Style();
					if ( IsTrackingViewState )
						( (IStateManager) style ).TrackViewState();
				}
				return style;
			}
			set
			{
				style = value;
				if ( IsTrackingViewState && null != style )
					( (IStateManager) style ).TrackViewState();
			}
		}

		/// <summary>
		/// Returns true if Style should be serialized at design-time.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		protected bool ShouldSerializeStyle()
		{
			return Infragistics.WebUI.Shared.Style.HasData( style );
		}

		/// <summary>
		/// Resets the style to default.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetStyle()
		{
			if ( null != style )
			{
				style.Reset();
				UpdateDesigner();
			}
		}

		/// <summary>
		/// The collection of style attributes applied to the DropButton during a hover state.
		/// </summary>
		[NotifyParentProperty( true )]
		[TypeConverter( typeof( ExpandableObjectConverter ) )]
		[LocalizedDescription("LD_DropButton_P_HoverStyle")] 
		[Editor( "Infragistics.WebUI.Design.StyleEditor, " + AssemblyInfo.DesignAssemblyName, typeof( UITypeEditor ) )]		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceModeAttribute(PersistenceMode.InnerProperty)]
		[DefaultValue( (string)null )]
		public Style HoverStyle
		{
			get
			{
				if ( hoverStyle == null)
				{
					hoverStyle = new Style();
					if ( IsTrackingViewState )
						( (IStateManager) hoverStyle ).TrackViewState();
				}
				return hoverStyle;
			}
			set
			{
				hoverStyle = value;
				if ( IsTrackingViewState && null != hoverStyle )
					( (IStateManager) hoverStyle ).TrackViewState();
			}
		}

		/// <summary>
		/// Determines if the style should be persisted during design-time.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		protected bool ShouldSerializeHoverStyle()
		{
			return Infragistics.WebUI.Shared.Style.HasData( this.hoverStyle );
		}

		/// <summary>
		/// Resets the style to default.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetHoverStyle()
		{
			if ( null != hoverStyle )
			{
				hoverStyle.Reset();
				UpdateDesigner();
			}
		}

		#endregion // Properties (done)

		#region Utility Methods

		/// <summary>
		/// Converts the DropButton instance into a human-readable string representation.
		/// </summary>
		public override string ToString() 
		{
			string text = string.Empty;

			if ( HasData() )
			{
				try
				{
					text = SR.GetString( "ToString_HasData" );
				}
				catch ( MissingManifestResourceException )
				{
				}
			}

			return text;
		}

		/// <summary>
		/// Returns true if DropButton is holding any data.
		/// </summary>
		internal bool HasData()
		{
			return !this.ImageUrl1.ToLower( CultureInfo.InvariantCulture ).Equals( "".ToLower( CultureInfo.InvariantCulture ) ) || 
				   !this.ImageUrl2.ToLower( CultureInfo.InvariantCulture ).Equals( "".ToLower( CultureInfo.InvariantCulture ) ) ||
				   Infragistics.WebUI.Shared.Style.HasData( style ) ||
			Infragistics.WebUI.Shared.Style.HasData( hoverStyle ); 
		}

		/// <summary>
		/// Restores all the DropButton properties and styles to their default values.
		/// </summary>
		public void Reset() 
		{
			if ( null != viewState )
			{
				viewState.Clear();

			}

			if ( null != style )
				style.Reset();

			if ( null != hoverStyle )
				hoverStyle.Reset();
		}

		// internal helper method for updaing the designer
		internal void UpdateDesigner()
		{	
			Style.UpdateDesigner(owner,"DropButton");
		}

		#endregion // Utility Methods

		#region State Management Implementation

		/// <summary>
		/// Indicates whether the state of this instance is being managed.
		/// </summary>
		protected bool IsTrackingViewState
		{
			get { return isTrackingViewState; }
			set { isTrackingViewState = value; }
		}
		
		/// <summary>
		/// Gets the dictionary of state information that allows you to save and restore the state of DropButton across multiple requests.
		/// This is a protected property.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		protected StateBag ViewState 
		{
			get {
				if ( null == viewState ) {
					viewState = new StateBag( false );
					if ( IsTrackingViewState )
						( (IStateManager) viewState ).TrackViewState();
				}

				return viewState;
			}
		}

		internal void SetDirty()
		{
			if ( viewState != null )
			{
				System.Collections.ICollection keys = viewState.Keys;
				foreach (string key in keys) 
				{	// it's always necessary to mark ViewState's StateBag as dirty 
					viewState.SetItemDirty(key, true);	// so that it gets serialized every time.
				}						
			}
		}
		#endregion // State Management Implementation (done)

		#region IStateManager

		bool IStateManager.IsTrackingViewState 
		{
			get { return IsTrackingViewState; }
		}

		void IStateManager.LoadViewState ( object savedState )
		{
			Object[] states = null;

			if ( savedState == null )
				return;

			states = (object[]) savedState;
			if ( null != states[ 0 ] )
				( (IStateManager) ViewState ).LoadViewState( states[ 0 ] );
			if ( null != states[ 1 ] )
				( (IStateManager) Style ).LoadViewState( states[ 1 ] );
			if ( null != states[ 2 ] )
				( (IStateManager) HoverStyle ).LoadViewState( states[ 2 ] );
		}

		object IStateManager.SaveViewState() 
		{
			object[] states = new object[3];
			
			if ( null != viewState )
				states[ 0 ] = ( (IStateManager) viewState ).SaveViewState();

			if ( null != style )
				states[ 1 ] = ( (IStateManager) Style ).SaveViewState();			

			if ( null != hoverStyle )
				states[ 2 ] = ( (IStateManager) HoverStyle ).SaveViewState();

			return states;
		}

		void IStateManager.TrackViewState()
		{
			IsTrackingViewState = true;

			if ( null != viewState )
				( (IStateManager) viewState ).TrackViewState();
			if ( null != style )
				( (IStateManager) Style ).TrackViewState();
			if ( null != hoverStyle )
				( (IStateManager) HoverStyle ).TrackViewState();
		}

		#endregion // IStateManager (done)
	}
}
