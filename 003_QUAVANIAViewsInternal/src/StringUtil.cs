namespace QUAVANIA.Views.Internal
{
    using System;

    /// <summary>
    /// String helpers for the type converters.
    /// </summary>
    internal sealed class StringUtil
    {
        private StringUtil()
        {
        }

        /// <summary>
        /// Splits at the given separators and trims each part, so "10, 20 ,30" gives
        /// "10", "20" and "30".
        /// </summary>
        public static string[] Split(string value, char[] separators)
        {
            string[] parts = value.Split(separators);
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = parts[i].Trim();
            }
            return parts;
        }
    }
}
