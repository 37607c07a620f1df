// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) shared style classes
// (Infragistics.WebUI.Shared.Style, DefaultableBoolean) that the parts and the application use.
// Written from the callers in this repo only.
using System;
using System.Web.UI;

namespace Infragistics.WebUI.Shared
{
	/// <summary>
	/// A style of a vendor control part: the System.Web style with the vendor's helpers.
	/// </summary>
	public partial class Style : System.Web.UI.WebControls.Style
	{
		public Style()
		{
		}

		public Style(StateBag bag) : base(bag)
		{
		}

		/// <summary>
		/// True when the style is set and holds some setting.
		/// </summary>
		public static bool HasData(System.Web.UI.WebControls.Style style)
		{
			return style != null && !style.IsEmpty;
		}
	}

	public enum DefaultableBoolean
	{
		NotSet,
		True,
		False
	}
}
