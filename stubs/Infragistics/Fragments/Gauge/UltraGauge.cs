// Stand-in for the UltraWebGauge control (Infragistics.WebUI.UltraWebGauge.UltraGauge, vendor library not available):
// only what its client-side events object reaches.
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.UltraWebGauge
{
	public class UltraGauge : WebControl, Infragistics.UltraGauge.Resources.IGaugeComponent
	{
		private ClientSideEvents clientSideEvents;

		public ClientSideEvents ClientSideEvents
		{
			get { return clientSideEvents ?? (clientSideEvents = new ClientSideEvents(this)); }
		}

		public void Invalidate()
		{
			ChildControlsCreated = false;
		}
	}

	internal static class SR
	{
		public static string GetString(string name)
		{
			return name;
		}
	}
}
