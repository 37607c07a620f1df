/*
 * Keeps a cache of calendar years, filled from the calendar table, and saves one year back in a
 * single transaction. GetYears reloads the cache. GetYear returns a cached year, or builds,
 * defaults and caches a new one. SetYear writes YearVar and puts it in the cache. A year built by
 * GetYear is not stored in the database until it is assigned to YearVar and saved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Allabex.Core.Data;
using Allabex.Core.DomainObjects;
using Allabex.Core.Multithreading;

namespace Allabex.Core.DomainControllers.UI
{
    /// <summary>
    /// Производственный календарь (таблица calendar). Годы, которых нет в базе данных,
    /// строятся по умолчанию: суббота и воскресенье - нерабочие дни.
    /// </summary>
    [Serializable]
    public class CalendarController
    {
        /// <summary>
        /// Keyed by the calendar year number.
        /// </summary>
        private readonly Dictionary<int, Year> m_years = new Dictionary<int, Year>();

        /// <summary>
        /// Год, который сохранит SetYear
        /// </summary>
        public Year YearVar { get; set; }

        /// <summary>
        /// Загружает из базы данных все сохраненные годы.
        /// </summary>
        public void GetYears(IBackgroundHandler bghandler)
        {
            // The cache is cleared first, so years removed from the database do not remain. Days
            // missing from the table keep whatever state Year starts with, not the weekend
            // defaults.
            m_years.Clear();
            foreach (DataRow row in DataAccess.Fill("SELECT day, day_type FROM calendar ORDER BY day").Rows)
            {
                var day = (DateTime)row["day"];
                Year year;
                if (!m_years.TryGetValue(day.Year, out year))
                {
                    m_years.Add(day.Year, year = new Year(day.Year));
                }
                year[day.Month, day.Day] = (Year.DayType)Convert.ToInt32(row["day_type"]);
            }
        }

        /// <summary>
        /// Год календаря; год, которого нет в базе данных, - по умолчанию.
        /// </summary>
        public Year GetYear(int number)
        {
            Year year;
            // Default years are cached, so later changes to the returned object stay in memory
            // between calls.
            if (!m_years.TryGetValue(number, out year))
            {
                year = new Year(number);
                SetDefaultDays(year);
                m_years.Add(number, year);
            }
            return year;
        }

        /// <summary>
        /// Сохраняет год YearVar в базе данных.
        /// </summary>
        public void SetYear(IBackgroundHandler bghandler)
        {
            if (YearVar == null)
            {
                throw new InvalidOperationException("Не задан год календаря (YearVar)");
            }
            var days = new List<DateTime>();
            var types = new List<int>();
            // Walks every day of the year, 365 or 366 of them, building parallel lists of dates
            // and type codes.
            for (var day = new DateTime(YearVar.Number, 1, 1); day.Year == YearVar.Number; day = day.AddDays(1))
            {
                days.Add(day);
                types.Add((int)YearVar[day.Month, day.Day]);
            }
            // The delete and the insert share one transaction. A failure before Commit leaves the
            // stored year as it was, because disposing an uncommitted transaction rolls it back.
            using (var connection = DataAccess.Open())
            using (var transaction = connection.BeginTransaction())
            {
                using (var command = new Npgsql.NpgsqlCommand("DELETE FROM calendar WHERE day BETWEEN @first AND @last", connection, transaction))
                {
                    command.Parameters.Add(DataAccess.Param("first", days[0]));
                    command.Parameters.Add(DataAccess.Param("last", days[days.Count - 1]));
                    command.ExecuteNonQuery();
                }
                // unnest over two arrays of equal length pairs them element by element, inserting
                // one row per day. The date array is typed explicitly as a date array.
                using (var command = new Npgsql.NpgsqlCommand("INSERT INTO calendar (day, day_type) SELECT unnest(@days), unnest(@types)", connection, transaction))
                {
                    command.Parameters.Add(new Npgsql.NpgsqlParameter("days", NpgsqlTypes.NpgsqlDbType.Array | NpgsqlTypes.NpgsqlDbType.Date) { Value = days.ToArray() });
                    command.Parameters.Add(DataAccess.Param("types", types.ToArray()));
                    command.ExecuteNonQuery();
                }
                transaction.Commit();
            }
            // The cache is updated only after the commit has succeeded.
            m_years[YearVar.Number] = YearVar;
        }

        /// <summary>
        /// Типы дней по умолчанию: суббота и воскресенье - нерабочие, остальные - рабочие.
        /// </summary>
        public static void SetDefaultDays(Year year)
        {
            // Only weekends are marked non-working; every other day, holidays included, becomes a
            // working day.
            for (var day = new DateTime(year.Number, 1, 1); day.Year == year.Number; day = day.AddDays(1))
            {
                year[day.Month, day.Day] = day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday
                                               ? Year.DayType.NotWorkingDay
                                               : Year.DayType.WorkingDay;
            }
        }
    }
}
