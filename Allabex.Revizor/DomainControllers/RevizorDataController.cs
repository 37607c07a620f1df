using System;
using System.Data;
using Allabex.Core.Data;
using Allabex.Core.DomainObjects.Nodes;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Общая основа контроллеров данных Ревизора: первая таблица данных списка, права доступа к
    /// объектам, раскраска строк списка ревизий (данные - в RevizorDataController.Data.cs).
    /// </summary>
    [Serializable]
    public partial class RevizorDataController
    {
        /// <summary>
        /// Чем раскрашиваются строки списка ревизий
        /// </summary>
        [Flags]
        public enum RowColor
        {
            None = 0,
            Status = 1,
            Closed = 2,
            OverdueTasks = 4
        }

        /// <summary>
        /// Первая таблица данных списка
        /// </summary>
        public DataTable Table
        {
            get { return Data != null ? Data.DataSet.Tables[0] : null; }
        }

        /// <summary>
        /// Доступ текущего пользователя к объекту; объекта нет - нет доступа
        /// </summary>
        public static ObjAccessMask GetAccess(string code)
        {
            return GetAccess(code, false);
        }

        /// <summary>
        /// Доступ текущего пользователя к объекту; allowUndefined - полный доступ, если объекта нет
        /// </summary>
        public static ObjAccessMask GetAccess(string code, bool allowUndefined)
        {
            var settings = ConnectionSettings.Current;
            var value = DataAccess.ExecuteScalar(
                "SELECT COALESCE(ua.access, o.access_base) FROM objects o " +
                "LEFT JOIN user_access ua ON ua.link = o.link AND ua.login = @login WHERE o.code = @code LIMIT 1",
                DataAccess.Param("login", settings != null ? settings.UserName : null), DataAccess.Param("code", code));
            if (value == null)
            {
                return allowUndefined ? ObjAccessMask.All : ObjAccessMask.None;
            }
            return (ObjAccessMask)Convert.ToInt32(value);
        }
    }
}
