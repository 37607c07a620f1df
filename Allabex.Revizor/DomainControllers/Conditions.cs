/*
 * Comparison operators a filter parameter can use; each carries a Description that is shown to the
 * user.
 */
using System.ComponentModel;

namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Условие сравнения параметра фильтра
    /// </summary>
    public enum Conditions
    {
        /// <summary>
        /// eUndefined is 0, so a parameter with no condition set holds it. The rest follow as 1 to
        /// 10, and FilterSerializer stores these integers, so reordering the members would change
        /// the meaning of saved filters.
        /// </summary>
        [Description("Не задано")]
        eUndefined = 0,
        [Description("Равно")]
        Equals,
        [Description("Не равно")]
        NotEquals,
        [Description("Больше")]
        GreaterThan,
        [Description("Меньше")]
        LessThan,
        [Description("Больше или равно")]
        GreaterThanOrEqualTo,
        [Description("Меньше или равно")]
        LessThanOrEqualTo,
        [Description("Содержит")]
        Contains,
        [Description("Не содержит")]
        DoesNotContain,
        [Description("Начинается с")]
        StartsWith,
        [Description("Заканчивается на")]
        EndsWith
    }
}
