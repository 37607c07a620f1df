// Stand-in for the app-styling contract of Infragistics.WebUI.Shared and the app-styling members of WebAgent (vendor library not available):
// the per-control helper that knows whether the control is in a designer, keeps the page's app-styling
// provider and resolves image urls; styles come from the page, no style sets are shipped.
using System;
using System.Collections;
using System.Web.UI;

namespace Infragistics.WebUI.Shared
{
	public class ParsedStyleCollection : CollectionBase
	{
	}

	public interface IProvideAppStyling
	{
		string StyleSheetFileName { get; set; }
		ParsedStyleCollection ParsedStyles { get; set; }
		string StylePrefix { get; set; }
		void DesignRefresh(bool enableAppStyling, string styleSetName, string styleSetPath);
		string ResolveImageUrl(string url);
		void InitializeStyles();
		string StyleSetPathResolved { get; }
		string ImageDirectory { get; set; }
	}

	public class AppStyleInfo
	{
		public string CssFileName { get; set; }
	}

	// The app-styling members of WebAgent (the WebAgent stand-in is in stubs/Infragistics/WebSchedule/SmartWebControl.cs).
	public partial class WebAgent
	{
		private const string PageControlsKey = "Infragistics.WebUI.Shared.WebAgent.PageControls";
		private readonly AppStyleInfo styleInfo = new AppStyleInfo();
		private string styleSetPath = string.Empty;

		public AppStyleInfo StyleInfo { get { return styleInfo; } }

		public string StyleSetPathResolved
		{
			get { return control == null || string.IsNullOrEmpty(styleSetPath) ? styleSetPath : control.ResolveUrl(styleSetPath); }
		}

		public void HandleAppStylingOnInit(IProvideAppStyling provider)
		{
			provider.InitializeStyles();
		}

		// Remembers the app-styling controls of the page in the request's page items.
		public void RegisterPageControl(Control pageControl)
		{
			Page page = control != null ? control.Page : null;
			if (page == null)
				return;
			ArrayList controls = page.Items[PageControlsKey] as ArrayList;
			if (controls == null)
				page.Items[PageControlsKey] = controls = new ArrayList();
			if (!controls.Contains(pageControl))
				controls.Add(pageControl);
		}

		public void RefreshDesignTimeControls(Page page)
		{
		}

		public void HandleDesignRefresh(bool enableAppStyling, string styleSetName, string styleSetPath)
		{
			this.styleSetPath = enableAppStyling ? styleSetPath ?? string.Empty : string.Empty;
			styleInfo.CssFileName = enableAppStyling && !string.IsNullOrEmpty(styleSetName) ? styleSetName + ".css" : null;
		}

		public string ResolveImageUrl(string url)
		{
			if (control == null || string.IsNullOrEmpty(url) || url.IndexOf(':') >= 0)
				return url;
			return control.ResolveUrl(url);
		}
	}
}
