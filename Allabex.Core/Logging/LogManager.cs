namespace Allabex.Core.Logging
{
    /// <summary>
    /// Уровни журнала приложения.
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// Уровень журнала (значение LogLevel в настройках приложения).
        /// </summary>
        public enum Level
        {
            All,
            Debug,
            Info,
            Warn,
            Error,
            Fatal,
            Off
        }
    }
}
