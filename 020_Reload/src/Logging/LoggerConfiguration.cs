/*
 * Supplies the logger name and config file path through ILoggerConfiguration. The defaults,
 * "Update" and log.config, apply unless a constructor overrides them.
 */
namespace Reload.Logging
{
    public class LoggerConfiguration: ILoggerConfiguration
    {
        public const string LOG_FILE = "log.config";
        protected readonly string m_configFile = LOG_FILE;
        protected readonly string m_loggerName = "Update";

        public LoggerConfiguration() { }

        public LoggerConfiguration(string loggerName, string configFile)
        {
            // The readonly fields keep their initializer values unless the constructor assigns new
            // ones here.
            m_loggerName = loggerName;
            m_configFile = configFile;
        }

        // constructor to pass the logger name.
        public LoggerConfiguration(string loggerName)
        {
            m_loggerName = loggerName;
        }

        #region ILoggerConfiguration Members

        /// <summary>
        /// These are virtual, so a subclass can return other values than the stored fields.
        /// </summary>
        public virtual string ConfigFile
        {
            get { return m_configFile; }
        }

        public virtual string LoggerName
        {
            get { return m_loggerName; }
        }
        #endregion
    }
}
