/*
 * Edits one record of a schema-defined list. Add, AddSame, Edit or OpenEdit fill DSEdit and Row,
 * callers then change Row, and Save or Apply validates required fields and writes the main row and
 * its child rows in one transaction. After a successful write the list's copy of the row is
 * reloaded. When a new row gets its database key, SetLink copies that key into child foreign keys
 * and into RefTable-marked columns before the children are written. Delete and ReplaceLink work
 * directly on the database by key. ErrorMessage, DSEdit and Row are shared state, and Cancel and
 * Dispose clear them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Allabex.Core.Data;
using Allabex.Core.Logging;
using Allabex.Revizor.Misc;
using Npgsql;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Контроллер записи списка: редактируемая запись (Row) основной таблицы набора DSEdit вместе с
    /// записями подчиненных таблиц (связи схемы, названные по подчиненной таблице), проверка и запись в базу.
    /// </summary>
    public partial class UpdController : RevizorDataController
    {
        public UpdController(string code)
        {
            Code = code;
        }

        /// <summary>
        /// Opens the row link of table (with its children) for editing; false with ErrorMessage when
        /// it is not found.
        /// </summary>
        protected bool OpenEdit(string table, int link, int same, string fk, params string[] children)
        {
            // ErrorMessage is cleared first so that HasErrors reflects only the outcome of this
            // call.
            ErrorMessage = null;
            DataRow row;
            var data = RevizorStore.OpenEdit(table, link, same, fk, out row, children);
            if (data == null)
            {
                ErrorMessage = "Запись не найдена.";
                return false;
            }
            DSEdit = data;
            Row = row;
            return true;
        }

        #region Свойства

        /// <summary>
        /// Код контроллера (код схемы данных)
        /// </summary>
        public string Code { get; private set; }

        /// <summary>
        /// Список, которому принадлежит контроллер (может отсутствовать)
        /// </summary>
        public ListController List { get; internal set; }

        /// <summary>
        /// Данные списка
        /// </summary>
        public override ListData Data
        {
            // When the controller belongs to a list, it shares the list's data, so Apply and
            // Delete update what the list shows.
            get { return List != null ? List.Data : base.Data; }
            protected internal set { base.Data = value; }
        }




        public bool HasErrors
        {
            get { return !string.IsNullOrEmpty(ErrorMessage); }
        }

        /// <summary>
        /// Выравнивание кода в списке (свойство AlignCode схемы; по умолчанию 3)
        /// </summary>
        public int AlignCode
        {
            get
            {
                // Builds the schema DataSet on every read. A non-numeric AlignCode value makes
                // int.Parse throw.
                var table = ListController.CreateDataSet(Code).Tables[0];
                return table.ExtendedProperties.Contains("AlignCode")
                           ? int.Parse(table.ExtendedProperties["AlignCode"].ToString(), CultureInfo.InvariantCulture)
                           : 3;
            }
        }

        protected DataTable MainTable
        {
            get { return DSEdit.Tables[0]; }
        }

        #endregion

        #region Редактирование

        /// <summary>
        /// Новая запись
        /// </summary>
        public bool Add()
        {
            return Add(0);
        }

        /// <summary>
        /// Новая запись; linkSelf - родительская запись (иерархический справочник), 0 - нет
        /// </summary>
        public virtual bool Add(int linkSelf)
        {
            ErrorMessage = null;
            // Any previously open DSEdit is discarded and replaced by an empty set built from the
            // schema.
            DSEdit = ListController.CreateDataSet(Code);
            var row = MainTable.NewRow();
            if (linkSelf > 0 && MainTable.Columns.Contains("LINK_SELF"))
            {
                row["LINK_SELF"] = linkSelf;
            }
            if (MainTable.Columns.Contains("ORD"))
            {
                // ORD is computed before the row is added. For example, if the highest existing
                // ORD is 4, the new row gets 5.
                row["ORD"] = NextOrder(linkSelf);
            }
            MainTable.Rows.Add(row);
            Row = row;
            // Called only after the row is in the table and Row is set, so overrides can fill
            // defaults directly on Row.
            OnAdded();
            return true;
        }

        /// <summary>
        /// Новая запись - копия записи link вместе с подчиненными записями
        /// </summary>
        public virtual bool AddSame(int link)
        {
            // Edit loads the source record into DSEdit. It is kept in source and sourceRow here
            // because Add replaces DSEdit and Row.
            if (!Edit(link))
            {
                return false;
            }
            var source = DSEdit;
            var sourceRow = Row;
            // The copy gets the same parent as the source in a hierarchical list, or no parent if
            // the source has none.
            Add(MainTable.Columns.Contains("LINK_SELF") && !sourceRow.IsNull("LINK_SELF") ? Convert.ToInt32(sourceRow["LINK_SELF"]) : 0);
            foreach (DataColumn column in MainTable.Columns)
            {
                // LINK and ORD keep the values Add gave the new row, so the copy stays a separate
                // new record placed after its siblings.
                if (column.ColumnName != "LINK" && column.ColumnName != "ORD")
                {
                    Row[column] = sourceRow[column.ColumnName];
                }
            }
            // Child rows of each direct relation of the main table are copied into the new set and
            // pointed at the new row through the relation's first child column.
            foreach (DataRelation relation in source.Tables[0].ChildRelations)
            {
                var table = DSEdit.Tables[relation.ChildTable.TableName];
                foreach (var child in sourceRow.GetChildRows(relation))
                {
                    var copy = DataUtils.AddSameRow(table, child);
                    copy[relation.ChildColumns[0].ColumnName] = Row["LINK"];
                }
            }
            return true;
        }

        /// <summary>
        /// Открывает запись link для изменения
        /// </summary>
        public virtual bool Edit(int link)
        {
            ErrorMessage = null;
            var ds = ListController.CreateDataSet(Code);
            // Rows.Find looks the row up by the table's primary key once the single row has been
            // loaded.
            DictionaryStore.Load(ds.Tables[0], "link = @link", DictionaryStore.Parameter("link", link));
            var row = ds.Tables[0].Rows.Find(link);
            if (row == null)
            {
                ErrorMessage = string.Format("Запись с кодом {0} не найдена", link);
                return false;
            }
            // Child tables are loaded only after the main row has been found.
            LoadChildren(ds.Tables[0], new[] { link });
            DSEdit = ds;
            Row = row;
            return true;
        }

        /// <summary>
        /// Загружает записи подчиненных таблиц (по связям схемы, на любую глубину) для записей links таблицы table
        /// </summary>
        private static void LoadChildren(DataTable table, int[] links)
        {
            // An empty key list ends the recursion when a level has no rows.
            if (links.Length == 0)
            {
                return;
            }
            foreach (DataRelation relation in table.ChildRelations)
            {
                // Each relation is loaded in one query for all parent keys. The recursion then
                // descends using the keys of every row now in the child table.
                DictionaryStore.Load(relation.ChildTable, DictionaryStore.DbName(relation.ChildColumns[0].ColumnName) + " = ANY(@links)",
                                     DictionaryStore.Parameter("links", links));
                LoadChildren(relation.ChildTable, DataUtils.GetLinks(relation.ChildTable.Select()).ToArray());
            }
        }

        /// <summary>
        /// Изменение записи link, если она задана (&gt; 0), иначе новая запись (родитель linkSelf)
        /// </summary>
        public bool AddOrEdit(int link, int linkSelf)
        {
            return link > 0 ? Edit(link) : Add(linkSelf);
        }

        /// <summary>
        /// Изменение записи link, иначе копия записи same (если задана), иначе новая запись
        /// </summary>
        public bool AddOrEdit(int link, int linkSelf, int same)
        {
            if (link > 0)
            {
                return Edit(link);
            }
            return same > 0 ? AddSame(same) : Add(linkSelf);
        }

        /// <summary>
        /// Запись списка (набор для чтения) по коду; null - нет
        /// </summary>
        public DataRow GetRow(int link)
        {
            // The list's already loaded data is tried first. Otherwise the row is read into a
            // fresh schema table, and null means it does not exist in the database either.
            if (Data != null)
            {
                var row = Data.DataSet.Tables[0].Rows.Find(link);
                if (row != null)
                {
                    return row;
                }
            }
            var table = ListController.CreateDataSet(Code).Tables[0];
            DictionaryStore.Load(table, "link = @link", DictionaryStore.Parameter("link", link));
            return table.Rows.Find(link);
        }

        /// <summary>
        /// Заголовок формы записи
        /// </summary>
        public string GetFormText(string action)
        {
            var caption = DataUtils.GetTableCaption(ListController.CreateDataSet(Code).Tables[0]);
            return string.IsNullOrEmpty(action) ? caption : string.Format("{0} - {1}", caption, action);
        }

        /// <summary>
        /// Меняет значение поля открытой записи и записывает ее в базу
        /// </summary>
        public bool ChangeValue(string column, object value)
        {
            // A null value is stored as DBNull. The change is written at once through Apply, so a
            // failed check or write leaves ErrorMessage set.
            Row[column] = value ?? DBNull.Value;
            return Apply();
        }

        /// <summary>
        /// Проверяет периоды истории записи (подчиненная таблица *_HIST, поля DH1-DH2): начало не позже окончания,
        /// периоды идут без перекрытий и без разрывов. Пустые границы - открытый период.
        /// </summary>
        public bool CheckPeriodsInHist(DataRow row)
        {
            ErrorMessage = null;
            // Only the first child relation whose table name ends in _HIST is checked. A record
            // without one passes.
            var relation = row.Table.ChildRelations.Cast<DataRelation>().FirstOrDefault(r => r.ChildTable.TableName.EndsWith("_HIST", StringComparison.Ordinal));
            if (relation == null)
            {
                return true;
            }
            // A missing DH1 becomes the earliest date and a missing DH2 the latest, so empty
            // bounds mean an open period. Times are dropped, and periods are sorted by start.
            var periods = row.GetChildRows(relation)
                .Select(r => new { Begin = r.IsNull("DH1") ? DateTime.MinValue : ((DateTime)r["DH1"]).Date, End = r.IsNull("DH2") ? DateTime.MaxValue : ((DateTime)r["DH2"]).Date })
                .OrderBy(p => p.Begin).ToList();
            for (var i = 0; i < periods.Count; i++)
            {
                if (periods[i].Begin > periods[i].End)
                {
                    ErrorMessage = string.Format("Начало периода {0:d} позже его окончания {1:d}", periods[i].Begin, periods[i].End);
                    return false;
                }
                if (i == 0)
                {
                    continue;
                }
                var previous = periods[i - 1];
                // The overlap check runs before the gap check. An open-ended previous period (End
                // = MaxValue) therefore always fails here, and AddDays below never runs on
                // MaxValue.
                if (previous.End >= periods[i].Begin)
                {
                    ErrorMessage = string.Format("Периоды истории перекрываются: период с {0:d} начинается до окончания предыдущего", periods[i].Begin);
                    return false;
                }
                // The next period must start on the day right after the previous one ends. If the
                // previous period ends on day 10 and the next starts on day 12, the message
                // reports a gap covering only day 11.
                if (previous.End.AddDays(1) != periods[i].Begin)
                {
                    ErrorMessage = string.Format("Периоды истории идут с разрывом: с {0:d} по {1:d}", previous.End.AddDays(1), periods[i].Begin.AddDays(-1));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Сбрасывает текст ошибки
        /// </summary>
        public void ClearErrorMessages()
        {
            ErrorMessage = null;
        }

        /// <summary>
        /// Отменяет изменения
        /// </summary>
        public virtual void Cancel()
        {
            ErrorMessage = null;
            DSEdit = null;
            Row = null;
        }

        #endregion

        #region Запись

        /// <summary>
        /// Проверяет и записывает изменения в базу
        /// </summary>
        public virtual bool Save()
        {
            return Apply();
        }

        /// <summary>
        /// Проверяет и записывает изменения в базу, запись остается открытой
        /// </summary>
        public virtual bool Apply()
        {
            ErrorMessage = null;
            // With nothing open there is nothing to write, and the call counts as success.
            if (DSEdit == null || Row == null)
            {
                return true;
            }
            if (!Validate())
            {
                return false;
            }
            try
            {
                // All writes share one transaction. If a PostgresException occurs, the transaction
                // is disposed without commit, the error is logged and described, and nothing is
                // stored. Other exceptions propagate.
                using (var connection = DataAccess.Open())
                using (var transaction = connection.BeginTransaction())
                {
                    WriteRow(connection, transaction);
                    transaction.Commit();
                }
            }
            catch (PostgresException ex)
            {
                Loggers.Main.Error(string.Format("Ошибка записи {0}", Code), ex);
                ErrorMessage = DescribeError(ex);
                return false;
            }
            // AcceptChanges runs only after the commit, so a failed write keeps the row states for
            // a retry. After it, added rows are Unchanged and a later Apply will not insert them
            // again.
            DSEdit.AcceptChanges();
            RefreshListRow(Convert.ToInt32(Row["LINK"]));
            return true;
        }

        /// <summary>
        /// Записывает основную запись и подчиненные записи
        /// </summary>
        protected virtual void WriteRow(NpgsqlConnection connection, NpgsqlTransaction transaction)
        {
            // Deleted child rows are removed first. Their keys are read from the Original version
            // because the current values of a deleted row cannot be read, and keys of 0 or below
            // were never stored.
            foreach (DataTable table in DSEdit.Tables)
            {
                if (table == MainTable || IsNotStored(table))
                {
                    continue;
                }
                var deleted = table.Rows.Cast<DataRow>().Where(r => r.RowState == DataRowState.Deleted)
                    .Select(r => Convert.ToInt32(r["LINK", DataRowVersion.Original])).Where(l => l > 0).ToList();
                if (deleted.Count > 0)
                {
                    DictionaryStore.Delete(connection, transaction, table.TableName, deleted);
                }
            }
            // Inserts and updates then run from the main row down through its child relations.
            WriteTree(connection, transaction, Row);
        }

        /// <summary>
        /// Записывает запись и ее подчиненные записи (ссылка на владельца - код, полученный им в базе)
        /// </summary>
        private static void WriteTree(NpgsqlConnection connection, NpgsqlTransaction transaction, DataRow row)
        {
            // The parent is inserted before its children, so SetLink can give the children the
            // real key before they are written.
            if (row.RowState == DataRowState.Added)
            {
                SetLink(row, DictionaryStore.Insert(connection, transaction, row));
            }
            else if (row.RowState == DataRowState.Modified)
            {
                DictionaryStore.Update(connection, transaction, row);
            }
            foreach (DataRelation relation in row.Table.ChildRelations)
            {
                // Unchanged rows are not written, but their children are still visited, because a
                // child can change without its parent changing.
                foreach (var child in row.GetChildRows(relation))
                {
                    WriteTree(connection, transaction, child);
                }
            }
        }

        /// <summary>
        /// Ставит записи код из базы (ссылки подчиненных записей и полей RefTable меняются вместе с ним)
        /// </summary>
        private static void SetLink(DataRow row, int link)
        {
            var column = row.Table.Columns["LINK"];
            // LINK may be read-only in the schema. It is unlocked only for this assignment, and
            // its previous setting is restored at the end.
            var readOnly = column.ReadOnly;
            column.ReadOnly = false;
            var old = row["LINK"];
            foreach (DataRelation relation in row.Table.ChildRelations)
            {
                // Children are found by the old key and re-pointed before the row's own LINK
                // changes. Afterwards GetChildRows in WriteTree finds them under the new key.
                foreach (var child in row.Table.DataSet.Tables[relation.ChildTable.TableName].Select(
                    string.Format("[{0}] = {1}", relation.ChildColumns[0].ColumnName, ListController.Literal(old))))
                {
                    child[relation.ChildColumns[0]] = link;
                }
            }
            // other rows of the set that refer to the row by a column marked RefTable
            foreach (DataTable table in row.Table.DataSet.Tables)
            {
                foreach (DataColumn reference in table.Columns)
                {
                    // A column matches when its RefTable property equals this table's name. Rows
                    // with the old key in that column get the new key too.
                    if (Equals(reference.ExtendedProperties["RefTable"], row.Table.TableName))
                    {
                        foreach (var other in table.Select(string.Format("[{0}] = {1}", reference.ColumnName, ListController.Literal(old))))
                        {
                            other[reference] = link;
                        }
                    }
                }
            }
            row["LINK"] = link;
            column.ReadOnly = readOnly;
        }

        /// <summary>
        /// Проверка записи перед сохранением: заполнены обязательные поля
        /// </summary>
        protected virtual bool Validate()
        {
            foreach (DataTable table in DSEdit.Tables)
            {
                if (IsNotStored(table))
                {
                    continue;
                }
                // Foreign-key columns of parent relations are skipped below, because SetLink fills
                // them during writing.
                var relationColumns = table.ParentRelations.Cast<DataRelation>().Select(r => r.ChildColumns[0].ColumnName).ToList();
                foreach (DataRow row in table.Rows)
                {
                    // Only added or modified rows are checked.
                    if (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Unchanged)
                    {
                        continue;
                    }
                    foreach (DataColumn column in DictionaryStore.StoredColumns(table))
                    {
                        if (column.ColumnName == "LINK" || relationColumns.Contains(column.ColumnName) || column.GetAllowDBNull())
                        {
                            continue;
                        }
                        // A string made only of spaces counts as empty.
                        if (row.IsNull(column) || row[column] is string && ((string)row[column]).Trim().Length == 0)
                        {
                            ErrorMessage = string.Format("Не заполнено обязательное поле \"{0}\"", column.Caption);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Вспомогательная таблица набора, которая не хранится в базе (свойство NotStored схемы)
        /// </summary>
        protected static bool IsNotStored(DataTable table)
        {
            // Only the presence of the NotStored property matters, not its value.
            return table.ExtendedProperties.Contains("NotStored");
        }

        /// <summary>
        /// Обновляет запись в данных списка после записи в базу
        /// </summary>
        protected void RefreshListRow(int link)
        {
            if (Data == null)
            {
                return;
            }
            var table = Data.DataSet.Tables[0];
            // Only the saved row is re-read, by its key, into the list's table.
            DictionaryStore.Load(table, "link = @link", DictionaryStore.Parameter("link", link));
        }

        private static string DescribeError(PostgresException ex)
        {
            // Three constraint errors are mapped to user messages. Any other error shows the
            // server's message text.
            switch (ex.SqlState)
            {
                case "23503":
                    return "Запись используется в других данных";
                case "23505":
                    return "Запись с таким значением уже есть";
                case "23502":
                    return string.Format("Не заполнено обязательное поле \"{0}\"", ex.ColumnName);
                default:
                    return ex.MessageText;
            }
        }

        #endregion

        #region Удаление и замена

        /// <summary>
        /// Удаляет запись link из базы и из списка. Служебные записи (RestrictedLinks) и используемые записи не удаляются.
        /// </summary>
        public virtual bool Delete(int link)
        {
            ErrorMessage = null;
            // RestrictedLinks gives an inclusive key range. For example, {1, 10} blocks keys 1
            // through 10, and an upper bound of 0 blocks nothing.
            var restricted = new ListController(Code).RestrictedLinks;
            if (restricted[1] > 0 && link >= restricted[0] && link <= restricted[1])
            {
                ErrorMessage = "Служебная запись не может быть удалена";
                return false;
            }
            try
            {
                using (var connection = DataAccess.Open())
                using (var transaction = connection.BeginTransaction())
                {
                    // Only the main-table row is deleted here. A record that is still in use is
                    // refused by the database, and the resulting error is described.
                    DictionaryStore.Delete(connection, transaction, ListController.CreateDataSet(Code).Tables[0].TableName, new[] { link });
                    transaction.Commit();
                }
            }
            catch (PostgresException ex)
            {
                ErrorMessage = DescribeError(ex);
                return false;
            }
            // After the commit, the row is also removed from the list's loaded data if it is
            // there.
            if (Data != null)
            {
                var row = Data.DataSet.Tables[0].Rows.Find(link);
                if (row != null)
                {
                    Data.DataSet.Tables[0].Rows.Remove(row);
                }
            }
            return true;
        }

        /// <summary>
        /// Заменяет во всех ссылающихся таблицах коды linksFrom кодом linkTo;
        /// deleteAfter - затем удаляет замененные записи; checkOnly - только проверяет, что замена возможна;
        /// refresh - перечитывает список
        /// </summary>
        public bool ReplaceLink(List<int> linksFrom, int linkTo, bool deleteAfter, bool checkOnly, bool refresh)
        {
            ErrorMessage = null;
            // The target key is dropped from the sources and duplicates are removed. For example,
            // {5, 7, 5, 9} with linkTo 7 gives {5, 9}.
            var from = linksFrom.Where(l => l != linkTo).Distinct().ToArray();
            if (from.Length == 0 || linkTo <= 0)
            {
                ErrorMessage = "Не выбраны записи для замены";
                return false;
            }
            var tableName = ListController.CreateDataSet(Code).Tables[0].TableName;
            try
            {
                using (var connection = DataAccess.Open())
                using (var transaction = connection.BeginTransaction())
                {
                    // Each reference is a table and column pair. Every row in it holding a source
                    // key is pointed at linkTo in one UPDATE.
                    foreach (var reference in DictionaryStore.GetReferences(connection, transaction, tableName))
                    {
                        using (var command = new NpgsqlCommand(
                            string.Format("UPDATE {0} SET {1} = @to WHERE {1} = ANY(@from)", DictionaryStore.DbName(reference.Key), DictionaryStore.DbName(reference.Value)),
                            connection, transaction))
                        {
                            command.Parameters.Add(DictionaryStore.Parameter("to", linkTo));
                            command.Parameters.Add(DictionaryStore.Parameter("from", from));
                            command.ExecuteNonQuery();
                        }
                    }
                    if (deleteAfter)
                    {
                        DictionaryStore.Delete(connection, transaction, tableName, from);
                    }
                    // With checkOnly, every statement still runs, so database errors show up, and
                    // then the transaction is rolled back.
                    if (checkOnly)
                    {
                        transaction.Rollback();
                    }
                    else
                    {
                        transaction.Commit();
                    }
                }
            }
            catch (PostgresException ex)
            {
                ErrorMessage = DescribeError(ex);
                return false;
            }
            if (refresh && List != null)
            {
                // The list is re-read only on request, because replacing keys can change many
                // loaded rows.
                List.GetData();
            }
            return true;
        }

        #endregion

        /// <summary>
        /// После создания новой записи (наследники заполняют значения по умолчанию)
        /// </summary>
        protected virtual void OnAdded()
        {
        }

        /// <summary>
        /// Следующий номер порядка среди записей родителя linkSelf
        /// </summary>
        private int NextOrder(int linkSelf)
        {
            var table = DictionaryStore.DbName(MainTable.TableName);
            // IS NOT DISTINCT FROM also matches null, so with linkSelf 0 the query counts
            // top-level rows, whose link_self is empty.
            var value = MainTable.Columns.Contains("LINK_SELF")
                            ? DataAccess.ExecuteScalar("SELECT max(ord) FROM " + table + " WHERE link_self IS NOT DISTINCT FROM @self",
                                                       DataAccess.Param("self", linkSelf > 0 ? (object)linkSelf : null))
                            : DataAccess.ExecuteScalar("SELECT max(ord) FROM " + table);
            // For example, a maximum of 4 gives 5, and no result gives 1.
            return value == null ? 1 : Convert.ToInt32(value) + 1;
        }

        public override void Dispose()
        {
            // Disposing drops any open edit without writing it.
            Cancel();
        }
    }
}
