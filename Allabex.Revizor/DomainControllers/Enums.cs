/*
 * Two enums whose values are stored as integers. RevizStatus mirrors the STATUS field, and each
 * member carries a display text plus named background and text colors for rows of the list.
 * CalcType is stored in one byte and gives the value type of a computed indicator or property,
 * with a display text.
 */
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Статус ревизии (поле STATUS); цвета - для строк списка ревизий
    /// </summary>
    public enum RevizStatus
    {
        /// <summary>
        /// The number in EnumValueText repeats the member's own value, and the colors are names of
        /// standard colors.
        /// </summary>
        [EnumValueText(0, "В работе")]
        [VisibleBackgroundColor("White"), VisibleTextColor("Black")]
        Process = 0,
        [EnumValueText(1, "Активна")]
        [VisibleBackgroundColor("LightYellow"), VisibleTextColor("Black")]
        Active = 1,
        [EnumValueText(2, "Отложена")]
        [VisibleBackgroundColor("LightGray"), VisibleTextColor("DimGray")]
        Delayed = 2,
        [EnumValueText(3, "Проведена")]
        [VisibleBackgroundColor("LightGreen"), VisibleTextColor("Black")]
        Done = 3,
        [EnumValueText(4, "Завершена")]
        [VisibleBackgroundColor("PaleGreen"), VisibleTextColor("DarkGreen")]
        Completed = 4,
        [EnumValueText(5, "Дополнительные документы")]
        [VisibleBackgroundColor("LightBlue"), VisibleTextColor("Black")]
        AdditionalDoc = 5,
        [EnumValueText(6, "Ошибка")]
        [VisibleBackgroundColor("MistyRose"), VisibleTextColor("DarkRed")]
        Mistake = 6,
        [EnumValueText(7, "Утверждена")]
        [VisibleBackgroundColor("Honeydew"), VisibleTextColor("DarkBlue")]
        Approved = 7
    }

    /// <summary>
    /// Тип значения расчетного показателя или свойства (поле TYPE)
    /// </summary>
    public enum CalcType : byte
    {
        [EnumValueText(0, "Логический")]
        Boolean = 0,
        [EnumValueText(1, "Целый")]
        Integer = 1,
        [EnumValueText(2, "Денежный")]
        Decimal = 2,
        [EnumValueText(3, "Вещественный")]
        Real = 3,
        [EnumValueText(4, "Строка")]
        Char = 4,
        [EnumValueText(5, "Дата")]
        DateTime = 5,
        [EnumValueText(6, "Флаг")]
        Flag = 6,
        [EnumValueText(7, "Справочник")]
        Dictionary = 7,
        [EnumValueText(8, "Список")]
        List = 8,
        /// <summary>Другое имя Boolean</summary>
        Bool = Boolean,
        /// <summary>Другое имя Real</summary>
        Dobule = Real
    }
}
