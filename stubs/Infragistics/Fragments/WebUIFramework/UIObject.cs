// Stand-in for the UI object layer of the Infragistics.Web.UI framework (vendor library not available):
// settings objects shown on the page (panes, caption areas) with their client flags, and the
// collections of framework objects (panes of a layout control).
using System;
using System.Collections;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.Web.UI
{
	public enum DefaultableBoolean
	{
		NotSet,
		True,
		False
	}

	// An object of a framework collection: it learns when it joins or leaves the collection.
	public interface ICollectionObject
	{
		// The name the collection's saved state records for the object's type.
		string GetObjectType();
		void OnAddedToCollection(Infragistics.Web.UI.Framework.ObjectCollection collection);
		void OnRemovedFromCollection(Infragistics.Web.UI.Framework.ObjectCollection collection);
		// Marks all the object's settings to be saved.
		void SetDirty();
		int Index { get; }
	}
}

namespace Infragistics.Web.UI.Framework
{
	// The on/off flags an object sends to its client object.
	public enum ClientUIFlags
	{
		Visible,
		Selected,
		Draggable,
		Droppable
	}

	// How a client flag is kept.
	public enum ClientUIFlagType
	{
		DefaultableBoolean
	}

	public abstract class UIObject : ObjectBase
	{
		private bool visible = true;
		private string cssClass = string.Empty;

		protected UIObject()
		{
		}

		protected UIObject(bool trackViewState) : base(trackViewState)
		{
		}

		public virtual bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		public string CssClass
		{
			get { return cssClass; }
			set { cssClass = value ?? string.Empty; }
		}

		// The control the object's template is instantiated in, if it has a template.
		public Infragistics.Web.UI.GridControls.TemplateContainer TemplateContainer { get; set; }

		public bool HasTemplate { get { return TemplateContainer != null; } }

		// The object's address in its collection (its index).
		public virtual string FullAddress
		{
			get { ICollectionObject item = this as ICollectionObject; return item == null ? string.Empty : item.Index.ToString(CultureInfo.InvariantCulture); }
		}

		protected void SetValue<T>(int index, T value)
		{
			SetValue(index.ToString(), (object)value);
		}

		protected void SetValue<T>(ClientUIFlags flag, T value)
		{
			SetValue("flag" + flag, (object)value);
		}

		// A client flag kept as a DefaultableBoolean: not set reads as the default.
		protected bool GetValue<T>(ClientUIFlags flag, bool defaultValue, ClientUIFlagType type)
		{
			DefaultableBoolean value = GetValue("flag" + flag, DefaultableBoolean.NotSet);
			return value == DefaultableBoolean.NotSet ? defaultValue : value == DefaultableBoolean.True;
		}

		// A size kept as its text, e.g. "120px".
		protected Unit GetValue(int index, Unit defaultValue, bool inherited)
		{
			string text = GetValue(index, string.Empty);
			return text.Length == 0 ? defaultValue : Unit.Parse(text, CultureInfo.InvariantCulture);
		}
	}

	// A pane of a layout control (a splitter's panes, ...).
	public abstract class ContentPane : UIObject, ICollectionObject
	{
		private ObjectCollection owner;

		string ICollectionObject.GetObjectType() { return GetType().Name; }
		void ICollectionObject.OnAddedToCollection(ObjectCollection collection) { owner = collection; }
		void ICollectionObject.OnRemovedFromCollection(ObjectCollection collection) { owner = null; }
		void ICollectionObject.SetDirty() { SetDirty(); }
		int ICollectionObject.Index { get { return owner == null ? -1 : owner.IndexOfObject(this); } }
	}

	// The changes made to a collection after it began tracking its state, in order.
	public class ViewStateJournal
	{
		private readonly System.Collections.Generic.List<object[]> records = new System.Collections.Generic.List<object[]>();

		public int Count { get { return records.Count; } }

		// Records an operation ("t" insert, ...) on the object at the index.
		public void AddRecord(int index, string operation, object item)
		{
			records.Add(new object[] { index, operation, item is ICollectionObject ? ((ICollectionObject)item).GetObjectType() : null });
		}
	}

	public abstract class ObjectCollection : IStateManager, IEnumerable
	{
		private readonly ArrayList innerList = new ArrayList();
		private ViewStateJournal journal;
		private bool isTrackingViewState;

		// The control the collection belongs to.
		public Control ControlMain { get; internal set; }

		protected ArrayList InnerList { get { return innerList; } }

		protected IList List { get { return innerList; } }

		public int Count { get { return innerList.Count; } }

		protected object this[int index]
		{
			get { return innerList[index]; }
			set { innerList[index] = value; }
		}

		protected object GetItem(int index)
		{
			return innerList[index];
		}

		protected ViewStateJournal ViewStateJournal
		{
			get { return journal ?? (journal = CreateViewStateJournal()); }
		}

