using AdminToolsEnum;

namespace Reload
{
    /// <summary>
    /// Операция перед обновлением (одна запись файла операций, заполняется XmlSerializer)
    /// </summary>
    public class Operations
    {
        #region Private Variable
        private OperationsType m_operationsType;
        private PathConfig m_pathConfig;
        private bool m_overwrite;
        private string m_fileName;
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
        public PathConfig PathConfig
        {
            get { return m_pathConfig; }
            set { m_pathConfig = value; }
        }

        /// <summary>
        /// Конечная версия (major.minor)
        /// </summary>
        public string EndVersion
        {
            get { return m_endVersion; }
            set { m_endVersion = value; }
        }

        /// <summary>
        /// Начальная версия (major.minor)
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
        /// Тип операции
        /// </summary>
        public OperationsType OperationsType
        {
            get { return m_operationsType; }
            set { m_operationsType = value; }
        }

        #endregion
    }
}
