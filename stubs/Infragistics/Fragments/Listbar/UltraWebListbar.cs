// Stand-in for the UltraWebListbar control (Infragistics.WebUI.UltraWebListbar, vendor library not available):
// the control with its groups, each group with a header and its items, rendered as plain HTML
// (a header per group and a link per item); the vendor's client script is not shipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebControls;

namespace Infragistics.WebUI.UltraWebListbar
{
	[ParseChildren(true)]
	[PersistChildren(false)]
	public class UltraWebListbar : WebControl
	{
		private readonly Groups groups;

		public UltraWebListbar() : base(HtmlTextWriterTag.Div)
		{
			groups = new Groups(this);
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public Groups Groups { get { return groups; } }

		protected override void RenderContents(HtmlTextWriter writer)
		{
			for (int g = 0; g < groups.Count; g++)
			{
				Group group = groups[g];
				writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_Group_" + g);
				writer.AddAttribute(HtmlTextWriterAttribute.Class, "igl_Group");
				writer.RenderBeginTag(HtmlTextWriterTag.Div);

				writer.AddAttribute(HtmlTextWriterAttribute.Class, "igl_GroupHeader");
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				if (group.Header.HasImage())
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Src, ResolveItemUrl(group.Header.Image));
					writer.AddAttribute(HtmlTextWriterAttribute.Alt, string.Empty);
					writer.RenderBeginTag(HtmlTextWriterTag.Img);
					writer.RenderEndTag();
				}
				writer.WriteEncodedText(group.Text);
				writer.RenderEndTag();

				writer.AddAttribute(HtmlTextWriterAttribute.Class, "igl_Items");
				if (!group.Expanded)
					writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				for (int i = 0; i < group.Items.Count; i++)
					RenderItem(writer, g, group.Items[i]);
				writer.RenderEndTag();

				writer.RenderEndTag();
			}
		}

		// An application-relative url ("~/...") is resolved against the application; others are written as they are.
		private string ResolveItemUrl(string url)
		{
			return url.StartsWith("~") ? ResolveUrl(url) : url;
		}

