namespace AdminToolsEnum
{
    /// <summary>
    /// Свойства файла (как Reload.Enumer.FileAttribute)
    /// </summary>
    public enum FileAttribute
    {
        /// <summary>
        /// Директория
        /// </summary>
        Directory,
        /// <summary>
        /// Файл
        /// </summary>
        File,
        /// <summary>
        /// Скрытая директория
        /// </summary>
        HiddenDirectory
    }
}
