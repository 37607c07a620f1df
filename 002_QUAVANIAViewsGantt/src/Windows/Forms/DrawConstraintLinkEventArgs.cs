using QUAVANIA.Views.Gantt.Data;
using System.Drawing;
using System;
using System.Security.Permissions;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	///     用于绘制约束线。
	///     
	///     <p class="shortdesc">
	///        用于绘制约束线。
	/// </summary>
	public class DrawConstraintLinkEventArgs : ConstraintLinkEventArgs
	{
		private Brush _brush;
		private Graphics _graphics;
		private Pen _pen;

		internal DrawConstraintLinkEventArgs(){}

		internal override void Clean()
		{
			base.Clean();
			_graphics = null;
			_pen = null;
			_brush = null;
		}

		public void DrawConstraintLink()
		{
			DrawConstraintLink(_pen, _brush);
		}

		public void DrawConstraintLink(Pen pen, Brush brush)
		{
			// Uses the points and arrow set in the base Initialize; the pen and brush passed here
			// may differ from the defaults.
			_sheet.PaintConstraint(_graphics, pen, brush, _points, _arrow);
		}

		internal void Initialize(Graphics g, 
			ActivitySheet sheet,
			IConstraint constraint,
			Pen pen,
			Brush brush,
			PointF[] points,
			PointF[] arrow)
		{
			if (g == null)
			{
				// xgettext:csharp-format
				throw new ArgumentNullException("g");
			}
			// Base fields are set first, then the graphics, pen and brush for this draw.
			Initialize(sheet, constraint, points, arrow);
			_graphics = g;
			_pen = pen;
			_brush = brush;
		}

		/// <summary>
		///     The brush, for filling, that is used to draw the constraint link.
		///     
		///     <p class="shortdesc">
		///        The brush, for filling, that is used to draw the constraint link.
		/// </summary>
		public Brush Brush 
		{
			get 
			{
				return _brush;
			}
		}

		/// <summary>
		///     The graphics to paint on.
		///     
		///     <p class="shortdesc">
		///        The graphics to paint on.
		/// </summary>
		public Graphics Graphics 
		{
			get 
			{
				return _graphics;
			}
		}

		/// <summary>
		///     The pen, for outlining, that is used to draw the constraint link.
		///     
		///     <p class="shortdesc">
		///        The pen, for outlining, that is used to draw the constraint link.
		/// </summary>
		public Pen Pen 
		{
			get 
			{
				return _pen;
			}
		}
	}
}
