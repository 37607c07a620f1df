// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) UltraWebNavigator controls:
// UltraWebTree (Node, Leaf, Nodes, levels, demand load) and UltraWebMenu (Item), as the
// application (parts 008, 034, 035) uses them; the tree's client events are part 025's
// TreeClientSideEvents. Written from the callers in this repo only.
// Tree and menu render nested lists of links. A node or item with a TargetUrl links there; any
// other one posts back "click:<path>" (IPostBackEventHandler; the path is the index of the node at
// each level, "0.2") and raises NodeClicked / MenuItemClicked with it; a node's loaded children
// open and close in the browser; a node that loads on demand gets them from DemandLoad through a
// client callback (without a page, it posts "expand:<path>"). The tree keeps its nodes, selection,
// check marks and client events in view state; a checked box posts "<tree>$cb$<path>". A menu shown
// as a toolbar's drop-down opens through the client function igmenu_showMenu. A node's <li> carries
// its data key, data path and target frame (data-key, data-path, data-frame); the tree's client
// event InitializeTree is called with the tree's id once the tree is written.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.UltraWebNavigator
{
	public enum CheckBoxes { NotSet, True, False }

	/// <summary>
	/// A tree node's own data: text, links, images, check box, tag.
	/// </summary>
	public class Leaf
	{
		public string Text { get; set; }
		public object DataKey { get; set; }
		public string DataPath { get; set; }
		public string ImageUrl { get; set; }
		public string SelectedImageUrl { get; set; }
		public string TargetUrl { get; set; }
		public string TargetFrame { get; set; }
		public string ToolTip { get; set; }
		public object Tag { get; set; }
		public CheckBoxes CheckBox { get; set; }
		public bool Checked { get; set; }
	}

	public class Node : Leaf
	{
		private Nodes nodes;

		public Node()
		{
		}

		public Node(string text, string dataKey, string imageUrl, string targetUrl, string targetFrame)
		{
			Text = text;
			DataKey = dataKey;
			ImageUrl = imageUrl;
			TargetUrl = targetUrl;
			TargetFrame = targetFrame;
		}

		public Nodes Nodes
		{
			get
			{
				if (nodes == null)
					nodes = new Nodes(this);
				return nodes;
			}
		}

		public Node Parent { get; internal set; }
		public bool Expanded { get; set; }
		public bool LoadOnDemand { get; set; }

		/// <summary>
		/// The node shows as selected (a tree with no SelectedNode selects it).
		/// </summary>
		public bool Selected { get; set; }
		public bool HasChildren { get { return nodes != null && nodes.Count > 0; } }

		public int Level
		{
			get { return Parent == null ? 0 : Parent.Level + 1; }
		}

		/// <summary>
		/// Index of the node at each level from the root, joined with dots ("0.2").
		/// </summary>
		public string Path
		{
			get
			{
				string index = ParentCollection == null ? "0" : ParentCollection.IndexOf(this).ToString(CultureInfo.InvariantCulture);
				return Parent == null ? index : Parent.Path + "." + index;
			}
		}

		internal LeafCollection ParentCollection { get; set; }
	}

	public class LeafCollection : IEnumerable
	{
		private readonly List<Node> list = new List<Node>();
		private readonly Node parent;

		internal LeafCollection(Node parent)
		{
			this.parent = parent;
		}

		public int Count { get { return list.Count; } }
		public Node this[int index] { get { return list[index]; } }
		public int IndexOf(Node node) { return list.IndexOf(node); }

		public Node Add(Node node)
		{
			node.Parent = parent;
			node.ParentCollection = this;
			list.Add(node);
			return node;
		}

		public void Remove(Node node) { list.Remove(node); }
		public void Clear() { list.Clear(); }
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	public class Nodes : LeafCollection
	{
		public Nodes() : base(null)
		{
		}

		internal Nodes(Node parent) : base(parent)
		{
		}
	}

	/// <summary>
	/// Settings of the nodes of one level of the tree.
	/// </summary>
	public class Level
	{
		public CheckBoxes LevelCheckBoxes { get; set; }
	}

	public class Levels : IEnumerable
	{
		private readonly Dictionary<int, Level> levels = new Dictionary<int, Level>();

		public Level this[int index]
		{
			get
			{
				Level level;
				if (!levels.TryGetValue(index, out level))
					levels[index] = level = new Level();
				return level;
			}
		}

		public int Count { get { return levels.Count; } }

		public IEnumerator GetEnumerator() { return levels.Values.GetEnumerator(); }

		internal bool Allows(int index)
		{
			Level level;
			return !levels.TryGetValue(index, out level) || level.LevelCheckBoxes != CheckBoxes.False;
		}
	}

	public class WebTreeNodeEventArgs : EventArgs
	{
		public WebTreeNodeEventArgs(Node node)
		{
			Node = node;
		}

		public Node Node { get; private set; }
		public bool Cancel { get; set; }
	}

	public class WebMenuItemEventArgs : EventArgs
	{
		public WebMenuItemEventArgs(Item item)
		{
			Item = item;
		}

		public Item Item { get; private set; }
		public bool Cancel { get; set; }
	}

	public delegate void DemandLoadEventHandler(object sender, WebTreeNodeEventArgs e);
	public delegate void NodeClickedEventHandler(object sender, WebTreeNodeEventArgs e);
	public delegate void NodeCheckedEventHandler(object sender, WebTreeNodeEventArgs e);
	public delegate void ItemClickedEventHandler(object sender, WebMenuItemEventArgs e);

	/// <summary>
	/// Links, check boxes and postbacks shared by the tree and the menu.
	/// </summary>
	public abstract class NavigatorBase : WebControl, IPostBackEventHandler
	{
		protected NavigatorBase() : base(HtmlTextWriterTag.Div)
		{
		}

		public string ImageDirectory { get; set; }

		/// <summary>
		/// The resetProperties argument is ignored in this stub, and the call only passes the
		/// control and file name on; in Infragistics, passing true resets the control's properties
		/// to their defaults before the preset file is applied.
		/// </summary>
		public void LoadPreset(string fileName, bool resetProperties)
		{
			UltraWebGrid.Presets.Load(this, fileName);
		}

		internal string PostBackLink(string argument)
		{
			if (Page == null)
				return "javascript:__doPostBack('" + UniqueID + "','" + argument + "')";
			return Page.ClientScript.GetPostBackClientHyperlink(this, argument, false);
		}

		internal string ResolveImage(string image)
		{
			if (!string.IsNullOrEmpty(ImageDirectory) && image.IndexOf('/') < 0 && image.IndexOf(':') < 0)
				image = ImageDirectory.TrimEnd('/') + "/" + image;
			return ResolveClientUrl(image);
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			if (ID == null)
				writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			base.AddAttributesToRender(writer);
		}

		protected void RenderLink(HtmlTextWriter writer, string text, string imageUrl, string targetUrl, string targetFrame, string toolTip, string path, string onClick)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Href, string.IsNullOrEmpty(targetUrl) ? PostBackLink("click:" + path) : targetUrl.Trim('"'));
			if (!string.IsNullOrEmpty(targetUrl) && !string.IsNullOrEmpty(targetFrame) && !targetUrl.Trim('"').StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
				writer.AddAttribute(HtmlTextWriterAttribute.Target, targetFrame);
			if (!string.IsNullOrEmpty(toolTip))
				writer.AddAttribute(HtmlTextWriterAttribute.Title, toolTip);
			if (!string.IsNullOrEmpty(onClick))
				writer.AddAttribute(HtmlTextWriterAttribute.Onclick, onClick);
			writer.RenderBeginTag(HtmlTextWriterTag.A);
			if (!string.IsNullOrEmpty(imageUrl))
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Src, ResolveImage(imageUrl));
				writer.AddAttribute(HtmlTextWriterAttribute.Alt, string.Empty);
				writer.RenderBeginTag(HtmlTextWriterTag.Img);
				writer.RenderEndTag();
			}
			writer.Write(HttpUtility.HtmlEncode(text ?? string.Empty));
			writer.RenderEndTag();
		}

		void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
		{
			int colon = (eventArgument ?? string.Empty).IndexOf(':');
			if (colon > 0)
				OnCommand(eventArgument.Substring(0, colon), eventArgument.Substring(colon + 1));
		}

		protected abstract void OnCommand(string command, string path);

		internal static int[] ParsePath(string path)
		{
			return Array.ConvertAll(path.Split('.'), s => int.Parse(s, CultureInfo.InvariantCulture));
		}
	}

	public class UltraWebTree : NavigatorBase, IPostBackDataHandler, ICallbackEventHandler
	{
		private string callbackResult;
		private readonly Nodes nodes = new Nodes();
		private readonly Levels levels = new Levels();
		private TreeClientSideEvents clientSideEvents;
		private readonly List<Node> checkedChanged = new List<Node>();

		public event DemandLoadEventHandler DemandLoad;
		public event NodeClickedEventHandler NodeClicked;
		public event NodeCheckedEventHandler NodeChecked;

		private Node selectedNode;

		public Nodes Nodes { get { return nodes; } }
		public Levels Levels { get { return levels; } }

		public Node SelectedNode
		{
			get { return selectedNode ?? Find(nodes, n => n.Selected); }
			set
			{
				if (selectedNode != null)
					selectedNode.Selected = false;
				selectedNode = value;
				if (value != null)
					value.Selected = true;
			}
		}
		public bool CheckBoxes { get; set; }

		public TreeClientSideEvents ClientSideEvents
		{
			get
			{
				if (clientSideEvents == null)
				{
					clientSideEvents = new TreeClientSideEvents();
					if (IsTrackingViewState)
						((IStateManager)clientSideEvents).TrackViewState();
				}
				return clientSideEvents;
			}
		}

		/// <summary>
		/// The node with this path ("0.2"), or whose data key or data path is this text.
		/// </summary>
		public Node GetNodeFromId(string id)
		{
			if (string.IsNullOrEmpty(id))
				return null;
			Node found = Find(nodes, n => Convert.ToString(n.DataKey, CultureInfo.InvariantCulture) == id || n.DataPath == id);
			if (found != null)
				return found;
			try
			{
				return FromPath(id);
			}
			catch (FormatException)
			{
				return null;
			}
		}

		public void ExpandAll()
		{
			Find(nodes, n => { n.Expanded = true; return false; });
		}

		private static Node Find(LeafCollection collection, Predicate<Node> match)
		{
			foreach (Node n in collection)
			{
				if (match(n))
					return n;
				if (n.HasChildren)
				{
					Node found = Find(n.Nodes, match);
					if (found != null)
						return found;
				}
			}
			return null;
		}

		private Node FromPath(string path)
		{
			LeafCollection collection = nodes;
			Node node = null;
			foreach (int i in ParsePath(path))
			{
				if (collection == null || i < 0 || i >= collection.Count)
					return null;
				node = collection[i];
				collection = node.HasChildren ? node.Nodes : null;
			}
			return node;
		}

		private bool HasCheckBox(Node node)
		{
			if (node.CheckBox == UltraWebNavigator.CheckBoxes.False)
				return false;
			if (node.CheckBox == UltraWebNavigator.CheckBoxes.True)
				return true;
			return CheckBoxes && levels.Allows(node.Level);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (Page != null)
				Page.RegisterRequiresPostBack(this);
		}

		protected override void OnCommand(string command, string path)
		{
			Node node = FromPath(path);
			if (node == null)
				return;
			if (command == "click")
			{
				SelectedNode = node;
				if (NodeClicked != null)
					NodeClicked(this, new WebTreeNodeEventArgs(node));
			}
			else if (command == "expand")
			{
				node.Expanded = !node.Expanded;
				if (node.Expanded && node.LoadOnDemand)
				{
					if (DemandLoad != null)
						DemandLoad(this, new WebTreeNodeEventArgs(node));
					node.LoadOnDemand = false;
				}
			}
		}

		void ICallbackEventHandler.RaiseCallbackEvent(string eventArgument)
		{
			Node node = FromPath(eventArgument);
			callbackResult = string.Empty;
			if (node == null)
				return;
			if (node.LoadOnDemand)
			{
				node.Expanded = true;
				if (DemandLoad != null)
					DemandLoad(this, new WebTreeNodeEventArgs(node));
				node.LoadOnDemand = false;
			}
			if (!node.HasChildren)
				return;
			StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
			RenderNodes(new HtmlTextWriter(text), node.Nodes, false);
			callbackResult = text.ToString();
		}

		string ICallbackEventHandler.GetCallbackResult()
		{
			return callbackResult;
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			writer.AddAttribute(HtmlTextWriterAttribute.Value, SelectedNode != null ? SelectedNode.Path : string.Empty);
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
			RenderNodes(writer, nodes, false);
			if (clientSideEvents != null && !string.IsNullOrEmpty(clientSideEvents.InitializeTree))
				writer.Write("<script type=\"text/javascript\">" + clientSideEvents.InitializeTree + "('" + ClientID + "');</script>");
		}

		private void RenderNodes(HtmlTextWriter writer, LeafCollection collection, bool hidden)
		{
			if (hidden)
				writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
			writer.RenderBeginTag(HtmlTextWriterTag.Ul);
			foreach (Node node in collection)
			{
				string path = node.Path;
				if (node == SelectedNode)
					writer.AddAttribute(HtmlTextWriterAttribute.Class, "selected");
				// The node's data key, data path and target frame, for the page's client script.
				writer.AddAttribute("data-key", Convert.ToString(node.DataKey, CultureInfo.InvariantCulture));
				writer.AddAttribute("data-path", node.DataPath);
				writer.AddAttribute("data-frame", node.TargetFrame);
				writer.RenderBeginTag(HtmlTextWriterTag.Li);
				if (node.HasChildren)
				{
					// Loaded children open and close in the browser; the field "<tree>$ex$<path>"
					// carries the node's state to the server with the next postback.
					string field = ClientID + "_ex_" + path;
					writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
					writer.AddAttribute(HtmlTextWriterAttribute.Id, field);
					writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + IdSeparator + "ex" + IdSeparator + path);
					writer.AddAttribute(HtmlTextWriterAttribute.Value, node.Expanded ? "1" : "0");
					writer.RenderBeginTag(HtmlTextWriterTag.Input);
					writer.RenderEndTag();
					writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
					writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "var u=this.parentNode.querySelector(':scope>ul'),o=u.style.display=='none';u.style.display=o?'':'none';this.innerHTML=o?'-':'+';document.getElementById('" + field + "').value=o?'1':'0';return false;");
				}
				else if (node.LoadOnDemand && Page != null)
				{
					// A node that loads on demand asks the page for its children (a client callback:
					// DemandLoad runs, the page is not posted back) and shows them in the browser.
					writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
					writer.AddAttribute(HtmlTextWriterAttribute.Onclick, Page.ClientScript.GetCallbackEventReference(this, "'" + path + "'",
						"function(h,a){a.parentNode.insertAdjacentHTML('beforeend',h);a.innerHTML='-';a.onclick=function(){var u=a.parentNode.querySelector(':scope>ul'),o=u.style.display=='none';u.style.display=o?'':'none';a.innerHTML=o?'-':'+';return false;};}",
						"this", true) + ";return false;");
				}
				else if (node.LoadOnDemand)
					writer.AddAttribute(HtmlTextWriterAttribute.Href, PostBackLink("expand:" + path));
				if (node.HasChildren || node.LoadOnDemand)
				{
					writer.RenderBeginTag(HtmlTextWriterTag.A);
					writer.Write(node.Expanded ? "-" : "+");
					writer.RenderEndTag();
					writer.Write(" ");
				}
				if (HasCheckBox(node))
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Type, "checkbox");
					writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + IdSeparator + "cb" + IdSeparator + path);
					if (node.Checked)
						writer.AddAttribute(HtmlTextWriterAttribute.Checked, "checked");
					if (clientSideEvents != null && !string.IsNullOrEmpty(clientSideEvents.NodeChecked))
						writer.AddAttribute(HtmlTextWriterAttribute.Onclick, clientSideEvents.NodeChecked + "('" + ClientID + "','" + path + "',this.checked)");
					writer.RenderBeginTag(HtmlTextWriterTag.Input);
					writer.RenderEndTag();
				}
				string onClick = clientSideEvents != null && !string.IsNullOrEmpty(clientSideEvents.NodeClick)
					? clientSideEvents.NodeClick + "('" + ClientID + "','" + path + "')" : null;
				RenderLink(writer, node.Text, node == SelectedNode && !string.IsNullOrEmpty(node.SelectedImageUrl) ? node.SelectedImageUrl : node.ImageUrl,
					node.TargetUrl, node.TargetFrame, node.ToolTip, path, onClick);
				if (node.HasChildren)
					RenderNodes(writer, node.Nodes, !node.Expanded);
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}

		protected override object SaveViewState()
		{
			return new object[] { base.SaveViewState(), SaveNodes(nodes), SelectedNode != null ? SelectedNode.Path : null,
				clientSideEvents != null ? ((IStateManager)clientSideEvents).SaveViewState() : null };
		}

		protected override void TrackViewState()
		{
			base.TrackViewState();
			if (clientSideEvents != null)
				((IStateManager)clientSideEvents).TrackViewState();
		}

		private static object[] SaveNodes(LeafCollection collection)
		{
			List<object> list = new List<object>();
			foreach (Node n in collection)
				list.Add(new object[] {
					n.Text, Convert.ToString(n.DataKey, CultureInfo.InvariantCulture), n.DataPath, n.ImageUrl, n.SelectedImageUrl,
					n.TargetUrl, n.TargetFrame, n.ToolTip, n.Tag as string, (int)n.CheckBox, n.Checked, n.Expanded, n.LoadOnDemand,
					n.HasChildren ? SaveNodes(n.Nodes) : null });
			return list.ToArray();
		}

		private static void LoadNodes(LeafCollection collection, object[] saved)
		{
			foreach (object[] s in saved)
			{
				Node n = new Node((string)s[0], (string)s[1], (string)s[3], (string)s[5], (string)s[6]);
				n.DataPath = (string)s[2];
				n.SelectedImageUrl = (string)s[4];
				n.ToolTip = (string)s[7];
				n.Tag = s[8];
				n.CheckBox = (UltraWebNavigator.CheckBoxes)(int)s[9];
				n.Checked = (bool)s[10];
				n.Expanded = (bool)s[11];
				n.LoadOnDemand = (bool)s[12];
				collection.Add(n);
				if (s[13] != null)
					LoadNodes(n.Nodes, (object[])s[13]);
			}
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
			if (nodes.Count == 0)
				LoadNodes(nodes, (object[])state[1]);
			if (state[2] != null)
				SelectedNode = FromPath((string)state[2]);
			// The client events set on the first request (the page sets them once) stay.
			if (state.Length > 3 && state[3] != null)
				((IStateManager)ClientSideEvents).LoadViewState(state[3]);
		}

		bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			if (postCollection[postDataKey] == null)
				return false;
			string prefix = UniqueID + IdSeparator + "cb" + IdSeparator;
			Find(nodes, n =>
			{
				string expanded = postCollection[UniqueID + IdSeparator + "ex" + IdSeparator + n.Path];
				if (expanded != null)
					n.Expanded = expanded == "1";
				if (HasCheckBox(n))
				{
					bool now = postCollection[prefix + n.Path] != null;
					if (now != n.Checked)
					{
						n.Checked = now;
						checkedChanged.Add(n);
					}
				}
				return false;
			});
			return checkedChanged.Count > 0;
		}

		void IPostBackDataHandler.RaisePostDataChangedEvent()
		{
			foreach (Node n in checkedChanged)
				if (NodeChecked != null)
					NodeChecked(this, new WebTreeNodeEventArgs(n));
			checkedChanged.Clear();
		}
	}

	/// <summary>
	/// An item of the menu, with its sub-items.
	/// </summary>
	public class Item
	{
		private ItemCollection items;

		public Item()
		{
		}

		public Item(string text, string dataKey, string imageUrl, string targetUrl, string targetFrame)
		{
			Text = text;
			DataKey = dataKey;
			ImageUrl = imageUrl;
			TargetUrl = targetUrl;
			TargetFrame = targetFrame;
		}

		public string Text { get; set; }
		public object DataKey { get; set; }
		public string ImageUrl { get; set; }
		public string TargetUrl { get; set; }
		public string TargetFrame { get; set; }
		public string ToolTip { get; set; }
		public object Tag { get; set; }
		public Item Parent { get; internal set; }

		public ItemCollection Items
		{
			get
			{
				if (items == null)
					items = new ItemCollection(this);
				return items;
			}
		}

		internal bool HasItems { get { return items != null && items.Count > 0; } }
	}

	public class ItemCollection : IEnumerable
	{
		private readonly List<Item> list = new List<Item>();
		private readonly Item parent;

		internal ItemCollection(Item parent)
		{
			this.parent = parent;
		}

		public int Count { get { return list.Count; } }
		public Item this[int index] { get { return list[index]; } }
		public int IndexOf(Item item) { return list.IndexOf(item); }

		public Item Add(Item item)
		{
			item.Parent = parent;
			list.Add(item);
			return item;
		}

		public void Remove(Item item) { list.Remove(item); }
		public void Clear() { list.Clear(); }
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	public class UltraWebMenu : NavigatorBase
	{
		private readonly ItemCollection items = new ItemCollection(null);
		private object[] renderedItems;

		public event ItemClickedEventHandler MenuItemClicked;

		public ItemCollection Items { get { return items; } }

		// The client function of the menus: igmenu_showMenu(name, event) shows the menu whose client id
		// without underscores is the name (a toolbar's drop-down links to it) at the point of the click
		// and hides it at the next click.
		private const string ShowMenuScript =
			"var igmenu_point = { x: 0, y: 0 };\n" +
			"document.addEventListener('mousedown', function (e) { igmenu_point = { x: e.pageX, y: e.pageY }; }, true);\n" +
			"function igmenu_showMenu(name, e) {\n" +
			"  var menu = document.querySelector('[data-igmenu=\"' + name + '\"]');\n" +
			"  if (!menu) return;\n" +
			"  var p = e && e.pageX !== undefined ? { x: e.pageX, y: e.pageY } : igmenu_point;\n" +
			"  menu.style.cssText += ';display:block;position:absolute;z-index:100;background:#fff;border:1px solid #999;left:' + p.x + 'px;top:' + p.y + 'px';\n" +
			"  setTimeout(function () { document.addEventListener('click', function hide() { menu.style.display = 'none'; document.removeEventListener('click', hide); }); }, 0);\n" +
			"}\n";

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (Page != null)
				Page.ClientScript.RegisterClientScriptBlock(typeof(UltraWebMenu), "igmenu_showMenu", ShowMenuScript, true);
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute("data-igmenu", ClientID.Replace("_", string.Empty));
			base.AddAttributesToRender(writer);
		}

		protected override void OnCommand(string command, string path)
		{
			if (command != "click")
				return;
			Item item = FromPath(items, path);
			if (item == null && renderedItems != null)
			{
				// The page did not build the menu again: the item comes from the last render.
				ItemCollection saved = new ItemCollection(null);
				LoadItems(saved, renderedItems);
				item = FromPath(saved, path);
			}
			if (item != null && MenuItemClicked != null)
				MenuItemClicked(this, new WebMenuItemEventArgs(item));
		}

		private static Item FromPath(ItemCollection collection, string path)
		{
			Item item = null;
			foreach (int i in ParsePath(path))
			{
				if (collection == null || i < 0 || i >= collection.Count)
					return null;
				item = collection[i];
				collection = item.HasItems ? item.Items : null;
			}
			return item;
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			ItemCollection shown = items;
			if (items.Count == 0 && renderedItems != null)
			{
				// The page built the menu on its first request only: the menu kept in view state shows.
				shown = new ItemCollection(null);
				LoadItems(shown, renderedItems);
			}
			RenderItems(writer, shown, null);
		}

		private void RenderItems(HtmlTextWriter writer, ItemCollection collection, string parentPath)
		{
			writer.RenderBeginTag(HtmlTextWriterTag.Ul);
			for (int i = 0; i < collection.Count; i++)
			{
				Item item = collection[i];
				string path = parentPath == null ? i.ToString(CultureInfo.InvariantCulture) : parentPath + "." + i.ToString(CultureInfo.InvariantCulture);
				writer.RenderBeginTag(HtmlTextWriterTag.Li);
				RenderLink(writer, item.Text, item.ImageUrl, item.TargetUrl, item.TargetFrame, item.ToolTip, path, null);
				if (item.HasItems)
					RenderItems(writer, item.Items, path);
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}

		protected override object SaveViewState()
		{
			return new object[] { base.SaveViewState(), items.Count == 0 && renderedItems != null ? renderedItems : SaveItems(items) };
		}

		private static object[] SaveItems(ItemCollection collection)
		{
			List<object> list = new List<object>();
			foreach (Item i in collection)
				list.Add(new object[] {
					i.Text, Convert.ToString(i.DataKey, CultureInfo.InvariantCulture), i.ImageUrl, i.TargetUrl, i.TargetFrame, i.Tag as string,
					i.HasItems ? SaveItems(i.Items) : null });
			return list.ToArray();
		}

		private static void LoadItems(ItemCollection collection, object[] saved)
		{
			foreach (object[] s in saved)
			{
				Item i = collection.Add(new Item((string)s[0], (string)s[1], (string)s[2], (string)s[3], (string)s[4]));
				i.Tag = s[5];
				if (s[6] != null)
					LoadItems(i.Items, (object[])s[6]);
			}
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
			renderedItems = (object[])state[1];
		}
	}
}
