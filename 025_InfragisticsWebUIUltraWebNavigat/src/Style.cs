using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel.Design;
using System.Xml.Serialization;

namespace Infragistics.WebUI.UltraWebNavigator
{
	/// <summary>
	/// Used to style the control.
	/// </summary>
    /// <seealso cref="Infragistics.WebUI.Shared.Style"/>
	public class Style : Infragistics.WebUI.Shared.Style
	{
		/// <summary>
		/// Used to style the control.
		/// </summary>	
		public Style()
		{
		}


		/// <summary>
		/// Returns the css class name associated with this style if specified otherwise a zero length string.
		/// </summary>
		public override string ToString()
		{
			// The CSS class name stands as the display text of the style, for example in a
			// property grid.
			return this.CssClass;
		}

	}
}
