namespace Allabex.Revizor.DomainControllers.AutoCalc
{
    /// <summary>
    /// Выбор пользователя после автоплана.
    /// </summary>
    public enum AutoPlanResultState
    {
        /// <summary>
        /// План принят
        /// </summary>
        OK,
        /// <summary>
        /// План принят, нужно выполнить расчет
        /// </summary>
        RunCalc,
        /// <summary>
        /// Расчет не выполняется
        /// </summary>
        NoCalc
    }
}
