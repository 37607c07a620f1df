/*
 * Provides two shared NumberFormatInfo objects for the ru-RU culture. Each is built once in a
 * static constructor and handed out through GetFormat. NumberFormat removes digit grouping, so
 * 1234567.5 with "N2" prints as "1234567,50". CurrencyFormat takes its decimals, separator and
 * symbol from application settings.
 */
using System;

namespace Allabex.Revizor.Web.UI.Styles
{
    public static class NumberFormat
    {
        static System.Globalization.NumberFormatInfo m_numfrm;
        static NumberFormat()
        {
            // CreateSpecificCulture gives a writable culture, so its NumberFormat can be changed
            // in place.
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CreateSpecificCulture("ru-RU");

            m_numfrm = culture.NumberFormat;
            // Currency values are printed with no decimal places here.
            m_numfrm.CurrencyDecimalDigits = 0;
            m_numfrm.CurrencyDecimalSeparator = " ";
            m_numfrm.CurrencyGroupSeparator = string.Empty;
            m_numfrm.NumberGroupSeparator = string.Empty;
        }
        public static System.Globalization.NumberFormatInfo GetFormat { get { return m_numfrm; } }
    }

    public static class CurrencyFormat
    {
        static System.Globalization.NumberFormatInfo numfrm;
        /// <summary>
        /// A writable copy of the ru-RU number format (GetCultureInfo gives a read-only one) with the
        /// application's decimals and symbols.
        /// </summary>
        static CurrencyFormat()
        {
            System.Globalization.CultureInfo culture = 
                System.Globalization.CultureInfo.GetCultureInfo("ru-RU");

            numfrm = (System.Globalization.NumberFormatInfo)culture.NumberFormat.Clone();
            // Reading the decimals setting can throw.
            try
            {
                numfrm.CurrencyDecimalDigits = DomainControllers.SettingsManager.Decimals;
                numfrm.CurrencyDecimalSeparator = Misc.SumManager.CurrencyDecimalSeparator;
                numfrm.CurrencyGroupSeparator = " ";
                numfrm.CurrencySymbol = Misc.SumManager.CurrencySymbol;                
            }
            catch (Exception ex)
            {
                // After logging, the separator, group separator and symbol are still set. The
                // decimal count keeps the culture's own value, which the log line reports.
                Core.Logging.Loggers.Main.ErrorFormat("Стоит {0} SettingsManager.Decimals {1}", numfrm.CurrencyDecimalDigits, ex);
                numfrm.CurrencyDecimalSeparator = Misc.SumManager.CurrencyDecimalSeparator;
                numfrm.CurrencyGroupSeparator = " ";
                numfrm.CurrencySymbol = Misc.SumManager.CurrencySymbol;
            }
        }

        /// <summary>
        /// Every caller gets the same instance built once in the static constructor.
        /// </summary>
        public static System.Globalization.NumberFormatInfo GetFormat { get { return numfrm; } }
    }
}
