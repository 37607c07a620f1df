// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) "smart" web control framework
// (SmartWebControl, SmartRenderer, WebAgent, SmartCallback, ISmartCallbackRender, Image) that the
// WebSchedule parts (031 WebCalendarView) build on. Written from the callers in this repo only.
// A smart control keeps its simple settings in view state and its sub-objects (styles, client
// events) as IStateManager objects saved with it; a renderer writes its HTML and its client script.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.Shared;

namespace Infragistics.WebUI.Shared
{
	/// <summary>
	/// What the control knows of its surroundings: design mode and application styling.
	/// </summary>
	public partial class WebAgent
	{
		private readonly Control control;

		public WebAgent(Control control)
		{
			this.control = control;
		}

		public bool IsDesignMode
		{
			get { return control != null && control.Site != null && control.Site.DesignMode; }
		}

		/// <summary>
		/// Application styling (the vendor's style sets) is not shipped: always off.
		/// </summary>
		public bool EnableAppStylingResolved
		{
			get { return false; }
		}
	}

	/// <summary>
	/// A control that answers the vendor's client callbacks by rendering a part of itself.
	/// </summary>
	public interface ISmartCallbackRender
	{
		StringWriter Render(Hashtable context);
	}

	public static class SmartCallback
	{
		/// <summary>
		/// The CSS of the control's styles, as a JavaScript array of [class, css] pairs.
		/// </summary>
		public static StringWriter GetStylesArray(Control control, WebAgent agent)
		{
			StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);
			writer.Write('[');
			WebControl web = control as WebControl;
			if (web != null && web.ControlStyleCreated)
			{
				CssStyleCollection css = web.ControlStyle.GetStyleAttributes(control);
				writer.Write("[\"" + HttpUtility.JavaScriptStringEncode(web.CssClass) + "\",\"" + HttpUtility.JavaScriptStringEncode(css.Value ?? string.Empty) + "\"]");
			}
			writer.Write(']');
			return writer;
		}
	}

	public partial class Style
	{
		public Style(bool trackViewState)
		{
			if (trackViewState)
				TrackViewState();
		}
	}
}

namespace Infragistics.WebUI.WebControls
{
	/// <summary>
	/// An image of a control part: its URL and alternate text.
	/// </summary>
	public class Image : IStateManager
	{
		private StateBag viewState = new StateBag();

		public string Url
		{
			get { return (string)viewState["Url"] ?? string.Empty; }
			set { viewState["Url"] = value; }
		}

		public string AlternateText
		{
			get { return (string)viewState["AlternateText"] ?? string.Empty; }
			set { viewState["AlternateText"] = value; }
		}

		bool IStateManager.IsTrackingViewState { get { return ((IStateManager)viewState).IsTrackingViewState; } }
		void IStateManager.LoadViewState(object state) { ((IStateManager)viewState).LoadViewState(state); }
		object IStateManager.SaveViewState() { return ((IStateManager)viewState).SaveViewState(); }
		void IStateManager.TrackViewState() { ((IStateManager)viewState).TrackViewState(); }
	}

	public abstract partial class SmartWebControl : WebControl
	{
		private readonly Dictionary<string, IStateManager> subObjects = new Dictionary<string, IStateManager>();
		private WebAgent webAgent;
		protected SmartRenderer renderer;
		protected string clientScriptRegisterKey;
		protected string defaultJavaScriptFileName;
		protected string defaultStyleSheetFileName;
		protected string javaScriptFile;
		protected string resourceJavaScript;

		protected SmartWebControl() : base(HtmlTextWriterTag.Div)
		{
		}

		/// <summary>
		/// The control's own style (the control style of a smart control is a vendor style).
		/// </summary>
		public new Shared.Style Style
		{
			get { return ControlStyle as Shared.Style; }
		}

		protected override System.Web.UI.WebControls.Style CreateControlStyle()
		{
			return new Shared.Style(IsTrackingViewState);
		}

		public WebAgent WebAgent
		{
			get
			{
				if (webAgent == null)
					webAgent = new WebAgent(this);
				return webAgent;
			}
		}

		protected bool IsDesignMode
		{
			get { return WebAgent.IsDesignMode; }
		}

		public virtual string JavaScriptFileName
		{
			get { return (string)ViewState["JavaScriptFileName"] ?? defaultJavaScriptFileName; }
			set { ViewState["JavaScriptFileName"] = value; }
		}

		public virtual string StyleSheetFileName
		{
			get { return (string)ViewState["StyleSheetFileName"]; }
			set { ViewState["StyleSheetFileName"] = value; }
		}

		/// <summary>
		/// Prefix of the CSS classes of the control's parts.
		/// </summary>
		protected virtual string ControlPrefix
		{
			get { return "ig_"; }
		}

		public CultureInfo CultureInfoResolved
		{
			get { return CultureInfo.CurrentCulture; }
		}

