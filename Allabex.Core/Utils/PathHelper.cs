using System;
using System.IO;
using System.Web;
using Allabex.Core.Data;

namespace Allabex.Core.Utils
{
    /// <summary>
    /// Временные папки приложения и пользователей.
    /// </summary>
    public static class PathHelper
    {
        /// <summary>
        /// Временная папка: Temp веб-приложения или временная папка системы.
        /// </summary>
        public static string TempPath
        {
            get
            {
                var path = HttpRuntime.AppDomainAppPath != null
                               ? Path.Combine(HttpRuntime.AppDomainAppPath, "Temp")
                               : Path.GetTempPath();
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Новое имя файла с данным расширением во временной папке.
        /// </summary>
        public static string GetTempFileName(string extension)
        {
            return Path.Combine(TempPath, Guid.NewGuid().ToString("N") + "." + extension);
        }

        /// <summary>
        /// Временная папка пользователя.
        /// </summary>
        public static string GetUserPath(string userName)
        {
            var path = Path.Combine(TempPath, userName);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Временная папка текущего пользователя.
        /// </summary>
        public static string UserPath
        {
            get
            {
                var settings = ConnectionSettings.Current;
                return settings != null ? GetUserPath(settings.UserName) : TempPath;
            }
        }
    }
}
