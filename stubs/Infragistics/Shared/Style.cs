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
			return style != null && !(style is Style ? ((Style)style).IsEmpty() : style.IsEmpty);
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

		internal void AddTo(System.Web.UI.CssStyleCollection css)
		{
			Side(css, "border-left-style", StyleLeft);
			Side(css, "border-right-style", StyleRight);
			Side(css, "border-top-style", StyleTop);
			Side(css, "border-bottom-style", StyleBottom);
		}

		private static void Side(System.Web.UI.CssStyleCollection css, string name, System.Web.UI.WebControls.BorderStyle style)
		{
			if (style != System.Web.UI.WebControls.BorderStyle.NotSet)
				css.Add(name, style.ToString().ToLowerInvariant());
		}
	}

	/// <summary>
	/// Widths of the four sides of a padding or a margin.
	/// </summary>
	public class BoxSpacing
	{
		public System.Web.UI.WebControls.Unit Left { get; set; }
		public System.Web.UI.WebControls.Unit Right { get; set; }
		public System.Web.UI.WebControls.Unit Top { get; set; }
		public System.Web.UI.WebControls.Unit Bottom { get; set; }

		internal void AddTo(System.Web.UI.CssStyleCollection css, string name)
		{
			Side(css, name + "-left", Left);
			Side(css, name + "-right", Right);
			Side(css, name + "-top", Top);
			Side(css, name + "-bottom", Bottom);
		}

		private static void Side(System.Web.UI.CssStyleCollection css, string name, System.Web.UI.WebControls.Unit value)
		{
			if (!value.IsEmpty)
				css.Add(name, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
	}

	public partial class Style
	{
		private BorderDetails borderDetails;
		private BoxSpacing padding;
		private BoxSpacing margin;

		public BorderDetails BorderDetails
		{
			get
			{
				if (borderDetails == null)
					borderDetails = new BorderDetails();
				return borderDetails;
			}
		}

		public BoxSpacing Padding
		{
			get
			{
				if (padding == null)
					padding = new BoxSpacing();
				return padding;
			}
		}

		public BoxSpacing Margin
		{
			get
			{
				if (margin == null)
					margin = new BoxSpacing();
				return margin;
			}
		}

		/// <summary>
		/// CSS declarations added to the style as written ("text-align:left; margin-left: 2px").
		/// </summary>
		public string CustomRules { get; set; }

		// The parts call IsEmpty() as a method (024, 027), so it is a method here.
		public new virtual bool IsEmpty()
		{
			return base.IsEmpty && borderDetails == null && padding == null && margin == null && string.IsNullOrEmpty(CustomRules);
		}

		protected override void FillStyleAttributes(System.Web.UI.CssStyleCollection attributes, System.Web.UI.IUrlResolutionService urlResolver)
		{
			base.FillStyleAttributes(attributes, urlResolver);
			AddExtras(attributes);
		}

		protected virtual void AddExtras(System.Web.UI.CssStyleCollection css)
		{
			if (borderDetails != null)
				borderDetails.AddTo(css);
			if (padding != null)
				padding.AddTo(css, "padding");
			if (margin != null)
				margin.AddTo(css, "margin");
			if (!string.IsNullOrEmpty(CustomRules))
				foreach (string rule in CustomRules.Split(';'))
				{
					int colon = rule.IndexOf(':');
					if (colon > 0)
						css.Add(rule.Substring(0, colon).Trim(), rule.Substring(colon + 1).Trim());
				}
		}

		public override void AddAttributesToRender(System.Web.UI.HtmlTextWriter writer, System.Web.UI.WebControls.WebControl owner)
		{
			base.AddAttributesToRender(writer, owner);
			System.Web.UI.CssStyleCollection css = new System.Web.UI.AttributeCollection(new System.Web.UI.StateBag()).CssStyle;
			AddExtras(css);
			foreach (string key in css.Keys)
				writer.AddStyleAttribute(key, css[key]);
		}
	}
}
