using System;
using System.Collections.Generic;

namespace Allabex.Core.DomainObjects.Settings
{
    /// <summary>
    /// Варианты значения свойства CASE/COMBO: тексты вариантов и их коды ("код=текст;код=текст").
    /// </summary>
    [Serializable]
    public class CaseList : List<string>
    {
        private readonly List<string> m_codes = new List<string>();

        public CaseList(string choices)
        {
            foreach (var choice in (choices ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var pair = choice.Split(new[] { '=' }, 2);
                m_codes.Add(pair[0].Trim());
                Add(pair.Length > 1 ? pair[1].Trim() : pair[0].Trim());
            }
        }

        /// <summary>
        /// Текст варианта по коду; null, если такого нет.
        /// </summary>
        public string GetText(string code)
        {
            var index = m_codes.IndexOf(code);
            return index >= 0 ? this[index] : null;
        }

        /// <summary>
        /// Хранимое значение (код) выбранного варианта.
        /// </summary>
        public string BuildListValue(string text)
        {
            var index = IndexOf(text);
            if (index < 0)
            {
                throw new ArgumentException(string.Format("Нет варианта \"{0}\"", text), "text");
            }
            return m_codes[index];
        }
    }
}
