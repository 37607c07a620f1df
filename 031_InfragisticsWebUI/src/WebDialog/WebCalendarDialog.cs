using System;
using System.ComponentModel;
using Infragistics.WebUI.WebControls;
using System.Web.UI;
using System.Drawing.Design;
using Infragistics.WebUI.Design;
using System.Security.Permissions;
using Infragistics.WebUI.Shared;
using System.Web.UI.WebControls;
using System.Text;
using System.Collections;
using Infragistics.WebUI.WebSchedule;

namespace Infragistics.WebUI.WebDialog
{
	#region Localizability

	#region Internal Classes

	/// <summary>
	/// Provides access to resources.
	/// </summary>
	internal sealed class SR
	{
		/// <summary>
		/// A single instance is created lazily by GetLoader and then shared by every lookup.
		/// </summary>
		private static SR loader = null;
		
		private System.Resources.ResourceManager resources;

		#region Constructor

		private SR() 
		{
			string					assemblyName;

			assemblyName = "Infragistics.WebUI.WebSchedule.Strings";
			// Strings are loaded from the "Infragistics.WebUI.WebSchedule.Strings" resources in
			// the assembly that contains SR.
			resources = new System.Resources.ResourceManager( assemblyName, this.GetType().Assembly );
		}

		#region GetLoader
		private static SR GetLoader()
		{
			// Double-checked creation: the second test under the lock stops two threads that both
			// saw null from each building a loader.
			if (loader == null)
			{
				Type type = typeof(SR);

				System.Threading.Monitor.Enter(type);
				try
				{
					if (loader == null)
					{
						loader = new SR();
					}
				}
				finally
				{
					System.Threading.Monitor.Exit(type);
				}
			}

			return loader;
		}
		#endregion

	    #endregion Constructor

		#region GetString methods

		public static string GetString(string name)
		{
			return SR.GetString(null, name);
		}

		public static string GetString(string name, params object[] args)
		{
			return SR.GetString(null, name, args);
		}

		public static string GetString(System.Globalization.CultureInfo culture, string name)
		{
			return SR.GetString(culture, name, null);
		}

		/// <summary>
		/// A null culture lets ResourceManager use the current UI culture.
		/// </summary>
		public static string GetString(System.Globalization.CultureInfo culture, string name, params object[] args) {
			SR sys = GetLoader();

			if( sys == null )
				return null;

			string displayString = sys.resources.GetString(name, culture);

			// Format runs only when a string was found and arguments were given, so a missing key
			// is never formatted.
			if( displayString != null && args != null && args.Length > 0 )
				displayString = string.Format(displayString, args);
			
			// Use original name when missing string
			if( displayString == null )
				displayString = name;

			return displayString;
		}

		#endregion

	}

	#endregion Internal Classes

	#region Localization attributes 

	/// <summary>
	/// Localized version of CategoryAttribute
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
		internal sealed class LocalizedCategoryAttribute : CategoryAttribute
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="category">Category name</param>
		public LocalizedCategoryAttribute( string category ) : base( category ) {}

