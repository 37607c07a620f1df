/*
 * Holds a color as alpha, hue, saturation and brightness floats, each meant to lie in 0..1, and
 * converts it to and from System.Drawing.Color. RGBtoHSB turns 0..255 channels into a four-slot
 * array in a, h, s, b order, which FromAhsb(float[]) wraps. HSBtoRGB packs the components back
 * into one ARGB integer for Color.FromArgb. ToString and Parse share a comma-separated text of
 * 0..255 bytes with an optional leading alpha, and HSBColorConverter sends designer strings
 * through Parse.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace QUAVANIA.Views.Internal.Drawing
{
	/// <summary>
	/// A color in the hue, saturation, brightness color space
	/// </summary>
	[TypeConverter(typeof(HSBColorConverter))]
	internal struct HSBColor {
		/// <summary>
		/// Alpha, hue, saturation and brightness are stored as given; neither the constructor nor
		/// the factories clamp them to 0..1.
		/// </summary>
		private float a;  
		private float h;  
		private float s;  
		private float b;  

		private HSBColor(float a, float h, float s, float b) {
			this.a = a;
			this.h = h;
			this.s = s;
			this.b = b;
		}
		
		/// <summary>
		/// Opacity component. Ranges from 0 (fully transparent) to 1.0 (fully opaque.)
		/// </summary>
		public float A {
			get { return a; }
		}

		/// <summary>
		/// Hue component. Ranges from 0.0 to 1.0, but is often represented as degrees(0-360).
		/// Dividing by 360 provides the 0-1 equivalent to use.
		/// </summary>
		public float H {
			get { return h; }
		}

		/// <summary>
		/// Saturation component. Ranges from 0 (Grayscale) to 1.0 (Vibrant Color)
		/// </summary>
		public float S {
			get { return s; }
		}

		/// <summary>
		/// Brightness component. Ranges from 0 (black) to 1.0 (white)
		/// </summary>
		public float B {
			get { return b; }
		}

		public Color ToColor() {
			return ToColor(a,h,s,b);
		}

		public static implicit operator System.Drawing.Color(HSBColor color) {
			return color.ToColor();
		}

		/// <summary>
		/// The three-argument form fixes alpha at 1, so the color is fully opaque.
		/// </summary>
		public static HSBColor FromAhsb(float h, float s, float b) {
			return new HSBColor(1f,h,s,b);
		}

		public static HSBColor FromAhsb(float a, float h, float s, float b) {
			return new HSBColor(a,h,s,b);
		}

		/// <summary>
		/// Reads the first four slots in a, h, s, b order, the layout RGBtoHSB fills; an array with
		/// fewer than four slots throws IndexOutOfRangeException.
		/// </summary>
		public static HSBColor FromAhsb(float[] ahsb) {
			return new HSBColor(ahsb[0],ahsb[1],ahsb[2],ahsb[3]);
		}

		public static HSBColor FromColor(Color color) {
			return HSBColor.FromArgb((int) color.A, (int) color.R, (int) color.G, (int) color.B);
		}

		public static HSBColor FromArgb(int r, int g, int b) {
			return HSBColor.FromArgb((int) 255, r,g,b);
		}

		public static HSBColor FromArgb(int a, int r, int g, int b) {
			// Passing null makes RGBtoHSB allocate the array that FromAhsb then wraps.
			return HSBColor.FromAhsb(HSBColor.RGBtoHSB(a,r,g,b,null));
		}

		public static Color ToColor(float h, float s, float b) {
			return Color.FromArgb(HSBColor.HSBtoRGB(1f,h,s,b));
		}

		public static Color ToColor(float a, float h, float s, float b) {
			return Color.FromArgb(HSBColor.HSBtoRGB(a,h,s,b));
		}

		public static Color ToColor(float[] ahsb) {
			return Color.FromArgb(HSBColor.HSBtoRGB(ahsb[0],ahsb[1],ahsb[2],ahsb[3]));
		}

		public static float[] ColortoHSB(Color color, float[] hsbvals) {
			return HSBColor.RGBtoHSB(color.A,color.R,color.G,color.B,hsbvals);
		}

		public static float[] RGBtoHSB(int r, int g, int b, float[] hsbvals) {
			return HSBColor.RGBtoHSB(255,r,g,b,hsbvals);
		}

		/// <summary>
		/// Fills hsbvals when it is given, so it must have at least four slots; otherwise a new
		/// array is allocated. The result holds { alpha, hue, saturation, brightness }, all scaled
		/// to 0..1.
		/// </summary>
		public static float[] RGBtoHSB(int a, int r, int g, int b, float[] hsbvals) {			
			if ( hsbvals == null ) {
				hsbvals = new float[4];
			}

			float hue, saturation;
			int cmax = (r > g) ? r : g;
			if ( b > cmax ) cmax = b;
			
			int cmin = (r < g) ? r : g;
			if ( b < cmin ) cmin = b;

			// Brightness is the largest channel. Saturation is the spread between channels
			// relative to that largest one, so black (cmax 0) gets saturation 0 instead of a
			// division by zero.
			float brightness = ((float) cmax) / 255.0F;
			if ( cmax != 0 ) {
				saturation = ((float)(cmax-cmin)) / ((float) cmax);
			}
			else {
				saturation = 0;
			}
			// Grays have no hue, so hue stays 0 and the divisions by cmax - cmin, which would be
			// zero, are skipped.
			if ( saturation == 0 ) {
				hue = 0;
			}
			else {
				float redc   = ((float)(cmax - r)) / ((float)(cmax - cmin));
				float greenc = ((float)(cmax - g)) / ((float)(cmax - cmin));
				float bluec  = ((float)(cmax - b)) / ((float)(cmax - cmin));
				// Example: r=255, g=128, b=0 gives greenc of about 0.498 and bluec of 1. Hue is
				// then 0.502, and after the division by 6 it is about 0.084.
				if ( r == cmax ) {
					hue = bluec - greenc;
				}	
				else if ( g == cmax ) {
					hue = 2.0f + redc - bluec;
				}
				else {
					hue = 4.0f + greenc - redc;
				}
				// Convert the sector value to a [0,1] ratio
				hue = hue / 6.0f;
				// A red-dominant color with more blue than green gives a negative sector value;
				// adding 1 wraps it into 0..1.
				if ( hue < 0 ) hue = hue + 1.0f;
			}
			hsbvals[0] = ((float) a) / 255.0f;
			hsbvals[1] = hue;
			hsbvals[2] = saturation;
			hsbvals[3] = brightness;
			return hsbvals;
		}

		public static int HSBtoRGB(float h, float s, float b) {
			return HSBtoRGB(1f,h,s,b);
		}

		/// <summary>
		/// Returns a packed ARGB int with alpha in the top byte. Alpha 1 sets bit 31, which makes
		/// the int negative, and Color.FromArgb(int) accepts that.
		/// </summary>
		public static int HSBtoRGB(float a, float h, float s, float b) {			
			int alpha = (int)((a*255.0f));
			int r = 0;
			int g = 0;
			int _b = 0;
			
			// Zero saturation gives a gray in which every channel is the rounded brightness.
			if ( s == 0 ) {
				int ival = (int) (b*255.0f + 0.5f);
				_b = ival;
				g = ival;
				r = ival;
			}
			else {
				// Only the fractional part of h is kept, so 1.25 and -0.75 both act as 0.25. It is
				// then scaled to a sector from 0 to 6: the integer part picks the case below and
				// the fraction f blends within that sector.
				float hue = (h - (float) Math.Floor(h)) * 6.0f;
				float f = hue - (float) Math.Floor(hue);
				float p = b*(1.0f-s);
				float q = b*(1.0f-s*f);
				float t = b*(1.0f-(s*(1.0f-f)));
				// Example: h=0.5, s=1, b=1 gives hue 3, f 0, p 0 and q 1, so case 3 yields r 0, g
				// 255 and blue 255 (cyan). Each channel adds 0.5 before truncating, so it rounds
				// to the nearest value.
				switch ( (int) hue ) {
					case 0:
						r = (int) (b*255.0f + 0.5f);
						g = (int) (t*255.0f + 0.5f);
						_b = (int) (p*255.0f + 0.5f);
						break;
					case 1:
						r = (int) (q*255.0f + 0.5f);
						g = (int) (b*255.0f + 0.5f);
						_b = (int) (p*255.0f + 0.5f);
						break;
					case 2:
						r = (int) (p*255.0f + 0.5f);
						g = (int) (b*255.0f + 0.5f);
						_b = (int) (t*255.0f + 0.5f);
						break;
					case 3:
						r = (int) (p*255.0f + 0.5f);
						g = (int) (q*255.0f + 0.5f);
						_b = (int) (b*255.0f + 0.5f);
						break;
					case 4:
						r = (int) (t*255.0f + 0.5f);
						g = (int) (p*255.0f + 0.5f);
						_b = (int) (b*255.0f + 0.5f);
					break;
					case 5:
						r = (int) (b*255.0f + 0.5f);
						g = (int) (p*255.0f + 0.5f);
						_b = (int) (q*255.0f + 0.5f);
						break;						
				}
			}
			return ((alpha << 24) | (r << 16) | (g << 8) | _b);
		}

		public static int HSBtoRGB(float[] ahsb) {
			return HSBtoRGB(ahsb[0],ahsb[1],ahsb[2],ahsb[3]);
		}

		#region Equality and Object Implementation

		/// <summary>
		/// Compares the equality of two colors
		/// </summary>
		/// <param name="color"></param>
		/// <returns></returns>
		public bool Equals(HSBColor color) {
			// Compares all four floats exactly, so components that differ only by rounding make
			// the colors unequal.
			return (a == color.a && h == color.h && s == color.s && b == color.b);
		}

		/// <summary>
		/// Compares the equality of two colors
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		public override bool Equals(object o) {
			if ( !(o is HSBColor) ) {
				return false;
			}
			return Equals((HSBColor) o);
		}

		/// <summary>
		/// Draws a hash for this structure
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode() {
			// A weighted sum truncated to int; colors that are equal get equal hashes because
			// Equals compares the same four fields.
			return (int) (a*1000f + h*100f + s*10f + b);
		}
		#endregion

		/// <summary>
		/// Formats a string of this class from the attributes
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			// Each component is scaled to 0..255 and rounded, so the text keeps only byte
			// precision. Alpha is written first, and only when it is not exactly 1.
			byte a1 = (byte) Math.Round(H * 255);
			byte a2 = (byte) Math.Round(S * 255);
			byte a3 = (byte) Math.Round(B * 255);
			string rep = a1.ToString() + ", " + a2.ToString() + ", " + a3.ToString();

			if ( A != 1.0f ) {
				// Attach Alpha
				byte a0 = (byte) Math.Round(A * 255);
				return a0.ToString() + ", " + rep;
			}
			return rep;
		}

		/// <summary>
		/// Accepts three or four invariant-culture byte values, the format ToString writes. With
		/// four values the first is alpha; with three, alpha defaults to 255. Non-numeric parts or
		/// values outside 0..255 make byte.Parse throw.
		/// </summary>
		public static HSBColor Parse(string value) {
			// Split by Commas
			string[] vals = StringUtil.Split(value.Trim(),new char[]{','});
			if ( !(vals.Length == 3 || vals.Length == 4 )) {
				throw new ArgumentException("Cannot convert string to an HSBColor");
			}
			System.Globalization.NumberFormatInfo info = System.Globalization.CultureInfo.InvariantCulture.NumberFormat;

			byte a0 = 255;
			int i = 0;
			if ( vals.Length == 4 ) {
				a0 = byte.Parse(vals[i++],info);
			}
			byte a1 = byte.Parse(vals[i++],info);
			byte a2 = byte.Parse(vals[i++],info);
			byte a3 = byte.Parse(vals[i++],info);
			
			// Divides each byte by 255 to return to 0..1. For example, "128, 255, 255" becomes hue
			// about 0.502, saturation 1 and brightness 1.
			return HSBColor.FromAhsb((float) a0 / 255f,(float) a1 / 255f,(float) a2 / 255f,(float) a3 / 255f);
		}
	}

	
	/// <summary>
	/// Lets TypeDescriptor-based code turn strings into HSBColor through Parse; any other value
	/// type goes to the base converter.
	/// </summary>
	internal class HSBColorConverter : StringTypeConverter {
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
			if ( !(value is string) ) {
				return base.ConvertFrom(context,culture,value);
			}
			return HSBColor.Parse((string)value);
		}
	}
}
