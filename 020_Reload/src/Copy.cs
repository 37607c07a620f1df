/*
 * Drives an application update in stages: it closes the running program, saves a rollback copy of
 * the archive files the update will touch, copies the current application into the archive folder,
 * then installs the staged files from the temporary update folder and deletes the listed ones.
 * After that it writes the new version into the user's update settings file and, when asked to,
 * restarts the program, archives the new files and prunes older version folders. Nearly all paths
 * and versions travel through StaticVariables, which ParseParams fills from an XML file named on
 * the command line, so Start and RallBack expect ParseParams to have run. m_stage records how far
 * Start got, so a repeated Start resumes at the failed step. Progress and failures go out through
 * the events; RestoryArchive undoes the archive copy with the lists BackupArchive saved, and
 * RallBack copies an archived version back into the application folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Allabex.WCF.UpdateService.Common;
using Reload.Logging;

namespace Reload
{
    /// <summary>
    /// Holds the state of one update run. Fields such as m_LAF_Archive, m_LAF_Local, m_updateSetXml
    /// and the m_BA lists are filled by earlier steps and read by later ones, so the public methods
    /// depend on call order.
    /// </summary>
    public class Copy
    {
        #region делегат

        /// <summary>   Получаем путь к файлу </summary>
        public delegate void delCopyFile(string Name);

        /// <summary>
        /// Raised with a file name whenever Functions reports a copied file; Start wires
        /// Functions.EventFunCopyFile to it.
        /// </summary>
        public event delCopyFile EventCopyFile;

        public delegate void delErrorCopy();

        /// <summary>
        /// Raised when Archive or AssembleApp fails inside Start's chain, and by CreateBeckup and
        /// RallBack; in Start's chain the stage stays where it was, so calling Start again retries
        /// the failed step.
        /// </summary>
        public event delErrorCopy EventErrorCopy;

        public delegate void delClearList();

        /// <summary>
        /// Raised to empty the progress list before a new step writes its lines.
        /// </summary>
        public event delClearList EventClaerList;

        public delegate void delAbortForm();

        /// <summary>
        /// Raised from Start's catch block after the settings file has been rolled back, before the
        /// error box is shown.
        /// </summary>
        public event delAbortForm AbortForm;

        public delegate void delHandleForm(int mode, string name);

        /// <summary>
        /// Progress text for the form: mode 0 is used for step headings that start with '&gt;',
        /// mode 1 for indented result lines.
        /// </summary>
        public event delHandleForm HandleForm;

        public delegate void delHideForm();

        /// <summary>
        /// Raised once the restarted program reports a successful launch, before the post-start
        /// backup and cleanup.
        /// </summary>
        public event delHideForm HideForm;

        public delegate void delBackOff(string Name);

        /// <summary>
        /// Carries StaticVariables.BackOffGood or BackOffError as the outcome of RestoryArchive.
        /// </summary>
        public event delBackOff EventBackOff;

        public delegate void delNormForm(bool sizeform);

        /// <summary>
        /// True is passed before the files are installed, false before the program is launched.
        /// </summary>
        public event delNormForm NormForm;

        public delegate void delCloseForm();

        /// <summary>
        /// Raised as the last step after a successful launch, both in StartAssembleApp and in
        /// RallBack.
        /// </summary>
        public event delCloseForm EventCloseForm;

        #endregion

        #region Переменные

        /// <summary>   Приложение </summary>
        private string m_AppName;

        /// <summary>
        /// Process id taken from the transfer parameters; KillMailApplication passes it to
        /// Functions.KillProcess.
        /// </summary>
        private int m_IdProcess;

        /// <summary>   Список файлов в директории </summary>
        private ArrayList m_listfilesdir;

        /// <summary>   Количество запусков обновления </summary>
        private int m_countrun;

        /// <summary>   Тип запуска приложения Архива или Установка </summary>
        private AdminToolsEnum.StartApp m_startApp;

        /// <summary>
        /// Set to Archive by StartArchive; readable through Copydir.
        /// </summary>
        private AdminToolsEnum.StartApp m_copydir;

        /// <summary>
        /// Created and run once, at stage 0; its UpdateSetXml supplies the DontBackup, Delete and
        /// Restory lists.
        /// </summary>
        private OperationsRun m_Operationsrun;


        /// <summary>
        /// Only Start's stage 0 assigns this, and Archive, BackupArchive and AssembleApp all read
        /// its lists, so they need that step to have run.
        /// </summary>
        private UpdateSetXml m_updateSetXml;

        private bool m_useOutsideAccount;

        #endregion переменные

        #region param

        /// <summary>
        /// Filled by ParseParams from the deserialized XML; its path fields use '*' in place of
        /// spaces.
        /// </summary>
        private TransferParams m_transferParams;

        public AdminToolsEnum.StartApp Copydir
        {
            get
            {
                return m_copydir;
            }
            set
            {
                m_copydir = value;
            }
        }

        /// <summary>
        /// Параметры для обновления
        /// </summary>
        public TransferParams Params
        {
            set
            {
                m_transferParams = value;
            }
            get
            {
                return m_transferParams;
            }
        }

        #endregion

        #region Reload

        /// <summary>
        /// Runs or resumes the update. At stage 0 it closes the program, loads the update set,
        /// saves the rollback copy and moves to stage 1; on every call it then rebuilds both file
        /// lists and continues with StartArchive. Any exception thrown along that chain, including
        /// from StartAssembleApp, restores AppVersion in the settings file, removes the new version
        /// folder in Archive mode, raises AbortForm and shows the message.
        /// </summary>
        public void Start()
        {
            try
            {
                if (m_stage == 0)
                {
                    // Any mode other than Archive, which ParseParams sets when the path lies under
                    // the archive folder, is treated as Install.
                    if (m_startApp != AdminToolsEnum.StartApp.Archive)
                    {
                        m_startApp = AdminToolsEnum.StartApp.Install;
                    }

                    // If the process cannot be closed nothing is changed and the stage stays 0, so
                    // Start can be called again.
                    if (!KillMailApplication())
                    {
                        return;
                    }

                    m_Operationsrun = new OperationsRun();
                    m_Operationsrun.Run();

                    m_updateSetXml = m_Operationsrun.UpdateSetXml;

                    m_stage = 1;
                    // Subscribed inside the stage-0 block, which runs once per instance because
                    // the stage is raised just above, so the relay handlers are not added twice.
                    Functions.EventFunCopyFile += Functions_EventFunCopyFile;
                    Functions.FunHandleForm += Functions_FunHandleForm;
                    // Needs m_updateSetXml from the lines above, and runs before Archive changes
                    // the archive folder so RestoryArchive has something to restore.
                    BackupArchive();
                }

                // Rebuilt on every call, so a retry compares the folders as they are now;
                // m_LAF_Archive uses the StaticVariables.Archive value BackupArchive assigned.
                m_LAF_Archive = new ListAppFiles(StaticVariables.Archive);
                m_LAF_Local = new ListAppFiles(StaticVariables.AppPath);
                StaticVariables.Namebase = StaticVariables.VersionOld;
                StartArchive();
            }
            catch (Exception ex)
            {
                ChangeVersionInConfig();

                if (m_startApp == AdminToolsEnum.StartApp.Archive)
                {
                    // Only in Archive mode is the folder Path.Combine(Archive, Version) removed,
                    // undoing the partly built new version.
                    DeleteDirVersion(Path.Combine(StaticVariables.Archive, StaticVariables.Version));
                }

                if (AbortForm != null) AbortForm();
                MessageBox.Show(ex.Message, "Ошибка обновления");
            }
        }

        /// <summary>
        /// At stage 1, copies the application files into the archive folder and moves to stage 2; a
        /// failure raises EventErrorCopy and stays at stage 1. At any later stage the copy is
        /// skipped and only the completion line is shown before assembling.
        /// </summary>
        public void StartArchive()
        {
            if (m_stage == 1)
            {
                Copydir = AdminToolsEnum.StartApp.Archive;

                if (!Archive())
                {
                    if (EventErrorCopy != null) EventErrorCopy();
                    return;
                }

                m_stage = 2;
            }

            if (HandleForm != null) HandleForm(1, "   Архив создан.");
            StartAssembleApp();
        }

        /// <summary>
        /// Acts only at stage 2: installs the staged files, registers libraries, writes the new
        /// version to the settings file and, if RunAppAfterUpdate is set, starts the program.
        /// m_stage stays at 2 after success. When RunAppAfterUpdate is false the method ends after
        /// the settings update, with no backup, cleanup or close event.
        /// </summary>
        public void StartAssembleApp()
        {
            if (m_stage == 2)
            {
                if (HandleForm != null) HandleForm(0, ">Обновление файлов...");
                if (EventClaerList != null) EventClaerList();
                if (NormForm != null) NormForm(true);
                // AssembleApp raises EventErrorCopy itself, so a false result just stops here.
                if (!AssembleApp())
                {
                    return;
                }

                Functions.RegistrationDll();

                m_countrun = 0;

                // Runs only after the files were installed without error; its own failures are
                // only logged.
                SetVersionInConfig();

                string newPath = StaticVariables.AppPath;

                if (m_startApp == AdminToolsEnum.StartApp.Archive)
                {
                    // In Archive mode the program starts from the new version's folder: with
                    // VersionOld '1.2' and Version '1.3', a path ending in \1.2 becomes one ending
                    // in \1.3. Replace changes every occurrence of the old version text in the
                    // path.
                    newPath = StaticVariables.AppPath.Replace(StaticVariables.VersionOld, StaticVariables.Version);
                }

                if (StaticVariables.RunAppAfterUpdate)
                {
                    if (EventClaerList != null) EventClaerList();
                    if (NormForm != null) NormForm(false);
                    if (HandleForm != null) HandleForm(0, " \n >Запуск приложения...");
                    // Cleanup, backup and the close event follow only when the launch reports
                    // success; otherwise no further event is raised.
                    if (Functions.RunnerApplication(Path.Combine(newPath, StaticVariables.AppNameWithExtension)))
                    {
                        //Удаляем старую версию
                        DeleteDirVersionInstall();

                        if (HideForm != null) HideForm();
                        // CreateBeckup sets StaticVariables.Archive to the new version, so
                        // DeleteDoubleVersion below scans the parent of that new location.
                        CreateBeckup();
                        Loggers.Main.Info(string.Format("Создали Backup."));
                        DeleteDoubleVersion();
                        if (EventCloseForm != null) EventCloseForm();
                    }
                }
            }
        }

        /// <summary>
        /// Forwards Functions progress to this class's subscribers; the null check lets Functions
        /// report even when no form is attached.
        /// </summary>
        private void Functions_FunHandleForm(int mode, string name)
        {
            if (this.HandleForm != null) HandleForm(mode, name);
        }

        private void Functions_EventFunCopyFile(string Name)
        {
            if (this.EventCopyFile != null) EventCopyFile(Name);
        }

        /// <summary>   Парсинг входных параметров </summary>
        public bool ParseParams()
        {
            // Returns false, after logging and a message box, when the parameters read have no
            // AppPath, or when ConfigPath, CommonPath or UserPath is null, since Replace on null
            // throws into the catch.
            try
            {
                m_transferParams = new TransferParams();
                string temppath;
                string commandline = Environment.CommandLine;
                // The parameter file is the last space-separated word of the whole command line,
                // with '*' standing for spaces: "app.exe C:\Program*Files\p.xml" yields C:\Program
                // Files\p.xml.
                var words = commandline.Split(' ');
                temppath = words[words.Length - 1];
                m_transferParams = Deserialize(temppath.Replace("*", " "));
                StaticVariables.TransferParams = m_transferParams;

                // Установка переменных
                if (m_transferParams.AppPath == null)
                {
                    throw new Exception();
                }

                StaticVariables.AppPath = m_transferParams.AppPath.Replace("*", " ");

                // задание пути для архивирования
                if (StaticVariables.AppPath.IndexOf(Path.DirectorySeparatorChar + StaticVariables.ArchiveName) != -1)
                {
                    m_startApp = AdminToolsEnum.StartApp.Archive;
                }

                StaticVariables.AppAlias = m_transferParams.AppAlias;
                StaticVariables.AppNameWithExtension = m_transferParams.AppNameWithExtension;
                StaticVariables.UpdateConfig = m_transferParams.ConfigPath.Replace("*", " ");
                StaticVariables.CommonPath = m_transferParams.CommonPath.Replace("*", " ");
                StaticVariables.UserPath = m_transferParams.UserPath.Replace("*", " ");
                StaticVariables.Version = m_transferParams.AppVersion;
                StaticVariables.VersionOld = m_transferParams.AppVersionOld;
                StaticVariables.ListMatch = Functions.ParseList(m_transferParams.Listfiles);
                StaticVariables.RunAppAfterUpdate = m_transferParams.RunAppAfterUpdate;
                StaticVariables.Killprocess = m_transferParams.Killprocess;
                m_IdProcess = m_transferParams.ProcessId;
                m_useOutsideAccount = m_transferParams.UseOutsideAccount;

                // Configured only here, after the static paths are set, because the log folder is
                // taken from StaticVariables.AppPathUpdate.
                Logging.Loggers.CommonPath = StaticVariables.AppPathUpdate;
                Logging.Loggers.Configure(new LoggerConfiguration());

                // запись в лог полученных параметров
                Loggers.Main.Info(string.Format("Полученные параметры на Reloade"));
                Loggers.Main.Info(string.Format("   m_AppName         - {0}", StaticVariables.AppName));
                Loggers.Main.Info(string.Format("   m_AppPath         - {0}", StaticVariables.AppPath));
                Loggers.Main.Info(string.Format("   m_IdProcess       - {0}", m_IdProcess));
                Loggers.Main.Info(string.Format("   CommonPath        - {0} ", StaticVariables.CommonPath));
                Loggers.Main.Info(string.Format("   UserPath          - {0}", StaticVariables.UserPath));
                Loggers.Main.Info(string.Format("   UpdateConfig      - {0}", StaticVariables.UpdateConfig));
                Loggers.Main.Info(string.Format("   Version           - {0}", StaticVariables.Version));
                Loggers.Main.Info(string.Format("   VersionOld        - {0}", StaticVariables.VersionOld));
                Loggers.Main.Info(string.Format("   RunAppAfterUpdate - {0}", StaticVariables.RunAppAfterUpdate));
                Loggers.Main.Info(string.Format("   KillMainProcess   - {0}", StaticVariables.Killprocess));

                return true;
            }
            catch (Exception ex)
            {
                Loggers.Main.Info(string.Format("Ошибка при получении параметров для Reload {0}", ex));
                MessageBox.Show("Неверно указан параметр (путь к Reload_transferparams.xml).", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>   Архив, не обновляем настройки здесь! </summary>
        public bool Archive()
        {
            // Copies into the archive folder the files Compare reports, minus DontBackup names,
            // and hands Compare's Deletedest list to CopyDel as well. Returns true only when
            // CopyDel returns an empty string; any other text or an exception gives false. Needs
            // m_LAF_Archive, m_LAF_Local and m_updateSetXml to be set first.
            try
            {
                if (m_startApp == AdminToolsEnum.StartApp.Archive)
                {
                    Loggers.Main.Info(string.Format("Reload: Обновление архивной версии до версии {0}", StaticVariables.Version));
                    // Namebase switches to the new version only in Archive mode; otherwise the
                    // caller's value is kept.
                    StaticVariables.Namebase = StaticVariables.Version;
                }

                if (!System.IO.Directory.Exists(StaticVariables.Archive))
                {
                    System.IO.Directory.CreateDirectory(StaticVariables.Archive);
                }

                if (EventClaerList != null) EventClaerList();

                string bool_;
                // Local list first, archive list second; RallBack passes them the other way round
                // when restoring from the archive.
                var listSteal = m_LAF_Archive.Compare(m_LAF_Local.List, m_LAF_Archive.List);
                var listDele = m_LAF_Archive.Deletedest;
                for (int i = 0; i < listSteal.Count; i++)
                {
                    foreach (var f in m_updateSetXml.DontBackup)
                    {
                        // Names are matched exactly and case-sensitively. The i-- after RemoveAt
                        // makes the loop revisit the index the next item moved into; without it
                        // that item would be skipped.
                        if (listSteal[i].Name == f)
                        {
                            listSteal.RemoveAt(i--);
                            break;
                        }
                    }
                }

                bool_ = Functions.CopyDel(StaticVariables.AppPath, StaticVariables.Archive, listSteal, listDele, false);
                if (string.IsNullOrEmpty(bool_))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Loggers.Main.Info(string.Format("Ошибка при создании архива приложения: {0}", ex.Message));
                MessageBox.Show(string.Format("Ошибка при создании архива приложения {0}", ex.Message), "Создание архива");
            }

            return false;
        }

        /// <summary>   Резервное копирование </summary>
        private void CreateBeckup()
        {

            // Reuses Archive() to copy the freshly installed files under the new version, so the
            // archive holds what is now running.
            StaticVariables.Archive = StaticVariables.Version;
            m_LAF_Archive = new ListAppFiles(StaticVariables.Archive);
            m_LAF_Local = new ListAppFiles(StaticVariables.AppPath);
            StaticVariables.Namebase = StaticVariables.Version;
            // Failure is reported through EventErrorCopy only; StartAssembleApp still goes on to
            // DeleteDoubleVersion and the close event.
            if (!Archive())
            {
                if (EventErrorCopy != null) EventErrorCopy();
            }
        }

        #endregion Reload

        #region Dop.Function

        /// <summary>   Сборка приложения </summary>
        private bool AssembleApp()
        {
            var listDir = new List<string>();
            // Full paths of every file under the temporary update folder; the prefix is stripped
            // per file below, e.g. C:\t\bin\a.dll under C:\t becomes bin\a.dll.
            var ListDir = Functions.GetFilesDir(StaticVariables.AppPathUpdateTemp);
            foreach (string l in ListDir)
            {
                listDir.Add(l);
            }

            var listDirReplace = new List<string>();
            foreach (var l in listDir)
            {
                listDirReplace.Add(l.Replace(StaticVariables.AppPathUpdateTemp + Path.DirectorySeparatorChar, ""));
            }

            var listDirDelete = new List<string>();
            foreach (var l in m_updateSetXml.Delete)
            {
                listDirDelete.Add(l);
            }

            // The update set's Delete list is passed through Functions.CompareLists together with
            // Restory; the result is what gets deleted.
            listDirDelete = Functions.CompareLists(m_updateSetXml.Restory, listDirDelete);

            StringBuilder stringError = new StringBuilder();
            foreach (string s in listDir)
            {
                var name = s.Replace(StaticVariables.AppPathUpdateTemp + Path.DirectorySeparatorChar, "");
                // Every file is attempted even after an error; the returned error texts are
                // concatenated and judged once all copies and deletions are done.
                stringError.Append(Functions.CopyOneFile(
                                                            StaticVariables.AppPathUpdateTemp,
                                                            StaticVariables.AppPath,
                                                            name,
                                                            true, true, Functions.FILE_ADD));
            }

            foreach (string listDirDelete_ in listDirDelete)
            {
                stringError.Append(Functions.DeleteOneFile(
                                                            Path.Combine(StaticVariables.AppPath, listDirDelete_),
                                                            true, Functions.FILE_DELETE));
            }

            // Any error text fails the whole step: EventErrorCopy is raised, no report is written
            // and the stage stays 2.
            if (stringError.ToString() != "")
            {
                if (EventErrorCopy != null) EventErrorCopy();
                return false;
            }

            // WriteLogFiles rewrites listDir in place to relative names.
            WriteLogFiles(listDir, listDirDelete);
            return true;
        }

        private void WriteLogFiles(List<string> listAdd, List<string> listDelete)
        {
            int i;
            // Logs the added, updated and deleted files. listAdd is made relative in place,
            // compared with the application folder's relative file list through
            // Functions.CompareLists to give the new files, and that result compared again with
            // listAdd gives the updated ones.
            for (i = 0; i < listAdd.Count; i++)
            {
                listAdd[i] = listAdd[i].Replace(StaticVariables.AppPathUpdateTemp + Path.DirectorySeparatorChar, "");
            }

            ArrayList temp = new ArrayList();
            var firstListDir = new List<string>();
            temp = Functions.GetFilesDir(StaticVariables.AppPath);
            foreach (var l in temp)
            {
                firstListDir.Add(l.ToString().Replace(StaticVariables.AppPath + Path.DirectorySeparatorChar, ""));
            }

            var firstListNew = Functions.CompareLists(firstListDir, listAdd);
            Report("Новые файлы.", GetOnlyFiles(firstListNew, StaticVariables.AppPathUpdateTemp));
            var secondListNew = Functions.CompareLists(firstListNew, listAdd);
            Report("Обновленные файлы.", GetOnlyFiles(secondListNew, StaticVariables.AppPathUpdateTemp));
            Report("Удаленные файлы.", listDelete);
        }

        private List<string> GetOnlyFiles(List<string> list, string path)
        {
            var abso = new List<string>();
            foreach (var l in list)
            {
                // The prefix is built from the lower-cased path and Replace is case-sensitive, so
                // it is stripped only from entries holding it in lower case; others pass through
                // unchanged.
                abso.Add(l.Replace(path.ToLower() + Path.DirectorySeparatorChar, ""));
            }

            return abso;
        }

        private void Report(string namefile, List<string> arrayList)
        {
            // An empty list writes no heading, so the log shows only categories that had files.
            if (arrayList.Count != 0)
            {
                Loggers.Main.Info(namefile);
                foreach (var f in arrayList)
                {
                    Loggers.Main.Info(string.Format("   {0}", f));
                }
            }
        }

        #endregion Dop.Function

        #region Config

        /// <summary>   Откат обновления, меняем версию и обновляем файл настроек </summary>
        private void ChangeVersionInConfig()
        {
            try
            {
                StaticVariables.Namebase = StaticVariables.VersionOld;
                string inConfig = Path.Combine(
                                               Path.Combine(StaticVariables.UserPath, StaticVariables.Namebase),
                                               Path.GetFileName(StaticVariables.UpdateConfig));

                Loggers.Main.Info(string.Format("Возращаем старую версию"));
                XmlDocument xmlDoc = new XmlDocument();
                // A null resolver stops Load from fetching external DTDs or entities.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(inConfig);
                XmlNode xRoot = xmlDoc.DocumentElement;
                if (xRoot == null)
                {
                    return;
                }
                XmlNodeList xNode = xRoot.SelectNodes("UpdateSettings");
                if (xNode == null)
                {
                    return;
                }

                foreach (XmlNode xn in xNode)
                {
                    // A missing attribute makes GetNamedItem return null and the assignment throw,
                    // so the file is left unsaved and the error only logged.
                    XmlNode xe = xn.Attributes.GetNamedItem("AppVersion");
                    XmlNode xeOld = xn.Attributes.GetNamedItem("AppVersionOld");
                    xe.Value = xeOld.Value;
                }

                xmlDoc.Save(inConfig);
            }
            catch (Exception ex)
            {
                Loggers.Main.Info(string.Format("Reload_Error: Возврат старой версии {0}", ex));
            }
        }

        /// <summary>   Установка новой версии </summary>
        private void SetVersionInConfig()
        {
            try
            {
                // Same lookup as ChangeVersionInConfig, but in the new version's user folder.
                StaticVariables.Namebase = StaticVariables.Version;
                string inConfig = Path.Combine(
                                               Path.Combine(StaticVariables.UserPath, StaticVariables.Namebase),
                                               Path.GetFileName(StaticVariables.UpdateConfig));

                Loggers.Main.Info(string.Format("В файле {0} устанавливаем новую версию {1}", inConfig, StaticVariables.Version));
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(inConfig);
                XmlNode xRoot = xmlDoc.DocumentElement;
                if (xRoot == null)
                {
                    return;
                }
                XmlNodeList xNode = xRoot.SelectNodes("UpdateSettings");
                if (xNode == null)
                {
                    return;
                }
                foreach (XmlNode xn in xNode)
                {
                    XmlNode xe = xn.Attributes.GetNamedItem("AppVersion");
                    XmlNode xeOld = xn.Attributes.GetNamedItem("AppVersionOld");
                    // Order matters: AppVersionOld takes the current AppVersion before it is
                    // overwritten, so AppVersion '1.2' becomes AppVersionOld '1.2' and AppVersion
                    // '1.3'.
                    xeOld.Value = xe.Value;
                    xe.Value = StaticVariables.Version;
                }

                xmlDoc.Save(inConfig);
            }
            catch (Exception ex)
            {
                Loggers.Main.Info(string.Format("Reload_Error: SetVersionInConfig . {0}", ex.ToString()));
            }
        }

        #endregion Config

        #region DeleteDirectory

        /// <summary>   Удаляем директорию </summary>
        private void DeleteDirVersion(string dir)
        {
            // Empties the folder through Functions.ClearDirectory, then removes it with the
            // non-recursive Directory.Delete, which throws if anything is left; that error is
            // logged, not passed on.
            Loggers.Main.Info(string.Format("Удаляем директорию {0}", dir));
            Functions.ClearDirectory(dir);
            try
            {
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir);
                }
            }
            catch
            {
                Loggers.Main.Info(string.Format("Ошибка при удалении директории {0}", dir));
            }
        }

        /// <summary>   Удаляем директорию </summary>
        private void DeleteDirVersionInstall()
        {
            try
            {

                // Scans the folders beside StaticVariables.Archive, keeps those whose names parse
                // as System.Version, sorts them with Functions.CompareVersion and, in each run of
                // neighbours with the same major and minor numbers, deletes every folder but the
                // last. Any exception is logged and ends the cleanup.
                string version = Path.GetDirectoryName(StaticVariables.Archive);
                string[] dir = Directory.GetDirectories(version);
                string versionstring;
                List<Version> Ver = new List<Version>();
                List<string> VerTest = new List<string>();

                Version versionmy;
                foreach (string d in dir)
                {
                    // VerTest stores pairs of normalized text and real folder name: folder '01.2'
                    // adds '1.2' then '01.2', so IndexOf of the normalized text plus one gives the
                    // folder to delete. Names that do not parse are skipped.
                    versionstring = d.Replace(version + Path.DirectorySeparatorChar, "");
                    try
                    {
                        versionmy = new Version(versionstring);
                        VerTest.Add(versionmy.ToString());
                        VerTest.Add(versionstring);
                        Ver.Add(versionmy);
                    }
                    catch
                    {
                    }
                }

                Ver.Sort(Functions.CompareVersion);

                // если у нас нету больше одной версии. То ничего не удаляем
                if (Ver.Count < 2)
                {
                    return;
                }
                for (int i = 1; i < Ver.Count; i++)
                {
                    Version previous = Ver[i - 1];
                    Version next = Ver[i];

                    // Версия объединного обновления
                    int a = Convert.ToInt32(previous.Major.ToString() + previous.Minor.ToString());
                    int b = Convert.ToInt32(next.Major.ToString() + next.Minor.ToString());
                    if (a == b)
                    {
                        string versionstring1;
                        try
                        {
                            versionstring1 = VerTest[VerTest.IndexOf(previous.ToString()) + 1];
                        }
                        catch
                        {
                            // If the pair lookup fails, the normalized text is used as the folder
                            // name.
                            versionstring1 = previous.ToString();
                        }

                        DeleteDirVersion(Path.Combine(version, versionstring1));
                        // Removing the earlier entry and stepping i back compares the survivor
                        // with its next neighbour, so runs longer than two shrink to one.
                        Ver.Remove(Ver[i - 1]);
                        i--;
                    }
                }

            }
            catch (Exception ex)
            {
                Loggers.Main.Info(string.Format("Error: Ошибка при удалении старой версии: {0}", ex));
            }
        }

        /// <summary>   Удаляем бэкап, если версии устновлены двойным обновлением </summary>
        private void DeleteDoubleVersion()
        {
            // Deletes one folder of each adjacent pair beside StaticVariables.Archive whose names
            // parse to equal versions. The list is not sorted, so only neighbours in
            // Directory.GetDirectories order are compared, and the listing is outside any try, so
            // its failure reaches the caller.
            string version = Path.GetDirectoryName(StaticVariables.Archive);
            string[] dir = Directory.GetDirectories(version);
            string versionstring;
            List<Version> Ver = new List<Version>();
            List<string> VerTest = new List<string>();

            Version versionmy;
            foreach (string d in dir)
            {
                versionstring = d.Replace(version + Path.DirectorySeparatorChar, "");
                try
                {
                    versionmy = new Version(versionstring);
                    VerTest.Add(versionmy.ToString());
                    VerTest.Add(versionstring);
                    Ver.Add(versionmy);
                }
                catch
                {
                }
            }

            // если у нас нету больше одной версии. То ничего не удаляем
            for (int i = 1; i < Ver.Count; i++)
            {
                Version previous = Ver[i - 1];
                Version next = Ver[i];

                // Версия объединного обновления
                if (previous == next)
                {
                    try
                    {
                        int idx = VerTest.IndexOf(previous.ToString());
                        string versionstring1 = VerTest[idx + 1];
                        // The folder named exactly as Version is kept; the name paired with the
                        // next equal entry, searched after the current pair, is deleted instead.
                        // With Version '1.3' and folders '1.3' then '01.3', '01.3' is removed.
                        if (versionstring1 == StaticVariables.Version)
                        {
                            versionstring1 = VerTest[VerTest.IndexOf(next.ToString(), idx + 2) + 1];
                        }

                        DeleteDirVersion(Path.Combine(version, versionstring1));
                    }
                    catch
                    {
                    }
                    // Lookup or deletion failures are ignored, but the entry is still dropped and
                    // i stepped back as in DeleteDirVersionInstall.
                    Ver.Remove(Ver[i - 1]);
                    i--;
                }
            }
        }

        #endregion

        public TransferParams Deserialize(string pathxml)
        {
            // Returns a new TransferParams instead of throwing when the file cannot be opened or
            // read; the error is only logged.
            TransferParams param = new TransferParams();
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(TransferParams));

                FileStream reader = new FileStream(pathxml, FileMode.Open);
                param = (TransferParams)serializer.Deserialize(XmlReader.Create(reader, new XmlReaderSettings { XmlResolver = null }));
                reader.Close();
                return param;
            }
            catch (Exception ex)
            {
                Loggers.Main.Info(string.Format("Ошибка Deserialize. {0}", ex));
                return new TransferParams();
            }
        }

        public void BackupArchive()
        {
            // Records how to undo the coming archive copy. Archive files that Archive() will
            // overwrite, and the Deletedest files, are copied into StaticVariables.Backup and
            // listed in m_BA_Add; files the archive lacks go to m_BA_Delete. Needs m_updateSetXml.
            StaticVariables.Namebase = StaticVariables.VersionOld;

            if (m_startApp == AdminToolsEnum.StartApp.Archive)
            {
                Loggers.Main.Info(string.Format("Reload: Обновление архивной версии до версии {0}", StaticVariables.Version));
                StaticVariables.Namebase = StaticVariables.Version;
            }

            // StaticVariables.Archive receives the old version text here; Archive() and the folder
            // cleanups use this value later.
            StaticVariables.Archive = StaticVariables.VersionOld;

            if (!System.IO.Directory.Exists(StaticVariables.Archive))
            {
                System.IO.Directory.CreateDirectory(StaticVariables.Archive);
            }

            var listArch = new ListAppFiles(StaticVariables.Archive);
            var listRuni = new ListAppFiles(StaticVariables.AppPath);

            var stealFiles = listArch.Compare(listRuni.List, listArch.List);
            var deleteFiles = listArch.Deletedest;
            for (int i = 0; i < stealFiles.Count; i++)
            {
                foreach (var f in m_updateSetXml.DontBackup)
                {
                    if (stealFiles[i].Name == f)
                    {
                        stealFiles.RemoveAt(i--);
                        break;
                    }
                }
            }

            var listlistArch = new List<string>();
            var listAllBak = new List<string>();

            var listBackupAdd = new List<string>();
            var listBackupDelete = new List<string>();

            // Lower-cased so the check below ignores case: 'App.dll' in the archive matches
            // 'app.dll'.
            foreach (var l in listArch.List)
            {
                listlistArch.Add(l.Name.ToLower());
            }

            // Emptied first so Backup holds only this run's copies.
            Functions.ClearDirectory(StaticVariables.Backup);
            foreach (var l in stealFiles)
            {
                // Nothing is saved for a file the archive lacks; restoring means deleting it from
                // the archive.
                if (listlistArch.IndexOf(l.Name.ToLower()) == -1)
                {
                    listBackupDelete.Add(l.Name);
                }
                else
                {
                    listAllBak.Add(l.Name);
                    Functions.CopyOneFile(StaticVariables.Archive, StaticVariables.Backup, l.Name, true, false, Functions.FILE_ADD);
                }
            }

            foreach (var l in deleteFiles)
            {
                listAllBak.Add(l.Name);
                Functions.CopyOneFile(StaticVariables.Archive, StaticVariables.Backup, l.Name, true, false, Functions.FILE_ADD);
            }

            m_BA_Add = listAllBak;
            m_BA_Delete = listBackupDelete;
        }

        /// <summary>
        /// Filled by BackupArchive and read by RestoryArchive; null until BackupArchive runs.
        /// </summary>
        List<string> m_BA_Add;
        List<string> m_BA_Delete;

        public void RestoryArchive()
        {
            try
            {
                // Puts the archive folder back as BackupArchive found it. Copy and delete errors
                // are collected and reported through EventBackOff; an exception, including null
                // m_BA lists, becomes BackOffError and is not rethrown.
                if (HandleForm != null) HandleForm(0, "\n>Откат обновления...");
                StringBuilder stringError = new StringBuilder();
                foreach (var f in m_BA_Add)
                {
                    stringError.Append(Functions.CopyOneFile(
                                                            StaticVariables.Backup,
                                                            StaticVariables.Archive,
                                                            f,
                                                            true, true, Functions.FILE_RECOVERY));
                }
                foreach (var f in m_BA_Delete)
                {
                    stringError.Append(Functions.DeleteOneFile(
                                                            Path.Combine(StaticVariables.Archive, f),
                                                            true, Functions.FILE_RECOVERY));
                }

                if (stringError.ToString() == "")
                {
                    if (EventBackOff != null) EventBackOff(StaticVariables.BackOffGood);
                }
                else
                {
                    if (EventBackOff != null) EventBackOff(StaticVariables.BackOffError);
                }

                if (HandleForm != null) HandleForm(0, "  Откат завершен");
            }
            catch (Exception)
            {

                if (EventBackOff != null) EventBackOff(StaticVariables.BackOffError);
            }

        }

        public void RallBack()
        {
            // Restores an archived version into the application folder: closes the program, saves
            // the application into an emptied Backup, finds the archive path through
            // Functions.GetArchivePathRollBack, copies the differences and restarts the program.
            // An empty path ends the method with no event raised.
            if (!KillMailApplication())
            {
                return;
            }

            if (!System.IO.Directory.Exists(StaticVariables.Backup))
            {
                System.IO.Directory.CreateDirectory(StaticVariables.Backup);
            }
            else
            {
                // An existing Backup is deleted recursively and recreated, so the copy below
                // starts from an empty folder.
                System.IO.Directory.Delete(StaticVariables.Backup, true);
                System.IO.Directory.CreateDirectory(StaticVariables.Backup);
            }
            if (HandleForm != null) HandleForm(0, ">Создаем бекап...");
            Functions.CopyDir(StaticVariables.AppPath, StaticVariables.Backup, true);

            StaticVariables.Archive = StaticVariables.Version;
            StaticVariables.Namebase = StaticVariables.Version;
            string path = Functions.GetArchivePathRollBack(StaticVariables.Namebase, StaticVariables.Archive);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            m_LAF_Archive = new ListAppFiles(path);
            m_LAF_Local = new ListAppFiles(StaticVariables.AppPath);
            // Archive list first, local second, the reverse of Archive(), with CopyDel copying
            // from the archive path into AppPath.
            var listRestore = m_LAF_Archive.Compare(m_LAF_Archive.List, m_LAF_Local.List);
            if (!string.IsNullOrEmpty(Functions.CopyDel(path, StaticVariables.AppPath, listRestore, m_LAF_Archive.Deletedest, false)))
            {
                if (EventErrorCopy != null) EventErrorCopy();
                return;
            }

            if (EventClaerList != null) EventClaerList();
            if (NormForm != null) NormForm(false);
            if (HandleForm != null) HandleForm(0, ">Запуск приложения...");
            if (Functions.RunnerApplication(Path.Combine(StaticVariables.AppPath, StaticVariables.AppNameWithExtension)))
            {
                if (HideForm != null) HideForm();
                if (EventCloseForm != null) EventCloseForm();
            }
        }

        /// <summary>   Закрытие основного приложения </summary>
        private bool KillMailApplication()
        {
            // Returns true without doing anything when Killprocess is false. Otherwise false if
            // Functions.KillProcess fails (message box) or throws (logged only); on success the
            // form gets the closed line and the next heading.
            if (StaticVariables.Killprocess)
            {
                try
                {
                    if (!Functions.KillProcess(m_IdProcess))
                    {
                        MessageBox.Show(
                            "Обновление невозможно, так как приложение еще работает",
                            "Обновление", MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        return false;
                    }

                    if (HandleForm != null) HandleForm(1, "   Приложение закрыто.");
                    if (HandleForm != null) HandleForm(0, ">Создание архива...");
                }
                catch (Exception ex)
                {
                    Loggers.Main.Info(string.Format("Reload_Error: Ошибка при закрытии основного приложения. {0}", ex));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Set by Start, CreateBeckup and RallBack before any Compare uses them.
        /// </summary>
        private ListAppFiles m_LAF_Archive;
        private ListAppFiles m_LAF_Local;

        /// <summary>
        /// 0 before anything is done, 1 after the process is closed and the rollback copy saved, 2
        /// after the archive copy; Start and StartArchive skip finished stages on a repeat call.
        /// </summary>
        private int m_stage;
    }
}