		private void RenderItem(HtmlTextWriter writer, int groupIndex, Item item)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_" + groupIndex + "_" + item.ID);
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "igl_Item");
			if (item.ToolTip.Length > 0)
				writer.AddAttribute(HtmlTextWriterAttribute.Title, item.ToolTip);
			if (item.Enabled && item.TargetUrl.Length > 0)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Href, ResolveItemUrl(item.TargetUrl));
				if (item.TargetFrame.Length > 0)
					writer.AddAttribute(HtmlTextWriterAttribute.Target, item.TargetFrame);
			}
			if (item.AccessKey.Length > 0)
				writer.AddAttribute(HtmlTextWriterAttribute.Accesskey, item.AccessKey);
			if (item.HasDefaultStyle())
				item.DefaultStyle.AddAttributesToRender(writer);
			writer.RenderBeginTag(HtmlTextWriterTag.A);
			if (item.Image.Length > 0)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_Img_" + groupIndex + "_" + item.Index);
				writer.AddAttribute(HtmlTextWriterAttribute.Src, ResolveItemUrl(item.Image));
				writer.AddAttribute(HtmlTextWriterAttribute.Alt, string.Empty);
				writer.RenderBeginTag(HtmlTextWriterTag.Img);
				writer.RenderEndTag();
			}
			writer.WriteEncodedText(item.Text);
			writer.RenderEndTag();
		}
	}

	public class Group
	{
		private readonly Items items;
		private readonly HeaderStyle header = new HeaderStyle();
		internal Groups ownerGroups;

		public Group() : this(string.Empty) { }

		public Group(string text)
		{
			Text = text;
			Expanded = true;
			items = new Items(this);
		}

		public string Text { get; set; }

		[DefaultValue(true)]
		public bool Expanded { get; set; }

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public HeaderStyle Header { get { return header; } }

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public Items Items { get { return items; } }

		public UltraWebListbar Control { get { return ownerGroups == null ? null : ownerGroups.owner; } }
	}

	public class Groups : CollectionBase
	{
		internal readonly UltraWebListbar owner;

		internal Groups(UltraWebListbar owner)
		{
			this.owner = owner;
		}

		public Group this[int index] { get { return (Group)List[index]; } }

		public Group Add(string text)
		{
			Group group = new Group(text);
			Add(group);
			return group;
		}

		public int Add(Group group)
		{
			return List.Add(group);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			((Group)value).ownerGroups = this;
		}
	}

	public class Items : CollectionBase
	{
		internal readonly Group ownerGroup;

		internal Items(Group ownerGroup)
		{
			this.ownerGroup = ownerGroup;
		}

		public Item this[int index] { get { return (Item)List[index]; } }

		public Item Add(string text, string image)
		{
			Item item = new Item(text, image);
			Add(item);
			return item;
		}

		public int Add(Item item)
		{
			return List.Add(item);
		}

		public int IndexOf(Item item)
		{
			return List.IndexOf(item);
		}

		// Position of the item, as used in its client id.
		internal int index(Item item)
		{
			return List.IndexOf(item);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			((Item)value).ownerItems = this;
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			((Item)value).ownerItems = null;
		}
	}

	// Label texts of an item, kept in view state.
	public class ItemLabels : IStateManager
	{
		private readonly StateBag viewState = new StateBag(false);
		private bool isTrackingViewState;

		public ItemLabels(bool isTrackingViewState)
		{
			if (isTrackingViewState)
				((IStateManager)this).TrackViewState();
		}

		bool IStateManager.IsTrackingViewState { get { return isTrackingViewState; } }

		void IStateManager.TrackViewState()
		{
			isTrackingViewState = true;
			((IStateManager)viewState).TrackViewState();
		}

		object IStateManager.SaveViewState() { return ((IStateManager)viewState).SaveViewState(); }

		void IStateManager.LoadViewState(object state)
		{
			if (state != null)
				((IStateManager)viewState).LoadViewState(state);
		}
	}

	// Image urls of a group header: the header image, the expansion indicator and the two corners.
	public class GroupHeaderImageUrls : IStateManager
	{
		private readonly SimpleImage[] images = { new SimpleImage(), new SimpleImage(), new SimpleImage(), new SimpleImage() };
		private bool isTrackingViewState;

		public GroupHeaderImageUrls(bool isTrackingViewState)
		{
			if (isTrackingViewState)
				((IStateManager)this).TrackViewState();
		}

		public SimpleImage HeaderImage { get { return images[0]; } }
		public SimpleImage ExpansionIndicatorImage { get { return images[1]; } }
		public SimpleImage LeftCornerImage { get { return images[2]; } }
		public SimpleImage RightCornerImage { get { return images[3]; } }

		internal void SetDirty()
		{
			foreach (SimpleImage image in images)
				image.SetDirty();
		}

		bool IStateManager.IsTrackingViewState { get { return isTrackingViewState; } }

		void IStateManager.TrackViewState()
		{
			isTrackingViewState = true;
			foreach (SimpleImage image in images)
				((IStateManager)image).TrackViewState();
		}

		object IStateManager.SaveViewState()
		{
			object[] state = new object[images.Length];
			for (int i = 0; i < images.Length; i++)
				state[i] = ((IStateManager)images[i]).SaveViewState();
			return state;
		}

		void IStateManager.LoadViewState(object state)
		{
			object[] states = state as object[];
			if (states == null)
				return;
			for (int i = 0; i < images.Length && i < states.Length; i++)
				((IStateManager)images[i]).LoadViewState(states[i]);
		}
	}

	internal static class SR
	{
		/// <summary>
		/// In this stub the resource name itself is returned. The library's string resources
		/// instead look the name up and return its localized text.
		/// </summary>
		public static string GetString(string name)
		{
			return name;
		}
	}
}
