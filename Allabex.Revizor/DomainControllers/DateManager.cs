/*
 * Date helpers for financing periods. They map a month to its three-month block, give the first
 * and last day of a block or month, and return a month name in the ru-RU culture. Arguments are
 * not checked here, and the DateTime constructor throws for months outside 1 to 12.
 */
using System;
using System.Globalization;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Кварталы и месяцы периодов финансирования
    /// </summary>
    public static class DateManager
    {
        /// <summary>
        /// Квартал (1-4) месяца (1-12)
        /// </summary>
        public static int GetKvartal(int month)
        {
            // Integer division groups the months in threes: 1-3 give 1, 4-6 give 2, and 11 gives
            // (10 / 3) + 1 = 4.
            return (month - 1) / 3 + 1;
        }

        public static DateTime GetKvartalFirstDay(int kvartal, int year)
        {
            // Block 3 starts in month (3 - 1) * 3 + 1 = 7, on day 1.
            return new DateTime(year, (kvartal - 1) * 3 + 1, 1);
        }

        public static DateTime GetKvartalLastDay(int kvartal, int year)
        {
            // A block's last month is kvartal * 3, so block 2 ends on the last day of month 6.
            return GetMonthLastDay(kvartal * 3, year);
        }

        public static DateTime GetMonthFirstDay(int month, int year)
        {
            return new DateTime(year, month, 1);
        }

        public static DateTime GetMonthLastDay(int month, int year)
        {
            // DaysInMonth takes the year into account, so month 2 ends on day 29 in leap years and
            // on day 28 otherwise.
            return new DateTime(year, month, DateTime.DaysInMonth(year, month));
        }

        /// <summary>
        /// Название месяца по-русски (именительный падеж)
        /// </summary>
        public static string GetMonthName(int month)
        {
            // The name comes from the ru-RU culture whatever the current thread culture is.
            return CultureInfo.GetCultureInfo("ru-RU").DateTimeFormat.GetMonthName(month);
        }
    }
}
