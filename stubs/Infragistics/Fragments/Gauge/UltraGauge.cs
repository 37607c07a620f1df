// Stand-in for the UltraWebGauge control (Infragistics.WebUI.UltraWebGauge.UltraGauge, vendor library not available):
// the owner type its client-side events name, and the gauge string table.
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.UltraWebGauge
{
	public class UltraGauge : WebControl
	{
	}

	// Without the gauge's resource table the name of the string is shown.
	internal static class SR
	{
		public static string GetString(string name)
		{
			return name;
		}
	}
}
