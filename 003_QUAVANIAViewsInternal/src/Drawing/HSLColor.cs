/*
 * Holds a color as alpha, hue, saturation and luminance floats in 0..1 and converts it to and from
 * System.Drawing.Color. RGBtoHSL fills a four-slot a, h, s, l array from 0..255 channels, which
 * FromAhsl(float[]) wraps. HSLtoRGB builds each output channel through InternalToRGB and packs the
 * channels into one ARGB int. ToString and Parse share a comma-separated byte text with an
 * optional leading alpha, used by HSLColorConverter.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace QUAVANIA.Views.Internal.Drawing
{
	/// <summary>
	/// A color in the hue, saturation, luminance color space
	/// </summary>
	[TypeConverter(typeof(HSLColorConverter))]
	internal struct HSLColor {
		private float a;  
		private float h;
		private float s;  
		private float l;

		private HSLColor(float a, float h, float s, float l) {
			this.a = a;
			this.h = h;
			this.s = s;
			this.l = l;
		}
		
		/// <summary>
		/// Alpha component ranging from [0,1.0]
		/// </summary>
		public float A {
			get { return a; }
		}

		/// <summary>
		/// Hue component ranging from [0,1.0] Often displayed as degrees 0-360
		/// Dividing by 360 and this structure is able to use this value
		/// </summary>
		public float H {
			get { return h; }
		}

		/// <summary>
		/// Saturation component ranging from [0,1.0]
		/// </summary>
		public float S {
			get { return s; }
		}

		/// <summary>
		/// Luminance component ranging from [0,1.0]
		/// </summary>
		public float L {
			get { return l; }
		}

		/// <summary>
		/// Convert to a Rgb tuple - System.Drawing.Color
		/// </summary>
		/// <returns>System.Drawing.Color</returns>
		public Color ToColor() {
			return ToColor(a,h,s,l);
		}

		public static implicit operator System.Drawing.Color(HSLColor color) {
			return color.ToColor();
		}

		/// <summary>
		/// The three-argument form fixes alpha at 1 (opaque).
		/// </summary>
		public static HSLColor FromAhsl(float h, float s, float l) {
			return new HSLColor(1f,h,s,l);
		}

		public static HSLColor FromAhsl(float a, float h, float s, float l) {
			return new HSLColor(a,h,s,l);
		}

		/// <summary>
		/// Reads slots in a, h, s, l order, the layout RGBtoHSL produces; fewer than four slots
		/// throws.
		/// </summary>
		public static HSLColor FromAhsl(float[] ahsl) {
			return new HSLColor(ahsl[0],ahsl[1],ahsl[2],ahsl[3]);
		}

		public static HSLColor FromColor(Color color) {
			return HSLColor.FromArgb((int) color.A, (int) color.R, (int) color.G, (int) color.B);
		}

		public static HSLColor FromArgb(int r, int g, int b) {
			return HSLColor.FromArgb((int) 255, r,g,b);
		}

		public static HSLColor FromArgb(int a, int r, int g, int b) {
			// Passing null makes RGBtoHSL allocate the array.
			return HSLColor.FromAhsl(HSLColor.RGBtoHSL(a,r,g,b,null));
		}

		public static Color ToColor(float h, float s, float l) {
			return Color.FromArgb(HSLColor.HSLtoRGB(1f,h,s,l));
		}

		public static Color ToColor(float a, float h, float s, float l) {
			return Color.FromArgb(HSLColor.HSLtoRGB(a,h,s,l));
		}

		public static Color ToColor(float[] ahsl) {
			return Color.FromArgb(HSLColor.HSLtoRGB(ahsl[0],ahsl[1],ahsl[2],ahsl[3]));
		}

		public static float[] ColortoHSL(Color color, float[] hslvals) {
			return HSLColor.RGBtoHSL(color.A,color.R,color.G,color.B,hslvals);
		}

		public static float[] RGBtoHSL(int r, int g, int b, float[] hslvals) {
			return HSLColor.RGBtoHSL(255,r,g,b,hslvals);
		}

		/// <summary>
		/// Fills hslvals if it is given, or else a new four-slot array, with { alpha, hue,
		/// saturation, luminance }. Luminance is the midpoint of the largest and smallest channel
		/// after scaling them to 0..1.
		/// </summary>
		public static float[] RGBtoHSL(int a, int r, int g, int b, float[] hslvals) {			
			if ( hslvals == null ) {
				hslvals = new float[4];
			}
			float hue,saturation;
			float _r = ((float) r) / 255f;
			float _g = ((float) g) / 255f;
			float _b = ((float) b) / 255f;

			float max = (_r > _g) ? _r : _g;
			if ( _b > max ) max = _b;

			float min = (_r < _g) ? _r : _g;
			if ( _b < min ) min = _b;

			float delta = max-min;
			float _l = (max+min)/2;
			
			// Equal channels mean a gray: hue and saturation become 0, and the divisions by delta
			// are avoided.
			if ( min == max ) {
				saturation = 0;
				hue        = 0;
			}
			else {
				// Below mid luminance the spread is divided by max+min, and above it by 2-max-min,
				// which keeps saturation within 0..1. For pure red, max 1, min 0 and l 0.5 take
				// the second branch, giving 1/1 = 1.
				if ( _l < 0.5 ) saturation = delta / (max+min);
				else saturation = delta / (2 - max - min);
				
				float dr,dg,db;
				dr = (max-_r)/delta;
				dg = (max-_g)/delta;
				db = (max-_b)/delta;

				// Example: for pure blue, dr and dg are both 1, so hue is 4 + 1 - 1 = 4. Times 60
				// that is 240 degrees, and divided by 360 it is about 0.667.
				if ( _r == max ) {
					hue = db - dg;
				}
				else if ( _g == max ) {
					hue = 2f + dr - db;
				}
				else if ( _b == max ) {
					hue = 4f + dg - dr;
				}
				else {
					hue = 0;
				}
				hue = hue * 60f;
				// Convert Degrees to [0,1] Ratio
				if ( hue < 0 )   hue = hue + 360f;
				hue = hue / 360f;
			}
			hslvals[0] = ((float) a) / 255f;
			hslvals[1] = hue;
			hslvals[2] = saturation;
			hslvals[3] = _l;
			return hslvals;
		}

		/// <summary>
		/// Computes one channel from the low bound t1, the high bound t2 and that channel's hue
		/// position t3. The value ramps up over the first sixth, stays high until one half, ramps
		/// down until two thirds, and stays low after that. t3 is shifted by one at most once,
		/// which covers a hue in 0..1 plus or minus one third.
		/// </summary>
		private static int InternalToRGB(float t1, float t2, float t3) {
			// Normalize
			if ( t3 < 0 ) t3 += 1;
			else if ( t3 > 1 ) t3 -= 1;
			
			float t4;
			if ( 6*t3 < 1 )
				t4 = t1+(t2-t1)*6*t3;
			else if ( 2*t3 < 1 )
				t4 = t2;
			else if (  3*t3 < 2 )
				t4 = t1 + (t2-t1)*(2f/3f-t3) * 6;
			else
				t4 = t1;
			// Truncates rather than rounds, so 0.999 becomes 254.
			return (int) (255f*t4);
		}

		public static int HSLtoRGB(float h, float s, float l) {
			return HSLtoRGB(1f,h,s,l);
		}

		/// <summary>
		/// Returns a packed ARGB int with alpha in the top byte, ready for Color.FromArgb(int).
		/// </summary>
		public static int HSLtoRGB(float a, float h, float s, float l) {			
			int alpha = (int) ((a*255f));
			int r = 0;
			int g = 0;
			int _b = 0;
			
			// Zero saturation gives a gray whose channels are 255 times the luminance, truncated.
			if ( s == 0 ) {
				int val = (int) (255f*l);
				_b = val;
				g = val;
				r = val;
			}
			else {
				// s1 is the high bound and s2 = 2l - s1 is the low bound, so they sit
				// symmetrically around l. Red, green and blue sample the hue shifted by +1/3, 0
				// and -1/3.
				float s1;
				if ( l < 0.5 )
					s1 = l * (1+s);
				else 
					s1 = l + s - l*s;
				
				float s2 = 2*l-s1;
				
				// Example: h 0, s 1, l 0.5 gives s1 1 and s2 0. Red's t3 of 1/3 falls in the flat
				// high part (255), green's 0 sits at the start of the ramp (0), and blue's -1/3
				// wraps to 2/3 and takes the low value (0).
				r = InternalToRGB(s2,s1,h+(1f/3f));
				g = InternalToRGB(s2,s1,h);
				_b = InternalToRGB(s2,s1,h-(1f/3f));
			}
			return ((alpha << 24) | (r << 16) | (g << 8) | _b);
		}

		public static int HSLtoRGB(float[] ahsl) {
			return HSLtoRGB(ahsl[0],ahsl[1],ahsl[2],ahsl[3]);
		}

		#region Equality and Object Implementation

		/// <summary>
		/// Compares the equality of two colors
		/// </summary>
		/// <param name="color"></param>
		/// <returns></returns>
		public bool Equals(HSLColor color) {
			// Compares all four floats exactly, so colors that differ only by rounding are
			// unequal.
			return (a == color.a && h == color.h && s == color.s && l == color.l);
		}

		/// <summary>
		/// Compares the equality of two colors
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		public override bool Equals(object o) {
			if ( !(o is HSLColor) ) {
				return false;
			}
			return Equals((HSLColor) o);
		}

		/// <summary>
		/// Draws a hash for this structure
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode() {
			// A weighted sum truncated to int; equal colors hash alike because Equals compares the
			// same fields.
			return (int) (a*1000f + h*100f + s*10f + l);
		}
		#endregion

		/// <summary>
		/// Formats a string of this class from the attributes
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			// Components are written as rounded 0..255 bytes, with alpha in front only when it is
			// not exactly 1.
			byte a1 = (byte) Math.Round(H * 255);
			byte a2 = (byte) Math.Round(S * 255);
			byte a3 = (byte) Math.Round(L * 255);
			string rep = a1.ToString() + ", " + a2.ToString() + ", " + a3.ToString();
			if ( A != 1.0f ) {
				// Attach Alpha
				byte a0 = (byte) Math.Round(A * 255);
				return a0.ToString() + ", " + rep;
			}
			return rep;
		}

		/// <summary>
		/// Reads three or four invariant-culture bytes in the format ToString writes; a missing
		/// alpha defaults to 255. Text that is not a byte makes byte.Parse throw.
		/// </summary>
		public static HSLColor Parse(string value) {
			// Split by Commas
			string[] vals = StringUtil.Split(value.Trim(),new char[]{','});
			if ( !(vals.Length == 3 || vals.Length == 4 )) {
				throw new ArgumentException("Cannot convert string to an HSLColor");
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
			
			// Scales each byte back to 0..1, so round-tripping through ToString keeps only byte
			// precision.
			return HSLColor.FromAhsl((float) a0 / 255f,(float) a1 / 255f,(float) a2 / 255f,(float) a3 / 255f);
		}
	}

	
	/// <summary>
	/// Lets TypeDescriptor-based code turn strings into HSLColor through Parse; any other value
	/// type goes to the base converter.
	/// </summary>
	internal class HSLColorConverter : StringTypeConverter {
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
			if ( !(value is string) ) {
				return base.ConvertFrom(context,culture,value);
			}
			return HSLColor.Parse((string)value);
		}
	}
}
