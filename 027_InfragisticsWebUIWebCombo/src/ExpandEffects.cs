using System;
using System.Web;
using System.ComponentModel;
using System.Drawing;

namespace Infragistics.WebUI.WebCombo
{
	/// <summary>
	/// This class encapusaltes the ExpandEffects infromation withing thr dropdown. It defines the animation
	/// parameters, opacity and shadows for the drop down
	/// </summary>
	public class ExpandEffects : System.Web.UI.IStateManager
	{
		/// <summary>
		/// Kept separately because TrackViewState can be called before the StateBag exists; the
		/// ViewState getter uses it to start tracking the bag when it is first made.
		/// </summary>
		private bool	_isTrackingViewState = false;
		private System.Web.UI.StateBag _viewState = null;

		/// <summary>
		/// Cosntructor for the ExpandEffects class.
		/// </summary>
		public ExpandEffects()
		{
		}

		/// <summary>
		/// The effect type that will be supplied to the IE filterwish animation. The default is NotSet
		/// </summary>
		[LocalizedDescription("LD_ExpandEffects_P_Type")]
		[NotifyParentProperty(true)]
		[DefaultValue(ExpandEffectType.NotSet)]
		public ExpandEffectType Type 
		{
			get
			{
				// A missing key means the value was never set, so the default is returned and
				// nothing is stored; unset values therefore never reach the saved view state.
				object o = ViewState["Type"];
				if ( o == null )
					return ExpandEffectType.NotSet;
				return (ExpandEffectType) o;
			}
			set
			{
				ViewState["Type"] = value;
			}
		}

		/// <summary>
		/// Defines how long the expand will take. Value in miliseconds. The default is 300.
		/// </summary>
		[LocalizedDescription("LD_ExpandEffects_P_Duration")]
		[NotifyParentProperty(true)]
		[DefaultValue(300)]
		public int Duration 
		{
			get
			{
				// The same rule applies: an absent entry gives 300 ms, and only an explicit set
				// stores a value.
				object o = ViewState["Duration"];
				if ( o == null )
					return 300;
				return (int) o;
			}
			set
			{
				ViewState["Duration"] = value;
			}
		}

		/// <summary>
		/// Specifies the opacity of the dropdown. The allowed range is from 0 to 100 percentage.
		/// </summary>
		[LocalizedDescription("LD_ExpandEffects_P_Opacity")]
		[NotifyParentProperty(true)]
		[DefaultValue(100)]
		public int Opacity
		{
			get
			{
				// The 0 to 100 range is not checked here, so any int set is stored and returned
				// unchanged.
				object o = ViewState["Opacity"];
				if ( o == null )
					return 100;
				return (int) o;
			}
			set
			{
				ViewState["Opacity"] = value;
			}
		}

		/// <summary>
		/// Defines the drop shadow color. The default is "LightGray". For achieving the shadow effect, both the ShadowColor and the ShadowWidth
		/// properties must be defined.
		/// </summary>
		[LocalizedDescription("LD_ExpandEffects_P_ShadowColor")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public Color ShadowColor
		{
			get
			{
				// An unset color reads back as LightGray without writing it, so the saved state
				// stays empty until a value is assigned.
				object o = ViewState["ShadowColor"];
				if ( o == null )
					return Color.LightGray;
				return (Color) o;
			}
			set
			{
				ViewState["ShadowColor"] = value;
			}
		}

		/// <summary>
		/// Defines the width of the shadow in pixels. The default is 0. For achieving the shadow effect, both the ShadowColor and the ShadowWidth
		/// properties must be defined.
		/// </summary>
		[LocalizedDescription("LD_ExpandEffects_P_ShadowWidth")]
		[NotifyParentProperty(true)]
		[DefaultValue(0)]
		public int ShadowWidth
		{
			get
			{
				// An unset width reads as 0; the drop shadow needs both ShadowColor and
				// ShadowWidth.
				object o = ViewState["ShadowWidth"];
				if ( o == null )
					return 0;
				return (int) o;
			}
			set
			{
				ViewState["ShadowWidth"] = value;
			}
		}

		/// <summary>
		/// Used internally by the control to generate proper ToString implementations
		/// </summary>
		///<returns>an empty string</returns>
		public override string ToString()
		{
			// Empty so that the property grid shows no type name for this expandable object.
			return "";
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected System.Web.UI.StateBag ViewState
		{
			get
			{
				// Created on first use; StateBag(false) makes keys case-sensitive, so the literal
				// key strings in the getters must match exactly.
				if (_viewState == null)
				{
					_viewState = new System.Web.UI.StateBag(false);
					// If tracking began before the bag existed, it is started now; without this,
					// changes made after tracking began would not be marked dirty and would not be
					// saved.
					if (_isTrackingViewState)
					{
						((System.Web.UI.IStateManager)_viewState).TrackViewState();
					}
				}
				return _viewState;
			}
		}

		bool System.Web.UI.IStateManager.IsTrackingViewState
		{
			get
			{
				return _isTrackingViewState;
			}
		}

		void System.Web.UI.IStateManager.LoadViewState(object savedState)
		{
			// A null saved state is skipped, so no empty bag is created and the default values
			// still apply.
			if (savedState != null)
			{
				((System.Web.UI.IStateManager)ViewState).LoadViewState(savedState);
			}
		}

		object System.Web.UI.IStateManager.SaveViewState()
		{
			// Returns null when no property was ever read or written, which adds nothing to the
			// page's view state.
			if (_viewState != null)
			{
				return ((System.Web.UI.IStateManager)_viewState).SaveViewState();
			}
			return null;
		}

		void System.Web.UI.IStateManager.TrackViewState()
		{
			// The flag is recorded even when the bag does not exist yet, so it can start tracking
			// when it is created later.
			_isTrackingViewState = true;
			if (_viewState != null)
			{
				((System.Web.UI.IStateManager)_viewState).TrackViewState();
			}
		}
	}
}
