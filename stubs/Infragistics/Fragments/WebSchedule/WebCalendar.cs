// Stand-in for the WebCalendar control (Infragistics.WebUI.WebSchedule.WebCalendar, vendor library not
// available): only what its auto-postback settings and event data reach: the control's view state.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.WebSchedule
{
	public class WebCalendar : WebControl
	{
		internal StateBag GetBag()
		{
			return ViewState;
		}
	}
}
