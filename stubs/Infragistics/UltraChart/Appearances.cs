// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) UltraChart appearance classes
// (chart-type appearances, axes, tooltips, legend, border, composite chart areas, label renderers),
// as the chart part (004 UltraChart) and the application (008 WebMapViewUI) use them. Written from
// the callers in this repo only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Infragistics.UltraChart.Core;
using Infragistics.UltraChart.Core.Layers;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of a part of a chart; a change invalidates the chart's layers.
	/// </summary>
	public abstract class ChartAppearanceBase
	{
		private IChartComponent component;

		protected ChartAppearanceBase(IChartComponent component)
		{
			this.component = component;
		}

		public IChartComponent ChartComponent { get { return component; } }

		public void SetComponent(IChartComponent component)
		{
			this.component = component;
		}

		protected void Changed()
		{
			if (component != null)
				component.Invalidate(CacheLevel.LayerLevelCache);
		}

		/// <summary>
		/// True when some setting differs from its default (a forms designer then writes it).
		/// </summary>
		public abstract bool ShouldSerialize();
	}

	/// <summary>
	/// Settings of one chart type: colours of its data items and the gap between them.
	/// </summary>
	public class ChartTypeAppearance : ChartAppearanceBase
	{
		private double spacing = 1;

		public ChartTypeAppearance(IChartComponent component) : base(component)
		{
		}

		/// <summary>
		/// Shows an appearance as an expandable object in a property grid.
		/// </summary>
		public class ChartTypeAppearanceConverter : System.ComponentModel.ExpandableObjectConverter
		{
			public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(string) && value is ChartAppearanceBase)
					return string.Empty;
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}

		public double Spacing
		{
			get { return spacing; }
			set { spacing = value; Changed(); }
		}

		public override bool ShouldSerialize()
		{
			return spacing != 1;
		}
	}

	public class ColumnChartAppearance : ChartTypeAppearance { public ColumnChartAppearance(IChartComponent c) : base(c) { } }
	public class BarChartAppearance : ChartTypeAppearance { public BarChartAppearance(IChartComponent c) : base(c) { } }
	public class AreaChartAppearance : ChartTypeAppearance { public AreaChartAppearance(IChartComponent c) : base(c) { } }
	public class PieChartAppearance : ChartTypeAppearance { public PieChartAppearance(IChartComponent c) : base(c) { } }
	public class BubbleChartAppearance : ChartTypeAppearance { public BubbleChartAppearance(IChartComponent c) : base(c) { } }
	public class HeatMapChartAppearance : ChartTypeAppearance { public HeatMapChartAppearance(IChartComponent c) : base(c) { } }
	public class BarChart3DAppearance : ChartTypeAppearance { public BarChart3DAppearance(IChartComponent c) : base(c) { } }
	public class ColumnChart3DAppearance : ChartTypeAppearance { public ColumnChart3DAppearance(IChartComponent c) : base(c) { } }
	public class CandleChartAppearance : ChartTypeAppearance { public CandleChartAppearance(IChartComponent c) : base(c) { } }
	public class RadarChartAppearance : ChartTypeAppearance { public RadarChartAppearance(IChartComponent c) : base(c) { } }
	public class SplineAreaChartAppearance : ChartTypeAppearance { public SplineAreaChartAppearance(IChartComponent c) : base(c) { } }
	public class GanttChartAppearance : ChartTypeAppearance { public GanttChartAppearance(IChartComponent c) : base(c) { } }

	/// <summary>
	/// An axis: the space (pixels) kept for its labels.
	/// </summary>
	public class AxisAppearance
	{
		public int Extent { get; set; }
		public bool Visible { get; set; } = true;
	}

	public class ChartGridAppearance : ChartAppearanceBase
	{
		private AxisAppearance x = new AxisAppearance();
		private AxisAppearance y = new AxisAppearance();

		public ChartGridAppearance(IChartComponent component) : base(component)
		{
		}

		public AxisAppearance X { get { return x; } }
		public AxisAppearance Y { get { return y; } }

		public void Reset()
		{
			x = new AxisAppearance();
			y = new AxisAppearance();
			Changed();
		}

		public override bool ShouldSerialize()
		{
			return x.Extent != 0 || y.Extent != 0 || !x.Visible || !y.Visible;
		}
	}

	/// <summary>
	/// The tooltips of the data items: with Format Custom, FormatString holds tokens "&lt;KEY&gt;"
	/// that the chart's LabelHash renderers replace.
	/// </summary>
	public class WebTooltipAppearance : ChartAppearanceBase
	{
		public WebTooltipAppearance(IChartComponent component) : base(component)
		{
		}

		public TooltipStyle Format { get; set; } = TooltipStyle.DataValue;
		public string FormatString { get; set; }

		public override bool ShouldSerialize()
		{
			return Format != TooltipStyle.DataValue || !string.IsNullOrEmpty(FormatString);
		}
	}

	public class LegendAppearance
	{
		public bool Visible { get; set; }
		public LegendLocation Location { get; set; } = LegendLocation.Right;

		/// <summary>
		/// Share of the chart's width (or height) the legend takes, in percent.
		/// </summary>
		public int SpanPercentage { get; set; } = 25;
	}

	public class BorderAppearance
	{
		public int CornerRadius { get; set; }
		public int Thickness { get; set; } = 1;
		public Color Color { get; set; } = Color.Black;
	}

	/// <summary>
	/// A part of a composite chart's surface.
	/// </summary>
	public class ChartArea
	{
		public string Key { get; set; }
		public Rectangle Bounds { get; set; }
	}

	public class ChartAreaCollection : List<ChartArea>
	{
	}

	public class CompositeChartAppearance
	{
		private readonly ChartAreaCollection chartAreas = new ChartAreaCollection();

		public ChartAreaCollection ChartAreas { get { return chartAreas; } }
	}

	/// <summary>
	/// Layers added to a chart by key (the chart draws those named in UserLayerIndex).
	/// </summary>
	public class LayerCollection : IEnumerable
	{
		private readonly Dictionary<string, ILayer> layers = new Dictionary<string, ILayer>();

		public int Count { get { return layers.Count; } }

		public ILayer this[string key]
		{
			get { ILayer l; return key != null && layers.TryGetValue(key, out l) ? l : null; }
		}

		public void Add(string key, ILayer layer)
		{
			layer.LayerID = key;
			layers[key] = layer;
		}

		public void Remove(string key) { layers.Remove(key); }
		public void Clear() { layers.Clear(); }
		public IEnumerator GetEnumerator() { return layers.Values.GetEnumerator(); }
	}

	/// <summary>
	/// Makes the text of a label token from the context of the data item ("DATA_ROW",
	/// "ITEM_NUMBER", "DATA_VALUE", ...).
	/// </summary>
	public interface IRenderLabel
	{
		string ToString(Hashtable context);
	}

	/// <summary>
	/// The chart's background colour and image.
	/// </summary>
	public class BorderLayer
	{
		private Color backgroundColor = Shared.Settings.DefaultConstants.D_TitleLayerBackgroundColor;

		public ImageFitStyle BackgroundImageStyle { get; set; }
		public Image BackgroundImage { get; private set; }

		public Color GetBackgroundColor()
		{
			return backgroundColor;
		}

		public void SetBackgroundColor(Color color)
		{
			backgroundColor = color;
		}

		public void SetBackgroundImage(Image image)
		{
			BackgroundImage = image;
		}

		internal void Draw(Graphics g, Rectangle bounds)
		{
			using (Brush brush = new SolidBrush(backgroundColor))
				g.FillRectangle(brush, bounds);
			if (BackgroundImage == null)
				return;
			switch (BackgroundImageStyle)
			{
				case ImageFitStyle.Centered:
					g.DrawImage(BackgroundImage, bounds.X + (bounds.Width - BackgroundImage.Width) / 2, bounds.Y + (bounds.Height - BackgroundImage.Height) / 2, BackgroundImage.Width, BackgroundImage.Height);
					break;
				case ImageFitStyle.Tiled:
					using (TextureBrush tile = new TextureBrush(BackgroundImage))
						g.FillRectangle(tile, bounds);
					break;
				default:
					g.DrawImage(BackgroundImage, bounds);
					break;
			}
		}
	}
}
