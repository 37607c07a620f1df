namespace Allabex.Core.Calculator.Functions
{
    /// <summary>
    /// Общие функции калькулятора выражений.
    /// </summary>
    public static class Functions
    {
    }
}
