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

	// An object of a collection that knows the collection it is in.
	public interface ICollectionObject
	{
		void OnAddedToCollection(ObjectCollection collection);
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
	public abstract class ContentPane : UIObject
	{
	}

	public abstract class ObjectCollection : IStateManager, IEnumerable
	{
		private readonly ArrayList innerList = new ArrayList();
		private bool isTrackingViewState;

		protected ArrayList InnerList { get { return innerList; } }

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

		protected internal virtual int InternalAdd(object item)
		{
			return InternalInsert(-1, item);
		}

		protected internal virtual int InternalInsert(int index, object item)
		{
			if (index < 0 || index >= innerList.Count)
				index = innerList.Add(item);
			else
				innerList.Insert(index, item);
			if (isTrackingViewState && item is IStateManager)
				((IStateManager)item).TrackViewState();
			return index;
		}

		protected void Remove(object item)
		{
			innerList.Remove(item);
		}

		protected int IndexOf(object item)
		{
			return innerList.IndexOf(item);
		}

		protected bool Contains(object item)
		{
			return innerList.Contains(item);
		}

		public virtual void Clear()
		{
			OnClear();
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

		object IStateManager.SaveViewState()
		{
			object[] states = new object[innerList.Count];
			bool any = false;
			for (int i = 0; i < innerList.Count; i++)
				if (innerList[i] is IStateManager)
					any |= (states[i] = ((IStateManager)innerList[i]).SaveViewState()) != null;
			return any ? states : null;
		}

		void IStateManager.LoadViewState(object state)
		{
			object[] states = state as object[];
			if (states == null)
				return;
			for (int i = 0; i < states.Length && i < innerList.Count; i++)
				if (innerList[i] is IStateManager)
					((IStateManager)innerList[i]).LoadViewState(states[i]);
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
		public Control ControlMain { get; internal set; }

		protected ContentPane CreateLayoutPane()
		{
			ILayoutPaneOwner owner = ControlMain as ILayoutPaneOwner;
			if (owner == null)
				throw new InvalidOperationException("The pane collection belongs to no layout control.");
			return owner.CreateLayoutPane();
		}
	}
}
