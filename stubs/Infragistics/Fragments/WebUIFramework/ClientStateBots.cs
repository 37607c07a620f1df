// Stand-in for the client-state part of the Infragistics.Web.UI framework's bots (RunBot, NavBot,
// StyleBot, StateBot, AppStyling.AppStyleInfo/RoleInfo; vendor library not available), as part 021's
// DataMenuBot uses them. A bot writes its control's client state (the properties, collections and
// objects the control sends to its client object) as JSON, and reads back what the client posts:
// changed item properties become queued server events, raised after the postback's data is loaded.
// The vendor's client scripts are not shipped. Written from the callers in this repo only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;

namespace Infragistics.Web.UI.Framework.AppStyling
{
	// A style role of a control: its CSS class is the control's class prefix and the role name.
	public class RoleInfo
	{
		public const int PrimaryAppstyleRole = 1;
		public const int Ignore = 0;

		// The third value is the role's CSS selector in the style sheet, if it has one.
		public RoleInfo(string name, int kind, object selector, int flags)
		{
			RoleName = name;
			Kind = kind;
			Selector = selector as string;
		}

		public string RoleName { get; set; }
		public string Selector { get; set; }
		public int Kind { get; private set; }
	}

	// The style roles of a control, by index, with its CSS class prefix and style sheet file.
	public class AppStyleInfo
	{
		public AppStyleInfo(string controlName, string cssFileName, string prefix, RoleInfo[] roles)
		{
			ControlName = controlName;
			CssFileName = cssFileName;
			Prefix = prefix;
			Roles = roles;
		}

		public string ControlName { get; private set; }
		public string CssFileName { get; private set; }
		public string Prefix { get; private set; }
		public RoleInfo[] Roles { get; private set; }
	}
}

namespace Infragistics.Web.UI.Framework
{
	using System.Web.Script.Serialization;
	using Infragistics.Web.UI.Framework.AppStyling;

	// An object that sends its settings to the client and takes back what the client changed.
	public interface IClientState
	{
		object[] SaveClientState();
		void LoadClientState(object[] state);
		// Takes the properties the client changed (by position; null: unchanged).
		void LoadClientProperties(object[] properties);
	}

	// The CSS classes of a control's style roles.
	public class StyleBot
	{
		private readonly AppStyleInfo info;

		public StyleBot(AppStyleInfo info)
		{
			this.info = info;
		}

		// The CSS class of the role at the index ("igdm_MenuItemVertical").
		public string GetStyleClassString(int index)
		{
			if (info == null || index < 0 || index >= info.Roles.Length)
				return string.Empty;
			return info.Prefix + info.Roles[index].RoleName;
		}

		// The class set on the object, or else the class of the role at the index.
		public string GetStyleClassString(int index, string cssClass)
		{
			return string.IsNullOrEmpty(cssClass) ? GetStyleClassString(index) : cssClass;
		}

		// The style sheet the control's classes come from.
		public StyleUtils.CSSStyleInfo StyleInfo
		{
			get { return new StyleUtils.CSSStyleInfo(info == null ? null : info.CssFileName, info == null ? null : info.Prefix); }
		}
	}

	// Reads the state flags the client sends (one bit per ClientUIFlags value).
	// The style sheet a control's classes come from.
	public static class StyleUtils
	{
		public class CSSStyleInfo
		{
			public CSSStyleInfo(string cssFileName, string prefix)
			{
				CssFileName = cssFileName;
				Prefix = prefix;
			}

			public string CssFileName { get; private set; }
			public string Prefix { get; private set; }
		}
	}

	// The browser a page is sent to, from the request's user agent.
	public class UserAgentInfo
	{
		private readonly string agent;

		public UserAgentInfo(string agent)
		{
			this.agent = agent ?? string.Empty;
		}

		public bool IsIE6 { get { return agent.IndexOf("MSIE 6.", StringComparison.Ordinal) >= 0; } }
	}

	public static class StateBot
	{
		public static bool CheckBoolFlag(int value, ClientUIFlags flag)
		{
			return (value & (1 << (int)flag)) != 0;
		}
	}

