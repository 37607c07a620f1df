using System;
using System.Collections.Generic;

namespace Allabex.Core.Nodes
{
    /// <summary>
    /// Дерево элементов (корень без собственных данных).
    /// </summary>
    [Serializable]
    public class TreeStruct<T> : ITreeStruct<T>
    {
        private readonly List<T> m_items = new List<T>();

        public IList<T> Items
        {
            get { return m_items; }
        }
    }
}
