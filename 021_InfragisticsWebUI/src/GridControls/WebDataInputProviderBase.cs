namespace Infragistics.Web.UI.GridControls
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.ComponentModel;
	using System.Drawing;
	using System.ComponentModel.Design;

	using Infragistics.Web.UI.Framework;

	/// <summary>
	/// Base class for the providers defined by the WebDataInput client controls.
	/// </summary>
    public abstract class WebDataInputProviderBase : ExternalEditorProvider
	{
		#region Base class overrides

		/// <summary>
		/// All data input providers load from this one assembly. Subclasses pick the control only
		/// through Name.
		/// </summary>
		public override string AssemblyName
		{
			get { return "Pelvalio.WebUI.WebDataInput.v10.3"; }
		}

		public override string QualifiedAssemblyName
		{
			// Fallback full identity. Version and key must match the deployed assembly.
			get { return this.AssemblyName + ", Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb"; }
		}

		public override string TypeName
		{
			// The type is derived from Name; for example, Name "X" looks up
			// "Infragistics.WebUI.WebDataInput.X". A Name with no matching type yields a null
			// editor.
			get { return "Infragistics.WebUI.WebDataInput." + this.Name; }
		}

		/// <summary>
		/// This property specifies the client side base type to use for the web 
		/// editor provider object
		/// </summary>
		/// <value></value>
		protected override string ClientObjectClassName
		{
			// Client class shared by all data input providers.
			get { return "Infragistics.Web.UI.TextEditProvider"; }
		}

		#endregion Base class overrides

		#region Properties

		/// <summary>
		/// The name of the particular Web Data Input control
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public abstract string Name { get; }

		/// <summary>
		/// Gets or sets the background color for the embedded editor.
		/// </summary>
		/// <remarks>
		/// This property allows the user to specify the background color of 
		/// the embedded editor control associated with this editor provider. 
		/// This value directly maps to the BackColor property of the embedded 
		/// editor if present.
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ColorUITypeEditor,Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue(typeof(System.Drawing.Color), "")]
		[NotifyParentProperty(true)]
		[ LocalizedDescription("LD_WDG_WDIPB_P_BackColor")]
		public System.Drawing.Color BackColor
		{
			get
			{
				// These properties map directly onto same-named properties of the loaded editor.
				object val = this.GetEditorProp("BackColor");
				// When unset or no editor is loaded, the getter returns Color.Empty, matching the
				// empty DefaultValue, so nothing is persisted.
				if (!(val is System.Drawing.Color))
					return System.Drawing.Color.Empty;
				return (System.Drawing.Color)val;
			}
			set { this.SetEditorProp(value, "BackColor"); }
		}

		/// <summary>
		/// Gets or sets the foreground color for the embedded editor.
		/// </summary>
		/// <remarks>
		/// This property allows the user to specify the foreground color of 
		/// the embedded editor control associated with this editor provider. 
		/// This value directly maps to the ForeColor property of the embedded 
		/// editor if present.
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ColorUITypeEditor,Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue(typeof(System.Drawing.Color), "")]
		[NotifyParentProperty(true)]
		[ LocalizedDescription("LD_WDG_WDIPB_P_ForeColor")]
		public System.Drawing.Color ForeColor
		{
			get
			{
				object val = this.GetEditorProp("ForeColor");
				if (!(val is System.Drawing.Color))
					return System.Drawing.Color.Empty;
				return (System.Drawing.Color)val;
			}
			set { this.SetEditorProp(value, "ForeColor"); }
		}

		/// <summary>
		/// Gets or sets the border color for the embedded editor.
		/// </summary>
		/// <remarks>
		/// This property allows the user to specify the border color of 
		/// the embedded editor control associated with this editor provider. 
		/// This value directly maps to the BorderColor property of the embedded 
		/// editor if present.
		/// </remarks>
		[Editor("Infragistics.Web.UI.Design.ColorUITypeEditor,Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue(typeof(System.Drawing.Color), "")]
		[NotifyParentProperty(true)]
		[ LocalizedDescription("LD_WDG_WDIPB_P_BorderColor")]
		public System.Drawing.Color BorderColor
		{
			get
			{
				object val = this.GetEditorProp("BorderColor");
				if (!(val is System.Drawing.Color))
					return System.Drawing.Color.Empty;
				return (System.Drawing.Color)val;
			}
			set { this.SetEditorProp(value, "BorderColor"); }
		}

		/// <summary>
		/// Gets or sets the border width for the embedded editor.
		/// </summary>
		/// <remarks>
		/// This property allows the user to specify the border width of 
		/// the embedded editor control associated with this editor provider. 
		/// This value directly maps to the BorderWidth property of the embedded 
		/// editor if present.
		/// </remarks>
		[DefaultValue(typeof(System.Web.UI.WebControls.Unit), "")]
		[NotifyParentProperty(true)]
		[ LocalizedDescription("LD_WDG_WDIPB_P_BorderWidth")]
		public System.Web.UI.WebControls.Unit BorderWidth
		{
			get
			{
				// Unit.Empty fallback matches the empty-string default in the attribute.
				object val = this.GetEditorProp("BorderWidth");
				if (!(val is System.Web.UI.WebControls.Unit))
					return System.Web.UI.WebControls.Unit.Empty;
				return (System.Web.UI.WebControls.Unit)val;
			}
			set { this.SetEditorProp(value, "BorderWidth"); }
		}

		/// <summary>
		/// Gets or sets the border style for the embedded editor.
		/// </summary>
		/// <remarks>
		/// This property allows the user to specify the border style of 
		/// the embedded editor control associated with this editor provider. 
		/// This value directly maps to the BorderStyle property of the embedded 
		/// editor if present.
		/// </remarks>
		[DefaultValue(BorderStyle.NotSet)]
		[NotifyParentProperty(true)]
		[ LocalizedDescription("LD_WDG_WDIPB_P_BorderStyle")]
		public System.Web.UI.WebControls.BorderStyle BorderStyle
		{
			get
			{
				// NotSet fallback matches DefaultValue(BorderStyle.NotSet).
				object val = this.GetEditorProp("BorderStyle");
				if (!(val is System.Web.UI.WebControls.BorderStyle))
					return System.Web.UI.WebControls.BorderStyle.NotSet;
				return (System.Web.UI.WebControls.BorderStyle)val;
			}
			set { this.SetEditorProp(value, "BorderStyle"); }
		}

		/// <summary>
		/// Gets or sets font size for the embedded editor.
		/// </summary>
		/// <remarks>
		/// This property allows the user to specify the font size of 
		/// the embedded editor control associated with this editor provider. 
		/// This value directly maps to the Font.Size property of the embedded 
		/// editor if present.
		/// </remarks>
		[DefaultValue(typeof(System.Web.UI.WebControls.FontUnit), "")]
		[NotifyParentProperty(true)]
		[ LocalizedDescription("LD_WDG_WDIPB_P_FontSize")]
		public FontUnit FontSize
		{
			get
			{
				// Font values use the nested path Font.Size, not a flat property name.
				object val = this.GetEditorProp(new string[] { "Font", "Size" });
				if (!(val is System.Web.UI.WebControls.FontUnit))
					return System.Web.UI.WebControls.FontUnit.Empty;
				return (System.Web.UI.WebControls.FontUnit)val;
			}
			set { this.SetEditorProp(value, new string[] { "Font", "Size" }); }
		}

		/// <summary>
		/// Gets or sets font name for the embedded editor.
		/// </summary>
		/// <remarks>
		/// This property allows the user to specify the font name of 
		/// the embedded editor control associated with this editor provider. 
		/// This value directly maps to the Font.Name property of the embedded 
		/// editor if present.
		/// </remarks>
		[NotifyParentProperty(true)]
		[ LocalizedDescription("LD_WDG_WDIPB_P_FontName")]
		[DefaultValue("")]
		public string FontName
		{
			get
			{
				// A missing or non-string value reads as an empty string, never null.
				object val = this.GetEditorProp(new string[] { "Font", "Name" });
				if (!(val is string))
					return string.Empty;
				return (string)val;
			}
			set { this.SetEditorProp(value, new string[] { "Font", "Name" }); }
		}

		/// <summary>
		/// Gets or sets font bold style for the embedded editor.
		/// </summary>
		/// <remarks>
		/// This property allows the user to specify the font bold style of 
		/// the embedded editor control associated with this editor provider. 
		/// This value directly maps to the Font.Bold property of the embedded 
		/// editor if present.
		/// </remarks>
		[LocalizedDescription("LD_WDG_WDIPB_P_FontBold")]
		[DefaultValue(false)]
		[NotifyParentProperty(true)]
		public bool FontBold
		{
			get
			{
				// Unset reads false, matching DefaultValue(false).
				object val = this.GetEditorProp(new string[] { "Font", "Bold" });
				if (!(val is bool))
					return false;
				return (bool)val;
			}
			set { this.SetEditorProp(value, new string[] { "Font", "Bold" }); }
		}

		/// <summary>
		/// Gets or sets font italic style for the embedded editor.
		/// </summary>
		/// <remarks>
		/// This property allows the user to specify the font italic style of 
		/// the embedded editor control associated with this editor provider. 
		/// This value directly maps to the Font.Italic property of the embedded 
		/// editor if present.
		/// </remarks>
		[NotifyParentProperty(true)]
		[ LocalizedDescription("LD_WDG_WDIPB_P_FontItalic")]
		[DefaultValue(false)]
		public bool FontItalic
		{
			get
			{
				object val = this.GetEditorProp(new string[] { "Font", "Italic" });
				if (!(val is bool))
					return false;
				return (bool)val;
			}
			set { this.SetEditorProp(value, new string[] { "Font", "Italic" }); }
		}

		/// <summary>
		/// Gets or sets the horizontal alignment to use when drawing data in the embedded editor.
		/// </summary>
		/// <remarks>
		/// This value directly maps to the HorizontalAlign property of the embedded 
		/// editor if present.
		/// </remarks>
		[LocalizedDescription("LD_WDG_WDIPB_P_HorizontalAlign")]
		[DefaultValue(HorizontalAlign.NotSet)]
		[NotifyParentProperty(true)]
		public virtual System.Web.UI.WebControls.HorizontalAlign HorizontalAlign
		{
			// Virtual so a derived provider can change how alignment is read or stored. NotSet
			// fallback matches the default.
			get
			{
				object val = this.GetEditorProp("HorizontalAlign");
				if (!(val is System.Web.UI.WebControls.HorizontalAlign))
					return System.Web.UI.WebControls.HorizontalAlign.NotSet;
				return (System.Web.UI.WebControls.HorizontalAlign)val;
			}
			set { this.SetEditorProp(value, "HorizontalAlign"); }
		}

		#endregion Properties
	}
}
