using Infragistics.Web.UI;
using System.ComponentModel;
using System.Text;
using Infragistics.Web.UI.EditorControls;

namespace Infragistics.Web.UI.EditorControls
{
	/// <summary>
	/// Represents a collection of CSS classes that impact the look of the Track
	/// </summary>
	public class SliderTrackCssClasses
	{
		/// <summary>
		/// Keys are "CS" plus a digit from 0 to 9; Reset and IsEmpty rebuild them as "CS" + index,
		/// so any new key must keep that form and raise NumberOfProps.
		/// </summary>
		private const string CssClassID = "CS0";
		private const string ValueFillCssClassID = "CS1";
		private const string SecondaryValueFillCssClassID = "CS2";
		private const string MarginCssClassID = "CS3";
		private const string HoverCssClassID = "CS4";
		private const string FocusCssClassID = "CS5";
		private const string DisabledCssClassID = "CS6";
		private const string LeftOrTopEdgeCssClassID = "CS7";
		private const string RightOrBottomEdgeCssClassID = "CS8";
		private const string ValueEdgeCssClassID = "CS9";
		/// <summary>
		/// Must equal the count of CS keys above: with 10, the loops visit "CS0" through "CS9"; a
		/// smaller number would leave the last classes out of Reset and IsEmpty.
		/// </summary>
		private const int NumberOfProps = 10;

		/// <summary>
		/// Every value lives in the owner track; this object holds no state of its own.
		/// </summary>
		private SliderTrack _owner;

		/// <summary>
		/// A null owner is allowed: reads then give an empty string and writes are dropped.
		/// </summary>
		internal SliderTrackCssClasses(SliderTrack owner)
		{
			_owner = owner;
		}

		#region Public properties

		/// <summary>
		/// Gets/sets the CssClass of the Track (outer-most element).
		/// </summary>		
		[System.ComponentModel.NotifyParentProperty(true), DefaultValue("")]
		[LocalizedDescription("LD_SliderTrackCssClasses_P_CssClass")]
		public string CssClass
		{
			get
			{
				return this.GetValue(CssClassID);
			}
			set
			{
				SetValue(CssClassID, value);
			}
		}


		/// <summary>
		/// Gets/sets the CssClassName of the ValueFill
		/// </summary>
		[System.ComponentModel.NotifyParentProperty(true), DefaultValue("")]
		[LocalizedDescription("LD_SliderTrackCssClasses_P_ValueFillCssClass")]
		public string ValueFillCssClass
		{
			get
			{
				return GetValue(ValueFillCssClassID);
			}
			set
			{
				SetValue(ValueFillCssClassID, value);
			}
		}


		/// <summary>
		/// Gets/sets the CssClassName of the SecondaryValueFill
		/// </summary>
		[System.ComponentModel.NotifyParentProperty(true), DefaultValue("")]
		[LocalizedDescription("LD_SliderTrackCssClasses_P_SecondaryValueFillCssClass")]
		public string SecondaryValueFillCssClass
		{
			get
			{
				return GetValue(SecondaryValueFillCssClassID);
			}
			set
			{
				SetValue(SecondaryValueFillCssClassID, value);
			}
		}


		/// <summary>
		/// Gets/sets the CssClass of the part between the thumb and the Track edge when the value is close to the edge.
		/// </summary>
		[System.ComponentModel.NotifyParentProperty(true), DefaultValue("")]
		[LocalizedDescription("LD_SliderTrackCssClasses_P_MarginCssClass")]
		public string MarginCssClass
		{
			get
			{
				return GetValue(MarginCssClassID);
			}
			set
			{
				SetValue(MarginCssClassID, value);
			}
		}


		/// <summary>
		/// Gets/sets the CssClassName when hovering over the slider
		/// </summary>
		[System.ComponentModel.NotifyParentProperty(true), DefaultValue("")]
		[LocalizedDescription("LD_SliderTrackCssClasses_P_HoverCssClass")]
		public string HoverCssClass
		{
			get
			{
				return GetValue(HoverCssClassID);
			}
			set
			{
				SetValue(HoverCssClassID, value);
			}
		}


		/// <summary>
		/// Gets/sets the CssClassName of when the Track has focus
		/// </summary>
		[System.ComponentModel.NotifyParentProperty(true), DefaultValue("")]
		[LocalizedDescription("LD_SliderTrackCssClasses_P_FocusCssClass")]
		public string FocusCssClass
		{
			get
			{
				return GetValue(FocusCssClassID);
			}
			set
			{
				SetValue(FocusCssClassID, value);
			}
		}


