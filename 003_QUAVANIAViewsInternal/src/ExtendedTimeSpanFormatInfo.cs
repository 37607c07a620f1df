namespace QUAVANIA.Views.Internal
{
    using System;
    using System.Globalization;
    using QUAVANIA.Views.Util;

    /// <summary>
    /// A format provider that writes a duration in the general format ("G" or none) the way
    /// PrettyTimeSpanConverter does, e.g. "1 day 03:29:00"; other formats and values go to the
    /// base provider.
    /// </summary>
    internal class ExtendedTimeSpanFormatInfo : ExtendedDateTimeFormatInfo
    {
        public static new ExtendedTimeSpanFormatInfo GetInstance(IFormatProvider provider)
        {
            ExtendedTimeSpanFormatInfo info = new ExtendedTimeSpanFormatInfo();
            info._provider = provider;
            return info;
        }

        public override string Format(string format, object arg, IFormatProvider provider)
        {
            if (arg is TimeSpan && (format == null || format.Length == 0 || format == "G"))
            {
                return PrettyTimeSpanConverter.PrettyTimeSpan((TimeSpan)arg, _provider as CultureInfo);
            }
            IFormattable formattable = arg as IFormattable;
            if (formattable != null)
            {
                return formattable.ToString(format, BaseProvider);
            }
            return (arg != null) ? arg.ToString() : string.Empty;
        }
    }
}