		protected virtual ViewStateJournal CreateViewStateJournal()
		{
			return new ViewStateJournal();
		}

		// Makes an object of the named type when the collection's saved state is loaded.
		protected internal virtual ICollectionObject CreateCollectionObject(string objectType)
		{
			return null;
		}

		protected internal int InternalAdd(ICollectionObject item)
		{
			return InternalInsert(-1, item);
		}

		protected internal virtual int InternalInsert(int index, ICollectionObject item)
		{
			OnInsert(index, item);
			if (index < 0 || index >= innerList.Count)
				index = innerList.Add(item);
			else
				innerList.Insert(index, item);
			if (isTrackingViewState && item is IStateManager)
				((IStateManager)item).TrackViewState();
			OnInsertComplete(index, item);
			if (isTrackingViewState)
				ViewStateJournal.AddRecord(index, "t", item);
			return index;
		}

		protected virtual void OnInsert(int index, ICollectionObject item)
		{
		}

		protected virtual void OnInsertComplete(int index, ICollectionObject item)
		{
			item.OnAddedToCollection(this);
		}

		protected internal void InternalRemove(ICollectionObject item)
		{
			int index = innerList.IndexOf(item);
			if (index < 0)
				return;
			innerList.RemoveAt(index);
			item.OnRemovedFromCollection(this);
			if (isTrackingViewState)
				ViewStateJournal.AddRecord(index, "r", item);
		}

		protected void Remove(object item)
		{
			if (item is ICollectionObject)
				InternalRemove((ICollectionObject)item);
			else
				innerList.Remove(item);
		}

		public int IndexOf(object item)
		{
			return innerList.IndexOf(item);
		}

		internal int IndexOfObject(object item)
		{
			return innerList.IndexOf(item);
		}

		protected bool Contains(object item)
		{
			return innerList.Contains(item);
		}

		// Records the objects already in the collection, so the saved state keeps their count.
		protected internal void WriteTrackingJournal()
		{
			for (int i = 0; i < innerList.Count; i++)
				ViewStateJournal.AddRecord(i, "t", innerList[i]);
		}

		// Marks every object's settings to be saved.
		protected internal void SetDirty()
		{
			foreach (object item in innerList)
				if (item is ICollectionObject)
					((ICollectionObject)item).SetDirty();
		}

		public virtual void Clear()
		{
			OnClear();
			foreach (object item in innerList)
				if (item is ICollectionObject)
					((ICollectionObject)item).OnRemovedFromCollection(this);
			innerList.Clear();
		}

		protected virtual void OnClear()
		{
		}

		public IEnumerator GetEnumerator() { return innerList.GetEnumerator(); }

		bool IStateManager.IsTrackingViewState { get { return isTrackingViewState; } }

		void IStateManager.TrackViewState()
		{
			isTrackingViewState = true;
			foreach (object item in innerList)
				if (item is IStateManager)
					((IStateManager)item).TrackViewState();
		}

		// The saved state holds each object's type name and state, so the objects can be made again.
		object IStateManager.SaveViewState()
		{
			object[] states = new object[innerList.Count];
			bool any = false;
			for (int i = 0; i < innerList.Count; i++)
			{
				ICollectionObject item = innerList[i] as ICollectionObject;
				object state = innerList[i] is IStateManager ? ((IStateManager)innerList[i]).SaveViewState() : null;
				states[i] = new object[] { item == null ? null : item.GetObjectType(), state };
				any |= state != null;
			}
			return any || journal != null && journal.Count > 0 ? states : null;
		}

		void IStateManager.LoadViewState(object state)
		{
			object[] states = state as object[];
			if (states == null)
				return;
			for (int i = 0; i < states.Length; i++)
			{
				object[] entry = (object[])states[i];
				if (i >= innerList.Count)
				{
					ICollectionObject created = CreateCollectionObject((string)entry[0]);
					if (created == null)
						break;
					InternalAdd(created);
				}
				if (innerList[i] is IStateManager && entry[1] != null)
					((IStateManager)innerList[i]).LoadViewState(entry[1]);
			}
		}
	}
}
namespace Infragistics.Web.UI.LayoutControls
{
	using Infragistics.Web.UI.Framework;

	// A control that makes the panes of its pane collection.
	public interface ILayoutPaneOwner
	{
		ContentPane CreateLayoutPane();
	}

	// The panes of a layout control.
	public abstract class LayoutPaneCollection : ObjectCollection
	{
		protected ContentPane CreateLayoutPane()
		{
			ILayoutPaneOwner owner = ControlMain as ILayoutPaneOwner;
			if (owner == null)
				throw new InvalidOperationException("The pane collection belongs to no layout control.");
			return owner.CreateLayoutPane();
		}
	}
}
