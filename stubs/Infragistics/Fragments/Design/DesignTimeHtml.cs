// Stand-in for the design-time html helpers of Infragistics.WebUI.Design (vendor designer library not available):
// a non-visual control shows a small box with its name in a forms designer.
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.Design
{
	public interface IProvideDesignTimeHtml
	{
		string GetDesignTimeHtml();
	}

	public class NonVisualDesignTimeRenderer : IProvideDesignTimeHtml
	{
		private readonly string imageResource;
		private readonly Control control;
		private readonly Unit width;
		private readonly Unit height;
		private readonly CssStyleCollection style;

		public NonVisualDesignTimeRenderer(string imageResource, Control control, Unit width, Unit height, CssStyleCollection style)
		{
			this.imageResource = imageResource;
			this.control = control;
			this.width = width;
			this.height = height;
			this.style = style;
		}

		public string GetDesignTimeHtml()
		{
			return "<div style=\"width:" + width + ";height:" + height + ";" + (style != null ? style.Value : string.Empty) + "\">"
				+ HttpUtility.HtmlEncode(control.ID) + "</div>";
		}
	}
}
