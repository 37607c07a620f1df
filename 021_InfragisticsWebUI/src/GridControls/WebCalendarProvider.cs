namespace Infragistics.Web.UI.GridControls
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.ComponentModel;
	using System.Drawing;
	using System.ComponentModel.Design;

	using Infragistics.Web.UI.Framework;

	#region WebCalendarProvider

	/// <summary>
	///  Defines a web editor provider for use with Infragistics
	///  supported editors and data fields.
	/// </summary>
    [Obsolete("This class is obsolete. Use the MonthCalendarProvider instead.")]
    public class WebCalendarProvider : ExternalEditorProvider
	{
		/// <summary>
		/// Instantiates a new instance of the WebCalendarProvider class
		/// </summary>
		public WebCalendarProvider()
		{
		}

		/// <summary>
		/// Instantiates a new instance of the WebCalendarProvider class.
		/// </summary>
		/// <param name="id">The unique ID for the editor provider instance.</param>
		public WebCalendarProvider( string id )
		{
			// A null or empty id leaves the ID unchanged.
			if ( id != null && id.Length > 0 ) this.ID = id;
		}

		#region Base class overrides

		/// <summary>
		/// Short assembly name, tried first by ExternalEditorProvider.GetEditor.
		/// </summary>
		public override string AssemblyName
		{
			get { return "Pelvalio.WebUI.WebDateChooser.v10.3"; }
		}

		public override string QualifiedAssemblyName
		{
			// Full identity used when the short name fails to load. Version and key must match the
			// deployed assembly.
			get { return this.AssemblyName + ", Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb"; }
		}

		public override string TypeName
		{
			// Full type name looked up inside the loaded assembly. A mismatch leaves the editor
			// null.
			get { return "Infragistics.WebUI.WebSchedule.WebCalendar"; }
		}

		/// <summary>
		/// Called once after the calendar is created. The default white background matches the
		/// BackColor default below.
		/// </summary>
		protected override void InitializeEditor()
		{
			this.BackColor = System.Drawing.Color.White;
		}

		/// <summary>
		/// This property specifies the client side base type to use for the web 
		/// editor provider object
		/// </summary>
		/// <value></value>
		protected override string ClientObjectClassName
		{
			get{ return "Infragistics.Web.UI.CalendarProvider"; }
		}

		/// <summary>
		/// Validates editor can edit the type of field.
		/// </summary>
		protected override bool CanEditType( Type t )
		{
			string full = t.FullName;
			// Exact match, so nullable DateTime columns are rejected here, unlike
			// MonthCalendarProvider.
			if ( full == "System.DateTime" )
				return true;
			return false;
		}
		#endregion Base class overrides

		#region Properties

		/// <summary>
		/// Property.  A DateTime value indicating the maximum date that a drop-down calendar will display in the client browser.
		/// </summary>
		[DefaultValue( typeof( System.DateTime ), "" )]
		[NotifyParentProperty( true )]
		[ LocalizedDescription("LD_WDG_WCP_P_MaxDate" )]
		public System.DateTime MaxDate
		{
			get 
			{ 
				// Reads the nested path Layout.MaxDate on the loaded editor.
				object val = this.GetEditorProp(  new string[] { "Layout",  "MaxDate" } );
				// When unset or no editor is loaded, this returns DateTime.MinValue rather than
				// throwing.
				if ( ! ( val is System.DateTime ) )
					return System.DateTime.MinValue;
				return (System.DateTime)val; 
			}
			set { this.SetEditorProp( value,  new string[] { "Layout",  "MaxDate" } ); }
		}

		/// <summary>
		/// Property.  A DateTime value indicating the minimum date that a drop-down calendar will display in the client browser.
		/// </summary>
		[DefaultValue( typeof( System.DateTime ), "" )]
		[NotifyParentProperty( true )]
		[ LocalizedDescription("LD_WDG_WCP_P_MinDate" )]
		public System.DateTime MinDate
		{
			get 
			{ 
				// Reads the nested path Layout.MinDate. As with MaxDate, the fallback is
				// DateTime.MinValue.
				object val = this.GetEditorProp(  new string[] { "Layout",  "MinDate" } );
				if ( ! ( val is System.DateTime ) )
					return System.DateTime.MinValue;
				return (System.DateTime)val; 
			}
			set { this.SetEditorProp( value,  new string[] { "Layout",  "MinDate" } ); }
		}

		/// <summary>
		/// Property.  This sets the background color of the calendar element in the client browser.
		/// </summary>
		[Editor("Infragistics.Web.UI.Design.ColorUITypeEditor,Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue( typeof(System.Drawing.Color), "White" )]
		[NotifyParentProperty( true )]
		[ LocalizedDescription("LD_WDG_WCP_P_BackColor" )]
		public System.Drawing.Color BackColor
		{
			get 
			{ 
				// The fallback is White, not Empty, so it agrees with the DefaultValue attribute
				// and with InitializeEditor.
				object val = this.GetEditorProp( new string[] { "Layout", "CalendarStyle", "BackColor" } );
				if ( ! ( val is System.Drawing.Color ) )
					return System.Drawing.Color.White;
				return (System.Drawing.Color)val; 
			}
			set { this.SetEditorProp( value,  new string[] { "Layout", "CalendarStyle", "BackColor" } ); }
		}

		/// <summary>
		/// Property.  This sets the foreground color of the calendar element in the client browser.
		/// </summary>
		[Editor("Infragistics.Web.UI.Design.ColorUITypeEditor,Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue( typeof(System.Drawing.Color), "" )]
		[NotifyParentProperty( true )]
		[ LocalizedDescription("LD_WDG_WCP_P_ForeColor" )]
		public System.Drawing.Color ForeColor
		{
			get 
			{ 
				// Fallbacks in these style getters match their DefaultValue attributes, so unset
				// values are not persisted by the designer.
				object val = this.GetEditorProp( new string[] { "Layout", "CalendarStyle", "ForeColor" } );
				if ( ! ( val is System.Drawing.Color ) )
					return System.Drawing.Color.Empty;
				return (System.Drawing.Color)val; 
			}
			set { this.SetEditorProp( value,  new string[] { "Layout", "CalendarStyle", "ForeColor" } ); }
		}

		/// <summary>
		/// Property.  This sets the border color of the calendar element in the client browser.
		/// </summary>
		[Editor("Infragistics.Web.UI.Design.ColorUITypeEditor,Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue( typeof(System.Drawing.Color), "" )]
		[NotifyParentProperty( true )]
		[ LocalizedDescription("LD_WDG_WCP_P_BorderColor" )]
		public System.Drawing.Color BorderColor
		{
			get 
			{ 
				object val = this.GetEditorProp( new string[] { "Layout", "CalendarStyle", "BorderColor" } );
				if ( ! ( val is System.Drawing.Color ) )
					return System.Drawing.Color.Empty;
				return (System.Drawing.Color)val; 
			}
			set { this.SetEditorProp( value,  new string[] { "Layout", "CalendarStyle", "BorderColor" } ); }
		}

		/// <summary>
		/// Property.  This sets the border width of the calendar element in the client browser.
		/// </summary>
		[DefaultValue( typeof( System.Web.UI.WebControls.Unit ), "" )]
		[NotifyParentProperty( true )]
		[ LocalizedDescription("LD_WDG_WCP_P_BorderWidth" )]
		public System.Web.UI.WebControls.Unit BorderWidth
		{
			get 
			{ 
				// Unit.Empty fallback matches the empty-string default in the attribute.
				object val = this.GetEditorProp( new string[] { "Layout", "CalendarStyle", "BorderWidth" } );
				if ( ! ( val is System.Web.UI.WebControls.Unit ) )
					return System.Web.UI.WebControls.Unit.Empty;
				return (System.Web.UI.WebControls.Unit)val; 
			}
			set { this.SetEditorProp( value,  new string[] { "Layout", "CalendarStyle", "BorderWidth" } ); }
		}

		/// <summary>
		/// Property.  This sets the border style of the calendar element in the client browser.
		/// </summary>
		[DefaultValue( BorderStyle.NotSet )]
		[NotifyParentProperty( true )]
		[ LocalizedDescription("LD_WDG_WCP_P_BorderStyle" )]
		public System.Web.UI.WebControls.BorderStyle BorderStyle
		{
			get 
			{ 
				// NotSet fallback matches DefaultValue(BorderStyle.NotSet).
				object val = this.GetEditorProp( new string[] { "Layout", "CalendarStyle", "BorderStyle" } );
				if ( ! ( val is System.Web.UI.WebControls.BorderStyle ) )
					return System.Web.UI.WebControls.BorderStyle.NotSet;
				return (System.Web.UI.WebControls.BorderStyle)val; 
			}
			set { this.SetEditorProp( value,  new string[] { "Layout", "CalendarStyle", "BorderStyle" } ); }
		}

		/// <summary>
		/// Property.  Sets the font size for the day cell of the calendar in the client browser.
		/// </summary>
		[DefaultValue( typeof( System.Web.UI.WebControls.FontUnit ), "" )]
		[NotifyParentProperty( true )]
		[ LocalizedDescription("LD_WDG_WCP_P_FontSize" )]
		public System.Web.UI.WebControls.FontUnit DayFontSize
		{
			get 
			{ 
				// Day cell font settings all live under Layout.DayStyle.Font on the calendar.
				object val = this.GetEditorProp( new string[] { "Layout", "DayStyle", "Font", "Size" } );
				if ( ! ( val is System.Web.UI.WebControls.FontUnit ) )
				{ 
					return System.Web.UI.WebControls.FontUnit.Empty;
				}
				return (System.Web.UI.WebControls.FontUnit)val; 
			}

			set { this.SetEditorProp( value,  new string[] { "Layout", "DayStyle", "Font", "Size" } ); }
		}

		/// <summary>
		/// Property.  Sets the name of the font that the day cell of the calendar will display in the client browser.
		/// </summary>
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[ LocalizedDescription("LD_WDG_WCP_P_FontName" )]
		public string FontName
		{
			get 
			{ 
				// A missing or non-string value reads as an empty string, never null.
				object val =  this.GetEditorProp( new string[] { "Layout", "DayStyle", "Font", "Name" } );
				if ( ! ( val is string ) )
					return string.Empty;
				return (string)val;
			}
			set { this.SetEditorProp( value,  new string[] { "Layout", "DayStyle", "Font", "Name" } ); }
		}

		/// <summary>
		/// Property.  Indicates whether the font of the day cell of the calendar will display bold in the client browser.
		/// </summary>
		[DefaultValue( false )]
		[NotifyParentProperty( true )]
		[ LocalizedDescription("LD_WDG_WCP_P_FontBold" )]
		public bool FontBold
		{
			get 
			{ 
				// Unset reads false, matching DefaultValue(false).
				object val = this.GetEditorProp( new string[] { "Layout", "DayStyle", "Font", "Bold" } );
				if ( ! ( val is bool ) )
					return false;
				return (bool)val;
			}
			set { this.SetEditorProp( value,  new string[] { "Layout", "DayStyle", "Font", "Bold" } ); }
		}

		/// <summary>
		/// Property.  Boolean value that indicates if the custom-rendered Calendar displays the date cells in italic in the client browser.
		/// </summary>
		[DefaultValue( false )]
		[NotifyParentProperty( true )]
		[ LocalizedDescription("LD_WDG_WCP_P_FontItalic" )]
		public bool FontItalic
		{
			get 
			{ 
				object val = this.GetEditorProp( new string[] { "Layout", "DayStyle", "Font", "Italic" } );
				if ( ! ( val is bool ) )
					return false;
				return (bool)val;
			}
			set { this.SetEditorProp( value,  new string[] { "Layout", "DayStyle", "Font", "Italic" } ); }
		}

		/// <summary>
		/// Property.  Gets or sets the culture information.
		/// </summary>
		[NotifyParentProperty( true )]
		[Editor(typeof(System.Drawing.Design.UITypeEditor), typeof(CultureInfoConverter))]
		[ LocalizedDescription("LD_WDG_WCP_P_Culture" )]
		public System.Globalization.CultureInfo Culture
		{
			get 
			{
				// Returns null when unset, meaning the calendar follows the current thread
				// culture.
				object val = this.GetEditorProp( new string[] { "Layout", "Culture" } );
				if ( ! ( val is System.Globalization.CultureInfo ) )
					return null;
				return (System.Globalization.CultureInfo)val; 
			}
			set 
			{
				// A value equal to the current thread culture is stored as null. The calendar then
				// keeps following whatever culture a later request runs under, instead of being
				// pinned to the culture at design time.
				if ( value != null && value.Equals(System.Threading.Thread.CurrentThread.CurrentCulture) )
					value = null;
				this.SetEditorProp( value, new string[] { "Layout", "Culture" } );
			}
		}

		/// <summary>
		/// Method used internally by serialization routines to identify if the .Culture
		/// should be persisted.
		/// </summary>
		/// <returns>True if the property should be serialzed.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeCulture()
		{
			// Same rule as the setter: null, or the current thread culture, is not serialized.
			System.Globalization.CultureInfo current = this.Culture;
			if ( current == null )
				return false;
			if ( current.Equals(System.Threading.Thread.CurrentThread.CurrentCulture) )
				return false;
			return true;
		}

		/// <summary>
		/// Method used internally by serialization routines to reset the .Culture when
		/// needed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetCulture()
		{
			// Clearing to null restores the follow-thread-culture behavior.
			this.SetEditorProp( null, new string[] { "Layout", "Culture" } );
		}

		/// <summary>
		/// Property.  This property indicates whether to display the default buttons for navigating through months in the Calendar control in the client browser.
		/// </summary>
		[DefaultValue( true )]
		[NotifyParentProperty( true )]
		[ LocalizedDescription("LD_WDG_WCP_P_ShowNextPrevMonth" )]
		public bool ShowNextPrevMonth
		{
			get 
			{ 
				// Navigation, title, drop-down and footer flags all read true when unset, matching
				// their DefaultValue(true).
				object val = this.GetEditorProp( new string[] { "Layout", "ShowNextPrevMonth" } );
				if ( ! ( val is bool ) )
					return true;
				return (bool)val;
			}
			set { this.SetEditorProp( value,  new string[] { "Layout", "ShowNextPrevMonth" } ); }
		}

		/// <summary>
		/// Property.  This property indicates whether to show the Calendar control's title area in the client browser.
		/// </summary>
		[DefaultValue( true )]
		[NotifyParentProperty( true )]
		[ LocalizedDescription("LD_WDG_WCP_P_ShowTitle" )]
		public bool ShowTitle
		{
			get 
			{ 
				object val = this.GetEditorProp( new string[] { "Layout", "ShowTitle" } );
				if ( ! ( val is bool ) )
					return true;
				return (bool)val;
			}
			set { this.SetEditorProp( value,  new string[] { "Layout", "ShowTitle" } ); }
		}

		/// <summary>
		/// Property.  This property indicates whether to display the default drop-down list for Months in the WebCalendar control title bar in the client browser.
		/// </summary>
		[DefaultValue( true )]
		[NotifyParentProperty( true )]
		[ LocalizedDescription("LD_WDG_WCP_P_ShowMonthDropDown" )]
		public bool ShowMonthDropDown
		{
			get 
			{ 
				object val = this.GetEditorProp( new string[] { "Layout", "ShowMonthDropDown" } );
				if ( ! ( val is bool ) )
					return true;
				return (bool)val;
			}
			set { this.SetEditorProp( value,  new string[] { "Layout", "ShowMonthDropDown" } ); }
		}

		/// <summary>
		/// Property.  This property indicates whether to display the default drop-down list for years in the WebCalendar control title bar in the client browser.
		/// </summary>
		[DefaultValue( true )]
		[NotifyParentProperty( true )]
		[ LocalizedDescription("LD_WDG_WCP_P_ShowYearDropDown" )]
		public bool ShowYearDropDown
		{
			get 
			{ 
				object val = this.GetEditorProp( new string[] { "Layout", "ShowYearDropDown" } );
				if ( ! ( val is bool ) )
					return true;
				return (bool)val;
			}
			set { this.SetEditorProp( value,  new string[] { "Layout", "ShowYearDropDown" } ); }
		}

		/// <summary>
		/// Property.  This property indicates whether to show the Calendar control's footer area in the client browser.
		/// </summary>
		[DefaultValue( true )]
		[NotifyParentProperty( true )]
		[ LocalizedDescription("LD_WDG_WCP_P_ShowFooter" )]
		public bool ShowFooter
		{
			get 
			{ 
				object val = this.GetEditorProp( new string[] { "Layout", "ShowFooter" } );
				if ( ! ( val is bool ) )
					return true;
				return (bool)val;
			}
			set { this.SetEditorProp( value,  new string[] { "Layout", "ShowFooter" } ); }
		}

		/// <summary>
		/// Property.  Gets or sets the Width of the Calendar
		/// </summary>
		/// <seealso cref="Height"/>
		[DefaultValue( typeof( System.Web.UI.WebControls.Unit ), "" )]
		[NotifyParentProperty( true )]
		[ LocalizedDescription("LD_WDG_WCP_P_Width" )]
		public Unit Width
		{
			get 
			{ 
				// Width and Height are top-level properties of the editor, not under Layout.
				object val = this.GetEditorProp( "Width" );
				if ( ! ( val is System.Web.UI.WebControls.Unit ) )
					return System.Web.UI.WebControls.Unit.Empty;
				return (Unit)val; 
			}
			set { this.SetEditorProp( value,  "Width" ); }
		}

		/// <summary>
		/// Property.  Gets or sets the Height of the Calendar
		/// </summary>
		/// <seealso cref="Width"/>
		[DefaultValue( typeof( System.Web.UI.WebControls.Unit ), "" )]
		[NotifyParentProperty( true )]
		[ LocalizedDescription("LD_WDG_WCP_P_Height" )]
		public Unit Height
		{
			get 
			{ 
				// Unit.Empty when unset, matching the attribute default.
				object val = this.GetEditorProp( "Height" );
				if ( ! ( val is System.Web.UI.WebControls.Unit ) )
					return System.Web.UI.WebControls.Unit.Empty;
				return (Unit)val; 
			}
			set { this.SetEditorProp( value,  "Height" ); }
		}
		#endregion Properties
	}
	#endregion WebCalendarProvider
}
