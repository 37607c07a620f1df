using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Allabex.Core.DomainObjects.Nodes;
using Allabex.Revizor.DomainControllers;

namespace Allabex.Revizor.Misc
{
    /// <summary>
    /// Работа с данными списков и справочников: коды записей, подписи и свойства столбцов из схемы (XSD).
    /// </summary>
    public static class DataUtils
    {
        /// <summary>
        /// Столбец кода записи
        /// </summary>
        public const string LINK = "LINK";

        /// <summary>
        /// Коды записей (столбец LINK)
        /// </summary>
        public static List<int> GetLinks(IEnumerable<DataRow> rows)
        {
            return GetLinks(rows, LINK);
        }

        /// <summary>
        /// Значения целого столбца записей, без пустых и повторов
        /// </summary>
        public static List<int> GetLinks(IEnumerable<DataRow> rows, string column)
        {
            var links = new List<int>();
            if (rows == null)
            {
                return links;
            }
            foreach (var row in rows)
            {
                if (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached || row.IsNull(column))
                {
                    continue;
                }
                var link = Convert.ToInt32(row[column]);
                if (!links.Contains(link))
                {
                    links.Add(link);
                }
            }
            return links;
        }

        /// <summary>
        /// Копия списка кодов
        /// </summary>
        public static List<int> Copy(List<int> links)
        {
            return links == null ? null : new List<int>(links);
        }

        /// <summary>
        /// Число записей первой таблицы набора; withoutDeleted - без удаленных
        /// </summary>
        public static int GetRowCount(DataSet ds, bool withoutDeleted)
        {
            if (ds == null || ds.Tables.Count == 0)
            {
                return 0;
            }
            var rows = ds.Tables[0].Rows;
            return withoutDeleted ? rows.Cast<DataRow>().Count(r => r.RowState != DataRowState.Deleted) : rows.Count;
        }

        /// <summary>
        /// Переносит в набор target все записи source: записи с тем же ключом заменяются
        /// </summary>
        public static void MergeHard(DataSet target, DataSet source)
        {
            if (target == null || source == null || ReferenceEquals(target, source))
            {
                return;
            }
            target.Merge(source, false, MissingSchemaAction.Ignore);
        }

        /// <summary>
        /// Добавляет в таблицу копию записи (без кода) и возвращает ее
        /// </summary>
        public static DataRow AddSameRow(DataTable table, DataRow source)
        {
            var row = table.NewRow();
            foreach (DataColumn column in table.Columns)
            {
                if (column.AutoIncrement || column.ReadOnly || !source.Table.Columns.Contains(column.ColumnName))
                {
                    continue;
                }
                row[column] = source[column.ColumnName];
            }
            table.Rows.Add(row);
            return row;
        }

        /// <summary>
        /// Заголовок таблицы (MS_Description из схемы, иначе имя)
        /// </summary>
        public static string GetTableCaption(DataTable table)
        {
            return table.ExtendedProperties.Contains("MS_Description")
                       ? table.ExtendedProperties["MS_Description"].ToString()
                       : table.TableName;
        }

        /// <summary>
        /// Доступ к полю таблицы: свойство Access столбца в схеме (имя значения ObjAccessMask), иначе полный
        /// </summary>
        public static ObjAccessMask GetAccess(DataTable table, string field)
        {
            var column = table.Columns[field];
            if (column == null || !column.ExtendedProperties.Contains("Access"))
            {
                return ObjAccessMask.All;
            }
            return (ObjAccessMask)Enum.Parse(typeof(ObjAccessMask), column.ExtendedProperties["Access"].ToString());
        }

        /// <summary>
        /// Код справочника, на который ссылается столбец (свойство Dictionary); null - не ссылается
        /// </summary>
        public static string GetDictCode(DataColumn column)
        {
            return column != null && column.ExtendedProperties.Contains("Dictionary")
                       ? column.ExtendedProperties["Dictionary"].ToString()
                       : null;
        }

        /// <summary>
        /// Поля, из которых складывается видимое значение записи, через ";" (свойство VisibleFields таблицы, иначе NAME)
        /// </summary>
        public static string GetVisibleFields(DataTable table)
        {
            if (table.ExtendedProperties.Contains("VisibleFields"))
            {
                return table.ExtendedProperties["VisibleFields"].ToString();
            }
            return table.Columns.Contains("NAME") ? "NAME" : LINK;
        }

