/*
 * Converts between TimeSpan and text made of a day count, a localized day word and an optional
 * hours/minutes/seconds part. ConvertFrom and ConvertTo send strings and TimeSpans to the two
 * static methods and leave every other type to the base TypeConverter. PrettyTimeSpan builds the
 * text. ParsePrettyTimeSpan swaps the day word for the '.' that TimeSpan.Parse reads between days
 * and time. Both methods use the current culture when none is given.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Globalization;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Data;
using QUAVANIA.Views.Internal;

namespace QUAVANIA.Views.Util
{
	/// <summary>
	/// Used to converter TimeSpan to from strings like "1 day 03:29:00"
	/// </summary>
	public class PrettyTimeSpanConverter: TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof (string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof (string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				return ParsePrettyTimeSpan((string) value, culture);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}

			if (destinationType == typeof (string) && value is TimeSpan)
			{
				return PrettyTimeSpan((TimeSpan) value, culture);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public static TimeSpan ParsePrettyTimeSpan(string s, CultureInfo info)
		{
			if (info == null)
			{
				info = CultureInfo.CurrentCulture;
			}

			// e.g. 4 days 2:29:00

			string days = ViewsResourceManager.GetString(info, ViewsResourceManager.Days);
			_ = info.DateTimeFormat.TimeSeparator;

			s = s.Trim();
			// Removing every space turns "4 days 2:29:00" into "4days2:29:00", so the day word can
			// be swapped for a dot in one step.
			s = s.Replace(" ", "");

			if (s.IndexOf(days) == -1)
			{
				string day = ViewsResourceManager.GetString(info, ViewsResourceManager.Day);
				if (s.IndexOf(day) == -1)
				{
					// With neither day word present, the text goes to TimeSpan.Parse unchanged.
					return TimeSpan.Parse(s);
				}
				s = s.Replace(day, ".");
			}
			else
			{
				s = s.Replace(days, ".");
			}

			// A day-only input such as "2days" becomes "2.". Dropping the dot leaves "2", which
			// TimeSpan.Parse reads as whole days.
			if (s.EndsWith("."))
				s = s.Replace(".", "");

			// parse
			return TimeSpan.Parse(s);
		}

		public static string PrettyTimeSpan(TimeSpan ts, CultureInfo info)
		{
			if (info == null)
			{
				info = CultureInfo.CurrentCulture;
			}

			StringBuilder ret = new StringBuilder();

			// add days
			int j = ts.Days;
			// Zero and one both take the singular word, so an empty span renders as "0" plus that
			// word.
			if (j == 0 || j == 1)
			{
				string day = ViewsResourceManager.GetString(info, ViewsResourceManager.Day);
				ret.Append(j);
				ret.Append(" ");
				ret.Append(day);
			}
			else
			{
				string days = ViewsResourceManager.GetString(info, ViewsResourceManager.Days);
				ret.Append(j);
				ret.Append(" ");
				ret.Append(days);
			}

			double sec = ts.Seconds;

			// The clock part is written only for non-zero hours, minutes or seconds, and
			// milliseconds are not shown, so 1.00:00:00.5 prints only the day part.
			if (ts.Hours != 0 || ts.Minutes != 0 || sec != 0)
			{
				ret.Append(" ");

				string separator = info.DateTimeFormat.TimeSeparator;
				// Each field is padded to two digits, so 3 h 5 min 9 s gives "03:05:09" when the
				// culture separator is ':'.
				ret.AppendFormat("{0:00}", ts.Hours);
				ret.Append(separator);

				ret.AppendFormat("{0:00}", ts.Minutes);
				ret.Append(separator);

				ret.AppendFormat("{0:00}", sec);
			}

			return ret.ToString();
		}
	}
}
