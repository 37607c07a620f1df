using System;
using System.Collections.Generic;

namespace Allabex.Core.DomainObjects
{
    /// <summary>
    /// Комплексы, доступные пользователю: имя комплекса - номер его бита в маске комплексов.
    /// </summary>
    [Serializable]
    public class Complex : Dictionary<string, int>
    {
        public Complex()
        {
        }

        protected Complex(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Выбранный комплекс (по умолчанию - первый из доступных)
        /// </summary>
        public string ComplexName { get; set; }
    }
}
