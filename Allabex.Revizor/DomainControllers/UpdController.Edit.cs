using System;
using System.Data;
using Allabex.Core.Data;
using Allabex.Core.DomainObjects.Nodes;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Вкладки и таблицы формы записи по правам доступа; запись справочника по умолчанию.
    /// </summary>
    public partial class UpdController
    {
        /// <summary>
        /// Запись справочника по умолчанию (свойство DEFAULT объекта справочника); 0 - нет
        /// </summary>
        public int Default
        {
            get
            {
                var value = DataAccess.ExecuteScalar(
                    "SELECT COALESCE(v.value, p.default_value) FROM obj_properties p " +
                    "LEFT JOIN obj_property_values v ON v.obj_code = p.obj_code AND v.prop_code = p.code AND v.user_id = 0 " +
                    "WHERE p.obj_code = @code AND p.code = 'DEFAULT'", DataAccess.Param("code", Code));
                int link;
                return value != null && int.TryParse(value.ToString(), out link) ? link : 0;
            }
        }

        /// <summary>
        /// Вкладка tab формы записи показывается: у пользователя есть доступ к объекту КОД_ВКЛАДКА
        /// (объекта нет - показывается)
        /// </summary>
        public bool IsTabVisible(string tab)
        {
            return GetAccess(string.Format("{0}_{1}", Code, tab), true) != ObjAccessMask.None;
        }

        /// <summary>
        /// Таблица table записи показывается: она есть в редактируемом наборе и у пользователя
        /// есть доступ к объекту КОД_ТАБЛИЦА (объекта нет - показывается)
        /// </summary>
        public bool IsGridVisible(string table)
        {
            return DSEdit != null && DSEdit.Tables.Contains(table) && IsTabVisible(table);
        }
    }
}
