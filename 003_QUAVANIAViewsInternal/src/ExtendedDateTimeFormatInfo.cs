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
                format = PreFormatDate(format, (DateTime)arg, (BaseProvider as CultureInfo) ?? CultureInfo.CurrentCulture);
            }
            IFormattable formattable = arg as IFormattable;
            if (formattable != null)
            {
                return formattable.ToString(format, BaseProvider);
            }
            return (arg != null) ? arg.ToString() : string.Empty;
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
