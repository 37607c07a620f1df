using System;
using System.Drawing.Design;
using System.Globalization;
using System.Resources;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;
using System.Security.Permissions;
using System.Web;
using System.Web.Caching;
using System.Web.Configuration;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Infragistics.WebUI.WebDataInput
{    	
	#region SpinButtons

	/// <summary>
	/// A collection of properties that pertain to the SpinButtons of a WebTextEdit control.
	/// </summary>
	public class SpinButtons : IStateManager
    {
        /// <summary>
        /// Short keys keep the serialized view state small. Renaming a key makes previously saved
        /// state load under the old name and be ignored, and reusing a letter makes two properties
        /// share one slot.
        /// </summary>
        private const string LowerButtonImageUrlID = "A";
        private const string LowerButtonHoverImageUrlID = "B";
        private const string LowerButtonPressedImageUrlID = "C";
        private const string LowerButtonDisabledImageUrlID = "D";
        private const string UpperButtonImageUrlID = "E";
        private const string UpperButtonHoverImageUrlID = "F";
        private const string UpperButtonPressedImageUrlID = "G";
        private const string UpperButtonDisabledImageUrlID = "H";
        private const string DefaultTriangleImagesID = "K";
        private const string DisplayID = "L";
        private const string WidthID = "M";
        private const string DeltaID = "N";
        private const string SpinOnArrowKeysID = "O";
        private const string DelayID = "P";
        private const string SpeedUpRateID = "R";
        private const string SpinOnReadOnlyID = "S";
        private const string LowerButtonTooltipID = "T";
        private const string UpperButtonTooltipID = "U";
        private const string SpinOnlyOneFieldID = "W";
        private const string EnsureFocusID = "X";
        /// <summary>
        /// This value is the DefaultValue attribute of Delay, the getter's fallback and the HasData
        /// baseline. Sharing one constant keeps those three in agreement.
        /// </summary>
        private const int DefDelay = 200;

        private WebTextEdit owner;
        private bool isTrackingViewState;
        private StateBag viewState;

		/// <summary>
		/// When trackViewState is true, tracking starts before any property is set, so every later
		/// assignment is recorded as dirty and saved.
		/// </summary>
		internal SpinButtons( WebTextEdit owner, bool trackViewState )
		{
			this.owner = owner;
			if ( trackViewState )
				((IStateManager)this).TrackViewState();
		}      

		#region Owner
		[ Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ) ]
		private WebTextEdit Owner
		{
			get
			{
				return this.owner;
			}
		}
		#endregion //Owner

		#region Public Properties

		#region LowerButtonImageUrl
		/// <summary>
		/// Returns or sets the URL of the background image associated with the lower spin button.
		/// </summary>		
		/// <remarks>
		///     <p class="body">
		///         Special attention should be paid to the relativity of the specified url, because the
		///         url may be relative to the control
		///         or to the page. For more information please see
		///         the <b>Standard User Guidelines (Urls)</b>.
		///     </p>
		/// </remarks>
		[LocalizedDescription("LD_SpinButtons_LowerButtonImageUrl")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[UrlProperty]
		[ Editor("Infragistics.WebUI.Design.FilePathUIEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor)) ]
		public	string LowerButtonImageUrl
		{
			get
			{
				object o = this.ViewState[LowerButtonImageUrlID];
				// A stored non-string value or an empty string both read back as String.Empty, so
				// callers never see null.
				return ( o is string ) && ( ((string)o).Length > 0 ) ? (string)o : String.Empty;
			}
			set
			{
				this.ViewState[LowerButtonImageUrlID] = value;
			}
		}
		#endregion //LowerButtonImageUrl
		#region LowerButtonHoverImageUrl
		/// <summary>
		/// Gets/Sets the hover image url of the down spinner.
		/// </summary>
		/// <remarks>
		///     <p class="body">
		///         Special attention should be paid to the relativity of the specified url, because the
		///         url may be relative to the control
		///         or to the page. For more information please see
		///         the <b>Standard User Guidelines (Urls)</b>.
		///     </p>
		/// </remarks>
		[LocalizedDescription("LD_SpinButtons_LowerButtonHoverImageUrl")]
		[DefaultValue("")]		
		[NotifyParentProperty(true)]
		[UrlProperty]
		[ Editor("Infragistics.WebUI.Design.FilePathUIEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor)) ]
		public	string LowerButtonHoverImageUrl
		{
			get
			{
				object o = this.ViewState[LowerButtonHoverImageUrlID];
				return ( o is string ) && ( ((string)o).Length > 0 ) ? (string)o : String.Empty;
			}
			set
			{
				this.ViewState[LowerButtonHoverImageUrlID] = value;
			}
		}
		#endregion //LowerButtonHoverImageUrl
		#region LowerButtonPressedImageUrl
		/// <summary>
		/// Gets/Sets the pressed image url of the down spinner.
		/// </summary>
		/// <remarks>
		///     <p class="body">
		///         Special attention should be paid to the relativity of the specified url, because the
		///         url may be relative to the control
		///         or to the page. For more information please see
		///         the <b>Standard User Guidelines (Urls)</b>.
		///     </p>
		/// </remarks>
		[LocalizedDescription("LD_SpinButtons_LowerButtonPressedImageUrl")]
		[DefaultValue("")]		
		[NotifyParentProperty(true)]		
		[UrlProperty]
		[ Editor("Infragistics.WebUI.Design.FilePathUIEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor)) ]
        public	string LowerButtonPressedImageUrl
		{
			get
			{
				object o = this.ViewState[LowerButtonPressedImageUrlID];
				return ( o is string ) && ( ((string)o).Length > 0 ) ? (string)o : String.Empty;
			}
			set
			{
				this.ViewState[LowerButtonPressedImageUrlID] = value;
			}
		}
		#endregion //LowerButtonPressedImageUrl
		#region LowerButtonDisabledImageUrl
		/// <summary>
		/// Gets/Sets the disabled image url of the down spinner.
		/// </summary>
		/// <remarks>
		///     <p class="body">
		///         Special attention should be paid to the relativity of the specified url, because the
		///         url may be relative to the control
		///         or to the page. For more information please see
		///         the <b>Standard User Guidelines (Urls)</b>.
		///     </p>
		/// </remarks>
		[LocalizedDescription("LD_SpinButtons_LowerButtonDisabledImageUrl")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]		
		[UrlProperty]
		[ Editor("Infragistics.WebUI.Design.FilePathUIEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor)) ]
		public	string LowerButtonDisabledImageUrl
		{
			get
			{
				object o = this.ViewState[LowerButtonDisabledImageUrlID];
				return ( o is string ) && ( ((string)o).Length > 0 ) ? (string)o : String.Empty;
			}
			set
			{
				this.ViewState[LowerButtonDisabledImageUrlID] = value;
			}
		}
		#endregion //LowerButtonDisabledImageUrl
		#region UpperButtonImageUrl
		/// <summary>
		/// Gets/Sets the up spinner image url.
		/// </summary>
		/// <remarks>
		///     <p class="body">
		///         Special attention should be paid to the relativity of the specified url, because the
		///         url may be relative to the control
		///         or to the page. For more information please see
		///         the <b>Standard User Guidelines (Urls)</b>.
		///     </p>
		/// </remarks>
		[LocalizedDescription("LD_SpinButtons_UpperButtonImageUrl")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]		
		[UrlProperty]
		[ Editor("Infragistics.WebUI.Design.FilePathUIEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor)) ]
		public	string UpperButtonImageUrl
		{
			get
			{
				object o = this.ViewState[UpperButtonImageUrlID];
				return ( o is string ) && ( ((string)o).Length > 0 ) ? (string)o : String.Empty;
			}
			set
			{
				this.ViewState[UpperButtonImageUrlID] = value;
			}
		}
		#endregion //UpperButtonImageUrl
		#region UpperButtonHoverImageUrl
		/// <summary>
		/// Gets/Sets the hover image url of the up spinner.
		/// </summary>		
		/// <remarks>
		///     <p class="body">
		///         Special attention should be paid to the relativity of the specified url, because the
		///         url may be relative to the control
		///         or to the page. For more information please see
		///         the <b>Standard User Guidelines (Urls)</b>.
		///     </p>
		/// </remarks>
		[LocalizedDescription("LD_SpinButtons_UpperButtonHoverImageUrl")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]		
		[UrlProperty]		
		[ Editor("Infragistics.WebUI.Design.FilePathUIEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor)) ]
		public	string UpperButtonHoverImageUrl
		{
			get
			{
				object o = this.ViewState[UpperButtonHoverImageUrlID];
				return ( o is string ) && ( ((string)o).Length > 0 ) ? (string)o : String.Empty;
			}
			set
			{
				this.ViewState[UpperButtonHoverImageUrlID] = value;
			}
		}
		#endregion //UpperButtonHoverImageUrl
		#region UpperButtonPressedImageUrl
		/// <summary>
		/// Gets/Sets the pressed image url of the up spinner.
		/// </summary>
		/// <remarks>
		///     <p class="body">
		///         Special attention should be paid to the relativity of the specified url, because the
		///         url may be relative to the control
		///         or to the page. For more information please see
		///         the <b>Standard User Guidelines (Urls)</b>.
		///     </p>
		/// </remarks>
		[LocalizedDescription("LD_SpinButtons_UpperButtonPressedImageUrl")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]		
		[UrlProperty]
		[ Editor("Infragistics.WebUI.Design.FilePathUIEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor)) ]
		public	string UpperButtonPressedImageUrl
		{
			get
			{
				object o = this.ViewState[UpperButtonPressedImageUrlID];
				return ( o is string ) && ( ((string)o).Length > 0 ) ? (string)o : String.Empty;
			}
			set
			{
				this.ViewState[UpperButtonPressedImageUrlID] = value;
			}
		}
		#endregion //UpperButtonPressedImageUrl
		#region UpperButtonDisabledImageUrl
		/// <summary>
		/// Gets/Sets the disabled image url of the up spinner.
		/// </summary>
		/// <remarks>
		///     <p class="body">
		///         Special attention should be paid to the relativity of the specified url, because the
		///         url may be relative to the control
		///         or to the page. For more information please see
		///         the <b>Standard User Guidelines (Urls)</b>.
		///     </p>
		/// </remarks>
		[LocalizedDescription("LD_SpinButtons_UpperButtonDisabledImageUrl")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]		
		[UrlProperty]
		[ Editor("Infragistics.WebUI.Design.FilePathUIEditor, Pelvalio.WebUI.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor)) ]
		public	string UpperButtonDisabledImageUrl
		{
			get
			{
				object o = this.ViewState[UpperButtonDisabledImageUrlID];
				return ( o is string ) && ( ((string)o).Length > 0 ) ? (string)o : String.Empty;
			}
			set
			{
				this.ViewState[UpperButtonDisabledImageUrlID] = value;
			}
		}
		#endregion //UpperButtonDisabledImageUrl
		#region LowerButtonTooltip
		/// <summary>
		/// Returns or sets the tooltip for the lower spin button.
		/// </summary>		
		[LocalizedDescription("LD_SpinButtons_LowerButtonTooltip")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public	string LowerButtonTooltip
		{
			get
			{
				object o = this.ViewState[LowerButtonTooltipID];
				return ( o is string ) && ( ((string)o).Length > 0 ) ? (string)o : String.Empty;
			}
			set
			{
				this.ViewState[LowerButtonTooltipID] = value;
			}
		}
		#endregion //LowerButtonTooltip
		#region UpperButtonTooltip
		/// <summary>
		/// Returns or sets the tooltip for the upper spin button.
		/// </summary>		
		[LocalizedDescription("LD_SpinButtons_UpperButtonTooltip")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public	string UpperButtonTooltip
		{
			get
			{
				object o = this.ViewState[UpperButtonTooltipID];
				return ( o is string ) && ( ((string)o).Length > 0 ) ? (string)o : String.Empty;
			}
			set
			{
				this.ViewState[UpperButtonTooltipID] = value;
			}
		}
		#endregion //UpperButtonTooltip
		#region DefaultTriangleImages
		/// <summary>
		/// Gets or sets how the up/down triangle images of the spinners will be rendered.
		/// </summary>
		[LocalizedDescription("LD_SpinButtons_DefaultTriangleImages")]
		[DefaultValue(Infragistics.WebUI.WebDataInput.DefaultTriangleImages.Normal)]
		[NotifyParentProperty(true)]
		public DefaultTriangleImages DefaultTriangleImages
		{
			get
			{
				object val = this.ViewState[ DefaultTriangleImagesID ];
				return ( val is DefaultTriangleImages ) ? (DefaultTriangleImages)val : DefaultTriangleImages.Normal;
			}
			set
			{
				this.ViewState[ DefaultTriangleImagesID ] = value;
			}
		}
		#endregion //DefaultTriangleImages
		#region Display
		/// <summary>
		/// Gets or sets how the spin buttons are displayed.
		/// </summary>
		[LocalizedDescription("LD_SpinButtons_Display")]
		[DefaultValue(ButtonDisplay.None)]
		[NotifyParentProperty(true)]
		public ButtonDisplay Display
		{
			get
			{
				object val = this.ViewState[ DisplayID ];
				return ( val is ButtonDisplay ) ? (ButtonDisplay)val : ButtonDisplay.None;
			}
			set
			{
				this.ViewState[ DisplayID ] = value;
			}
		}
		#endregion //Display
		#region Delay
		/// <summary>
		/// Gets or sets the speed at which spinning occurs when using optional spin buttons on a WebTextEdit control.
		/// </summary>
		/// <remarks>
		/// <p class="body">If Spin Buttons are shown on the control and the spin buttons are pressed for an extended time, 
		/// the spinning goes faster and faster. This property sets the initial speed of the spinning when using Spin Buttons and 
		/// is relative to the <b>SpeedUpRate</b>. The higher the Delay value, the slower the spinning operation during the first few seconds.</p> 
		/// </remarks>
		[LocalizedDescription("LD_SpinButtons_Delay")]
		[DefaultValue(DefDelay)]
		[NotifyParentProperty(true)]
		public int Delay
		{
			get
			{
				object val = this.ViewState[ DelayID ];
				return ( val is int ) ? (int)val : DefDelay;
			}
			set
			{
				this.ViewState[ DelayID ] = value;
			}
		}
		#endregion //Delay
		#region Delta
		/// <summary>
		/// Gets or sets the delta that will be used when the spin buttons are clicked or the Up or Down Arrows are pressed.
		/// </summary>
		/// <remarks>
		/// <p class="body">The value for the <b>Delta</b> property depends on the data type that is currently specified for the control. 
		/// For example, with a text edit date masked control the delta is the difference in days that the control changes when increasing 
		/// or decreasing and, for the time field, delta is seconds. For performance reasons, edit fields which accept numbers, such as floating 
		/// point, integer fields,  do not support floating point deltas.</p>
		/// <p class="body">Deltas that are greater than what can be stored in the intrinsic data type are changed automatically by the control to 
		/// handle the overflow exception.  If the data type is, for example, an unsigned byte,  and a delta exceeds 255, the  
		/// delta value is then set to the value of (delta MOD 255). For signed bytes, the range is -127 to +127 - this range also applies 
		/// to the unsigned bytes.</p>
		/// <p class="body">Note that this property has no effect on the numeric masked edit fields, such as  Floating Point and 
		/// Integer (Signed or Unsigned). To change the current numeric value with spinning behavior, use the extensible increment and 
		/// decrement functions provided in the client side API.</p> 
		/// </remarks>
		[LocalizedDescription("LD_SpinButtons_Delta")]
		[DefaultValue(1d)]		
		[NotifyParentProperty(true)]
		public double Delta
		{
			get
			{
				object val = this.ViewState[ DeltaID ];
				return ( val is double ) ? (double)val : 1;
			}
			set
			{
				this.ViewState[ DeltaID ] = value;
			}
		}
		#endregion //Delta
		#region SpeedUpRate
		/// <summary>
		/// Gets or sets the acceleration at which the spinning speeds up with lengthy button clicks on an UltraWebEdit control.
		/// </summary>
		/// <remarks>
		/// <p class="body">If Spin Buttons are shown on the control and the spin buttons are pressed for an extended time,
		/// the spinning goes faster and faster. This property sets how fast spinning speeds up and is relative to the <b>Delay</b>. 
		/// A large value gives a large boost that builds up quickly, with a small change from one movement to the next.
		/// A value of zero will not increase the spinning rate at all.</p> 
		/// </remarks>
		[DefaultValue(3)]
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_SpinButtons_SpeedUpRate")]
		public int SpeedUpRate
		{
			get
			{
				object val = this.ViewState[ SpeedUpRateID ];
				return ( val is int ) ? (int)val : 3;
			}
			set
			{
				// Out-of-range values are clamped rather than rejected, so SpeedUpRate always lies
				// between -3 and 6. For example, setting 10 stores 6 and setting -8 stores -3.
				// Because the getter's fallback of 3 is inside this range, the value it reports
				// always stays within it.
				if ( value < -3 )
					value = -3;
				if ( value > 6 )
					value = 6;
				this.ViewState[ SpeedUpRateID ] = value;
			}
		}
		#endregion //SpeedUpRate
		#region SpinOnArrowKeys
		/// <summary>
		/// Gets or sets whether to increment or decrement the control when the Up/Down Arrow keys are pressed.
		/// </summary>
		/// <remarks>
		/// <p class="body">If the user is using a drop down list style combo (<b>Style</b> = <b>DropDownList</b>) with this field on a page that also has other controls in it, 
		/// then you will want to disable the Arrow keys by setting this property to false. In this case pressing the Up/Down Arrow keys will cause the combo
		/// to open a drop down list of the items in the combo.</p>
		/// </remarks>
		[LocalizedDescription("LD_SpinButtons_SpinOnArrowKeys")]
		[DefaultValue(true)]
		[NotifyParentProperty(true)]
		public bool SpinOnArrowKeys
		{
			get
			{
				object val = this.ViewState[ SpinOnArrowKeysID ];
				return ( val is bool ) ? (bool)val : true;
			}
			set
			{
				this.ViewState[ SpinOnArrowKeysID ] = value;
			}
		}
		#endregion //SpinOnArrowKeys
		#region SpinOnReadOnly
		/// <summary>
		/// Determines if the control should spin on readonly fields.
		/// </summary>
		/// <remarks>
		/// <p class="body">If a <b>WebTextEdit</b> control is not editable, the <b>SpinOnReadOnly</b> property determines 
		/// whether or not pressing a spin button will cause the field to spin. 
		/// This property only applies to <b>WebTextEdit</b> controls that are not to be editable. That is, the <b>ReadOnly</b> property is true.</p>
		/// </remarks>
		[LocalizedDescription("LD_SpinButtons_SpinOnReadOnly")]
		[DefaultValue(false)]
		[NotifyParentProperty(true)]
		public bool SpinOnReadOnly
		{
			get
			{
				object val = this.ViewState[ SpinOnReadOnlyID ];
				return ( val is bool ) ? (bool)val : false;
			}
			set
			{
				this.ViewState[ SpinOnReadOnlyID ] = value;
			}
		}
		#endregion //SpinOnReadOnly
		#region SpinOnlyOneField
		/// <summary>
		/// Gets or sets if the spin buttons spin through the entire display field or just the field being edited.
		/// </summary>
		/// <remarks>
		/// <p class="body">When using date or time masked edit fields and formatting all or part of the display string, 
		/// setting this property to true allows the use of the spin buttons to move between the sections of the display string and spin the contents 
		/// of the current section. When <b>SpinOnlyOneField</b> is set to false, the spin buttons would not spin the hours, minutes, or seconds of 
		/// the time field when the field's Format is set to hide them.</p>
		/// </remarks>
		[LocalizedDescription("LD_SpinButtons_SpinOnlyOneField")]
		[DefaultValue(false)]
		[NotifyParentProperty(true)]
		public bool SpinOnlyOneField
		{
			get
			{
				object val = this.ViewState[ SpinOnlyOneFieldID ];
				return ( val is bool ) ? (bool)val : false;
			}
			set
			{
				this.ViewState[ SpinOnlyOneFieldID ] = value;
			}
		}
		#endregion //SpinOnlyOneField
		#region EnsureFocus
		/// <summary>
		/// Gets/Sets whether to restore focus to the text field after the spin buttons are clicked.  Default is false.
		/// </summary>
		/// <remarks>
		///<p class="body">If the SpinButtons are enabled on the WebTextEdit control and EnsureFocus is true, when the user clicks a SpinButton the focus returns back
		/// to the main text editing field of the WebTextEdit control.  This allows the user to continue typing 
		/// without having to click the mouse in the text field again.</p>
		/// </remarks>
		[LocalizedDescription("LD_SpinButtons_EnsureFocus")]
		[DefaultValue(false)]
		[NotifyParentProperty(true)]
		public bool EnsureFocus
		{
			get
			{
				object val = this.ViewState[ EnsureFocusID ];
				return ( val is bool ) ? (bool)val : false;
			}
			set
			{
				this.ViewState[ EnsureFocusID ] = value;
			}
		}
		#endregion //EnsureFocus
		#region Width
		/// <summary>
		/// Gets or sets the width for the SpinButtons of the WebTextEdit control.
		/// </summary>
		[LocalizedDescription("LD_SpinButtons_Width")]
		[DefaultValue( typeof(System.Web.UI.WebControls.Unit), "" )]
		[NotifyParentProperty(true)]
		public System.Web.UI.WebControls.Unit Width
		{
			get
			{
				object val = this.ViewState[ WidthID ];
				return ( val is System.Web.UI.WebControls.Unit ) ? (System.Web.UI.WebControls.Unit)val : System.Web.UI.WebControls.Unit.Empty;
			}
			set
			{				
				this.ViewState[ WidthID ] = value;
			}
		}
		#endregion //Width
		
		#endregion //Public Properties

		#region Base Overrides

		/// <summary>
		/// Returns the string representation of this instance.
		/// </summary>
		/// <returns>The string representation of this instance.</returns>
		public override string ToString()
		{
			// The designer shows this text as the collapsed summary of the SpinButtons property,
			// which is just the Display mode, for example "None".
			String s = this.Display.ToString();
			return s;
		}
		#endregion // Base Overrides

		#region Internals

		#region HasData
		/// <summary>
		/// Reports whether any property differs from its default, so the caller can tell whether
		/// this instance carries anything worth emitting or persisting. Every property reads
		/// through ViewState, so calling this creates the StateBag when it does not yet exist.
		/// </summary>
		internal bool HasData()
		{
			// The URL and tooltip getters turn null, a missing key and an empty string into
			// String.Empty. So Length is never called on null here, and a value explicitly set to
			// "" counts as no data.
			if ( LowerButtonImageUrl.Length > 0 )
				return true;
			if ( LowerButtonHoverImageUrl.Length > 0 )
				return true;
			if ( LowerButtonPressedImageUrl.Length > 0 )
				return true;
			if ( LowerButtonDisabledImageUrl.Length > 0 )
				return true;

			if ( UpperButtonImageUrl.Length > 0 )
				return true;
			if ( UpperButtonHoverImageUrl.Length > 0 )
				return true;
			if ( UpperButtonPressedImageUrl.Length > 0 )
				return true;
			if ( UpperButtonDisabledImageUrl.Length > 0 )
				return true;

			if ( UpperButtonTooltip.Length > 0 )
				return true;
			if ( LowerButtonTooltip.Length > 0 )
				return true;
			// HasData compares each property against the same defaults that its getter falls back
			// to (200, 1, 3, true, false, Empty, Normal, None). Changing a getter's default
			// without changing it here makes HasData report data for an instance that was never
			// set.
			if ( this.Delay != DefDelay )
				return true;
			// This is an exact floating-point comparison. Any stored Delta other than exactly 1.0,
			// such as 1.0000001, counts as data.
			if ( this.Delta != 1 )
				return true;
			if ( this.SpeedUpRate != 3 )
				return true;
			if ( !this.SpinOnArrowKeys )
				return true;
			if ( this.SpinOnReadOnly )
				return true;
			if ( this.SpinOnlyOneField )
				return true;
			if ( this.EnsureFocus )
				return true;
			if ( !this.Width.IsEmpty )
				return true;
			if ( this.DefaultTriangleImages != DefaultTriangleImages.Normal )
				return true;
			if ( this.Display != ButtonDisplay.None )
				return true;
			return false;
		} 
		#endregion //HasData

		#endregion //Internals
		
		#region State Management

		/// <summary>
		/// Clears all values stored in the ViewState of this instance.
		/// </summary>
		public void Reset()
		{
			// Nothing has been stored yet, so there is nothing to clear. Returning early also
			// avoids creating a StateBag only to empty it.
			if (null == viewState)
				// if viewstate hasn't been initialized, do nothing
				return;

			// After clearing, every getter falls back to its default, so HasData returns false.
			viewState.Clear();
		}

		#region ViewState
		/// <summary>
		/// Gets the state bag that holds the property values of this instance.
		/// </summary>
		[ Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ) ]
		internal StateBag ViewState
		{
			get
			{
				// The StateBag is created lazily, on first access. If the owner has already called
				// TrackViewState, the new bag must start tracking at once; otherwise values set
				// before the next save would not be marked dirty and would be dropped from saved
				// view state.
				if ( this.viewState == null )
				{
					// Passing false makes key lookups case-sensitive. The one-letter keys above
					// are therefore distinct only by exact case, and they must stay unique and
					// stable because saved state is keyed by them across postbacks.
					viewState = new StateBag(false);
					if ( this.isTrackingViewState )
						((IStateManager)viewState).TrackViewState();
				}
				return this.viewState;
			}
		} 
		#endregion //ViewState

		#region IStateManager members
		bool IStateManager.IsTrackingViewState
		{
			get
			{
				return this.isTrackingViewState;
			}
		}
		/// <summary>
		/// A null saved state leaves the current values untouched. A non-null one goes through the
		/// ViewState property, which creates the bag on demand so the loaded values have somewhere
		/// to land.
		/// </summary>
		void IStateManager.LoadViewState(object savedState)
		{
			if (savedState != null)
				((IStateManager)this.ViewState).LoadViewState(savedState);
		}
		/// <summary>
		/// This reads the field rather than the property, so saving never creates a bag. Returning
		/// null when nothing was ever set keeps the page's view state free of an empty entry.
		/// </summary>
		object IStateManager.SaveViewState()
		{
			if (this.viewState != null)
				return ((IStateManager)this.viewState).SaveViewState();

			return null;
		}

		/// <summary>
		/// The flag is kept even when no bag exists yet, so the lazily created bag can pick it up
		/// later. An existing bag is switched to tracking immediately.
		/// </summary>
		void IStateManager.TrackViewState()
		{
			this.isTrackingViewState = true;
			if (this.viewState != null)
				((IStateManager)this.viewState).TrackViewState();
		}
		#endregion //IStateManager members

		#endregion //State Management
	} 
	#endregion //SpinButtons
}

namespace Infragistics.WebUI.WebDataInput
{	
	internal sealed class SR
	{		
        private static SR loader = null;		
		private ResourceManager resources;

		private SR() 
		{ 
			// Resources are looked up under the "Infragistics.WebUI.WebDataInput.Strings" base
			// name in this assembly. Renaming that resource file breaks every lookup made through
			// SR.
			resources = new ResourceManager("Infragistics.WebUI.WebDataInput.Strings", this.GetType().Assembly);			
		}

		/// <summary>
		/// Double-checked locking creates a single SR per AppDomain on first use. The inner null
		/// check stops two threads that both passed the outer check from each building a
		/// ResourceManager.
		/// </summary>
		private static SR GetLoader()
		{
			if (loader == null) 
			{ 
				lock (typeof(SR)) 
				{ 
					if (loader == null) 
					{ 
						loader = new SR(); 
					} 
				} 
			} 
			return loader; 
		}

		public static string GetString(string name) 
		{ 
			return SR.GetString((CultureInfo)null, name); 
		}

		public static string GetString(string name, params object[] args) 
		{ 
			return SR.GetString((CultureInfo)null, name, args); 
		}

		public static string GetString(CultureInfo culture, string name)
		{
			// The cast to object[] sends this call to the params overload with args set to null,
			// which skips string.Format.
			return SR.GetString(culture, name, (object[])null); 
		}

		/// <summary>
		/// A null culture lets ResourceManager use the current UI culture. If the name is missing,
		/// res is null. Formatting happens only when arguments are supplied, so a resource text
		/// containing braces is returned as-is by the argument-free overloads.
		/// </summary>
		public static string GetString(CultureInfo culture, string name, params object[] args) 
		{ 
			SR sys = SR.GetLoader();				
			if (sys == null) 
				return null; 
			string res = sys.resources.GetString(name, culture); 
			if (args != null && args.Length > 0)
				res = string.Format(res, args);

			return res;
		}
	}

	/// <summary>
	/// Implements an attribute that allows localization of the <b>Category</b>.
	/// </summary>
	[AttributeUsage( AttributeTargets.All, AllowMultiple = false )]
	internal sealed class LocalizedCategoryAttribute : CategoryAttribute
	{
		#region Constructor
		public LocalizedCategoryAttribute( string category )
		: base( category )
		{
		}
		#endregion // Constructor

		#region Base Class Overrides

        /// <summary>
        /// The base class calls this once to translate the key passed to the constructor into the
        /// displayed category name.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            string result = SR.GetString(value);
            return result;
        }


		#endregion  // Base Class Overrides

	}

	/// <summary>
	/// Attribute that allows the <b>Description</b> that is displayed in the Property Browser 
	/// to be localized.
	/// </summary>
	[AttributeUsage( AttributeTargets.All, AllowMultiple = false )]
	internal sealed class LocalizedDescriptionAttribute : DescriptionAttribute
	{
		#region Constructor
		public LocalizedDescriptionAttribute( string description )
		: base( description )
		{
		}
		#endregion // Constructor

		#region Base Class Overrides
		public override string Description
		{
			get
			{
				// The resource lookup runs once per attribute instance. After that,
				// DescriptionValue holds the localized text instead of the key, so a second lookup
				// would be wrong as well as wasted. The flag is set before the lookup, so if the
				// lookup throws, the key is still treated as loaded and the raw key is shown from
				// then on.
				if( !loaded )
				{
					loaded = true;
					string str = SR.GetString(DescriptionValue);
					DescriptionValue = str;
				}
				return base.Description;
			}
		}
		#endregion  // Base Class Overrides

		#region Private Members
        private bool loaded = false;
		#endregion // Private Members
	}
}
