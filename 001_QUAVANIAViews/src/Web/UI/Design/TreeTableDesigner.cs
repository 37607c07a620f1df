using System;
using System.ComponentModel;
using System.IO;
using System.Web.UI;
using System.Web.UI.Design;

namespace QUAVANIA.Views.Web.UI.Design
{
	/// <summary>
	/// Designer of the web TreeTable: the design-time HTML is the control's own rendering.
	/// </summary>
	internal class TreeTableDesigner : ControlDesigner
	{
		public override string GetDesignTimeHtml()
		{
			StringWriter text = new StringWriter();
			((Control)Component).RenderControl(new HtmlTextWriter(text));
			return text.ToString();
		}
	}
}
