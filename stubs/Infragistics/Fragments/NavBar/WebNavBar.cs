// Stand-in for the WebNavBar control (Infragistics.WebUI.WebNavBar.WebNavBar, vendor library not available):
// only what its client-side events object reaches: the control's view state, where the handler names are kept.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.WebNavBar
{
	public class WebNavBar : WebControl
	{
		private ClientSideEvents clientSideEvents;

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public ClientSideEvents ClientSideEvents
		{
			get { return clientSideEvents ?? (clientSideEvents = new ClientSideEvents(this)); }
		}

		internal StateBag GetVS()
		{
			return ViewState;
		}
	}
}
