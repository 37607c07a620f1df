/*
 * Marks one DateTime on a TimeControl as a vertical line drawn with a chosen colour and dash
 * style. The collection type binds each indicator to its owning TimeControl through collection
 * hooks. An indicator with no TimeControl neither paints nor invalidates. Changing Color,
 * DashStyle or Time asks the control to repaint the area under the line.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Security.Permissions;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
[TypeConverter("QUAVANIA.Views.Gantt.Windows.Forms.Design.DateIndicatorConverter")]	
public class DateIndicator 
	{
		private Color _color = System.Drawing.SystemColors.WindowText;
		private DashStyle _dashStyle = DashStyle.Dot;
		private DateTime _time = new DateTime(0L);
		private TimeControl _timeControl;

		public void Invalidate()
		{
			if (TimeControl != null)
			{
				Rectangle rect = TimeControl.TimeRectangle;
				// Invalidates a strip 3 pixels wide centred on the line. For example, a location
				// of 100.7 floors to 100, which gives x from 99 to 101 over the full height of
				// TimeRectangle.
				int loc = (int) Math.Floor(TimeControl.GetLocation(this.Time));
				Rectangle invalidateRect = new Rectangle(
					loc - 1,
					rect.Y,
					3,
					rect.Height
					);
				TimeControl.InternalInvalidate(invalidateRect);
			}
		}

		public virtual void Paint(
			System.Drawing.Graphics g, 
			System.Drawing.RectangleF rect)
		{
			if (TimeControl != null)
			{
				int loc = (int) Math.Floor(TimeControl.GetLocation(Time));
				// The line is drawn only when its floored x lies inside rect, edges included.
				if (loc >= rect.X && loc <= rect.Right)
				{
					using (System.Drawing.Pen pen = new System.Drawing.Pen(_color))
					{
						pen.DashStyle = this.DashStyle;
						g.DrawLine(pen, loc, rect.Y, loc, rect.Bottom);
					}
				}
			}
		}

		internal protected virtual void SetTimeControl(TimeControl tc)
		{
			_timeControl = tc;
		}

		[
			DefaultValue(typeof(Color), "WindowText")
		]
		public System.Drawing.Color Color 
		{
			get 
			{
				return _color;
			}
			set 
			{
				if (value != _color)
				{
					_color = value;
					Invalidate();
				}
			}
		}

		[
			DefaultValue(2)
		]
		public System.Drawing.Drawing2D.DashStyle DashStyle
		{
			get 
			{
				return _dashStyle;
			}
			set 
			{
				if (value != _dashStyle)
				{
					_dashStyle = value;
					Invalidate();
				}
			}
		}

		public virtual System.DateTime Time 
		{
			get 
			{
				return _time;
			}
			set 
			{
				if (value != _time)
				{
					// Invalidating once before and once after the change repaints both the old and
					// the new line positions.
					Invalidate();
					_time = value;
					Invalidate();
				}
			}
		}

		[
			Browsable(false)
		]
		public TimeControl TimeControl
		{
			get
			{
				return _timeControl;
			}
		}
	}

	public class DateIndicatorCollection : System.Collections.CollectionBase
	{
		private TimeControl _control;
		
		internal DateIndicatorCollection()
		{
			_control = null;
		}

		internal DateIndicatorCollection(TimeControl timeControl)
		{
			_control = timeControl;
		}

		public int Add(DateIndicator value) 
		{
			return List.Add(value);
		}

		public bool Contains(DateIndicator value) 
		{
			return List.Contains(value);
		}

		public void CopyTo(DateIndicator[] array, int index) 
		{
			List.CopyTo(array, index);
		}

		public int IndexOf(DateIndicator value) 
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, DateIndicator value) 
		{
			List.Insert(index, value);
		}

		protected override void OnClear()
		{
			foreach (DateIndicator dateIndicator in this.List)
			{
				dateIndicator.SetTimeControl(null);
			}
			base.OnClear ();
		}

		/// <summary>
		/// Inserting attaches the indicator to this collection's control. Removing, clearing or
		/// replacing an item detaches it with a null control, and OnSet also attaches the
		/// replacement.
		/// </summary>
		protected override void OnInsert(int index, object value)
		{
			((DateIndicator)value).SetTimeControl(_control);
			base.OnInsert (index, value);
		}

		protected override void OnRemove(int index, object value)
		{
			((DateIndicator)value).SetTimeControl(null);			
			base.OnRemove (index, value);
		}

		protected override void OnSet(int index, object oldvalue, object newvalue)
		{
			base.OnSet (index, oldvalue, newvalue);
			((DateIndicator)oldvalue).SetTimeControl(null);
			((DateIndicator)newvalue).SetTimeControl(_control);
		}
	
		public void Remove(DateIndicator value) 
		{
			List.Remove(value);
		}

		/// <summary>
		/// Rebinds the collection and every indicator it already holds, so later inserts and the
		/// existing items point at the same control.
		/// </summary>
		internal void SetTimeControl(TimeControl control)
		{
			_control = control;
			foreach (DateIndicator dateIndicator in List)
			{
				dateIndicator.SetTimeControl(control);
			}
		}

		public DateIndicator this[int index]  
		{
			get  
			{
				return((DateIndicator)(List[index]));
			}
			set  
			{
				List[index] = value;
			}
		}
	}
}
