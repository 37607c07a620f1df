/*
 * Paints a preview swatch for a BarSize value in a property grid. PaintValue maps each constant to
 * fractions of the bounds height trimmed from the top and from the bottom, then fills the
 * remaining strip with a hatched brush and outlines it.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	#region Class BarSizeEditor (Internal)
	/// <summary>
	/// Provides a user interface editor for editing a BarSize constant.
	/// </summary>
	internal class BarSizeEditor : UITypeEditor
	{
		#region Editor
		/// <summary>
		/// None means no drop-down or dialog is offered; the value is only painted.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.None;
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			if (e.Value != null) {
				BarSize barSize = (BarSize)e.Value;
				float width = 0;
				float height = 0;
				switch (barSize) {
					case BarSize.None:
						width = 1;
						height = 1;
						break;
					case BarSize.Normal:
						width = 0;
						height = 0;
						break;
					case BarSize.HalfUp:
						width = 0;
						height = 1.0f / 2;
						break;
					case BarSize.HalfDown:
						width = 1.0f / 2;
						height = 0;
						break;
					case BarSize.HalfCenter:
						width = 1.0f / 4;
						height = 1.0f / 4;
						break;
					case BarSize.ThirdUp:
						width = 0;
						height = 2.0f / 3;
						break;
					case BarSize.ThirdDown:
						width = 2.0f / 3;
						height = 0;
						break;
					case BarSize.ThirdCenter:
						width = 1.0f / 3;
						height = 1.0f / 3;
						break;
				}
				// "width" is the fraction cut from the top and "height" the fraction cut from the
				// bottom; e.g. HalfDown with bounds height 20 gives delta 10 and height2 10, so
				// the lower half is drawn.
				Rectangle rect = e.Bounds;
				int delta = (int) (rect.Height * width);
				int height2 = (int) (rect.Height * (height + width));

				rect.Y += delta;
				rect.Height -= height2;
				// None trims twice the height, e.g. 20 becomes -20, which is clamped to 0, so
				// nothing is painted.
				if (rect.Height < 0)
					rect.Height = 0;
				if (rect.Height != 0) {
					Brush brush = new HatchBrush(HatchStyle.Percent50, SystemColors.WindowText, SystemColors.Window);
					try {
						e.Graphics.FillRectangle(brush, rect);
						// Subtracting 1 keeps the outline inside the filled rectangle.
						e.Graphics.DrawRectangle(SystemPens.WindowText, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
					}
					finally {
						brush.Dispose();
					}
				}
			}
		}
		#endregion
	}
	#endregion
}
