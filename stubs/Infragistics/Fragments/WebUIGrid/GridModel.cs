// Stand-in for the column and summary model of the WebDataGrid (Infragistics.Web.UI.GridControls, vendor
// library not available), as far as the grid fragments' event data and settings reach it.
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Xml;
using System.Web.UI;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.Shared;

namespace Infragistics.Web.UI.GridControls
{
	// A column of a grid: its key, type, width and visibility, its header and footer captions, and
	// its element in the grid's XPath view.
	public abstract class ControlDataField : ObjectBase, ICollectionObject, IXPathDataNavigableObject, IXPathDataNavigableChild, IVisibleItem
	{
		private FieldCollection owner;
		private FieldCaption headerCaption;
		private FieldCaption footerCaption;
		private IXPathDataNavigable xml;

		public string Key
		{
			get { return GetValue("Key", string.Empty); }
			set { SetValue("Key", value, string.Empty); }
		}

		public bool Hidden
		{
			get { return GetValue("Hidden", false); }
			set { SetValue("Hidden", value, false); }
		}

		// The position the column is shown at; -1 keeps its place in the list.
		public int VisibleIndex
		{
			get { return GetValue("VisibleIndex", -1); }
			set { SetValue("VisibleIndex", value, -1); }
		}

		public Unit Width
		{
			get { string text = GetValue("Width", string.Empty); return text.Length == 0 ? Unit.Empty : Unit.Parse(text, System.Globalization.CultureInfo.InvariantCulture); }
			set { SetValue("Width", value.IsEmpty ? string.Empty : value.ToString(System.Globalization.CultureInfo.InvariantCulture), string.Empty); }
		}

		// The type of the column's values.
		public Type Type { get; set; }

		public int Index { get { return owner == null ? -1 : owner.IndexOf(this); } }

		// The position of the column in the field list, which its captions are taken by.
		public int RenderIndex { get { return Index; } }

		public int VisibleIndexResolved { get { return VisibleIndex >= 0 ? VisibleIndex : Index; } }

		public FieldCollection OwnerCollection { get { return owner; } }

		public FieldCaption HeaderCaption { get { return headerCaption ?? (headerCaption = CreateCaption()); } }

		public FieldCaption FooterCaption { get { return footerCaption ?? (footerCaption = CreateCaption()); } }

		protected virtual FieldCaption CreateCaption()
		{
			return new FieldCaption(this);
		}

		string ICollectionObject.GetObjectType() { return GetType().FullName.Replace('.', '~'); }
		void ICollectionObject.OnAddedToCollection(ObjectCollection collection) { owner = collection as FieldCollection; xml = null; }
		void ICollectionObject.OnRemovedFromCollection(ObjectCollection collection) { owner = null; xml = null; }
		void ICollectionObject.SetDirty() { SetDirty(); }
		int ICollectionObject.Index { get { return Index; } }

		IXPathDataNavigable IXPathDataNavigableObject.Xml
		{
			get
			{
				if (xml == null)
				{
					IXPathDataNavigableParent parent = owner;
					xml = new XPathDataNavigable(this, "Column", parent, null,
						parent == null ? null : parent.GetFirstChild() as IXPathDataNavigableObject,
						parent == null ? null : parent.GetNextSibling(this) as IXPathDataNavigableObject,
						parent == null ? null : parent.GetPrevSibling(this) as IXPathDataNavigableObject,
						attributes => { attributes["key"] = Key; attributes["index"] = Index; });
				}
				return xml;
			}
		}

		void IXPathDataNavigableObject.Reset() { xml = null; }

		IXPathDataNavigableParent IXPathDataNavigableChild.Parent
		{
			get { return owner; }
			set { throw new NotSupportedException(); }
		}

		int IXPathDataNavigableChild.ChildIndex { get { return Index; } }
	}

	// A column of a WebDataGrid.
	public class GridField : ControlDataField
	{
		// The text of a value as the column shows it.
		public virtual string FormattedString(object value)
		{
			return value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
		}

		protected override FieldCaption CreateCaption()
		{
			return new GridFieldCaption(this);
		}
	}

	// The header or footer caption of a grid column.
	public class GridFieldCaption : FieldCaption
	{
		public GridFieldCaption(ControlDataField ownerField) : base(ownerField)
		{
		}
	}

	// A cell of a grid row: its value in its column.
	public class GridRecordItem
	{
		// The text of the cell as the client sent it (a new row's value before it is typed).
		public string Text { get; set; }

		// The control the cell's template is instantiated in, if the cell has a template.
		public TemplateContainer TemplateContainer { get; set; }

		public bool HasTemplate { get { return TemplateContainer != null; } }

		public GridRecordItem(GridField column, object value)
		{
			Column = column;
			Value = value;
		}

		public GridField Column { get; private set; }
		public object Value { get; set; }
	}

	// The id of a grid object: its key values, or its index when it has no key.
	public class IDPair
	{
		public IDPair(object[] key, int index)
		{
			Key = key;
			Index = index;
		}

		// The id as the client sends it: {"key":[...],"index":n} (names in any case).
		public IDPair(Dictionary<string, object> clientId)
		{
			Index = -1;
			foreach (KeyValuePair<string, object> entry in clientId)
			{
				if (string.Equals(entry.Key, "key", StringComparison.OrdinalIgnoreCase))
					Key = entry.Value as object[];
				else if (string.Equals(entry.Key, "index", StringComparison.OrdinalIgnoreCase) && entry.Value != null)
					Index = Convert.ToInt32(entry.Value, System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		public object[] Key { get; private set; }
		public int Index { get; private set; }

		// The id as text: the key values separated by "_", or the index.
		public string KeyString
		{
			get { return Key == null ? Index.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Join("_", Array.ConvertAll(Key, k => Convert.ToString(k, System.Globalization.CultureInfo.InvariantCulture))); }
		}
	}

	// An object of the grid shown through a template.
	public interface ITemplatedGridObject
	{
		ITemplate Template { get; set; }
	}

	// The control a grid object's template is instantiated in.
	public class TemplateContainer : Control, INamingContainer
	{
		public TemplateContainer(object owner)
		{
			Owner = owner;
		}

		public object Owner { get; private set; }
	}

	public enum SummaryType
	{
		Count,
		Custom
	}

	// One summary (count, custom, ...) shown for a column; the summary event data carry it.
	public class Summary
	{
	}

	// The summaries of one column; the summary event data carry it.
	public class ColumnSummaryInfo
	{
		private readonly List<Summary> summaries = new List<Summary>();

		public List<Summary> Summaries { get { return summaries; } }
	}

	// The events a grid raises for its behaviors (rendering, pre-render, row changes); the rest of
	// the class is in GridBehaviors.cs.
	public partial class GridBehaviorEvents
	{
		// Writes the xml of a filter list item.
		public delegate void RenderFilterItemXml(XmlTextWriter writer);
	}
}
