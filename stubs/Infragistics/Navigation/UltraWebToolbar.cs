// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) UltraWebToolbar and its items
// (TBarButton, TBLabel, TBSeparator, TBButtonGroup, TBCustom), as the application (parts 008, 034,
// 035) uses them. Written from the callers in this repo only.
// The toolbar renders a one-row table; a button with a TargetURL links there, any other button
// posts back "<key>" (IPostBackEventHandler) and raises ButtonClicked with the button; a client Click
// handler gets (toolbar id, key, event), the button's text Tag is on its link as data-tag. The items
// (buttons, groups, labels, separators: key, text, tooltip, text tag, images, target, enabled,
// visible, selected) are kept in view state, so a page that builds the toolbar on its first request
// only shows them again on a postback and a click is reported with its button; so are the background
// images of the toolbar, its buttons and separators. Items holding controls (TBCustom) are not kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.UltraWebToolbar
{
	public enum TextAlign { NotSet, Left, Center, Right }

	/// <summary>
	/// Style of toolbar items: the System.Web style with a background image and text alignment.
	/// </summary>
	public class ButtonStyle : System.Web.UI.WebControls.Style
	{
		public string BackgroundImage { get; set; }
		public TextAlign TextAlign { get; set; }

		internal void AddTo(HtmlTextWriter writer, Control owner)
		{
			AddAttributesToRender(writer);
			if (!string.IsNullOrEmpty(BackgroundImage))
				writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundImage, owner.ResolveClientUrl(BackgroundImage));
			if (TextAlign != TextAlign.NotSet)
				writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, TextAlign.ToString().ToLowerInvariant());
		}
	}

	public class ClientSideEvents
	{
		public string Click { get; set; }
		public string InitializeToolbar { get; set; }
	}

	/// <summary>
	/// An item of the toolbar.
	/// </summary>
	public abstract class TBObject
	{
		private readonly ButtonStyle defaultStyle = new ButtonStyle();

		public string Key { get; set; }
		public string Text { get; set; }
		public string ToolTip { get; set; }
		public object Tag { get; set; }
		public bool Visible { get; set; } = true;
		public ButtonStyle DefaultStyle { get { return defaultStyle; } }

		internal abstract void Render(HtmlTextWriter writer, UltraWebToolbar toolbar);
	}

	public class TBarButton : TBObject
	{
		private readonly ButtonStyle hoverStyle = new ButtonStyle();
		private readonly ButtonStyle selectedStyle = new ButtonStyle();

		public TBarButton()
		{
		}

		public string Image { get; set; } = string.Empty;
		public string HoverImage { get; set; } = string.Empty;
		public string SelectedImage { get; set; } = string.Empty;
		public string TargetURL { get; set; }
		public string TargetFrame { get; set; }
		public bool Selected { get; set; }
		public bool Enabled { get; set; } = true;
		public ButtonStyle HoverStyle { get { return hoverStyle; } }
		public ButtonStyle SelectedStyle { get { return selectedStyle; } }

		/// <summary>
		/// The button shows no image (its text only).
		/// </summary>
		public void ResetImage()
		{
			Image = string.Empty;
			HoverImage = string.Empty;
			SelectedImage = string.Empty;
		}

		/// <summary>
		/// This stub renders the button as a plain link, so TargetFrame, HoverImage, HoverStyle and
		/// SelectedStyle are never written out: a TargetURL opens in the same window and the button
		/// does not change on mouse-over. The library's toolbar uses these for the link's target
		/// frame and the hover look.
		/// </summary>
		internal override void Render(HtmlTextWriter writer, UltraWebToolbar toolbar)
		{
			string href = !string.IsNullOrEmpty(TargetURL) ? TargetURL : toolbar.PostBackLink(Key ?? string.Empty);
			if (Enabled)
				writer.AddAttribute(HtmlTextWriterAttribute.Href, href);
			else
				writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
			if (!string.IsNullOrEmpty(ToolTip))
				writer.AddAttribute(HtmlTextWriterAttribute.Title, ToolTip);
			if (!string.IsNullOrEmpty(Tag as string))
				writer.AddAttribute("data-tag", (string)Tag);
			if (Enabled && !string.IsNullOrEmpty(toolbar.ClientSideEvents.Click))
				writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "return " + toolbar.ClientSideEvents.Click + "('" + toolbar.ClientID + "','" + (Key ?? string.Empty) + "',event)!==false;");
			writer.RenderBeginTag(HtmlTextWriterTag.A);
			string image = Selected && !string.IsNullOrEmpty(SelectedImage) ? SelectedImage : Image;
			if (!string.IsNullOrEmpty(image))
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Src, toolbar.ResolveImage(image));
				writer.AddAttribute(HtmlTextWriterAttribute.Alt, ToolTip ?? Text ?? string.Empty);
				writer.RenderBeginTag(HtmlTextWriterTag.Img);
				writer.RenderEndTag();
			}
			if (!string.IsNullOrEmpty(Text))
				writer.Write(HttpUtility.HtmlEncode(Text));
			writer.RenderEndTag();
		}
	}

	public class TBLabel : TBObject
	{
		public TBLabel()
		{
		}

		internal TBLabel(string text)
		{
			Text = text;
		}

		internal override void Render(HtmlTextWriter writer, UltraWebToolbar toolbar)
		{
			if (!string.IsNullOrEmpty(ToolTip))
				writer.AddAttribute(HtmlTextWriterAttribute.Title, ToolTip);
			writer.RenderBeginTag(HtmlTextWriterTag.Span);
			writer.Write(HttpUtility.HtmlEncode(Text ?? string.Empty));
			writer.RenderEndTag();
		}
	}

	public class TBSeparator : TBObject
	{
		internal override void Render(HtmlTextWriter writer, UltraWebToolbar toolbar)
		{
			writer.Write("|");
		}
	}

	/// <summary>
	/// An item that holds controls (a control added to the toolbar's items is wrapped in one).
	/// </summary>
	public class TBCustom : TBObject
	{
		private readonly PlaceHolder holder = new PlaceHolder();

		public Unit Width { get; set; }
		public ControlCollection Controls { get { return holder.Controls; } }
		internal PlaceHolder Holder { get { return holder; } }

		internal override void Render(HtmlTextWriter writer, UltraWebToolbar toolbar)
		{
			holder.RenderControl(writer);
		}
	}

	public class TBButtonCollection : IEnumerable
	{
		private readonly List<TBarButton> list = new List<TBarButton>();

		public int Count { get { return list.Count; } }
		public TBarButton this[int index] { get { return list[index]; } }
		public int Add(TBarButton button) { list.Add(button); return list.Count - 1; }
		public void Clear() { list.Clear(); }
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	/// <summary>
	/// Buttons of which one is selected at a time.
	/// </summary>
	public class TBButtonGroup : TBObject
	{
		private readonly TBButtonCollection buttons = new TBButtonCollection();
		private TBarButton selectedButton;

		public TBButtonCollection Buttons { get { return buttons; } }

		public TBarButton SelectedButton
		{
			get { return selectedButton; }
			set
			{
				selectedButton = value;
				foreach (TBarButton b in buttons)
					b.Selected = b == value;
			}
		}

		internal override void Render(HtmlTextWriter writer, UltraWebToolbar toolbar)
		{
			foreach (TBarButton b in buttons)
				b.Render(writer, toolbar);
		}
	}

	public class TBItemCollection : IList
	{
		private readonly List<TBObject> list = new List<TBObject>();
		private readonly UltraWebToolbar owner;

		internal TBItemCollection(UltraWebToolbar owner)
		{
			this.owner = owner;
		}

		public int Count { get { return list.Count; } }
		public TBObject this[int index] { get { return list[index]; } }

		public TBObject Add(TBObject item)
		{
			list.Add(item);
			TBCustom custom = item as TBCustom;
			if (custom != null)
				owner.Controls.Add(custom.Holder);
			return item;
		}

		/// <summary>
		/// Adds a control to the toolbar, wrapped in a TBCustom item.
		/// </summary>
		public TBObject Add(Control control)
		{
			TBCustom custom = new TBCustom();
			custom.Key = control.ID;
			custom.Controls.Add(control);
			return Add(custom);
		}


		// IList, so that ASP.NET markup can list the items of a control.
		bool IList.IsFixedSize { get { return false; } }
		bool IList.IsReadOnly { get { return false; } }
		object IList.this[int index] { get { return list[index]; } set { throw new NotSupportedException(); } }
		int IList.Add(object value) { Add((TBObject)value); return list.Count - 1; }
		bool IList.Contains(object value) { return list.Contains(value as TBObject); }
		int IList.IndexOf(object value) { return list.IndexOf(value as TBObject); }
		void IList.Insert(int index, object value) { list.Insert(index, (TBObject)value); }
		void IList.Remove(object value) { Remove(value as TBObject); }
		void IList.RemoveAt(int index) { Remove(list[index]); }
		void IList.Clear() { Clear(); }
		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return this; } }
		void ICollection.CopyTo(Array array, int index) { ((ICollection)list).CopyTo(array, index); }

		public TBSeparator AddSeparator()
		{
			TBSeparator separator = new TBSeparator();
			Add(separator);
			return separator;
		}

		public TBLabel AddLabel(string text, string key)
		{
			TBLabel label = new TBLabel(text);
			label.Key = key;
			Add(label);
			return label;
		}

		public TBObject FromKey(string key)
		{
			foreach (TBObject item in list)
			{
				if (item.Key == key)
					return item;
				TBButtonGroup group = item as TBButtonGroup;
				if (group != null)
					foreach (TBarButton b in group.Buttons)
						if (b.Key == key)
							return b;
			}
			return null;
		}

		public TBButtonGroup FromKeyButtonGroup(string key)
		{
			return list.Find(i => i.Key == key) as TBButtonGroup;
		}

		public void Remove(TBObject item)
		{
			list.Remove(item);
			TBCustom custom = item as TBCustom;
			if (custom != null)
				owner.Controls.Remove(custom.Holder);
		}

		public void Clear()
		{
			foreach (TBObject item in list.ToArray())
				Remove(item);
		}

		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	public class ButtonEvent : EventArgs
	{
		public ButtonEvent(TBarButton button)
		{
			Button = button;
		}

		public TBarButton Button { get; private set; }
		public bool Cancel { get; set; }
	}

	public delegate void ButtonClickedEventHandler(object sender, ButtonEvent e);

	[ParseChildren(true), PersistChildren(false)]
	public partial class UltraWebToolbar : WebControl, INamingContainer, IPostBackEventHandler
	{
		private readonly TBItemCollection items;
		private readonly ClientSideEvents clientSideEvents = new ClientSideEvents();
		private readonly ButtonStyle buttonStyle = new ButtonStyle();
		private readonly ButtonStyle separatorStyle = new ButtonStyle();

		public UltraWebToolbar() : base(HtmlTextWriterTag.Div)
		{
			items = new TBItemCollection(this);
		}

		public event ButtonClickedEventHandler ButtonClicked;

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public TBItemCollection Items { get { return items; } }
		public ClientSideEvents ClientSideEvents { get { return clientSideEvents; } }
		public ButtonStyle ButtonStyle { get { return buttonStyle; } }
		public ButtonStyle SeparatorStyle { get { return separatorStyle; } }
		public string BackgroundImage
		{
			get { return (string)ViewState["BackgroundImage"]; }
			set { ViewState["BackgroundImage"] = value; }
		}
		public string ImageDirectory { get; set; }
		public Unit ItemWidthDefault { get; set; }

		/// <summary>
		/// The resetProperties argument is ignored in this stub. In the library, true resets the
		/// toolbar's properties to their defaults before the preset file is applied.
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
			if (!string.IsNullOrEmpty(BackgroundImage))
				writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundImage, ResolveClientUrl(BackgroundImage));
			base.AddAttributesToRender(writer);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			foreach (TBObject item in items)
			{
				if (!item.Visible)
					continue;
				ButtonStyle style = item is TBSeparator ? separatorStyle : buttonStyle;
				style.AddTo(writer, this);
				item.DefaultStyle.AddTo(writer, this);
				Unit width = item is TBCustom ? ((TBCustom)item).Width : Unit.Empty;
				if (width.IsEmpty && item.DefaultStyle.Width.IsEmpty && buttonStyle.Width.IsEmpty && !ItemWidthDefault.IsEmpty && item is TBarButton)
					width = ItemWidthDefault;
				if (!width.IsEmpty)
					writer.AddStyleAttribute(HtmlTextWriterStyle.Width, width.ToString(CultureInfo.InvariantCulture));
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				item.Render(writer, this);
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
			writer.RenderEndTag();
		}

		protected override object SaveViewState()
		{
			List<object> saved = new List<object>();
			foreach (TBObject item in items)
			{
				object state = SaveItem(item);
				if (state != null)
					saved.Add(state);
			}
			return new object[] { base.SaveViewState(), saved.ToArray(), buttonStyle.BackgroundImage, separatorStyle.BackgroundImage };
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
			savedItems = new List<TBObject>();
			foreach (object item in (object[])state[1])
				savedItems.Add(LoadItem((object[])item));
			buttonStyle.BackgroundImage = (string)state[2];
			separatorStyle.BackgroundImage = (string)state[3];
		}

		// Items of the last response, shown again when the page builds none on this request.
		private List<TBObject> savedItems;

		protected override void OnPreRender(EventArgs e)
		{
			if (items.Count == 0 && savedItems != null)
				foreach (TBObject item in savedItems)
					items.Add(item);
			base.OnPreRender(e);
		}

		private static object SaveItem(TBObject item)
		{
			if (item is TBCustom)
				return null;
			TBButtonGroup group = item as TBButtonGroup;
			List<object> buttons = new List<object>();
			if (group != null)
				foreach (TBarButton b in group.Buttons)
					buttons.Add(SaveItem(b));
			TBarButton button = item as TBarButton;
			string kind = item is TBSeparator ? "S" : item is TBLabel ? "L" : group != null ? "G" : "B";
			return new object[] { kind, item.Key, item.Text, item.ToolTip, item.Tag as string, item.Visible,
				item.DefaultStyle.Width.IsEmpty ? null : item.DefaultStyle.Width.ToString(CultureInfo.InvariantCulture),
				button == null ? null : new object[] { button.Image, button.HoverImage, button.SelectedImage, button.TargetURL, button.TargetFrame, button.Selected, button.Enabled },
				buttons.ToArray() };
		}

		private static TBObject LoadItem(object[] state)
		{
			string kind = (string)state[0];
			TBObject item = kind == "S" ? new TBSeparator() : kind == "L" ? new TBLabel() : kind == "G" ? (TBObject)new TBButtonGroup() : new TBarButton();
			item.Key = (string)state[1];
			item.Text = (string)state[2];
			item.ToolTip = (string)state[3];
			item.Tag = state[4];
			item.Visible = (bool)state[5];
			if (state[6] != null)
				item.DefaultStyle.Width = Unit.Parse((string)state[6], CultureInfo.InvariantCulture);
			object[] b = (object[])state[7];
			TBarButton button = item as TBarButton;
			if (button != null && b != null)
			{
				button.Image = (string)b[0];
				button.HoverImage = (string)b[1];
				button.SelectedImage = (string)b[2];
				button.TargetURL = (string)b[3];
				button.TargetFrame = (string)b[4];
				button.Selected = (bool)b[5];
				button.Enabled = (bool)b[6];
			}
			TBButtonGroup group = item as TBButtonGroup;
			if (group != null)
				foreach (object member in (object[])state[8])
					group.Buttons.Add((TBarButton)LoadItem((object[])member));
			return item;
		}

		void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
		{
			TBarButton button = items.FromKey(eventArgument) as TBarButton;
			if (button == null && savedItems != null)
			{
				TBItemCollection saved = new TBItemCollection(this);
				foreach (TBObject item in savedItems)
					if (!(item is TBCustom))
						saved.Add(item);
				button = saved.FromKey(eventArgument) as TBarButton;
			}
			if (button != null && button.Enabled)
				OnButtonClicked(new ButtonEvent(button));
		}

		protected virtual void OnButtonClicked(ButtonEvent e)
		{
			if (ButtonClicked != null)
				ButtonClicked(this, e);
		}
	}
}
