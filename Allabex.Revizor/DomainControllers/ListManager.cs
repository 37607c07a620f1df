using System;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Создает контроллер списка по коду: для кода DICTIONARY_X - XListController, если он есть, иначе DictionaryListController.
    /// </summary>
    public static class ListManager
    {
        private const string DICTIONARY_PREFIX = "DICTIONARY_";

        public static ListController Create(string code)
        {
            var type = FindType(code, "ListController");
            return type != null ? (ListController)Activator.CreateInstance(type) : new DictionaryListController(code);
        }

        /// <summary>
        /// Тип контроллера справочника: Allabex.Revizor.DomainControllers.{X}{suffix} для кода DICTIONARY_X
        /// </summary>
        internal static Type FindType(string code, string suffix)
        {
            if (string.IsNullOrEmpty(code))
            {
                throw new ArgumentNullException("code", "Не задан код списка");
            }
            if (!code.StartsWith(DICTIONARY_PREFIX, StringComparison.Ordinal))
            {
                return null;
            }
            var name = typeof(ListManager).Namespace + "." + code.Substring(DICTIONARY_PREFIX.Length) + suffix;
            var type = typeof(ListManager).Assembly.GetType(name);
            return type != null && type.GetConstructor(Type.EmptyTypes) != null ? type : null;
        }
    }

    /// <summary>
    /// Создает контроллер записи по коду: для кода DICTIONARY_X - XUpdController, если он есть, иначе DictionaryUpdController.
    /// </summary>
    public static class UpdManager
    {
        /// <summary>
        /// Контроллер записи справочника, не связанный со списком
        /// </summary>
        public static UpdController Get(string code)
        {
            return Create(code);
        }

        internal static UpdController Create(string code)
        {
            var type = ListManager.FindType(code, "UpdController");
            return type != null ? (UpdController)Activator.CreateInstance(type) : new DictionaryUpdController(code);
        }
    }
}
