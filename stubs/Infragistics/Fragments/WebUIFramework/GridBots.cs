// Stand-in for the run bot members of the Infragistics.Web.UI framework that the grids' bots override
// and call (Infragistics.Web.UI.Framework.RunBot, GridBot, AppSettings and the application styling
// CSS registry; vendor library not available), as part 021's ContainerGridBot and HierarchicalGridBot
// use them: a bot keeps its own view state, writes and reads its control's client objects and
// additional client state, registers its control's script descriptors with the page's
// ScriptManager, and writes the control's client events. Written from the callers in this repo only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using Infragistics.Web.UI.Framework.AppStyling;

namespace Infragistics.Web.UI.Framework
{
	public partial class RunBot
	{
		private StateBag viewState;
		private readonly List<string> xAttributeNames = new List<string>();
		private string styleSetName;
		private string styleSetPath;

		// The bot's own settings, saved with its control's view state.
		protected StateBag ViewState
		{
			get
			{
				if (viewState == null)
				{
					viewState = new StateBag(false);
					((IStateManager)viewState).TrackViewState();
				}
				return viewState;
			}
		}

		protected virtual object SaveViewState()
		{
			return viewState == null ? null : ((IStateManager)viewState).SaveViewState();
		}

		protected virtual void LoadViewState(object savedState)
		{
			if (savedState != null)
				((IStateManager)ViewState).LoadViewState(savedState);
		}

		// Whether the request is a client callback of the page.
		public bool IsCallback
		{
			get { Control c = Control; return c != null && c.Page != null && c.Page.IsCallback; }
		}

		public virtual string StyleSetName
		{
			get { return styleSetName ?? string.Empty; }
			set { styleSetName = value; }
		}

		public virtual string StyleSetPath
		{
			get { return styleSetPath ?? string.Empty; }
			set { styleSetPath = value; }
		}

		public virtual bool EnableEmbeddedJavaScript
		{
			get { return true; }
		}

		internal AppStyleInfo AppStyleInfoInternal { get { return AppStyleInfo(); } }

		// The names of the marker attributes written so far, each with its number.
		public Dictionary<string, int> XAttributeHash
		{
			get
			{
				Dictionary<string, int> hash = new Dictionary<string, int>();
				for (int i = 0; i < xAttributeNames.Count; i++)
					hash[xAttributeNames[i]] = i;
				return hash;
			}
		}

		private void XAttributeName(string name)
		{
			if (!xAttributeNames.Contains(name))
				xAttributeNames.Add(name);
		}

		public bool HasClientEvents { get { return ClientEvents != null; } }

		public ClientEventsBase ClientEvents { get { return owner == null ? null : owner.ClientEventsObject; } }

		// Work done before the control renders.
		public virtual void HandlePreRender()
		{
		}

		// Registers the control's script descriptors with the page's ScriptManager.
		public virtual void RegisterScriptDescriptors()
		{
			Control c = Control;
			ScriptManager manager = c == null || c.Page == null ? null : ScriptManager.GetCurrent(c.Page);
			if (manager != null && c is IScriptControl)
				manager.RegisterScriptDescriptors((IScriptControl)c);
		}

		// Adds the script descriptors of a control to the list.
		protected virtual void RegisterIScriptControlScript(Control c, ArrayList scripts)
		{
			IScriptControl control = c as IScriptControl;
			if (control != null)
				foreach (ScriptDescriptor descriptor in control.GetScriptDescriptors())
					scripts.Add(descriptor);
		}

		// Reads the client objects the client posted; returns how many it took.
		protected virtual int LoadClientObjects(object[] objects)
		{
			return 0;
		}

		// Reads the state the client posted beside the properties, collections and objects.
		protected virtual void LoadAdditionalClientState(object state)
		{
		}

		// Writes the client state of the objects as a JSON list.
		protected void WriteClientObjects(StringBuilder builder, ArrayList objects)
		{
			builder.Append(serializer.Serialize(ToClient(objects)));
		}

		// Called when a template of the control was instantiated in the container.
		protected virtual void TemplateInstantiated(Infragistics.Web.UI.GridControls.TemplateContainer container)
		{
		}
	}

	public abstract partial class ClientEventsBase
	{
		// Writes the handlers as the client object takes them.
		public void Render(StringBuilder builder)
		{
			builder.Append(ToString());
		}
	}

	// The bot of a grid: it also writes the grid's client events into its script descriptor.
	public class GridBot : RunBot
	{
		public GridBot(IControlMain owner) : base(owner)
		{
		}

		protected internal override void PopulateScriptDescriptor(ScriptBehaviorDescriptor descriptor)
		{
			base.PopulateScriptDescriptor(descriptor);
			StringBuilder events = new StringBuilder();
			WriteClientEvents(events);
			if (events.Length > 0)
				descriptor.AddProperty("clientEvents", events.ToString());
		}

		protected virtual void WriteClientEvents(StringBuilder builder)
		{
			if (HasClientEvents)
				ClientEvents.Render(builder);
		}
	}

	// The state of the request the controls are built for.
	public static class AppSettings
	{
		// Whether the request is an asynchronous postback of an UpdatePanel.
		public static bool IsAjaxPostBack
		{
			get
			{
				HttpContext context = HttpContext.Current;
				Page page = context == null ? null : context.Handler as Page;
				ScriptManager manager = page == null ? null : ScriptManager.GetCurrent(page);
				return manager != null && manager.IsInAsyncPostBack;
			}
		}

		public static AppStylingManager AppStylingManager { get { return AppStylingManager.Current; } }
	}

	// The application styling of the request: the CSS rules the controls add.
	public class AppStylingManager
	{
		private readonly CssRegistry cssRegistry = new CssRegistry();

		internal static AppStylingManager Current
		{
			get
			{
				HttpContext context = HttpContext.Current;
				if (context == null)
					return new AppStylingManager();
				AppStylingManager manager = context.Items[typeof(AppStylingManager)] as AppStylingManager;
				if (manager == null)
					context.Items[typeof(AppStylingManager)] = manager = new AppStylingManager();
				return manager;
			}
		}

		public CssRegistry CssRegistry { get { return cssRegistry; } }
	}

	// CSS rules made for the controls, each under a generated class name.
	public class CssRegistry
	{
		private readonly Dictionary<string, string> classes = new Dictionary<string, string>();
		private readonly StringBuilder rules = new StringBuilder();

		// The class of the style under the selector ("{0}" stands for the class); the same style and
		// selector give the same class. The last argument asks for the rule to be written.
		public string Add(string style, string selector, bool register)
		{
			string key = selector + "|" + style;
			string name;
			if (!classes.TryGetValue(key, out name))
			{
				classes[key] = name = "igcss" + classes.Count;
				if (register)
					rules.Append(string.Format(selector, name)).Append(" {").Append(style).AppendLine("}");
			}
			return name;
		}

		// The rules to write into the page.
		public override string ToString()
		{
			return rules.ToString();
		}
	}
}

namespace Infragistics.Web.UI.GridControls
{
	using Infragistics.Web.UI.Framework;

	// The style bot of the hierarchical grid: the classes of its style roles.
	internal class HierarchicalGridStyleBot : StyleBot
	{
		public HierarchicalGridStyleBot(Control control, RunBot bot) : base(bot.AppStyleInfoInternal)
		{
		}
	}
}
