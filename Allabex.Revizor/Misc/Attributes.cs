/*
 * Lets enum members carry a background colour, a text colour, or a stored value with its display
 * text as attributes, and lets callers read them back by reflection. The colour lookups take the
 * enum type and a member name, and they never return null: a member without the attribute, or a
 * name that is no field of the type, gets a fresh attribute built from the name "Empty". The
 * value-and-text lookup takes a FieldInfo and returns null when nothing is found.
 */
using System;
using System.Drawing;
using System.Reflection;

namespace Allabex.Revizor.Misc
{
    /// <summary>
    /// Цвет, которым отображается значение перечисления (фон или текст строки)
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public abstract class VisibleColorAttribute : Attribute
    {
        protected VisibleColorAttribute(string colorName)
        {
            // Color.FromName does not throw for a name it does not know; it gives a Color with an
            // ARGB value of 0, so a misspelled colour name fails silently.
            Color = Color.FromName(colorName);
        }

        public Color Color { get; private set; }
    }

    /// <summary>
    /// Цвет фона строки со значением перечисления
    /// </summary>
    public sealed class VisibleBackgroundColorAttribute : VisibleColorAttribute
    {
        public VisibleBackgroundColorAttribute(string colorName) : base(colorName) { }
    }

    /// <summary>
    /// Цвет текста строки со значением перечисления
    /// </summary>
    public sealed class VisibleTextColorAttribute : VisibleColorAttribute
    {
        public VisibleTextColorAttribute(string colorName) : base(colorName) { }
    }

    /// <summary>
    /// Значение и видимый текст элемента перечисления (для списков выбора)
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class EnumValueTextAttribute : Attribute
    {
        public EnumValueTextAttribute(object value, string visibleText)
        {
            Value = value;
            VisibleText = visibleText;
        }

        public object Value { get; private set; }

        public string VisibleText { get; private set; }
    }

    /// <summary>
    /// Чтение атрибутов элементов перечислений
    /// </summary>
    public static partial class Attributes
    {
        public static VisibleColorAttribute GetVisibleBackgroundColorAttribute(Type enumType, string name)
        {
            // GetField matches only public fields by exact, case-sensitive name. A miss gives
            // null, which Get passes through as null, and the ?? fallback then supplies the
            // "Empty" attribute.
            return Get<VisibleBackgroundColorAttribute>(enumType.GetField(name)) ?? new VisibleBackgroundColorAttribute("Empty");
        }

        public static VisibleColorAttribute GetVisibleTextColorAttribute(Type enumType, string name)
        {
            return Get<VisibleTextColorAttribute>(enumType.GetField(name)) ?? new VisibleTextColorAttribute("Empty");
        }

        public static EnumValueTextAttribute GetEnumValueTextAttribute(FieldInfo fieldInfo)
        {
            // Unlike the colour lookups, this has no fallback: it returns null when fieldInfo is
            // null or the field has no EnumValueTextAttribute, so callers must check.
            return Get<EnumValueTextAttribute>(fieldInfo);
        }

        private static T Get<T>(FieldInfo fieldInfo) where T : Attribute
        {
            // The background and text attributes are distinct types, so one field can carry one of
            // each. Each lookup asks for the exact sealed type and finds at most one.
            return fieldInfo == null ? null : (T)Attribute.GetCustomAttribute(fieldInfo, typeof(T));
        }
    }
}
