namespace Reload
{
    /// <summary>
    /// Class Enumerator
    /// </summary>
    public class Enumer
    {
        /// <summary>
        /// Run acts on Restore and Delete only; DontBackup has no step of its own there.
        /// </summary>
        public enum ActionType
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
            Delete
        }

        /// <summary>
        /// Delete treats every value other than File as a directory and removes it recursively.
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

        /// <summary>
        /// AllUsers and User resolve under CommonPath or UserPath plus the current major.minor
        /// folder; StartPath resolves under the Backup folder.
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

        /// <summary>
        /// Launch mode of the program; no code in these files reads it.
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
}
