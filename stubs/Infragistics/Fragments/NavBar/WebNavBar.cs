// Stand-in for the WebNavBar control (Infragistics.WebUI.WebNavBar.WebNavBar, vendor library not available):
// the view state its client-side events object keeps the handler names in.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.WebNavBar
{
	public class WebNavBar : WebControl
	{
		internal StateBag GetVS()
		{
			return ViewState;
		}
	}
}