	public partial class RunBot
	{
		private static readonly JavaScriptSerializer serializer = new JavaScriptSerializer();
		private readonly Control control;
		private readonly Dictionary<string, object> clientProperties = new Dictionary<string, object>();
		private readonly Dictionary<ClientUIFlags, DefaultableBoolean> flags = new Dictionary<ClientUIFlags, DefaultableBoolean>();
		private readonly List<Pair> eventList = new List<Pair>();
		private StyleBot styleBot;

		public RunBot(IControlMain owner)
		{
			this.owner = owner as ControlMain;
			control = owner as Control;
		}

		protected Control Control { get { return control ?? owner; } }

		// The server events queued from the client's changes, raised after the data is loaded.
		protected List<Pair> EventList { get { return eventList; } }

		// The client state posted back, as the client sent it.
		protected object[] TransactionLists { get; private set; }

		protected bool LoadViewStateCalled { get; set; }

		protected virtual bool SupportsAjaxIndicator { get { return false; } }

		// The number of positional properties the control sends.
		protected virtual int PropCount { get { return 0; } }

		protected virtual bool DeferLoadPostDataProcessing { get { return false; } }

		public StyleBot StyleBot { get { return styleBot ?? (styleBot = CreateStyleBot()); } }

		protected virtual StyleBot CreateStyleBot()
		{
			return new StyleBot(AppStyleInfo());
		}

		public UserAgentInfo UserAgent
		{
			get
			{
				Control page = Control;
				return new UserAgentInfo(page != null && page.Page != null && System.Web.HttpContext.Current != null ? page.Page.Request.UserAgent : null);
			}
		}

		// The marker attributes of an element, from name/value pairs: name="value" ...
		public virtual string GetXAttributeString(params string[] namesAndValues)
		{
			StringBuilder attributes = new StringBuilder();
			for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
			{
				if (attributes.Length > 0)
					attributes.Append(' ');
				XAttributeName(namesAndValues[i]);
				attributes.Append(namesAndValues[i]).Append("=\"").Append(System.Web.HttpUtility.HtmlAttributeEncode(namesAndValues[i + 1])).Append('"');
			}
			return attributes.ToString();
		}

		protected virtual AppStyleInfo AppStyleInfo()
		{
			return null;
		}

		protected internal virtual void PopulateScriptDescriptor(ScriptBehaviorDescriptor descriptor)
		{
			StringBuilder state = new StringBuilder();
			WriteClientState(state);
			descriptor.AddProperty("clientState", state.ToString());
		}

		protected virtual void RegisterScripts(List<ScriptReference> scriptReferences)
		{
		}

		// The script of a control: its debug or release resource, by the page's debug setting.
		public ScriptReference ResolveScriptReference(string debugName, string releaseName, string fileName)
		{
			bool debug = control != null && control.Page != null && control.Page.Request != null && control.Page.Request.IsLocal;
			return new ScriptReference((debug ? debugName : releaseName) + "." + fileName, GetType().Assembly.FullName);
		}

		protected virtual void EnsureFlags()
		{
		}

		protected void EnsureFlag(ClientUIFlags flag, DefaultableBoolean value)
		{
			flags[flag] = value;
		}

		protected void WriteClientOnlyProperty(string name, object value)
		{
			clientProperties[name] = value;
		}

		protected virtual void SaveClientProperties()
		{
		}

		protected virtual void SaveClientCollections(ArrayList collectionList)
		{
		}

		protected virtual void LoadClientCollections(object[] data)
		{
		}

		protected virtual void SaveClientObjects(ArrayList propertyObjectList)
		{
		}

		// Writes the client-only properties as a JSON object, with the control's state flags.
		protected internal virtual void WriteClientProperties(StringBuilder builder)
		{
			int state = 0;
			foreach (KeyValuePair<ClientUIFlags, DefaultableBoolean> flag in flags)
				if (flag.Value == DefaultableBoolean.True)
					state |= 1 << (int)flag.Key;
			Dictionary<string, object> properties = new Dictionary<string, object>(clientProperties);
			properties["flags"] = state;
			properties["flagsSet"] = flags.Count;
			builder.Append(serializer.Serialize(properties));
		}

