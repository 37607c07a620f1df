using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Allabex.Core.Data;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Core.Personalization;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Общая основа контроллеров данных Ревизора: список (Data), редактируемый набор (DSEdit)
    /// и его текущая строка (Row), сообщение об ошибке; права доступа к объектам.
    /// </summary>
    [Serializable]
    public partial class RevizorDataController : IDisposable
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
        /// Данные списка
        /// </summary>
        public DataTable Data { get; protected internal set; }

        /// <summary>
        /// Данные списка (другое имя)
        /// </summary>
        public DataTable Table
        {
            get { return Data; }
        }

        /// <summary>
        /// Редактируемый набор данных
        /// </summary>
        public DataSet DSEdit { get; protected set; }

        /// <summary>
        /// Редактируемая строка
        /// </summary>
        public DataRow Row { get; protected set; }

        /// <summary>
        /// Текст последней ошибки (отказ в сохранении, ошибки проверки)
        /// </summary>
        public string ErrorMessage { get; protected set; }

        /// <summary>
        /// Код объекта контроллера
        /// </summary>
        public string Code { get; protected set; }

        /// <summary>
        /// Читает данные списка
        /// </summary>
        public virtual void GetData()
        {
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

        /// <summary>
        /// Читает сохраненные значения фильтра списка (профиль пользователя); null - нет
        /// </summary>
        protected string[] LoadFilter(string user)
        {
            if (string.IsNullOrEmpty(user))
            {
                return null;
            }
            return new Profile<string[]>(user).Get("FILTER_" + Code);
        }

        /// <summary>
        /// Сохраняет значения фильтра списка в профиле пользователя
        /// </summary>
        protected void SaveFilter(string user, params string[] values)
        {
            if (!string.IsNullOrEmpty(user))
            {
                new Profile<string[]>(user).Add("FILTER_" + Code, values);
            }
        }

        protected static string FromDate(DateTime value)
        {
            return value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        protected static DateTime ToDate(string[] values, int index, DateTime defaultValue)
        {
            DateTime result;
            return values != null && values.Length > index &&
                   DateTime.TryParseExact(values[index], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out result)
                       ? result : defaultValue;
        }

        protected static string FromLinks(List<int> links)
        {
            return links == null ? null : string.Join(",", links);
        }

        protected static List<int> ToLinks(string[] values, int index)
        {
            if (values == null || values.Length <= index || values[index] == null)
            {
                return null;
            }
            var result = new List<int>();
            foreach (var item in values[index].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                result.Add(int.Parse(item, CultureInfo.InvariantCulture));
            }
            return result;
        }

        /// <summary>
        /// Массив ключей для параметра запроса (null, если ограничения нет)
        /// </summary>
        protected static int[] LinksArg(List<int> links)
        {
            return links == null || links.Count == 0 ? null : links.ToArray();
        }

        public virtual void Dispose()
        {
        }
    }
}
