using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using Allabex.Core.Logging;
using Allabex.Core.Utils;

namespace Allabex.Core.ResourcesHelper
{
    /// <summary>
    /// Строки, изображения и потоки, встроенные в сборки приложения.
    /// </summary>
    public static class ResourceHelper
    {
        private const string DEFAULT_STRINGS = "Allabex.Core.Views";

        /// <summary>
        /// Строка из таблицы строк Allabex.Core.Views.
        /// </summary>
        public static string LoadString(string key)
        {
            return LoadString(DEFAULT_STRINGS, key);
        }

        /// <summary>
        /// Строка из таблицы строк (встроенный ресурс "таблица.resources" одной из сборок приложения);
        /// null, если такой строки нет.
        /// </summary>
        public static string LoadString(string table, string key)
        {
            var assembly = FindAssembly(table + ".resources");
            var value = assembly != null ? new ResourceManager(table, assembly).GetString(key) : null;
            if (value == null)
            {
                Loggers.Main.WarnFormat("Не найдена строка {0} в ресурсах {1}", key, table);
            }
            return value;
        }

        /// <summary>
        /// Изображение по полному имени ресурса в одной из сборок приложения.
        /// </summary>
        /// <param name="fullName">Полное имя ресурса</param>
        /// <param name="throwIfMissing">Выбросить исключение, если ресурса нет (иначе - null)</param>
        public static Image LoadImage(string fullName, bool throwIfMissing)
        {
            var assembly = FindAssembly(fullName);
            if (assembly == null)
            {
                if (throwIfMissing)
                {
                    throw new MissingManifestResourceException(string.Format("Не найден ресурс {0}", fullName));
                }
                return null;
            }
            return LoadImage(assembly, fullName, throwIfMissing);
        }

        /// <summary>
        /// Изображение из ресурса сборки.
        /// </summary>
        public static Image LoadImage(Assembly assembly, string fullName, bool throwIfMissing)
        {
            var stream = LoadStream(assembly, fullName);
            if (stream == null)
            {
                if (throwIfMissing)
                {
                    throw new MissingManifestResourceException(string.Format("Сборка {0} не содержит ресурс {1}", assembly.GetName().Name, fullName));
                }
                return null;
            }
            using (stream)
            {
                // The bitmap is copied so that it does not depend on the stream.
                using (var image = Image.FromStream(stream))
                {
                    return new Bitmap(image);
                }
            }
        }

        /// <summary>
        /// Поток ресурса сборки; null, если его нет.
        /// </summary>
        public static Stream LoadStream(Assembly assembly, string fullName)
        {
            return assembly.GetManifestResourceStream(fullName);
        }

        /// <summary>
        /// Есть ли в сборке ресурс с таким полным именем.
        /// </summary>
        public static bool AssemblyContainsResource(Assembly assembly, string fullName)
        {
            return Array.IndexOf(assembly.GetManifestResourceNames(), fullName) >= 0;
        }

        /// <summary>
        /// Полное имя ресурса сборки, оканчивающееся на ".имя.расширение" (без учета регистра); null, если его нет.
        /// </summary>
        public static string AssemblyFindResource(Assembly assembly, string name, string extension)
        {
            var suffix = "." + name + "." + extension;
            foreach (var resource in assembly.GetManifestResourceNames())
            {
                if (resource.EndsWith(suffix, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(resource, name + "." + extension, StringComparison.OrdinalIgnoreCase))
                {
                    return resource;
                }
            }
            return null;
        }

        /// <summary>
        /// Значок, связанный с файлом.
        /// </summary>
        public static Image ExtractAssociatedImage(string fileName)
        {
            using (var icon = Icon.ExtractAssociatedIcon(fileName))
            {
                return icon.ToBitmap();
            }
        }

        private static Assembly FindAssembly(string resourceName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!assembly.IsDynamic && AssemblyContainsResource(assembly, resourceName))
                {
                    return assembly;
                }
            }
            // The resource may live in an assembly that is not loaded yet and is named after it.
            var name = resourceName;
            while (name.LastIndexOf('.') > 0)
            {
                name = name.Substring(0, name.LastIndexOf('.'));
                var assembly = ReflectionHelper.GetAssembly(name);
                if (assembly != null && AssemblyContainsResource(assembly, resourceName))
                {
                    return assembly;
                }
            }
            return null;
        }
    }
}
