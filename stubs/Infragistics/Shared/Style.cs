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

		/// <summary>
		/// Tells a forms designer hosting the owner control that one of its properties changed.
		/// </summary>
		public static void UpdateDesigner(object owner, string propertyName)
		{
			Control control = owner as Control;
			if (control == null || control.Site == null)
				return;
			System.ComponentModel.Design.IComponentChangeService service =
				(System.ComponentModel.Design.IComponentChangeService)control.Site.GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
			if (service != null)
				service.OnComponentChanged(control, System.ComponentModel.TypeDescriptor.GetProperties(control)[propertyName], null, null);
		}
	}

	public enum DefaultableBoolean
	{
		NotSet,
		True,
		False
	}
}

namespace Infragistics.WebUI.Shared
{
	/// <summary>
	/// Border styles of each side of a part, beside the style's overall border.
	/// </summary>
	public class BorderDetails
	{
		public System.Web.UI.WebControls.BorderStyle StyleLeft { get; set; }
		public System.Web.UI.WebControls.BorderStyle StyleRight { get; set; }
		public System.Web.UI.WebControls.BorderStyle StyleTop { get; set; }
		public System.Web.UI.WebControls.BorderStyle StyleBottom { get; set; }
		public System.Drawing.Color ColorLeft { get; set; }
		public System.Drawing.Color ColorRight { get; set; }
		public System.Drawing.Color ColorTop { get; set; }
		public System.Drawing.Color ColorBottom { get; set; }

		internal void AddTo(System.Web.UI.HtmlTextWriter writer)
		{
			Side(writer, "border-left-style", StyleLeft);
			Side(writer, "border-right-style", StyleRight);
			Side(writer, "border-top-style", StyleTop);
			Side(writer, "border-bottom-style", StyleBottom);
		}

		private static void Side(System.Web.UI.HtmlTextWriter writer, string name, System.Web.UI.WebControls.BorderStyle style)
		{
			if (style != System.Web.UI.WebControls.BorderStyle.NotSet)
				writer.AddStyleAttribute(name, style.ToString().ToLowerInvariant());
		}
	}

	public partial class Style
	{
		private BorderDetails borderDetails;

		public BorderDetails BorderDetails
		{
			get
			{
				if (borderDetails == null)
					borderDetails = new BorderDetails();
				return borderDetails;
			}
		}

		public override void AddAttributesToRender(System.Web.UI.HtmlTextWriter writer, System.Web.UI.WebControls.WebControl owner)
		{
			base.AddAttributesToRender(writer, owner);
			if (borderDetails != null)
				borderDetails.AddTo(writer);
		}
	}
}
