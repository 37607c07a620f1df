using System;
using System.Collections;
using System.Collections.Generic;
using Allabex.Revizor.DomainControllers;

namespace Allabex.Revizor.Misc
{
    /// <summary>
    /// Заголовок параметра формы
    /// </summary>
    [Serializable]
    public class Caption
    {
        public Caption(string text)
        {
            Text = text;
        }

        /// <summary>
        /// Текст заголовка
        /// </summary>
        public string Text { get; set; }

        public static implicit operator Caption(string text)
        {
            return new Caption(text);
        }
    }

    /// <summary>
    /// Описание элемента формы параметров (фильтра списка, параметров отчета).
    /// </summary>
    [Serializable]
    public class FormParameter
    {
        public FormParameter(string name, string controlType, Conditions[] allowedConditions, bool nextElementInNewLine,
                             KSBoolean allowResizeWidth, KSBoolean allowAutoLeft)
        {
            Name = name;
            ControlType = controlType;
            AllowedConditions = allowedConditions;
            NextElementInNewLine = nextElementInNewLine;
            AllowResizeWidth = allowResizeWidth;
            AllowAutoLeft = allowAutoLeft;
            Caption = new Caption(string.Empty);
            PropertyValues = new Dictionary<string, object>();
        }

        public string Name { get; set; }

        /// <summary>
        /// Тип элемента (EditBox, DateBox, NumericBox, CheckBox, ComboBox, Dictionary, DatePeriod, ...)
        /// </summary>
        public string ControlType { get; set; }

        /// <summary>
        /// Допустимые условия: null - без выбора условия, пустой массив - все условия
        /// </summary>
        public Conditions[] AllowedConditions { get; set; }

        public bool NextElementInNewLine { get; set; }

        public KSBoolean AllowResizeWidth { get; set; }

        public KSBoolean AllowAutoLeft { get; set; }

        public Caption Caption { get; set; }

        public string GroupName { get; set; }

        /// <summary>
        /// Другое имя параметра (под которым его значение сохранено в варианте)
        /// </summary>
        public string Suffix { get; set; }

        /// <summary>
        /// Значения свойств элемента
        /// </summary>
        public Dictionary<string, object> PropertyValues { get; set; }

        /// <summary>
        /// Поле списка, к которому применяется параметр
        /// </summary>
        public string Field { get; set; }

        public string ExtWhere { get; set; }

        [NonSerialized]
        private object m_conditionControl;

        [NonSerialized]
        private object m_parameterControl;

        /// <summary>
        /// Элемент выбора условия
        /// </summary>
        public object ConditionControl
        {
            get { return m_conditionControl; }
            set { m_conditionControl = value; }
        }

        /// <summary>
        /// Элемент ввода значения
        /// </summary>
        public object ParameterControl
        {
            get { return m_parameterControl; }
            set { m_parameterControl = value; }
        }
    }

    /// <summary>
    /// Набор элементов формы параметров
    /// </summary>
    [Serializable]
    public class FormParameters : IEnumerable<FormParameter>
    {
        private readonly List<FormParameter> m_items = new List<FormParameter>();

        public FormParameter Add(string name, string controlType, Conditions[] allowedConditions, bool nextElementInNewLine,
                                 KSBoolean allowResizeWidth, KSBoolean allowAutoLeft)
        {
            var parameter = new FormParameter(name, controlType, allowedConditions, nextElementInNewLine, allowResizeWidth, allowAutoLeft);
            m_items.Add(parameter);
            return parameter;
        }

        public FormParameter GetParameterByName(string name)
        {
            return m_items.Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public FormParameter this[int index]
        {
            get { return m_items[index]; }
        }

        public IEnumerator<FormParameter> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
