/*
 * Small helpers for database null checks and for pairing a count with a word in the matching
 * numeric form.
 */
using System;

namespace Allabex.Core.Utils
{
    /// <summary>
    /// Общие функции.
    /// </summary>
    public static class Utils
    {
        public static bool IsNullOrDBNull(object value)
        {
            return value == null || value == DBNull.Value;
        }

        public static bool IsNullOrDBNullOrEmpty(object value)
        {
            // Empty means the value's ToString is empty, so an empty string counts but whitespace
            // does not.
            return IsNullOrDBNull(value) || value.ToString().Length == 0;
        }

        /// <summary>
        /// Число со словом в нужном падеже: 1 символ, 2 символа, 5 символов.
        /// </summary>
        public static string GetNumber(string word, int number)
        {
            // Only the last two digits matter: 21 and 101 take no ending, 22 takes "а", and 12 to
            // 14 and 25 take "ов". Math.Abs throws OverflowException for int.MinValue.
            var n = Math.Abs(number) % 100;
            string ending;
            if (n % 10 == 1 && n != 11)
            {
                ending = string.Empty;
            }
            else if (n % 10 >= 2 && n % 10 <= 4 && (n < 12 || n > 14))
            {
                ending = "а";
            }
            else
            {
                ending = "ов";
            }
            return string.Format("{0} {1}{2}", number, word, ending);
        }
    }
}
