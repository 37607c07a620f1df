using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using Infragistics.WebUI.Misc;
using Infragistics.WebUI.Shared;
using System.Drawing;
using System.Drawing.Design;
using Infragistics.WebUI.Design;

namespace Infragistics.WebUI.Misc
{
	/// <summary>
	/// This is the server control which needs to be added to a web page in order for App. Styling to apply to any
	/// Infragistics web control on an aspx page. The WebPageStyler control loads the appropriate styles after
	/// reading the set of standard style names used by all the Infragistics web controls and using data bound into
	/// the style properties of that standard set of styles.
	/// </summary>
	[DefaultProperty("EnableAppStyling")]
	[NonVisualControl()]
	[ToolboxData("<{0}:WebPageStyler runat=\"server\"></{0}:WebPageStyler>")]
	[ToolboxBitmap(typeof(Infragistics.WebUI.Misc.WebPageStyler), "WebPage.WebPage.bmp")]
	public class WebPageStyler : System.Web.UI.WebControls.WebControl, IProvideAppStyling
	{
		#region Private Members

		private Infragistics.WebUI.Design.IProvideDesignTimeHtml htmlDesigner = null;
		private WebAgent agent = null;
		private ParsedStyleCollection parsedStyles = null;

		#endregion //Private Members

		#region Constructor
		///<summary>
		///Constructor
		///</summary>
		public WebPageStyler()
		{
		}

		#endregion Constructor

		#region Overrides
		/// <summary>
		/// Overrides the OnInit Method
		/// </summary>
		/// <param name="e">System.EventArgs</param>
		protected override void OnInit(EventArgs e)
		{
			// Reading WebAgent here creates the agent. Render and ResolveImageUrl rely on that
			// field being set once this has run.
			this.WebAgent.HandleAppStylingOnInit(this);
			this.WebAgent.RegisterPageControl(this);
			this.RefreshPage();
		}

		
		#endregion //Overrides

		#region Private Methods

		private void RefreshPage()
		{
			this.WebAgent.RefreshDesignTimeControls(this.Page);
		}
		#endregion //Private Methods

		#region Public Properties


		#region WebAgent
		/// <summary>
		/// Provides functionality for the WebControl that may be used both by Server Controls and UserControls.
		/// </summary>
		protected internal Infragistics.WebUI.Shared.WebAgent WebAgent
		{
			// Created on first access and reused for the life of the control, so every caller
			// shares one agent.
			get 
			{
				if (null == agent)
				{
					agent = new Infragistics.WebUI.Shared.WebAgent(this);
				}
				return agent; 
			}
		}

		#endregion //WebAgent

		#region StyleSetName

