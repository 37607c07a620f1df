using System;
using System.Data;

namespace Allabex.Revizor.Misc
{
    /// <summary>
    /// Выбор из справочника связанных записей: строки таблицы Table, у которых поле MainColumn равно MainLink
    /// </summary>
    [Serializable]
    public class PropSelectForDictionary
    {
        public DataTable Table { get; set; }

        public string MainColumn { get; set; }

        public int MainLink { get; set; }
    }
}
