using System;
using System.ComponentModel;
using System.Drawing;

namespace QUAVANIA.Views.Windows.Forms
{
	/// <summary>
	/// A TreeTable column that shows a row of images per cell, given by GetImages, and an image
	/// in its header.
	/// </summary>
	public class ImageTableColumn : TableColumn
	{
		// Pixels between two images and before the first one.
		private const int Spacing = 2;

		private Image _headerImage;

		[Category("Appearance"), DefaultValue(null)]
		public Image HeaderImage
		{
			get { return _headerImage; }
			set
			{
				_headerImage = value;
				if (Table != null)
					Table.InvalidateColumnHeaders();
			}
		}

		/// <summary>
		/// The images of the cell of row rowIndex, left to right.
		/// </summary>
		protected virtual Image[] GetImages(int rowIndex)
		{
			return new Image[0];
		}

		/// <summary>
		/// The image under p, a point relative to the top left corner of the cell; null when
		/// there is none.
		/// </summary>
		protected Image PointToImage(int rowIndex, Point p)
		{
			Image[] images = GetImages(rowIndex);
			if (images == null)
				return null;
			int x = Spacing;
			foreach (Image image in images)
			{
				if (image == null)
					continue;
				if (p.X >= x && p.X < x + image.Width)
					return image;
				x += image.Width + Spacing;
			}
			return null;
		}

		public override string GetTextValue(int rowIndex)
		{
			return string.Empty;
		}

		protected internal override int GetPreferredWidth(Graphics g, int row)
		{
			int width = Spacing;
			Image[] images = GetImages(row);
			if (images != null)
			{
				foreach (Image image in images)
				{
					if (image != null)
						width += image.Width + Spacing;
				}
			}
			return width;
		}

		protected internal override void Paint(Graphics g, Rectangle bounds, int rowNum, Brush background, Brush foreground, Font font, bool isRightToLeft)
		{
			if (background != null)
				g.FillRectangle(background, bounds);
			Image[] images = GetImages(rowNum);
			if (images == null)
				return;
			int x = bounds.X + Spacing;
			foreach (Image image in images)
			{
				if (image == null)
					continue;
				if (x >= bounds.Right)
					break;
				int y = bounds.Y + Math.Max(0, (bounds.Height - image.Height) / 2);
				g.DrawImage(image, new Rectangle(x, y, Math.Min(image.Width, bounds.Right - x), Math.Min(image.Height, bounds.Height)), new Rectangle(0, 0, Math.Min(image.Width, bounds.Right - x), Math.Min(image.Height, bounds.Height)), GraphicsUnit.Pixel);
				x += image.Width + Spacing;
			}
		}
	}
}
