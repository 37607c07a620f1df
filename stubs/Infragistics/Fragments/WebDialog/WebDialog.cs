// Stand-in for the pieces of the WebDialog assembly that part 031 names but does not hold
// (Infragistics.WebUI.WebDialog, vendor library not available): the dialog's modality and the client
// events of the dialog manager, which are those of the dialog activator (031 holds that class).
namespace Infragistics.WebUI.WebDialog
{
	public enum DialogModality
	{
		SingleInstanceModal
	}

	public class WebDialogManagerClientEvents : WebDialogActivatorClientEvents
	{
		internal WebDialogManagerClientEvents(object owner, bool trackViewState) : base(owner, trackViewState)
		{
		}
	}
}

namespace Infragistics.WebUI.WebDialog
{
	using System.Collections;
	using System.Text;
	using System.Web.UI;
	using Infragistics.WebUI.Shared;
	using Infragistics.WebUI.WebControls;

	// The renderer of the dialog manager: like the activator's, it writes no markup of its own and sends
	// the dialog's url, caption, size and modality to its client object.
	public class WebDialogManagerRenderer : SmartRenderer
	{
		public WebDialogManagerRenderer(SmartWebControl smartWebControl, WebAgent webAgent) : base(smartWebControl, webAgent)
		{
		}

		protected override void RenderControlProperties(ArrayList propertyList, StringBuilder buffer)
		{
			WebDialogManager manager = (WebDialogManager)smartWebControl;
			propertyList.Add(manager.ContentUrl ?? string.Empty);
			propertyList.Add(manager.Caption ?? string.Empty);
			propertyList.Add(manager.FormWidth);
			propertyList.Add(manager.FormHeight);
			propertyList.Add(manager.Modality);
			base.RenderControlProperties(propertyList, buffer);
		}

		public override void RenderContents(HtmlTextWriter writer)
		{
		}
	}
}
