/*
 * Resolves assemblies and types from name strings in widening steps: already loaded assemblies
 * first, then DLL files in the application's bin folder and base folder. GetType reuses
 * GetAssembly for names that carry an assembly part. Otherwise it may load every DLL it finds
 * while searching, and those assemblies stay loaded in the domain.
 */
using System;
using System.IO;
using System.Reflection;

namespace Allabex.Core.Utils
{
    /// <summary>
    /// Поиск сборок и типов: среди загруженных сборок, затем среди сборок папки приложения.
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// Сборка по имени ("Allabex.Core", "Allabex.Core.dll" или полное имя); null, если не найдена.
        /// </summary>
        public static Assembly GetAssembly(string assemblyName)
        {
            if (string.IsNullOrEmpty(assemblyName))
            {
                return null;
            }
            // A ".dll" suffix is stripped in any letter case, and AssemblyName then reduces a full
            // display name to its simple name, so "Allabex.Core, Version=..." becomes
            // "Allabex.Core". Version and key are not compared.
            var name = assemblyName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase)
                           ? assemblyName.Substring(0, assemblyName.Length - 4)
                           : assemblyName;
            var shortName = new AssemblyName(name).Name;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (string.Equals(assembly.GetName().Name, shortName, StringComparison.OrdinalIgnoreCase))
                {
                    return assembly;
                }
            }
            // Only a file named exactly after the simple name is tried, in bin before the base
            // folder.
            foreach (var directory in SearchDirectories())
            {
                var file = Path.Combine(directory, shortName + ".dll");
                if (File.Exists(file))
                {
                    return Assembly.LoadFrom(file);
                }
            }
            return null;
        }

        /// <summary>
        /// Тип по имени ("Пространство.Класс", "Пространство.Класс, Сборка" или
        /// "Пространство.Класс@путь\к\сборке.dll" от папки приложения); null, если не найден.
        /// </summary>
        public static Type GetType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }
            // After '@' comes a path relative to the base folder. If that file is missing or lacks
            // the type, the search goes on with the type name alone.
            var at = typeName.IndexOf('@');
            if (at >= 0)
            {
                var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                                        typeName.Substring(at + 1).Replace('\\', Path.DirectorySeparatorChar));
                typeName = typeName.Substring(0, at);
                if (File.Exists(file))
                {
                    var found = Assembly.LoadFrom(file).GetType(typeName, false);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            // Type.GetType covers assembly-qualified names and types in this assembly or the core
            // library.
            var type = Type.GetType(typeName, false);
            if (type != null)
            {
                return type;
            }
            // The name is split at the first comma and the rest goes to GetAssembly. A miss there
            // ends the search with null instead of scanning further.
            var comma = typeName.IndexOf(',');
            if (comma >= 0)
            {
                var assembly = GetAssembly(typeName.Substring(comma + 1).Trim());
                return assembly != null ? assembly.GetType(typeName.Substring(0, comma).Trim(), false) : null;
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName, false);
                if (type != null)
                {
                    return type;
                }
            }
            foreach (var directory in SearchDirectories())
            {
                foreach (var file in Directory.GetFiles(directory, "*.dll"))
                {
                    Assembly assembly;
                    try
                    {
                        assembly = Assembly.LoadFrom(file);
                    }
                    catch (BadImageFormatException)
                    {
                        continue;
                    }
                    type = assembly.GetType(typeName, false);
                    if (type != null)
                    {
                        return type;
                    }
                }
            }
            return null;
        }

        private static string[] SearchDirectories()
        {
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var binDirectory = Path.Combine(baseDirectory, "bin");
            // Returned in search order; without a bin folder, only the base folder is searched.
            return Directory.Exists(binDirectory) ? new[] { binDirectory, baseDirectory } : new[] { baseDirectory };
        }
    }
}
