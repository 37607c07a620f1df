using System;
using System.Collections;
using System.ComponentModel;
using Infragistics.WebUI.Shared;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebControls;
using Style = Infragistics.WebUI.Shared.Style;

namespace Infragistics.WebUI.UltraWebListbar
{
	/// <summary>
	/// The Item object represents a Listbar item.
	/// </summary>
	/// <remarks>
	/// <p class="body">The Item object represents a Listbar item in the Groups collection.  Each group element contains an Item collection.</p>
	/// </remarks>
	/// 
	public class Item : KeyedObjectBase, IStateManager
	{
		#region Private Members

		/// <summary>
		/// This is the view-state key for AccessKey. Changing it breaks loading of state saved
		/// under the old key.
		/// </summary>
		static readonly private string AccessKeyID = "A";
		
		/// <summary>
		/// Set by the owning collection. It is null while the item is detached, which makes Index
		/// -1, Control null and ID unusable.
		/// </summary>
		internal Items ownerItems;  // the collection that owns this item

		internal Style selectedStyle; 
		internal Style defaultStyle;
		internal Style hoverStyle;

		/// <summary>
		/// Nothing in this class reads or writes this field.
		/// </summary>
		internal string[] cssNames;

		private bool isTrackingViewState = false;
		private StateBag _viewState;
		
