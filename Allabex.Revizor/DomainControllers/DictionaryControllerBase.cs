namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Коды справочников, которые открывает вкладка подготовки ревизии
    /// </summary>
    public static class DictionaryControllerBase
    {
        public const string DICTIONARY_SPERSON = "DICTIONARY_SPERSON";
        public const string DICTIONARY_SRPROG = "DICTIONARY_SRPROG";
        public const string DICTIONARY_SRTEMA = "DICTIONARY_SRTEMA";
    }
}
