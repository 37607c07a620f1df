/*
 * Reads the database connection string and feature switches from the application configuration
 * once, when the class is first used, into one shared object. Missing or unreadable values fall
 * back to fixed defaults, except the connection string, whose absence is reported only when
 * ConnectionString is read. Every property has a setter, so code can override a value for the rest
 * of the process.
 */
using System;
using System.Configuration;
using Allabex.Core.Logging;
using Allabex.Core.ReportManager.Configuration;
using Npgsql;

namespace Allabex.Core.Configuration
{
    /// <summary>
    /// Настройки приложения. Читаются из конфигурации приложения (appSettings и строка
    /// подключения "Allabex" в connectionStrings).
    /// </summary>
    public sealed class SystemSettings
    {
        private const string CONNECTION_STRING_NAME = "Allabex";

        /// <summary>
        /// Built by the type initializer, so a constructor exception surfaces as
        /// TypeInitializationException on first access, and later edits to the configuration file
        /// are not seen.
        /// </summary>
        private static readonly SystemSettings m_instance = new SystemSettings();

        private string m_connectionString;

        private SystemSettings()
        {
            var cs = ConfigurationManager.ConnectionStrings[CONNECTION_STRING_NAME];
            m_connectionString = cs != null ? cs.ConnectionString : null;
            UserApplicationName = ConfigurationManager.AppSettings["UserApplicationName"];
            UserName = ConfigurationManager.AppSettings["UserName"];
            IsNTLM = GetBool("IsNTLM", false);
            IsDirectWorking = GetBool("IsDirectWorking", false);
            IsOffline = GetBool("IsOffline", false);
            NavigatorToolbarEnabled = GetBool("NavigatorToolbarEnabled", true);
            LogLevel = GetEnum("LogLevel", LogManager.Level.Info);
            ReportManager_Format = GetEnum("ReportManager_Format", ReportManagerFormatOverwriteSettings.Excel);
        }

        /// <summary>
        /// Единственный экземпляр настроек
        /// </summary>
        public static SystemSettings Instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// Строка подключения к базе данных PostgreSQL
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // Null and empty both count as not set, including a value assigned through the
                // setter.
                if (string.IsNullOrEmpty(m_connectionString))
                {
                    throw new ConfigurationErrorsException("Не задана строка подключения к базе данных \"" + CONNECTION_STRING_NAME + "\"");
                }
                return m_connectionString;
            }
            set { m_connectionString = value; }
        }

        /// <summary>
        /// Сервер базы данных
        /// </summary>
        public string Server
        {
            // Parsed anew on each read, and throws like ConnectionString when none is set.
            get { return new NpgsqlConnectionStringBuilder(ConnectionString).Host; }
        }

        /// <summary>
        /// База данных
        /// </summary>
        public string DataBase
        {
            get { return new NpgsqlConnectionStringBuilder(ConnectionString).Database; }
        }

        public string UserApplicationName { get; set; }

        public string UserName { get; set; }

        public bool IsNTLM { get; set; }

        public bool IsDirectWorking { get; set; }

        public bool IsOffline { get; set; }

        public bool NavigatorToolbarEnabled { get; set; }

        public LogManager.Level LogLevel { get; set; }

        public ReportManagerFormatOverwriteSettings ReportManager_Format { get; set; }

        private static bool GetBool(string key, bool defaultValue)
        {
            bool value;
            // bool.TryParse takes True or false in any letter case; a missing key or text such as
            // 1 or yes gives the default.
            return bool.TryParse(ConfigurationManager.AppSettings[key], out value) ? value : defaultValue;
        }

        private static T GetEnum<T>(string key, T defaultValue) where T : struct
        {
            T value;
            // Names match case-insensitively and numeric text is accepted too; anything unparsable
            // or missing gives the default.
            return System.Enum.TryParse(ConfigurationManager.AppSettings[key], true, out value) ? value : defaultValue;
        }
    }
}
