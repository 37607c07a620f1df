// Stand-in for the UltraGauge drawing layer (Infragistics.UltraGauge.Resources, vendor library not available):
// the owner contract, brush/stroke/label appearances, the drawing primitives annotations add to a scene,
// and the text helpers they use to size their labels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Infragistics.UltraGauge.Resources
{
	public interface IGaugeComponent
	{
		void Invalidate();
	}

	public enum Measure
	{
		Pixels,
		Percent
	}

	public class BrushElement : GaugeCollectionObject
	{
		public BrushElement() : base(null) { }

		protected internal override GaugeCollectionObject OnClone()
		{
			BrushElement clone = new BrushElement();
			clone.Key = Key;
			clone.SetComponent(GaugeComponent);
			return clone;
		}
	}

	public class BrushElementCollection : CollectionBase
	{
		public BrushElement this[int index] { get { return (BrushElement)List[index]; } }

		public int Add(BrushElement item) { return List.Add(item); }

		internal bool ShouldSerialize()
		{
			foreach (BrushElement item in List)
				if (item != null && item.ShouldSerialize())
					return true;
			return false;
		}
	}

	public class StrokeElement : GaugeAppearanceObject
	{
		public StrokeElement(IGaugeComponent gaugeComponent) : base(gaugeComponent) { }

		public StrokeElement Clone()
		{
			return new StrokeElement(GaugeComponent);
		}
	}

	public class LabelAppearance : GaugeAppearanceObject
	{
		private static readonly Font defaultFont = new Font(FontFamily.GenericSansSerif, 8f);

		public LabelAppearance(IGaugeComponent gaugeComponent) : base(gaugeComponent)
		{
			Font = defaultFont;
			FormatString = string.Empty;
		}

		public string FormatString { get; set; }
		public Font Font { get; set; }
		public BrushElement BrushElement { get; set; }
		public double RotationAngle { get; set; }

		public LabelAppearance Clone()
		{
			LabelAppearance clone = new LabelAppearance(GaugeComponent);
			clone.FormatString = FormatString;
			clone.Font = Font;
			clone.RotationAngle = RotationAngle;
			if (BrushElement != null)
				clone.BrushElement = (BrushElement)BrushElement.OnClone();
			return clone;
		}

		internal override bool ShouldSerialize()
		{
			return !string.IsNullOrEmpty(FormatString) || Font != defaultFont || RotationAngle != 0
				|| (BrushElement != null && BrushElement.ShouldSerialize());
		}
	}

	// A drawing primitive of a gauge scene.
	public abstract class Primitive
	{
		public object Element { get; set; }
		public Rectangle Bounds { get; set; }
		public BrushElement BrushElement { get; set; }
	}

	public class Box : Primitive
	{
		public StrokeElement StrokeElement { get; set; }
		public double CornerExtent { get; set; }
	}

	public class Ellipse : Primitive
	{
		public StrokeElement StrokeElement { get; set; }
	}

	public class Text : Primitive
	{
		public string TextString { get; set; }
		public Font Font { get; set; }
		public double RotationAngle { get; set; }
	}

	public class PrimitiveCollection : List<Primitive>
	{
	}

	internal static class LabelFormatter
	{
		// Replaces the <KEY> keywords of a label format string; an annotation (no value) keeps the text as is.
		internal static string ReplaceKeywords(IGaugeComponent gaugeComponent, object value, string formatString)
		{
			if (string.IsNullOrEmpty(formatString))
				return string.Empty;
			return value == null ? formatString : formatString.Replace("<VALUE>", Convert.ToString(value));
		}
	}

	internal static class Geometry
	{
		internal static SizeF Inflate(SizeF size, float factor)
		{
			return new SizeF(size.Width * factor, size.Height * factor);
		}
	}

	internal static class Platform
	{
		internal static SizeF GetStringSizePixels(string text, Font font)
		{
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
				return graphics.MeasureString(text ?? string.Empty, font);
		}
	}
}
