/*
 * Applies the update settings after an update. ReadUpdateSettings deserializes the action list
 * from the temporary update folder into StaticVariables.ListAction and sorts the file names into
 * the restore, don't-backup, match and delete lists. Run acts on that same list only once it has
 * been filled: it first sets StaticVariables.Namebase to the major.minor of the running version,
 * then restores the update config file, then handles each Restore or Delete action. A restore
 * searches the version-named subfolders of the common or user data folder, newest first, and
 * copies the first hit into the current version's folder. Errors are logged and swallowed at each
 * level, so one failing action does not stop the others.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Reload
{
    /// <summary>
    /// Класс для выполнения действий
    /// </summary>
    public class ActionRun
    {
        /// <summary>
        /// Варируемый путь, используется для подстановки путей при копировании
        /// </summary>
        private string m_ApplicationData;
        private string m_AppPath = "";

        #region PublicActionRun
        /// <summary>
        /// Дисериализация файла .settings.xml
        /// </summary>
        /// <param name="_filesettings">file</param>
        /// <returns></returns>
        public List<Action> Diserialize(string _filesettings)
        {
            // Any failure, including a missing file or XML that does not match List<Action>, is
            // logged and becomes an empty list, so a caller cannot tell a failed read from an
            // empty settings file.
            try
            {
                XmlSerializer DSerializer = new XmlSerializer(typeof(List<Action>));
                FileStream DFileStream = new FileStream(_filesettings, FileMode.Open);
                List<Action> DGroup = (List<Action>)DSerializer.Deserialize(DFileStream);
                DFileStream.Close();
                return DGroup;
            }
            catch (Exception ex)
            {
                Reload.Logging.Loggers.Main.Info(string.Format("Reload_Error: Ошибка при дисериализации {0}. {1}", _filesettings, ex.ToString()));
                return new List<Action>();
            }
        }

        /// <summary>
        /// Удаление файла
        /// </summary>
        /// <param name="_path">путь</param>
        public bool DeleteFile(string _path)
        {
            // Returns true whenever no file remains afterwards, including when none existed;
            // returns false only when File.Delete throws, e.g. for a locked file or denied access.
            try
            {
                if (File.Exists(_path))
                {
                    File.Delete(_path);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }


        public void Run()
        {
            try
            {
                // Установка пути к текущей версии
                if (StaticVariables.Version == "")
                {
                    // Получение версии приложения
                    FileVersionInfo MyVer = FileVersionInfo.GetVersionInfo(Path.Combine(StaticVariables.AppPath, StaticVariables.AppNameWithExtension));
                    System.Version VMy = new System.Version(MyVer.FileVersion);
                    StaticVariables.Namebase = VMy.Major + "." + VMy.Minor;
                }
                else
                {
                    // A preset StaticVariables.Version takes priority over the file version, and
                    // only its first two parts count, so "5.1.3" also gives Namebase "5.1".
                    System.Version VMy = new System.Version(StaticVariables.Version);
                    StaticVariables.Namebase = VMy.Major + "." + VMy.Minor;
                }
                // Копирование файла .Update.xml
                CopyUpdateconfig();

                // Выполнения действий
                if (StaticVariables.ListAction == null)
                {
                    // CopyUpdateconfig has already run at this point, so the update config is
                    // restored even when no action list was loaded.
                    return;
                }
                foreach (Action act in StaticVariables.ListAction)
                {
                    switch (act.ActionType)
                    {
                        case Enumer.ActionType.Restore:
                            // StartPath restores are not copied here; ReadUpdateSettings only
                            // records their names in FilesRestore and ListMatch. DontBackup
                            // actions have no case and do nothing in this loop.
                            if (act.PathConfig != Enumer.PathConfig.StartPath)
                            {
                                CopyFile(act);
                            }
                            break;
                        case Enumer.ActionType.Delete:
                            ActionDelete(act);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Reload.Logging.Loggers.Main.Info(string.Format("Reload_Error: Ошибка при выполенении Action {0}", e.ToString()));
            }
        }

        /// <summary>
        /// Выполенение action с удалением объекта
        /// </summary>
        /// <param name="_action">действие</param>
        private void ActionDelete(Reload.Action action)
        {
            // The resolved path includes Namebase, so this targets the current version's folder
            // only after Run has set it; StartPath actions resolve inside the backup folder
            // instead.
            string path = GetPathForAction(action);
            try
            {
                // Anything not reported as File, HiddenDirectory included, is handled as a
                // directory and removed together with all its contents.
                if (Functions.GetFileAttribute(path) == Enumer.FileAttribute.File)
                {
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                else
                {
                    if (Directory.Exists(path))
                    {
                        Directory.Delete(path, true);
                    }
                }
            }
            catch (Exception e)
            {
                Reload.Logging.Loggers.Main.Info(string.Format("Reload_Error:(ActionDelete) удаление объекта {0}. {1}", path, e.ToString()));
            }
        }

        /// <summary>
        /// With FileName "cfg.xml" and Namebase "4.7", AllUsers gives CommonPath\4.7\cfg.xml, User
        /// gives UserPath\4.7\cfg.xml, and StartPath gives Backup\cfg.xml with no version folder;
        /// an undefined PathConfig value leaves the result empty.
        /// </summary>
        private string GetPathForAction(Action action)
        {
            string path = "";
            try
            {
                switch (action.PathConfig)
                {
                    case Enumer.PathConfig.AllUsers:
                        path = Path.Combine(Path.Combine(StaticVariables.CommonPath, StaticVariables.Namebase), action.FileName);
                        break;
                    case Enumer.PathConfig.User:
                        path = Path.Combine(Path.Combine(StaticVariables.UserPath, StaticVariables.Namebase), action.FileName);
                        break;
                    case Enumer.PathConfig.StartPath:
                        path = Path.Combine(StaticVariables.Backup, action.FileName);
                        break;
                }
                return path;
            }
            catch (Exception e)
            {
                Reload.Logging.Loggers.Main.Info(string.Format("Reload_Error: (GetPathForAction) Ошибка получение пути {0}.{1}", path, e.ToString()));
                return path;
            }
        }
        /// <summary>
        /// Список дирректорий для сканирования
        /// </summary>
        /// <param name="_action">действие</param>
        /// <returns></returns>
        private ArrayList GetJobFolders(Reload.Action _action)
        {
            // Reads m_ApplicationData, which CopyFile assigns just before calling, so the folder
            // scanned depends on that assignment. Returns the full paths of the version-named
            // subfolders whose version lies within the action's bounds, in ascending version
            // order.
            ArrayList list = new ArrayList();
            try
            {
                ArrayList scanPaths = new ArrayList();
                //проверяем существование целевой папки
                if (!Directory.Exists(m_ApplicationData))
                {
                    return new ArrayList();
                }

                Reload.Logging.Loggers.Main.Info(string.Format("Директория сканирования конфиг файла: {0}", m_ApplicationData));
                //получим список папок в целевой папке
                string[] dirs = Directory.GetDirectories(m_ApplicationData);
                //выбрать из списка папки, название которых совпадает с форматом старых версия
                foreach (string dir in dirs)
                {
                    try
                    {
                        Version ver = new Version(dir.Remove(0, dir.LastIndexOf("\\") + 1) + ".0.0");
                        scanPaths.Add(ver);
                    }
                    catch { }
                }
                //сортируем список по возрастанию
                scanPaths.Sort();

                // получение начальной версии
                Version fromVersion;
                // With no version folders found, scanPaths[0] throws; the catch logs it and
                // returns the empty list. An empty bound takes the lowest or highest existing
                // version, so two empty bounds keep every parsed folder.
                if (string.IsNullOrEmpty(_action.BeginVersion))
                    fromVersion = (Version)scanPaths[0];
                else
                    fromVersion = new Version(_action.BeginVersion + ".0.0");


                Version toVersion;
                if (string.IsNullOrEmpty(_action.EndVersion))
                    toVersion = (Version)scanPaths[scanPaths.Count - 1];
                else
                    toVersion = new Version(_action.EndVersion + ".0.0");

                for (int i = 0; i < scanPaths.Count; i++)
                {
                    if (!((Version)scanPaths[i] >= fromVersion & (Version)scanPaths[i] <= toVersion))
                        scanPaths.Remove(scanPaths[i--]);
                    else
                        list.Add(Path.Combine(m_ApplicationData, scanPaths[i].ToString().Remove(scanPaths[i].ToString().Length - 4)));
                }
                return list;
            }
            catch (Exception ex)
            {
                Reload.Logging.Loggers.Main.Info(string.Format("Error: ActionRun.GetJobFolders. {0}", ex.ToString()));
                return list;
            }
        }

        /// <summary>
        /// Копирование файла в соответсвии с действием
        /// </summary>
        /// <param name="_action">действие</param>
        private void CopyFile(Reload.Action action)
        {
            try
            {
                //проверяем наличие файла в целевой папке
                string newpath;

                // For StartPath the name is looked up directly in the backup folder; a file is
                // copied into the folder of m_AppPath and a directory to FileName as given. On
                // success the method returns; if neither exists or the copy fails, it falls
                // through to the versioned search below.
                if (action.PathConfig == Enumer.PathConfig.StartPath)
                {
                    // файлы хранящиеся в папке установки
                    string pathbackup = Path.Combine(StaticVariables.Backup, action.FileName);
                    if (File.Exists(pathbackup))
                    {
                        try
                        {
                            File.Copy(pathbackup, Path.Combine(Path.GetDirectoryName(m_AppPath), action.FileName), action.Overwrite);
                            return;
                        }
                        catch (Exception ex)
                        {
                            Reload.Logging.Loggers.Main.Info(string.Format("Ошибка при копировании файла. {0} {1}", action.FileName, ex.Message));
                        }
                    }
                    if (Directory.Exists(pathbackup))
                    {
                        try
                        {
                            Microsoft.VisualBasic.FileIO.FileSystem.CopyDirectory(pathbackup, action.FileName, action.Overwrite);
                            return;
                        }
                        catch (Exception ex)
                        {
                            Reload.Logging.Loggers.Main.Info(string.Format("Ошибка при копировании директории. {0} {1}", action.FileName, ex.Message));
                        }
                    }
                }
                // Загрузка параметра directory в зависимости от PathConfig
                if (action.PathConfig == Reload.Enumer.PathConfig.AllUsers)
                    m_ApplicationData = StaticVariables.CommonPath;
                else
                    m_ApplicationData = StaticVariables.UserPath;
                //получим список подпапок подходящих под действие
                ArrayList jobDirs = GetJobFolders(action);

                // Walks the matching folders from highest version to lowest, so the newest saved
                // copy wins. Each candidate lands at base\Namebase\FileName; with Namebase "4.7"
                // and folders 4.5 and 4.6 both holding the file, the copy from 4.6 is taken.
                for (int i = jobDirs.Count - 1; i > -1; i--)
                {
                    // проверка наличия файла в текущей папке
                    newpath = Path.Combine(jobDirs[i].ToString(), action.FileName);
                    if (File.Exists(newpath))
                    {
                        try
                        {
                            string targetPath =
                                Path.Combine(Path.Combine(m_ApplicationData, StaticVariables.Namebase), action.FileName);
                            // File.Copy does not create the destination folder, which is missing
                            // when the current version has no data folder yet.
                            if (!Directory.Exists(Path.GetDirectoryName(targetPath)))
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
                            }

                            File.Copy(newpath,
                                      Path.Combine(Path.Combine(m_ApplicationData, StaticVariables.Namebase), action.FileName),
                                      action.Overwrite);

                            // A restore, of a file or of a directory, stops at the first
                            // successful copy.
                            return;
                        }
                        catch
                        {
                        }
                    }
                    // Reached when no file exists here or its copy threw; that file-copy failure
                    // is not logged. The same name is then tried as a directory before the loop
                    // moves to the next older folder.
                    if (Directory.Exists(newpath))
                    {
                        try
                        {
                            Microsoft.VisualBasic.FileIO.FileSystem.CopyDirectory(newpath,
                                Path.Combine(Path.Combine(m_ApplicationData, StaticVariables.Namebase), action.FileName),
                                action.Overwrite);
                            return;
                        }
                        catch (Exception ex)
                        {
                            Reload.Logging.Loggers.Main.Info(string.Format("Ошибка при копировании директории. {0} {1}", action.FileName, ex.Message));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Reload.Logging.Loggers.Main.Info(string.Format("Error: ActionRun.CopyFile. {0}", e.ToString()));
            }
        }

        /// <summary>
        /// Копирование Update.config
        /// </summary>
        public void CopyUpdateconfig()
        {
            try
            {
                // Builds a Restore action for the update config's file name in the user folder
                // with open version bounds, so the newest user version folder that holds the file
                // supplies it; the action does not come from the settings list.
                Reload.Action act = new Reload.Action();
                act.FileName = Path.GetFileName(StaticVariables.UpdateConfig);
                act.PathConfig = Reload.Enumer.PathConfig.User;
                act.Pathdir = StaticVariables.UserPath;
                act.BeginVersion = "";
                act.EndVersion = "";
                act.ActionType = Reload.Enumer.ActionType.Restore;
                CopyFile(act);
            }
            catch (Exception e)
            {
                Reload.Logging.Loggers.Main.Info(string.Format("Error: Копирование Update.config . {0}", e.ToString()));
            }
        }

        /// <summary>
        /// Чтение сфйла обновлений
        /// </summary>
        public bool ReadUpdateSettings()
        {
            // Must run before Run, which acts on the ListAction stored here. Returns false only
            // when the settings file is missing or something throws while sorting; a file that
            // fails to deserialize gives an empty list and still returns true.
            try
            {
                string filesettings = Path.Combine(StaticVariables.AppPathUpdateTemp, StaticVariables.UpadteSettings);
                if (!File.Exists(filesettings))
                {
                    return false;
                }
                List<Reload.Action> listActions = Diserialize(filesettings);
                StaticVariables.ListAction = listActions;
                foreach (Reload.Action action in StaticVariables.ListAction)
                {
                    // Names are recorded by type: Restore goes into FilesRestore, and also into
                    // ListMatch when it is in the install folder; DontBackup goes into
                    // FilesRestore, Dontbackup and ListMatch; Delete goes into FilesDelete and
                    // Dontbackup.
                    if (action.ActionType == Enumer.ActionType.Restore)
                    {
                        // перемещение файлов хранящихся в бэкапе установки
                        StaticVariables.FilesRestore.Add(action.FileName);
                        if (action.PathConfig == Reload.Enumer.PathConfig.StartPath)
                        {
                            StaticVariables.ListMatch.Add(action.FileName);
                        }
                        continue;
                    }
                    if (action.ActionType == Enumer.ActionType.DontBackup)
                    {
                        StaticVariables.FilesRestore.Add(action.FileName);
                        StaticVariables.Dontbackup.Add(action.FileName);
                        StaticVariables.ListMatch.Add(action.FileName);
                        continue;
                    }
                    if (action.ActionType == Enumer.ActionType.Delete)
                    {
                        StaticVariables.FilesDelete.Add(action.FileName);
                        StaticVariables.Dontbackup.Add(action.FileName);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Reload.Logging.Loggers.Main.Info(string.Format("Ошибка при чтении .UpdateSettings.xml {0}", e.ToString()));
                return false;
            }
        }

        #endregion
    }
}
