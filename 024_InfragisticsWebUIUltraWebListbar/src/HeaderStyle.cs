using System;
using System.Collections;
using System.ComponentModel;
using Infragistics.WebUI.Shared;
using System.Web.UI;
using System.Web.UI.WebControls;
using Style = Infragistics.WebUI.Shared.Style;


namespace Infragistics.WebUI.UltraWebListbar
{
	/// <summary>
	/// Contains style and image information for the group header
	/// </summary>
	/// 
	public class HeaderStyle : IStateManager
	{
		#region Members

		/// <summary>
		/// Header style; the header always starts with one, but the Style setter accepts null and
		/// nothing here replaces it.
		/// </summary>
		internal Style style;
		private bool isTrackingViewState = false;
		/// <summary>
		/// Created on first access to ViewState. Reset sets it back to null.
		/// </summary>
		private StateBag _viewState;
		/// <summary>
		/// Created on first access to Images. A null value means no image URL was ever touched, and
		/// the Has* checks rely on that.
		/// </summary>
		private GroupHeaderImageUrls _images;
		#endregion Members

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="HeaderStyle"></see> class.
		/// </summary>
		public HeaderStyle()
		{
			// HasStyle and SetDirty read Style without a null check, so a style must exist from
			// construction onward.
			this.style = new Style();
		}

		#endregion Constructor

		#region Properties

