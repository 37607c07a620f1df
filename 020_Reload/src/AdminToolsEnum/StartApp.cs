namespace AdminToolsEnum
{
    /// <summary>
    /// Режим запуска программы (как Reload.Enumer.StartApp)
    /// </summary>
    public enum StartApp
    {
        /// <summary>
        /// Установка
        /// </summary>
        Install,
        /// <summary>
        /// Архивация
        /// </summary>
        Archive
    }
}
