using System;
using System.Collections.Generic;
using Allabex.Core.DomainObjects.Settings;

namespace Allabex.Core.DomainObjects
{
    /// <summary>
    /// Свойства объекта; ключ - категория, имя и код свойства.
    /// </summary>
    [Serializable]
    public class PropertiesStructure
    {
        private readonly Dictionary<string, ObjProperty> m_items = new Dictionary<string, ObjProperty>();

        public Dictionary<string, ObjProperty> Items
        {
            get { return m_items; }
        }
    }
}
