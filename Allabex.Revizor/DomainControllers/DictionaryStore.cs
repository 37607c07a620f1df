/*
 * Maps DataSet tables built from a controller schema to PostgreSQL tables of the same lower-case
 * name and runs their SQL through Npgsql. Load fills a table from a SELECT of its stored columns,
 * merging rows by primary key. Insert, Update and Delete run on the caller's connection and
 * transaction, so several writes can commit together. GetReferences reads from the system catalog
 * the foreign keys that point at a table. Values always travel as parameters, while table and
 * column names are quoted identifiers built by DbName.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Allabex.Core.Data;
using Npgsql;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Чтение и запись таблиц списков и справочников: таблица набора (схема XSD) - таблица базы
    /// с тем же именем в нижнем регистре, столбцы - так же.
    /// </summary>
    internal static class DictionaryStore
    {
        /// <summary>
        /// Имя таблицы базы для таблицы набора
        /// </summary>
        internal static string DbName(string name)
        {
            // Lower-cases the name, drops any double quote inside it and wraps it in double
            // quotes; for example, S_ORG becomes "s_org", an identifier PostgreSQL matches
            // case-sensitively.
            return "\"" + name.ToLowerInvariant().Replace("\"", string.Empty) + "\"";
        }

        /// <summary>
        /// Столбцы таблицы набора, которые хранятся в базе (Computed/NotStored - нет)
        /// </summary>
        internal static IEnumerable<DataColumn> StoredColumns(DataTable table)
        {
            // A column with an Expression is computed by the DataTable itself, and NotStored marks
            // one kept only in memory, so neither appears in SELECT, INSERT or UPDATE.
            return table.Columns.Cast<DataColumn>().Where(c => string.IsNullOrEmpty(c.Expression) && !c.ExtendedProperties.Contains("NotStored"));
        }

        /// <summary>
        /// Порядок записей таблицы: ORD, CODE или LINK
        /// </summary>
        private static string OrderBy(DataTable table)
        {
            // Rows are ordered by ORD if present, otherwise CODE, otherwise LINK alone. link is
            // always the last key, so ties keep a fixed order.
            if (table.Columns.Contains("ORD"))
            {
                return " ORDER BY ord, link";
            }
            return table.Columns.Contains("CODE") ? " ORDER BY code, link" : " ORDER BY link";
        }

        /// <summary>
        /// Загружает в таблицу набора записи таблицы базы, отобранные условием where по параметрам
        /// </summary>
        internal static void Load(DataTable target, string where, params NpgsqlParameter[] parameters)
        {
            // Only stored columns are selected, so every column of the result has a counterpart in
            // target.
            var columns = string.Join(", ", StoredColumns(target).Select(c => DbName(c.ColumnName)).ToArray());
            var source = DataAccess.Fill("SELECT " + columns + " FROM " + DbName(target.TableName) +
                                         (string.IsNullOrEmpty(where) ? string.Empty : " WHERE " + where) + OrderBy(target),
                                         parameters);
            foreach (DataRow sourceRow in source.Rows)
            {
                var row = target.NewRow();
                CopyValues(sourceRow, row);
                // With a single-column primary key, a row whose key is already present is
                // overwritten in place. Adding it again would throw a constraint error. Without
                // such a key, every fetched row is appended.
                var key = target.PrimaryKey.Length == 1 ? target.Rows.Find(row[target.PrimaryKey[0]]) : null;
                if (key != null)
                {
                    CopyValues(sourceRow, key);
                }
                else
                {
                    target.Rows.Add(row);
                }
            }
            // Marks the loaded rows Unchanged so they are not taken for user edits.
            target.AcceptChanges();
        }

        /// <summary>
        /// Переносит значения записи базы в запись набора (по именам столбцов без учета регистра)
        /// </summary>
        internal static void CopyValues(DataRow source, DataRow target)
        {
            foreach (DataColumn column in source.Table.Columns)
            {
                // Column lookup by name falls back to a case-insensitive match, so a lower-case
                // database column reaches the upper-case schema column. Columns missing from the
                // schema are skipped.
                var targetColumn = target.Table.Columns[column.ColumnName];
                // A read-only column can be set only while the row is still detached, so merging
                // into an existing row leaves such columns as they are.
                if (targetColumn == null || targetColumn.ReadOnly && target.RowState != DataRowState.Detached)
                {
                    continue;
                }
                var value = source[column];
                // DBNull and values already of the column type are kept. Others are converted with
                // the invariant culture, for example a database Int64 into an Int32 column.
                target[targetColumn] = value == DBNull.Value || targetColumn.DataType.IsInstanceOfType(value)
                                           ? value
                                           : Convert.ChangeType(value, targetColumn.DataType, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Добавляет запись в базу и возвращает ее код
        /// </summary>
        internal static int Insert(NpgsqlConnection connection, NpgsqlTransaction transaction, DataRow row)
        {
            // LINK is left out so the database assigns it, and RETURNING link hands back the new
            // code. The negative code a new row has in memory is never sent.
            var columns = StoredColumns(row.Table).Where(c => c.ColumnName != "LINK").ToList();
            using (var command = new NpgsqlCommand { Connection = connection, Transaction = transaction })
            {
                var names = new List<string>();
                var values = new List<string>();
                for (var i = 0; i < columns.Count; i++)
                {
                    names.Add(DbName(columns[i].ColumnName));
                    values.Add("@p" + i);
                    command.Parameters.Add(Parameter("p" + i, row[columns[i]]));
                }
                // When no stored column remains, DEFAULT VALUES inserts a row made entirely of
                // column defaults.
                command.CommandText = "INSERT INTO " + DbName(row.Table.TableName) +
                                      (names.Count == 0 ? " DEFAULT VALUES" : " (" + string.Join(", ", names.ToArray()) + ") VALUES (" + string.Join(", ", values.ToArray()) + ")") +
                                      " RETURNING link";
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// Записывает в базу измененные поля записи
        /// </summary>
        internal static void Update(NpgsqlConnection connection, NpgsqlTransaction transaction, DataRow row)
        {
            // Every stored column except LINK is written, and the row is matched by its LINK
            // value.
            var columns = StoredColumns(row.Table).Where(c => c.ColumnName != "LINK").ToList();
            // With nothing to set, no statement is issued, since an empty SET list is not valid
            // SQL.
            if (columns.Count == 0)
            {
                return;
            }
            using (var command = new NpgsqlCommand { Connection = connection, Transaction = transaction })
            {
                var sets = new List<string>();
                for (var i = 0; i < columns.Count; i++)
                {
                    sets.Add(DbName(columns[i].ColumnName) + " = @p" + i);
                    command.Parameters.Add(Parameter("p" + i, row[columns[i]]));
                }
                command.Parameters.Add(Parameter("link", row["LINK"]));
                command.CommandText = "UPDATE " + DbName(row.Table.TableName) + " SET " + string.Join(", ", sets.ToArray()) + " WHERE link = @link";
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Удаляет записи таблицы по кодам
        /// </summary>
        internal static int Delete(NpgsqlConnection connection, NpgsqlTransaction transaction, string tableName, IList<int> links)
        {
            // All codes go in one integer-array parameter matched with ANY. The return value is
            // the number of rows deleted, and an empty list deletes nothing.
            using (var command = new NpgsqlCommand("DELETE FROM " + DbName(tableName) + " WHERE link = ANY(@links)", connection, transaction))
            {
                command.Parameters.Add(Parameter("links", links.ToArray()));
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Поля других таблиц, ссылающиеся на коды таблицы (внешние ключи базы): имя таблицы, имя поля
        /// </summary>
        internal static List<KeyValuePair<string, string>> GetReferences(NpgsqlConnection connection, NpgsqlTransaction transaction, string tableName)
        {
            var result = new List<KeyValuePair<string, string>>();
            // Lists the foreign keys whose referenced table is tableName, taking only the first
            // column of each key and sorting by table and column. CAST to regclass fails with an
            // error if no such table exists.
            using (var command = new NpgsqlCommand(
                "SELECT cl.relname, a.attname FROM pg_constraint c" +
                " JOIN pg_class cl ON cl.oid = c.conrelid" +
                " JOIN pg_attribute a ON a.attrelid = c.conrelid AND a.attnum = c.conkey[1]" +
                " WHERE c.contype = 'f' AND c.confrelid = CAST(@table AS regclass) ORDER BY cl.relname, a.attname",
                connection, transaction))
            {
                // The name is lower-cased to match the table names DbName produces.
                command.Parameters.Add(Parameter("table", tableName.ToLowerInvariant()));
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result.Add(new KeyValuePair<string, string>(reader.GetString(0), reader.GetString(1)));
                    }
                }
            }
            return result;
        }

        internal static NpgsqlParameter Parameter(string name, object value)
        {
            return DataAccess.Param(name, value);
        }
    }
}
