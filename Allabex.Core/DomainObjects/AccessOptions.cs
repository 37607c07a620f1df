using System;
using System.Collections.Generic;

namespace Allabex.Core.DomainObjects
{
    /// <summary>
    /// Варианты прав доступа к объекту, из которых составляется маска доступа.
    /// </summary>
    [Serializable]
    public class AccessOptions
    {
        private readonly List<Option> m_items = new List<Option>();

        /// <summary>Варианты</summary>
        public List<Option> Items
        {
            get { return m_items; }
        }

        /// <summary>Биты маски, которые хранятся инвертированными</summary>
        public int InvMask { get; set; }

        /// <summary>
        /// Вариант права: название и бит маски доступа.
        /// </summary>
        [Serializable]
        public class Option
        {
            public string Name { get; set; }
            public int Value { get; set; }
            /// <summary>Бит хранится инвертированным</summary>
            public bool Inv { get; set; }
        }
    }
}
