using System;
using Allabex.Core.Data;
using Allabex.Core.Exceptions;
using Allabex.Revizor.Misc;

namespace Allabex.Revizor.DomainControllers.AutoCalc
{
    /// <summary>
    /// Автоплан: включает в план ревизий организации, у которых к году плана подошел срок
    /// ревизии (год последней ревизии + периодичность), и еще не ревизованные.
    /// </summary>
    public static class AutoPlanController
    {
        /// <summary>
        /// Параметр: код плана
        /// </summary>
        public const string PLAN_PARAMETER = "@nPlan";

        /// <summary>
        /// Выполняет автоплан для плана из параметра @nPlan и возвращает включенные организации.
        /// Организации, уже стоящие в плане, не добавляются повторно.
        /// </summary>
        public static AutoPlanResult Get(Parameters parameters)
        {
            var parameter = parameters.GetParameterByName(PLAN_PARAMETER);
            if (parameter == null || parameter.Value == null)
            {
                throw new ArgumentException("Не задан план для автоплана", "parameters");
            }
            var plan = Convert.ToInt32(parameter.Value);
            var year = DataAccess.ExecuteScalar("SELECT code FROM s_plan WHERE link = @plan", DataAccess.Param("plan", plan));
            if (year == null)
            {
                throw new IncorrectSqlResultException(string.Format("План {0} не найден", plan));
            }

            var orgs = DataAccess.Fill(
                "WITH due AS (" +
                " SELECT o.link, o.name, o.periodicity, o.last_reviz, nextval(pg_get_serial_sequence('reviz', 'link')) AS reviz FROM s_org o" +
                " WHERE (o.last_reviz IS NULL OR CAST(extract(year FROM o.last_reviz) AS integer) + o.periodicity <= @year)" +
                " AND NOT EXISTS (SELECT 1 FROM reviz r JOIN t_reviz_sorg t ON t.reviz = r.link WHERE r.s_plan = @plan AND t.s_orgc = o.link))," +
                " added AS (INSERT INTO reviz (link, s_plan, auto) SELECT reviz, @plan, true FROM due)," +
                " added_org AS (INSERT INTO t_reviz_sorg (reviz, s_orgc) SELECT reviz, link FROM due)" +
                " SELECT link AS \"LINK\", name AS \"NAME\", periodicity AS \"PERIODICITY\", last_reviz AS \"LAST_REVIZ\"" +
                " FROM due ORDER BY last_reviz NULLS FIRST, name",
                DataAccess.Param("plan", plan), DataAccess.Param("year", Convert.ToInt32(year)));
            return new AutoPlanResult { Orgs = orgs, State = AutoPlanResultState.NoCalc };
        }
    }
}
