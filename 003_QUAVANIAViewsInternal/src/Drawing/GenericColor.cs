using System;
using System.ComponentModel;
using System.Drawing;

namespace QUAVANIA.Views.Internal.Drawing
{
	/// <summary>
	/// An RGB,HSB, or HSL color space color
	/// </summary>
	[TypeConverter(typeof(GenericColorConverter))]
	internal struct GenericColor {
		/// <summary>
		/// RGB Representation -- Always Valid
		/// </summary>
		private Color		_rgb;

		/// <summary>
		/// HSL Representation -- Always Valid
		/// </summary>
		private HSLColor	_hsl;

		/// <summary>
		/// HSB Representation -- Always Valid
		/// </summary>
		private HSBColor	_hsb;

		/// <summary>
		/// Type of color space described
		/// </summary>
		private ColorSpaceType	_type;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="rgb">Value to copy and use to derive other vals</param>
		private GenericColor(Color rgb) {
			// Each constructor fills all three representations, so the getters are plain field
			// reads. Only the source space is kept exactly; the other two are derived through RGB.
			_rgb = rgb;
			_hsl = HSLColor.FromColor(rgb);
			_hsb = HSBColor.FromColor(rgb);
			_type = ColorSpaceType.RGB;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="hsb">Value to copy and use to derive other vals</param>
		private GenericColor(HSBColor hsb) {
			// HSL is derived from the already rounded RGB, not from hsb directly.
			_rgb = hsb.ToColor();
			_hsl = HSLColor.FromColor(_rgb);
			_hsb = hsb;
			_type = ColorSpaceType.HSB;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="hsl">Value to copy and use to derive other vals</param>
		private GenericColor(HSLColor hsl) {
			_rgb = hsl.ToColor();
			_hsl = hsl;
			_hsb = HSBColor.FromColor(_rgb);
			_type = ColorSpaceType.HSL;
		}

		/// <summary>
		/// Creates a GenericColor from a System.Drawing.Color (RGB)
		/// </summary>
		/// <param name="rgb">Color to use</param>
		/// <returns></returns>
		public static GenericColor FromColor(Color rgb) {
			return new GenericColor(rgb);
		}

		/// <summary>
		/// Creates a GenericColor from an HSBColor
		/// </summary>
		/// <param name="hsb">Color to use</param>
		/// <returns></returns>
		public static GenericColor FromHSBColor(HSBColor hsb) {
			return new GenericColor(hsb);
		}

		/// <summary>
		/// Creates a GenericColor from an HSLColor
		/// </summary>
		/// <param name="hsl">Color to use</param>
		/// <returns></returns>
		public static GenericColor FromHSLColor(HSLColor hsl) {
			return new GenericColor(hsl);
		}
	
		/// <summary>
		/// returns the underlying type of the GenericColor representaion
		/// </summary>
		public ColorSpaceType ColorSpaceType {
			get {
				return _type;
			}
		}

		/// <summary>
		/// Implicitly convert to a System.Drawing.Color (Rgb)
		/// </summary>
		/// <param name="color">Color to Convert</param>
		/// <returns></returns>
		public static implicit operator Color(GenericColor color) {
			return color.ToColor();
		}

		/// <summary>
		/// Implicitly convert to an HSLColor
		/// </summary>
		/// <param name="color">Color to Convert</param>
		/// <returns></returns>
		public static implicit operator HSLColor(GenericColor color) {
			return color.ToHSLColor();
		}
	
		/// <summary>
		/// Implicitly convert to an HSBColor
		/// </summary>
		/// <param name="color">Color to Convert</param>
		/// <returns></returns>
		public static implicit operator HSBColor(GenericColor color) {
			return color.ToHSBColor();
		}

		
		/// <summary>
		/// Converts the type to a HSL-Structure
		/// </summary>
		/// <returns></returns>
		public HSLColor ToHSLColor() {
			return _hsl;
		}

		/// <summary>
		/// Converts the type to a HSB-Structure
		/// </summary>
		/// <returns></returns>
		public HSBColor ToHSBColor() {
			return _hsb;
		}

		/// <summary>
		/// Converts the type to a RGB-Structure (System.Drawing.Color)
		/// </summary>
		/// <returns></returns>
		public Color ToColor() {
			return _rgb;
		}

		/// <summary>
		/// Returns a strongly typed property from the particular color space
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public float GetColorComponent(ColorComponentType type) {
			switch(type) {
				case ColorComponentType.Alpha:
					// All three representations carry alpha; the HSL copy is already scaled to
					// 0..1.
					return ToHSLColor().A;
				case ColorComponentType.Red:
					// Channels are scaled to 0..1 to match the other components, e.g. R 128 gives
					// about 0.502.
					return ToColor().R / 255.0f;
				case ColorComponentType.Green:
					return ToColor().G / 255.0f;
				case ColorComponentType.Blue:
					return ToColor().B / 255.0f;
				case ColorComponentType.Hue:
					// Hue always comes from the HSL view, even for a color built from HSB. In that
					// case it is the hue derived again from RGB, which is 0 for a grey.
					return ToHSLColor().H;
				case ColorComponentType.HSLSaturation:
					return ToHSLColor().S;
				case ColorComponentType.HSBSaturation:
					return ToHSBColor().S;
				case ColorComponentType.Brightness:
					return ToHSBColor().B;
				case ColorComponentType.Luminance:
					return ToHSLColor().L;
				default:
					return 0f;
			}
		}

		/// <summary>
		/// Creates a new GenericColor with the altered colorspace
		/// </summary>
		/// <param name="type"></param>
		/// <param name="v"></param>
		/// <returns></returns>		
		public GenericColor SetColorComponent(ColorComponentType type, float v) {
			Color newv;
			HSLColor hsl;
			HSBColor hsb;


			switch ( type ) {
				case ColorComponentType.Alpha:
					hsl = ToHSLColor();
					// Changing alpha goes through HSL, so the result's ColorSpaceType is HSL
					// whatever it was before.
					return FromHSLColor(HSLColor.FromAhsl(v,hsl.H,hsl.S,hsl.L));

				case ColorComponentType.Red:
					newv = ToColor();
					// v * 255 is truncated, not rounded, so 0.5 gives 127. A v outside 0..1 gives
					// a channel outside 0..255, and Color.FromArgb throws ArgumentException for
					// it.
					return FromColor(Color.FromArgb(newv.A,(int) (v*255f),newv.G,newv.B));			

				case ColorComponentType.Green:
					newv = ToColor();
					return FromColor(Color.FromArgb(newv.A,newv.R,(int) (v*255f),newv.B));

				case ColorComponentType.Blue:
					newv = ToColor();
					return FromColor(Color.FromArgb(newv.A,newv.R,newv.G,(int) (v*255f)));
					
				case ColorComponentType.Hue:
					// An HSL color stays HSL. RGB and HSB colors are edited through HSB, so an RGB
					// color comes back as HSB.
					if ( ColorSpaceType != ColorSpaceType.HSL ) {
						hsb = ToHSBColor();
						return FromHSBColor(HSBColor.FromAhsb(hsb.A,v,hsb.S,hsb.B));
					}
					else {
						hsl = ToHSLColor();
						return FromHSLColor(HSLColor.FromAhsl(hsl.A,v,hsl.S,hsl.L));
					}

				case ColorComponentType.HSLSaturation:
					hsl = ToHSLColor();
					return FromHSLColor(HSLColor.FromAhsl(hsl.A,hsl.H,v,hsl.L));
				
				case ColorComponentType.HSBSaturation:
					hsb = ToHSBColor();
					return FromHSBColor(HSBColor.FromAhsb(hsb.A,hsb.H,v,hsb.B));

				case ColorComponentType.Brightness:
					hsb = ToHSBColor();
					return FromHSBColor(HSBColor.FromAhsb(hsb.A,hsb.H,hsb.S,v));

				case ColorComponentType.Luminance:
					hsl = ToHSLColor();
					return FromHSLColor(HSLColor.FromAhsl(hsl.A,hsl.H,hsl.S,v));

				default:
					// Unlike GetColorComponent, which returns 0 for an unknown component, setting
					// one throws.
					throw new ArgumentException("Bad Color Component");
			}			
		}
		
		#region System.Object implementation

		/// <summary>
		/// Compares the equality of two colors
		/// </summary>
		/// <param name="color"></param>
		/// <returns></returns>
		public bool Equals(GenericColor color) {
			// Only the source representation is compared, and only within the same space. An RGB
			// color and an HSL color for the same pixel are unequal.
			if ( _type == color.ColorSpaceType ) {
				switch ( _type ) {
					case ColorSpaceType.RGB:
						return _rgb.Equals(color._rgb);
					case ColorSpaceType.HSB:
						return _hsb.Equals(color._hsb);
					case ColorSpaceType.HSL:
						return _hsl.Equals(color._hsl);
				}
			}
			return false;
		}

		/// <summary>
		/// Compares the equality of two colors
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		public override bool Equals(object o) {
			if ( !(o is GenericColor) ) {
				return false;
			}
			return Equals((GenericColor) o);
		}

		/// <summary>
		/// Hash code of the representation in the underlying color space
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode() {
			// Hashes the same representation Equals compares, so equal values hash alike.
			switch ( _type ) {
				case ColorSpaceType.RGB:
					return _rgb.GetHashCode();
				case ColorSpaceType.HSB:
					return _hsb.GetHashCode();
				case ColorSpaceType.HSL:
					return _hsl.GetHashCode();
				default:
					return 0;
			}
		}
		
		/// <summary>
		/// Formatted String
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			// RGB text comes from ColorConverter, so Parse reads it back through its no-brace
			// path.
			if ( ColorSpaceType == ColorSpaceType.RGB ) {
				ColorConverter converter = new ColorConverter();
				return converter.ConvertToString(_rgb);
			}
			string rep;
			string str;
			if ( _type == ColorSpaceType.HSL ) {
				rep = "HSL";
				str = _hsl.ToString();
			}
			else if ( _type == ColorSpaceType.HSB ) {
				rep = "HSB";
				str = _hsb.ToString();
			}
			else {
				return "Unknown Color Model";
			}
			
			// Produces text such as "HSL { 0, 255, 128 }", which Parse splits at the braces.
			return rep + " { " + str + " }";
		}
		#endregion

		#region System.Object implementation (static)
		/// <summary>
		/// Static Parse
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static GenericColor Parse(string value) {
			string str = value.ToString().Trim();
			int i;

			// Locate the opening brace
			for ( i=0 ; i < str.Length && str[i] != '{' ; i++ ) {
			}
			// With no '{' the whole text is read as a plain Color string.
			if ( i == str.Length ) {
				// No braces: parse as a plain Color value
				object result = new ColorConverter().ConvertFrom(str);
				if ( !(result is Color) ) {
					throw new ArgumentException("Cannot convert to a GenericColor object");
				}
				return FromColor((Color) result);
			}
			
			// The prefix picks the space and is case-sensitive. Anything other than "HSL" or
			// "HSB", an empty prefix included, parses the inner text as a Color.
			string s1 = str.Substring(0,i).Trim();
			i++;

			int j;
			for ( j = i ; j < str.Length && str[j] != '}' ; j++ ) {
			}
			// An opening brace without a closing one is rejected; any text after '}' is ignored.
			if ( j == str.Length ) {
				throw new ArgumentException("Cannot convert to a GenericColor object");
			}
			string s2 = str.Substring(i,j-i).Trim();

			switch ( s1 ) {
				case "HSL":
					return FromHSLColor(HSLColor.Parse(s2));
				case "HSB":
					return FromHSBColor(HSBColor.Parse(s2));
				default:
                    object result2 = new ColorConverter().ConvertFrom(s2);
					
					if ( !(result2 is Color) ) {
						throw new ArgumentException("Cannot convert to a GenericColor object");
					}
					return FromColor((Color) result2);
			}
		}
		#endregion
	}

	/// <summary>
	/// Strings go through GenericColor.Parse; other source types go to the base converter.
	/// </summary>
	internal class GenericColorConverter : StringTypeConverter {
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
			if ( !(value is string) ) {
				return base.ConvertFrom(context,culture,value);
			}
			return GenericColor.Parse((string)value);
		}
	}
}
