using System;
using System.IO;
using System.Reflection;

namespace Allabex.Core.Utils
{
    /// <summary>
    /// Работа со сборками
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// Сборка по имени или имени файла ("Имя.dll"): сначала среди загруженных, затем загрузкой по имени
        /// </summary>
        public static Assembly GetAssembly(string assemblyName)
        {
            var name = assemblyName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase)
                           ? Path.GetFileNameWithoutExtension(assemblyName)
                           : new AssemblyName(assemblyName).Name;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (string.Compare(assembly.GetName().Name, name, true) == 0)
                    return assembly;
            }
            return Assembly.Load(name);
        }
    }
}
