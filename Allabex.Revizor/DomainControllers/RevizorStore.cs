/*
 * Maps database tables to DataTables and back for the edit forms. Select and Query load rows with
 * upper-case table and column names and give LINK negative auto-increment keys for new rows.
 * OpenEdit builds a DataSet with a main record and its child tables, linked by cascading
 * relations. Save then writes deletions child-first and inserts and updates parent-first in one
 * transaction, so a real LINK returned for a new parent reaches its children before they are
 * inserted. The remaining helpers convert filter values kept in the user's profile to and from
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Globalization;
using Allabex.Core.Data;
using Allabex.Core.Personalization;
using Npgsql;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Чтение и сохранение таблиц ревизий. Таблица DataSet называется как таблица базы данных
    /// в верхнем регистре, столбцы - тоже; ключ - LINK. Значения передаются только параметрами.
    /// </summary>
    internal static class RevizorStore
    {
        /// <summary>
        /// Column names of each database table, keyed by lower-case table name. Entries are filled
        /// on first use by Columns and kept for the life of the process.
        /// </summary>
        private static readonly Dictionary<string, HashSet<string>> s_columns = new Dictionary<string, HashSet<string>>();

        /// <summary>
        /// Строки таблицы по условию (where может быть пустым)
        /// </summary>
        public static DataTable Select(string table, string where, params NpgsqlParameter[] parameters)
        {
            // Values must come in as parameters. where is inserted as written, and an empty where
            // reads the whole table.
            return Query(table, string.Format("SELECT * FROM {0}{1} ORDER BY link", table.ToLowerInvariant(),
                string.IsNullOrEmpty(where) ? string.Empty : " WHERE " + where), parameters);
        }

        /// <summary>
        /// Результат запроса как таблица с именем name (столбцы в верхнем регистре)
        /// </summary>
        public static DataTable Query(string name, string sql, params NpgsqlParameter[] parameters)
        {
            // Column names are upper-cased so that callers and Save can address them uniformly,
            // whatever case the database returns.
            var result = DataAccess.Fill(sql, parameters);
            result.TableName = name.ToUpperInvariant();
            foreach (DataColumn column in result.Columns)
            {
                column.ColumnName = column.ColumnName.ToUpperInvariant();
            }
            if (result.Columns.Contains("LINK"))
            {
                result.PrimaryKey = new[] { result.Columns["LINK"] };
                result.Columns["LINK"].AutoIncrement = true;
                // New rows get keys -1, -2 and so on from this seed and step. Save replaces each
                // one with the link the database returns.
                result.Columns["LINK"].AutoIncrementSeed = -1;
                result.Columns["LINK"].AutoIncrementStep = -1;
            }
            return result;
        }

        /// <summary>
        /// Сохраняет изменения таблицы: новые строки получают LINK из базы данных
        /// (и подчиненные строки связей DataSet - новый ключ), измененные обновляются,
        /// удаленные удаляются.
        /// </summary>
        public static void Save(DataTable table, NpgsqlConnection connection, NpgsqlTransaction transaction)
        {
            var dbName = DbName(table);
            var dbColumns = Columns(dbName, connection);
            // LINK is never written, and DataSet columns that the database table does not have,
            // such as joined display columns, are skipped.
            var columns = table.Columns.Cast<DataColumn>()
                .Where(c => c.ColumnName != "LINK" && dbColumns.Contains(c.ColumnName.ToLowerInvariant()))
                .ToList();
            // The loop runs over a snapshot of the rows. Rows in other states, such as Unchanged,
            // are not written.
            foreach (DataRow row in table.Rows.Cast<DataRow>().ToList())
            {
                switch (row.RowState)
                {
                    case DataRowState.Added:
                        // Empty values are left out so that the defaults of the table apply.
                        var given = columns.Where(c => !row.IsNull(c)).ToList();
                        using (var command = new NpgsqlCommand(string.Format("INSERT INTO {0} ({1}) VALUES ({2}) RETURNING link",
                            dbName,
                            string.Join(", ", given.Select(c => c.ColumnName.ToLowerInvariant())),
                            string.Join(", ", given.Select((c, i) => "@p" + i))), connection, transaction))
                        {
                            AddValues(command, given, row);
                            // With no non-null values, the column and value lists above are empty,
                            // so the statement is replaced by a DEFAULT VALUES insert. AddValues
                            // has added no parameters in this case.
                            if (given.Count == 0)
                            {
                                command.CommandText = string.Format("INSERT INTO {0} DEFAULT VALUES RETURNING link", dbName);
                            }
                            var link = Convert.ToInt32(command.ExecuteScalar());
                            // Makes sure the key column accepts the assignment.
                            table.Columns["LINK"].ReadOnly = false;
                            // Through the cascading relations built by OpenEdit, children's
                            // foreign keys follow the new key. For example, a parent with LINK -1
                            // that receives 57 moves its children from -1 to 57.
                            row["LINK"] = link;
                        }
                        break;
                    case DataRowState.Modified:
                        using (var command = new NpgsqlCommand(string.Format("UPDATE {0} SET {1} WHERE link = @link",
                            dbName,
                            string.Join(", ", columns.Select((c, i) => c.ColumnName.ToLowerInvariant() + " = @p" + i))), connection, transaction))
                        {
                            AddValues(command, columns, row);
                            command.Parameters.Add(DataAccess.Param("link", row["LINK"]));
                            command.ExecuteNonQuery();
                        }
                        break;
                    case DataRowState.Deleted:
                        using (var command = new NpgsqlCommand(string.Format("DELETE FROM {0} WHERE link = @link", dbName), connection, transaction))
                        {
                            // A deleted row's current values cannot be read, so the key comes from
                            // the original version.
                            command.Parameters.Add(DataAccess.Param("link", row["LINK", DataRowVersion.Original]));
                            command.ExecuteNonQuery();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Сохраняет таблицы набора в одной транзакции (сначала главные, затем подчиненные,
        /// удаление - в обратном порядке) и принимает изменения.
        /// </summary>
        public static void Save(DataSet data, params string[] order)
        {
            using (var connection = DataAccess.Open())
            using (var transaction = connection.BeginTransaction())
            {
                // Names in order that are not tables of the set are ignored. Without an order,
                // tables are taken in their DataSet order.
                var tables = order.Length > 0 ? order.Select(t => data.Tables[t]).Where(t => t != null).ToList()
                                              : data.Tables.Cast<DataTable>().ToList();
                // Deleted child rows go first so that their parents can be deleted.
                for (int i = tables.Count - 1; i >= 0; i--)
                {
                    // GetChanges returns a copy holding only the deleted rows, or null when there
                    // are none.
                    var deleted = tables[i].GetChanges(DataRowState.Deleted);
                    if (deleted != null)
                    {
                        Save(deleted, connection, transaction);
                    }
                }
                foreach (var table in tables)
                {
                    foreach (DataRow row in table.Rows.Cast<DataRow>().Where(r => r.RowState == DataRowState.Deleted).ToList())
                    {
                        // After they are written, accepting the deleted rows removes them, so the
                        // following Save of the full table handles only added and modified rows.
                        row.AcceptChanges();
                    }
                    Save(table, connection, transaction);
                }
                transaction.Commit();
            }
            // Changes are accepted only after the commit. If any statement throws, the transaction
            // is not committed, and the rows keep their states.
            data.AcceptChanges();
        }

        /// <summary>
        /// Таблица базы данных таблицы набора (свойство DbTable, иначе ее имя)
        /// </summary>
        private static string DbName(DataTable table)
        {
            // The DbTable property, set by OpenEdit, lets a set table carry a different name from
            // the database table it saves to.
            var name = table.ExtendedProperties["DbTable"] as string;
            return (name ?? table.TableName).ToLowerInvariant();
        }

        /// <summary>
        /// Открывает для редактирования запись link таблицы table (0 - новую, при same не 0 -
        /// копию записи same) с подчиненными таблицами children (ключ fk; "ИМЯ=таблица" - таблица
        /// набора ИМЯ из таблицы базы данных); связи называются по подчиненным таблицам.
        /// null - записи link нет.
        /// </summary>
        public static DataSet OpenEdit(string table, int link, int same, string fk, out DataRow row, params string[] children)
        {
            // For a copy (link 0, same not 0), the main record is read from same. The child tables
            // are still read by link.
            int source = link != 0 ? link : same;
            var data = new DataSet(table);
            var main = Select(table, "link = @link", DataAccess.Param("link", source));
            data.Tables.Add(main);
            foreach (var item in children)
            {
                var parts = item.Split('=');
                // "NAME=table" reads from table and names the set table NAME. An item without "="
                // uses one name for both. For example, "ORGS=t_reviz_sorg" reads t_reviz_sorg into
                // ORGS.
                var child = Select(parts[parts.Length - 1], fk.ToLowerInvariant() + " = @link", DataAccess.Param("link", link));
                child.TableName = parts[0];
                child.ExtendedProperties["DbTable"] = parts[parts.Length - 1];
                data.Tables.Add(child);
                var relation = data.Relations.Add(parts[0], main.Columns["LINK"], child.Columns[fk]);
                // Deleting the main row deletes its child rows in the set, and a key change flows
                // into the children's fk column. Save depends on both.
                relation.ChildKeyConstraint.DeleteRule = Rule.Cascade;
                relation.ChildKeyConstraint.UpdateRule = Rule.Cascade;
            }
            row = null;
            if (link == 0)
            {
                // NewRow assigns the next negative LINK, so the new record never reuses the source
                // key.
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
                    // The source row is removed and the change accepted, so only the new row
                    // remains and Save inserts the copy without touching the source.
                    main.Rows.Clear();
                    main.AcceptChanges();
                }
                main.Rows.Add(row);
            }
            else if (main.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                row = main.Rows[0];
            }
            return data;
        }

        /// <summary>
        /// Сохраняет все таблицы набора (главная - первая)
        /// </summary>
        public static void SaveAll(DataSet data)
        {
            // The set's table order is used, and OpenEdit adds the main table first, so parents
            // are saved before children.
            Save(data, data.Tables.Cast<DataTable>().Select(t => t.TableName).ToArray());
        }

        /// <summary>
        /// Сохраненные значения фильтра списка code (профиль пользователя); null - нет
        /// </summary>
        public static string[] LoadFilter(string user, string code)
        {
            // Without a user, nothing is stored, and null is returned.
            return string.IsNullOrEmpty(user) ? null : new Profile<string[]>(user).Get("FILTER_" + code);
        }

        public static void SaveFilter(string user, string code, params string[] values)
        {
            if (!string.IsNullOrEmpty(user))
            {
                // Without a user, the call does nothing.
                new Profile<string[]>(user).Add("FILTER_" + code, values);
            }
        }

        public static string FromDate(DateTime value)
        {
            // Written in a fixed invariant pattern, so ToDate can read it back in any culture.
            return value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public static DateTime ToDate(string[] values, int index, DateTime defaultValue)
        {
            DateTime result;
            // A missing array, an index past the end, or a value in another format all give
            // defaultValue.
            return values != null && values.Length > index &&
                   DateTime.TryParseExact(values[index], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out result)
                       ? result : defaultValue;
        }

        public static string FromLinks(List<int> links)
        {
            // A null list stays null, so "no filter" and an empty list remain different when
            // stored.
            return links == null ? null : string.Join(",", links);
        }

        public static List<int> ToLinks(string[] values, int index)
        {
            if (values == null || values.Length <= index || values[index] == null)
            {
                return null;
            }
            // Empty items are skipped. For example, "3,5,,8" gives [3, 5, 8]. A non-numeric item
            // makes int.Parse throw.
            return values[index].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(item => int.Parse(item, CultureInfo.InvariantCulture)).ToList();
        }

        /// <summary>
        /// Массив ключей для параметра запроса (null - без ограничения)
        /// </summary>
        public static int[] LinksArg(List<int> links)
        {
            // An empty list gives null as well, so it means no restriction, just like null.
            return links == null || links.Count == 0 ? null : links.ToArray();
        }

        /// <summary>
        /// Данные списка из таблицы
        /// </summary>
        public static ListData ToListData(DataTable table)
        {
            // ListData takes a DataSet, so the table is wrapped in a new one. Adding it throws if
            // the table already belongs to another set.
            new DataSet().Tables.Add(table);
            return new ListData(table.DataSet);
        }

        /// <summary>
        /// Удаляет запись таблицы по ключу
        /// </summary>
        public static int Delete(string table, int link)
        {
            return DataAccess.ExecuteNonQuery(string.Format("DELETE FROM {0} WHERE link = @link", table.ToLowerInvariant()),
                DataAccess.Param("link", link));
        }

        private static void AddValues(NpgsqlCommand command, List<DataColumn> columns, DataRow row)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                var value = row[columns[i]];
                // Enum values are sent as their integer values.
                if (value != null && value.GetType().IsEnum)
                {
                    value = Convert.ToInt32(value);
                }
                command.Parameters.Add(DataAccess.Param("p" + i, value));
            }
        }

        private static HashSet<string> Columns(string table, NpgsqlConnection connection)
        {
            // The lock covers both the lookup and the fill, so concurrent saves query each table's
            // columns only once.
            lock (s_columns)
            {
                HashSet<string> result;
                if (!s_columns.TryGetValue(table, out result))
                {
                    result = new HashSet<string>();
                    using (var command = new NpgsqlCommand(
                        "SELECT column_name FROM information_schema.columns WHERE table_schema = current_schema() AND table_name = @table",
                        connection))
                    {
                        command.Parameters.Add(DataAccess.Param("table", table));
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                result.Add(reader.GetString(0));
                            }
                        }
                    }
                    s_columns[table] = result;
                }
                return result;
            }
        }
    }
}
