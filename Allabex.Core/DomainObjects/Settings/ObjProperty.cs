using System;

namespace Allabex.Core.DomainObjects.Settings
{
    /// <summary>
    /// Свойство объекта (таблицы obj_properties и obj_property_values).
    /// </summary>
    [Serializable]
    public class ObjProperty
    {
        /// <summary>Код объекта</summary>
        public string ObjCode { get; set; }
        /// <summary>Код свойства</summary>
        public string Code { get; set; }
        public string Category { get; set; }
        public string Name { get; set; }
        /// <summary>Тип данных: STRING, INT, BIT, DATETIME, CASE, COMBO, MCASE, REFER...</summary>
        public string DataType { get; set; }
        /// <summary>Конвертер типа редактора свойства</summary>
        public string TypeName { get; set; }
        /// <summary>Хранимое значение</summary>
        public string Value { get; set; }
        /// <summary>Варианты значения (BIT, CASE, COMBO, MCASE) или выбранное значение</summary>
        public object ExtValue { get; set; }
        /// <summary>Значение изменено и не сохранено</summary>
        public bool Changed { get; set; }
    }
}