		private ItemLabels _labels;
		private ItemImageUrls _images;
		#endregion Private Members

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="Item"></see> class.
		/// </summary>
		public Item()
		{
			// Text goes through ViewState before tracking starts. The default text therefore only
			// reaches saved state through an explicit SetDirty.
			this.Text = SR.GetString("ItemTextDefault");	// default text
			this.SelectedStyle = new Style();
			this.DefaultStyle = new Style();
			this.HoverStyle = new Style();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Item"></see> class with specified text and image url
		/// </summary>
		/// <param name="text">The text to use</param>
		/// <param name="image">The image url to use</param>
		public Item(string text, string image): this()
		{
			// Setting Image creates the image container through the Images getter.
			this.Image = image;
			// Text is assigned after the chained constructor, so the caller's text replaces the
			// default.
			this.Text = text;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Item"></see> class with specified text and image url
		/// </summary>
		/// <param name="text">The text to use</param>
		/// <param name="image">The image url to use</param>
		/// <param name="key">The key to use for lookups</param>
		public Item(string text, string image, string key): this(text, image)
		{
			this.Key = key;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Item"></see> class with specified text and image url
		/// </summary>
		/// <param name="text">The text to use</param>
		/// <param name="img">The image url to use</param>
		/// <param name="style">The default style of the item</param>
		public Item(string text, string img, Style style): this(text, img)
		{
			// The style passed in replaces the one created by the parameterless constructor. A
			// null argument leaves DefaultStyle null, and the Has*Style checks treat that as
			// unset.
			this.DefaultStyle = style;
		}
		#endregion Constructor

		#region Properties

		#region ToolTip
		/// <summary>
		/// Gets or sets the text to display when the mouse is over the group item.
		/// </summary>
		/// <value>The text to display as the group item's tooltip.</value>
		/// <remarks>
		/// <p class="body">This property specifies the string that is displayed when the mouse hovers over the element (as if the title attribute were set on the item).
		/// This value of this property has default control behavior for initial default rendering or callbacks (leaving this property default value will have the control render the value of the <see cref="Text"/> property as the tooltip value).
		/// </p>
		/// 
		/// </remarks>
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[LocalizedCategory("LC_Appearance")]
		[Localizable(true)]
		public string ToolTip
		{
			get
			{
				// A missing key reads as an empty string, not null.
				object savedState = this.ViewState["tooltip"];
				if (savedState != null)
				{
					return (string)savedState;
				}
				else
				{
					return ""; 
				}
			}
			set
			{
				this.ViewState["tooltip"] = value;
			}
		}
		#endregion ToolTip

		#region Enabled
		/// <summary>
		/// Gets or sets the enabled setting of this item.
		/// </summary>
		/// <value>The enabled setting of this item.</value>
		/// <remarks>
		/// <p class="body">A value of false specifies that this item is disabled.</p>
		/// <p class="body">Note that through scripting, you can enable or disable items on the client side.</p>
		/// </remarks>
		[DefaultValue(true)]
		[NotifyParentProperty(true)]
		[LocalizedCategory("LC_Behavior")]
		public bool Enabled
		{
			get
			{
				object savedState = this.ViewState["enabled"];
				// A missing value reads as enabled. Only an explicit false disables the item.
				return (savedState == null || (bool)savedState);
			}
			set
			{
				this.ViewState["enabled"] = value;
			}
		}
		#endregion Enabled

		#region Align
		/// <summary>
		/// Gets or sets the horizontal alignment of this item.
		/// </summary>
		/// <value>The horizontal alignment of this item.</value>
		/// <remarks>
		/// <p class="body">When aligned to the left, the item's text will be set against the left side of the image or of the space in which it would have been positioned had there been an image.</p>
		/// <p class="body">When aligned to the right, the item's text will be set against the right side of the space in which it would have been positioned had there been an image.</p>
		/// </remarks>
		[DefaultValue("")]
		[LocalizedCategory("LC_Appearance")]
		[Editor(typeof(TextAlignEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string Align
		{
			get
			{
				object savedState = this.ViewState["align"];
				if (savedState != null)
				{
					return (string)savedState;
				}
				else
				{
					return ""; 
				}
			}
			set
			{
				this.ViewState["align"] = value;
			}
		}
		#endregion Align

		#region Image
		/// <summary>
		/// Gets or sets the image url of the Item.  You can also use this property to specify an URL to a file to perform a callback.
		/// </summary>
		/// <value>The image url of the Item or the image url in the current javascript document for use as a fixed image or for perfoming a callback. </value>
		/// <example>myItem.Image = "~/myImage.jpg";</example>
		/// <remarks>
		/// <p class="body">Note that if you specify a callback, the Listbar will attempt to post the callback without checking for a image click.  To prevent that, specify the HTML Javascript object id as the value of the Image by using the &lt;%#GetUltraWebListbarName("");%&gt;
		/// For example: Item3.Image = "&lt;%=GetUltraWebListbarName("listbar3")%&gt;_Img_0_1"; </p>
		/// </remarks>
		[UrlProperty]
		[DefaultValue("")]
		[LocalizedCategory("LC_Appearance")]
		[Browsable(false)] 
		[Editor("Infragistics.WebUI.Design.FilePathUIEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string Image
		{
			get
			{
				return this.Images.DefaultImage.Url;
			}
			set
			{
				this.Images.DefaultImage.Url = value;
			}
		}
		#endregion Image

		#region SelectedImage
		/// <summary>
		/// Gets or sets an image for the Item's selected state.
		/// </summary>
		/// <value> An image url in the current javascript document for use for this item's selected state.</value>
		/// <example>myItem.SelectedImage = "~/mySelectedImage.jpg";</example>
		/// <remarks>
		/// <p class="body">Note that the control can be told to change back to the defaultstate image after going to the select state, for instance when another item is selected, via the ResetSelectedImageOnDeselection property.
		/// </p>
		/// </remarks>
		[Browsable(false)] 
		[DefaultValue("")]
		[LocalizedCategory("LC_Appearance")]
		[Editor("Infragistics.WebUI.Design.FilePathUIEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string SelectedImage
		{
			get
			{
				return this.Images.SelectedImage.Url;
			}
			set
			{
				this.Images.SelectedImage.Url = value;
			}
		}
		#endregion SelectedImage

		#region TargetUrl
		/// <summary>
		/// Gets or sets URL of the HTML document to display in the browser when the user clicks on this element.   You can also use this property to provide a url to handle an a callback.
		/// </summary>
		/// <value> The url of the HTML document to display in the browser when the user clicks on this element or application relative url that will be used to handle an callback.</value>
		/// <example>myItem.TargetUrl = "~/myapp/doclick.aspx";</example>
		/// <remarks>
		/// <p class="body">The TargetUrl property can be used when the Listbar is used in a top-level or in an application that does not use frames.  To specify the target frame, use the TargetFrame property.  In this case the target frame is the document in which the Listbar is located.</p>
		/// <p class="body">The syntax for a server- formatted URL uses the at sign (@) with all instances of a directory name and a backslash (\) with a file name.   For example, use the following syntax to banner a gif called "mydir\banner.gif" in the current directory: "@mydir\banner.gif".</p>
		/// <p class="body">You may also use the full form path as shown this example: "http://localhost/myAppDir/mydir/banner.gif".</p> 
		/// <p class="body">To specify an application directory use the "~\" exactly as you would with a runat="server" ASP.Net control. (i.e. "~\myAppDir\mydir\somefile.aspx").  See the description of this property in <see cref="UltraWebListbar"/> for more information about the "~\".</p>
		/// <p class="body">If you specify a callback, you can set this property to a Javascript element to prevent the Listbar from trying to post back when the image is clicked.
		/// For example:
		/// Item3.TargetUrl = "&lt;%=GetUltraWebListbarName("listbar3")%&gt;_Img_0_1"; 
		/// </p>
		/// </remarks>
		[DefaultValue("")]
		[LocalizedCategory("LC_Behavior")]
		public string TargetUrl
		{
			get
			{
				object savedState = this.ViewState["targetUrl"];
				if (savedState != null)
				{
					return (string)savedState;
				}
				else
				{
					return ""; 
				}
			}
			set
			{
				this.ViewState["targetUrl"] = value;
			}
		}
		#endregion TargetUrl
		
		#region TargetFrame
		/// <summary>
		/// Gets or sets the name of the target frame for this item.
		/// </summary>
		/// <value>The name of the target frame for this item.</value>
		/// <example>myItem.TargetFrame = "_blank";</example>
		/// <remarks>
		/// <p class="body">The TargetFrame property is used in conjunction with the TargetUrl property to allow the HTML file specified in TargetUrl to be opened in the window frame specified by the TargetFrame property.</p>
		/// <p class="body">The magic target names _blank, _parent, _self, and _top are reserved and have special meaning to HTML frames. Frame names must start with an alphabetic character (a-z, A-Z), except for the magic target names.  If a frame name cannot be found and it begins with a dash (underscore,) HTML ignores the attribute.  HTML evaluates frame names in a case sensitive manner.
		/// </p>
		/// </remarks>
		[DefaultValue("")]
		[LocalizedCategory("LC_Behavior")]
		public string TargetFrame
		{
			get
			{
				object savedState = this.ViewState["targetFrame"];
				if (savedState != null)
				{
					return (string)savedState;
				}
				else
				{
					return ""; 
				}
			}
			set
			{
				this.ViewState["targetFrame"] = value;
			}
		}
		#endregion TargetFrame

		#region Text
		/// <summary>
		/// Gets or sets the text of the item. You can also use this property to provide javascript that will be called via a callback.
		/// </summary>
		/// <value>The text of the item or javascript if being used for a callback</value>
		/// <example>myItem.Text = "new text";</example>
		/// <remarks>
		/// <p class="body">If you provide javascript instead of text for the callback, the javascript will take the following form:
		/// "&lt;%=GetUltraWebListbarName(""Listbar name"")%&gt;$&lt;Html object id&gt;$&lt;Html element id&gt;".  For example: <i>"&lt;%=GetUltraWebListbarName("listbar3")%&gt;$Item_2$c"</i>.  For more information on callbacks, see the Javascript - Callback section of the help file.
		/// </p>
		/// </remarks>
		[LocalizedCategory("LC_Appearance")]
		[Localizable(true)]
		[DefaultValue((string)null)]
		public string Text
		{
			get
			{
				object savedState = this.ViewState["text"];
				if (savedState != null)
				{
					return (string)savedState;
				}
				else
				{
					return "";
				}
			}
			set
			{
				this.ViewState["text"] = value;
			}
		}
		#endregion Text

		#region Tag
		/// <summary>
		/// Gets or sets a user defined tag object to associate with this item..
		/// </summary>
		/// <value>A user defined tag object.</value>
		[TypeConverter(typeof(Infragistics.WebUI.Design.TagConverter))]
		[LocalizedCategory("LC_Data")]
		[DefaultValue((string)null)]
		public object Tag
		{
			get
			{
				// Any object can be stored. It must be serializable by the view-state format for
				// the save to succeed.
				return this.ViewState["tag"];
			}
			set
			{
				this.ViewState["tag"] = value;
			}
		}
		#endregion Tag

		#region AccessKey
		/// <summary>
		/// Gets or sets the access key that allows you to quickly navigate to the item.
		/// </summary>
		/// <value>A single-character string that contains the case-insensitive access key for the control.</value>
		/// <remarks>
		/// <p class="body">This property is set to string.Empty if it has not been initialized.</p>
		/// <p class="body">The AccessKey property lets you specify a case-insensitive alphanumeric keyboard shortcut character for quick navigation to the item.
		/// An underscore will be automatically placed below the access key. For example, if the 
		/// value returned by the Text property is <i>listbar</i> and the AccessKey property is set to <i>s</i>,
		/// the value will be rendered as <i>liªtbar</i>.
		/// </p> 
		/// <p class="body">Finally, the AccessKey property will width the <see cref="System.Web.UI.WebControls.WebControl.TabIndex"/> for this item.</p>
		/// </remarks>
		[DefaultValue(""), LocalizedCategory("LC_Behavior"), NotifyParentProperty(true), LocalizedDescription("LD_Item_AccessKey")]
		public string AccessKey
		{
			get
			{
				object accessKey = this.ViewState[AccessKeyID];
				// Any value that is not a string, including a missing one, reads as an empty
				// string.
				return ((accessKey is string) ? ((string)accessKey) : string.Empty);
			}
			set
			{
				// Null, empty and single-character values are accepted. Anything longer throws,
				// and the stored value is left unchanged.
				if (value != null && value.Length > 1)
				{
					throw new ArgumentException( SR.GetString( "LE_AccessKeyLength"));
				}
			
				this.ViewState[AccessKeyID] = value;
			}
		}
		#endregion  //AccessKey

		#region Labels
		
		/// <summary>
		/// Gets the labels associated with this item. 
		/// </summary>
		/// <value>An LabelsText object with the labels for this item node.</value>
		[LocalizedDescription("LD_Item_P_Labels")]
		[LocalizedCategory("LC_Behavior")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ItemLabels Labels
		{
			get
			{
				if (this._labels == null) 
				{
					// The backing field is read directly here. The result matches the
					// IsTrackingViewState property, which wraps the same field.
					this._labels = new ItemLabels(this.isTrackingViewState);
				}

				return this._labels;
			}

		}
		#endregion Labels


		#region Images
		
		/// <summary>
		/// Gets the Images associated with this item. 
		/// </summary>
		[LocalizedDescription("LD_Item_P_Images")]
		[LocalizedCategory("LC_Appearance")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ItemImageUrls Images
		{
			get
			{
				if (this._images == null) 
				{
					// The new container inherits the tracking flag, so URLs set after tracking
					// began are recorded.
					this._images = new ItemImageUrls(this.isTrackingViewState);
				}

				return this._images;
			}
		}
		#endregion Images
		
		#region Others
		#region Index
		/// <summary>
		/// Gets the index of the <see cref="Item"></see> object as it is contained in the Items collection.
		/// </summary>
		/// <value>If this instance is not contained in an <see cref="Items"></see> collection, returns -1.</value>
		/// <remarks>The index can be used with the <see cref="UltraWebListbar.SelectedIndex"></see> property to select this Item</remarks>
		/// <seealso cref="UltraWebListbar.SelectedIndex"></seealso>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Index
		{
			get
			{
				// This is a position lookup in the owning collection. A detached item reports -1.
				if (this.ownerItems != null)
					return this.ownerItems.IndexOf(this);
				else
					return -1;
			}
		}
		#endregion Index

		#region ID
		/// <summary>
		/// Gets a unique identifier for this <see cref="Item"></see> object.
		/// </summary>
		/// <value>A unique id for this item.</value>
		/// <remarks>Useful for getting the rendered ID of the Item.</remarks>
		[DefaultValue("Item")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ID
		{
			get
			{
				// This only works for an attached item. A null ownerItems throws here.
				return "Item_" + this.ownerItems.index(this);
			}
		}
		#endregion ID

		#region Control
		/// <summary>
		/// Gets a reference to the <see cref="UltraWebListbar"></see> object that contains this <see cref="Item"></see> object.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public UltraWebListbar Control
		{
			get
			{
				if (this.ownerItems == null)
					return null;
				else
					return this.ownerItems.ownerGroup.Control;
			}
		}
		#endregion Control
		#endregion Others

		#region Styles & CSSStyles
		#region SelectedStyle
		/// <summary>
		/// Gets or sets the Style object that is used to customize the look of this <see cref="Item"></see> class.  
		/// </summary>
		[LocalizedDescription("LD_Item_P_SelectedStyle")]
		[LocalizedCategory("LC_Appearance")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("Infragistics.WebUI.Design.StyleEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public Style SelectedStyle
		{
			get
			{
				return selectedStyle;
			}
			set
			{
				this.selectedStyle = value;
			}
		}
		#endregion SelectedStyle

		#region DefaultStyle
		/// <summary>
		/// Gets or sets the Style object that is used to customize the normal state look of this <see cref="Item"></see> class. 
		/// </summary>
		[LocalizedDescription("LD_Item_P_DefaultStyle")]
		[LocalizedCategory("LC_Appearance")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("Infragistics.WebUI.Design.StyleEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public Style DefaultStyle
		{
			get
			{
				return defaultStyle;
			}
			set
			{
				this.defaultStyle = value;
			}
		}
		#endregion DefaultStyle

		#region HoverStyle
		/// <summary>
		/// Gets or sets the Style object that is used to customize the hover state look of this <see cref="Item"></see> class. 
		/// </summary>
		[LocalizedDescription("LD_Item_P_HoverStyle")]
		[LocalizedCategory("LC_Appearance")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("Infragistics.WebUI.Design.StyleEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public Style HoverStyle
		{
			get
			{
				return hoverStyle;
			}
			set
			{
				this.hoverStyle = value;
			}
		}
		#endregion HoverStyle
		
		#region HasCssClass
		private bool HasCssClass(Style style)
		{
			// An empty CssClass counts as unset, the same as null.
			return (style.CssClass != null) && (style.CssClass.Length > 0) ? true : false;
		}
		#endregion HasCssClass

		#region HasDefaultStyle
		internal bool HasDefaultStyle()
		{
			if (this.DefaultStyle == null)
			{
				return false;
			}
			// A style holding only a CSS class counts as set. This decides whether the style is
			// marked dirty and saved.
			return !this.DefaultStyle.IsEmpty() || HasCssClass(this.DefaultStyle);
		}
		#endregion HasDefaultStyle

		#region HasHoverStyle
		internal bool HasHoverStyle()
		{
			if (this.HoverStyle == null)
			{
				return false;
			}
			return !this.HoverStyle.IsEmpty() || HasCssClass(this.HoverStyle);
		}
		#endregion HasHoverStyle
		
		#region HasSelectedStyle
		internal bool HasSelectedStyle()
		{
			if (this.SelectedStyle  == null)
			{
				return false;
			}
			return !this.SelectedStyle.IsEmpty()|| HasCssClass(this.SelectedStyle);
		}
		#endregion HasSelectedStyle

		#endregion
		
		#endregion

		#region Methods

		#region ToString
		/// <summary>
		/// Provides a string representation of this object.
		/// </summary>
		/// <returns>A string containing the Text property of this object.</returns>
		public override string ToString()
		{
			return "Item - \"" + Text + "\"";
		}
		#endregion ToString

		#region Reset
		/// <summary>
		/// Resets the object to its default state.
		/// </summary>
		public void Reset()
		{
			// Only the property bag is dropped. Styles, labels, images and Key keep their values.
			this._viewState = null;
		}
		#endregion Reset

		#region ViewState

		#region IsTrackingViewState
		/// <summary>
		/// Gets or sets a value indicating whether this instance is tracking its view state.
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
					// The bag uses case-sensitive keys. It starts tracking immediately if the item
					// already tracks, so later assignments are marked dirty.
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

			// Styles without values or a CSS class are never marked dirty.
			if ( this.HasDefaultStyle() ) 
				this.DefaultStyle.SetDirty();
				
			if ( this.HasHoverStyle() )
				this.HoverStyle.SetDirty();
			
			if ( this.HasSelectedStyle() )
				this.SelectedStyle.SetDirty();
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
			if( savedState == null )
				return;

			states = (object[]) savedState;
			// The layout is always seven slots: bag, hover, selected, default, key, labels,
			// images. It must match SaveViewState in count and order, or the call throws.
			if( states.Length != 7 )
				throw new ArgumentException( SR.GetString( "LE_InvalidViewstate" ) );
			if( states[0] != null )
				((IStateManager)this.ViewState).LoadViewState( states[0] );

			if( states[1] != null )
				((IStateManager)HoverStyle).LoadViewState(states[1] );

			if( states[2] != null )
				((IStateManager)SelectedStyle).LoadViewState(states[2] );

			if( states[3] != null )
				((IStateManager)DefaultStyle).LoadViewState(states[3] );
			
			// Key is restored only when a non-null key was saved. Otherwise the current key stays.
			if (states[4] != null)
				this.Key = (string)states[4];

			if (states[5] != null)
				((IStateManager)this.Labels).LoadViewState(states[5]);

	        		
			// Reading Images creates the container so the saved URLs can load into it.
			if (states[6] != null) 
				((IStateManager)this.Images).LoadViewState(states[6]);

		}

		object IStateManager.SaveViewState() 
		{
			object[] states = new object[7];
			// Unlike HeaderStyle, this save does not mark the bag dirty first. Only entries
			// changed while tracking are saved.
			if( this._viewState != null  )
				states[0] = ((IStateManager)this._viewState).SaveViewState();

			if( this.HasHoverStyle() )
				states[1] = ((IStateManager)this.HoverStyle ).SaveViewState();
			
			if( this.HasSelectedStyle() )
				states[2] = ((IStateManager)this.SelectedStyle ).SaveViewState();

			if( this.HasDefaultStyle() )
				states[3] = ((IStateManager)this.DefaultStyle ).SaveViewState();

			// The key is always written, even when it is null. LoadViewState then skips it.
			states[4] = this.Key;

			if ( this._labels != null)
				states[5] = ((IStateManager)_labels).SaveViewState();
		

			if (this._images != null)
			{
				// The image URLs are marked dirty before saving, so values set before tracking
				// still round-trip.
				this._images.SetDirty();
				states[6] = ((IStateManager)this._images).SaveViewState();
			}

			return states;
		}

		void IStateManager.TrackViewState() 
		{
			this.IsTrackingViewState = true;
			if( this._viewState != null )
				((IStateManager)this._viewState).TrackViewState();
			// These checks test the fields rather than the Has*Style methods, so empty styles
			// still start tracking.
			if( this.hoverStyle != null )
				((IStateManager)this.HoverStyle).TrackViewState();
			
			if( this.selectedStyle != null )
				((IStateManager)this.SelectedStyle).TrackViewState();
			
			if( this.defaultStyle != null )
				((IStateManager)this.DefaultStyle).TrackViewState();

			if ( this._labels != null)
				((IStateManager)_labels).TrackViewState();

			if (this._images != null)
				((IStateManager)this._images).TrackViewState();
		}

		#endregion
		#endregion

		#endregion Methods
	}
}
