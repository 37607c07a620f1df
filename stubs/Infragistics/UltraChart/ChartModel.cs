// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) UltraChart core: the scene graph
// and its primitives, layers, styles and appearances, as the chart part (004 UltraChart) and the
// application's map layer (008 MapLayer, WebMapViewUI) use them. Written from the callers in this
// repo only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using Infragistics.UltraChart.Core;
using Infragistics.UltraChart.Core.Layers;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Shared.Styles
{
	public enum ChartType { ColumnChart, BarChart, AreaChart, LineChart, PieChart, PieChart3D, BubbleChart, HeatMapChart, BarChart3D, ColumnChart3D, CandleChart, RadarChart, SplineAreaChart, GanttChart, Composite, Map }

	/// <summary>
	/// How much of a chart's cached drawing a change invalidates.
	/// </summary>
	public enum CacheLevel { None, ImageLevelCache, AdornmentLayerCache, LayerLevelCache, DataLevelCache }

	public enum ImageFitStyle { StretchedFit, Centered, Tiled }

	public enum TooltipStyle { None, DataValue, Percentage, Custom }

	public enum LegendLocation { Left, Right, Top, Bottom }

	/// <summary>
	/// Font, colour and wrapping of a text of the chart.
	/// </summary>
	public class LabelStyle
	{
		public LabelStyle()
		{
			Font = new Font(FontFamily.GenericSansSerif, 8f);
			FontColor = Color.Black;
		}

		public Font Font { get; set; }
		public Color FontColor { get; set; }
		public bool WrapText { get; set; }
		public StringAlignment HorizontalAlign { get; set; }
		public StringAlignment VerticalAlign { get; set; }
	}
}

namespace Infragistics.UltraChart.Core.ColorModel
{
	/// <summary>
	/// The colours a chart gives its data; a layer gets it from its chart.
	/// </summary>
	public interface IColorModel
	{
	}
}

namespace Infragistics.UltraChart.Data
{
	/// <summary>
	/// The data a chart draws; a layer gets it from its chart.
	/// </summary>
	public interface IChartData
	{
	}
}

namespace Infragistics.UltraChart.Core
{
	/// <summary>
	/// The chart control as its parts see it.
	/// </summary>
	public interface IChartComponent
	{
		ChartType ChartType { get; }
		object GetProperty(string propName);
		object SetProperty(string propName, object newValue);
		void Invalidate(CacheLevel cacheLevel);
		void OnAppearanceChanged();
		void ResetDemoData();
	}

	/// <summary>
	/// The drawing state of a chart: whether it must be drawn again, and its demo data.
	/// </summary>
	public class ChartCore
	{
		public bool Dirty { get; set; } = true;

		/// <summary>
		/// Data a chart shows when it is given none (a small table of random-free sample values).
		/// </summary>
		public System.Data.DataTable DemoData { get; private set; }

		public void ResetDemoData()
		{
			System.Data.DataTable table = new System.Data.DataTable("Demo");
			table.Columns.Add("Label", typeof(string));
			table.Columns.Add("Value", typeof(double));
			for (int i = 1; i <= 5; i++)
				table.Rows.Add("Item " + i.ToString(CultureInfo.InvariantCulture), (double)(i * 10));
			DemoData = table;
			Dirty = true;
		}
	}

	/// <summary>
	/// The primitives a chart draws, in drawing order.
	/// </summary>
	public class SceneGraph : IEnumerable<Primitives.Primitive>
	{
		private readonly List<Primitives.Primitive> list = new List<Primitives.Primitive>();

		public int Count { get { return list.Count; } }

		public void Add(Primitives.Primitive primitive)
		{
			list.Add(primitive);
		}

		public IEnumerator<Primitives.Primitive> GetEnumerator() { return list.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
	}
}

namespace Infragistics.UltraChart.Core.Layers
{
	/// <summary>
	/// A layer of a chart: it adds its primitives to the chart's scene within its bounds.
	/// </summary>
	public interface ILayer
	{
		void FillSceneGraph(SceneGraph scene);
		Rectangle GetInnerBounds();
		string GetDataInvalidMessage();
		Hashtable Grid { get; set; }
		string LayerID { get; set; }
		ChartCore ChartCore { get; set; }
		Data.IChartData ChartData { get; set; }
		ColorModel.IColorModel ChartColorModel { get; set; }
		bool Visible { get; set; }
		IChartComponent ChartComponent { get; set; }
		Rectangle OuterBound { get; set; }
	}
}

namespace Infragistics.UltraChart.Core.Primitives
{
	/// <summary>
	/// What a primitive does beside being drawn.
	/// </summary>
	[Flags]
	public enum PCaps { None = 0, HitTest = 1, Tooltip = 2, Skin = 4 }

	/// <summary>
	/// Fill and outline of a primitive.
	/// </summary>
	public class PaintElement
	{
		public Color Fill { get; set; } = Color.Gray;
		public Color Stroke { get; set; } = Color.DimGray;
		public int StrokeWidth { get; set; } = 1;
	}

	public abstract class Primitive
	{
		private readonly PaintElement pe = new PaintElement();

		public PaintElement PE { get { return pe; } }
		public PCaps Caps { get; set; }
		public int Row { get; set; } = -1;
		public int Column { get; set; } = -1;
		public object Value { get; set; }
		public ILayer Layer { get; set; }

		internal abstract void Draw(Graphics g);

		/// <summary>
		/// The outline of the primitive for an HTML image map, or null.
		/// </summary>
		internal virtual Point[] Outline { get { return null; } }
	}

	public class Polygon : Primitive
	{
		public Polygon(Point[] points)
		{
			Points = points ?? new Point[0];
		}

