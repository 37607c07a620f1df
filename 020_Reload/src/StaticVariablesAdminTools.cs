namespace Reload
{
    /// <summary>
    /// Имена служебных файлов обновления
    /// </summary>
    public static class StaticVariablesAdminTools
    {
        /// <summary>
        /// Файл операций (в Update\Temp рядом с файлами новой версии)
        /// </summary>
        public const string FileOperations = ".UpdateSettings.xml";
        /// <summary>
        /// Файл учетных записей
        /// </summary>
        public const string UserAccount = ".UserAccount.xml";
        /// <summary>
        /// Скрипт регистрации библиотек
        /// </summary>
        public const string RegDll = "~regdll.bat";
        /// <summary>
        /// Файл параметров Reload
        /// </summary>
        public const string TransferFile = "Reload_transferparams.xml";
    }
}
