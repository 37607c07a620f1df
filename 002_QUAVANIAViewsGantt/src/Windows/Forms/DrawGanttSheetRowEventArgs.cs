using System.Drawing;
using System;
using System.Security.Permissions;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	///     <p class="shortdesc">
	///     在 <see cref="GanttSheet"/> 上绘制行时引发的事件的数据。
	/// </p>
	/// </summary>
	public class DrawGanttSheetRowEventArgs : EventArgs
	{
		private Brush _backBrush;
		private Rectangle _bounds;
		private Font _font;
		private Brush _foreBrush;
		private Graphics _graphics;
		private bool _paintBackground;
		private bool _rightToLeft;
		private int _row;
		private bool _selected;
		private GanttSheet _sheet;

		internal DrawGanttSheetRowEventArgs(){}

		/// <summary>
		/// References are dropped after each use so the reused instance does not hold graphics or
		/// sheet objects.
		/// </summary>
		internal void Clean()
		{
			_graphics = null;
			_sheet = null;
			_backBrush = null;
			_foreBrush = null;
			_font = null;
		}

		/// <summary>
		///     使用属性指示的设置绘制行。
		///     
		///     <p class="shortdesc">
		///        使用属性指示的设置绘制行。
		/// </summary>
		public void DrawRow()
		{
			DrawRow(_bounds, _backBrush, _foreBrush, _font);
		}

		/// <summary>
		///     使用指定的设置绘制行。
		///     
		///     <p class="shortdesc">
		///        使用指定的设置绘制行。
		/// </summary>
		/// <param name="bounds">要绘制行的矩形边界。</param>
		/// <param name="backBrush">用于填充背景的画笔。</param>
		/// <param name="foreBrush">用于绘制文本的画笔。</param>
		/// <param name="font">用于绘制行文本的字体。</param>
		public void DrawRow(Rectangle bounds, Brush backBrush, Brush foreBrush, Font font)
		{
			// In a background pass only the background is painted, and nothing at all when the
			// brush is null.
			if (IsPaintingBackground)
			{
				if (backBrush != null)
				{
					_sheet.PaintRowBackground(_graphics, _row, bounds, backBrush);
				}
			}
			else
			{
					// In the foreground pass the back brush is also passed, and may be null.
					_sheet.PaintRow(_graphics, _row, bounds, font, foreBrush, backBrush, _rightToLeft);
			}
		}

		internal void Initialize(Graphics g, 
			GanttSheet sheet,
			int row,
			Rectangle bounds,
			Brush backBrush,
			Brush foreBrush,
			Font font,
			bool paintBackground,
			bool rightToLeft)
		{
			if (g == null)
			{
				throw new ArgumentNullException("g");
			}
			if (sheet == null)
			{
				throw new ArgumentNullException("sheet");
			}
			_graphics = g;
			_sheet = sheet;
			_row = row;
			_bounds = bounds;
			_backBrush = backBrush;
			_foreBrush = foreBrush;
			_font = font;
			_paintBackground = paintBackground;
			_rightToLeft = rightToLeft;
			// Selection is captured at initialization, so a later change is not reflected until
			// the next Initialize.
			_selected = sheet.RowController.IsSelected(_row);
		}

		/// <summary>
		///     获取用于绘制背景的画笔。
		///     
		///     <p class="shortdesc">
		///        获取用于绘制背景的画笔。
		/// </summary>
		public Brush BackBrush 
		{
			get 
			{
				return _backBrush;
			}
		}

		/// <summary>
		///     获取要绘制行的矩形边界。
		///     
		///     <p class="shortdesc">
		///        获取要绘制行的矩形边界。
		/// </summary>
		public Rectangle Bounds 
		{
			get 
			{
				return _bounds;
			}
		}

		/// <summary>
		///     获取用来绘制行文本的字体。
		///     
		///     <p class="shortdesc">
		///        获取用来绘制行文本的字体。
		/// </summary>
		public Font Font 
		{
			get 
			{
				return _font;
			}
		}

		/// <summary>
		///     获取用来绘制文本的画笔。
		///     
		///     <p class="shortdesc">
		///        获取用来绘制文本的画笔。
		/// </summary>
		public Brush ForeBrush 
		{
			get 
			{
				return _foreBrush;
			}
		}

		/// <summary>
		///     获取此事件在其上发生的 <see cref="GanttSheet"/>。
		///     
		///     <p class="shortdesc">
		///        获取此事件在其上发生的 <see cref="GanttSheet" />。
		/// </summary>
		public GanttSheet GanttSheet 
		{
			get 
			{
				return _sheet;
			}
		}

		/// <summary>
		///     获取要绘制的图形图像。
		///     
		///     <p class="shortdesc">
		///        获取要绘制的图形图像。
		/// </summary>
		public Graphics Graphics 
		{
			get 
			{
				return _graphics;
			}
		}

		/// <summary>
		///     获取一个值，该值指示背景是否正在绘制。
		///     
		///     <p class="shortdesc">
		///        获取一个值，该值指示背景是否正在绘制。
		/// </summary>
		public bool IsPaintingBackground 
		{
			get 
			{
				return _paintBackground;
			}
		}

		/// <summary>
		///     获取一个值，该值指示文本是否由从右到左的顺序构成。
		///     
		///     <p class="shortdesc">
		///        获取一个值，该值指示文本是否由从右到左的顺序构成。
		/// </summary>
		public bool IsRightToLeft 
		{
			get 
			{
				return _rightToLeft;
			}
		}

		/// <summary>
		///     获取一个值，该值指示当前行是否被选中。
		///     
		///     <p class="shortdesc">
		///        获取一个值，该值指示当前行是否被选中。
		/// </summary>
		public bool IsRowSelected 
		{
			get 
			{
				return _selected;
			}
		}

		/// <summary>
		///     获取要绘制的行在 <see cref="QUAVANIA.Views.Gantt.Windows.Forms.GanttSheet.Rows" /> 集合中的索引。
		///     
		///     <p class="shortdesc">
		///        获取要绘制的行在 <see cref="QUAVANIA.Views.Gantt.Windows.Forms.GanttSheet.Rows" /> 集合中的索引。
		/// </summary>
		public int Row 
		{
			get 
			{
				return _row;
			}
		}
	}
}
