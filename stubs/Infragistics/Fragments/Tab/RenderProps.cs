// Stand-in for Infragistics.WebUI.UltraWebTab.RenderProps and ScrollButtonsVisibility (vendor library not
// available): the tab layout settings that own the scroll buttons, with the control they belong to.
using System.Web.UI;

namespace Infragistics.WebUI.UltraWebTab
{
	public enum ScrollButtonsVisibility
	{
		None,
		OnRight
	}

	public class RenderProps
	{
		internal readonly Control owner;
		private readonly StateBag viewState = new StateBag(false);
		private bool isTrackingViewState;

		internal RenderProps(Control owner)
		{
			this.owner = owner;
		}

		internal bool IsTrackingViewState { get { return isTrackingViewState; } }

		internal StateBag ViewState { get { return viewState; } }

		// Called by the owning tab control when it starts tracking its own view state.
		internal void TrackViewState()
		{
			isTrackingViewState = true;
			((IStateManager)viewState).TrackViewState();
		}
	}
}
