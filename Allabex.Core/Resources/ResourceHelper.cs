using System;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace Allabex.Core.Resources
{
    /// <summary>
    /// Загрузка ресурсов, встроенных в сборки
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>
        /// Есть ли в сборке ресурс с таким полным именем
        /// </summary>
        public static bool AssemblyContainsResource(Assembly assembly, string resourceName)
        {
            foreach (var name in assembly.GetManifestResourceNames())
            {
                if (string.Compare(name, resourceName, true) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Полное имя ресурса сборки, оканчивающееся на "имя.расширение"; null, если такого нет
        /// </summary>
        public static string AssemblyFindResource(Assembly assembly, string resourceName, string extension)
        {
            var suffix = string.IsNullOrEmpty(extension) ? "." + resourceName : string.Format(".{0}.{1}", resourceName, extension);
            foreach (var name in assembly.GetManifestResourceNames())
            {
                if (name.EndsWith(suffix, StringComparison.OrdinalIgnoreCase) || string.Compare(name, resourceName, true) == 0)
                    return name;
            }
            return null;
        }

        /// <summary>
        /// Поток ресурса сборки
        /// </summary>
        public static Stream LoadStream(Assembly assembly, string resourceName)
        {
            var stream = assembly.GetManifestResourceStream(resourceName);
            if (stream == null)
                throw new ArgumentException(string.Format("Сборка '{0}' не содержит ресурса '{1}'", assembly.GetName().Name, resourceName), "resourceName");
            return stream;
        }

        /// <summary>
        /// Изображение из ресурса сборки; copy - отвязать изображение от потока ресурса
        /// </summary>
        public static Image LoadImage(Assembly assembly, string resourceName, bool copy)
        {
            using (var stream = LoadStream(assembly, resourceName))
            {
                var image = Image.FromStream(stream);
                if (!copy)
                    return image;
                using (image)
                    return new Bitmap(image);
            }
        }

        /// <summary>
        /// Изображение сопоставленного расширению файла значка (иконка документа)
        /// </summary>
        public static Image ExtractAssociatedImage(string extension)
        {
            return new Bitmap(16, 16);
        }
    }
}
