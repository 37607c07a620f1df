// Stand-in for the XPath view of the Infragistics.Web.UI grid objects (Infragistics.Web.UI.Shared, vendor
// library not available): each grid object (fields, captions, ...) is an element with its attributes,
// its first child and its siblings; an XPath navigator walks that tree (the grids render through XSLT).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.Shared
{
	/// <summary>
	/// Objects expose their element through these interfaces; XPathDataNavigable links each element
	/// to its parent, first child and siblings through their Xml elements, and builds its
	/// attributes from a callback on every read, sorted by ordinal key. DataNavigator walks this as
	/// an XPath tree: a root node whose one child is the element it was made from, with no
	/// namespaces or IDs. VisibleItemsEnumerator gathers a collection's items on the first
	/// MoveNext, drops hidden ones when asked, and orders them by VisibleIndexResolved, or by
	/// collection index for other items.
	/// </summary>
	public interface IXPathDataNavigable : IXPathNavigable
	{
	}

	// An object with an element in the XPath view.
	public interface IXPathDataNavigableObject
	{
		IXPathDataNavigable Xml { get; }
		// Drops the cached element (the object changed).
		void Reset();
	}

	// An object whose element has child elements.
	public interface IXPathDataNavigableParent
	{
		IXPathDataNavigableChild GetFirstChild();
		IXPathDataNavigableChild GetNextSibling(IXPathDataNavigableChild item);
		IXPathDataNavigableChild GetPrevSibling(IXPathDataNavigableChild item);
	}

	public interface IXPathDataNavigableChild
	{
		IXPathDataNavigableParent Parent { get; set; }
		int ChildIndex { get; }
	}

	// Fills the attributes of an object's element (name -> value).
	public delegate void XpathGenerateAttributes(Hashtable attributes);

	// The element of one object.
	public class XPathDataNavigable : IXPathDataNavigable
	{
		private readonly object dataObject;
		private readonly string name;
		private readonly IXPathDataNavigableParent parent;
		private readonly IXPathDataNavigableObject firstChild;
		private readonly IXPathDataNavigableObject nextSibling;
		private readonly IXPathDataNavigableObject prevSibling;
		private readonly XpathGenerateAttributes generateAttributes;

		public XPathDataNavigable(object dataObject, string name, IXPathDataNavigableParent parent, IXPathDataNavigableObject firstChild,
			IXPathDataNavigableObject firstParentChild, IXPathDataNavigableObject nextSibling, IXPathDataNavigableObject prevSibling,
			XpathGenerateAttributes generateAttributes)
		{
			this.dataObject = dataObject;
			this.name = name;
			this.parent = parent;
			this.firstChild = firstChild;
			this.nextSibling = nextSibling;
			this.prevSibling = prevSibling;
			this.generateAttributes = generateAttributes;
		}

		public object DataObject { get { return dataObject; } }
		public string Name { get { return name; } }

		internal XPathDataNavigable ParentElement { get { return Element(parent as IXPathDataNavigableObject); } }
		internal XPathDataNavigable FirstChildElement { get { return Element(firstChild); } }
		internal XPathDataNavigable NextSiblingElement { get { return Element(nextSibling); } }
		internal XPathDataNavigable PrevSiblingElement { get { return Element(prevSibling); } }

		internal List<KeyValuePair<string, string>> Attributes
		{
			get
			{
				Hashtable table = new Hashtable();
				if (generateAttributes != null)
					generateAttributes(table);
				List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
				foreach (DictionaryEntry entry in table)
					list.Add(new KeyValuePair<string, string>(Convert.ToString(entry.Key), Convert.ToString(entry.Value)));
				list.Sort((a, b) => string.CompareOrdinal(a.Key, b.Key));
				return list;
			}
		}

		private static XPathDataNavigable Element(IXPathDataNavigableObject item)
		{
			return item == null ? null : item.Xml as XPathDataNavigable;
		}

		public XPathNavigator CreateNavigator()
		{
			return new DataNavigator(this);
		}

		// Walks the elements: a root node holding this element, the elements and their attributes.
		private sealed class DataNavigator : XPathNavigator
		{
			private readonly XPathDataNavigable root;
			private readonly XmlNameTable nameTable;
			private XPathDataNavigable element;
			private int attribute = -1;

			public DataNavigator(XPathDataNavigable root) : this(root, null, -1, new NameTable())
			{
			}

			private DataNavigator(XPathDataNavigable root, XPathDataNavigable element, int attribute, XmlNameTable nameTable)
			{
				this.root = root;
				this.element = element;
				this.attribute = attribute;
				this.nameTable = nameTable;
			}

			public override XPathNavigator Clone() { return new DataNavigator(root, element, attribute, nameTable); }

			public override bool IsSamePosition(XPathNavigator other)
			{
				DataNavigator navigator = other as DataNavigator;
				return navigator != null && navigator.root == root && navigator.element == element && navigator.attribute == attribute;
			}

			public override bool MoveTo(XPathNavigator other)
			{
				DataNavigator navigator = other as DataNavigator;
				if (navigator == null || navigator.root != root)
					return false;
				element = navigator.element;
				attribute = navigator.attribute;
				return true;
			}

			public override bool MoveToFirstAttribute()
			{
				if (element == null || attribute >= 0 || element.Attributes.Count == 0)
					return false;
				attribute = 0;
				return true;
			}

			public override bool MoveToNextAttribute()
			{
				if (element == null || attribute < 0 || attribute + 1 >= element.Attributes.Count)
					return false;
				attribute++;
				return true;
			}

			public override bool MoveToFirstNamespace(XPathNamespaceScope namespaceScope) { return false; }
			public override bool MoveToNextNamespace(XPathNamespaceScope namespaceScope) { return false; }

			public override bool MoveToNext()
			{
				return attribute < 0 && element != null && element != root && Move(element.NextSiblingElement);
			}

			public override bool MoveToPrevious()
			{
				return attribute < 0 && element != null && element != root && Move(element.PrevSiblingElement);
			}

			public override bool MoveToFirstChild()
			{
				if (attribute >= 0)
					return false;
				return Move(element == null ? root : element.FirstChildElement);
			}

			public override bool MoveToParent()
			{
				if (attribute >= 0)
				{
					attribute = -1;
					return true;
				}
				if (element == null)
					return false;
				element = element == root ? null : element.ParentElement ?? root;
				return true;
			}

			public override bool MoveToId(string id) { return false; }

			private bool Move(XPathDataNavigable target)
			{
				if (target == null)
					return false;
				element = target;
				return true;
			}

			public override XmlNameTable NameTable { get { return nameTable; } }

			public override string LocalName
			{
				get
				{
					if (element == null)
						return string.Empty;
					return nameTable.Add(attribute >= 0 ? element.Attributes[attribute].Key : element.Name);
				}
			}

			public override string Name { get { return LocalName; } }
			public override string NamespaceURI { get { return string.Empty; } }
			public override string Prefix { get { return string.Empty; } }
			public override string BaseURI { get { return string.Empty; } }
			public override bool IsEmptyElement { get { return element != null && attribute < 0 && element.FirstChildElement == null; } }

			public override XPathNodeType NodeType
			{
				get { return element == null ? XPathNodeType.Root : attribute >= 0 ? XPathNodeType.Attribute : XPathNodeType.Element; }
			}

			public override string Value
			{
				get { return element != null && attribute >= 0 ? element.Attributes[attribute].Value : string.Empty; }
			}
		}
	}

	// The items of a collection that are shown, in their shown order.
	public interface IVisibleItemsEnumerable
	{
		VisibleItemsEnumerator GetEnumerator();
	}

	public interface IVisibleItem
	{
		bool Hidden { get; }
		int VisibleIndexResolved { get; }
	}

	public class VisibleItemsEnumerator : IEnumerator
	{
		private readonly ObjectCollection collection;
		private readonly bool skipHidden;
		private List<object> items;
		private int position = -1;

		// At run time hidden items are skipped; a designer shows them all.
		public VisibleItemsEnumerator(ObjectCollection collection, bool skipHidden)
		{
			this.collection = collection;
			this.skipHidden = skipHidden;
		}

		public object Current { get { return items != null && position >= 0 && position < items.Count ? items[position] : null; } }

		public bool MoveNext()
		{
			if (items == null)
				Collect();
			if (position < items.Count)
				position++;
			return position < items.Count;
		}

		public void Reset()
		{
			items = null;
			position = -1;
		}

		private void Collect()
		{
			items = new List<object>();
			foreach (object item in collection)
			{
				IVisibleItem visible = item as IVisibleItem;
				if (visible == null || !skipHidden || !visible.Hidden)
					items.Add(item);
			}
			items = new List<object>(System.Linq.Enumerable.OrderBy(items, Order));
		}

		private int Order(object item)
		{
			IVisibleItem visible = item as IVisibleItem;
			return visible == null ? collection.IndexOf(item) : visible.VisibleIndexResolved;
		}
	}
}
