using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using QUAVANIA.Views.Internal.Drawing;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// Represents an activity in a gantt control.
	/// </summary>
	public class ActivityBar : IDisposable, ICloneable
	{
		#region Private Fields

		private Pen _borderPen;

		private Color _borderColor = Color.Black;

		private float _bottomOffset = 0.0f;

		private Brush _colorBrush;

		private Color _color = Color.PaleGreen;

		private ActivityBarFillStyle _fillStyle = ActivityBarFillStyle.HorizontalGradient;

		private HatchStyle _hatchstyle = HatchStyle.Percent50;

		private Color _secondColor = Color.Empty;

		private ActivityBarStyle _style;

		private float _topOffset = 0.0f;
		#endregion Private Fields

		#region Public Events

		/// <summary>
		/// Occurs when a property of the ActiviyBar object changes.
		/// </summary>
		public event EventHandler ActivityBarChanged;

		#endregion Public Events

		#region Public Methods

		/// <summary>
		/// Returns a copy of the <see cref="ActivityBar" /> item.
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// The clone must not share the style link, pen or brush; sharing them would let one
			// bar dispose GDI objects the other still uses and raise change events on the wrong
			// style.
			ActivityBar bar = (ActivityBar)this.MemberwiseClone();
			bar._style = null;
			bar._borderPen = null;
			bar._colorBrush = null;
			return bar;
		}

		/// <summary>
		/// Frees the resources the ActivityBar is using.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Frees resources the object is using.
		/// </summary>
		/// <param name="disposing">If true the ActivityBar object is being disposed.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_borderPen != null)
					_borderPen.Dispose();

				if (_colorBrush != null)
					_colorBrush.Dispose();
			}
		}

		/// <summary>
		/// Frees the resources the ActivityBar is using.
		/// </summary>
		~ActivityBar()
		{
			Dispose(false);
		}

		/// <summary>
		/// Gets the bounds for a possible vertical offset in the bar.
		/// </summary>
		/// <param name="g">The graphics to use.</param>
		/// <param name="bounds">The bar's bounds.</param>
		/// <returns>The bounds of the acive part of the bar, after the margins has been removed.</returns>
		[Obsolete("Use the GetBounds methods that takes an object instead.")]
		public RectangleF GetBounds(Graphics g, RectangleF bounds)
		{
			return GetBounds(g, null, bounds);
		}

		/// <summary>
		/// Gets the bounds for a possible vertical offset in the bar.
		/// </summary>
		/// <param name="g">The graphics to use.</param>
		/// <param name="obj">The object that is to be drawn.</param>
		/// <param name="bounds">The bar's bounds.</param>
		/// <returns>The bounds of the acive part of the bar, after the margins has been removed.</returns>
		public virtual RectangleF GetBounds(Graphics g, object obj, RectangleF bounds)
		{
			// With margins summing to 1 or more nothing is left to draw, so Empty is returned. For
			// example, a height of 20 with a top of 0.25 and a bottom of 0.25 gives Y + 5 and a
			// height of 10.
			if (_topOffset + _bottomOffset < 1.0f) // No not draw, if the dont have height
			{
				float fullHeight = bounds.Height;
				float topMar = fullHeight * _topOffset;
				float totalMar = fullHeight * (_bottomOffset + _topOffset);

				bounds.Y += topMar;

				if (fullHeight - totalMar > 0)
				{
					bounds.Height = fullHeight - totalMar;
					return bounds;
				}
			}

			return RectangleF.Empty;
		}

		#endregion Public Methods

		#region Protected Methods

		private Color GetGradientColor(Color fromColor, Color toColor, int fromX, int toX, int pos)
		{
			// Positions are made relative to fromX so the color is interpolated along the bar's
			// full width. For example, fromX 100, toX 200 and pos 150 give the color halfway
			// between the two.
			int toPos = toX - fromX;
			pos -= fromX;
			// Ends return the colors unchanged, which also avoids dividing by zero when fromX
			// equals toX and pos is at the start.
			if (pos == 0)
				return fromColor;
			if (pos == toPos)
				return toColor;

			int a = (int)(fromColor.A + (float)(toColor.A - fromColor.A) / (float)toPos * pos);
			int r = (int)(fromColor.R + (float)(toColor.R - fromColor.R) / (float)toPos * pos);
			int g = (int)(fromColor.G + (float)(toColor.G - fromColor.G) / (float)toPos * pos);
			int b = (int)(fromColor.B + (float)(toColor.B - fromColor.B) / (float)toPos * pos);
			return Color.FromArgb(a, r, g, b);
		}

		/// <summary>
		/// Raises the ActivityBarChanged event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnActivityBarChanged(EventArgs e)
		{
			// The owning style is told first, so charts listening to the style also repaint.
			if (_style != null)
				_style.OnStyleChanged(e);

			if (ActivityBarChanged != null)
				ActivityBarChanged(this, e);
		}

		/// <summary>
		/// Draws an activity bar.
		/// </summary>
		/// <param name="g">The graphics to use.</param>
		/// <param name="obj">The object that is to be drawn.</param>
		/// <param name="barBounds">The bounds the bar is drawn within.</param>
		public virtual void Paint(Graphics g, object obj, RectangleF barBounds)
		{
			// The drawn area is trimmed to the clip area plus one bar height of slack on each
			// side, so very wide bars fill only what can be seen.
			RectangleF clip = g.ClipBounds;

			//Limits the width of the drawing area
			RectangleF bounds = barBounds;

			//Reduce the drawingwidth (X), to avoid rending to slow when we draw wide rectangles
			//outside the cliparea
			float left = Math.Max(clip.X - bounds.Height, bounds.X);
			bounds.Width -= left - bounds.X;
			bounds.X = left;

			//Reduce the drawingwidth (Width), to avoid rending to slow when we draw wide rectangles
			//outside the cliparea
			if (bounds.Right - bounds.Height > clip.Right)
				bounds.Width = clip.Right + bounds.Height - bounds.X;

			if (bounds.Width == 0 || bounds.Height == 0)
				return;

            Rectangle drawingbounds = DrawUtil.CropRectangle(GetBounds(g, obj, bounds));

            // Cropping may round the bar one pixel past its original bottom, so one row is taken
            // off.
            if (drawingbounds.Y + drawingbounds.Height > barBounds.Y + barBounds.Height)
                drawingbounds.Height--;

			if (drawingbounds.Width == 0 || drawingbounds.Height == 0)
				return;

			Brush barBrush;
			bool disposeBrush = true;

			Point renderingOrigin = Point.Empty;
			if (_fillStyle == ActivityBarFillStyle.Hatch)
			{
				// set the rendering origin of the graphics context. this ensures
				// consistency when the hatch pattern moves because the item is moved
				// in the chart.
				renderingOrigin = g.RenderingOrigin;
				// Anchoring the hatch to the bar's own corner keeps the pattern fixed to the bar
				// when it moves.
				g.RenderingOrigin = Point.Ceiling(new PointF(barBounds.X, barBounds.Y));
				barBrush = new HatchBrush(this.HatchStyle, this.Color, this.HatchBackColor);
			}
			else if (this.Color == this.SecondColor)
			{
				// The solid brush is cached and reused across paints; the Color setter disposes it
				// so it is rebuilt when the color changes.
				if (_colorBrush == null)
				{
					_colorBrush = new SolidBrush(Color);
				}
				barBrush = _colorBrush;
				disposeBrush = false;
			}
			else if (_fillStyle == ActivityBarFillStyle.HorizontalGradient)
			{
				var gradientBarBounds = Rectangle.Ceiling(barBounds);
				// The gradient colors are taken at the edges of the visible part of the full bar,
				// so a trimmed bar shows the same colors as the untrimmed one would.
				Color fromColor = GetGradientColor(Color, SecondColor, gradientBarBounds.X, gradientBarBounds.Right, drawingbounds.X);
				Color toColor = GetGradientColor(Color, SecondColor, gradientBarBounds.X, gradientBarBounds.Right, drawingbounds.Right);
				barBrush = new LinearGradientBrush(bounds, fromColor, toColor, LinearGradientMode.Horizontal);
			}
			else if (_fillStyle == ActivityBarFillStyle.VerticalGradient)
			{
				barBrush = new LinearGradientBrush(bounds, Color, SecondColor, LinearGradientMode.Vertical);
			}
			else if (_fillStyle == ActivityBarFillStyle.VerticalGradientWithMargin)
			{
				// Make the gradient height the same as that of the drawable/visible area.
				// This way the gradient will look different for each task with different heights.
				bounds.Height = drawingbounds.Height;
				barBrush = new LinearGradientBrush(bounds, Color, SecondColor, LinearGradientMode.Vertical);
			}
			else // GradientTwice
			{
				// A gradient of half the height, tiled, gives two bands across the bar.
				bounds.Height = (int)(bounds.Height / 2.0f);
				barBrush = new LinearGradientBrush(bounds, Color, SecondColor, LinearGradientMode.Vertical);
				((LinearGradientBrush)barBrush).WrapMode = WrapMode.TileFlipX;
			}

			try
			{
				g.FillRectangle(barBrush, drawingbounds);
				// Bars with the margin gradient style are drawn with no border.
				if (FillStyle != ActivityBarFillStyle.VerticalGradientWithMargin)
				{
					if (drawingbounds.Width == 1)
					{
						// A width of one would give a border rectangle of zero width, so it is
						// widened to two pixels.
						drawingbounds.Width = 2;
					}
					if (_borderPen == null)
					{
						_borderPen = new Pen(BorderColor);
					}
					g.DrawRectangle(_borderPen, drawingbounds.X, drawingbounds.Y, drawingbounds.Width - 1, drawingbounds.Height - 1);
				}
			}
			catch (Exception) // Just dont draw it, if it is too big
			{ }
			finally
			{
				if (_fillStyle == ActivityBarFillStyle.Hatch)
				{
					// The saved rendering origin is put back so other drawing on the same Graphics
					// is not shifted.
					g.RenderingOrigin = renderingOrigin;
				}
				// Only brushes made for this call are disposed; the cached solid brush is kept.
				if (disposeBrush)
				{
					barBrush.Dispose();
				}
			}
		}

		private void ResetSecondColor()
		{
			SecondColor = Color.Empty;
		}

		private bool ShouldSerializeSecondColor()
		{
			return _secondColor != Color.Empty;
		}

		#endregion Protected Methods

		#region Public Properties

		/// <summary>
		/// Gets or sets the color of the border of the activity bar.
		/// </summary>
		/// <value>The color you want to use.</value>
		[DefaultValue(typeof(Color), "Black")]
		[Localizable(false)]
		public Color BorderColor
		{
			get { return _borderColor; }
			set
			{
				if (_borderColor != value)
				{
					_borderColor = value;
					// The cached pen holds the old color, so it is disposed and rebuilt on the
					// next paint.
					if (_borderPen != null)
						_borderPen.Dispose();
					_borderPen = null;
					OnActivityBarChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the margin at the bottom of the bar.
		/// </summary>
		/// <value>The margin is specified as a percent of the total height (0.0-1.0). Zero means that no margin is used.</value>
		[Localizable(false)]
		[DefaultValue(0.0f)]
		public float BottomMargin
		{
			get { return _bottomOffset; }
			set
			{
				if (value < 0.0f || value > 1.0f)
					throw new ArgumentOutOfRangeException("value", "BottomMargin must be between 0 and 1");

				if (value != _bottomOffset)
				{
					_bottomOffset = value;
					OnActivityBarChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the main color of the activity bar.
		/// </summary>
		/// <value>The color you want to use.</value>
		[Localizable(false)]
		[DefaultValue(typeof(Color), "LightSkyBlue")]
		public Color Color
		{
			get { return _color; }
			set
			{
				if (value != _color)
				{
					_color = value;
					if (_colorBrush != null)
						_colorBrush.Dispose();
					_colorBrush = null;
					OnActivityBarChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the style the bar is to be painted with.
		/// </summary>
		/// <value>One of the <see cref="ActivityBarFillStyle"/> values. The default is HorizontalGradient.</value>
		[DefaultValue(ActivityBarFillStyle.HorizontalGradient)]
		[Localizable(false)]
		public ActivityBarFillStyle FillStyle
		{
			get { return _fillStyle; }
			set
			{
				if (value != _fillStyle)
				{
					_fillStyle = value;
					OnActivityBarChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets the color of the area behind the hatch pattern.
		/// </summary>
		/// <value>This is a read-only value.</value>
		[Browsable(false)]
		public Color HatchBackColor
		{
			get
			{
				// With no second color the hatch background is transparent rather than the main
				// color.
				if (_secondColor != Color.Empty)
					return _secondColor;
				return Color.Transparent;
			}
		}

		/// <summary>
		/// Gets or sets the hatch style.
		/// </summary>
		/// <value>A <see cref="HatchStyle"/>.</value>
		[Localizable(false)]
		[DefaultValue(HatchStyle.Percent50)]
		public HatchStyle HatchStyle
		{
			get { return _hatchstyle; }
			set
			{
				if (value != _hatchstyle)
				{
					_hatchstyle = value;
					OnActivityBarChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the second color.
		/// </summary>
		/// <value>The color you want to use.</value>
		[Localizable(false)]
		public Color SecondColor
		{
			get
			{
				// An empty second color falls back to the main color, which makes the bar paint as
				// a single solid color.
				if (_secondColor != Color.Empty)
					return _secondColor;
				return Color;
			}
			set
			{
				if (value != _secondColor)
				{
					_secondColor = value;
					OnActivityBarChanged(EventArgs.Empty);
				}
			}
		}

		internal ActivityBarStyle Style
		{
			get { return _style; }
			set { _style = value; }
		}

		/// <summary>
		/// Gets or sets the margin at the top of the bar.
		/// </summary>
		/// <value>The margin is specified as a percent of the total height (0.0-1.0). Zero means that no margin is used.</value>
		[Localizable(false)]
		[DefaultValue(0.0f)]
		public float TopMargin
		{
			get { return _topOffset; }
			set
			{
				if (value < 0.0f || value > 1.0f)
					throw new ArgumentOutOfRangeException("value", "TopMargin must be between 0 and 1");

				if (_topOffset != value)
				{
					_topOffset = value;
					OnActivityBarChanged(EventArgs.Empty);
				}
			}
		}

		#endregion Public Properties
	}
}
