// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) UltraWebTab control and its
// tabs (TabItem, Tab, Tabs, ContentPane), as the application (parts 034, 035) uses them. Written
// from the callers in this repo only.
// The tab control renders a row of tab links and the content pane of every visible tab (the
// selected one shown, the others hidden); a tab link shows its pane in the browser or, when the
// page handles TabClick, posts back "<index>" (IPostBackEventHandler), which selects that tab and
// raises TabClick. The selected tab is kept in view state.
using System;
using System.Collections;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.UltraWebTab
{
	/// <summary>
	/// The controls shown under a tab; with TargetUrl set, the pane shows that page instead.
	/// </summary>
	public class ContentPane : Control
	{
		public string TargetUrl { get; set; }
	}

	/// <summary>
	/// An entry of the tab row.
	/// </summary>
	public class TabItem
	{
		private System.Web.UI.WebControls.Style style = new System.Web.UI.WebControls.Style();

		public string Key { get; set; }
		public string Text { get; set; }
		public string Tooltip { get; set; }
		public bool Visible { get; set; } = true;
		public System.Web.UI.WebControls.Style Style { get { return style; } set { style = value ?? new System.Web.UI.WebControls.Style(); } }
	}

	public class Tab : TabItem
	{
		private readonly ContentPane contentPane = new ContentPane();

		public Tab()
		{
		}

		public Tab(string text)
		{
			Text = text;
		}

		public ContentPane ContentPane { get { return contentPane; } }

		public Control FindControl(string id)
		{
			return contentPane.FindControl(id);
		}

		/// <summary>
		/// The markup of the pane; it is made into the ContentPane's controls.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(ContentPane)), TemplateInstance(TemplateInstance.Single)]
		public ITemplate ContentTemplate { get; set; }

		internal void InstantiateContent()
		{
			if (ContentTemplate != null && contentPane.Controls.Count == 0)
				ContentTemplate.InstantiateIn(contentPane);
		}
	}

	public class Tabs : CollectionBase
	{
		internal UltraWebTab Owner { get; set; }

		public TabItem this[int index] { get { return (TabItem)List[index]; } }

		public int Add(TabItem tab)
		{
			return List.Add(tab);
		}

		public int IndexOf(TabItem tab)
		{
			return List.IndexOf(tab);
		}

		public TabItem FromKey(string key)
		{
			foreach (TabItem tab in List)
				if (tab.Key == key)
					return tab;
			return null;
		}

		public Tab FromKeyTab(string key)
		{
			return FromKey(key) as Tab;
		}

		protected override void OnInsertComplete(int index, object value)
		{
			Tab tab = value as Tab;
			if (Owner != null && tab != null)
				Owner.AddPane(tab);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			Tab tab = value as Tab;
			if (Owner != null && tab != null)
				Owner.Controls.Remove(tab.ContentPane);
		}

		protected override void OnClear()
		{
			if (Owner != null)
				foreach (object o in List)
					if (o is Tab)
						Owner.Controls.Remove(((Tab)o).ContentPane);
		}
	}

	public class WebTabEvent : EventArgs
	{
		public WebTabEvent(TabItem tab)
		{
			Tab = tab;
		}

		public TabItem Tab { get; private set; }
		public bool Cancel { get; set; }
	}

	public delegate void TabClickEventHandler(object sender, WebTabEvent e);

	[ParseChildren(true), PersistChildren(false)]
	public class UltraWebTab : WebControl, INamingContainer, IPostBackEventHandler
	{
		private readonly Tabs tabs = new Tabs();

		public UltraWebTab() : base(HtmlTextWriterTag.Div)
		{
			tabs.Owner = this;
		}

		public event TabClickEventHandler TabClick;

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public Tabs Tabs { get { return tabs; } }

		public int SelectedTab
		{
			get { object o = ViewState["SelectedTab"]; return o == null ? 0 : (int)o; }
			set { ViewState["SelectedTab"] = value; }
		}

		internal void AddPane(Tab tab)
		{
			if (!Controls.Contains(tab.ContentPane))
			{
				tab.ContentPane.ID = "_ctl" + tabs.IndexOf(tab).ToString(CultureInfo.InvariantCulture);
				Controls.Add(tab.ContentPane);
			}
			tab.InstantiateContent();
		}

		protected override void OnInit(EventArgs e)
		{
			foreach (TabItem item in tabs)
				if (item is Tab)
					AddPane((Tab)item);
			base.OnInit(e);
		}

		void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
		{
			int index;
			if (!int.TryParse(eventArgument, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) || index < 0 || index >= tabs.Count)
				return;
			WebTabEvent e = new WebTabEvent(tabs[index]);
			if (TabClick != null)
				TabClick(this, e);
			if (!e.Cancel)
				SelectedTab = index;
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			if (ID == null)
				writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			base.AddAttributesToRender(writer);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "tabs");
			writer.AddStyleAttribute("list-style", "none");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Margin, "0");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Padding, "0");
			writer.RenderBeginTag(HtmlTextWriterTag.Ul);
			for (int i = 0; i < tabs.Count; i++)
			{
				TabItem tab = tabs[i];
				if (!tab.Visible)
					continue;
				if (i == SelectedTab)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Class, "selected");
					writer.AddStyleAttribute(HtmlTextWriterStyle.FontWeight, "bold");
				}
				writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "inline-block");
				writer.AddStyleAttribute("border", "1px solid #999");
				writer.AddStyleAttribute(HtmlTextWriterStyle.Padding, "2px 8px");
				tab.Style.AddAttributesToRender(writer);
				writer.AddAttribute("data-tab", i.ToString(CultureInfo.InvariantCulture));
				writer.RenderBeginTag(HtmlTextWriterTag.Li);
				string href = Page != null
					? Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString(CultureInfo.InvariantCulture), false)
					: "javascript:__doPostBack('" + UniqueID + "','" + i.ToString(CultureInfo.InvariantCulture) + "')";
				// Tabs with no TabClick handler switch in the browser: the pages in their frames
				// (TargetUrl) and the pages' own fields and scripts keep what they hold, and a form
				// that refuses a submit (onsubmit="return false;") opens them too.
				if (TabClick == null)
					href = "javascript:(function(u){var l=document.getElementById('" + ClientID + "').getElementsByTagName('li');" +
						"for(var k=0;k<l.length;k++){l[k].style.fontWeight=l[k].getAttribute('data-tab')==u?'bold':'';" +
						"var p=document.getElementById('" + ClientID + "_pane'+l[k].getAttribute('data-tab'));if(p)p.style.display=l[k].getAttribute('data-tab')==u?'':'none';}})('" +
						i.ToString(CultureInfo.InvariantCulture) + "')";
				writer.AddAttribute(HtmlTextWriterAttribute.Href, href);
				if (!string.IsNullOrEmpty(tab.Tooltip))
					writer.AddAttribute(HtmlTextWriterAttribute.Title, tab.Tooltip);
				writer.RenderBeginTag(HtmlTextWriterTag.A);
				writer.Write(HttpUtility.HtmlEncode(tab.Text ?? string.Empty));
				writer.RenderEndTag();
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
			for (int i = 0; i < tabs.Count; i++)
			{
				Tab tab = tabs[i] as Tab;
				if (tab == null || !tab.Visible)
					continue;
				writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_pane" + i.ToString(CultureInfo.InvariantCulture));
				if (i != SelectedTab)
					writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
				else
					writer.AddStyleAttribute("border", "1px solid #999");
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				if (!string.IsNullOrEmpty(tab.ContentPane.TargetUrl))
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Src, ResolveClientUrl(tab.ContentPane.TargetUrl));
					writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
					writer.RenderBeginTag(HtmlTextWriterTag.Iframe);
					writer.RenderEndTag();
				}
				else
					tab.ContentPane.RenderControl(writer);
				writer.RenderEndTag();
			}
		}
	}
}
