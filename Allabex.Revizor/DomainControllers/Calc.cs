namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Типы расчетных показателей и реквизитов
    /// </summary>
    public static class Calc
    {
        /// <summary>
        /// Тип по его номеру
        /// </summary>
        public static CalcType ToType(int type)
        {
            return (CalcType)type;
        }
    }
}
