/*
 * List controller for dictionary tables that moves one record a single position among the records
 * sharing its parent and writes the new order values to the database. DataUtils.Renumber changes
 * those values in memory, and only the rows it modified are then updated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Allabex.Core.Data;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Список справочника (код DICTIONARY_*)
    /// </summary>
    public class DictionaryListController : ListController
    {
        public DictionaryListController(string code)
            : base(code)
        {
        }

        /// <summary>
        /// Контроллер записи справочника
        /// </summary>
        public new DictionaryUpdController UpdController
        {
            get { return (DictionaryUpdController)base.UpdController; }
        }

        /// <summary>
        /// Переставляет запись link на одну позицию среди записей родителя linkSelf (поле порядка field) и записывает новый порядок
        /// </summary>
        public void ReorderRow(int linkSelf, int link, ReorderStatus status, string field)
        {
            // Loads the list on demand so the siblings come from the current data.
            if (Data == null)
            {
                GetData();
            }
            var table = Data.DataSet.Tables[0];
            var row = table.Rows.Find(link);
            if (row == null || !table.Columns.Contains(field))
            {
                return;
            }
            // Siblings share LINK_SELF. A linkSelf of 0 or less selects top-level rows with a null
            // parent, and a table without LINK_SELF treats every row as a sibling.
            var filter = table.Columns.Contains("LINK_SELF")
                             ? (linkSelf > 0 ? string.Format("LINK_SELF = {0}", linkSelf) : "LINK_SELF IS NULL")
                             : string.Empty;
            var siblings = table.Select(filter, field + ", LINK").ToList();
            DataUtils.Renumber(siblings, row, status, field);
            // Only rows that Renumber actually modified get an UPDATE. AcceptChanges afterwards
            // stops them counting as modified on the next reorder.
            foreach (var changed in siblings.Where(r => r.RowState == DataRowState.Modified))
            {
                DataAccess.ExecuteNonQuery(
                    string.Format("UPDATE {0} SET {1} = @ord WHERE link = @link", DictionaryStore.DbName(table.TableName), DictionaryStore.DbName(field)),
                    DataAccess.Param("ord", changed[field]), DataAccess.Param("link", changed["LINK"]));
            }
            table.AcceptChanges();
        }
    }
}
