using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Allabex.Core.Data;
using Allabex.Core.Utils;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Документы ревизии по задачам: таблица задач (S_TASK) и их документы (DOCUMENTS)
    /// </summary>
    public static class TaskDocuments
    {
        /// <summary>
        /// Задачи tasks (вида работ work, 0 - любого) с документами набора списка документов:
        /// таблица S_TASK и подчиненная ей по S_TASK таблица DOCUMENTS
        /// </summary>
        public static DataSet JoinSTaskWithDocuments(this DataSet documents, List<int> tasks, int work)
        {
            var result = new DataSet();
            var stask = RevizorStore.Query("S_TASK",
                "SELECT t.link, t.code, t.name FROM s_task t WHERE t.link = ANY(@tasks) " +
                "AND (@work = 0 OR t.s_work IS NULL OR t.s_work = @work OR EXISTS (SELECT 1 FROM t_stask_swork w WHERE w.s_task = t.link AND w.s_work = @work)) " +
                "ORDER BY t.link",
                DataAccess.Param("tasks", tasks.ToArray()), DataAccess.Param("work", work));
            result.Tables.Add(stask);
            var source = documents.Tables.Count > 0 ? documents.Tables[0] : null;
            var links = source == null || !source.Columns.Contains("LINK") ? new int[0] :
                source.Select().Select(r => Convert.ToInt32(r["LINK"])).ToArray();
            var docs = RevizorStore.Query("DOCUMENTS",
                "SELECT d.link, d.s_task, d.s_docvid, d.type, d.number, d.dt, d.dtend, d.dtutv, d.link_self, d.s_personorg AS s_person, d.content " +
                "FROM revizdoc d WHERE d.link = ANY(@links) AND d.s_task = ANY(@tasks) ORDER BY d.dt, d.link",
                DataAccess.Param("links", links), DataAccess.Param("tasks", tasks.ToArray()));
            result.Tables.Add(docs);
            result.Relations.Add("S_TASK_DOCUMENTS", stask.Columns["LINK"], docs.Columns["S_TASK"], false);
            return result;
        }

        /// <summary>
        /// Документ, за которым следует документ row (по LINK_SELF); null - нет
        /// </summary>
        public static DataRow GetParentRow(this DataRow row)
        {
            if (row.IsNull("LINK_SELF"))
            {
                return null;
            }
            var link = Convert.ToInt32(row["LINK_SELF"]);
            var parent = row.Table.Select().FirstOrDefault(r => Convert.ToInt32(r["LINK"]) == link);
            if (parent != null)
            {
                return parent;
            }
            var table = RevizorStore.Query("DOCUMENTS", "SELECT * FROM revizdoc WHERE link = @link", DataAccess.Param("link", link));
            return table.Rows.Count > 0 ? table.Rows[0] : null;
        }
    }

    /// <summary>
    /// Периоды дат
    /// </summary>
    public static class DateController
    {
        /// <summary>
        /// Число дней периода begin - end (обе даты включительно)
        /// </summary>
        public static int CntDaysInPeriod(DateTime begin, DateTime end)
        {
            return (end.Date - begin.Date).Days + 1;
        }
    }

}
