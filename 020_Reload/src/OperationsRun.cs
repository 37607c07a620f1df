/*
 * Prepares an update run from a list of file operations read from an XML settings file. Run first
 * sets the version folder name in StaticVariables.Namebase. It then restores the update config
 * from the newest version folder, loads the operations and fills the shared StaticVariables lists.
 * A second pass over the operations records start-path entries in an UpdateSetXml for a later
 * step, while user and all-users entries are acted on at once by copying from version folders or
 * deleting. Errors are logged through Loggers.Main and not thrown to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics;
using Reload.Logging;

namespace Reload
{
    public class OperationsRun
    {
        string m_AppPath = "";
        /// <summary>
        /// Root folder that GetJobFolders scans for version-named subfolders; CopyFile sets it to
        /// CommonPath or UserPath just before calling GetJobFolders, which depends on that order.
        /// </summary>
        string m_ApplicationData;
        /// <summary>
        /// Collects the start-path work found by Run; Run replaces it with a fresh instance on each
        /// call, after the settings file has been read.
        /// </summary>
        UpdateSetXml m_updateSetXml;

        public OperationsRun()
        {
        }
        public UpdateSetXml UpdateSetXml
        {
            set { m_updateSetXml = value; }
            get { return m_updateSetXml; }
        }
        
        /// <summary>
        /// No try block here, so any deserialization error reaches the caller; ReadUpdateSettings
        /// catches it.
        /// </summary>
        public List<Operations> ReadXml(string filepath)
        {
            OperationsList operationsList = AdminTools.DiserializeOperations(filepath);
            return operationsList.List;
        }
        public bool DeleteFile(string _path)
        {
            // Returns true when the file is absent afterwards, which includes a path that never
            // existed or names a directory, and false when the delete throws, for example on a
            // locked file or denied access.
            try
            {
                if (File.Exists(_path))
                    File.Delete(_path);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Выполняет задачи перед обновлением
        /// восстановление файлов
        /// создание списка файлов Delete[] и Dontbackup[]
        /// </summary>
        public void Run()
        {
            // The whole run sits in one try block, so a failure at any step skips all remaining
            // operations and is only logged.
            try
            {
                // Namebase names the per-version settings folder that every later path uses. An
                // explicit Version wins over the file version of the program in AppPath.
                if (StaticVariables.Version == String.Empty)
                {
                    FileVersionInfo MyFileVersionInfo = FileVersionInfo.GetVersionInfo(Path.Combine(StaticVariables.AppPath, StaticVariables.AppNameWithExtension));
                    StaticVariables.Namebase = MyFileVersionInfo.FileVersion;
                }
                else
                {
                    StaticVariables.Namebase = StaticVariables.Version;
                }
                // Must come after Namebase is set, because CopyFile writes into the Namebase
                // folder under UserPath.
                CopyUpdateconfig();
                // This call also assigns StaticVariables.ListOperations, which the loop below
                // walks; when the settings file is missing it returns false and leaves that list
                // as it was.
                ReadUpdateSettings();// заполняем файлы перечисленные в Operations не попадающие ни под какие действия
                m_updateSetXml = new UpdateSetXml();
                // With no operations Run returns here, so the UpdateSetXml stays empty and the
                // "(null)" scan below is skipped as well.
                if (StaticVariables.ListOperations == null) { return; }
                foreach (Operations item in StaticVariables.ListOperations)
                {
                    switch (item.OperationsType)
                    {
                        case AdminToolsEnum.OperationsType.Restore:


                            if (item.PathConfig == AdminToolsEnum.PathConfig.StartPath)
                            {
                                // Restory is a flat list of pairs: each start-path restore adds
                                // the file name and then its Overwrite flag as "True" or "False",
                                // e.g. "app.config", "True", so readers must take entries two at a
                                // time.
                                m_updateSetXml.Restory.Add(item.FileName);
                                m_updateSetXml.Restory.Add(item.Overwrite.ToString());
                            }
                            else
                            {
                                // Restores in user or all-users scope are copied now from the
                                // newest matching version folder into the current Namebase folder.
                                CopyFile(item);
                            }
                            break;
                        case AdminToolsEnum.OperationsType.Delete:
                            if (item.PathConfig == AdminToolsEnum.PathConfig.StartPath)
                            {
                                m_updateSetXml.Delete.Add(item.FileName);
                            }
                            else
                            {
                                // Deletes at once under CommonPath or UserPath plus Namebase,
                                // through GetPathForOperations.
                                OperationsDelete(item);
                            }
                            break;
                        case AdminToolsEnum.OperationsType.DontBackup:
                            // DontBackup entries outside the start path need nothing here;
                            // ReadUpdateSettings has already added every DontBackup entry to
                            // StaticVariables.Dontbackup.
                            if (item.PathConfig == AdminToolsEnum.PathConfig.StartPath)
                            {
                                m_updateSetXml.DontBackup.Add(item.FileName);
                            }
                            break;
                        case AdminToolsEnum.OperationsType.DeleteOfTheMask:
                            if (item.PathConfig == AdminToolsEnum.PathConfig.StartPath)
                            {
                                // The file name acts as a search pattern over the top level of
                                // AppPath; each match is stored relative to AppPath, so
                                // "C:\App\old.tmp" with AppPath "C:\App" becomes "old.tmp". Masks
                                // in other scopes are ignored.
                                string[] patch = Directory.GetFiles(StaticVariables.AppPath, item.FileName);
                                foreach (object item2 in patch)
                                {
                                    m_updateSetXml.Delete.Add(item2.ToString()
                                        .Replace(StaticVariables.AppPath + Path.DirectorySeparatorChar, ""));
                                }
                            }
                            break;
                    }
                }
                /*
                 На случай, если в Updatesettung указаны файлы без расширений
                 */
                string[] patch2 = Directory.GetFiles(StaticVariables.AppPath, "(null)*");
                // Every top-level file in AppPath whose name begins with "(null)" is queued for
                // deletion, trimmed to a name relative to AppPath as for masks.
                foreach (object item2 in patch2)
                {
                    m_updateSetXml.Delete.Add(item2.ToString()
                    .Replace(StaticVariables.AppPath + Path.DirectorySeparatorChar, ""));
                }
            }
            catch (Exception exp)
            {
                 Loggers.Main.Info(string.Format("Reload_Error: Ошибка при выполенении Operations {0}", exp));

            }

        }

        private void OperationsDelete(Operations operations)
        {
            // For user or all-users entries this is the matching file or folder inside the
            // Namebase folder of that root.
            string patch = GetPathForOperations(operations);
            try
            {
                // Anything GetFileAttribute does not report as a file is treated as a directory
                // and removed with all its contents.
                if (Functions.GetFileAttribute(patch) == AdminToolsEnum.FileAttribute.File)
                {
                    if (File.Exists(patch))
                        File.Delete(patch);
                }
                else
                {
                    if (Directory.Exists(patch))
                        Directory.Delete(patch, true);
                }
            }
            catch (Exception exp)
            {
                 Loggers.Main.Info(string.Format("Reload_Error:(OperationsDelete) удаление объекта {0}. {1}", patch, exp));
            }
        }

        private string GetPathForOperations(Operations operations)
        {
            string patch = "";
            try
            {
                // The scope picks the root: AllUsers gives CommonPath\Namebase\FileName, User
                // gives UserPath\Namebase\FileName, StartPath gives Backup\FileName; any other
                // value leaves the empty string.
                switch (operations.PathConfig)
                {
                    case AdminToolsEnum.PathConfig.AllUsers:
                        patch = Path.Combine(Path.Combine(StaticVariables.CommonPath, StaticVariables.Namebase), operations.FileName);
                        break;
                    case AdminToolsEnum.PathConfig.User:
                        patch = Path.Combine(Path.Combine(StaticVariables.UserPath, StaticVariables.Namebase), operations.FileName);
                        break;
                    case AdminToolsEnum.PathConfig.StartPath:
                        patch = Path.Combine(StaticVariables.Backup, operations.FileName);
                        break;
                }
                return patch;
            }
            catch (Exception exp)
            {
                 // On failure the partly built path, possibly empty, is still returned, so callers
                 // get a string rather than an exception.
                 Loggers.Main.Info(string.Format("Reload_Error: (GetPathForOperations) Ошибка получение пути {0}.{1}", patch, exp));
                return patch;
            }
        }

        /// <summary>
        /// Возвращает массив версий из диапазона OperationsVersion
        /// </summary>
        /// <param name="operations"></param>
        /// <returns></returns>
        private ArrayList GetJobFolders(Operations operations)
        {
            ArrayList listJobjolders = new ArrayList();
            try
            {
                ArrayList list = new ArrayList();
                // A missing root means there are no version folders, so the result is empty.
                if (Directory.Exists(m_ApplicationData) == false) { return new ArrayList(); }
                Loggers.Main.Info(string.Format("Директория сканирования конфиг файла: {0}", m_ApplicationData));
                string[] folderesAll = Directory.GetDirectories(m_ApplicationData);
                foreach (string item in folderesAll)
                {
                    try
                    {
                        Version versionTemp = new Version(item.Remove(0, item.LastIndexOf(Path.DirectorySeparatorChar) + 1) + ".0.0");
                        list.Add(versionTemp);
                    }
                    catch
                    {
                    }
                }
                // Version sorting is numeric per component, so "1.10" comes after "1.9".
                list.Sort();
                Version start;
                if (String.IsNullOrEmpty(operations.BeginVersion.ToString()))
                {
                    // An empty BeginVersion takes the lowest found version as the lower bound;
                    // with no parsable folders this indexing throws and the catch returns the
                    // empty result.
                    start = (Version)list[0];
                }
                else
                {
                    start = new Version(operations.BeginVersion + ".0.0");
                }
                Version end;
                if (String.IsNullOrEmpty(operations.EndVersion.ToString()))
                {
                    end = (Version)list[list.Count - 1];
                }
                else
                {
                    end = new Version(operations.EndVersion + ".0.0");
                }

                for (int i = 0; i < list.Count; i++)
                {
                    if ((Version)list[i] >= start & (Version)list[i] <= end)
                    {
                        listJobjolders.Add(Path.Combine(m_ApplicationData, ((Version)list[i]).ToString().Remove(((Version)list[i]).ToString().Length - 4)));
                    }
                    else
                    {
                        // Removing the out-of-range entry and stepping i back makes the element
                        // that shifts into slot i get checked next.
                        list.Remove(list[i--]);
                    }

                }
                return listJobjolders;
            }
            catch (Exception exp)
            {
                 Loggers.Main.Info(string.Format("Error: OperationsRun.GetJobFolders. {0}", exp.ToString()));
                // On error the folders collected so far are returned.
                return listJobjolders;
            }

        }
        /// <summary>
        /// Копирование файлов
        /// </summary>
        /// <param name="operations"></param>
        private void CopyFile(Operations operations)
        {
            try
            {
                string tempPach;
                // Start-path entries look in Backup first; when the backup holds neither a file
                // nor a folder of that name, or the copy fails, the method goes on to the
                // version-folder search below.
                if (operations.PathConfig == AdminToolsEnum.PathConfig.StartPath)
                {
                    tempPach = Path.Combine(StaticVariables.Backup, operations.FileName);
                    if (File.Exists(tempPach))
                    {
                        try
                        {
                            File.Copy(tempPach, Path.Combine(Path.GetDirectoryName(m_AppPath), operations.FileName), operations.Overwrite);
                            // A copied backup file ends the method; a failed copy is logged and
                            // the directory check follows.
                            return;
                        }
                        catch (Exception exp)
                        {
                             Loggers.Main.Info(string.Format("Ошибка при копировании файла. {0} {1}", operations.FileName, exp.Message));
                        }
                    }
                    if (Directory.Exists(tempPach))
                    {
                        try
                        {
                            // The destination is FileName as given, so a relative name resolves
                            // against the current working directory.
                            Microsoft.VisualBasic.FileIO.FileSystem.CopyDirectory(tempPach, operations.FileName, operations.Overwrite);
                            return;
                        }
                        catch (Exception exp)
                        {
                            Loggers.Main.Info(string.Format("Ошибка при копировании директории. {0} {1}", operations.FileName, exp.Message));
                        }
                    }
                }

                // Only AllUsers selects CommonPath; User and StartPath entries both search
                // UserPath.
                if (operations.PathConfig == AdminToolsEnum.PathConfig.AllUsers)
                {
                    m_ApplicationData = StaticVariables.CommonPath;
                }
                else
                {
                    m_ApplicationData = StaticVariables.UserPath;
                }
                ArrayList jobFolders = GetJobFolders(operations);
                // Walks from the newest folder down, so the most recent version that holds the
                // entry wins; the loop variable only indexes jobFolders.
                for (int culture = jobFolders.Count - 1; culture > -1; culture--)
                {
                    tempPach = Path.Combine(jobFolders[culture].ToString(), operations.FileName);
                    if (File.Exists(tempPach))
                    {
                        try
                        {
                            // The target is the current Namebase folder under the same root;
                            // missing parent folders are created first, including any inside
                            // FileName such as "sub\a.xml".
                            string path = Path.Combine(Path.Combine(m_ApplicationData, StaticVariables.Namebase), operations.FileName);
                            if (Directory.Exists(Path.GetDirectoryName(path)) == false)
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(path));
                            }
                            File.Copy(tempPach, path, operations.Overwrite);
                            // Success ends the search; a failed file copy is ignored without
                            // logging and the next older folder is tried.
                            return;
                        }
                        catch
                        {
                        }
                    }

                    // A copied directory ends the search too.
                    if (Directory.Exists(tempPach))
                    {
                        try
                        {
                            Microsoft.VisualBasic.FileIO.FileSystem.CopyDirectory(
                                tempPach,
                                Path.Combine(Path.Combine(m_ApplicationData, StaticVariables.Namebase), operations.FileName),
                                operations.Overwrite);
                            return;
                        }
                        catch (Exception exp)
                        {
                            // A failed directory copy is logged and the search goes on with older
                            // folders.
                            Loggers.Main.Info(string.Format("Ошибка при копировании директории. {0} {1}", operations.FileName, exp.Message));
                        }
                    }

                }
            }
            catch (Exception exp)
            {
                 Loggers.Main.Info(string.Format("Error: OperationsRun.CopyFile. {0}", exp.ToString()));
            }
        }

        /// <summary>
        /// Копирует Update.config из директории приложения в рабочую директорию
        /// </summary>
        public void CopyUpdateconfig()
        {
            try
            {
                // Builds a Restore entry in user scope for the file name of UpdateConfig with
                // empty version bounds, so CopyFile searches every version folder under UserPath
                // and copies the newest one holding the file into UserPath\Namebase.
                Operations operations = new Operations();
                operations.FileName = Path.GetFileName(StaticVariables.UpdateConfig);
                operations.PathConfig = AdminToolsEnum.PathConfig.User;
                operations.BeginVersion = "";
                operations.EndVersion = "";
                operations.OperationsType = AdminToolsEnum.OperationsType.Restore;
                CopyFile(operations);
            }
            catch (Exception exp)
            {
                 Loggers.Main.Info(string.Format("Error: Копирование Update.config . {0}", exp.ToString()));
            }
        }
        /// <summary>
        /// Возвращает информацию о файлах и директориях из xml файла
        /// </summary>
        /// <returns></returns>
        public bool ReadUpdateSettings()
        {
            try
            {
                string settingsFile;
                // The settings file is looked up in AppPathUpdateTemp; when it is missing the
                // method returns false without touching any static list.
                settingsFile = Path.Combine(StaticVariables.AppPathUpdateTemp, StaticVariablesAdminTools.FileOperations);
                if (File.Exists(settingsFile) == false) { return false; }

                List<Operations> list = ReadXml(settingsFile);
                // Stored before classifying, so Run walks the same list afterwards.
                StaticVariables.ListOperations = list;
                foreach (Operations item in StaticVariables.ListOperations)
                {
                    // Entries are appended to the shared StaticVariables lists and nothing here
                    // clears them, so a second call adds duplicates. Restore goes to FilesRestore
                    // and, for start path only, ListMatch; DontBackup goes to FilesRestore,
                    // Dontbackup and ListMatch in any scope; Delete goes to FilesDelete and
                    // Dontbackup; DeleteOfTheMask is not listed here.
                    switch (item.OperationsType)
                    {
                        case AdminToolsEnum.OperationsType.Restore:
                            StaticVariables.FilesRestore.Add(item.FileName);
                            if (item.PathConfig == AdminToolsEnum.PathConfig.StartPath)
                            {
                                StaticVariables.ListMatch.Add(item.FileName);
                            }
                            break;
                        case AdminToolsEnum.OperationsType.DontBackup:
                            StaticVariables.FilesRestore.Add(item.FileName);
                            StaticVariables.Dontbackup.Add(item.FileName);
                            StaticVariables.ListMatch.Add(item.FileName);
                            break;
                        case AdminToolsEnum.OperationsType.Delete:
                            StaticVariables.FilesDelete.Add(item.FileName);
                            StaticVariables.Dontbackup.Add(item.FileName);
                            break;
                    }

                }
                return true;
            }
            catch(Exception exp)
            {
                // A read or parse failure is logged and gives false; if it happens inside the
                // loop, ListOperations has already been replaced and the static lists are partly
                // filled.
                Loggers.Main.Info(string.Format("Ошибка при чтении .UpdateSettings.xml {0}", exp));
                return false;
            }

        }


    }
    /// <summary>
    /// Holds the start-path work Run collects: file-name and overwrite pairs in Restory, and names
    /// in Delete and DontBackup. The lists start empty and non-null, and the setters can replace
    /// them.
    /// </summary>
    public class UpdateSetXml
    {
        private List<string> m_restory = new List<string>();
        private List<string> m_dontBackup = new List<string>();
        private List<string> m_delete = new List<string>();
        public List<string> Restory
        {
            get
            {
                return m_restory;
            }
            set
            {
                m_restory = value;
            }
        }
        public List<string> DontBackup
        {
            get
            {
                return m_dontBackup;
            }
            set
            {
                m_dontBackup = value;
            }
        }
        public List<string> Delete
        {
            get
            {
                return m_delete;
            }
            set
            {
                m_delete = value;
            }
        }
    }

}
