/*
 * Stores constraints in a binary tree keyed on the row range each one spans, so painting and hit
 * testing only visit nodes that overlap the requested rows. A node keeps items in a flat array
 * until it reaches MaxObjects. It then divides at its middle row: items lying wholly in the upper
 * or lower half move to a child, and items crossing the middle stay put. Removal walks down the
 * same way, and empty leaves are pruned toward the root.
 */
using System;
using System.Drawing;
using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// Node of a tree that caches constraints by the row range they span.
	/// </summary>
	internal sealed class ConstraintCacheNode
	{
		public ConstraintCacheNode (ActivitySheet sheet, ConstraintCacheNode parent, int from, int to)
		{
			_parent = parent;
			_sheet = sheet;
			
			_fromIndex = from;
			_toIndex = to;
		}

		private void Add (ConstraintDescr obj, bool dividing)
		{
			// Items go straight into this node until it holds MaxObjects. Once the node is
			// divided, or while Divide is running, each item goes to a half. A node spanning fewer
			// than MinRows rows (to - from < 5) never splits.
			if (dividing || _count >= MaxObjects || _divided)
			{
				if (_toIndex - _fromIndex < MinRows)
				{
					AddImpl (obj);
				}
				else
				{
					if (!dividing && !_divided)
					{
						Divide();
					}
					
					// For example, with rows 0..99 the middle is 49: a constraint on rows 10..30
					// goes to _top, one on rows 60..70 goes to _bottom, and one on rows 40..60
					// crosses the middle and stays here.
					int mid = (_fromIndex + _toIndex) / 2;

					if (obj._from > mid)
					{
						if (_bottom==null)
						{
							_bottom = new ConstraintCacheNode (_sheet, this, mid+1, _toIndex);
						}
						_bottom.Add (obj, false);
					}
					else
					{
						if (obj._to <= mid)
						{
							if (_top==null)
							{
								_top = new ConstraintCacheNode (_sheet, this, _fromIndex, mid);
							}
							_top.Add (obj, false);
						}
						else
						{
							AddImpl (obj);
						}
					}
				}
			}
			else
			{
				AddImpl (obj);
			}
		}

		public void Add (IConstraint obj, int from, int to)
		{
			Add (new ConstraintDescr (obj, from, to), false);
		}

		private void AddImpl (ConstraintDescr obj)
		{
			if (_objects==null)
			{
				// The initial capacity is 1000 / 5 = 200, and the array grows by 200 each time it
				// fills.
				_objects = new ConstraintDescr [MaxObjects / MinRows];
				_count = 0;
			}

			_count++;

			int length = _objects.Length;

			if (_count>length)
			{
				ConstraintDescr [] newArray = new ConstraintDescr [(length + MaxObjects / MinRows)];

				Array.Copy (_objects, 0, newArray, 0, length);
				_objects = newArray;
			}
			_objects[_count-1] = obj;
		}

		/// <summary>
		/// An emptied node with no children is unlinked from its parent, and the check repeats
		/// upward so that chains of empty nodes disappear.
		/// </summary>
		private void Clean()
		{
			if (_count==0)
			{
				_objects = null;
				if (_top == null && _bottom == null && _parent!=null)
				{
					if (_parent._top == this)
					{
						_parent._top = null;
					}
					else
					{
						if (_parent._bottom == this)
						{
							_parent._bottom = null;
						}
					}
					_parent.Clean();
				}
			}
		}

		private void Divide()
		{
			int count = _count;	
			_divided = true;

			// Existing items are re-added with dividing set, so they are pushed down without
			// triggering another split.
			if (count!=0)
			{
				ConstraintDescr [] objs = _objects;

				_objects=null;
				_count = 0;

				for (int i=0;i<count;i++)
				{
					Add (objs[i], true);
				}
			}
		}

		/// <summary>
		/// Checks this node's items first, then the halves that overlap the query rows. The first
		/// constraint the sheet reports as hit is returned, or null if there is none.
		/// </summary>
		public IConstraint HitTestConstraint (int from, int to, Graphics g, Point p)
		{
			for (int i=0; i<_count; i++)
			{
				ConstraintDescr o = _objects [i];
				if (o._to>= from && o._from<=to)
				{
					if (_sheet.HitTestConstraint (g, o._constraint, p))
					{
						return o._constraint;
					}
				}
			}

			if (_top!=null && from <= _top._toIndex)
			{
				IConstraint c = _top.HitTestConstraint (from, to, g, p);
				if (c!=null)
				{
					return c;
				}
			}

			if (_bottom != null && to >= _bottom._fromIndex)
			{
				IConstraint c = _bottom.HitTestConstraint (from, to, g, p);
				if (c!=null)
					return c;
			}

			return null;
		}

		public void Paint (int from, int to, Graphics g, Pen pen, Brush brush)
		{
			if (_top!=null && from <= _top._toIndex)
			{
				_top.Paint (from, to, g, pen, brush);
			}
			if (_bottom != null && to >= _bottom._fromIndex)
			{
				_bottom.Paint (from, to, g, pen, brush);
			}

			// Constraints are painted only over the vertical span of the current clip bounds.
			Rectangle rect = QUAVANIA.Views.Internal.Drawing.DrawUtil.CropRectangle (g.ClipBounds);

			for (int i=0; i<_count; i++)
			{
				ConstraintDescr o = _objects[i];
				if (o._to >= from && o._from <=to)
				{
					_sheet.PaintConstraint (o._constraint, g, rect.Top, rect.Bottom, pen, brush);
				}
			}
		}

		/// <summary>
		/// Descends into the child whose range holds the whole range, so from and to must match the
		/// values used in Add. Only the first matching entry is removed, and the last entry takes
		/// its slot to keep the array packed.
		/// </summary>
		public void Remove (IConstraint obj, int from, int to)
		{
			if (_top!=null && from>=_top._fromIndex && to<=_top._toIndex)
			{
				_top.Remove (obj, from, to);
			}
			else
			{
				if (_bottom!=null && from >= _bottom._fromIndex && to <= _bottom._toIndex)
				{
					_bottom.Remove (obj, from, to);
				}
				else
				{
					for (int i=0; i<_count; i++)
					{
						if (_objects[i]._constraint == obj)
						{
							if (_count > 1)
							{
								_objects[i] = _objects[_count-1];
								_objects[_count - 1] = null;
							}
							_count--;
							Clean();
							break;
						}
					}
				}
			}
		}

		private ConstraintCacheNode _parent;
		private ConstraintCacheNode _top;
		private ConstraintCacheNode _bottom;
		private int _count;
		private ConstraintDescr[] _objects;
		ActivitySheet _sheet;
		bool _divided; 
		int _fromIndex;
		int _toIndex;

		private static readonly int MaxObjects = 1000;
		private const int MinRows = 5;

		private class ConstraintDescr
		{
			public ConstraintDescr (IConstraint constraint, int from, int to)
			{
				_constraint = constraint;
				_from = from;
				_to = to;
			}

			public IConstraint _constraint;
			public int _from;
			public int _to;
		}
	}
}
