/*
 * Finds the LINK codes of records whose LINK_SELF equals the LINK of Row, by querying MainTable's
 * table name in lower case.
 */
using System.Collections.Generic;
using System.Data;
using Allabex.Core.Data;

namespace Allabex.Revizor.DomainControllers
{
    public partial class UpdController
    {
        /// <summary>
        /// Коды записей, подчиненных редактируемой записи (LINK_SELF = LINK записи); пусто, если у таблицы нет LINK_SELF
        /// </summary>
        public List<int> GetSlaveRows()
        {
            var links = new List<int>();
            // With no Row, a null LINK or no LINK_SELF column, an empty list is returned and no
            // query runs.
            if (Row == null || Row.IsNull("LINK") || !MainTable.Columns.Contains("LINK_SELF"))
                return links;
            var table = DataAccess.Fill(string.Format("SELECT link FROM {0} WHERE link_self = @link", MainTable.TableName.ToLowerInvariant()),
                                        DataAccess.Param("link", Row["LINK"]));
            foreach (DataRow row in table.Rows)
                links.Add((int)row[0]);
            return links;
        }
    }
}