		/// <summary>
		/// Returns or sets the name of the App. Styling style set that the styles in the css file are prefixed with.
		/// </summary>
		/// <remarks>
		/// <p class="body">The value of this property serves to distinguish between multiple style sets. For example, twons style sets could the 
		/// "Office2003" and "Classic" style sets. Note that the StyleSetName property is case-sensitive since css class names are case-sensitive.
		/// Also, this name should match the names of the style class names in the stylesheet that are prefixed with the value of the StyleSetName
		/// property of the control and end in the substrings "Control" and "Button".</p>
		/// </remarks>
		/// <seealso cref="P:Infragistics.WebUI.Misc.WebPageStyler.StyleSetPath"/>
		[ 
		LocalizedDescription("LD_StyleSetName"),
		LocalizedCategory("LC_AppStyling"),
		Editor("Infragistics.WebUI.Design.StyleSetNameEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))
		]
		public string StyleSetName
		{
			get
			{
				object oStyleName = this.ViewState["StyleName"];

				// A missing or non-string view state entry reads as empty, so the getter never
				// returns null.
				if ( null == oStyleName || !(oStyleName is string) )
					return string.Empty;

				return (string)oStyleName;
			}
			set
			{
				// The comparison is ordinal and case-sensitive, matching css class names. An
				// unchanged value skips the page refresh. Setting null while empty still stores
				// null, which the getter reads back as empty.
				if ( this.StyleSetName == value )
					return;

				this.ViewState["StyleName"] = value;

				this.RefreshPage();
			}
		}
		#endregion StyleSetName

		#region EnableAppStyling
		/// <summary>
		/// Returns or sets a value indicating whether App. Statyling goes into effect for the controls on the page.
		/// </summary>
		[
		LocalizedDescription("LD_EnableAppStyling"),
		LocalizedCategory("LC_AppStyling"),
		DefaultValue( DefaultableBoolean.NotSet )
		]
		public DefaultableBoolean EnableAppStyling
		{
			get
			{
				object appStylingEnabled = this.ViewState["EnableAppStyling"];

				// The unboxing cast expects a DefaultableBoolean in view state. Any other stored
				// type throws InvalidCastException.
				if ( null != appStylingEnabled )
					return (DefaultableBoolean)appStylingEnabled;

				return DefaultableBoolean.NotSet;
			}
			set
			{
				// Unlike StyleSetName and StyleSetPath, this setter refreshes the page even when
				// the value is unchanged.
				this.ViewState["EnableAppStyling"] = value;

				this.RefreshPage();
			}
		}
		#endregion EnableAppStyling

		#region StyleSetPath
		/// <summary>
		/// Returns or sets the directory relative to the web page where the App. Styling css and image files can be 
		/// found.
		/// </summary>
		/// <remarks>
		/// The StyleSetPath property can be either relative or absolute. If it is relative, it is relative to the location of the 
		/// web page on the server.
		/// </remarks>
		[
		LocalizedDescription("LD_StyleSetPath"),
		LocalizedCategory("LC_AppStyling"),
		DefaultValue("")
		]
		public string StyleSetPath
		{
			get
			{
				object oStylePath = this.ViewState["StyleSetPath"];

				// A missing or non-string entry reads as empty, matching the DefaultValue of "".
				if ( null == oStylePath || !(oStylePath is string) )
					return string.Empty;

				return (string)oStylePath;
			}
			set
			{
				if ( this.StyleSetPath == value )
					return;

				this.ViewState["StyleSetPath"] = value;

				this.RefreshPage();
			}
		}
		#endregion StyleSetPath
		#endregion Public Properties

		#region Public Methods

		#region Implementation of IProvideAppStyling

		/// <summary>
		/// Always comes from the agent's style info. Assigned values are discarded.
		/// </summary>
		string IProvideAppStyling.StyleSheetFileName 
		{
			get
			{
				return this.WebAgent.StyleInfo.CssFileName; 
			}
			set
			{

			}
		}
		ParsedStyleCollection IProvideAppStyling.ParsedStyles
		{
			get
			{
				return this.parsedStyles;
			}
			set
			{
				this.parsedStyles = value;
			}
		}
		/// <summary>
		/// The page styler never prefixes style names, so this is always empty and assignments are
		/// ignored.
		/// </summary>
		string IProvideAppStyling.StylePrefix
		{
			get
			{
				return string.Empty;
			}
			set
			{
				//nothing to do
			}
		}

		void IProvideAppStyling.DesignRefresh(bool enableAppStyling, string styleSetName, string styleSetPath)
		{
            // Uses the field rather than the WebAgent property, so the agent must already exist.
            // OnInit creates it through the property before any design refresh can reach this
            // method.
            this.agent.HandleDesignRefresh(enableAppStyling, styleSetName, styleSetPath);
		}

		#endregion //Implementation of IProvideAppStyling

		#endregion //Public Methods

		#region IProvideAppStyling Members
		string IProvideAppStyling.ResolveImageUrl( string url )
		{
			// Before the agent exists, the url is passed back unchanged.
			return this.agent == null ? url : this.agent.ResolveImageUrl( url ); 
		}

		void IProvideAppStyling.InitializeStyles()
		{
		}

		string IProvideAppStyling.StyleSetPathResolved
		{
			get { return this.WebAgent.StyleSetPathResolved; }
		}

		/// <summary>
		/// Always null. Assignments are discarded.
		/// </summary>
		string IProvideAppStyling.ImageDirectory
		{
			get { return null; }
			set { }
		}
		#endregion IProvideAppStyling Members

		#region About
		/// <summary>
		/// Holds no value. It exists only so the designer can show the about editor.
		/// </summary>
		[ 
		LocalizedDescription("LD_Control_P_About"),
		LocalizedCategory("LC_Design"),
		//Non-Browsable members
		ParenthesizePropertyName(true),
		DesignOnly(true), 
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Editor("Infragistics.WebUI.Shared.AboutDialogEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))
		]
		public object About
		{
			get
			{
				//Not used, just a place-holder for the editor.
				return null;
			}
		}
		#endregion About

		/// <summary>
		/// Renders the design-time representation of the control when in design mode.
		/// </summary>
		/// <param name="output">HttpWriter where the control should write the output</param>
		protected override void Render(System.Web.UI.HtmlTextWriter output)
		{
			// Writes nothing outside design mode, and base rendering is never called, so the
			// styler puts no markup on a live page. If the agent was never created, nothing is
			// written even in the designer.
			if (this.agent != null && this.agent.IsDesignMode)
			{
				if (this.htmlDesigner == null)
				{
                    // Built once per control instance and reused on later renders. It picks up the
                    // CssStyle attributes as they are on the first design-time render.
                    this.htmlDesigner = new NonVisualDesignTimeRenderer("Infragistics.WebUI.Misc.WebPage.img.appStylingPage.jpg", 
                        this, 
                        Unit.Pixel(46),
                        Unit.Pixel(10),
						this.Attributes.CssStyle);
				}

				string html = this.htmlDesigner.GetDesignTimeHtml();
				output.Write(html);
			}
		}

		#region Hidden properties

		#region Non-Browsable Overrides

		/// <summary>
		/// Hides this member at design time
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override string AccessKey {get{return string.Empty;}}


		/// <summary>
		/// Hides this member at design time
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override short TabIndex {get{return -1;}}


		/// <summary>
		/// Hides this member at design time
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override System.Web.UI.WebControls.Unit Height{get{return Unit.Empty;}}


		/// <summary>
		/// Hides this member at design time
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override System.Web.UI.WebControls.Unit Width{get{return Unit.Empty;}}


		/// <summary>
		/// Hides this member at design time
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override bool Enabled
		{
			// Only the getter is overridden, so a value set through the inherited setter is kept
			// but never reported. This always reads true.
			get { return true; }
		}


		/// <summary>
		/// Hides this member at design time
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override bool Visible
		{
			// Always reads true, whatever was assigned, so the styler stays in the control tree's
			// rendering path.
			get { return true; }
		}

		/// <summary>
		/// Hides this member at design time
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override System.Web.UI.WebControls.BorderStyle BorderStyle{get{return BorderStyle.NotSet;}}


		/// <summary>
		/// Hides this property at design time
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override Color BorderColor{get{return Color.Empty;}}


		/// <summary>
		/// Hides this member at design time
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override Unit BorderWidth{get{return Unit.Empty;}}


		/// Hides this property at design time
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override Color BackColor{get{return Color.Empty;}}


		/// <summary>
		/// Hides this member at design time
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override Color ForeColor{get{return Color.Empty;}}


		/// <summary>
		/// Hides this member at design time
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override string CssClass{get{return string.Empty;}}


		/// <summary>
		/// Hides this member at design time
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override System.Web.UI.WebControls.FontInfo Font{get{return base.Font;}}


		/// <summary>
		/// Hides this member at design time
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override string ToolTip { get { return string.Empty; } }

		#endregion		
		#endregion
	}
}
