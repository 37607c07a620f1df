// Stand-in for Infragistics.WebUI.WebControls.SimpleImage and KeyedObjectBase (vendor library not available):
// an image url kept in view state, and the base of objects found by key in their collection.
using System;
using System.ComponentModel;
using System.Web.UI;

namespace Infragistics.WebUI.WebControls
{
	public interface IProvideImageDirectoryResolution
	{
		string ResolveImageUrl(string url);
	}

	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class SimpleImage : IStateManager
	{
		private StateBag viewState;
		private bool isTrackingViewState;

		public SimpleImage() : this(null) { }

		public SimpleImage(IProvideImageDirectoryResolution imageUrlResolutionProvider) : this(imageUrlResolutionProvider, false) { }

		public SimpleImage(IProvideImageDirectoryResolution imageUrlResolutionProvider, bool isTrackingViewState)
		{
			if (isTrackingViewState)
				((IStateManager)this).TrackViewState();
		}

		protected StateBag ViewState
		{
			get
			{
				if (viewState == null)
				{
					viewState = new StateBag(false);
					if (isTrackingViewState)
						((IStateManager)viewState).TrackViewState();
				}
				return viewState;
			}
		}

		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public virtual string Url
		{
			get { return (string)ViewState["url"] ?? string.Empty; }
			set { ViewState["url"] = value; }
		}

		// Adds the image's attributes to the tag about to be written.
		protected virtual void OnRenderAdditionalProperties(HtmlTextWriter writer)
		{
		}

		public virtual bool ShouldSerialize()
		{
			return Url.Length > 0;
		}

		public virtual bool IsEmpty()
		{
			return Url.Length == 0;
		}

		public virtual void Reset()
		{
			if (viewState != null)
				viewState.Clear();
		}

		internal void SetDirty()
		{
			if (viewState != null)
				viewState.SetDirty(true);
		}

		public override string ToString()
		{
			return Url;
		}

		bool IStateManager.IsTrackingViewState { get { return isTrackingViewState; } }

		void IStateManager.TrackViewState()
		{
			isTrackingViewState = true;
			if (viewState != null)
				((IStateManager)viewState).TrackViewState();
		}

		object IStateManager.SaveViewState()
		{
			return viewState == null ? null : ((IStateManager)viewState).SaveViewState();
		}

		void IStateManager.LoadViewState(object state)
		{
			if (state != null)
				((IStateManager)ViewState).LoadViewState(state);
		}
	}
}

namespace Infragistics.WebUI.Shared
{
	public class KeyedObjectBase
	{
		private string key;

		[DefaultValue(null)]
		public virtual string Key
		{
			get { return key; }
			set { key = value; }
		}
	}

	// Designer editor of a text alignment property (design time only).
	public class TextAlignEditor : System.Drawing.Design.UITypeEditor
	{
	}
}

namespace Infragistics.WebUI.Design
{
	// Designer converter of a Tag property (design time only): shows the tag as its text.
	public class TagConverter : StringConverter
	{
	}
}
