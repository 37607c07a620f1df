namespace Allabex.Revizor.Misc
{
    /// <summary>
    /// How sums are written in the application (Russian notation, no currency sign).
    /// </summary>
    public static class SumManager
    {
        public const string CurrencyDecimalSeparator = ",";

        public const string CurrencyGroupSeparator = " ";

        public const string CurrencySymbol = "";
    }
}
