namespace Allabex.Revizor.Functions
{
    /// <summary>
    /// Функции калькулятора выражений комплекса РКС.
    /// </summary>
    public static class FunctionsRKS
    {
    }
}
