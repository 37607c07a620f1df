/*
 * Configures log4net in code and hands out one shared main logger. CreateDefaultLogger resets the
 * assembly's repository, attaches a single size-rolling file appender in the Logs folder beside
 * the application and sets the root level. Main calls it lazily on first use, with the level from
 * SystemSettings, and returns the same logger after that.
 */
using System;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace Allabex.Core.Logging
{
    /// <summary>
    /// Содержит логгеры
    /// </summary>
    public static class Loggers
    {
        #region Fields

        private const string LOGGER_NAME = "Allabex";
        private const string LOG_FILE = "Allabex.log";

        private static ILog m_mainLogger;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Путь к файлу логов: папка Logs рядом с приложением
        /// </summary>
        public static string LogFilePattern
        {
            // Logs sits under AppDomain.BaseDirectory, so the path follows the application folder
            // rather than the working directory.
            get { return Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs"), LOG_FILE); }
        }

        /// <summary>
        /// Создает конфигурацию рабочего лог-файла от log4NET с заданным уровнем
        /// </summary>
        /// <param name="level">Уровень журнала</param>
        public static void CreateDefaultLogger(LogManager.Level level)
        {
            // This method and Main take the same lock. Monitor locks are reentrant, so Main
            // calling in here while holding the lock does not block.
            lock (typeof(Loggers))
            {
                // MinimalLock opens the file only while writing, so other processes can share it.
                // StaticLogFileName keeps the live file named Allabex.log, and the file rolls over
                // by size at 10MB.
                RollingFileAppender appender = new RollingFileAppender()
                                                   {
                                                       Name = "RecordingFile.Release",
                                                       File = LogFilePattern,
                                                       AppendToFile = true,
                                                       RollingStyle = RollingFileAppender.RollingMode.Size,
                                                       LockingModel = new FileAppender.MinimalLock(),
                                                       MaximumFileSize = "10MB",
                                                       StaticLogFileName = true,
                                                       Layout = new PatternLayout(
                                                                    "[%date{yyyy-MM-dd HH:mm:ss}] %-5level %message%newline%exception")
                                                   };
                // A log4net appender must be activated after its properties are set and before it
                // is used.
                appender.ActivateOptions();

                var hierarchy = (Hierarchy)log4net.LogManager.GetRepository(typeof(Loggers).Assembly);
                // Resetting first drops any earlier appenders, so a repeated call replaces the
                // configuration instead of adding a second appender that would write every line
                // twice.
                hierarchy.ResetConfiguration();
                hierarchy.Root.AddAppender(appender);
                hierarchy.Root.Level = ToLog4NetLevel(level);
                hierarchy.Configured = true;

                m_mainLogger = log4net.LogManager.GetLogger(typeof(Loggers).Assembly, LOGGER_NAME);
            }
        }

        /// <summary>
        /// Any value not listed maps to Off, which silences logging.
        /// </summary>
        private static log4net.Core.Level ToLog4NetLevel(LogManager.Level level)
        {
            switch (level)
            {
                case LogManager.Level.All: return log4net.Core.Level.All;
                case LogManager.Level.Debug: return log4net.Core.Level.Debug;
                case LogManager.Level.Info: return log4net.Core.Level.Info;
                case LogManager.Level.Warn: return log4net.Core.Level.Warn;
                case LogManager.Level.Error: return log4net.Core.Level.Error;
                case LogManager.Level.Fatal: return log4net.Core.Level.Fatal;
                default: return log4net.Core.Level.Off;
            }
        }

        /// <summary>
        /// Главный логгер; при первом запросе создается с уровнем из настроек приложения
        /// </summary>
        public static ILog Main
        {
            get
            {
                lock (typeof(Loggers))
                {
                    // The logger is created only once here, but a later direct call to
                    // CreateDefaultLogger still replaces both the configuration and the logger.
                    if (m_mainLogger == null)
                    {
                        CreateDefaultLogger(Configuration.SystemSettings.Instance.LogLevel);
                    }
                    return m_mainLogger;
                }
            }
        }

        #endregion Methods
    }
}
