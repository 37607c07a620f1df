/*
 * Holds one entry of the update settings list as plain get/set properties with no checks of its
 * own. ActionRun reads a list of these from XML and, for each entry, uses ActionType to choose
 * between restore and delete, PathConfig to choose the base folder, FileName as the name under
 * that folder, and the two version bounds to limit which version folders are searched.
 */
using System;
namespace Reload
{
    /// <summary>
    /// Действие
    /// </summary>
    public class Action
    {
        #region Private Variable
        private string m_actionName;
        /// <summary>
        /// Only stored here and carried through serialization; ActionRun walks the list in its
        /// stored order and never reads this value.
        /// </summary>
        private int m_position;
        private Enumer.ActionType m_actionType;
        private Enumer.PathConfig m_pathConfig;
        private string m_pathdir;
        /// <summary>
        /// Passed straight to File.Copy and CopyDirectory as the overwrite flag; when false, a
        /// restore onto an existing target throws, and that copy is skipped.
        /// </summary>
        private bool m_overwrite;
        private string m_fileName;
        /// <summary>
        /// BeginVersion and EndVersion are major.minor strings such as "3.2"; ActionRun appends
        /// ".0.0" before parsing, so a value with more than two parts fails to parse, and an empty
        /// value leaves that side open.
        /// </summary>
        private string m_beginVersion;
        private string m_endVersion;
        #endregion

        #region Public Method

        /// <summary>
        /// Перезаписывать файл
        /// </summary>
        public bool Overwrite
        {
            get { return m_overwrite; }
            set { m_overwrite = value; }
        }

        /// <summary>
        /// Расположение файла
        /// </summary>
        public Enumer.PathConfig PathConfig
        {
            get { return m_pathConfig; }
            set { m_pathConfig = value; }
        }

        /// <summary>
        /// Позиция в очереди
        /// </summary>
        public int Position
        {
            get { return m_position; }
            set { m_position = value; }
        }

        /// <summary>
        /// Название действия
        /// </summary>
        public string ActionName
        {
            get { return m_actionName; }
            set { m_actionName = value; }
        }

        /// <summary>
        /// Конечная версия
        /// </summary>
        public string EndVersion
        {
            get { return m_endVersion; }
            set { m_endVersion = value; }
        }

        /// <summary>
        /// Начальная версия
        /// </summary>
        public string BeginVersion
        {
            get { return m_beginVersion; }
            set { m_beginVersion = value; }
        }

        /// <summary>
        /// Имя файла
        /// </summary>
        public string FileName
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }


        /// <summary>
        /// Тип действия
        /// </summary>
        public Enumer.ActionType ActionType
        {
            get { return m_actionType; }
            set { m_actionType = value; }
        }

        /// <summary>
        /// Дирректория хранения
        /// </summary>
        public string Pathdir
        {
            get { return m_pathdir; }
            set { m_pathdir = value; }
        }

        #endregion
    }
}
