using System;
using System.Collections.Generic;
using System.Linq;

namespace Allabex.Core.DomainObjects.Settings
{
    /// <summary>
    /// Варианты значения свойства MCASE (несколько вариантов сразу): тексты, коды и отметки.
    /// Хранимое значение - коды отмеченных вариантов через запятую.
    /// </summary>
    [Serializable]
    public class MCaseList : CaseList
    {
        private readonly List<string> m_checked;

        public MCaseList(string choices, string value)
            : base(choices)
        {
            m_checked = (value ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).ToList();
        }

        /// <summary>
        /// Отмечен ли вариант с данным текстом.
        /// </summary>
        public bool this[string text]
        {
            get { return IndexOf(text) >= 0 && m_checked.Contains(base.BuildListValue(text)); }
            set
            {
                var code = base.BuildListValue(text);
                m_checked.Remove(code);
                if (value)
                {
                    m_checked.Add(code);
                }
            }
        }

        /// <summary>
        /// Хранимое значение: коды отмеченных вариантов в порядке вариантов.
        /// </summary>
        public string BuildListValue()
        {
            return string.Join(",", this.Select(text => base.BuildListValue(text)).Where(code => m_checked.Contains(code)).ToArray());
        }
    }
}
