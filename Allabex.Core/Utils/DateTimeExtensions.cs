using System;
using System.Globalization;

namespace Allabex.Core.Utils
{
    /// <summary>
    /// Даты в виде, в котором они хранятся в базе данных (значения свойств объектов).
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Дата в формате базы данных: yyyy-MM-dd (так ее читает BaseObjSettingsViewUI).
        /// </summary>
        public static string ToDBFormatString(this DateTime date)
        {
            return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}
