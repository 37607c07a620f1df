using System;
using System.Globalization;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Значения реквизитов (DOCPROP.VAL): из вида на экране в вид хранения
    /// </summary>
    public static partial class SettingsManager
    {
        /// <summary>
        /// Значение value, введенное на экране (русские разделители, дд.мм.гггг), в вид хранения
        /// реквизита типа type: числа и даты - в инвариантной записи, флаг - 1/0, прочее - как есть
        /// </summary>
        public static string DisplayValToDB(string value, CalcType type)
        {
            var culture = CultureInfo.GetCultureInfo("ru-RU");
            var text = value.Trim();
            if (text.Length == 0)
            {
                return text;
            }
            switch (type)
            {
                case CalcType.Integer:
                case CalcType.Decimal:
                case CalcType.Real:
                    // Group spaces and either decimal separator are accepted.
                    var number = decimal.Parse(text.Replace(" ", string.Empty).Replace('\u00a0'.ToString(), string.Empty).Replace('.', ','),
                                               NumberStyles.Number, culture);
                    return (type == CalcType.Integer ? decimal.Truncate(number) : number).ToString(CultureInfo.InvariantCulture);
                case CalcType.DateTime:
                    return DateTime.Parse(text, culture).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                case CalcType.Boolean:
                case CalcType.Flag:
                    bool flag;
                    return (bool.TryParse(text, out flag) ? flag : text == "1" || text.Equals("Да", StringComparison.OrdinalIgnoreCase)) ? "1" : "0";
                default:
                    return value;
            }
        }
    }
}
