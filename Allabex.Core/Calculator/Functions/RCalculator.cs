using System;
using System.Collections.Generic;

namespace Allabex.Core.Calculator.Functions
{
    /// <summary>
    /// Калькулятор выражений: классы функций, доступных в выражениях.
    /// </summary>
    public static class RCalculator
    {
        private static List<Type> m_extentions = new List<Type> { typeof(Functions) };

        /// <summary>
        /// Классы функций калькулятора (задаются при входе в комплекс).
        /// </summary>
        public static List<Type> Extentions
        {
            get { return m_extentions; }
            set { m_extentions = value ?? new List<Type>(); }
        }
    }
}
