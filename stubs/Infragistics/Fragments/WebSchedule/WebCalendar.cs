// Stand-in for the WebCalendar control (Infragistics.WebUI.WebSchedule.WebCalendar, vendor library not
// available): only what its auto-postback settings and event data reach: the control's view state.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.WebSchedule
{
	public class WebCalendar : WebControl
	{
		private CalendarAutoPostBack autoPostBack;

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public CalendarAutoPostBack AutoPostBack
		{
			get { return autoPostBack ?? (autoPostBack = new CalendarAutoPostBack(this)); }
		}

		internal StateBag GetBag()
		{
			return ViewState;
		}
	}
}
