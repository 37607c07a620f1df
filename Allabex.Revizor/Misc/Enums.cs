using System;

namespace Allabex.Revizor.Misc
{
    /// <summary>
    /// Вид документа (флаги: фильтр видов в DocTypesControl)
    /// </summary>
    [Flags]
    public enum DocType
    {
        Undefined = 0,
        Internal = 1,
        Incoming = 2,
        Outgoing = 4,
        /// <summary>Входящий (краткое имя)</summary>
        In = Incoming,
        /// <summary>Исходящий (краткое имя)</summary>
        Out = Outgoing,
        /// <summary>Письмо-ответ на нарушения</summary>
        LetterResp = 8
    }

    /// <summary>
    /// Статус финансирования ущерба (All - фильтр списка без статуса)
    /// </summary>
    public enum FinancStatus
    {
        [EnumValueText(0, "Все")]
        All = 0,
        [EnumValueText(1, "Планируется")]
        Planned = 1,
        [EnumValueText(2, "Профинансировано")]
        Financed = 2,
        [EnumValueText(3, "Отклонено")]
        Rejected = 3
    }

    /// <summary>
    /// Тип объекта ревизии
    /// </summary>
    public enum RevizObjType
    {
        [EnumValueText(0, "Организация")]
        ROT_Company = 0,
        [EnumValueText(1, "Программа")]
        ROT_Program = 1,
        [EnumValueText(2, "Мероприятие")]
        ROT_Action = 2
    }

    /// <summary>
    /// Общие константы
    /// </summary>
    public static partial class Constants
    {
        /// <summary>Имя параметра строки запроса с ключом записи</summary>
        public const string LinkName = "LINK";

        /// <summary>Открытое начало периода</summary>
        public static readonly DateTime DateMin = new DateTime(1900, 1, 1);

        /// <summary>Открытый конец периода</summary>
        public static readonly DateTime DateMax = new DateTime(2099, 12, 31);
    }
}