		// The whole client state: [properties, collections, objects], each collection a list of its
		// objects' client state.
		protected internal void WriteClientState(StringBuilder builder)
		{
			clientProperties.Clear();
			flags.Clear();
			EnsureFlags();
			SaveClientProperties();
			ArrayList collections = new ArrayList();
			SaveClientCollections(collections);
			ArrayList objects = new ArrayList();
			SaveClientObjects(objects);
			builder.Append('[');
			WriteClientProperties(builder);
			builder.Append(',');
			builder.Append(serializer.Serialize(ToClient(collections)));
			builder.Append(',');
			builder.Append(serializer.Serialize(ToClient(objects)));
			builder.Append(']');
		}

		private static object ToClient(object value)
		{
			IClientState state = value as IClientState;
			if (state != null)
				return state.SaveClientState();
			IList list = value as IList;
			if (list != null)
			{
				object[] items = new object[list.Count];
				for (int i = 0; i < list.Count; i++)
					items[i] = ToClient(list[i]);
				return items;
			}
			return value;
		}

		// Takes the client state the client posted: [properties, collections, objects]; the
		// collection changes become queued events.
		public void LoadClientState(string json)
		{
			if (string.IsNullOrEmpty(json))
				return;
			object[] state = serializer.DeserializeObject(json) as object[];
			if (state == null)
				return;
			TransactionLists = state;
			if (state.Length > 1 && state[1] is object[])
				LoadClientCollections((object[])state[1]);
			if (state.Length > 2 && state[2] is object[] && ((object[])state[2]).Length > 0)
				LoadClientObjects((object[])state[2]);
			if (state.Length > 3 && state[3] != null)
				LoadAdditionalClientState(state[3]);
		}

		protected virtual void RaisePostDataChangedEvent()
		{
		}

		// Raises the events queued from the posted client state, once.
		protected internal virtual void HandleRaisePostDataChangedEvent()
		{
			RaisePostDataChangedEvent();
			eventList.Clear();
		}
	}

	// An item of a navigation control (menu, tree): its child items and its address in the
	// control ("0.2" is the third child of the first root item).
	public abstract class NavItem
	{
		private readonly List<NavItem> items = new List<NavItem>();
		private NavItem parent;
		private INavItemOwner owner;

		public NavItem Parent { get { return parent; } }

		protected IList<NavItem> NavItems { get { return items; } }

		internal INavItemOwner Owner { get { return parent != null ? parent.Owner : owner; } set { owner = value; } }

		protected void AddNavItem(NavItem item)
		{
			item.parent = this;
			items.Add(item);
		}

		internal IList<NavItem> ChildItems { get { return items; } }

