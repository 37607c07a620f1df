/*
 * Event data for drawing one activity bar through its ActivityBarStyle. The object is reused:
 * Initialize binds the graphics, style and paint context and caches the clip, selection and
 * right-to-left state, and Clean drops the references afterwards. Each Draw method paints one part
 * of the bar (the bar itself, start or end symbol, or text on one side) by calling the style, so a
 * handler can draw the parts selectively. Text overloads without arguments pass null font and
 * brush to the style.
 */
using System.Drawing;
using QUAVANIA.Views.Internal.Drawing;
using System;
using System.Security.Permissions;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	public class DrawBarStyleEventArgs : EventArgs
	{
		private ActivityBarStyle _barStyle;
		private RectangleF _clip;
		private ActivityBarStyle.ActivityBarStylePaintContext _context;
		private Graphics _graphics;
		private bool _isRightToLeft;
		private bool _selected;

		internal DrawBarStyleEventArgs()
		{}

		internal void Clean()
		{
			_graphics = null;
			_barStyle = null;
			_context = null;
		}

		public void DrawBar()
		{
			RectangleF barbounds = BarBounds;
			// The bar is painted only if its horizontal span overlaps the clip. The clip was
			// widened by 1 pixel in Initialize.
			if (barbounds.X <= _clip.Right && barbounds.Right >= _clip.X)
			{
				_barStyle.Bar.Paint(_graphics, _context.activity, barbounds);
			}
		}

		public void DrawBarStyle()
		{
			_barStyle.Paint(_graphics, _context);
		}

		public void DrawBottomText()
		{
			DrawBottomText(null, null);
		}

		public void DrawBottomText(Font font, Brush brush)
		{
			_barStyle.PaintTopOrBottomText(_graphics, _context, false, font, brush, _clip, _isRightToLeft, _selected);
		}

		public void DrawEndSymbol()
		{
			RectangleF endsymbolbounds = EndSymbolBounds;
			if (endsymbolbounds.X <= _clip.Right && endsymbolbounds.Right >= _clip.X)
			{
				_barStyle.EndSymbol.Paint(_graphics, DrawUtil.CropRectangle(endsymbolbounds), _context.BackgroundBrush);
			}
		}

		public void DrawInsideText()
		{
			DrawInsideText(null, null);
		}

		public void DrawInsideText(Font font, Brush brush)
		{
			_barStyle.PaintInsideText(_graphics, _context, font, brush, _clip, _isRightToLeft, _selected);
		}

		public void DrawLeftText()
		{
			DrawLeftText(null, null);
		}

		public void DrawLeftText(Font font, Brush brush)
		{
			_barStyle.PaintLeftOrRightText(_graphics, _context, true, font, brush, _clip, _isRightToLeft, _selected);
		}

		public void DrawRightText()
		{
			DrawRightText(null, null);
		}

		public void DrawRightText(Font font, Brush brush)
		{
			_barStyle.PaintLeftOrRightText(_graphics, _context, false, font, brush, _clip, _isRightToLeft, _selected);
		}

		public void DrawStartSymbol()
		{
			RectangleF startsymbolbounds = StartSymbolBounds;
			if (startsymbolbounds.X <= _clip.Right && startsymbolbounds.Right >= _clip.X)
			{
				_barStyle.StartSymbol.Paint(_graphics, DrawUtil.CropRectangle(startsymbolbounds), _context.BackgroundBrush);
			}
		}

		public void DrawTopText()
		{
			DrawTopText(null, null);
		}

		public void DrawTopText(Font font, Brush brush)
		{
			_barStyle.PaintTopOrBottomText(_graphics, _context, true, font, brush, _clip, _isRightToLeft, _selected);
		}

		internal void Initialize(Graphics g, 
			ActivityBarStyle barStyle,
			ActivityBarStyle.ActivityBarStylePaintContext context)
		{
			if (g == null)
			{
				throw new ArgumentNullException("g");
			}
			if (barStyle == null)
			{
				throw new ArgumentNullException("barStyle");
			}
			_graphics = g;
			_barStyle = barStyle;
			_context = context;
			_clip = g.ClipBounds;
			// Widening by 1 pixel on each side lets parts touching the clip border pass the
			// overlap tests.
			_clip.Inflate(1.0f, 1.0f);
			_selected = _context.GanttSheet.RowController.IsSelected(_context.RowIndex);
			_isRightToLeft = _context.GanttSheet.IsRightToLeft();
		}

		public ActivityBarStyle ActivityBarStyle 
		{
			get 
			{
				return _barStyle;
			}
		}

		public RectangleF BarBounds 
		{
			get 
			{
				RectangleF bounds = _context.barBounds;
				// An even bar height is reduced by one. For example, a height of 10 becomes 9,
				// while a height of 9 is unchanged.
				if (bounds.Height % 2 == 0)
				{
					bounds.Height--;
				}
				return bounds;
			}
		}

		public ActivityBarStyle.ActivityBarStylePaintContext Context 
		{
			get 
			{
				return _context;
			}
		}

		/// <summary>
		/// A square whose side equals the bar height, centred on the bar's end edge, which is the
		/// right edge left-to-right and the left edge right-to-left. For example, a bar at X=50
		/// with width 100 and height 9 gives X=145.5 and a 9×9 square.
		/// </summary>
		public RectangleF EndSymbolBounds 
		{
			get 
			{
				RectangleF rect = BarBounds;
				if (_isRightToLeft)
				{
					return new RectangleF(rect.X - rect.Height / 2, rect.Y, rect.Height, rect.Height);
				}
				return new RectangleF(rect.Right - rect.Height / 2, rect.Y, rect.Height, rect.Height);
			}
		}

		public Graphics Graphics 
		{
			get 
			{
				return _graphics;
			}
		}

		public bool IsRowSelected 
		{
			get 
			{
				return _selected;
			}
		}

		/// <summary>
		/// The mirror of EndSymbolBounds, centred on the left edge left-to-right and on the right
		/// edge right-to-left.
		/// </summary>
		public RectangleF StartSymbolBounds 
		{
			get 
			{
				RectangleF rect = BarBounds;
				if (!_isRightToLeft)
				{
					return new RectangleF(rect.X - rect.Height / 2, rect.Y, rect.Height, rect.Height);
				}
				return new RectangleF(rect.Right - rect.Height / 2, rect.Y, rect.Height, rect.Height);
			}
		}
	}
}
