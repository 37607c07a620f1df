using System.Data;
using System.Linq;
using Allabex.Core.Data;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Коды справочников, которые открывает общая вкладка ревизии
    /// </summary>
    public static class RevizorDictionaryCodes
    {
        public const string SORG = "DICTIONARY_SORG";
        public const string SPERSON = "DICTIONARY_SPERSON";
        public const string SRNORM = "DICTIONARY_SRNORM";
    }

    /// <summary>
    /// Условия отбора записей справочников (выражения отбора списка, ListController.Where)
    /// </summary>
    public static class RevizorDictionaryConditions
    {
        /// <summary>
        /// Ревизующие организации (тип организации "Ревизующая организация")
        /// </summary>
        public static string ORG_REVIZ
        {
            get
            {
                var links = DataAccess.Fill("SELECT s_org FROM t_stypeorg_sorg WHERE s_typeorg = @type ORDER BY s_org",
                                            DataAccess.Param("type", (int)TypeOrg.Revizor))
                    .Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToList();
                return string.Format("LINK IN ({0})", links.Count > 0 ? string.Join(",", links) : "-1");
            }
        }
    }

    /// <summary>
    /// Имена подчиненных таблиц редактируемой ревизии
    /// </summary>
    public static class UpdControllerBase
    {
        /// <summary>
        /// Вопросы программы ревизии
        /// </summary>
        public const string T_REVIZ_SRPROG = "T_REVIZ_SRPROG";
    }
}
