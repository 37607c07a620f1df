namespace Allabex.Core.WebViews.Utils
{
    /// <summary>
    /// Formatting of the keys the pages build ("GRID_{0}".FormatStr(key)).
    /// </summary>
    public static class StringExtensions
    {
        public static string FormatStr(this string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }
}
