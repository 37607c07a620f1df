using System;
using Allabex.Core.Data;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Задачи ревизий (документы ревизии с датой окончания) для диаграммы Ганта, графика и
    /// календаря: начало - дата документа, окончание - дата окончания, выполнена - есть дата утверждения;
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
                "SELECT d.link, d.reviz, COALESCE(d.content, d.number, '') AS name, COALESCE(d.dt, r.dt1, d.dtend) AS dt_begin, " +
                "d.dtend AS dt_end, d.dtutv IS NOT NULL AS done, (d.dtutv IS NULL AND d.dtend < current_date) AS overdue " +
                "FROM revizdoc d LEFT JOIN reviz r ON r.link = d.reviz " +
                "WHERE d.dtend IS NOT NULL AND (@reviz = 0 OR d.reviz = @reviz) ORDER BY d.dtend, d.link",
                DataAccess.Param("reviz", Reviz));
            Data = RevizorStore.ToListData(table);
        }
    }
}
