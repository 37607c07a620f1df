using System;
using System.Collections.Generic;

namespace Allabex.Core.Calculator.Functions
{
    /// <summary>
    /// Калькулятор формул: классы функций, которые формулы могут вызывать
    /// </summary>
    public static class RCalculator
    {
        /// <summary>
        /// Классы функций калькулятора (расширения)
        /// </summary>
        public static List<Type> Extentions { get; set; }
    }
}
