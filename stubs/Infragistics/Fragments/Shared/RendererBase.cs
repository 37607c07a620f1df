// Stand-in for Infragistics.WebUI.Shared.RendererBase (vendor library not available): the base of the
// classic controls' HTML writers; a renderer visits its control's objects and writes their markup
// through w (text), wl (text and a line break) and iw (indented text).
using System.Web.UI;

namespace Infragistics.WebUI.Shared
{
	internal abstract class RendererBase
	{
		private HtmlTextWriter output;

		public abstract void VisitObjects(HtmlTextWriter o);

		public void Render(HtmlTextWriter writer)
		{
			output = writer;
			VisitObjects(writer);
		}

		protected void w(string text)
		{
			output.Write(text);
		}

		protected void wl()
		{
			output.WriteLine();
		}

		protected void wl(string text)
		{
			output.WriteLine(text);
		}

		protected void iw(string text)
		{
			output.Write(output.Indent > 0 ? new string('\t', output.Indent) + text : text);
		}
	}
}
