namespace Allabex.Revizor.Functions
{
    /// <summary>
    /// Функции калькулятора выражений комплекса КС.
    /// </summary>
    public static class FunctionsKS
    {
    }
}
