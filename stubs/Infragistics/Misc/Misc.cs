// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) Misc controls WebAsyncRefreshPanel
// and WebGroupBox, as the application (parts 034, 035) uses them. Written from the callers in this
// repo only. The refresh panel is a container: its contents render and post back with the page; a
// request is its asynchronous refresh when the form field "<panel>$async" is "1".
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.Misc
{
	public class RefreshPanelClientSideEvents
	{
		public string RefreshComplete { get; set; }
	}

	[ParseChildren(false), PersistChildren(true)]
	public class WebAsyncRefreshPanel : WebControl, INamingContainer
	{
		private readonly RefreshPanelClientSideEvents clientSideEvents = new RefreshPanelClientSideEvents();

		public WebAsyncRefreshPanel() : base(HtmlTextWriterTag.Div)
		{
		}

		public RefreshPanelClientSideEvents ClientSideEvents { get { return clientSideEvents; } }

		/// <summary>
		/// Milliseconds between automatic refreshes; 0 turns them off.
		/// </summary>
		public int RefreshInterval { get; set; }

		public bool IsAsyncPostBack
		{
			get
			{
				if (Page == null || !Page.IsPostBack)
					return false;
				return Page.Request.Form[UniqueID + IdSeparator + "async"] == "1";
			}
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			if (ID == null)
				writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			if (RefreshInterval > 0)
				writer.AddAttribute("data-refreshinterval", RefreshInterval.ToString(System.Globalization.CultureInfo.InvariantCulture));
			if (!string.IsNullOrEmpty(clientSideEvents.RefreshComplete))
				writer.AddAttribute("data-refreshcomplete", clientSideEvents.RefreshComplete);
			base.AddAttributesToRender(writer);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + IdSeparator + "async");
			writer.AddAttribute(HtmlTextWriterAttribute.Value, "0");
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
			base.RenderContents(writer);
		}
	}

	/// <summary>
	/// A frame with a caption around its controls.
	/// </summary>
	[ParseChildren(false), PersistChildren(true)]
	public class WebGroupBox : WebControl
	{
		public WebGroupBox() : base(HtmlTextWriterTag.Fieldset)
		{
		}

		public string Text { get; set; }

		protected override void RenderContents(HtmlTextWriter writer)
		{
			if (!string.IsNullOrEmpty(Text))
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Legend);
				writer.Write(HttpUtility.HtmlEncode(Text));
				writer.RenderEndTag();
			}
			base.RenderContents(writer);
		}
	}
}
