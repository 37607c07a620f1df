namespace Reload.Logging
{
    /// <summary>
    /// Конфигурация логгирования
    /// </summary>
    public interface ILoggerConfiguration
    {
        /// <summary>
        /// Файл конфигурации
        /// </summary>
        string ConfigFile { get; }

        /// <summary>
        /// Имя логгера
        /// </summary>
        string LoggerName { get; }
    }
}
