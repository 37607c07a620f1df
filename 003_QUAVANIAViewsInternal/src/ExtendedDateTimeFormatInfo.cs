namespace QUAVANIA.Views.Internal
{
    using System;
    using System.Globalization;

    /// <summary>
    /// A format provider that formats values through a custom formatter over a base provider
    /// (the current culture when none is given). Subclasses add their own date tokens by
    /// overriding Format.
    /// </summary>
    internal class ExtendedDateTimeFormatInfo : IFormatProvider, ICustomFormatter
    {
        internal IFormatProvider _provider;

        public ExtendedDateTimeFormatInfo()
        {
        }

        public static ExtendedDateTimeFormatInfo GetInstance(IFormatProvider provider)
        {
            ExtendedDateTimeFormatInfo info = new ExtendedDateTimeFormatInfo();
            info._provider = provider;
            return info;
        }

        public virtual string Format(string format, object arg, IFormatProvider provider)
        {
            // Dates go through PreFormatDate first, so a subclass can replace its own tokens
            // before the standard date format runs.
            if (arg is DateTime && format != null)
            {
                CultureInfo culture = (BaseProvider as CultureInfo) ?? CultureInfo.CurrentCulture;
                format = ReplaceExtendedTokens(PreFormatDate(format, (DateTime)arg, culture), (DateTime)arg, culture);
            }
            IFormattable formattable = arg as IFormattable;
            if (formattable != null)
            {
                return formattable.ToString(format, BaseProvider);
            }
            return (arg != null) ? arg.ToString() : string.Empty;
        }

        /// <summary>
        /// Replaces the letters that .NET date formats lack by quoted text: W the week of the year,
        /// Q the quarter, Y the half of the year (two letters give a short label, three a long
        /// one) and T the half of the day. Quoted and escaped text is left as it is.
        /// </summary>
        private static string ReplaceExtendedTokens(string format, DateTime time, CultureInfo culture)
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder(format.Length + 16);
            int i = 0;
            while (i < format.Length)
            {
                char c = format[i];
                if (c == '\\' && i + 1 < format.Length)
                {
                    result.Append(c).Append(format[i + 1]);
                    i += 2;
                    continue;
                }
                if (c == '\'' || c == '"')
                {
                    int end = format.IndexOf(c, i + 1);
                    end = end < 0 ? format.Length - 1 : end;
                    result.Append(format, i, end - i + 1);
                    i = end + 1;
                    continue;
                }
                if (c != 'W' && c != 'Q' && c != 'Y' && c != 'T')
                {
                    result.Append(c);
                    i++;
                    continue;
                }
                int count = 1;
                while (i + count < format.Length && format[i + count] == c)
                    count++;
                i += count;
                string text;
                switch (c)
                {
                    case 'W':
                        int week = culture.Calendar.GetWeekOfYear(time, culture.DateTimeFormat.CalendarWeekRule, culture.DateTimeFormat.FirstDayOfWeek);
                        text = count >= 3 ? "неделя " + week : "Н" + week;
                        break;
                    case 'Q':
                        int quarter = (time.Month - 1) / 3 + 1;
                        text = count >= 3 ? quarter + " квартал" : "К" + quarter;
                        break;
                    case 'Y':
                        int half = time.Month <= 6 ? 1 : 2;
                        text = count >= 3 ? half + " полугодие" : "П" + half;
                        break;
                    default:
                        bool am = time.Hour < 12;
                        string designator = am ? culture.DateTimeFormat.AMDesignator : culture.DateTimeFormat.PMDesignator;
                        text = string.IsNullOrEmpty(designator) ? (am ? "00:00" : "12:00") : designator;
                        break;
                }
                result.Append('\'').Append(text).Append('\'');
            }
            return result.ToString();
        }

        /// <summary>
        /// Rewrites the extended tokens of a date format; the base class has none.
        /// </summary>
        protected virtual string PreFormatDate(string format, DateTime time, CultureInfo culture)
        {
            return format;
        }

        public virtual object GetFormat(Type formatType)
        {
            if (formatType == typeof(ICustomFormatter))
            {
                return this;
            }
            return BaseProvider.GetFormat(formatType);
        }

        protected IFormatProvider BaseProvider
        {
            get
            {
                return (_provider != null) ? _provider : CultureInfo.CurrentCulture;
            }
        }
    }
}
