namespace Allabex.Core.Calculator.Functions
{
    /// <summary>
    /// Общие функции калькулятора формул
    /// </summary>
    public static class Functions
    {
    }
}
