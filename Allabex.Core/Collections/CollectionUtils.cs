using System.Collections.Generic;

namespace Allabex.Core.Collections
{
    /// <summary>
    /// Действия над коллекциями.
    /// </summary>
    public static class CollectionUtils
    {
        /// <summary>
        /// Новый список с теми же элементами (изменение копии не меняет исходный список).
        /// </summary>
        public static List<T> Copy<T>(IEnumerable<T> source)
        {
            return source == null ? new List<T>() : new List<T>(source);
        }
    }
}
