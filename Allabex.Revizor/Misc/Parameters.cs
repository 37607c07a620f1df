using System;
using System.Collections;
using System.Collections.Generic;
using Allabex.Revizor.DomainControllers;

namespace Allabex.Revizor.Misc
{
    /// <summary>
    /// Именованный параметр (имя вида "@nPlan") и его значение.
    /// </summary>
    [Serializable]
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

        /// <summary>
        /// Условие сравнения значения (параметры фильтра)
        /// </summary>
        public Conditions Condition { get; set; }

        /// <summary>
        /// Заголовок параметра на форме
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Поле списка, к которому применяется параметр фильтра
        /// </summary>
        public string Field { get; set; }

        /// <summary>
        /// Дополнительное условие отбора ({0} - значение параметра)
        /// </summary>
        public string ExtWhere { get; set; }

        /// <summary>
        /// Текст значения
        /// </summary>
        public string Text { get; set; }
    }

    /// <summary>
    /// Набор именованных параметров (параметры отчета, входные данные автоплана, фильтр списка).
    /// </summary>
    [Serializable]
    public class Parameters : IEnumerable<Parameter>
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

        /// <summary>
        /// Параметр по имени (GetParameterByName)
        /// </summary>
        public Parameter this[string name]
        {
            get { return GetParameterByName(name); }
        }

        /// <summary>
        /// Ни у одного параметра нет значения
        /// </summary>
        public bool Empty()
        {
            return m_items.TrueForAll(p => DataUtils.IsEmptyValue(p.Value));
        }

        public IEnumerator<Parameter> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
