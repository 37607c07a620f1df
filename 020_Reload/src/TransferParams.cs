/*
 * Carries the parameters of an update run as a bag of read/write properties: application path,
 * alias and file name, process id, settings and config paths, current and rollback versions, flags
 * for restart, killing the process, account use and rollback, the protocol, two location values
 * and three lists of process ids. Serialize writes the whole object as XML into a fixed file name
 * under a given folder; no method here reads it back. XmlSerializer only carries public read/write
 * properties and needs a public parameterless constructor, which the class gets by declaring none,
 * so any new value needs both a getter and a setter to be written.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Reload
{
    /// <summary>
    /// The attribute matters for runtime serialization; the XmlSerializer used in Serialize does
    /// not need it.
    /// </summary>
    [System.Serializable]
    public class TransferParams 
    {
        #region Fields

        private string m_appPath;
        private string m_appAlias;
        private string m_AppNameWithExtension; //имя исполнительного файла con2.exe
        private int m_procesID;
        private string m_сommonPath;
        private string m_userPath;
        private string m_configPath;
        private string m_appVersion;
        private string m_appVersionOld;
        /// <summary>
        /// A single string; nothing in this class gives it a format or separator.
        /// </summary>
        private string m_listfiles;
        private bool m_runAppAfterUpdate;
        private bool m_killprocess;
        private bool m_useOutsideAccount;
        private bool m_rollback;
        private string m_protocol;
        private int m_LocationX;
        private int m_LocationY;

        #endregion
        #region Properties

        /// <summary>
        /// Путь приложения
        /// </summary>
        public string AppPath
        {
            get
            {
                return m_appPath;
            }
            set
            {
                m_appPath = value;
            }
        }
        /// <summary>
        /// ИД процесса
        /// </summary>
        public int ProcessId
        {
            get 
            {
                return m_procesID;
            }
            set
            {
                m_procesID = value;
            }
        }
        /// <summary>
        /// Путь к общим настройкам
        /// </summary>
        public string CommonPath
        {
            get
            {
                return m_сommonPath;
            }
            set
            {
                m_сommonPath = value;
            }
        }
        /// <summary>
        /// Путь к пользовательским настройкам
        /// </summary>
        public string UserPath
        {
            get
            {
                return m_userPath;
            }
            set
            {
                m_userPath = value;
            }
        }
        /// <summary>
        /// Has no summary but is written to XML like every other property.
        /// </summary>
        public string ConfigPath
        {
            get
            {
                return m_configPath;
            }
            set
            {
                m_configPath = value;
            }
        }
        /// <summary>
        /// Версия приложения
        /// </summary>
        public string AppVersion
        {
            get 
            {
                return m_appVersion;
            }
            set
            {
                m_appVersion = value;
            }
        }
        /// <summary>
        /// Версия приложения для отката
        /// </summary>
        public string AppVersionOld
        {
            get
            {
                return m_appVersionOld;
            }
            set
            {
                m_appVersionOld = value;
            }
        }

        
        /// <summary>
        /// Passed through unchanged; any list format inside the string is up to whoever fills it.
        /// </summary>
        public string Listfiles
        {
            get
            {
                return m_listfiles;
            }
            set
            {
                m_listfiles = value;
            }
        }
        /// <summary>
        /// Полное имя приложения
        /// </summary>
        public string AppNameWithExtension
        {
            get
            {
                return m_AppNameWithExtension;
            }
            set
            {
                m_AppNameWithExtension = value;
            }
        }

        /// <summary>
        /// Запускать приложение после обновления
        /// </summary>
        public bool RunAppAfterUpdate
        {
            get
            {
                return m_runAppAfterUpdate;
            }
            set
            {
                m_runAppAfterUpdate = value;
            }
        }
        /// <summary>
        /// Завершить процесс приложения
        /// </summary>
        public bool Killprocess
        {
            get
            {
                return m_killprocess;
            }
            set
            {
                m_killprocess = value;
            }
        }
        /// <summary>
        /// Псевдоним приложения
        /// </summary>
        public string AppAlias
        {
            get
            {
                return m_appAlias;
            }
            set
            {
                m_appAlias = value;
            }
        }
        /// <summary>
        /// Флаг, указывающий на необходимость запуска обработки обновления в учетной записи пользователя
        /// </summary>
        public bool UseOutsideAccount
        {
            get
            {
                return m_useOutsideAccount;
            }
            set
            {
                m_useOutsideAccount = value;
            }
        }
        /// <summary>
        /// Флаг, определяющий что обновления будет произведено в режиме отката
        /// </summary>
        public bool Rollback
        {
            get
            {
                return m_rollback;
            }
            set
            {
                m_rollback = value;
            }
        }
        /// <summary>
        /// http or tcp
        /// http - проток задачи получается по http
        /// tcp - проток задачи считается из файла
        /// </summary>
        public string Protocol
        {
            get
            {
                return m_protocol;
            }
            set
            {
                m_protocol = value;
            }
        }
        #endregion
        #region Methods
        #region List==
        /// <summary>
        /// ИД процессов отвечающих согласию обновиться
        /// </summary>
        private List<int> m_listGOOD = new List<int>();
        /// <summary>
        /// The three process-id lists start empty rather than null, so a new object serializes them
        /// as empty elements; a setter may replace a list, and a null list is left out of the XML.
        /// </summary>
        public List<int> ListGOOD
        {
            get { return m_listGOOD; }
            set { m_listGOOD = value; }
        }
        // ИД процессов отказавших обновиться
        private List<int> m_listBAD = new List<int>();
        public List<int> ListBAD
        {
            get { return m_listBAD; }
            set { m_listBAD = value; }
        }
        /// <summary>
        /// ИД процессов проигнорировавших сообщение
        /// </summary>
        private List<int> m_listNONE = new List<int>();
        public List<int> ListNONE
        {
            get { return m_listNONE; }
            set { m_listNONE = value; }
        }
        #endregion

        /// <summary>
        /// LocationX and LocationY are plain ints that default to 0 and are written along with the
        /// rest of the object.
        /// </summary>
        public int LocationX
        {
            get
            {
                return m_LocationX;
            }
            set
            {
                m_LocationX = value;
            }
        }
        public int LocationY
        {
            get
            {
                return m_LocationY;
            }
            set
            {
                m_LocationY = value;
            }
        }
        /// <summary>
        /// Сериализует параметры в файл
        /// </summary>
        /// <param name="path"></param>
        public void Serialize(string path)
        {
            try
            {
                
                // The file name comes from StaticVariablesAdminTools.TransferFile, so each call
                // writes the same file in the given folder.
                string _parFile = System.IO.Path.Combine(path, StaticVariablesAdminTools.TransferFile);
                System.Xml.Serialization.XmlSerializer myFormatter = new System.Xml.Serialization.XmlSerializer(typeof(TransferParams));
                // FileMode.Create truncates an existing file, so earlier parameters are replaced
                // completely rather than merged.
                System.IO.FileStream fs = new System.IO.FileStream(_parFile,
                System.IO.FileMode.Create);
                // Writes every public read/write property of this instance, including the three id
                // lists.
                myFormatter.Serialize(fs, this);
                fs.Close();
            }
            catch (Exception exp)
            {
                Reload.Logging.Loggers.Main.Info(string.Format("Error: Ошибка при сериализации. {0}"
            , exp));
                // After logging, the failure is rethrown wrapped around the original exception, so
                // callers must handle it; the log keeps the full details.
                throw new Exception("Ошибка при сериализации", exp); 
            }
        }
    #endregion
    }

}
