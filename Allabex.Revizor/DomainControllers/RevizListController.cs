using System;
using System.Collections.Generic;
using System.Data;
using Allabex.Core.Data;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Список ревизий: фильтр по периоду проведения, периоду проверяемых средств и плану;
    /// редактирование - RevizUpdController.
    /// </summary>
    [Serializable]
    public partial class RevizListController : PeriodListController
    {
        /// <summary>
        /// Столбец списка с числом просроченных задач ревизии (есть только у ревизий с просрочкой)
        /// </summary>
        public static string TaskOverdueColumnName = "TASK_OVERDUE";

        public RevizListController()
            : base("REVIZ_LIST")
        {
        }

        /// <summary>
        /// Контроллер редактирования ревизии
        /// </summary>
        public new RevizUpdController UpdController
        {
            get { return (RevizUpdController)base.UpdController; }
        }

        protected override UpdController CreateUpdController()
        {
            return new RevizUpdController();
        }

        /// <summary>
        /// Планы, ревизии которых показываются (null - все)
        /// </summary>
        public List<int> RazdelPlan { get; set; }

        public void PrepareArgs(DateTime dBegin, DateTime dEnd, DateTime dBeginMoney, DateTime dEndMoney, List<int> plans)
        {
            DBegin = dBegin;
            DEnd = dEnd;
            DBeginMoney = dBeginMoney;
            DEndMoney = dEndMoney;
            RazdelPlan = plans;
            WhereArgs["DT1"] = dBegin;
            WhereArgs["DT2"] = dEnd;
            WhereArgs["DTM1"] = dBeginMoney;
            WhereArgs["DTM2"] = dEndMoney;
            WhereArgs["PLAN"] = RevizorStore.LinksArg(plans);
            WhereArgs["OrgP"] = Misc.User.Org;
        }

        public new void LoadProfile(string user)
        {
            var values = LoadPeriods(user);
            if (values == null)
            {
                return;
            }
            RazdelPlan = RevizorStore.ToLinks(values, 4);
        }

        public new void SaveProfile(string user)
        {
            SavePeriods(user, RevizorStore.FromLinks(RazdelPlan));
        }

        /// <summary>
        /// Данные списка; refresh - прочитать заново, иначе только если их нет
        /// </summary>
        public void GetData(bool refresh)
        {
            if (refresh || Data == null)
            {
                GetData();
            }
        }

        /// <summary>
        /// Ревизии, период которых пересекается с заданными периодами, из выбранных планов;
        /// при заданной организации пользователя - только ревизии с ее участием. Столбец TASK_OVERDUE -
        /// число задач (документов ревизии) с прошедшей датой окончания без даты утверждения.
        /// </summary>
        public override void GetData()
        {
            if (!WhereArgs.ContainsKey("DT1"))
            {
                PrepareArgs(DBegin, DEnd, DBeginMoney, DEndMoney, RazdelPlan);
            }
            var table = RevizorStore.Query("REVIZ",
                "SELECT r.*, (SELECT string_agg(o.s_orgc::text, ',') FROM t_reviz_sorg o WHERE o.reviz = r.link) AS orgs, " +
                "(SELECT NULLIF(count(*), 0) FROM revizdoc t WHERE t.reviz = r.link AND t.dtutv IS NULL AND t.dtend < current_date) AS task_overdue " +
                "FROM reviz r WHERE (r.dt1 IS NULL OR r.dt1 <= @dt2) AND (r.dt2 IS NULL OR r.dt2 >= @dt1) " +
                "AND (r.dtmoney1 IS NULL OR r.dtmoney1 <= @dtm2) AND (r.dtmoney2 IS NULL OR r.dtmoney2 >= @dtm1) " +
                "AND (@plans::integer[] IS NULL OR r.s_plan = ANY(@plans)) AND (@orgp = 0 OR EXISTS (SELECT 1 FROM t_reviz_sorg p WHERE p.reviz = r.link AND p.s_orgp = @orgp)) ORDER BY r.dt1, r.link",
                DataAccess.Param("dt1", WhereArgs["DT1"]), DataAccess.Param("dt2", WhereArgs["DT2"]),
                DataAccess.Param("dtm1", WhereArgs["DTM1"]), DataAccess.Param("dtm2", WhereArgs["DTM2"]),
                DataAccess.Param("plans", WhereArgs["PLAN"]), DataAccess.Param("orgp", WhereArgs["OrgP"]));
            if (table.Columns.Contains(TaskOverdueColumnName))
            {
                // The column is dropped when no audit has overdue tasks, so the row colouring
                // (which looks for the column) applies only where there is something overdue.
                bool any = false;
                foreach (DataRow row in table.Rows)
                {
                    any |= !row.IsNull(TaskOverdueColumnName);
                }
                if (!any)
                {
                    table.Columns.Remove(TaskOverdueColumnName);
                }
            }
            Data = RevizorStore.ToListData(table);
        }
    }
}
