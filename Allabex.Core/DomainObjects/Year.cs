/*
 * Stores a day type for every date of one year, checked against the real calendar of that year on
 * each read and write.
 */
using System;

namespace Allabex.Core.DomainObjects
{
    /// <summary>
    /// Производственный календарь года: тип каждого дня.
    /// </summary>
    [Serializable]
    public class Year
    {
        /// <summary>
        /// Тип дня.
        /// </summary>
        public enum DayType
        {
            WorkingDay = 0,
            NotWorkingDay = 1,
            Holiday = 2
        }

        /// <summary>
        /// Sized 13 by 32 so that month and day index it directly from 1; row 0 and column 0 are
        /// unused. Unset days read as WorkingDay, the enum's zero value.
        /// </summary>
        private readonly DayType[,] m_days = new DayType[13, 32];

        public Year(int number)
        {
            Number = number;
        }

        /// <summary>Год</summary>
        public int Number { get; private set; }

        /// <summary>
        /// Тип дня месяца (месяц 1-12, день 1-31).
        /// </summary>
        public DayType this[int month, int day]
        {
            get
            {
                Check(month, day);
                return m_days[month, day];
            }
            set
            {
                Check(month, day);
                m_days[month, day] = value;
            }
        }

        private void Check(int month, int day)
        {
            // Month is checked first, so DaysInMonth only ever sees 1 to 12. Day 29 of month 2
            // passes only in a leap year.
            if (month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(Number, month))
            {
                throw new ArgumentOutOfRangeException("day", string.Format("Нет дня {0}.{1}.{2}", day, month, Number));
            }
        }
    }
}