		#region Style
		/// <summary>
		/// Gets or Sets the Style object that is used to customize the look of the header area of the <see cref="Group"></see>. 
		/// </summary>
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedDescription("LD_HeaderStyle_P_Style")]
		[LocalizedCategory("LC_Appearance")]
		[Editor("Infragistics.WebUI.Design.StyleEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public Style Style
		{
			get
			{
				return style;
			}
			set
			{
				this.style = value;
			}
		}
		#endregion Style

		#region Image
		/// <summary>
		/// Gets or sets the url for the background image of the group header.
		/// </summary>
		/// <value>A string containing a url for a background image.</value>
		[LocalizedDescription("LD_HeaderStyle_P_Image")]
		[LocalizedCategory("LC_Appearance")]
		[DefaultValue("")]
		[Browsable(false)]
		[UrlProperty]
		[Editor("Infragistics.WebUI.Design.FilePathUIEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string Image
		{
			get
			{
				return this.Images.HeaderImage.Url;
			}
			set
			{
				this.Images.HeaderImage.Url = value;
			}
		}
		#endregion Image

		#region ExpansionIndicatorImage
		/// <summary>
		/// Gets or sets the url for the expansion indicator image of the group header.
		/// </summary>
		/// <value>A string containing a url for a expansion indicator image.</value>
		[LocalizedDescription("LD_HeaderStyle_P_ExpansionIndicatorImage")]
		[LocalizedCategory("LC_Appearance")]
		[DefaultValue("")]
		[Browsable(false)]
		[UrlProperty]
		[Editor("Infragistics.WebUI.Design.FilePathUIEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string ExpansionIndicatorImage
		{
			get
			{
				return this.Images.ExpansionIndicatorImage.Url;
			}
			set
			{
				this.Images.ExpansionIndicatorImage.Url = value;
			}
		}
		#endregion ExpansionIndicatorImage

		#region LeftCornerImage
		/// <summary>
		/// Gets or sets the url for the left corner Image of the group header.  You can also use this property to specify an URL to a file to perform a callback.  
		/// </summary>
		/// <value>A string containing a url for a left corner icon or the image url in the current javascript document for use as a fixed corner image or for perfoming a callback.</value>
		/// <remarks>
		/// <p class="body">This is the image arrow that opens and closes the group.  Note that if you specify a callback, the Listbar will attempt to post the callback without checking for a corner image click.  
		/// To prevent that, specify the HTML Javascript object id as the value of the LeftCornerImage by using the &lt;%#GetUltraWebListbarName("");%&gt;
		/// For example: listbar3.Groups[0].HeaderStyle.LeftCornerImage = "&lt;%=GetUltraWebListbarName("listbar3")%&gt;_Img_11_1"; 
		/// </p>
		/// </remarks>
		[LocalizedDescription("LD_HeaderStyle_P_LeftCornerImage")]
		[LocalizedCategory("LC_Appearance")]
		[DefaultValue("")]
		[UrlProperty]
		[Editor("Infragistics.WebUI.Design.FilePathUIEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string LeftCornerImage
		{
			get
			{
				return this.Images.LeftCornerImage.Url;
			}
			set
			{
				this.Images.LeftCornerImage.Url = value;
			}
		}
		#endregion LeftCornerImage

		#region RightCornerImage
		/// <summary>
		/// Gets or sets the url for the right corner Image of the group header.
		/// </summary>
		/// <value>A string containing a url for a right corner icon or the image url in the current javascript document for use as a fixed corner image.</value>
		[LocalizedDescription("LD_HeaderStyle_P_RightCornerImage")]
		[LocalizedCategory("LC_Appearance")]
		[DefaultValue("")]
		[UrlProperty]
		[Editor("Infragistics.WebUI.Design.FilePathUIEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string RightCornerImage
		{
			get
			{
				return this.Images.RightCornerImage.Url;
			}
			set
			{
				this.Images.RightCornerImage.Url = value;
			}
		}
		#endregion RightCornerImage

		#region IsEmpty
		// INTERNAL
		internal bool IsEmpty
		{
			get
			{	
				// The header counts as empty only when no image URL is set and the style has
				// neither values nor a CSS class.
				return !(this.HasImage() || this.HasLeftCorner() || this.HasRightCorner() || this.HasExpansionIndicator() || this.HasStyle());
			}
		}
		#endregion IsEmpty

		#endregion Properties

		#region Methods


		#region HasImage
		internal bool HasImage()
		{
			// Checking the field first keeps this test from creating the image container through
			// the Images getter.
			if (this._images == null)
				return false;
			
			return (this.Image != null) && (this.Image.Length > 0) ? true : false;
		}
		#endregion HasImage

		#region HasLeftCorner
		internal bool HasLeftCorner()
		{
			if (this._images == null)
				return false;
			
			return (this.LeftCornerImage != null) && (this.LeftCornerImage.Length > 0) ? true : false;

		}
		#endregion HasLeftCorner

		#region HasRightCorner
		internal bool HasRightCorner()
		{
			if (this._images == null)
				return false;

			return (this.RightCornerImage != null) && (this.RightCornerImage.Length > 0) ? true : false;

		}
		#endregion HasRightCorner

		#region HasExpansionIndicator
		internal bool HasExpansionIndicator()
		{
			if (this._images == null)
				return false;

			return (this.ExpansionIndicatorImage != null) && (this.ExpansionIndicatorImage.Length > 0) ? true : false;

		}
		#endregion HasExpansionIndicator

		#region HasCssClass
		private bool HasCssClass(Style style)
		{
			// An empty CssClass counts as unset, the same as null.
			return (style.CssClass != null) && (style.CssClass.Length > 0) ? true : false;
		}
		#endregion HasCssClass

		#region HasStyle
		internal bool HasStyle()
		{	
			// A style holding only a CSS class still counts as set. Style must not be null here.
			return (this.Style.IsEmpty() && !HasCssClass(this.Style))? false : true;
		}
		#endregion HasStyle
		
		#region ToString
		/// <summary>
		/// Provides a string representation of this object.
		/// </summary>
		/// <returns>An empty string.</returns>
		public override string ToString()
		{
			return "";
		}
		#endregion ToString

		#region Reset
		/// <summary>
		/// Resets the object to its default state.
		/// </summary>
		public void Reset()
		{
			// Only the header's own bag is dropped. Style and image settings keep their values.
			this._viewState = null;
		}
		#endregion Reset

		#region ViewState

		#region IsTrackingViewState
		/// <summary>
		/// Gets or sets a value indicating whether the server control is tracking its view state
		/// changes.
		/// </summary>
		protected bool IsTrackingViewState
		{
			get
			{
				return this.isTrackingViewState;
			}
			set
			{
				this.isTrackingViewState = value;
			}
		}
		#endregion IsTrackingViewState

		#region ViewState
		/// <summary>
		/// Gets a dictionary of state information that allows you to save and restore the view state of a server control across multiple requests for the same page.
		/// </summary>
		/// <value></value>
		/// <returns>An object that contains the view state of the control.</returns>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		protected StateBag ViewState
		{
			get
			{
				if (this._viewState == null)
				{
					// The bag is built with case-sensitive keys. If tracking has already begun,
					// the new bag tracks at once, so values set later are marked dirty and saved.
					this._viewState = new StateBag(false);
					if (this.IsTrackingViewState)
					{
						((IStateManager)this._viewState).TrackViewState();
					}
				}
				return this._viewState;
			}
		}
		#endregion ViewState

		#region SetDirty
		internal void SetDirty()
		{
			if ( this._viewState != null ) 
			{
				ICollection keys = this._viewState.Keys;
				foreach( string item in keys ) 
				{
					this._viewState.SetItemDirty( item, true );
				}
            }

			// The style is marked dirty only when it holds something. An empty style stays out of
			// the saved state.
			if (this.HasStyle())
				this.Style.SetDirty();
		}
		#endregion SetDirty

		#region IStateMember Members

		bool IStateManager.IsTrackingViewState 
		{
			get 
			{
				return this.IsTrackingViewState;
			}
		}

		void IStateManager.LoadViewState( object savedState ) 
		{
			object[] states = null;
			// A null state means nothing was saved, so current values stay as they are.
			if( savedState == null )
				return;

			states = (object[]) savedState;
			// The layout is always three slots: bag, style, images. It must match SaveViewState
			// exactly, or the call throws.
			if( states.Length != 3 )
				throw new ArgumentException( SR.GetString( "LE_InvalidViewstate" ) );
			if( states[0] != null )
				((IStateManager)this.ViewState).LoadViewState( states[0] );

			if( states[1] != null )
				((IStateManager)this.Style).LoadViewState(states[1] );

			// Reading Images creates the container if it is missing, so the restored URLs have
			// somewhere to load into.
			if( states[2] != null )
				((IStateManager)this.Images).LoadViewState(states[2] );
		}

		object IStateManager.SaveViewState() 
		{
			// Every existing key is marked dirty first. That way values assigned before tracking
			// began are saved too, not just later changes.
			this.SetDirty();

			object[] states = new object[3];
			if( this._viewState != null  )
				states[0] = ((IStateManager)this._viewState).SaveViewState();

			// Slot 1 stays null for an empty style, so LoadViewState skips it.
			if( this.HasStyle() )
				states[1] = ((IStateManager)this.Style ).SaveViewState();

			if (this._images != null)
			{
				// The images are marked dirty for the same reason as the bag, so URLs set before
				// tracking still round-trip.
				this._images.SetDirty();
				states[2] = ((IStateManager)this._images).SaveViewState();
			}

			return states;
		}

		void IStateManager.TrackViewState() 
		{
			this.IsTrackingViewState = true;
			if( this._viewState != null )
				((IStateManager)this._viewState).TrackViewState();
		
			// Tracking checks the style field rather than HasStyle, so an empty style still starts
			// recording later changes.
			if(this.style != null )
				((IStateManager)this.Style).TrackViewState();

			if(this._images != null )
				((IStateManager)this._images).TrackViewState();
		}

		#endregion

		#endregion ViewState


		#region Images
		/// <summary>
		/// GroupHeaderImageUrls
		/// </summary>
		[LocalizedDescription("LD_HeaderStyle_P_Images")]
		[LocalizedCategory("LC_Appearance")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GroupHeaderImageUrls Images
		{
			get
			{
				if (this._images == null) 
				{
					// The new container inherits the current tracking flag, so URLs assigned after
					// tracking began are recorded.
					this._images = new GroupHeaderImageUrls(this.IsTrackingViewState);
				}

				return this._images;
			}
		}

		#endregion Images



		#endregion Methods
	}


}
