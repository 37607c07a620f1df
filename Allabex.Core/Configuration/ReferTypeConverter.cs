using System.ComponentModel;

namespace Allabex.Core.Configuration
{
    /// <summary>
    /// Преобразователь типа свойств-ссылок (REFER, SINGLE_REFER, FMT_PRIM, OPERATION) в настройках
    /// объектов: значение свойства редактируется как строка.
    /// </summary>
    public class ReferTypeConverter : StringConverter
    {
    }
}
