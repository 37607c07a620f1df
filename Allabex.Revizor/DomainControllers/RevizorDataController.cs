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
        /// Данные списка: прочитанные ранее или, если их нет, из базы данных
        /// </summary>
        public void Get()
        {
            if (Data == null)
            {
                GetData();
            }
        }

        /// <summary>
        /// Данные списка; refresh - прочитать заново
        /// </summary>
        public void GetData(bool refresh)
        {
            if (refresh || Data == null)
            {
                GetData();
            }
        }

        /// <summary>
        /// Открывает для редактирования запись link таблицы table (0 - новую, при same не 0 -
        /// копию записи same) с подчиненными таблицами children (ключ fk); Row - новая или
        /// найденная запись.
        /// </summary>
        protected bool OpenEdit(string table, int link, int same, string fk, params string[] children)
        {
            ErrorMessage = null;
            int source = link != 0 ? link : same;
            var data = new DataSet(table);
            var main = RevizorStore.Select(table, "link = @link", DataAccess.Param("link", source));
            data.Tables.Add(main);
            foreach (var name in children)
            {
                var child = RevizorStore.Select(name, fk.ToLowerInvariant() + " = @link", DataAccess.Param("link", link));
                data.Tables.Add(child);
                var relation = data.Relations.Add(name, main.Columns["LINK"], child.Columns[fk]);
                relation.ChildKeyConstraint.DeleteRule = Rule.Cascade;
                relation.ChildKeyConstraint.UpdateRule = Rule.Cascade;
            }
            DataRow row;
            if (link == 0)
            {
                row = main.NewRow();
                if (main.Rows.Count > 0)
                {
                    foreach (DataColumn column in main.Columns)
                    {
                        if (column.ColumnName != "LINK")
                        {
                            row[column] = main.Rows[0][column];
                        }
                    }
                    main.Rows.Clear();
                    main.AcceptChanges();
                }
                main.Rows.Add(row);
            }
            else if (main.Rows.Count == 0)
            {
                ErrorMessage = "Запись не найдена.";
                return false;
            }
            else
            {
                row = main.Rows[0];
            }
            DSEdit = data;
            Row = row;
            return true;
        }

        /// <summary>
        /// Сохраняет редактируемый набор (главная таблица - первая)
        /// </summary>
        protected void StoreEdit()
        {
            var order = new List<string>();
            foreach (DataTable table in DSEdit.Tables)
            {
                order.Add(table.TableName);
            }
            RevizorStore.Save(DSEdit, order.ToArray());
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
