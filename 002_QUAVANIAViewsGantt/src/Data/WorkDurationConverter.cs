/*
 * Converts between display strings and TimeSpan work durations. Parsing picks the unit from the
 * localized suffix the text ends with and converts days, weeks and months with the model's
 * MinutesPerDay, MinutesPerWeek and DaysPerMonth. The model is found from the descriptor context,
 * and static defaults are used when none is found. Formatting always writes the value in days.
 */
using System;
using System.Globalization;
using System.ComponentModel;

using QUAVANIA.Views.Internal;

namespace QUAVANIA.Views.Gantt.Data
{
	public class WorkDurationConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) ? true : base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) ? true : base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Only strings are parsed here; any other value goes to the base TypeConverter, which
		/// throws NotSupportedException for types it cannot convert.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
				return ParsePrettyTimeSpan(GetModel(context), (string)value, culture);
			else
				return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
				throw new ArgumentNullException("destinationType");

			if (destinationType == typeof(string) && value is TimeSpan)
				return PrettyTimeSpan(GetModel(context), (TimeSpan)value, culture);

			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Cuts the suffix off the end and parses the rest with the culture, so "1.5" followed by
		/// any suffix yields 1.5; trailing spaces before the suffix are accepted by double.Parse's
		/// default style.
		/// </summary>
		private static double GetDoubleFromString(string s, string suffix, CultureInfo info)
		{
			s = s.Substring(0, s.Length - suffix.Length);
			return double.Parse(s, info);
		}

		/// <summary>
		/// A null context, a null instance or an instance of any other type yields null, which
		/// makes the callers fall back to the static defaults.
		/// </summary>
		private ProjectSchedulingModel GetModel(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
			{
				object instance = context.Instance;
				if (instance is ProjectSchedulingModel)
					return (instance as ProjectSchedulingModel);
				else if (instance is SchedulingActivity)
					return (instance as SchedulingActivity).GanttModel;
				else if (instance is SchedulingResource)
					return (instance as SchedulingResource).GanttModel;
				else if (instance is SchedulingConstraint)
					return (instance as SchedulingConstraint).GanttModel;
				else if (instance is SchedulingReservation)
					return (instance as SchedulingReservation).GanttModel;
			}
			return null;
		}

		/// <summary>
		/// Suffixes are tried in a fixed order and the first one the text ends with wins, so adding
		/// a suffix that is the tail of another one changes which unit matches. Example without a
		/// model: a number 2 followed by the Days suffix gives 2 × 480 = 960 minutes, and 1
		/// followed by the Month suffix gives 1 × 20 × 480 = 9600 minutes.
		/// </summary>
		public static TimeSpan ParsePrettyTimeSpan(ProjectSchedulingModel model, string s, CultureInfo info)
		{
			string suffix = ViewsResourceManager.GetString(info, ViewsResourceManager.Hour);
			if (s.EndsWith(suffix))
				return TimeSpan.FromHours(GetDoubleFromString(s, suffix, info));

			suffix = ViewsResourceManager.GetString(info, ViewsResourceManager.Hours);
			if (s.EndsWith(suffix))
				return TimeSpan.FromHours(GetDoubleFromString(s, suffix, info));

			// Each unit size is read only just before the first suffix that needs it.
			double minutesPerDay = model != null ? model.MinutesPerDay : _minutesperday;

			suffix = ViewsResourceManager.GetString(info, ViewsResourceManager.Day);
			if (s.EndsWith(suffix))
				return TimeSpan.FromMinutes(GetDoubleFromString(s, suffix, info) * minutesPerDay);

			suffix = ViewsResourceManager.GetString(info, ViewsResourceManager.Days);
			if (s.EndsWith(suffix))
				return TimeSpan.FromMinutes(GetDoubleFromString(s, suffix, info) * minutesPerDay);

			double minutesPerWeek = model != null ? model.MinutesPerWeek : _minutesperweek;

			suffix = ViewsResourceManager.GetString(info, ViewsResourceManager.Week);
			if (s.EndsWith(suffix))
				return TimeSpan.FromMinutes(GetDoubleFromString(s, suffix, info) * minutesPerWeek);

			suffix = ViewsResourceManager.GetString(info, ViewsResourceManager.Weeks);
			if (s.EndsWith(suffix))
				return TimeSpan.FromMinutes(GetDoubleFromString(s, suffix, info) * minutesPerWeek);

			double daysPerMonth = model != null ? model.DaysPerMonth : _dayspermonth;

			suffix = ViewsResourceManager.GetString(info, ViewsResourceManager.Month);
			if (s.EndsWith(suffix))
				return TimeSpan.FromMinutes(GetDoubleFromString(s, suffix, info) * daysPerMonth * minutesPerDay);

			suffix = ViewsResourceManager.GetString(info, ViewsResourceManager.Months);
			if (s.EndsWith(suffix))
				return TimeSpan.FromMinutes(GetDoubleFromString(s, suffix, info) * daysPerMonth * minutesPerDay);

			suffix = ViewsResourceManager.GetString(info, ViewsResourceManager.ShortHours);
			if (s.EndsWith(suffix))
				return TimeSpan.FromHours(GetDoubleFromString(s, suffix, info));

			suffix = ViewsResourceManager.GetString(info, ViewsResourceManager.ShortDays);
			if (s.EndsWith(suffix))
				return TimeSpan.FromMinutes(GetDoubleFromString(s, suffix, info) * minutesPerDay);

			suffix = ViewsResourceManager.GetString(info, ViewsResourceManager.ShortWeeks);
			if (s.EndsWith(suffix))
				return TimeSpan.FromMinutes(GetDoubleFromString(s, suffix, info) * minutesPerWeek);

			// Text with none of the suffixes is read as days: "1.5" without a model gives 1.5 ×
			// 480 = 720 minutes, and text that is not a number throws FormatException.
			return TimeSpan.FromMinutes(double.Parse(s, info) * minutesPerDay);
		}

		/// <summary>
		/// A null culture falls back to the current culture. Example with the defaults: 960 minutes
		/// gives "2" plus the plural day suffix, 480 gives "1" plus the singular suffix, and 720
		/// gives "1.5"; the "0.##" format keeps at most two decimals.
		/// </summary>
		public static string PrettyTimeSpan(ProjectSchedulingModel model, TimeSpan ts, CultureInfo info)
		{
			if (info == null)
				info = CultureInfo.CurrentCulture;

			double daysPerMonth = model != null ? model.DaysPerMonth : _dayspermonth;
			double minutesPerDay = model != null ? model.MinutesPerDay : _minutesperday;
			double minutesPerWeek = model != null ? model.MinutesPerWeek : _minutesperweek;

			string suffixDay = ViewsResourceManager.GetString(info, ViewsResourceManager.Day);
			string suffixDays = ViewsResourceManager.GetString(info, ViewsResourceManager.Days);

			double minutes = ts.TotalMinutes;
			// Zero is written with the plural day suffix without formatting the number.
			if (minutes == 0.0)
				return "0 " + suffixDays;

			double days = minutes / minutesPerDay;
			return days.ToString("0.##", info) + " " + (days == 1 ? suffixDay : suffixDays);
		}

		/// <summary>
		/// Defaults for when no model is available: 480 minutes is 8 hours a day, and 2400 minutes
		/// is 5 such days a week.
		/// </summary>
		static double _dayspermonth = 20;
		static double _minutesperday = 480;
		static double _minutesperweek = 2400;
	}
}