		public string FullAddress
		{
			get
			{
				int index = parent != null ? parent.items.IndexOf(this) : Owner != null ? Owner.RootItems.IndexOf(this) : -1;
				return parent != null ? parent.FullAddress + "." + index : index.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		// The item's state flags as the client keeps them.
		public int ItemState { get; set; }

		// Takes the properties the client changed (by property index, null: unchanged); a change the
		// control's bot turns into an event is not applied here.
		public void CallLoadClientProperties(object[] properties)
		{
			if (properties == null)
				return;
			NavBot bot = Owner == null ? null : Owner.RunBot as NavBot;
			for (int i = 0; i < properties.Length; i++)
			{
				if (properties[i] == null)
					continue;
				if (bot == null || !bot.FormatCollectionEventInternal(this, i, properties[i]))
					LoadClientProperty(i, properties[i]);
			}
		}

		protected virtual void LoadClientProperty(int index, object value)
		{
			if (index == NavItemProps.ItemState)
				ItemState = Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	// A control that holds navigation items.
	public interface INavItemOwner : IControlMain
	{
		IList<NavItem> RootItems { get; }
	}

	public static class NavItemProps
	{
		public const int ItemState = 0;
	}

	// The bot of a navigation control: it finds items by address and turns the item changes the
	// client posts into events.
	public abstract class NavBot : RunBot
	{
		protected NavBot(IControlMain owner) : base(owner)
		{
		}

		protected NavItem ResolveItem(string address)
		{
			INavItemOwner owner = Control as INavItemOwner;
			if (owner == null || string.IsNullOrEmpty(address))
				return null;
			IList<NavItem> items = owner.RootItems;
			NavItem item = null;
			foreach (string part in address.Split('.'))
			{
				int index;
				if (items == null || !int.TryParse(part, out index) || index < 0 || index >= items.Count)
					return null;
				item = items[index];
				items = item.ChildItems;
			}
			return item;
		}

		// True when the change became a queued event (and is not applied to the item).
		protected virtual bool FormatCollectionEvent(NavItem item, int propIndex, object value)
		{
			return false;
		}

		internal bool FormatCollectionEventInternal(NavItem item, int propIndex, object value)
		{
			return FormatCollectionEvent(item, propIndex, value);
		}
	}
}

namespace Infragistics.Web.UI.NavigationControls
{
	using System.Collections.Generic;
	using System.Web.UI.WebControls;
	using Infragistics.Web.UI.Framework;

	// The CSS class properties of the menus (indexes of the data menu's style roles).
	public static class WebMenu
	{
		public enum CssProps
		{
			CssClassVerticalActive = 1,
			CssClassVerticalDisabled = 2,
			CssClassHorizontalActive = 27,
			CssClassHorizontalDisabled = 28
		}
	}

	// The data menu's CSS class properties (indexes of its style roles).
	public enum DataMenuProps
	{
		RootGroupClassVertical = 3,
		RootItemClassVertical = 4,
		RootItemIconClassVertical = 5,
		RootItemLinkClassVertical = 6,
		CssClassRootItemSelectedVertical = 7,
		CssClassRootItemActiveVertical = 8,
		CssClassRootItemHoverVertical = 9,
		CssClassRootItemDisabledVertical = 10,
		GroupClassVertical = 11,
		ItemClassVertical = 12,
		ItemLinkClassVertical = 13,
		ParentItemClassVertical = 14,
		ParentItemLinkClassVertical = 15,
		CssClassSelectedItemVertical = 16,
		CssClassActiveItemVertical = 17,
		CssClassHoverItemVertical = 18,
		CssClassDisabledItemVertical = 19,
		RootGroupClassHorizontal = 29,
		RootItemClassHorizontal = 30,
		RootItemIconClassHorizontal = 31,
		RootItemLinkClassHorizontal = 32,
		CssClassRootItemSelectedHorizontal = 33,
		CssClassRootItemActiveHorizontal = 34,
		CssClassRootItemHoverHorizontal = 35,
		CssClassRootItemDisabledHorizontal = 36,
		GroupClassHorizontal = 37,
		ItemClassHorizontal = 38,
		ItemLinkClassHorizontal = 39,
		ParentItemClassHorizontal = 40,
		ParentItemLinkClassHorizontal = 41,
		CssClassSelectedItemHorizontal = 42,
		CssClassActiveItemHorizontal = 43,
		CssClassHoverItemHorizontal = 44,
		CssClassDisabledItemHorizontal = 45
	}

	public static class DataMenuItemProps
	{
		// The client reports a click of the item under this property index.
		public const int Clicked = 1;
	}

	// The settings of a menu group (the sub-menu of an item, or the root group of the menu).
	public class DataMenuGroupSettings : IClientState
	{
		// The address of the item the group belongs to ("-1": the menu's root group).
		public string OwnerItemFullAddress { get; set; }

		object[] IClientState.SaveClientState() { return new object[] { OwnerItemFullAddress }; }
		void IClientState.LoadClientState(object[] state) { }
		void IClientState.LoadClientProperties(object[] properties) { }
	}

	// The settings every item of the menu shares.
	public class DataMenuItemSettings : IClientState
	{
		object[] IClientState.SaveClientState() { return new object[0]; }
		void IClientState.LoadClientState(object[] state) { }
		void IClientState.LoadClientProperties(object[] properties) { }
	}

	public class DataMenuItem : NavItem, IClientState
	{
		private readonly DataMenuGroupSettings groupSettings = new DataMenuGroupSettings();

		public string Text { get; set; }

		public DataMenuGroupSettings GroupSettings { get { return groupSettings; } }

		public bool Selected
		{
			get { return StateBot.CheckBoolFlag(ItemState, ClientUIFlags.Selected); }
			set { ItemState = value ? ItemState | 1 << (int)ClientUIFlags.Selected : ItemState & ~(1 << (int)ClientUIFlags.Selected); }
		}

		public IList<NavItem> Items { get { return NavItems; } }

		public DataMenuItem Add(string text)
		{
			DataMenuItem item = new DataMenuItem { Text = text };
			AddNavItem(item);
			return item;
		}

		object[] IClientState.SaveClientState() { return new object[] { Text, ItemState }; }
		void IClientState.LoadClientState(object[] state) { }
		void IClientState.LoadClientProperties(object[] properties) { CallLoadClientProperties(properties); }
	}

	public class DataMenuItemEventArgs : EventArgs
	{
		public DataMenuItemEventArgs(DataMenuItem item)
		{
			Item = item;
		}

		public DataMenuItem Item { get; private set; }
	}

	public partial class WebDataMenu : INavItemOwner
	{
		private readonly List<NavItem> items = new List<NavItem>();
		private readonly DataMenuGroupSettings groupSettings = new DataMenuGroupSettings();
		private readonly DataMenuItemSettings itemSettings = new DataMenuItemSettings();
		private RunBot runBot;

		public RunBot RunBot { get { return runBot ?? (runBot = new DataMenuBot(this)); } }

		public IList<NavItem> Items { get { return items; } }

		IList<NavItem> INavItemOwner.RootItems { get { return items; } }

		public DataMenuItem Add(string text)
		{
			DataMenuItem item = new DataMenuItem { Text = text, Owner = this };
			items.Add(item);
			return item;
		}

		// Every item of the menu, each before its children.
		public ArrayList Allitems
		{
			get
			{
				ArrayList all = new ArrayList();
				AddAll(items, all);
				return all;
			}
		}

		private static void AddAll(IList<NavItem> list, ArrayList all)
		{
			foreach (NavItem item in list)
			{
				all.Add(item);
				AddAll(item.ChildItems, all);
			}
		}

		public DataMenuGroupSettings GroupSettings { get { return groupSettings; } }

		public DataMenuItemSettings ItemSettings { get { return itemSettings; } }

		public bool EnableScrolling
		{
			get { object o = ViewState["EnableScrolling"]; return o == null || (bool)o; }
			set { ViewState["EnableScrolling"] = value; }
		}

		public int SubMenuClosingDelay
		{
			get { object o = ViewState["SubMenuClosingDelay"]; return o == null ? 500 : (int)o; }
			set { ViewState["SubMenuClosingDelay"] = value; }
		}

		public int SubMenuOpeningDelay
		{
			get { object o = ViewState["SubMenuOpeningDelay"]; return o == null ? 0 : (int)o; }
			set { ViewState["SubMenuOpeningDelay"] = value; }
		}

		public bool ActivateOnHover
		{
			get { object o = ViewState["ActivateOnHover"]; return o == null || (bool)o; }
			set { ViewState["ActivateOnHover"] = value; }
		}

		public bool CloseMenuOnClick
		{
			get { object o = ViewState["CloseMenuOnClick"]; return o != null && (bool)o; }
			set { ViewState["CloseMenuOnClick"] = value; }
		}

		public DataMenuItem SelectedItem { get; set; }

		public event EventHandler<DataMenuItemEventArgs> ItemSelected;

		internal void OnItemSelected(DataMenuItemEventArgs e)
		{
			if (ItemSelected != null)
				ItemSelected(this, e);
		}
	}
}
