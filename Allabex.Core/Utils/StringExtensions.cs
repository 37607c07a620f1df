namespace Allabex.Core.Utils
{
    /// <summary>
    /// Проверки строк в виде методов расширения.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Строка пуста или не задана (string.IsNullOrEmpty).
        /// </summary>
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
