using System;
using Allabex.Core.Data;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Задачи ревизий (документы ревизии со сроком исполнения) для диаграммы Ганта, графика и
    /// календаря: начало - дата документа, окончание - срок, выполнена - есть дата исполнения;
    /// Reviz - ревизия (0 - все).
    /// </summary>
    [Serializable]
    public partial class TaskListController : ListController
    {
        public TaskListController()
            : base("TASK_LIST")
        {
        }

        public int Reviz { get; set; }

        public override void GetData()
        {
            var table = RevizorStore.Query("TASK",
                "SELECT d.link, d.reviz, COALESCE(d.content, d.number, '') AS name, COALESCE(d.dt, r.dt1, d.dt_term) AS dt_begin, " +
                "d.dt_term AS dt_end, d.dt_exec IS NOT NULL AS done, (d.dt_exec IS NULL AND d.dt_term < current_date) AS overdue " +
                "FROM revizdoc d LEFT JOIN reviz r ON r.link = d.reviz " +
                "WHERE d.dt_term IS NOT NULL AND (@reviz = 0 OR d.reviz = @reviz) ORDER BY d.dt_term, d.link",
                DataAccess.Param("reviz", Reviz));
            Data = RevizorStore.ToListData(table);
        }
    }
}