        public static string[] GetVisibleFieldsArray(string visibleFields)
        {
            return (visibleFields ?? string.Empty).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(f => f.Trim()).ToArray();
        }

        /// <summary>
        /// Видимое значение записи: значения полей через пробел
        /// </summary>
        public static string GetVisibleValue(DataRow row, string[] fields)
        {
            if (row == null)
            {
                return string.Empty;
            }
            return string.Join(" ", fields.Where(f => row.Table.Columns.Contains(f) && !row.IsNull(f))
                                          .Select(f => row[f].ToString().Trim()).ToArray());
        }

        /// <summary>
        /// Список значений столбца (свойство List: номер - текст; в схеме - "значение0;значение1;...")
        /// </summary>
        public static Dictionary<int, string> GetExtList(this DataColumn column)
        {
            if (column == null || !column.ExtendedProperties.Contains("List"))
            {
                return null;
            }
            return column.ExtendedProperties["List"] as Dictionary<int, string> ?? ParseList(column.ExtendedProperties["List"].ToString());
        }

        /// <summary>
        /// Список значений из текста "значение0;значение1;..."
        /// </summary>
        internal static Dictionary<int, string> ParseList(string text)
        {
            var list = new Dictionary<int, string>();
            var values = text.Split(';');
            for (var i = 0; i < values.Length; i++)
            {
                list.Add(i, values[i]);
            }
            return list;
        }

        /// <summary>
        /// Допускает ли столбец пустое значение: свойство Required схемы, иначе AllowDBNull
        /// </summary>
        public static bool GetAllowDBNull(this DataColumn column)
        {
            if (column.ExtendedProperties.Contains("Required"))
            {
                return !string.Equals(column.ExtendedProperties["Required"].ToString(), "true", StringComparison.OrdinalIgnoreCase);
            }
            return column.AllowDBNull;
        }

        /// <summary>
        /// Устанавливает свойство столбца (Visible, Dictionary, ...)
        /// </summary>
        public static void SetColumnExtendedProperty(this DataColumn column, string name, object value)
        {
            column.ExtendedProperties[name] = value;
        }

        /// <summary>
        /// Переставляет запись row подчиненной таблицы относительно записи owner:
        /// на одну позицию выше или ниже среди записей того же владельца (поле порядка orderField, поле владельца ownerField)
        /// </summary>
        public static void ReorderRow(DataRow owner, DataRow row, ReorderStatus status, string orderField, string ownerField)
        {
            if (owner == null || row == null || status == ReorderStatus.None)
            {
                return;
            }
            var siblings = row.Table.Select(string.Format("{0} = {1}", ownerField, Convert.ToInt32(owner[LINK])), orderField)
                .Where(r => r.RowState != DataRowState.Deleted).ToList();
            Renumber(siblings, row, status, orderField);
        }

        /// <summary>
        /// Сдвигает запись в упорядоченном списке на одну позицию и перенумеровывает поле порядка с 1
        /// </summary>
        internal static void Renumber(List<DataRow> ordered, DataRow row, ReorderStatus status, string orderField)
        {
            var index = ordered.IndexOf(row);
            var target = status == ReorderStatus.Up ? index - 1 : index + 1;
            if (index < 0 || target < 0 || target >= ordered.Count)
            {
                return;
            }
            ordered.RemoveAt(index);
            ordered.Insert(target, row);
            for (var i = 0; i < ordered.Count; i++)
            {
                if (ordered[i].IsNull(orderField) || Convert.ToInt32(ordered[i][orderField]) != i + 1)
                {
                    ordered[i][orderField] = i + 1;
                }
            }
        }

        /// <summary>
        /// Пустое значение параметра: null, DBNull, пустая строка, пустой список
        /// </summary>
        internal static bool IsEmptyValue(object value)
        {
            if (value == null || value is DBNull)
            {
                return true;
            }
            if (value is string)
            {
                return ((string)value).Trim().Length == 0;
            }
            var collection = value as System.Collections.ICollection;
            return collection != null && collection.Count == 0;
        }
    }
}
