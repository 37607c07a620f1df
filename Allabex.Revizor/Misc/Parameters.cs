using System;
using System.Collections.Generic;

namespace Allabex.Revizor.Misc
{
    /// <summary>
    /// Именованный параметр (имя вида "@nPlan") и его значение.
    /// </summary>
    public class Parameter
    {
        public Parameter(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Имя параметра
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Значение параметра
        /// </summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// Набор именованных параметров (параметры отчета, входные данные автоплана).
    /// </summary>
    public class Parameters
    {
        private readonly List<Parameter> m_items = new List<Parameter>();

        /// <summary>
        /// Добавляет параметр с заданным именем
        /// </summary>
        public Parameter Add(string name)
        {
            var parameter = new Parameter(name);
            m_items.Add(parameter);
            return parameter;
        }

        /// <summary>
        /// Параметр по имени без учета регистра; null, если его нет
        /// </summary>
        public Parameter GetParameterByName(string name)
        {
            return m_items.Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
