using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Allabex.Revizor.Misc
{
    /// <summary>
    /// Списки значений перечислений для выпадающих списков и разбор строк в значения
    /// </summary>
    public static partial class EnumManager
    {
        /// <summary>
        /// Значения перечисления и их видимый текст (EnumValueTextAttribute, иначе имя);
        /// null, если тип не перечисление
        /// </summary>
        public static Dictionary<int, string> GetEnumList(Type type)
        {
            return GetEnumList(type, null);
        }

        /// <summary>
        /// Значения перечисления без исключенных (exclude - значения перечисления или их числа)
        /// </summary>
        public static Dictionary<int, string> GetEnumList(Type type, IEnumerable exclude)
        {
            if (type == null || !type.IsEnum)
            {
                return null;
            }
            var excluded = new List<int>();
            if (exclude != null)
            {
                foreach (var value in exclude)
                {
                    excluded.Add(Convert.ToInt32(value));
                }
            }
            var result = new Dictionary<int, string>();
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                int key = Convert.ToInt32(field.GetValue(null));
                if (excluded.Contains(key) || result.ContainsKey(key))
                {
                    continue;
                }
                var text = Attributes.GetEnumValueTextAttribute(field);
                result.Add(key, text != null ? text.VisibleText : field.Name);
            }
            return result;
        }

        /// <summary>
        /// Значение перечисления по имени (без учета регистра)
        /// </summary>
        public static T StringToEnum<T>(string value) where T : struct
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }
}