		protected T GetValue<T>(string id, T defaultValue)
		{
			object value = ViewState[id];
			return value is T ? (T)value : defaultValue;
		}

		protected void SetValue(string id, object value)
		{
			ViewState[id] = value;
		}

		protected object GetSubObject(string id)
		{
			IStateManager value;
			return subObjects.TryGetValue(id, out value) ? value : null;
		}

		protected void SetSubObject(string id, IStateManager value)
		{
			subObjects[id] = value;
			if (IsTrackingViewState && value != null && !value.IsTrackingViewState)
				value.TrackViewState();
		}

		/// <summary>
		/// Makes the sub-object with this id when view state names it.
		/// </summary>
		protected virtual IStateManager CreateSubObject(string id)
		{
			return null;
		}

		/// <summary>
		/// Gives a part's style the CSS class of the part ("igcv_DayStyle").
		/// </summary>
		protected void InitializeStyle(string name, System.Web.UI.WebControls.Style style)
		{
			if (style != null && string.IsNullOrEmpty(style.CssClass))
				style.CssClass = ControlPrefix + name;
		}

		protected virtual void InitializeStyles()
		{
		}

		protected virtual string GetResourceCss(string cssStyleSheetName)
		{
			return null;
		}

		protected void UpdateDesigner(string propertyName)
		{
			Shared.Style.UpdateDesigner(this, propertyName);
		}

		public virtual Type GetControlType()
		{
			return GetType();
		}

		protected abstract SmartRenderer CreateRenderer();

		protected void EnsureRenderer()
		{
			if (renderer == null)
				renderer = CreateRenderer();
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			InitializeStyles();
		}

		protected override void TrackViewState()
		{
			base.TrackViewState();
			foreach (IStateManager s in subObjects.Values)
				if (s != null)
					s.TrackViewState();
		}

		protected override object SaveViewState()
		{
			List<object> subs = new List<object>();
			foreach (KeyValuePair<string, IStateManager> s in subObjects)
			{
				object state = s.Value == null ? null : s.Value.SaveViewState();
				if (state != null)
					subs.Add(new object[] { s.Key, state });
			}
			object baseState = base.SaveViewState();
			return baseState == null && subs.Count == 0 ? null : new object[] { baseState, subs.ToArray() };
		}

		protected override void LoadViewState(object savedState)
		{
			object[] state = savedState as object[];
			if (state == null)
			{
				base.LoadViewState(savedState);
				return;
			}
			base.LoadViewState(state[0]);
			foreach (object[] s in (object[])state[1])
			{
				string id = (string)s[0];
				IStateManager sub = GetSubObject(id) as IStateManager ?? CreateSubObject(id);
				if (sub != null)
				{
					sub.LoadViewState(s[1]);
					if (GetSubObject(id) == null)
						SetSubObject(id, sub);
				}
			}
		}
	}

	/// <summary>
	/// Writes the HTML and the client script of a smart control.
	/// </summary>
	public abstract partial class SmartRenderer
	{
		protected readonly SmartWebControl smartWebControl;
		protected readonly WebAgent webAgent;

		protected SmartRenderer(SmartWebControl control, WebAgent agent)
		{
			smartWebControl = control;
			webAgent = agent;
		}

		/// <summary>
		/// The client properties of the control as name/value pairs (added to the list).
		/// </summary>
		protected virtual void RenderControlProperties(ArrayList properties, StringBuilder script)
		{
		}

		/// <summary>
		/// The script that creates the control's client object ("new igCalendar('id', {...})").
		/// </summary>
		public virtual StringBuilder RenderControlScript(string className)
		{
			ArrayList properties = new ArrayList();
			StringBuilder extra = new StringBuilder();
			RenderControlProperties(properties, extra);
			StringBuilder sb = new StringBuilder();
			sb.Append("window.").Append(smartWebControl.ClientID).Append("_obj={type:\"").Append(className).Append("\",id:\"").Append(smartWebControl.ClientID).Append('"');
			for (int i = 0; i + 1 < properties.Count; i += 2)
				sb.Append(',').Append(properties[i]).Append(':').Append(properties[i + 1]);
			sb.Append("};");
			sb.Append(extra);
			return sb;
		}

		/// <summary>
		/// The hidden field that carries the client state of the control on a postback.
		/// </summary>
		public virtual void RenderPostDataField(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
			writer.AddAttribute(HtmlTextWriterAttribute.Name, smartWebControl.UniqueID);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, smartWebControl.ClientID + "_data");
			writer.AddAttribute(HtmlTextWriterAttribute.Value, string.Empty);
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
		}

		public virtual void RenderControlCreate(HtmlTextWriter writer, string className)
		{
			writer.Write("<script type=\"text/javascript\">" + RenderControlScript(className) + "</script>");
		}

		public virtual void PreRender()
		{
		}

		public virtual void InitializeStyles(WebAgent agent)
		{
		}

		public abstract void RenderContents(HtmlTextWriter writer);
	}
}
