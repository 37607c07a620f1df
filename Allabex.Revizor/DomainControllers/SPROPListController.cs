using System;
using System.Collections.Generic;
using Allabex.Core.Data;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Список свойств документов (DICTIONARY_SPROP)
    /// </summary>
    public class SPROPListController : DictionaryListController
    {
        public SPROPListController()
            : base("DICTIONARY_SPROP")
        {
        }

        /// <summary>
        /// Тип значения свойства с кодом link (таблица s_prop); null, если свойства нет
        /// </summary>
        public static PropType GetPropType(object link)
        {
            if (link == null || link == DBNull.Value)
                return null;
            var table = DataAccess.Fill("SELECT type, dict_code, list FROM s_prop WHERE link = @link", DataAccess.Param("link", Convert.ToInt32(link)));
            if (table.Rows.Count == 0)
                return null;
            var row = table.Rows[0];
            var propType = new PropType((CalcType)Convert.ToByte(row["type"]), row.IsNull("dict_code") ? null : row["dict_code"].ToString());
            if (!row.IsNull("list"))
            {
                var values = row["list"].ToString().Split(';');
                for (var i = 0; i < values.Length; i++)
                    propType.List.Add(i, values[i]);
            }
            return propType;
        }
    }

    /// <summary>
    /// Тип значения свойства: вид значения и код справочника для свойства типа "Справочник"
    /// </summary>
    [Serializable]
    public class PropType
    {
        public PropType(CalcType calcType, string dictCode)
        {
            CalcType = calcType;
            DictCode = dictCode;
        }

        public CalcType CalcType { get; private set; }

        public string DictCode { get; private set; }

        /// <summary>
        /// Значения свойства типа "Список": номер - текст
        /// </summary>
        public Dictionary<int, string> List { get; } = new Dictionary<int, string>();
    }
}
