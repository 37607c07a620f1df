namespace Allabex.Revizor.Functions
{
    /// <summary>
    /// Функции калькулятора формул комплекса "Ревизор"
    /// </summary>
    public static class FunctionsRKS
    {
    }
}
