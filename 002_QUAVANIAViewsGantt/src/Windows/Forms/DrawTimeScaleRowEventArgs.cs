/*
 * Event data for drawing one row of a time scale. Initialize rejects a null graphics or row and
 * stores the bounds. DrawRow either runs the row's own Paint or InternalPaintRow with the brushes,
 * font and tick pen the caller supplies, both over the same bounds. Clean releases the graphics
 * and row so the object can be reused.
 */
using System.Drawing;
using System;
using System.Security.Permissions;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	public class DrawTimeScaleRowEventArgs : EventArgs
	{
		private RectangleF _bounds;
		private Graphics _graphics;
		private TimeScaleRow _row;

		internal DrawTimeScaleRowEventArgs()
		{}

		internal void Clean()
		{
			_graphics = null;
			_row = null;
		}

		public void DrawRow()
		{
			_row.Paint(_graphics, _bounds);
		}

		public void DrawRow(Brush backBrush, Brush foreBrush, Font font, Pen tickPen)
		{
			_row.InternalPaintRow(_graphics, backBrush, foreBrush, font, tickPen, _bounds);
		}

		internal void Initialize(Graphics g, TimeScaleRow row, RectangleF bounds)
		{
			if (g == null)
			{
				throw new ArgumentNullException("g");
			}
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}
			_graphics = g;
			_row = row;
			_bounds = bounds;
		}

		public RectangleF Bounds 
		{
			get 
			{
				return _bounds;
			}
		}

		public Graphics Graphics 
		{
			get 
			{
				return _graphics;
			}
		}

		public TimeScaleRow Row 
		{
			get 
			{
				return _row;
			}
		}
	}
}
