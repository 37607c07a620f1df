using System;
using System.ComponentModel.Design.Serialization;
using System.Drawing;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// Contains a list of ActivityBarStyle objects.
	/// </summary>
	[DesignerSerializer("QUAVANIA.Views.Gantt.Windows.Forms.Design.ActivityBarStyleCollectionSerializer", typeof(CodeDomSerializer))]
	public class ActivityBarStyleCollection : System.Collections.CollectionBase
	{
		#region Public methods

		/// <summary>
		/// Event raised when the collection changed.
		/// </summary>
		public event System.EventHandler CollectionChanged;

		/// <summary>
		/// Adds the specified value to the collection.
		/// </summary>
		/// <param name="value">The bar style to add to the collection.</param>
		/// <returns>The index at which the value has been added.</returns>
		public int Add(ActivityBarStyle value)
		{
			// List.Add runs the OnInsert and OnInsertComplete hooks, which subscribe the style and
			// raise the change event.
			return List.Add(value);
		}

		/// <summary>
		/// Adds the specified array of values at the end of the collection.
		/// </summary>
		/// <param name="value">An array of ActivityBarStyle which will be added to the collection.</param>
		public void AddRange(ActivityBarStyle[] value)
		{
			// Inserting at Count appends, and CollectionChanged is raised once for the whole
			// array.
			this.InsertRange(Count, value);
		}

		/// <summary>
		/// Adds the specified collection of values at the end of the collection.
		/// </summary>
		/// <param name="value">An ActivityBarStyleCollection which will be added to the collection.</param>
		public void AddRange(ActivityBarStyleCollection value)
		{
			// Wrap the collection in an array
			ActivityBarStyle[] values = new ActivityBarStyle[value.Count];
			// Copying into an array lets the whole collection go through InsertRange as one batch,
			// with a single change event.
			value.CopyTo(values, 0);

			InsertRange(Count, values);
		}

		/// <summary>
		/// Computes the number of bottom lines needed for the collection.
		/// </summary>
		/// <returns>The number of bottom lines.</returns>
		internal int BottomLinesCount()
		{
			int n = 0;
			foreach (ActivityBarStyle bs in List)
			{
				// An empty collection gives 0 bottom lines.
				n = Math.Max(bs.BottomLinesCount, n);
			}
			return n;
		}

		/// <summary> 
		/// Tests if the collection contains the specified ActivityBarStyle.
		/// </summary>
		/// <param name="value">ActivityBarStyle to check for.</param>
		/// <returns>
		/// true if the collection contains at least one of the specified style,
		/// false otherwise.
		/// </returns>
		public bool Contains(ActivityBarStyle value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Copy the collection into an array starting at index position index.
		/// </summary>
		/// <param name="array">
		/// Array in which to put the elements of the collection.
		/// </param>
		/// <param name="index">
		/// Index at which the first item should be inserted.
		/// </param>
		public void CopyTo(ActivityBarStyle[] array, int index)
		{
			List.CopyTo(array, index);
		}

		/// <summary>
		/// Returns the union of the bar and symbol areas of every style, each measured at its own
		/// aligned line position. Returns RectangleF.Empty when no style draws anything.
		/// </summary>
		internal RectangleF GetBarAndSymbolBounds(Graphics g, object obj, GanttSheet sheet, int yPos)
		{
			int linesCount = sheet.ActivityBarStyles.TopLinesCount();
			RectangleF r = RectangleF.Empty;
			// bFirst is needed because RectangleF.Union with RectangleF.Empty would always include
			// the point (0,0).
			bool bFirst = true;
			foreach (ActivityBarStyle bs in List)
			{
				// Each style is pushed down by the top lines it lacks compared with the tallest
				// style, so every bar lands on the same baseline. For example, with a maximum of 2
				// top lines, a style with 0 top lines and a font height of 12, the style is drawn
				// 24 pixels lower.
				int linePosition = yPos + (linesCount - bs.TopLinesCount) * sheet.GetFontHeight();
				RectangleF r2 = bs.GetBarAndSymbolBounds(g, obj, sheet, linePosition);
				// Styles that produce a zero-width or zero-height rectangle are ignored. Without
				// this, an empty rectangle would stretch the union out to the origin.
				if (r2.Width != 0 && r2.Height != 0)
				{
					if (bFirst)
					{
						bFirst = false;
						r = r2;
					}
					else
						r = RectangleF.Union(r, r2);
				}
			}
			return r;
		}

		internal RectangleF GetBounds(Graphics g, object obj, GanttSheet sheet, Font font, int yPos)
		{
			int linesCount = sheet.ActivityBarStyles.TopLinesCount();
			RectangleF r = RectangleF.Empty;
			bool bFirst = true;
			foreach (ActivityBarStyle bs in List)
			{
				int linePosition = yPos + (linesCount - bs.TopLinesCount) * sheet.GetFontHeight();
				RectangleF r2 = bs.GetBounds(g, obj, sheet, font, linePosition);
				if (r2.Width != 0 && r2.Height != 0)
				{
					if (bFirst)
					{
						bFirst = false;
						r = r2;
					}
					else
						r = RectangleF.Union(r, r2);
				}
			}
			return r;
		}

		internal RectangleF GetBoundsForLinks(Graphics g, QUAVANIA.Views.Gantt.Data.IActivity activity, GanttSheet sheet, int yPos)
		{
			int linesCount = sheet.ActivityBarStyles.TopLinesCount();
			foreach (ActivityBarStyle bs in List)
			{
				// use the first style that accepts link connections
				if (bs.AllowConstraintLinkConnection)
				{
					int linePosition = yPos + (linesCount - bs.TopLinesCount) * sheet.GetFontHeight();
					RectangleF r = bs.GetBarAndSymbolBounds(g, activity, sheet, linePosition);
					// Only the width is tested here. The first accepting style with a non-zero
					// width wins, and later styles are never consulted.
					if (r.Width != 0)
						return r;
				}
			}
			// Reached when no style accepts links or all of them measure zero width. The Rectangle
			// is converted implicitly to an empty RectangleF.
			return Rectangle.Empty;
		}

		internal RectangleF GetTextBounds(Graphics g, object obj, GanttSheet sheet, Font font, int yPos, bool top)
		{
			int linesCount = sheet.ActivityBarStyles.TopLinesCount();
			RectangleF r = RectangleF.Empty;
			bool bFirst = true;
			foreach (ActivityBarStyle bs in List)
			{
				ActivityBarText abt = top ? bs.TopText : bs.BottomText;
				string text = abt.GetText(obj);
				// Styles whose text is null or empty are skipped before measuring, so they add
				// nothing to the text bounds.
				if (text != null && text.Length > 0)
				{
					int linePosition = yPos + (linesCount - bs.TopLinesCount) * sheet.GetFontHeight();
					RectangleF r2 = bs.GetBounds(g, obj, sheet, font, linePosition, false, abt);
					if (r2.Width != 0 && r2.Height != 0)
					{
						if (bFirst)
						{
							bFirst = false;
							r = r2;
						}
						else
							r = RectangleF.Union(r, r2);
					}
				}
			}
			return r;
		}

		internal bool HasTopOrBottomText(QUAVANIA.Views.Gantt.Data.IActivity activity, bool top)
		{
			foreach (ActivityBarStyle bs in List)
			{
				ActivityBarText abt = top ? bs.TopText : bs.BottomText;
				string text = abt.GetText(activity);
				if (text != null && text.Length > 0)
					return true;
			}
			return false;
		}

		internal ActivityBarStyle.HitTestInfo HitTest(Graphics g, object obj, GanttSheet sheet, int row, int offset, Point point)
		{
			int linesCount = sheet.ActivityBarStyles.TopLinesCount();
			// The row position plus the caller's offset gives the top of the row's drawing area,
			// the same reference that Paint receives in verticalPos.
			int fromTop = sheet.GetRowPosition(row) + offset;

			// Starting from the last, since we draw them in the reverse order
			for (int i = Count - 1; i >= 0; i--)
			{
				ActivityBarStyle bs = this[i];
				if (bs.Interactive)
				{
					int linePosition = fromTop + (linesCount - bs.TopLinesCount) * sheet.GetFontHeight();

					ActivityBarStyle.HitTestInfo hti;
					if (bs.OwnerDraw)
						hti = bs.OwnerDrawHitTest(g, obj, sheet, row, linePosition, point);
					else
						hti = bs.HitTest(g, obj, sheet, row, linePosition, point);
					// The first style, from the end, that reports a hit wins. Styles that are not
					// interactive never take part.
					if (hti.Type != ActivityBarStyle.HitTestType.None)
						return hti;
				}
			}
			return new ActivityBarStyle.HitTestInfo(ActivityBarStyle.HitTestType.None);
		}

		/// <summary>
		/// Returns the index of the specified ActivityBarStyle.
		/// </summary>
		/// <param name="value">ActivityBarStyle to search for.</param>
		/// <returns>The index of the first instance found, -1 if not found.</returns>
		public int IndexOf(ActivityBarStyle value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Inserts the specified bar style at the specified position.
		/// </summary>
		/// <param name="index">The index at which to insert the bar.</param>
		/// <param name="value">The bar to insert.</param>
		public void Insert(int index, ActivityBarStyle value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Inserts the specified array of ActivityBarStyle at the specified position.
		/// </summary>
		/// <param name="index">The first index where to start inserting.</param>
		/// <param name="value">The array to insert.</param>
		public void InsertRange(int index, ActivityBarStyle[] value)
		{
			OnInsertRange(index, value);
			// Going through InnerList skips the per-item OnInsert and OnInsertComplete hooks, so
			// subscription and the single CollectionChanged event happen only in
			// OnInsertRangeComplete.
			InnerList.InsertRange(index, value);
			OnInsertRangeComplete(index, value);
		}

		internal int NumberOfLines()
		{
			int top = 0;
			int bottom = 0;
			foreach (ActivityBarStyle bs in List)
			{
				// The maximums are taken separately, so one style may supply the top count and
				// another the bottom count.
				top = Math.Max(bs.TopLinesCount, top);
				bottom = Math.Max(bs.BottomLinesCount, bottom);
			}
			// 1 for the bar itself
			return (1 + top + bottom);
		}


		/// <summary>
		/// Perform additional custom processes when clearing the contents of the List instance.
		/// </summary>
		protected override void OnClear()
		{
			// Handlers are detached before base.OnClear, while List still holds the styles.
			if (_listenToStyleModif)
			{
				foreach (ActivityBarStyle bs in List)
					bs.StyleChanged -= new EventHandler(StyleHasChanged);
			}
			base.OnClear();
		}

		/// <summary>
		/// Performs additional custom processes after clearing the contents of the List.
		/// </summary>
		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			OnCollectionChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Raises the CollectionChanged event
		/// </summary>
		protected virtual void OnCollectionChanged(EventArgs e)
		{
			if (this.CollectionChanged != null)
				CollectionChanged(this, e);
		}

		/// <summary>
		/// Performs additional custom processes after inserting a new element into the List instance.
		/// </summary>
		/// <param name="index">The zero-based index at which to insert value.</param>
		/// <param name="value">The new value of the element at index.</param>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			// The style is subscribed only while listening is on; CollectionChanged is raised
			// either way, as for range inserts, removals, sets and clears.
			if (_listenToStyleModif)
			{
				((ActivityBarStyle) value).StyleChanged += new EventHandler(StyleHasChanged);
			}
			OnCollectionChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Performs additional custom processes before inserting a range of new element
		/// in the List instance.
		/// </summary>
		/// <param name="index">The zero-based index at which to insert the first element new element at index.</param>
		/// <param name="objects">An ICollection which contains the elements to insert.</param>
		protected virtual void OnInsertRange(int index, System.Collections.ICollection objects)
		{
		}

		/// <summary>
		/// Performs additional custom processes after inserting a range of new elements
		/// in the List instance.
		/// </summary>
		/// <param name="index">The zero-based index at which to insert the first element new element at index.</param>
		/// <param name="objects">An array containing the elements inserted.</param>
		protected virtual void OnInsertRangeComplete(int index, ActivityBarStyle[] objects)
		{
			if (_listenToStyleModif)
			{
				foreach (ActivityBarStyle bs in objects)
					bs.StyleChanged += new EventHandler(StyleHasChanged);
			}
			OnCollectionChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Performs additional custom processes when removing an element from the List instance.
		/// </summary>
		/// <param name="index">The zero-based index at which value can be found.</param>
		/// <param name="value">The value of the element to remove from index.</param>
		protected override void OnRemoveComplete(int index, object value)
		{
			if (_listenToStyleModif)
				((ActivityBarStyle) value).StyleChanged -= new EventHandler(StyleHasChanged);
			base.OnRemoveComplete(index, value);
			OnCollectionChanged(System.EventArgs.Empty);
		}

		/// <summary>
		/// Perform additional custom processes before removing a range of new element
		/// fom the collection.
		/// </summary>
		/// <param name="index">The zero-based index at which to insert the first element new element at index.</param>
		/// <param name="objects">An ICollection which contains the elements to remove.</param>
		protected virtual void OnRemoveRange(int index, System.Collections.ICollection objects)
		{
		}

		/// <summary>
		/// Performs additional custom processes after removing a range of elements
		/// from the collection.
		/// </summary>
		/// <param name="index">The zero-based index at which to insert the first element new element at index.</param>
		/// <param name="objects">An array containing the elements inserted.</param>
		protected virtual void OnRemoveRangeComplete(int index, ActivityBarStyle[] objects)
		{
			if (_listenToStyleModif)
			{
				foreach (ActivityBarStyle bs in objects)
					bs.StyleChanged -= new EventHandler(StyleHasChanged);
			}
			OnCollectionChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Performs additional custom processes after setting a value in the List instance.
		/// </summary>
		/// <param name="index">The zero-based index at which oldValue can be found.</param>
		/// <param name="oldvalue">The value to replace with newValue.</param>
		/// <param name="newvalue">The new value of the element at index.</param>
		protected override void OnSetComplete(int index, object oldvalue, object newvalue)
		{
			if (_listenToStyleModif)
			{
				((ActivityBarStyle) oldvalue).StyleChanged -= new EventHandler(StyleHasChanged);
				((ActivityBarStyle) newvalue).StyleChanged += new EventHandler(StyleHasChanged);
			}
			base.OnSetComplete(index, oldvalue, newvalue);
			OnCollectionChanged(System.EventArgs.Empty);
		}

		internal void Paint(Graphics g, ActivityBarStyle.ActivityBarStylePaintContext context)
		{
			int linesCount = context.sheet.ActivityBarStyles.TopLinesCount();
			// The incoming position is saved so that each style's position is worked out from the
			// same row top.
			int yPos = context.verticalPos;
			bool rtl = context.sheet.IsRightToLeft();
			foreach (ActivityBarStyle bs in List)
			{
				// context.verticalPos is overwritten for each style. The row's starting position
				// is kept in yPos, so the offsets never accumulate.
				context.verticalPos = yPos + (linesCount - bs.TopLinesCount) * context.sheet.GetFontHeight();
				context.barBounds = bs.GetNormalBarBounds(g, context.Object, context.sheet, context.verticalPos, rtl);
				if (bs.OwnerDraw)
					bs.OwnerDrawPaint(g, context);
				else
					bs.Paint(g, context);
			}
		}

		/// <summary>
		/// Removes a specified ActivityBarStyle from the collection.
		/// </summary>
		/// <param name="value">A ActivityBarStyle to remove from the collection.</param>
		public void Remove(ActivityBarStyle value)
		{
			List.Remove(value);
		}

		/// <summary>
		/// Removes count values from the index index of the collection.
		/// </summary>
		/// <param name="index">Position of the first element to remove.</param>
		/// <param name="count">Number of elements to remove.</param>
		public void RemoveRange(int index, int count)
		{
			ActivityBarStyle[] objects = new ActivityBarStyle[count];
			// The styles are copied out before removal so that OnRemoveRangeComplete can still
			// unsubscribe them once they are gone from the list.
			InnerList.CopyTo(index, objects, 0, count);
			this.OnRemoveRange(index, objects);
			InnerList.RemoveRange(index, count);
			this.OnRemoveRangeComplete(index, objects);
		}

		/// <summary>
		/// Sets the collection to the specified array of ActivityBarStyles.
		/// </summary>
		/// <param name="collection">
		/// An Array of ActivityBarStyle which to use as the new collection.
		/// </param>
		public void Set(ActivityBarStyle[] collection)
		{
			// InnerList.Clear skips OnClear and OnClearComplete, so this step raises no event;
			// OnClear is called first for its unsubscribing only. The following AddRange raises
			// the one CollectionChanged for the whole replacement.
			OnClear();
			InnerList.Clear();
			AddRange(collection);
		}

		/// <summary>
		/// Sets the collection to the specified collection of ActivityBarStyle.
		/// </summary>
		/// <param name="collection">
		/// ActivityBarStyleCollection which to use as the current collection of styles.
		/// </param>
		public void Set(ActivityBarStyleCollection collection)
		{
			// Same as the array overload: the clear is silent, and AddRange raises the change
			// event.
			OnClear();
			InnerList.Clear();
			AddRange(collection);
		}

		private void StyleHasChanged(object sender, EventArgs e)
		{
			// A change inside any style is reported as a change of the collection.
			OnCollectionChanged(EventArgs.Empty);
		}

		internal int TopLinesCount()
		{
			int n = 0;
			foreach (ActivityBarStyle bs in List)
			{
				// An empty collection gives 0 top lines.
				n = Math.Max(bs.TopLinesCount, n);
			}
			return n;
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Indexer. Returns the ActivityBarStyle with the provided Name or null if
		/// not found.
		/// </summary>
		/// <remarks>This indexer is case sensitive.</remarks>
		public ActivityBarStyle this[string name]
		{
			get
			{
				// Parse the collection
				foreach (ActivityBarStyle item in List)
				{
					// Check the name.
					if (item.Name == name)
						return item;
				}
				// Didn't find it.
				return null;
			}
		}

		/// <summary>
		/// Indexer. Returns the element at the specified index.
		/// </summary>
		public ActivityBarStyle this[int index]
		{
			get
			{
				return (ActivityBarStyle)List[index];
			}

			set
			{
				// Setting through List runs OnSetComplete, which moves the style subscription and
				// raises CollectionChanged.
				List[index] = value;
			}
		}

		#endregion

		/// <summary>
		/// When this is false, no style is subscribed. Switching it on later does not subscribe
		/// styles that are already in the list.
		/// </summary>
		private bool _listenToStyleModif;

		internal bool ListenToStylesModifications
		{
			get
			{
				return _listenToStyleModif;
			}
			// Only later inserts, removals and sets look at this value.
			set
			{
				_listenToStyleModif = value;
			}
		}
	}
}
