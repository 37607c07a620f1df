using System;
using System.IO;

namespace Allabex.WCF.UpdateService.Common
{
    /// <summary>
    /// Версия обновления приложения (каталог обновлений вида &lt;приложение&gt;\&lt;версия&gt;)
    /// </summary>
    public class UpdateInfo : IComparable<UpdateInfo>
    {
        /// <summary>
        /// Обновление приложения
        /// </summary>
        /// <param name="appName">Имя приложения</param>
        public UpdateInfo(string appName)
        {
            AppName = appName;
        }

        /// <summary>
        /// Имя приложения
        /// </summary>
        public string AppName { get; private set; }

        /// <summary>
        /// Каталог версии
        /// </summary>
        public string VersionDir { get; set; }

        /// <summary>
        /// Версия
        /// </summary>
        public Version Version { get; private set; }

        /// <summary>
        /// Версия строкой
        /// </summary>
        public string VersionString
        {
            get { return Version == null ? string.Empty : Version.ToString(); }
        }

        /// <summary>
        /// Получить версию из имени каталога версии
        /// </summary>
        /// <returns>true, если имя каталога является номером версии</returns>
        public bool TryGetVersionFromVersionDir()
        {
            if (string.IsNullOrEmpty(VersionDir))
                return false;

            Version version;
            if (!Version.TryParse(Path.GetFileName(VersionDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)), out version))
                return false;

            Version = version;
            return true;
        }

        public int CompareTo(UpdateInfo other)
        {
            if (other == null)
                return 1;
            if (Version == null)
                return other.Version == null ? 0 : -1;
            return Version.CompareTo(other.Version);
        }

        public override string ToString()
        {
            return VersionString;
        }
    }
}
