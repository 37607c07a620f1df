/*
 * Serves as a base TypeConverter that reports string as an accepted source type and turns values
 * into strings with ToString. ConvertFrom is not overridden here. Requests for target types other
 * than string go to TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;


namespace QUAVANIA.Views.Internal.Drawing
{
	abstract class StringTypeConverter : TypeConverter
	{
		protected StringTypeConverter()
		{
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				return value.ToString();
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
