using System.Collections.Generic;
using System.Data;
using System.Linq;
using Allabex.Core.Data;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Справочник на общей вкладке ревизии: доступ к нему и свойства, которые его записи получают
    /// по умолчанию (таблица sprop_default).
    /// </summary>
    public partial class DictionaryUpdController
    {
        /// <summary>
        /// У пользователя есть доступ к справочнику
        /// </summary>
        public bool IsAccessible
        {
            get { return GetAccess(Code) != ObjAccessMask.None; }
        }

        /// <summary>
        /// Свойства (коды S_PROP), которые записи справочника получают по умолчанию
        /// </summary>
        public List<int> DefaultProps
        {
            get
            {
                return DataAccess.Fill("SELECT s_prop FROM sprop_default WHERE dict_code = @code ORDER BY s_prop", DataAccess.Param("code", Code))
                    .Rows.Cast<DataRow>().Select(r => (int)r[0]).ToList();
            }
        }
    }

    public partial class SPROPUpdController
    {
        private static readonly SPROPUpdController m_instance = new SPROPUpdController();

        /// <summary>
        /// Контроллер для запросов, не связанных с редактированием
        /// </summary>
        public static SPROPUpdController Instance
        {
            get { return m_instance; }
        }
    }

    public partial class SPERSONUpdController
    {
        private static readonly SPERSONUpdController m_instance = new SPERSONUpdController();

        /// <summary>
        /// Контроллер для запросов, не связанных с редактированием
        /// </summary>
        public static SPERSONUpdController Instance
        {
            get { return m_instance; }
        }
    }

    /// <summary>
    /// Запись типа организации; объекты ревизии, которые не предлагаются
    /// </summary>
    public class STYPEORGUpdController : DictionaryUpdController
    {
        public STYPEORGUpdController()
            : base("DICTIONARY_STYPEORG")
        {
        }

        /// <summary>
        /// Объекты ревизии (RevizObjType), кроме организации, для которых в справочнике типов
        /// организаций нет типа с тем же наименованием
        /// </summary>
        public static List<RevizObjType> GetExclude()
        {
            var names = DataAccess.Fill("SELECT lower(name) FROM s_typeorg").Rows.Cast<DataRow>().Select(r => r[0] as string).ToList();
            return EnumManager.GetEnumList(typeof(RevizObjType))
                .Where(p => p.Key != (int)RevizObjType.ROT_Company && !names.Contains(p.Value.ToLowerInvariant()))
                .Select(p => (RevizObjType)p.Key).ToList();
        }
    }
}
