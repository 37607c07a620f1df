namespace AdminToolsEnum
{
    /// <summary>
    /// Расположение файла операции (как Reload.Enumer.PathConfig)
    /// </summary>
    public enum PathConfig
    {
        /// <summary>
        /// Общая директория
        /// </summary>
        AllUsers,
        /// <summary>
        /// Дирректория пользователя
        /// </summary>
        User,
        /// <summary>
        /// Дирректория установки
        /// </summary>
        StartPath
    }
}
