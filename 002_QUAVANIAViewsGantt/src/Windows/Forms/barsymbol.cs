/*
 * Builds and paints the small vector marks that a Gantt activity bar can show at its ends, and
 * previews them in a property grid. GetPath turns a shape value and a rectangle into a
 * GraphicsPath drawn around the origin, sized from half the shorter side of the rectangle.
 * GetBounds, Paint and the editor's PaintValue each first make the rectangle's sides odd, then
 * place that origin at the rectangle's centre, either by offsetting the bounds or by translating
 * the Graphics. A BarSymbol reports colour and shape changes to the ActivityBarStyle it is
 * attached to, and Paint reads that style's bar settings, so Style must be set before Paint runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Internal.Drawing;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
   /// <summary>
   /// This class represents a symbol that can be displayed at the beginning or the end of an activity bar.
   /// </summary>
   public class BarSymbol : ICloneable
   {
      #region Internal Methods

      /// <summary>
      /// Every path is centred on (0,0) and the caller moves it to the rectangle's centre. Each
      /// shape receives half of the shorter side as its radius or half-extent. For an 11 by 15
      /// rectangle, size is 11 and each builder gets 5, so a circle spans -5 to 5. Filled and
      /// unfilled circle variants share the same outline here; they differ only in how Paint and
      /// the editor fill it. The caller owns and disposes the returned path.
      /// </summary>
      internal static GraphicsPath GetPath(BarSymbolShape type, Rectangle rect)
      {
         // Using the shorter side keeps square and round shapes undistorted in a wide or tall
         // rectangle.
         int size = Math.Min(rect.Width, rect.Height);

         switch(type)
         {
            case BarSymbolShape.None:
               // None has no geometry, so callers must handle a null path.
               return null;

            case BarSymbolShape.UpPentagon:
               return GetUpPentagonShape(size / 2);

            case BarSymbolShape.DownPentagon:
               return GetDownPentagonShape(size / 2);

            case BarSymbolShape.Circle:
               return GetCircleShape(size / 2);

            case BarSymbolShape.Diamond:
               return GetDiamondShape(size / 2);

            case BarSymbolShape.UpTriangle:
               return GetUpTriangleShape(size / 2);

            case BarSymbolShape.DownTriangle:
               return GetDownTriangleShape(size / 2);

            case BarSymbolShape.RightTriangle:
               return GetRightTriangleShape(size / 2);

            case BarSymbolShape.LeftTriangle:
               return GetLeftTriangleShape(size / 2);

            case BarSymbolShape.ThinLeftStrightTriangle:
               return GetThinLeftStrightTriangleShape(size / 2);

            case BarSymbolShape.ThinRightStrightTriangle:
               return GetThinRightStrightTriangleShape(size / 2);

            case BarSymbolShape.LeftStrightTriangle:
               return GetLeftStrightTriangleShape(size / 2);

            case BarSymbolShape.RightStrightTriangle:
               return GetRightStrightTriangleShape(size / 2);

            case BarSymbolShape.Square:
               return GetSquareShape(size / 2);

            case BarSymbolShape.SmallSquare:
               return GetSmallSquareShape(size / 2);

            case BarSymbolShape.DownArrow:
               return GetDownArrowShape(size / 2);

            case BarSymbolShape.UpArrow:
               return GetUpArrowShape(size / 2);

            case BarSymbolShape.CircleUpArrow:
            case BarSymbolShape.FilledCircleUpArrow:
               return GetCircleUpArrowShape(size / 2);

            case BarSymbolShape.CircleDownArrow:
            case BarSymbolShape.FilledCircleDownArrow:
               return GetCircleDownArrowShape(size / 2);

            case BarSymbolShape.SmallUpPentagon:
               return GetSmallUpPentagonShape(size / 2);

            case BarSymbolShape.SmallDownPentagon:
               return GetSmallDownPentagonShape(size / 2);

            case BarSymbolShape.VerticalBar:
               return GetVerticalBarShape(size / 2);

            case BarSymbolShape.Star:
               return GetStarShape(size / 2);

            case BarSymbolShape.CircleUpTriangle:
            case BarSymbolShape.FilledCircleUpTriangle:
               return GetCircleUpTriangleShape(size / 2);

            case BarSymbolShape.CircleDownTriangle:
            case BarSymbolShape.FilledCircleDownTriangle:
               return GetCircleDownTriangleShape(size / 2);

            case BarSymbolShape.CircleDiamond:
            case BarSymbolShape.FilledCircleDiamond:
               return GetCircleDiamondShape(size / 2);
         }

         // Any shape value without a case also yields null.
         return null;
      }

      #endregion

      #region Private

      /// <summary>
      /// The diamond uses half the radius, so it fits inside the circle of radius size.
      /// </summary>
      private static GraphicsPath GetCircleDiamondShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         var pts = new Point[] { new Point(0, -size / 2), new Point(size / 2, 0), new Point(0, size / 2), new Point(-size / 2, 0) };
         gp.AddPolygon(pts);
         gp.CloseFigure();
         // The circle is added twice. Under the path's default alternate (even-odd) fill, a point
         // inside both circle copies but outside the diamond is crossed twice and stays unfilled,
         // while a point inside the diamond is crossed three times and is filled. Filling in
         // alternate mode therefore colours only the inner mark, and filling in winding mode
         // colours the whole disc.
         gp.AddPath(GetCircleShape(size), true);

         gp.AddPath(GetCircleShape(size), true);

         return gp;
      }

      private static GraphicsPath GetCircleDownArrowShape(int size)
      {
         // The inner arrow gets half the circle radius. For size 10 its points stay within ±5,
         // inside the circle of radius 10.
         GraphicsPath gp = GetDownArrowShape(size / 2);

         gp.AddPath(GetCircleShape(size), true);

         gp.AddPath(GetCircleShape(size), true);

         return gp;
      }

      private static GraphicsPath GetCircleDownTriangleShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         // t is the height of the inner triangle. When half of it comes out even, t is raised by
         // one so that t/2 is odd. For size 12, t is 9 and t/2 is 4, so t becomes 10 and the
         // triangle spans y from -5 to 5. For size 10, t is 7 and t/2 is 3, so t is kept.
         int t = 3 * size / 4;
         if(t / 2 % 2 == 0)
         {
            t++;
         }

         // In screen coordinates y grows downward, so the apex at +t/2 points down and the base
         // sits at -t/2, with a width of size.
         var pts = new Point[] { new Point(0, t / 2), new Point(size / 2, -t / 2), new Point(-size / 2, -t / 2) };
         gp.AddPolygon(pts);
         gp.CloseFigure();
         gp.AddPath(GetCircleShape(size), true);

         gp.AddPath(GetCircleShape(size), true);

         return gp;
      }

      private static GraphicsPath GetCircleShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();
         // The ellipse's bounding box runs from -size to size on both axes, a circle of radius
         // size.
         gp.AddEllipse(-size, -size, 2 * size, 2 * size);
         return gp;
      }

      private static GraphicsPath GetCircleUpArrowShape(int size)
      {
         GraphicsPath gp = GetUpArrowShape(size / 2);

         gp.AddPath(GetCircleShape(size), true);

         gp.AddPath(GetCircleShape(size), true);

         return gp;
      }

      private static GraphicsPath GetCircleUpTriangleShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         int t = 3 * size / 4;
         if(t / 2 % 2 == 0)
         {
            t++;
         }

         var pts = new Point[] { new Point(0, -t / 2), new Point(size / 2, t / 2), new Point(-size / 2, t / 2) };
         gp.AddPolygon(pts);
         gp.CloseFigure();
         gp.AddPath(GetCircleShape(size), true);

         gp.AddPath(GetCircleShape(size), true);

         return gp;
      }

      private static GraphicsPath GetDiamondShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         var pts = new Point[] { new Point(0, -size), new Point(size, 0), new Point(0, size), new Point(-size, 0) };
         gp.AddPolygon(pts);
         gp.CloseFigure();

         return gp;
      }

      private static GraphicsPath GetDownArrowShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         // The tip is at the bottom (0, size). The head is 2*size wide and reaches up to y =
         // -size/4, and the shaft is size wide and reaches the top at y = -size.
         var pts = new Point[] { new Point(0, size), new Point(size, 0), new Point(size, -size / 4), new Point(size / 2, -size / 4), new Point(size / 2, -size), new Point(-size / 2, -size), new Point(-size / 2, -size / 4), new Point(-size, -size / 4), new Point(-size, 0) };
         gp.AddPolygon(pts);
         gp.CloseFigure();

         return gp;
      }

      private static GraphicsPath GetDownPentagonShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         // The flat top runs along y = -size, the sides run down to y = 0, and they meet in a
         // point at (0, size).
         var pts = new Point[] { new Point(-size, -size), new Point(size, -size), new Point(size, 0), new Point(0, size), new Point(-size, 0) };
         gp.AddPolygon(pts);
         gp.CloseFigure();

         return gp;
      }

      private static GraphicsPath GetDownTriangleShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         var pts = new Point[] { new Point(size, -size), new Point(0, size), new Point(-size, -size) };
         gp.AddPolygon(pts);
         gp.CloseFigure();

         return gp;
      }

      private static GraphicsPath GetLeftTriangleShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         var pts = new Point[] { new Point(-size, 0), new Point(0, -size), new Point(0, size) };
         gp.AddPolygon(pts);
         gp.CloseFigure();

         return gp;
      }

      private static GraphicsPath GetRightTriangleShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         var pts = new Point[] { new Point(size, 0), new Point(0, -size), new Point(0, size) };
         gp.AddPolygon(pts);
         gp.CloseFigure();

         return gp;
      }

      private static GraphicsPath GetLeftStrightTriangleShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         // The triangle reaches 2*size to the left of centre, past the rectangle's own half-width.
         // For an 11 by 11 rectangle, size is 5 and x runs from -10 to 0. GetBounds reports this
         // wider extent.
         var pts = new Point[] { new Point(-size * 2, -size), new Point(0, -size), new Point(0, size) };
         gp.AddPolygon(pts);
         gp.CloseFigure();

         return gp;
      }

      private static GraphicsPath GetRightStrightTriangleShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         var pts = new Point[] { new Point(size * 2, -size), new Point(0, -size), new Point(0, size) };
         gp.AddPolygon(pts);
         gp.CloseFigure();

         return gp;
      }

      private static GraphicsPath GetThinLeftStrightTriangleShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         // Same right-angled outline as the Stright variant, but only size wide, so it stays
         // within the rectangle.
         var pts = new Point[] { new Point(-size, -size), new Point(0, -size), new Point(0, size) };
         gp.AddPolygon(pts);

         gp.CloseFigure();
         return gp;
      }

      private static GraphicsPath GetThinRightStrightTriangleShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         var pts = new Point[] { new Point(size, -size), new Point(0, -size), new Point(0, size) };
         gp.AddPolygon(pts);

         gp.CloseFigure();
         return gp;
      }

      private static GraphicsPath GetSmallDownPentagonShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         // Both corners of this shape lie in the upper half. y runs from -size to 0 and x from
         // -size/2 to size/2, with the point at the centre.
         var pts = new Point[] { new Point(-size / 2, -size), new Point(size / 2, -size), new Point(size / 2, -size / 2), new Point(0, 0), new Point(-size / 2, -size / 2) };
         gp.AddPolygon(pts);
         gp.CloseFigure();

         return gp;
      }

      private static GraphicsPath GetSmallSquareShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         gp.AddRectangle(new Rectangle(-size / 2, -size / 2, size, size));

         return gp;
      }

      private static GraphicsPath GetSmallUpPentagonShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         // size/2 is integer division done before the PointF conversion, so for odd sizes the
         // coordinates are rounded toward zero just as in the Point-based shapes.
         var pts = new PointF[] { new PointF(size / 2, 0), new PointF(-size / 2, 0), new PointF(-size / 2, -size / 2), new PointF(0, -size), new PointF(size / 2, -size / 2) };
         gp.AddPolygon(pts);
         gp.CloseFigure();

         return gp;
      }

      private static GraphicsPath GetSquareShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         gp.AddRectangle(new Rectangle(-size, -size, 2 * size, 2 * size));

         return gp;
      }

      private static GraphicsPath GetStarShape(int size)
      {
         // Winding fill colours the whole star, including the inner pentagon where the edges
         // cross. Paint checks for this mode and skips its two-pass fill for the star.
         GraphicsPath gp = new GraphicsPath(FillMode.Winding);

         // The five points lie on a circle of radius size. They are listed in the order top, lower
         // right, upper left, upper right, lower left, which joins every second point into a
         // pentagram. alpha is 54 degrees (cos about 0.588, sin about 0.809) and the second pair
         // is for 18 degrees, negated.
         double alpha = Math.PI * 3 / 10;
         double cos1 = Math.Cos(alpha);
         double sin1 = Math.Sin(alpha);
         double cos2 = -Math.Cos(Math.PI / 10);
         double sin2 = -Math.Sin(Math.PI / 10);

         // Math.Ceiling rounds every coordinate up, so the left and right points are not exact
         // mirror images when the product is not a whole number.
         var pts = new Point[] { new Point(0, -size), new Point((int)Math.Ceiling(cos1 * size), (int)Math.Ceiling(sin1 * size)), new Point((int)Math.Ceiling(cos2 * size), (int)Math.Ceiling(sin2 * size)), new Point(-(int)Math.Ceiling(cos2 * size), (int)Math.Ceiling(sin2 * size)), new Point(-(int)Math.Ceiling(cos1 * size), (int)Math.Ceiling(sin1 * size)) };
         gp.AddPolygon(pts);
         gp.CloseFigure();

         return gp;
      }

      private static GraphicsPath GetUpArrowShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         var pts = new Point[] { new Point(0, -size), new Point(size, 0), new Point(size, size / 4), new Point(size / 2, size / 4), new Point(size / 2, size), new Point(-size / 2, size), new Point(-size / 2, size / 4), new Point(-size, size / 4), new Point(-size, 0) };
         gp.AddPolygon(pts);
         gp.CloseFigure();

         return gp;
      }

      private static GraphicsPath GetUpPentagonShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         var pts = new PointF[] { new PointF(size, size), new PointF(-size, size), new PointF(-size, 0), new PointF(0, -size), new PointF(size, 0) };
         gp.AddPolygon(pts);
         gp.CloseFigure();

         return gp;
      }

      private static GraphicsPath GetUpTriangleShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         var pts = new Point[] { new Point(0, -size), new Point(size, size), new Point(-size, size) };
         gp.AddPolygon(pts);
         gp.CloseFigure();

         return gp;
      }

      private static GraphicsPath GetVerticalBarShape(int size)
      {
         GraphicsPath gp = new GraphicsPath();

         // The bar is size/2 wide and 2*size tall, centred on the origin.
         gp.AddRectangle(new Rectangle(-size / 4, -size, size / 2, 2 * size));

         return gp;
      }

      #endregion

      #region Public

      /// <summary>
      /// Returns the bounding rectangle of the symbol.
      /// </summary>
      /// <param name="rect">The rectangle containing the symbol.</param>
      /// <returns>The bounding rectangle of the symbol.</returns>
      public virtual RectangleF GetBounds(RectangleF rect)
      {
         // With no shape, the result is a zero-width strip at the horizontal centre of rect. It
         // keeps the full height so callers can still position something there.
         if(_type == BarSymbolShape.None)
         {
            return new RectangleF(rect.X + rect.Width / 2, rect.Y, 0, rect.Height);
         }

         // The path geometry is built from whole-pixel rectangles, so the float rectangle is
         // converted to a Rectangle before sizing.
         Rectangle rect2 = DrawUtil.CropRectangle(rect);

         // An odd side gives a whole-pixel centre with equal room on both sides. For a height of
         // 12 trimmed to 11, the centre offset is 5, leaving 5 pixels above and 5 below. This
         // trimming matches Paint's, so the bounds describe what Paint draws.
         if(rect2.Height % 2 == 0)
         {
            rect2.Height--;
         }

         if(rect2.Width % 2 == 0)
         {
            rect2.Width--;
         }

         using(GraphicsPath gp = GetPath(_type, rect2))
         {
            RectangleF rect1 = gp.GetBounds();
            // The path was built around (0,0), so its bounds are moved by the centre of rect2, the
            // same centre Paint translates to.
            rect1.Offset(rect2.X + rect2.Width / 2, rect2.Y + rect2.Height / 2);
            return rect1;
         }
      }

      /// <include file='Documentation/gantt-docs.xml' path='doc/barsymbol/paint/*'/>
      public virtual void Paint(Graphics g, Rectangle rect, Brush back)
      {
         // invisible symbol?
         if(_type == BarSymbolShape.None)
         {
            return;
         }

         // adjustments

         if(rect.Height % 2 == 0)
         {
            rect.Height--;
         }

         if(rect.Width % 2 == 0)
         {
            rect.Width--;
         }

         // rect has already been trimmed to odd sides, so the path and the centre below are
         // computed from the same values as in GetBounds.
         GraphicsPath gp = GetPath(_type, rect);

         Point c = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);

         // With a vertical gradient that has margins and a second colour set, both the fill and
         // the outline use that second colour instead of Color and BorderColor. Style.Bar is read
         // here, so Style must be assigned before Paint.
         bool tsg = Style.Bar.FillStyle == ActivityBarFillStyle.VerticalGradientWithMargin && Style.Bar.SecondColor != Color.Empty;

         Brush br = new SolidBrush(tsg ? Style.Bar.SecondColor : Color);
         Brush pbr = new SolidBrush(BorderColor);
         Pen p = new Pen(tsg ? Style.Bar.SecondColor : BorderColor);

         // The caller's transform is saved so the translation below can be undone in the finally
         // block, even if drawing throws.
         Matrix m = g.Transform;

         try
         {
            g.TranslateTransform(c.X, c.Y);

            // The first pass switches an alternate-mode path to winding fill and fills the whole
            // shape, including the disc of the circle variants, with the fill brush. The mode is
            // then restored so the next fill sees the even-odd rule again. A transparent Color
            // skips this pass, and the star, already in winding mode, never enters it.
            if(Color != Color.Transparent && gp.FillMode == FillMode.Alternate)
            {
               gp.FillMode = FillMode.Winding;
               g.FillPath(br, gp);
               gp.FillMode = FillMode.Alternate;
            }

            // In alternate mode only the inner mark of a circle variant is filled, because the
            // doubled circle cancels out. The Filled variants paint that mark in BorderColor on
            // the disc. Other shapes refill with the same brush, which leaves single-figure shapes
            // fully filled.
            if(_type == BarSymbolShape.FilledCircleDiamond
            || _type == BarSymbolShape.FilledCircleDownTriangle
            || _type == BarSymbolShape.FilledCircleUpTriangle
            || _type == BarSymbolShape.FilledCircleDownArrow
            || _type == BarSymbolShape.FilledCircleUpArrow)
            {
               g.FillPath(pbr, gp);
            }
            else
            {
               g.FillPath(br, gp);
            }

            // The outline is drawn last so it sits on top of both fills.
            g.DrawPath(p, gp);
         }
         finally
         {
            // All brushes, the pen and the path are created in this call and released here, after
            // the caller's transform is restored.
            g.Transform = m;
            pbr.Dispose();
            br.Dispose();
            p.Dispose();
            gp.Dispose();
         }
      }

      #endregion

      #region Protected

      /// <summary>
      /// Notifies the associated ActivityBarStyle whenever the aspect of the symbol changes.
      /// </summary>
      protected void BarSymbolChanged()
      {
         // Changes made while no style is attached are kept on the symbol but raise no
         // notification.
         if(_style != null)
         {
            _style.OnStyleChanged(EventArgs.Empty);
         }
      }

      #endregion

      #region ICloneable Members

      /// <include file='Documentation/gantt-docs.xml' path='doc/barsymbol/clone/*'/>
      public object Clone()
      {
         // The clone copies colour, border colour and shape but is detached from the style.
         // Changes to the copy therefore do not raise change events on the original's style until
         // the copy is attached to one.
         BarSymbol copy = (BarSymbol)MemberwiseClone();
         copy._style = null;
         return copy;
      }

      #endregion

      #region Public Properties

      /// <include file='Documentation/gantt-docs.xml' path='doc/barsymbol/bordercolor/*'/>
      [DefaultValue(typeof(Color), "Black")]
      [Localizable(false)]
      public Color BorderColor
      {
         get
         {
            return _borderColor;
         }
         set
         {
            // Assigning an equal value raises no change notification. The Color and Shape setters
            // follow the same rule.
            if(_borderColor != value)
            {
               _borderColor = value;
               BarSymbolChanged();
            }
         }
      }

      /// <include file='Documentation/gantt-docs.xml' path='doc/barsymbol/color/*'/>
      [DefaultValue(typeof(Color), "Black")]
      [Localizable(false)]
      public Color Color
      {
         get
         {
            return _color;
         }
         set
         {
            if(_color != value)
            {
               _color = value;
               BarSymbolChanged();
            }
         }
      }

      /// <include file='Documentation/gantt-docs.xml' path='doc/barsymbol/type/*'/>
      [DefaultValue(BarSymbolShape.None)]
      [Localizable(false)]
      public BarSymbolShape Shape
      {
         get
         {
            return _type;
         }
         set
         {
            if(_type != value)
            {
               _type = value;
               BarSymbolChanged();
            }
         }
      }

      /// <summary>
      /// Setting this only attaches the symbol; it raises no change notification.
      /// </summary>
      internal ActivityBarStyle Style
      {
         get
         {
            return _style;
         }
         set
         {
            _style = value;
         }
      }

      #endregion

      #region Private Fields

      /// <summary>
      /// Both colours start as black and the shape starts as None. These defaults match the
      /// DefaultValue attributes, so a designer treats these values as not set.
      /// </summary>
      private Color _borderColor = Color.Black;
      private Color _color = Color.Black;
      private ActivityBarStyle _style;
      private BarSymbolShape _type = BarSymbolShape.None;

      #endregion
   }

   /// <summary>
   /// This class defines the editor that enables choosing one of the BarSymbolShape enumerated
   /// values.
   /// </summary>
   internal class BarSymbolShapeEditor : UITypeEditor
   {
      #region Public Methods

      /// <summary>
      /// No drop-down or dialog is offered; the editor only draws a preview beside the value.
      /// </summary>
      public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
      {
         return UITypeEditorEditStyle.None;
      }

      public override bool GetPaintValueSupported(ITypeDescriptorContext context)
      {
         return true;
      }

      /// <summary>
      /// The preview is drawn in the system window-text colour, centred in the bounds given by the
      /// property grid, using the same odd-size trimming as BarSymbol.Paint.
      /// </summary>
      public override void PaintValue(PaintValueEventArgs e)
      {
         if(e.Value == null)
         {
            return;
         }

         BarSymbolShape shape = (BarSymbolShape)e.Value;

         Rectangle rect = e.Bounds;

         if(rect.Height % 2 == 0)
         {
            rect.Height--;
         }

         if(rect.Width % 2 == 0)
         {
            rect.Width--;
         }

         Graphics g = e.Graphics;

         var p = BarSymbol.GetPath(shape, rect);

         if(p != null)
         {
            Point c = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);

            Matrix m = g.Transform;

            try
            {
               g.TranslateTransform(c.X, c.Y);

               g.DrawPath(SystemPens.WindowText, p);

               // The plain Circle variants are drawn as outline only. Every other shape gets an
               // even-odd fill: solid for simple shapes, and only the inner mark for the Filled
               // circle variants, since their circle is added twice.
               if(shape != BarSymbolShape.CircleDiamond
               && shape != BarSymbolShape.CircleDownTriangle
               && shape != BarSymbolShape.CircleUpTriangle
               && shape != BarSymbolShape.CircleDownArrow
               && shape != BarSymbolShape.CircleUpArrow)
               {
                  g.FillPath(SystemBrushes.WindowText, p);
               }
            }
            finally
            {
               g.Transform = m;
               p.Dispose();
            }
         }
      }

      #endregion
   }
}
