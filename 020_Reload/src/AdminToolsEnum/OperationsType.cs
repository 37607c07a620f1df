namespace AdminToolsEnum
{
    /// <summary>
    /// Тип операции перед обновлением (Reload.Enumer.ActionType and DeleteOfTheMask)
    /// </summary>
    public enum OperationsType
    {
        /// <summary>
        /// Восстановить
        /// </summary>
        Restore,
        /// <summary>
        /// Не сохранять
        /// </summary>
        DontBackup,
        /// <summary>
        /// Удалить
        /// </summary>
        Delete,
        /// <summary>
        /// Удалить по маске
        /// </summary>
        DeleteOfTheMask
    }
}
