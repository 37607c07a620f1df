using System.IO;
using System.Web.Hosting;

namespace Allabex.Core.Utils
{
    /// <summary>
    /// Пути к рабочим папкам приложения
    /// </summary>
    public static class PathHelper
    {
        /// <summary>
        /// Папка временных файлов (отчеты, загруженные файлы): в веб-приложении - temp в корне сайта
        /// </summary>
        public static string TempPath
        {
            get
            {
                var path = HostingEnvironment.IsHosted
                               ? Path.Combine(HostingEnvironment.ApplicationPhysicalPath, "temp")
                               : Path.GetTempPath();
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
