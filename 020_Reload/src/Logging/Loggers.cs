using System;
using log4net;
using log4net.Appender;
using log4net.Layout;

namespace Reload.Logging
{
    /// <summary>
    /// Содержит логгеры
    /// </summary>
    public static class Loggers
    {
        #region Fields

        /// <summary>
        /// The leading separator joins it to CommonPath, so CommonPath "C:\Data" gives
        /// "C:\Data\Update.log".
        /// </summary>
        private static readonly string LOG_FILE = System.IO.Path.DirectorySeparatorChar + "Update.log";

        private static ILog m_mainLogger;

        private static ILoggerConfiguration m_loggerConfiguration = new LoggerConfiguration();

        private static string m_commonPath;

        private static bool m_appenderConfigured;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Свойство-указатель пути к файлу логов по умолчанию
        /// </summary>
        public static string CommonPath
        {
            // The appender reads this only when it is built. Set it before the first use of Main
            // or Configure, because later changes don't move an existing log.
            get
            {
                return m_commonPath;
            }
            set
            {
                m_commonPath = value;
            }
        }
        /// <summary>
        /// Путь к файлу логов по умолчанию
        /// </summary>
        public static string LogFilePattern
        {
            get
            {
                return m_commonPath + LOG_FILE;
            }
        }
        /// <summary>
        /// Создает конфигурацию рабочего лого-файла от log4NET c именем настраиваемого логгера
        /// </summary>
        private static void CustomConfigure()
        {
            RollingFileAppender appender = new RollingFileAppender()
                                               {
                                                   Name = "RecordingFile.Release",
                                                   File = LogFilePattern,
                                                   AppendToFile = true,
                                                   RollingStyle = RollingFileAppender.RollingMode.Size,
                                                   LockingModel = new FileAppender.MinimalLock(),
                                                   MaximumFileSize = "10MB",
                                                   StaticLogFileName = false,
                                                   Layout = new PatternLayout(
                                                                "[%date{yyyy-MM-dd HH:mm:ss}] %message%newline")
                                               };

            appender.ActivateOptions();
            log4net.Config.BasicConfigurator.Configure(appender);
        }
        private static void GetLogger()
        {
            if (!m_appenderConfigured)
            {
                CustomConfigure();
                m_appenderConfigured = true;
            }
            m_mainLogger = LogManager.GetLogger(m_loggerConfiguration.LoggerName);
        }
        /// <summary>
        /// Конфигурирует логгер источником данных для записи: тестовым или рабочим файлом, и именем логгера
        /// </summary>
        /// <param name="loggerConfiguration">Объект конфигурации</param>
        public static void Configure(ILoggerConfiguration loggerConfiguration)
        {
            // A null configuration is rejected before the current one is replaced. A valid one
            // rebuilds the logger at once.
            if (loggerConfiguration == null)
            {
                throw new ArgumentNullException("loggerConfiguration", "Не инициализирована конфигурация логгирования");
            }
            m_loggerConfiguration = loggerConfiguration;
            GetLogger();
        }
        /// <summary>
        /// Геттер главного логгера Main, при первом запросе запускает CustomConfigure
        /// </summary>
        public static ILog Main
        {
            get
            {
                // The lock makes concurrent first reads configure the logger only once.
                lock (typeof(Loggers))
                {
                    if (m_mainLogger == null)
                    {
                        GetLogger();
                    }
                }

                return m_mainLogger;
            }
        }

        #endregion Methods
    }
}
