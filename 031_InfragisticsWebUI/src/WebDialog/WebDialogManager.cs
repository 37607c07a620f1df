using System;
using System.ComponentModel;
using Infragistics.WebUI.WebControls;
using System.Web.UI;
using System.Drawing.Design;
using Infragistics.WebUI.Design;
using System.Security.Permissions;
using Infragistics.WebUI.Shared;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebSchedule;



namespace Infragistics.WebUI.WebDialog
{
	/// <summary>
	/// Used to display a dialog
	/// </summary>
	[DefaultProperty("")]
	[ToolboxItem(false)]
	[ToolboxData("<{0}:WebDialogManager runat=server></{0}:WebDialogManager>")]
	[DefaultEvent("")]
	[ParseChildren(true)]
	internal class WebDialogManager : SmartWebControl
	{
		#region Member Variables

		private string defaultContentUrl;
		private string defaultName;
		private string defaultCaption;	
		private int defaultFormWidth;
		private int defaultFormHeight;
		/// <summary>
		/// When no modality is stored, the default is SingleInstanceModal.
		/// </summary>
		private DialogModality defaultModality = DialogModality.SingleInstanceModal;

		#region ViewState keys

		private const string ContentUrlId = "ContentUrl";
		private const string NameId = "Name";
		private const string CaptionId = "Caption";
		private const string FormWidthId = "FormWidth";
		private const string FormHeightId = "FormHeight";
		private const string ModalityId = "Modality";

		#endregion //ViewState Keys

        #endregion // Member Variables

	    #region Constructors

		/// <summary>
		/// Constructs a new instance
		/// </summary>
		public WebDialogManager() : base()
		{
		}
			
		
		/// <summary>
		/// Creates a SmartWebControl sub-object from viewstate
		/// </summary>
		/// <param name="id">sub-object identifier</param>
		/// <returns>IStateManager</returns>
		protected override IStateManager CreateSubObject(string id)
		{
			// Saved state for "ClientEvents" is restored into the same instance that the
			// ClientEvents property creates on first read.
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
		/// <returns>The WebDialogManagerRenderer</returns>
        protected override Infragistics.WebUI.WebControls.SmartRenderer CreateRenderer()
		{
			return new WebDialogManagerRenderer(this, this.WebAgent);
		}
		#endregion

		#region OnPreRender

		/// <summary>
		/// Method executes prior to the rendering of the WebDialog
		/// </summary>
		/// <param name="e">Empty Event Args</param>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);

			// The renderer must exist before its PreRender is called.
			this.EnsureRenderer();
			this.renderer.PreRender();	
		}
		#endregion

		#region RenderContents

		/// <summary>
		/// renders hidden fields
		/// </summary>
		/// <param name="writer">HtmlTextWriterObject </param>
		protected override void RenderContents( HtmlTextWriter writer )
		{
			this.EnsureRenderer();
			// The post data field is written before the contents and the client creation script;
			// the activator writes it last.
			this.renderer.RenderPostDataField(writer);
			this.renderer.RenderContents( writer );
			this.renderer.RenderControlCreate(writer, "WebDialogManager");
		}
		#endregion // RenderContents
		#endregion //Base Class Overrides

		#region Public Properties

		#region ContentUrl
 

		/// <summary>
		/// Gets or sets the WebDialogManager ContentURL
		/// </summary>
		[LocalizedDescription("LC_WebDialogManager_P_ContentUrl")]
		[LocalizedCategory("Behavior")]
		[NotifyParentProperty(true)]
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
		#endregion //ContentUrl
		
		#region Name

		/// <summary>
		/// Gets or sets the control's Name
		/// </summary>

		[LocalizedDescription("LC_WebDialogManager_P_Name")]
		[LocalizedCategory("Appearance")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string Name
		{
			get
			{
				return
					this.GetValue(  NameId, this.defaultName ) ;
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
		[DefaultValue("")]
		[LocalizedDescription("LC_WebDialogManager_P_Caption")]
		[LocalizedCategory("Appearance")]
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
		[LocalizedDescription("LC_WebDialogManager_P_FormWidth")]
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
		[LocalizedDescription("LC_WebDialogManager_P_FormHeight")]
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
				this.SetValue( FormHeightId,  value );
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
				// The default is boxed to object to select the object overload of GetValue, and
				// the result is unboxed back to DialogModality.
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
		[LocalizedDescription("LC_WebDialogManager_P_ClientEvents")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		public WebDialogManagerClientEvents ClientEvents
		{
			get
			{
				// Lookup and creation happen together, so only one events object is ever
				// registered under "ClientEvents".
				WebDialogManagerClientEvents clientEvents = this.GetSubObject("ClientEvents") as WebDialogManagerClientEvents;

				if ( null == clientEvents )
				{
					clientEvents = new WebDialogManagerClientEvents( this, this.IsTrackingViewState );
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
		/// <returns>The WebDialogManagerType</returns>
		public override System.Type GetControlType ()
		{
			return typeof(WebDialogManager);
		}
		#endregion //Public Methods
	}
}
