using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Security.Permissions;

namespace QUAVANIA.Views.Internal.Drawing {
	/// <summary>
	/// Provides Misc Graphics Routines
	/// </summary>
    [SecurityPermission(SecurityAction.Assert, Unrestricted=true)]    
    internal sealed class DrawUtil {
		private DrawUtil() {}
        #region ConvertTextAlignForGDI for GDI
        /// <summary>
		/// Converts a StringAlignment into the equivalent TextFormatFlags for horizontal placement
		/// </summary>
		/// <param name="align"></param>
		/// <param name="rightToLeft"></param>
		/// <returns></returns>
		public static TextFormatFlags ConvertTextAlignForGDI(StringAlignment align, bool rightToLeft) {
			switch(align) {
				case StringAlignment.Near:
					// Near is the reading start, so in right-to-left layout it maps to the right
					// edge; Default means left and top.
					return rightToLeft ? TextFormatFlags.Right : TextFormatFlags.Default;
				case StringAlignment.Center:
					return TextFormatFlags.HorizontalCenter;
				default:
					// Far and any other value mirror Near: the right edge for left-to-right text,
					// the left edge for right-to-left.
					return rightToLeft ? TextFormatFlags.Default : TextFormatFlags.Right;
			}
		}

		/// <summary>
		/// Converts a StringAlignment into the equivalent TextFormatFlags for vertical placement
		/// </summary>
		/// <param name="align"></param>
		/// <returns></returns>
		public static TextFormatFlags ConvertTextPositionForGDI(StringAlignment align) {
			switch(align) {
				case StringAlignment.Near:
					// Vertical placement ignores reading direction: Near is always the top and Far
					// the bottom.
					return TextFormatFlags.Default;
				case StringAlignment.Center:
					return TextFormatFlags.VerticalCenter;
				default:
					return TextFormatFlags.Bottom;
			}
		}
		#endregion

		#region CropRectangle for GDI
		// Fixes the rounding issue with GDI (+) (Graphics.DrawRectangle) which produces different results.
		// between [GDI and GDI+]. ref: http://support.microsoft.com/?scid=kb%3Ben-us%3B142282&x=15&y=16
		public static Rectangle CropRectangle(RectangleF r) {
			float r1 = r.X;
			float t1 = r.Y;

			// Flooring the origin and taking the ceiling of the widened size makes the integer
			// rectangle always contain the float one. For example, X 2.6 and Width 3.0 give left 2
			// and width ceil(0.6 + 3.0) = 4, which covers the float right edge 5.6. For X -0.5,
			// Floor gives -1 where an int cast would give 0.
			float r2 = (float)Math.Floor(r1);
			float t2 = (float)Math.Floor(t1);

			float width  = r1 - r2 + r.Width;
			float height = t1 - t2 + r.Height;

			return new Rectangle((int)r2, (int)t2, (int)Math.Ceiling(width), (int)Math.Ceiling(height));
		}
		#endregion

		#region Get Dash Pen structure
		
		// Sums the dash pattern of a pen that is not solid.
		public static int GetDashLength(Pen pen) {
			int len = 0;
			// A solid pen sums to 0. Each dash entry is truncated before it is added, so {3.7,
			// 1.5} gives 3 + 1 = 4.
			float[] dashPattern = pen.DashStyle != DashStyle.Solid ? pen.DashPattern : null;
			if (dashPattern != null) {
				foreach (float floatOrdinal in dashPattern) {
					len += (int)floatOrdinal;
				}
			}
			return len;
		}
		#endregion

		#region UseCompatibleTextRenderingDefault


		private static bool _useCompatibleTextRenderingDefault = true;
		private static bool _compatibleTextRenderingComputed = false;

		/// <summary>
		/// Are buttons by defaut using this class.UseCompatibleTextRendering.
		/// </summary>
		public static bool UseCompatibleTextRenderingDefault {
			get {
				// Computed on the first read by creating and disposing a throwaway Button, then
				// cached for every later read.
				if (! _compatibleTextRenderingComputed ) {
					Button b1 = new Button();
					_useCompatibleTextRenderingDefault = b1.UseCompatibleTextRendering;
					b1.Dispose();
					_compatibleTextRenderingComputed = true;
				}
				return _useCompatibleTextRenderingDefault;
			}			
			
		}
		#endregion


		#region UseDropShadows
		
		/// <summary>
		/// Returns true if window drop shadows are enabled
		/// Used to determine DrawingStyles (with or without drop shadows)
		/// </summary>
		public static bool  UseDropShadows {
			get {
				IntPtr dropShadowRetVal = new IntPtr(0);
				// Reports false when the system call fails, whatever the output value holds.
				return UnsafeNativeMethods.SystemParametersInfo(SystemParametersInfoAction.SPI_GETDROPSHADOW, 0, ref dropShadowRetVal, 0) && dropShadowRetVal.ToInt32() != 0;
			}
		}
		#endregion
    }
}