		/// <summary>
		/// Gets/sets the CssClass of the Track when the Track is disabled.
		/// </summary>
		[System.ComponentModel.NotifyParentProperty(true), DefaultValue("")]
		[LocalizedDescription("LD_SliderTrackCssClasses_P_DisabledCssClass")]
		public string DisabledCssClass
		{
			get
			{
				return GetValue(DisabledCssClassID);
			}
			set
			{
				SetValue(DisabledCssClassID, value);
			}
		}


		/// <summary>
		/// Gets/sets the CssClass of the Track's left or top edge element
		/// </summary>
		[System.ComponentModel.NotifyParentProperty(true), DefaultValue("")]
		[LocalizedDescription("LD_SliderTrackCssClasses_P_LeftOrTopEdgeCssClass")]
		public string LeftOrTopEdgeCssClass
		{
			get
			{
				return GetValue(LeftOrTopEdgeCssClassID);
			}
			set
			{
				SetValue(LeftOrTopEdgeCssClassID, value);
			}
		}


		/// <summary>
		/// Gets/sets the CssClass of the Track's Value fill element
		/// </summary>
		[System.ComponentModel.NotifyParentProperty(true), DefaultValue("")]
		[LocalizedDescription("LD_SliderTrackCssClasses_P_ValueEdgeCssClass")]
		public string ValueEdgeCssClass
		{
			get
			{
				return GetValue(ValueEdgeCssClassID);
			}
			set
			{
				SetValue(ValueEdgeCssClassID, value);
			}
		}


		/// <summary>
		/// Gets/sets the CssClass of the Track's right or bottom edge element
		/// </summary>
		[System.ComponentModel.NotifyParentProperty(true), DefaultValue("")]
		[LocalizedDescription("LD_SliderTrackCssClasses_P_RightOrBottomEdgeCssClass")]
		public string RightOrBottomEdgeCssClass
		{
			get
			{
				return GetValue(RightOrBottomEdgeCssClassID);
			}
			set
			{
				SetValue(RightOrBottomEdgeCssClassID, value);
			}
		}
		#endregion Public properties

		#region Internal/Private

		/// <summary>
		/// Forwards to the owner's sub-value store, or returns an empty string when there is no
		/// owner, so callers can take Length without a null check.
		/// </summary>
		internal string GetValue(string id)
		{
			if (_owner != null)
			{
				return _owner.GetSubValue(id);
			}
			return string.Empty;
		}

		/// <summary>
		/// With no owner the value is silently discarded.
		/// </summary>
		internal void SetValue(string id, string val)
		{
			if (_owner != null)
			{
				_owner.SetSubValue(id, val);
			}
		}
		#endregion Internal/Private

		#region Public Methods

		/// <summary>
		/// Reset the CSS classes to their original state.
		/// </summary>
		public void Reset()
		{
			// Nothing to clear when there is no owner or the owner cannot hold data.
			if (_owner == null || !_owner.IsDataPossible)
			{
				return;
			}

			// Walks every key "CS0" to "CS9" by number, matching the constant names above.
			for (int c = 0; c < NumberOfProps; c++)
			{
				// Only non-empty entries are written, so keys that are already blank are left
				// untouched in the owner.
				if (GetValue("CS" + c).Length > 0)
				{
					SetValue("CS" + c, string.Empty);
				}
			}
		}

		/// <summary>
		/// Indicates whether the object has any data stored.
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[System.ComponentModel.Browsable(false)]
		internal bool IsEmpty
		{
			get
			{
				// Without an owner, or when the owner cannot hold data, the object counts as
				// empty.
				if (_owner == null || !_owner.IsDataPossible)
				{
					return true;
				}

				// Empty means every one of the NumberOfProps classes has zero length.
				for (int c = 0; c < NumberOfProps; c++)
				{
					if (GetValue("CS" + c).Length > 0)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Returns the string that represents this object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// An empty object shows as a blank string, for example in a property grid.
			if (IsEmpty)
			{
				return string.Empty;
			}
			string text = SR.GetString("LD_HasData");
			// Falls back to a fixed text when the localized resource is missing or blank.
			if (!string.IsNullOrEmpty(text))
			{
				return text;
			}
			return "(Has Data)";
		}

		#endregion Public Methods
	}
}
