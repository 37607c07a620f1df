using System;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Редактирование планов ревизий; признак скрытия плана в списке ревизий
    /// </summary>
    public partial class PlanUpdController
    {
        /// <summary>
        /// Не показывать выбор плана в списке ревизий
        /// </summary>
        public static bool HideSPlan { get; set; }
    }
}
