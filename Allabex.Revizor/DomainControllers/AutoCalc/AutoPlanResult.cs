using System.Data;

namespace Allabex.Revizor.DomainControllers.AutoCalc
{
    /// <summary>
    /// Результат автоплана: организации, включенные в план, и выбор пользователя.
    /// </summary>
    public class AutoPlanResult
    {
        /// <summary>
        /// Организации, включенные в план (LINK, NAME, PERIODICITY, LAST_REVIZ)
        /// </summary>
        public DataTable Orgs { get; set; }

        /// <summary>
        /// Выбор пользователя
        /// </summary>
        public AutoPlanResultState State { get; set; }
    }
}
