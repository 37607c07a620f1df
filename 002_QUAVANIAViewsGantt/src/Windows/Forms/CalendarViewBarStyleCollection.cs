using System;
using System.Collections;
using System.ComponentModel.Design.Serialization;

using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// Represents a collection of calendar view bar styles
	/// </summary>
	[DesignerSerializer("QUAVANIA.Views.Gantt.Windows.Forms.Design.CalendarStyleCollectionSerializer", typeof(CodeDomSerializer))]
	public class CalendarViewBarStyleCollection : CollectionBase
	{
		#region Public Events
		/// <summary>
		/// Occurs whenever the collections changes
		/// </summary>
		public event EventHandler	CollectionChanged;
		#endregion

		#region public int Add(CalendarViewBarStyle value)
		/// <summary>
		/// Adds a <see cref="CalendarViewBarStyle"/> object to the collection
		/// </summary>
		/// <param name="value">the <see cref="CalendarViewBarStyle"/> object</param>
		/// <returns>An <see cref="Int32"/> value</returns>
		public int Add(CalendarViewBarStyle value)
		{
			return (List.Add(value));
		}
		#endregion
		#region public void AddRange(CalendarViewBarStyle[] value)
		/// <summary>
		/// Adds a <see cref="CalendarViewBarStyle"/> array to the end of the collection
		/// </summary>
		/// <param name="value">the array of <see cref="CalendarViewBarStyle"/> object</param>
		public void AddRange(CalendarViewBarStyle[] value)
		{
			// This goes to InsertRange, which skips the per-item insert hooks and raises
			// CollectionChanged once for the whole batch.
			InsertRange(this.Count, value);
		}
		#endregion
		#region public void AddRange(CalendarViewBarStyleCollection value)
		/// <summary>
		/// Adds the contents of another <see cref="CalendarViewBarStyle"/> collection to the end of the collection
		/// </summary>
		/// <param name="value">the <see cref="CalendarViewBarStyleCollection"/> collection</param>
		public void AddRange(CalendarViewBarStyleCollection value)
		{
			// The source is copied into an array first, so passing this same collection appends a
			// snapshot instead of looping over a list that is growing.
			CalendarViewBarStyle[] styles	= new CalendarViewBarStyle[value.Count];
			value.CopyTo(styles,0);
			this.InsertRange(Count,styles);
		}
		#endregion
		#region public bool Contains(CalendarViewBarStyle value)
		/// <summary>
		/// Indicates whether the collection contains the supplied <see cref="CalendarViewBarStyle"/> object
		/// </summary>
		/// <param name="value">the <see cref="CalendarViewBarStyle"/> object</param>
		/// <returns><see langword="true"/> if the collection contains the <see cref="CalendarViewBarStyle"/> object, <see langword="false"/> otherwise</returns>
		public bool Contains(CalendarViewBarStyle value)
		{
			return (List.Contains(value));
		}
		#endregion
		#region public void CopyTo(CalendarViewBarStyle[] array, int index)
		/// <summary>
		/// Copies the entire collection to a compatible one-dimensional <see cref="Array"/>, starting at the supplied index
		/// </summary>
		/// <param name="array">The destination</param>
		/// <param name="index">The start index</param>
		public void CopyTo(CalendarViewBarStyle[] array, int index)
		{
			List.CopyTo(array, index);
		}
		#endregion
		#region public int IndexOf(CalendarViewBarStyle value)
		/// <summary>
		/// Obtains the index of the supplied <see cref="CalendarViewBarStyle"/> object
		/// </summary>
		/// <param name="value">the <see cref="CalendarViewBarStyle"/> object</param>
		/// <returns>An <see cref="Int32"/> value, -1 if not found</returns>
		public int IndexOf(CalendarViewBarStyle value)
		{
			return (List.IndexOf(value));
		}
		#endregion
		#region public void Insert(int index, CalendarViewBarStyle value)
		/// <summary>
		/// Inserts a <see cref="CalendarViewBarStyle"/> object into the collection at the specified index
		/// </summary>
		/// <param name="index">The index</param>
		/// <param name="value">The <see cref="CalendarViewBarStyle"/> object</param>
		public void Insert(int index, CalendarViewBarStyle value)
		{
			List.Insert(index, value);
		}
		#endregion
		#region public void InsertRange(int index, CalendarViewBarStyle[] value)
		/// <summary>
		/// Inserts an array of <see cref="CalendarViewBarStyle"/> objects into the collection its at the specified index
		/// </summary>
		/// <param name="index">The index</param>
		/// <param name="value">An array of <see cref="CalendarViewBarStyle"/> objects</param>
		public void InsertRange(int index, CalendarViewBarStyle[] value)
		{
			// This bypasses List, so OnInsert and OnInsertComplete do not run for the items; the
			// range hooks take over subscribing and notifying.
			OnInsertRange(index, value);
			InnerList.InsertRange(index, value);
			OnInsertRangeComplete(index, value);
		}
		#endregion

		#region protected override void OnClear()
		/// <summary>
		/// Performs additional custom processes when clearing the collection
		/// </summary>
		protected override void OnClear()
		{
			if(ListenToStylesModifications)
			{
				// Handlers are removed while the items are still in the list, before
				// CollectionBase empties it.
				foreach(CalendarViewBarStyle style in List)
					UnRegisterEvent(style);
			}

			base.OnClear ();
		}
		#endregion
		#region protected override void OnClearComplete()
		/// <summary>
		/// Performs additional custom processes when clearing the collection
		/// </summary>
		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			OnCollectionChanged(EventArgs.Empty);
		}
		#endregion
		#region protected override void OnInsertComplete(int index, object value)
		/// <summary>
		/// Performs additional custom processes when inserting a new element into the collection
		/// </summary>
		/// <param name="index">the index</param>
		/// <param name="value">the <see cref="CalendarViewBarStyle"/> object</param>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete (index, value);
			
			// As in the other hooks, the style is subscribed only while listening is on, and
			// CollectionChanged is raised either way.
			if(ListenToStylesModifications)
			{
				CalendarViewBarStyle	s	= (CalendarViewBarStyle)value;
				
				RegisterEvent(s);
			}

			OnCollectionChanged(EventArgs.Empty);
		}
		#endregion
		#region protected void OnInsertRange(int index, ICollection objects)
		/// <summary>
		/// Performs additional custom processes before inserting an array of new elements into the collection
		/// </summary>
		/// <param name="index">the index</param>
		/// <param name="objects">the <see cref="ICollection"/> object</param>
		protected virtual void OnInsertRange(int index, ICollection objects)
		{
		}
		#endregion
		#region protected void OnInsertRangeComplete(int index, CalendarViewBarStyle[] objects)
		/// <summary>
		/// Performs additional custom processes after inserting an array of new elements into the collection
		/// </summary>
		/// <param name="index">The index</param>
		/// <param name="objects">An array of <see cref="CalendarViewBarStyle"/> object</param>
		protected virtual void OnInsertRangeComplete(int index, CalendarViewBarStyle[] objects)
		{
			// Items are subscribed only while listening is on. If the flag is switched on later,
			// items that are already in the list stay unsubscribed.
			if(ListenToStylesModifications)
			{
				foreach(CalendarViewBarStyle style in objects)
					RegisterEvent(style);
			}

			OnCollectionChanged(EventArgs.Empty);
		}
		#endregion
		#region protected virtual void OnCollectionChanged(EventArgs e)
		/// <summary>
		/// Causes the <see cref="CollectionChanged"/> event to be raised
		/// </summary>
		/// <param name="e">The event arguments</param>
		protected virtual void OnCollectionChanged(EventArgs e)
		{
			if(CollectionChanged != null)
				CollectionChanged(this, e);
		}
		#endregion
		#region protected override void OnRemoveComplete(int index, object value)
		/// <summary>
		/// Performs additional custom processes when removing a <see cref="CalendarViewBarStyle"/> object from the collection
		/// </summary>
		/// <param name="index">The index</param>
		/// <param name="value">The <see cref="CalendarViewBarStyle"/> object being removed from the collection</param>
		protected override void OnRemoveComplete(int index, object value)
		{
			if(ListenToStylesModifications)
			{
				// Handlers are removed with the same delegate targets they were added with, so
				// removing a style disconnects it fully.
				CalendarViewBarStyle	s	= (CalendarViewBarStyle)value;
					
				UnRegisterEvent(s);
			}

			base.OnRemoveComplete (index, value);
			OnCollectionChanged(EventArgs.Empty);
		}
		#endregion
		#region protected virtual void OnRemoveRange(int index, ICollection objects)
		/// <summary>
		/// Performs additional custom processes before removing an array of elements from the collection
		/// </summary>
		/// <param name="index">The index</param>
		/// <param name="objects">An ICollection object</param>
		protected virtual void OnRemoveRange(int index, ICollection objects)
		{
		}
		#endregion
		#region protected virtual void OnRemoveRangeComplete(int index, CalendarViewBarStyle[] objects)
		/// <summary>
		/// Performs additional custom processes after removing an array of elements from the collection
		/// </summary>
		/// <param name="index">The index</param>
		/// <param name="objects">An array of <see cref="CalendarViewBarStyle"/> object</param>
		protected virtual void OnRemoveRangeComplete(int index, CalendarViewBarStyle[] objects)
		{
			if(ListenToStylesModifications)
			{
				foreach(CalendarViewBarStyle style in objects)
					UnRegisterEvent(style);
			}

			OnCollectionChanged(EventArgs.Empty);
		}
		#endregion
		#region protected override void OnSetComplete(int index, object oldValue, object newValue)
		/// <summary>
		/// Performs additional custom processes after setting a value in the collection
		/// </summary>
		/// <param name="index">The index</param>
		/// <param name="oldValue">Old value</param>
		/// <param name="newValue">New value</param>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			if(ListenToStylesModifications)
			{
				// On replacement the old style's handlers are removed before the new style's are
				// added, so a style never keeps reporting after it leaves the collection.
				CalendarViewBarStyle	s	= (CalendarViewBarStyle)oldValue;

				UnRegisterEvent(s);

				s = (CalendarViewBarStyle)newValue;

				RegisterEvent(s);
			}

			base.OnSetComplete(index, oldValue, newValue);
			OnCollectionChanged(EventArgs.Empty);
		}
		#endregion

		#region private void LayoutHasChanged(object sender, EventArgs e)
		private void LayoutHasChanged(object sender, EventArgs e)
		{
			OnLayoutChanged(EventArgs.Empty);
		}
		#endregion
		#region private void RegisterEvent(CalendarViewBarStyle s)
		private void RegisterEvent(CalendarViewBarStyle s)
		{
			s.StyleChanged		+= new EventHandler(StyleHasChanged);
			// A filter or rounding change goes to LayoutChanged, while a purely visual change goes
			// to StyleChanged, so the view can pick redraw or re-layout.
			s.StyleForChanged	+= new EventHandler(LayoutHasChanged);
			s.BarRoundingChanged+= new EventHandler(LayoutHasChanged);

		}
		#endregion
		#region private void StyleHasChanged(object sender, EventArgs e)
		private void StyleHasChanged(object sender, EventArgs e)
		{
			OnStyleChanged(EventArgs.Empty);
		}
		#endregion
		#region private void UnRegisterEvent(CalendarViewBarStyle s)
		private void UnRegisterEvent(CalendarViewBarStyle s)
		{
			// A new delegate on the same instance method compares equal to the one added, so -=
			// removes the earlier subscription.
			s.StyleChanged		-= new EventHandler(StyleHasChanged);
			s.StyleForChanged	-= new EventHandler(LayoutHasChanged);
			s.BarRoundingChanged-= new EventHandler(LayoutHasChanged);
		}
		#endregion

		#region public void Remove(CalendarViewBarStyle value)
		/// <summary>
		/// Removes a <see cref="CalendarViewBarStyle"/> object from the collection
		/// </summary>
		/// <param name="value">the <see cref="CalendarViewBarStyle"/> object</param>
		public void Remove(CalendarViewBarStyle value)
		{
			List.Remove(value);
		}
		#endregion
		#region public void RemoveRange(int index, int count)
		/// <summary>
		/// Removes the specified range from the collection
		/// </summary>
		/// <param name="index">The start index</param>
		/// <param name="count">The number of items to remove</param>
		public void RemoveRange(int index, int count)
		{
			// The items are captured before removal so the complete hook can unsubscribe them. An
			// index and count outside the list throw here, before anything is removed.
			CalendarViewBarStyle[]	items = new CalendarViewBarStyle[count];
			
			InnerList.CopyTo(index, items, 0, count);
			
			OnRemoveRange(index, items);
			
			InnerList.RemoveRange(index, count);
			OnRemoveRangeComplete(index, items);
		}
		#endregion
		#region public void Set(CalendarViewBarStyleCollection collection)
		/// <summary>
		/// Sets the collection to contain only the <see cref="CalendarViewBarStyle"/>
		/// objects in the supplied collection and clears any previously
		/// set items.
		/// </summary>
		/// <param name="collection">Another <see cref="CalendarViewBarStyleCollection"/> collection</param>
		public void Set(CalendarViewBarStyleCollection collection)
		{
			// Clearing InnerList skips OnClear, so no event is raised for the clear; OnClear is
			// called first for its unsubscribing only. Only AddRange's one CollectionChanged is raised.
			OnClear();
			InnerList.Clear();
			AddRange(collection);
		}
		#endregion
		#region public void Set(CalendarViewBarStyle[] collection)
		/// <summary>
		/// Sets the collection to contain only the <see cref="CalendarViewBarStyle"/>
		/// objects in the supplied array and clears any previoysly
		/// set items.
		/// </summary>
		/// <param name="collection">An array of <see cref="CalendarViewBarStyle"/> objects</param>
		public void Set(CalendarViewBarStyle[] collection)
		{
			OnClear();
			InnerList.Clear();
			AddRange(collection);
		}
		#endregion
		#region internal void OnLayoutChanged(EventArgs e)
		internal event EventHandler	LayoutChanged;
		internal void OnLayoutChanged(EventArgs e)
		{
			if(LayoutChanged != null)
				LayoutChanged(this, e);
		}
		#endregion
		#region internal event EventHandler StyleChanged;
		internal event EventHandler	StyleChanged;
		internal void OnStyleChanged(EventArgs e)
		{
			if(StyleChanged != null)
				StyleChanged(this, e);
		}
		#endregion

		#region Public - Properties
		#region public CalendarViewBarStyle this[int index] { get; set; }
		/// <summary>
		/// Obtains or sets the <see cref="CalendarViewBarStyle"/> object
		/// at the given index
		/// </summary>
		public CalendarViewBarStyle this[int index]
		{
			get {return ((CalendarViewBarStyle)List[index]);}
			set {List[index] = value;}
		}
		#endregion

		#region internal bool ListenToStylesModifications { get; set; }
		/// <summary>
		/// When this is off, the collection does not subscribe to its styles' events, and most
		/// hooks raise no events tied to style changes.
		/// </summary>
		internal bool ListenToStylesModifications
		{
			get {return (_listenToStyleModif);}
			set {_listenToStyleModif = value;}
		}
		#endregion
		#endregion

		#region Private - Data Members
		private bool	_listenToStyleModif;
		#endregion
	}
}