		/// <summary>
		/// Get localized category from resource file
		/// </summary>
		/// <param name="value">Resource file name</param>
		/// <returns></returns>
		protected override string GetLocalizedString(string value)
		{
			return SR.GetString( value );
		}				
	}		// LocalizedCategoryAttribute

	/// <summary>
	/// Localized version of DescriptionAttribute
	/// </summary>
	[AttributeUsage( AttributeTargets.All, AllowMultiple = false, Inherited = true )]
		internal sealed class LocalizedDescriptionAttribute : DescriptionAttribute
	{
		private bool loaded;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="description">Description string</param>
		public LocalizedDescriptionAttribute( string description ) : base( description ) 
		{
			
		}
		
		/// <summary>
		/// Gets localized description from resource file
		/// </summary>
		public override string Description
		{
			get
			{
				// The lookup runs once per attribute instance, and its result replaces the key
				// stored in DescriptionValue.
				if( !this.loaded )
				{
					this.loaded = true;
					// When the text is not a resource key, such as "The mode of the Dialog", the
					// lookup returns it unchanged.
					base.DescriptionValue = SR.GetString( base.Description );
				}
				return base.Description;
			}
		}
	}		// LocalizedDescriptionAttribute

	#endregion 

	#endregion Localizability

	#region WebDialogActivator

	/// <summary>
	/// Used to activate a dialog
	/// </summary>
	[DefaultProperty("")]
	[ToolboxItem(false)]
	[ToolboxData("<{0}:WebDialogActivator runat=server></{0}:WebDialogActivator>")]
	[DefaultEvent("")]
	[ParseChildren(true)]
	internal class WebDialogActivator : SmartWebControl
	{
		#region Member Variables

		private string defaultContentUrl;
		private string defaultName;
		private string defaultCaption;
		private int defaultFormWidth;
		private int defaultFormHeight;
		/// <summary>
		/// Modality defaults to SingleInstanceModal when nothing is stored, unlike the other
		/// fields, which keep the language defaults.
		/// </summary>
		private DialogModality defaultModality = DialogModality.SingleInstanceModal;

		#region ViewState keys

		private const string ContentUrlId = "ContentUrl";
		private const string NameId = "Name";
		private const string CaptionId = "Caption";
		private const string FormWidthId = "FormWidth";
		private const string FormHeightId = "FormHeight";
		private const string ModalityId = "Modality";

		#endregion // ViewState keys

	    #endregion // Member Variables

	    #region Constructors

		/// <summary>
		/// Constructs a new instance
		/// </summary>
		public WebDialogActivator() : base()
		{
			this.clientScriptRegisterKey = "ig_webdialog";
			this.javaScriptFile = "ig_webdialog.js";
			this.defaultJavaScriptFileName = "";
			this.resourceJavaScript = "Infragistics.WebUI.WebSchedule.js.ig_webdialog.js";
		}
		
		/// <summary>
		/// Creates a SmartWebControl sub-object from viewstate
		/// </summary>
		/// <param name="id">sub-object identifier</param>
		/// <returns>IStateManager</returns>
		protected override IStateManager CreateSubObject(string id)
		{
			// Lets saved state for "ClientEvents" be restored into the same object the
			// ClientEvents property creates and registers.
			if(id == "ClientEvents")
				return this.ClientEvents;

			return base.CreateSubObject (id);
		}

		#endregion //Constructors

		#region Base Class Overrides

		#region CreateRenderer

		/// <summary>
		/// Creates the renderer which will perform the work of rendering a given Control
		/// </summary>
		/// <returns>The WebDialogActivatorRenderer</returns>
        protected override Infragistics.WebUI.WebControls.SmartRenderer CreateRenderer()
		{
			return new WebDialogActivatorRenderer(this, this.WebAgent);
		}
		#endregion

		#region OnPreRender

		/// <summary>
		/// Override of OnPreRender
		/// </summary>
		/// <param name="e">Empty Event Args</param>
		protected override void  OnPreRender( EventArgs e)
		{
			base.OnPreRender(e);

			this.EnsureRenderer();
			// The renderer must exist before PreRender is called, and the call must run after the
			// base pre-render.
			this.renderer.PreRender();
			
		}
		#endregion

		#region RenderContents
		
		/// <summary>
		/// Renders the WebDialog
		/// </summary>
		/// <param name="writer">HtmlTextWriter object</param>
		protected override void RenderContents( HtmlTextWriter writer )
		{
			this.EnsureRenderer();			
			this.renderer.RenderContents( writer );
            // The manager runs these steps in a different order: it writes the post data field
            // before the contents.
            this.renderer.RenderControlCreate(writer, "WebDialogActivator");
			this.renderer.RenderPostDataField(writer);
		}
		#endregion

		#endregion //Base Class Overrides			
			
		#region Public Properties

		#region ContentURL
 
		/// <summary>
		/// Gets or sets the control's ContentURL
		/// </summary>
		[NotifyParentProperty(true)]
		[LocalizedDescription("LC_WebDialogActivator_P_ContentUrl")]
		[LocalizedCategory("Behavior")]
		public string ContentUrl
		{
			get
			{
				return 
					this.GetValue(  ContentUrlId, this.defaultContentUrl );
			}
			set
			{
				this.SetValue( ContentUrlId, value );					
			}
		}
		#endregion //ContentURL
		
		#region Name

		/// <summary>
		/// Gets or sets the control's Name
		/// </summary>
		[LocalizedDescription("LC_WebDialogActivator_P_Name")]
		[LocalizedCategory("Appearance")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string Name
		{
			get
			{
				return
					this.GetValue(NameId, this.defaultName) ;
			}
			set
			{
				this.SetValue( NameId, value );
			}
		}

		#endregion //Name

		#region Caption

		/// <summary>
		/// Gets or sets the control's Caption
		/// </summary>
		[LocalizedDescription("LC_WebDialogActivator_P_Caption")]
		[LocalizedCategory("Appearance")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string Caption
		{
			get
			{
				return
					this.GetValue(CaptionId, this.defaultCaption);
			}
			set
			{
				this.SetValue( CaptionId, value );
			}
		}

		#endregion //Caption

		#region FormWidth

		/// <summary>
		/// Gets or sets the control's FormWidth
		/// </summary>
		[LocalizedDescription("LC_WebDialogActivator_P_FormWidth")]
		[LocalizedCategory("Appearance")]
		[NotifyParentProperty(true)]
		public int FormWidth
		{
			get
			{
				return 
					this.GetValue(FormWidthId, this.defaultFormWidth);
			}
			set
			{
				this.SetValue( FormWidthId, value );
			}
		}

		#endregion //FormWidth

		#region FormHeight

		/// <summary>
		/// Gets or sets the control's FormHeight
		/// </summary>
		[LocalizedDescription("LC_WebDialogActivator_P_FormHeight")]
		[LocalizedCategory("Appearance")]
		[NotifyParentProperty(true)]
		public int FormHeight
		{
			get
			{
				return 
					this.GetValue(FormHeightId, this.defaultFormHeight);
			}
			set
			{
				this.SetValue( FormHeightId, value );
			}
		}

		#endregion //FormHeight

		#region Modality

		/// <summary>
		/// Gets or sets the control's modality
		/// </summary>
		[LocalizedDescription("The mode of the Dialog")]
		[LocalizedCategory("Behavior")]
		[NotifyParentProperty(true)]
		public DialogModality Modality
		{
			get
			{
				// The default is boxed to object to call the object overload of GetValue, and the
				// result is cast back to DialogModality.
				return (DialogModality)this.GetValue(ModalityId, (object)this.defaultModality);
			}
			set
			{
				this.SetValue( ModalityId, value );
			}
		}

		#endregion //Modality

		#region ClientEvents

		/// <summary>
		/// Gets the client-side events object for exposing the available client-side programmable events.
		/// This property is read-only.
		/// </summary>
		[LocalizedDescription("LC_WebDialogActivator_P_ClientEvents")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		public WebDialogActivatorClientEvents ClientEvents
		{
			get
			{
				WebDialogActivatorClientEvents clientEvents = this.GetSubObject("ClientEvents") as WebDialogActivatorClientEvents;

				if ( null == clientEvents )
				{
					// Created lazily on first read and registered as a sub-object so that later
					// reads and state restore return the same instance.
					clientEvents = new WebDialogActivatorClientEvents( this, this.IsTrackingViewState );
					this.SetSubObject( "ClientEvents", clientEvents );
				}

				return clientEvents;
			}
		}
		#endregion //ClientEvents

		#endregion //Public Properties

		#region Public Methods

		/// <summary>
		/// Gets this controls type.
		/// </summary>
		/// <returns>The WebDialogActivatorType</returns>
		public override System.Type GetControlType ()
		{
			return typeof(WebDialogActivator);
		}
		#endregion //Public Methods
	}
	#endregion //WebDialogActivator

	#region WebDialogActivatorClientEvents

	/// <summary>
	/// Sub object describing the client-side programmable events of the owner web control.
	/// </summary>
	public class WebDialogActivatorClientEvents : SmartClientEvents
	{
		internal WebDialogActivatorClientEvents( object owner, bool trackViewState ) : base( owner, trackViewState )
		{
		}

		/// <summary>
		/// Each property uses a fixed index into this array, so entry order matters here as well.
		/// </summary>
		private static readonly string[] clientNames = new string[] { "DialogLoading", "DialogLoaded", "DialogValidating", "DialogValidated", "DialogClosing", "DialogClosed" };
		#region Public Properties
		#region DialogLoading

		/// <summary>
		/// Event raised when the client dialog needs to load its content
		/// </summary>
		[DefaultValue("")]
		[LocalizedDescription("LC_WebDialogActivator_P_DialogLoading")]
		[NotifyParentProperty(true)]		
		public string DialogLoading 
		{
			get 
			{	
				return this.GetValue( clientNames[0], string.Empty );
			}
			set 
			{
				this.SetValue( clientNames[0], value );
			}
		}
		#endregion //DialogLoading

		#region DialogLoaded

		/// <summary>
		/// Event raised after the Dialog has loaded its content
		/// </summary>
		[LocalizedDescription("LC_WebDialogActivator_P_DialogLoaded")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]	
		public string DialogLoaded 
		{
			get 
			{	
				return this.GetValue( clientNames[1], string.Empty );
			}
			set 
			{
				this.SetValue( clientNames[1], value );
			}
		}

		#endregion //DialogLoaded

		#region DialogValidating

		/// <summary>
		/// Event raised when the client Dialog needs to validate its content
		/// </summary>
		[DefaultValue("")]
		[LocalizedDescription("LC_WebDialogActivator_P_DialogValidating")]
		[NotifyParentProperty(true)]	
		public string DialogValidating 
		{
			get 
			{	
				return this.GetValue( clientNames[2], string.Empty );
			}
			set 
			{
				this.SetValue( clientNames[2], value );
			}
		}

		#endregion //DialogValidating


		#region DialogValidated

		/// <summary>
		/// Event raised after the client Dialog has validated its content
		/// </summary>
		[DefaultValue("")]
		[LocalizedDescription("LC_WebDialogActivator_P_DialogValidated")]
		[NotifyParentProperty(true)]	
		public string DialogValidated 
		{
			get 
			{	
				return this.GetValue( clientNames[3], string.Empty );
			}
			set 
			{
				this.SetValue( clientNames[3], value );
			}
		}

		#endregion //DialogValidated
				#region DialogClosing

		/// <summary>
		/// Event raised after the client Dialog is about to be closed
		/// </summary>
		[DefaultValue("")]
		[LocalizedDescription("LC_WebDialogActivator_P_DialogClosing")]
		[NotifyParentProperty(true)]	
		public string DialogClosing 
		{
			get 
			{	
				return this.GetValue( clientNames[4], string.Empty );
			}
			set 
			{
				this.SetValue( clientNames[4], value );
			}
		}

		#endregion //DialogClosing

		
		#region DialogClosed

		/// <summary>
		/// Event raised after the client Dialog is closed
		/// </summary>
		[DefaultValue("")]
		[LocalizedDescription("LC_WebDialogActivator_P_DialogClosed")]
		[NotifyParentProperty(true)]
		public string DialogClosed 
		{
			get 
			{	
				return this.GetValue( clientNames[5], string.Empty );
			}
			set 
			{
				this.SetValue( clientNames[5], value );
			}
		}

			#endregion //DialogClosed

		
		#endregion //Public Properties

		#region Base class overrides
		/// <summary>
		/// Called to get the client event array.
		/// </summary>
		/// <returns></returns>
		protected override string[] GetClientEventNameList()
		{
			return (string[])clientNames;
		}


		#endregion //Base class overrides
	}

	#endregion //WebDialogActivatorClientEvents

	#region WebDialogActivatorRenderer

	/// <summary>
	/// Used to render the WebDialogActivator
	/// </summary>	
	public class WebDialogActivatorRenderer : SmartRenderer
	{
		/// <summary>
		/// Constructs a new instance
		/// </summary>
        public WebDialogActivatorRenderer( SmartWebControl smartWebControl, WebAgent webAgent ) : base( smartWebControl, webAgent )
		{
		}

		#region Base class overrides
		/// <summary>
		/// Called to render the control properties.
		/// </summary>
		/// <param name="propertyList">A new property array that will be sent ot the client code.</param>
		/// <param name="buffer"></param>
		protected override void RenderControlProperties( ArrayList propertyList, StringBuilder buffer )
		{
			// A null ContentUrl or Caption is sent as an empty string, so the client always
			// receives a string at these positions.
			if ( ((WebDialogActivator)this.smartWebControl).ContentUrl != null )
			{
				propertyList.Add( ((WebDialogActivator)this.smartWebControl).ContentUrl.ToString() );
			}
			else
				propertyList.Add( string.Empty);


			if ( ((WebDialogActivator)this.smartWebControl).Caption != null )
			{
				propertyList.Add( ((WebDialogActivator)this.smartWebControl).Caption.ToString() );
			}
			else
				propertyList.Add( string.Empty);
			
			// The client reads width, height and modality by position, after the URL and caption.
			propertyList.Add(((WebDialogActivator)this.smartWebControl).FormWidth);
			propertyList.Add(((WebDialogActivator)this.smartWebControl).FormHeight);
			propertyList.Add(((WebDialogActivator)this.smartWebControl).Modality);
			
			base.RenderControlProperties( propertyList, buffer );
		}
		#endregion //Base class overrides

		#region RenderContents
		/// <summary>
		/// required override of RenderContents
		/// </summary>
		/// <param name="writer"></param>
		public override void RenderContents( HtmlTextWriter writer )
		{
		}
		#endregion // RenderContents
	
	}
	#endregion //WebDialogActivatorRenderer
}