		public Point[] Points { get; private set; }

		/// <summary>
		/// The outline and fill the polygon takes under the mouse.
		/// </summary>
		public Color HighlightStroke { get; private set; }
		public Color HighlightFill { get; private set; }

		public void Highlight(SceneGraph scene, Color stroke, Color fill)
		{
			HighlightStroke = stroke;
			HighlightFill = fill;
		}

		internal override void Draw(Graphics g)
		{
			if (Points.Length < 2)
				return;
			using (Brush brush = new SolidBrush(PE.Fill))
				g.FillPolygon(brush, Points);
			if (PE.StrokeWidth > 0)
				using (Pen pen = new Pen(PE.Stroke, PE.StrokeWidth))
					g.DrawPolygon(pen, Points);
		}

		internal override Point[] Outline { get { return Points; } }
	}

	public class Text : Primitive
	{
		public Text(Point location, string text, Infragistics.UltraChart.Shared.Styles.LabelStyle labelStyle)
		{
			Location = location;
			Value = text;
			LabelStyle = labelStyle ?? new Infragistics.UltraChart.Shared.Styles.LabelStyle();
		}

		public Point Location { get; set; }
		public Infragistics.UltraChart.Shared.Styles.LabelStyle LabelStyle { get; set; }

		internal override void Draw(Graphics g)
		{
			string s = Convert.ToString(Value, CultureInfo.CurrentCulture) ?? string.Empty;
			using (Brush brush = new SolidBrush(LabelStyle.FontColor))
			{
				if (LabelStyle.WrapText)
				{
					SizeF size = Util.Platform.GetLabelSizePixels(s, LabelStyle);
					g.DrawString(s, LabelStyle.Font, brush, new RectangleF(Location, size));
				}
				else
					g.DrawString(s, LabelStyle.Font, brush, Location);
			}
		}
	}
}

namespace Infragistics.UltraChart.Core.Util
{
	/// <summary>
	/// Maps points from data coordinates into a rectangle of the chart.
	/// </summary>
	public static class Transform
	{
		/// <summary>
		/// Maps the points from the source rectangle into the target; with keepAspect the scale is
		/// the same on both axes and the result is centred in the target.
		/// </summary>
		public static Point[] viewingTransform(Rectangle source, Rectangle target, Point[] points, bool keepAspect)
		{
			double sx = source.Width == 0 ? 1 : (double)target.Width / source.Width;
			double sy = source.Height == 0 ? 1 : (double)target.Height / source.Height;
			double dx = target.X, dy = target.Y;
			if (keepAspect)
			{
				double s = Math.Min(sx, sy);
				dx += (target.Width - source.Width * s) / 2;
				dy += (target.Height - source.Height * s) / 2;
				sx = sy = s;
			}
			Point[] result = new Point[points.Length];
			for (int i = 0; i < points.Length; i++)
				result[i] = new Point((int)Math.Round(dx + (points[i].X - source.X) * sx), (int)Math.Round(dy + (points[i].Y - source.Y) * sy));
			return result;
		}
	}

	/// <summary>
	/// Text measuring on the drawing surface.
	/// </summary>
	public static class Platform
	{
		public static SizeF GetLabelSizePixels(string text, Infragistics.UltraChart.Shared.Styles.LabelStyle style)
		{
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bitmap))
				return g.MeasureString(text ?? string.Empty, style.Font, style.WrapText ? 150 : int.MaxValue);
		}
	}
}

namespace Infragistics.UltraChart.Shared.Settings
{
	public static class DefaultConstants
	{
		public static readonly Color D_TitleLayerBackgroundColor = Color.White;
	}
}

namespace Infragistics.UltraChart.Shared.Serialization
{
	/// <summary>
	/// Reads and writes properties of an object by a dotted path ("Axis.X.Extent").
	/// </summary>
	public static class DVS
	{
		public static object DigAndGetProperty(string path, object target)
		{
			object current = target;
			foreach (string name in path.Split('.'))
			{
				if (current == null)
					return null;
				PropertyDescriptor p = TypeDescriptor.GetProperties(current).Find(name, false);
				if (p == null)
					throw new ArgumentException("Нет свойства " + name + " у " + current.GetType().Name, "path");
				current = p.GetValue(current);
			}
			return current;
		}

		/// <summary>
		/// Sets the property at the end of the path (converting text to its type) and returns the
		/// value it had.
		/// </summary>
		public static object DigAndSetProperty(string path, object target, object value)
		{
			int dot = path.LastIndexOf('.');
			object owner = dot < 0 ? target : DigAndGetProperty(path.Substring(0, dot), target);
			string name = dot < 0 ? path : path.Substring(dot + 1);
			PropertyDescriptor p = TypeDescriptor.GetProperties(owner).Find(name, false);
			if (p == null)
				throw new ArgumentException("Нет свойства " + name + " у " + owner.GetType().Name, "path");
			object old = p.GetValue(owner);
			if (value is string && p.PropertyType != typeof(string))
				value = p.Converter.ConvertFromInvariantString((string)value);
			p.SetValue(owner, value);
			return old;
		}
	}
}

namespace Infragistics.UltraChart.Resources
{
	/// <summary>
	/// The chart's strings; the resources are not shipped, so a name stands as its own text.
	/// </summary>
	internal static class SR
	{
		private static readonly System.Resources.ResourceManager resources = new System.Resources.ResourceManager(AssemblyRef.BaseResourceName, typeof(SR).Assembly);

		public static string GetString(string name)
		{
			try
			{
				return resources.GetString(name) ?? name;
			}
			catch (System.Resources.MissingManifestResourceException)
			{
				return name;
			}
		}
	}
}
