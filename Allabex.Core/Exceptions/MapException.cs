/*
 * Signals a failed map load; its only constructor takes just a message.
 */
using System;

namespace Allabex.Core.Exceptions
{
    /// <summary>
    /// Ошибка загрузки карты.
    /// </summary>
    [Serializable]
    public class MapException : Exception
    {
        public MapException(string message)
            : base(message)
        {
        }
    }
}
