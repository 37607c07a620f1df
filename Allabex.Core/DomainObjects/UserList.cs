/*
 * Maps user numbers to names. Items exposes the dictionary itself for filling, and the read-only
 * indexer throws KeyNotFoundException for an unknown number.
 */
using System;
using System.Collections.Generic;

namespace Allabex.Core.DomainObjects
{
    /// <summary>
    /// Пользователи: номер - имя.
    /// </summary>
    [Serializable]
    public class UserList
    {
        private readonly Dictionary<int, string> m_items = new Dictionary<int, string>();

        public Dictionary<int, string> Items
        {
            get { return m_items; }
        }

        public string this[int id]
        {
            get { return m_items[id]; }
        }
    }
}
