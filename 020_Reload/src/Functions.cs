/*
 * Helpers for an updater that copies, moves and deletes files between the application folder, an
 * update folder and an archive folder. They also launch the updated program and, if it is missing
 * or exits with a non-zero code, restore it from the archive and start it again. The copy and
 * delete methods report each file through EventFunCopyFile and return a text that lists the files
 * they could not handle, where an empty string means success. Restore attempts share the static
 * counter m_countrun, which ends the restore-and-relaunch cycle after two restores. The remaining
 * helpers compare versions and file lists, pick the newest archive version folder that holds
 * files, and run a library registration program.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using AdminToolsEnum;
using Allabex.WCF.UpdateService.Common;
using Microsoft.VisualBasic.FileIO;
using log4net;
using Reload.Logging;
using FileAttribute = AdminToolsEnum.FileAttribute;

namespace Reload
{
    /// <summary>
    /// All members are static, so m_countrun, m_errorparam and both events are shared by every
    /// caller in the process; a subscriber to an event receives notifications from all calls, not
    /// only its own.
    /// </summary>
    public static class Functions
    {
        #region Варианты действий с файлами

        /// <summary>
        /// Status prefixes that the copy and delete methods put before a file name in the text
        /// raised through EventFunCopyFile, in the form '{prefix} - {name}'; FILE_BUSY also begins
        /// each entry of the failure texts those methods return. They are public static fields
        /// rather than constants, so any code can reassign them at run time.
        /// </summary>
        public static string FILE_ADD = "[Добавлен]";
        public static string FILE_DELETE = "[Удален]";
        public static string FILE_BUSY = "[Занят]";
        public static string FILE_UPDATE = "[Обновлен]";
        public static string FILE_RECOVERY = "[Восстановлен]";
        public static string ARCHIVE = "Архив";
        public static string BACKOFF = "Откат";

        #endregion

        #region Подключение библиотеки для работы с процессами

        /// <summary>
        /// Command values for the ShowWindow import below, which takes a window handle and one of
        /// these numbers.
        /// </summary>
        private const int SW_HIDE = 0;
        private const int SW_SHOWNORMAL = 1;
        private const int SW_NORMAL = 1;
        private const int SW_SHOWMINIMIZED = 2;
        private const int SW_SHOWMAXIMIZED = 3;
        private const int SW_MAXIMIZE = 3;
        private const int SW_SHOWNOACTIVATE = 4;
        private const int SW_SHOW = 5;
        private const int SW_MINIMIZE = 6;
        private const int SW_SHOWMINNOACTIVE = 7;
        private const int SW_SHOWNA = 8;
        private const int SW_RESTORE = 9;
        private const int SW_SHOWDEFAULT = 10;
        private const int SW_FORCEMINIMIZE = 11;
        private const int SW_MAX = 11;
        /// <summary>
        /// These Win32 imports take the window handle as an int, the form that MainWindowHandle
        /// produces with IntPtr.ToInt32.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int ShowWindow(int hwnd, int ws);
        [DllImport("user32.dll")]
        private static extern int SetForegroundWindow(int hwnd);

        [DllImport("user32.dll")]
        private static extern int SetWindowPos
           (int hwnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);

        #endregion

        #region Событие изменения текуего файла

        /// <summary>
        /// Raised once for each copied, deleted or busy file with a line such as '[Обновлен] -
        /// a.dll'; every raise checks for null first, so nothing is reported when no one
        /// subscribes.
        /// </summary>
        public delegate void delFunCopyFile(string Name);
        public static event delFunCopyFile EventFunCopyFile;

        /// <summary>
        /// Raised with mode 2 and an error text when RunnerApplication or proc_Exited starts
        /// restoring from the archive; what the mode value means is left to the subscriber.
        /// </summary>
        public delegate void delFunHandleForm(int mode, string name);
        public static event delFunHandleForm FunHandleForm;

        #endregion

        #region Работа с версиями

        /// <summary>
        /// Сравнение двух версий
        /// </summary>
        public static int CompareVersion(Version version1, Version version2)
        {
            try
            {

                // Null sorts before any version: (null, null) gives 0, (null, 1.0) gives -1 and
                // (1.0, null) gives 1. Otherwise Version.CompareTo decides part by part as
                // numbers, so 1.2 against 1.10 gives -1.
                if (version1 == null)
                {
                    if (version2 == null)
                    {
                        return 0;
                    }

                    return -1;
                }

                if (version2 == null)
                {
                    return 1;
                }

                return version1.CompareTo(version2);
            }
            catch (Exception ex)
            {
                // Any exception is logged and the pair is treated as equal, so a sort that uses
                // this comparison keeps going.
                Loggers.Main.Info(string.Format("Reload_Error: Сортировка версий {0}", ex));
                return 0;
            }
        }

        #endregion

        #region Работа с файловой системой

        /// <summary>
        /// Метод разбора сообщения списка файлов/директорий
        /// </summary>
        /// <param name="strlist">Сообщение</param>
        /// <returns>Массив имен/директорий файлов</returns>
        public static ArrayList ParseList(string strlist)
        {
            ArrayList list = new ArrayList();
            try
            {

                // Splitting on all three characters turns '<a|b|>' into '', 'a', 'b', '', ''. The
                // loop skips the first piece and the last two, giving a and b, so the last name in
                // the message must be followed by '|' before the closing '>'.
                char[] delimiter = new[] { '<', '|', '>' };
                string[] strrec = strlist.Split(delimiter);
                for (int i = 1; i < strrec.Length - 2; i++)
                {
                    list.Add(strrec[i]);
                }
                return list;
            }
            catch (Exception ex)
            {
                // A null message throws inside Split; the error is logged and the list gathered so
                // far, which is then empty, is returned.
                Loggers.Main.Info(string.Format("Error Reload: Ошибка в распарсивании списка файлов. {0}", ex));
                return list;
            }
        }

        /// <summary>
        /// Рекурсивно заполняет массив получает имя всех файлов/директорий
        /// </summary>
        /// <param name="directory">Директрия на поиск файлов/директорий</param>
        /// <returns>массив файлов/директорий</returns>
        public static ArrayList GetFilesDir(string directory)
        {
            ArrayList listfilesdir = new ArrayList();
            try
            {

                // Entries are collected depth first into the one shared list; a failure is logged
                // in full, and the exception thrown on keeps only the message text.
                GetFilesDirTemp(directory, listfilesdir);
                return listfilesdir;
            }
            catch (Exception ex)
            {
                Loggers.Main.Info(String.Format("Error: Ошибка при сканировании папки: {0}", ex));
                throw new Exception(String.Format("Ошибка при сканировании папки {0}", ex.Message));
            }
        }

        /// <summary>
        /// Appends the full path of every entry below path to listfilesdir, and the contents of a
        /// subfolder come before the subfolder itself. For folder A holding file f the list gets
        /// A\f and then A, so deleting in list order removes files before their folders. A missing
        /// path is created and adds nothing to the list.
        /// </summary>
        private static void GetFilesDirTemp(string path, ArrayList listfilesdir)
        {
            // Если директории не существует то создать ее и выйти
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
                return;
            }
            //Получить список файлов и поддиректорий в папке path
            string[] entries = Directory.GetFileSystemEntries(path);
            foreach (string entrie in entries)
            {
                ListAppFiles listAppFiles = new ListAppFiles();
                // The folder-or-link test uses ListAppFiles.GetFileAttribute from the update
                // service library, not the GetFileAttribute of this class, which only matches a
                // fixed set of attribute combinations.
                Allabex.WCF.UpdateService.Common.FileAttribute fileAttribute = listAppFiles.GetFileAttribute(entrie);

                // Links are walked into exactly like folders, and their contents are added as
                // well.
                if (fileAttribute == Allabex.WCF.UpdateService.Common.FileAttribute.Directory || fileAttribute == Allabex.WCF.UpdateService.Common.FileAttribute.Link)
                {
                    GetFilesDirTemp(entrie, listfilesdir);
                }
                // The entry is added after its recursion returns, which puts each folder after
                // everything inside it.
                listfilesdir.Add(entrie);
            }
        }

        /// <summary>
        /// Определить что проверяемый объект файл или директория
        /// </summary>
        /// <param name="file">Объект для проверки</param>
        /// <returns>Тип объекта AdminToolsEnum.FileAttribute</returns>
        public static FileAttribute GetFileAttribute(String file)
        {
            FileInfo fi = new FileInfo(file);
            FileAttributes atributes = fi.Attributes;

            // The switch compares the whole attribute value exactly, so a folder counts as
            // Directory only when its other flags are among Hidden, Archive, Compressed and
            // NotContentIndexed. For example, Directory|ReadOnly or Directory|System matches no
            // case and is reported as File.
            switch (atributes)
            {
                case FileAttributes.Directory:
                    return FileAttribute.Directory;
                case FileAttributes.Directory | FileAttributes.Archive:
                    return FileAttribute.Directory;
                case FileAttributes.Directory | FileAttributes.Compressed:
                    return FileAttribute.Directory;
                case FileAttributes.Directory | FileAttributes.NotContentIndexed:
                    return FileAttribute.Directory;
                case FileAttributes.Directory | FileAttributes.Compressed | FileAttributes.NotContentIndexed:
                    return FileAttribute.Directory;
                case FileAttributes.Directory | FileAttributes.Archive | FileAttributes.Compressed:
                    return FileAttribute.Directory;
                case FileAttributes.Directory | FileAttributes.Archive | FileAttributes.NotContentIndexed:
                    return FileAttribute.Directory;
                case FileAttributes.Directory | FileAttributes.Archive | FileAttributes.Compressed | FileAttributes.NotContentIndexed:
                    return FileAttribute.Directory;
                case FileAttributes.Hidden | FileAttributes.Directory:
                    return FileAttribute.Directory;
                case FileAttributes.Hidden | FileAttributes.Directory | FileAttributes.Compressed:
                    return FileAttribute.Directory;
                case FileAttributes.Hidden | FileAttributes.Directory | FileAttributes.NotContentIndexed:
                    return FileAttribute.Directory;
                case FileAttributes.Hidden | FileAttributes.Directory | FileAttributes.Archive:
                    return FileAttribute.Directory;
                case FileAttributes.Hidden | FileAttributes.Directory | FileAttributes.Compressed | FileAttributes.NotContentIndexed:
                    return FileAttribute.Directory;
                case FileAttributes.Hidden | FileAttributes.Directory | FileAttributes.Archive | FileAttributes.Compressed:
                    return FileAttribute.Directory;
                case FileAttributes.Hidden | FileAttributes.Directory | FileAttributes.Archive | FileAttributes.NotContentIndexed:
                    return FileAttribute.Directory;
                case FileAttributes.Hidden | FileAttributes.Directory | FileAttributes.Archive | FileAttributes.Compressed | FileAttributes.NotContentIndexed:
                    return FileAttribute.Directory;
            }
            // Anything not listed above, including every ordinary file, yields File.
            return FileAttribute.File;

        }

        /// <summary>
        /// Counts restores made by RunnerApplication and proc_Exited. Both refuse to restore once
        /// it is above 1, so at most two restores happen in the life of the process, since nothing
        /// resets it.
        /// </summary>
        private static int m_countrun;
        /// <summary>
        /// Запуск приложения
        /// </summary>
        /// <param name="AppName"></param>
        public static bool RunnerApplication(string AppName)
        {
            Process proc = new Process();
            try
            {

                // A missing executable is treated as a failed update: the application folder is
                // restored from the archive, and the launch below is still attempted with the same
                // path.
                if (!File.Exists(AppName))
                {
                    Loggers.Main.Info(string.Format("Отсутствует исполняемый файл. Запуск обновленного приложения. {0}", AppName));
                    if (m_countrun > 1)
                    {
                        return false;
                    }
                    if (FunHandleForm != null)
                    {
                        FunHandleForm(2, string.Format("Ошибка при обновлении. Восстановление из архива"));
                    }
                    // не архив
                    if (StaticVariables.AppPath.IndexOf(Path.DirectorySeparatorChar + StaticVariables.ArchiveName) == -1)
                    {
                        // Skipped when AppPath lies inside the archive folder, which is detected
                        // by a separator followed by ArchiveName anywhere in the path, so the
                        // archive is not copied onto itself. Here the source is the Archive path
                        // itself, while proc_Exited restores from the VersionOld folder beside it.
                        CopyFile(StaticVariables.Archive, StaticVariables.AppPath, null, Functions.FILE_RECOVERY, true);
                    }
                    // Counted even when the restore was skipped for an archive path, so that case
                    // also uses up one of the two allowed attempts.
                    m_countrun++;

                }

                Loggers.Main.Info(string.Format("Запуск обновленного приложения. {0}", AppName));
                proc.StartInfo.FileName = AppName;
                // The launched program receives '-noupdate' as its only argument.
                proc.StartInfo.Arguments = "-noupdate";
                proc.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                // Exited fires only with EnableRaisingEvents set, and proc_Exited is what triggers
                // a restore when the program ends with a non-zero code.
                proc.EnableRaisingEvents = true;
                proc.StartInfo.UseShellExecute = false;
                proc.Exited += new EventHandler(proc_Exited);
                proc.ErrorDataReceived += new DataReceivedEventHandler(proc_ErrorDataReceived);
                proc.OutputDataReceived += new DataReceivedEventHandler(proc_OutputDataReceived);
                //запуск процесса

                proc.Start();
                // Returns as soon as the process has started. How the run ends is handled later by
                // proc_Exited, which runs on a thread-pool thread because no synchronizing object
                // is set.
                return true;
            }
            catch (Exception ex)
            {
                // Start failed, so no process exists and WaitForExit has nothing to wait for.
                try
                {
                    proc.WaitForExit();
                }
                catch (InvalidOperationException)
                {
                }
                // Only the exception message is logged; false tells the caller that nothing was
                // launched.
                Loggers.Main.Info(string.Format("Ошибка при запуске приложения: {0}", ex.Message));
                return false;
            }
        }

        static void proc_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
        }


        static void proc_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
        }

        /// <summary>
        /// Polls the process every 100 ms until it reports a main window handle, then brings that
        /// window to the foreground and changes its z-order with SetWindowPos. Returns that handle,
        /// or 0 if none appeared or if any step threw, for example because no process has that id.
        /// </summary>
        public static int MainWindowHandle(int processId)
        {
            int result;
            int i = 0;
            int h = 0;
            StringBuilder sb = new StringBuilder();
            Process proc = new Process();
            try
            {
                while (h == 0)
                {
                    System.Threading.Thread.Sleep(100);
                    proc = Process.GetProcessById(processId);
                    // MainWindowHandle stays zero until the process has a main window, so the loop
                    // keeps going until a window appears.
                    h = proc.MainWindowHandle.ToInt32();

                    sb.AppendFormat("MH-{0} / H-{1} / Count-{2} / idProc-{3} ", h, proc.Handle, proc.HandleCount,
                                    processId);
                    // Each pass shows the handle details in a modal message box, which stops the
                    // polling until the user closes it.
                    MessageBox.Show(sb.ToString());
                    sb.Remove(0, sb.Length);
                    // The test compares i before incrementing it, so the loop breaks on its 102nd
                    // pass, after about ten seconds of sleeping, with h still zero.
                    if (i++ > 100)
                    {
                        break;
                    }
                }
                MessageBox.Show(h.ToString());
                SetForegroundWindow(h);
                SetWindowPos(h, -1, 0, 0, 0, 0, 1 | 2);
                result = h;
            }
            catch
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Runs when the launched program ends. Exit code 0 does nothing. Any other code makes sure
        /// the process is gone, restores the application folder from the previous version folder
        /// and starts the program again, for as long as m_countrun allows.
        /// </summary>
        static void proc_Exited(object sender, EventArgs e)
        {
            if (((Process)sender).ExitCode != 0)
            {
                try
                {
                    // KillProcess also returns true when the process has already ended, which it
                    // has by the time Exited fires, so the restore path is normally taken.
                    if (KillProcess(((Process)sender).Id))
                    {
                        if (m_countrun > 1)
                        {
                            return;
                        }
                        if (FunHandleForm != null)
                        {
                            FunHandleForm(2, string.Format("Ошибка при обновлении. Восстановление из архива"));
                        }
                        // не архив
                        if (StaticVariables.AppPath.IndexOf(Path.DirectorySeparatorChar + StaticVariables.ArchiveName) == -1)
                        {
                            // The source is the VersionOld folder placed next to the Archive path:
                            // an Archive path 'X\A' with VersionOld 'V' gives 'X\V'.
                            CopyFile(Path.Combine(Path.GetDirectoryName(StaticVariables.Archive), StaticVariables.VersionOld), StaticVariables.AppPath, null, Functions.FILE_RECOVERY, true);
                        }

                        // Incremented before the relaunch, so if the relaunched program also
                        // fails, its own Exited call meets the limit after the second restore and
                        // does nothing more.
                        m_countrun++;

                        // The restored program is launched from AppPath.
                        RunnerApplication(Path.Combine(StaticVariables.AppPath, StaticVariables.AppNameWithExtension));
                    }
                }
                catch (Exception ex)
                {
                    // The exception text goes to the log, while the user sees only a general
                    // message box, shown from the Exited thread.
                    Loggers.Main.Info(string.Format("Не удалось восстановить из бэкапа: {0}", ex.Message));
                    MessageBox.Show("Не удалось восстановить из бэкапа", "Восстановление из бэкапа", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Returns true when the process is gone: it did not exist, or it was killed and waited
        /// for, or the kill failed and was logged. False comes only from the outer handler, which
        /// is reached only if logging in the inner handler throws.
        /// </summary>
        public static bool KillProcess(int ProcessID)
        {
            try
            {
                try
                {
                    Process pr;
                    try
                    {
                        pr = Process.GetProcessById(ProcessID);
                    }
                    catch
                    {
                        // GetProcessById throws when no process has that id, and that is counted
                        // as already ended.
                        return true;
                    }

                    pr.Kill();
                    // Waits with no time limit until the killed process has actually ended.
                    pr.WaitForExit();
                    return true;
                }
                catch (Exception ex)
                {

                    Loggers.Main.Info(string.Format("Ошибка при завершении работы приложения: {0}", ex.Message));
                    return true;
                }
            }
            catch
            {
                MessageBox.Show("Ошибка при завершении работы приложения", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Копирование файлов и директорий с проверкой на занятость файла
        /// </summary>
        /// <param name="fromPath">Из какой папки</param>
        /// <param name="toPath">В какую папку</param>
        /// <param name="arrayList">Файлы, директории исключения</param>
        /// <param name="operation">Действия с файлами</param>
        /// <param name="visible">Видимость действия с файлом для формы</param>
        /// <returns>Файлы которые не получилось скопировать</returns>
        public static string CopyFile(string fromPath, string toPath, ArrayList arrayList, string operation, bool visible)
        {
            try
            {
                // The source is scanned recursively, so the list holds the full path of every file
                // and folder, and each folder comes after its contents.
                ArrayList listfiles = GetFilesDir(fromPath);
                StringBuilder result = new StringBuilder();
                //Если в списке есть исключения то удалить их из листа
                if (arrayList != null)
                {
                    // Each exception entry is a path relative to fromPath, so 'sub\a.dll' excludes
                    // fromPath\sub\a.dll. A folder name excludes only the folder entry, not the
                    // files under it. i is stepped back after a removal so that the element moved
                    // into slot i is checked too.
                    for (int i = 0; i < listfiles.Count; i++)
                    {
                        foreach (String str in arrayList)
                        {
                            if (listfiles[i].ToString().Replace(fromPath + Path.DirectorySeparatorChar, "") == str)
                            {
                                listfiles.Remove(listfiles[i]);
                                i--;
                                break;
                            }
                        }
                    }
                }

                // Only the parent of toPath is created here; toPath itself is created when the
                // first entry needs it.
                if (!Directory.Exists(Path.GetDirectoryName(toPath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(toPath));
                }

                for (int i = 0; i < listfiles.Count; i++)
                {
                    // Every occurrence of fromPath is cut out, and the rest still begins with a
                    // separator, so it is joined to toPath directly: fromPath 'A', toPath 'B' and
                    // entry 'A\sub\f' give 'B\sub\f'. A toPath that ends with a separator gets a
                    // doubled one.
                    string t = toPath + listfiles[i].ToString().Replace(fromPath, "");
                    try
                    {
                        if (!Directory.Exists(Path.GetDirectoryName(t)))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(t));
                        }

                        // For a folder entry File.Copy throws, which sends it to the handler
                        // below, where the folder is created at the target.
                        File.Copy(listfiles[i].ToString(), t, true);

                        if (visible)
                        {
                            if (EventFunCopyFile != null)
                            {
                                EventFunCopyFile(string.Format("{0} - {1}", operation, Path.GetFileName(t)));
                            }
                        }
                    }
                    catch
                    {
                        // For a folder entry, the target folder is created if its parent exists,
                        // and the loop moves on with no event and no failure text.
                        if (GetFileAttribute(listfiles[i].ToString()) == FileAttribute.Directory)
                        {
                            if (Directory.Exists(Path.GetDirectoryName(t)))
                            {
                                Directory.CreateDirectory(t);
                            }
                            continue;
                        }
                        // Read-only or hidden targets block overwriting. The attributes of an
                        // existing target are cleared for the copy and the previous ones are put
                        // back afterwards. A missing target has none.
                        FileInfo fi = new FileInfo(t);
                        bool targetExists = fi.Exists;
                        FileAttributes atributesBackup = targetExists ? fi.Attributes : FileAttributes.Normal;
                        if (targetExists)
                        {
                            File.SetAttributes(t, FileAttributes.Normal);
                        }
                        try
                        {
                            File.Copy(listfiles[i].ToString(), t, true);
                            if (targetExists)
                            {
                                File.SetAttributes(t, atributesBackup);
                            }
                            if (visible)
                            {
                                if (EventFunCopyFile != null)
                                {
                                    EventFunCopyFile(string.Format("{0} - {1}", operation, Path.GetFileName(t)));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (EventFunCopyFile != null)
                            {
                                EventFunCopyFile(string.Format("{0} - {1}", Functions.FILE_BUSY, Path.GetFileName(t)));
                            }
                            // Failures are appended with no separator, for example '\a.dll -
                            // занят\b.dll - занят'; an empty result means every entry was copied.
                            result.AppendFormat("{0} - {1}", listfiles[i].ToString().Replace(fromPath, ""), "занят");

                            Loggers.Main.Info(string.Format("Трудности при копировании из {0} в {1}\nНевозможно скопировать {2}", fromPath, toPath, listfiles[i].ToString()));
                        }
                    }
                }
                return result.ToString();
            }
            catch (Exception ex)
            {
                // A failure outside the per-file handling, such as the folder scan throwing, shows
                // a message box and returns the literal 'Error' instead of a list of busy files.
                Loggers.Main.Info(string.Format("Reload_Error: Ошибка при копировании. из {0} в {1}. (2)", fromPath, toPath, ex));
                MessageBox.Show("Ошибка при копировании" + ex, "Обновление", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return "Error";
            }
        }

        /// <summary>
        /// Копирование файлов и директорий с проверкой на занятость файла и удалением того что нужно
        /// </summary>
        /// <param name="fromPath">Источник</param>
        /// <param name="toPath">Куда</param>
        /// <param name="listcopy">Копировать</param>
        /// <param name="listdelete">Удалять</param>
        /// <param name="visible"></param>
        /// <returns></returns>
        public static string CopyDel(string fromPath, string toPath, List<UpdateFileInfo> listcopy, List<UpdateFileInfo> listdelete, bool visible)
        {
            // Copies every file in listcopy first, then deletes every listed target, and joins the
            // failure texts of CopyOneFile and DeleteOneFile; an empty string means everything
            // succeeded.
            try
            {
                StringBuilder result = new StringBuilder();

                String s = "";
                // Names are relative paths that CopyOneFile joins to both folders. A null list, or
                // an exception rethrown by CopyOneFile, ends in the handler below, which returns
                // 'Error' and skips any remaining deletions.
                foreach (var updateFileInfo in listcopy)
                {
                    s = CopyOneFile(fromPath, toPath, updateFileInfo.Name, true, visible, FILE_ADD);
                    result.Append(s);
                }

                foreach (var updateFileInfo in listdelete)
                {
                    // Deletions run with visible false, so successes raise no event, but a file
                    // that cannot be deleted (not a folder) still raises FILE_BUSY.
                    result.Append(DeleteOneFile(Path.Combine(toPath, updateFileInfo.Name), false, FILE_DELETE));
                }

                return result.ToString();
            }
            catch (Exception ex)
            {
                Loggers.Main.Info(string.Format("Reload_Error: Ошибка при копировании. из {0} в {1}. (2)", fromPath, toPath, ex));
                MessageBox.Show("Ошибка при копировании" + ex, "Обновление", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return "Error";
            }
        }

        /// <summary>
        /// Функция копирование одного файла
        /// </summary>
        /// <param name="fromPath"></param>
        /// <param name="toPath"></param>
        /// <param name="fileName"></param>
        /// <param name="overwrite"></param>
        /// <param name="visible"></param>
        /// <param name="fileADD"></param>
        /// <returns></returns>
        public static string CopyOneFile(string fromPath, string toPath, string fileName, bool overwrite, bool visible, string fileADD)
        {
            // Both paths are combined before the empty-name check, and an empty fileName returns
            // an empty string with nothing copied.
            fromPath = Path.Combine(fromPath, fileName);
            toPath = Path.Combine(toPath, fileName);
            if (fileName == "")
            {
                return "";
            }
            string result = "";
            // s is the status word for the event: fileADD for a new target, or FILE_UPDATE once
            // the target is found to exist already.
            string s = fileADD;
            try
            {
                // A folder name only creates the target folder when it is missing, giving it the
                // source folder's attributes; the folder's contents are not copied.
                if (GetFileAttribute(fromPath) == FileAttribute.Directory)
                {
                    if (!Directory.Exists(toPath))
                    {
                        Directory.CreateDirectory(toPath);
                        FileInfo fileInfo = new FileInfo(fromPath);
                        File.SetAttributes(toPath, fileInfo.Attributes);
                    }
                    return result;
                }

                try
                {
                    // A parent folder that has to be created takes the attributes of the source
                    // file's parent folder.
                    string dir = Path.GetDirectoryName(toPath);
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                        // Установка атрибутов у папки той как папка из которой копируешь.
                        FileInfo fileInfo = new FileInfo(Path.GetDirectoryName(fromPath));
                        File.SetAttributes(dir, fileInfo.Attributes);
                    }

                    if (File.Exists(toPath))
                    {
                        s = FILE_UPDATE;
                    }
                    if (!overwrite && File.Exists(toPath))
                    {
                        // A copy that may not overwrite needs the old file deleted first. An
                        // overwriting copy keeps it, so a failed copy leaves the old file; a
                        // read-only target is released by the second attempt below. A failed
                        // delete is not reported here, and the copy is still tried.
                        DeleteOneFile(toPath, false, "");
                    }
                    File.Copy(fromPath, toPath, overwrite);

                    if (visible)
                    {
                        if (EventFunCopyFile != null)
                        {
                            EventFunCopyFile(string.Format("{0} - {1}", s, fileName));
                        }
                    }
                }
                catch (Exception)
                {
                    try
                    {
                        // Second attempt: clearing the target's attributes lets a read-only or
                        // hidden file be overwritten, and this copy always overwrites, whatever
                        // overwrite said. If the target does not exist, SetAttributes throws and
                        // the file is reported as busy.
                        File.SetAttributes(toPath, FileAttributes.Normal);
                        if (File.Exists(toPath))
                        {
                            s = FILE_UPDATE;
                        }
                        File.Copy(fromPath, toPath, true);
                        if (visible)
                        {
                            if (EventFunCopyFile != null)
                            {
                                EventFunCopyFile(string.Format("{0} - {1}", s, fileName));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (EventFunCopyFile != null)
                        {
                            EventFunCopyFile(string.Format("{0} - {1}", Functions.FILE_BUSY, fileName));
                        }
                        Loggers.Main.Info(string.Format("{0}.Невозможно скопировать - {1}", toPath, ex.Message));
                        // The returned text uses the relative fileName, for example '[Занят] -
                        // sub\a.dll', while CopyFile reports the part of the source path after
                        // fromPath.
                        return string.Format("{0} - {1}", Functions.FILE_BUSY, fileName);
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Main.Info(string.Format("Reloader.CopyOneFile:{0}.Невозможно скопировать - {1}", toPath, ex.Message));
                // Other failures, such as creating a folder or reading attributes, are rethrown as
                // a plain Exception that carries only the message; CopyDel turns that into
                // 'Error'.
                throw new Exception(ex.Message);
            }
            // result is only ever set to an empty string, so a successful copy always returns an
            // empty string.
            return result;
        }

        /// <summary>
        ///  Копирование папки с подпапками и файлами
        /// </summary>
        /// <param name="fromPath">Откуда</param>
        /// <param name="toPath">Куда</param>
        public static void CopyDir(String fromPath, String toPath, bool visible)
        {
            // A missing source does nothing. Otherwise the target is created if needed and emptied
            // before anything is copied.
            if (!Directory.Exists(fromPath))
            {
                return;
            }

            if (!Directory.Exists(toPath))
            {
                Directory.CreateDirectory(toPath);
            }
            ClearDirectory(toPath);

            try
            {
                // FileSystem.CopyDirectory from Microsoft.VisualBasic copies the whole tree
                // without overwriting and throws when a file cannot be copied.
                FileSystem.CopyDirectory(fromPath, toPath);
            }
            catch
            {
                // Fallback: copies file by file with overwrite, but the names come from the
                // listing of the Archive folder, not fromPath; the Archive prefix is stripped so
                // that each name is relative.
                ListAppFiles list = new ListAppFiles(StaticVariables.Archive);
                List<UpdateFileInfo> listListUpdateFileInfo = list.List;
                foreach (UpdateFileInfo updateFileInfo in listListUpdateFileInfo)
                {
                    string file = updateFileInfo.Name.Replace(StaticVariables.Archive + Path.DirectorySeparatorChar, "");
                    // The busy text this returns is not kept, and an exception from CopyOneFile
                    // leaves this method.
                    CopyOneFile(fromPath, toPath, file, true, visible, FILE_ADD);
                }
            }
        }

        /// <summary>
        /// Удаление одного файла/директории
        /// </summary>
        /// <param name="file">имя файла/папки</param>
        /// <param name="visible">видимость операции на форме</param>
        /// <param name="textDel"></param>
        /// <returns>Возвращает имя файла/папки который не удалось удалить</returns>
        public static string DeleteOneFile(string file, bool visible, string textDel)
        {
            string result = "";
            // A folder is passed to DeleteDir, so the result and the events come from there and
            // textDel is not used.
            if (GetFileAttribute(file) == FileAttribute.Directory)
            {
                return DeleteDir(file, visible);
            }
            try
            {
                // A missing file counts as deleted and still raises the event when visible is set.
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
                if (visible)
                {
                    if (EventFunCopyFile != null)
                    {
                        EventFunCopyFile(string.Format("{0} - {1}", textDel, Path.GetFileName(file)));
                    }
                }
            }
            catch
            {
                try
                {
                    FileInfo fi = new FileInfo(file);
                    // The second attempt clears attributes first, which lets a read-only file be
                    // deleted.
                    File.SetAttributes(file, FileAttributes.Normal);
                    File.Delete(file);
                    if (visible)
                    {
                        if (EventFunCopyFile != null)
                        {
                            EventFunCopyFile(string.Format("{0} - {1}", textDel, Path.GetFileName(file)));
                        }
                    }

                    // Проверяем директории на пустоту. Заранее удалять нельзя, иначе может быть закрыт доступ к проверяемой папке
                    ListAppFiles l = new ListAppFiles(Path.GetDirectoryName(file));
                    // Only this second path removes a parent folder left empty; a file removed on
                    // the first try leaves its folder in place even when it is empty.
                    if (l.List.Count == 0)
                    {
                        Functions.DeleteDir(Path.GetDirectoryName(file), false);
                    }
                }
                catch (Exception ex)
                {
                    if (EventFunCopyFile != null)
                    {
                        EventFunCopyFile(string.Format("{0} - {1}", Functions.FILE_BUSY, Path.GetFileName(file)));
                    }
                    // The failure text carries the full path, while the event shows only the file
                    // name.
                    result = string.Format("{0} - {1}", Functions.FILE_BUSY, file);
                    Loggers.Main.Info(string.Format("{0}.Невозможно удалить - {1}", file, ex.Message));
                }
            }
            return result;
        }

        /// <summary>
        /// Удаление рекурсивно папки со всеми подпапками
        /// </summary>
        /// <param name="dir">Папка/директория на удаление</param>
        /// <returns></returns>
        private static string DeleteDir(string dir, bool visible)
        {
            // Returns an empty string on success or '[Занят] - dir' on failure; a path that
            // GetFileAttribute does not report as a folder also returns an empty string with
            // nothing done.
            string result = "";
            if (GetFileAttribute(dir) == FileAttribute.Directory)
            {
                try
                {
                    if (Directory.Exists(dir))
                    {
                        // Directory.Delete without recursion removes only an empty folder; a
                        // non-empty one throws and leads to the recursive delete below.
                        Directory.Delete(dir);
                    }
                    if (visible)
                    {
                        if (EventFunCopyFile != null)
                        {
                            EventFunCopyFile(string.Format("{0} - {1}", FILE_DELETE, Path.GetFileName(dir)));
                        }
                    }
                }
                catch
                {
                    try
                    {
                        // The folder's own attributes are cleared before the recursive delete,
                        // which removes everything under it.
                        File.SetAttributes(dir, FileAttributes.Normal);
                        Directory.Delete(dir, true);
                        if (visible)
                        {
                            if (EventFunCopyFile != null)
                            {
                                EventFunCopyFile(string.Format("{0} - {1}", FILE_DELETE, Path.GetFileName(dir)));
                            }
                        }
                    }
                    catch
                    {
                        if (visible)
                        {
                            if (EventFunCopyFile != null)
                            {
                                EventFunCopyFile(string.Format("{0} - {1}", FILE_BUSY, Path.GetFileName(dir)));
                            }
                        }

                        result = string.Format("{0} - {1}", FILE_BUSY, dir);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Перемещение файлов/директорий
        /// </summary>
        /// <param name="sourceName">откуда</param>
        /// <param name="destName">куда</param>
        public static bool MoveFileDir(string sourceName, string destName, ArrayList arrayList)
        {
            // file holds the entry being handled, so the final log can name it.
            string file = "";
            try
            {
                // With no list, every entry under sourceName is moved except files whose name
                // equals UpadteSettings; with a list, only the listed names relative to sourceName
                // are moved.
                if (arrayList == null)
                {
                    ArrayList list = GetFilesDir(sourceName);
                    foreach (string s in list)
                    {
                        if (Path.GetFileName(s) == StaticVariables.UpadteSettings)
                        {
                            continue;
                        }

                        file = s;

                        if (GetFileAttribute(s) == FileAttribute.File)
                        {
                            string t = Path.Combine(destName, s.Replace(sourceName + Path.DirectorySeparatorChar, ""));
                            if (!Directory.Exists(Path.GetDirectoryName(t)))
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(t));
                            }
                            // An existing target is left alone and the source stays where it is,
                            // so a move never overwrites anything.
                            if (!File.Exists(t))
                            {
                                File.Move(s, t);
                            }
                        }
                        else
                        {
                            // For a folder entry the source folder is created again in place,
                            // which does nothing if it already exists. Target folders appear only
                            // as parents of moved files, so empty folders are not carried over.
                            Directory.CreateDirectory(s);
                        }
                    }
                }
                else
                {
                    foreach (string s in arrayList)
                    {
                        // A listed name that is not an existing file in sourceName is skipped.
                        if (!File.Exists(Path.Combine(sourceName, s)))
                        {
                            continue;
                        }
                        file = s;
                        string t = Path.Combine(destName, s);
                        // The file-or-folder test is made on the target path, not on the source.
                        if (GetFileAttribute(t) == FileAttribute.File)
                        {
                            if (!Directory.Exists(Path.GetDirectoryName(t)))
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(t));
                            }
                            try
                            {
                                if (!File.Exists(t))
                                {
                                    File.Move(Path.Combine(sourceName, s), t);
                                }
                            }
                            catch (Exception ex)
                            {
                                // In list mode a single failed move is logged and the loop goes
                                // on; in full-scan mode any exception ends the method with false.
                                Loggers.Main.Info(string.Format("Reload_Error: Ошибка при перемещении {0} из {1} в {2}. {3}", file, Path.Combine(sourceName, s), t, ex));
                            }
                        }
                        else
                        {
                            Directory.CreateDirectory(t);
                        }
                    }
                }
                // Returns true even if some listed moves failed or were skipped because the target
                // already existed.
                return true;
            }
            catch (Exception ex)
            {
                Loggers.Main.Info(string.Format("Reload_Error: Ошибка при перемещении {0} из {1} в {2}. {3}", file, sourceName, destName, ex));
                return false;
            }
        }

        /// <summary>
        /// Очистка папки Rollback
        /// </summary>
        /// <param name="folder"></param>
        public static void ClearDirectory(string folder)
        {
            try
            {
                // A missing folder is created and left empty.
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                    return;
                }
                //удаляю файлы
                ArrayList listfiles = GetFilesDir(folder);
                foreach (string s in listfiles)
                {
                    // Attributes are reset on every entry, folders included, before the delete.
                    // File.Delete on a folder throws and is ignored, but a failure in
                    // SetAttributes itself leaves through the outer handler and stops the
                    // remaining deletions.
                    File.SetAttributes(s, FileAttributes.Normal);
                    try
                    {
                        File.Delete(s);
                    }
                    catch
                    {
                    }
                }
                // m_errorparam records the folder being deleted so that the log names it if
                // Directory.Delete fails; the first failure stops the remaining folders.
                m_errorparam = "";
                //удаляю директории
                try
                {
                    string[] listdir = Directory.GetDirectories(folder);
                    foreach (string s in listdir)
                    {
                        m_errorparam = s;
                        Directory.Delete(s, true);
                    }
                }
                catch (Exception ex)
                {
                    Loggers.Main.Info(string.Format("Ошибка при очистки директории {0}. {1}", m_errorparam, ex.Message));
                }
            }
            catch (Exception ex)
            {
                Loggers.Main.Info(string.Format("Reload_Error: Очистка директории. {0}", ex.Message));
            }
        }

        /// <summary>
        /// Written by ClearDirectory and also passed to the log call in RegistrationDll.
        /// </summary>
        private static string m_errorparam;

        /// <summary>
        /// Занят ли файл другим приложением/пользователем
        /// </summary>
        /// <param name="_folder"></param>
        public static bool EmploymentFile(string _folder)
        {
            // Returns true as soon as any file under the folder cannot be opened, and false if all
            // of them open or the folder had to be created.
            String file = "";
            try
            {

                if (!Directory.Exists(_folder))
                {
                    Directory.CreateDirectory(_folder);
                    return false;
                }

                ArrayList list = GetFilesDir(_folder);
                foreach (string s in list)
                {
                    file = s;
                    if (GetFileAttribute(file) == FileAttribute.File)
                    {
                        // File.Open with only a mode asks for read and write access with no
                        // sharing, so a file held open elsewhere or marked read-only fails and
                        // counts as busy.
                        using (FileStream fs = File.Open(s, FileMode.Open))
                        {
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any exception, including a failed folder scan, is reported as a busy file.
                Loggers.Main.Info(string.Format("Файл {0} занят другим приложением. {1}", file, ex));
                return true;
            }
        }

        /// <summary>
        /// Инспекция файлов и директорий указанных папок
        /// </summary>
        /// <param name="folder1">Папка источник</param>
        /// <param name="folder2">Папки обновленной программы</param>
        /// <returns>true - папки идентичны</returns>
        public static bool InspectionCopy(string folder1, string folder2)
        {
            try
            {
                // Both folders are listed through ListAppFiles and compared by its Compare method.
                // Any entry it returns fails the check, and each such name is logged.
                ListAppFiles list1 = new ListAppFiles(folder1);
                List<UpdateFileInfo> listOriginal = list1.List;

                ListAppFiles list2 = new ListAppFiles(folder2);
                List<UpdateFileInfo> listAfter = list2.List;
                List<UpdateFileInfo> errorfile = list2.Compare(listOriginal, listAfter);
                if (errorfile.Count == 0)
                {
                    return true;
                }

                Loggers.Main.Info(string.Format("Файлы не прошедшие проверку на идентичность:"));
                foreach (UpdateFileInfo x in errorfile)
                {
                    Loggers.Main.Info(string.Format("   {0}", x.Name));
                }
                return false;
            }
            catch (Exception ex)
            {
                Loggers.Main.Info(string.Format("Ошибка при проверки идентичности директорий: {0}", ex.Message));
                // An error while listing or comparing counts as not identical.
                return false;
            }
        }

        /// <summary>
        /// Метод определения разницы в двух списках
        /// </summary>
        /// <param name="source">Источник</param>
        /// <param name="desc">Получатель</param>
        /// <returns></returns>
        public static List<string> CompareLists(ArrayList source, ArrayList desc)
        {
            // Both lists are lowercased in place, so the caller's ArrayLists change, and every
            // element must be non-null.
            for (int i = 0; i < source.Count; i++)
            {
                source[i] = source[i].ToString().ToLower();
            }
            for (int i = 0; i < desc.Count; i++)
            {
                desc[i] = desc[i].ToString().ToLower();
            }


            List<string> result = new List<string>();

            if (source == null)
            {
                if (desc == null)
                {
                    return new List<string>();
                }

                foreach (string x in desc)
                {
                    result.Add(x);
                }
                return result;
            }

            // Collects the names in desc, already lowercased, that do not occur in source: source
            // [A.dll] and desc [a.DLL, b.dll] give [b.dll]. Duplicates in desc are kept.
            foreach (string available in desc)
            {
                if (source.IndexOf(available) == -1)
                {
                    result.Add(available);
                }
            }
            return result;
        }

        /// <summary>
        /// Same rule as the ArrayList overload and it lowercases source in place, but the result
        /// keeps the desc names as given, because they are used as paths.
        /// </summary>
        public static List<string> CompareLists(List<string> source, List<string> desc)
        {
            for (int i = 0; i < source.Count; i++)
            {
                source[i] = source[i].ToLower();
            }
            List<string> resultList = new List<string>();

            foreach (string x in desc)
            {
                // For example, source [A.dll] and desc [a.DLL, B.dll] give [B.dll], with its
                // original case.
                if (source.IndexOf(x.ToLower()) == -1)
                {
                    resultList.Add(x);
                }
            }
            return resultList;
        }

        /// <summary>
        /// Получить последнюю версию архива
        /// </summary>
        /// <param name="namebase">Название базы</param>
        /// <param name="patharchive">Путь к архиву</param>
        public static string GetArchivePathRollBack(string namebase, string patharchive)
        {
            string result = "";

            List<Version> listVersion = new List<Version>();
            string versionRead;
            Hashtable hashTableVers = new Hashtable();
            // Only folders whose names begin with namebase are searched for.
            String nameverchive = String.Format("{0}*", namebase);
            string[] dirs = Directory.GetDirectories(patharchive, nameverchive);
            foreach (string dir in dirs)
            {
                // GetDirectories returns full paths, so the archive prefix is stripped to leave
                // the folder name alone.
                versionRead = dir.Replace(patharchive + Path.DirectorySeparatorChar, "");
                // The name after the archive path must parse as a Version. Any other matching folder
                // throws out of the method, because there is no catch here.
                Version v1 = new Version(versionRead);
                // The list is kept newest first: the version goes before the first older one, or at
                // the end.
                int index = listVersion.Count;
                for (int i = 0; i < listVersion.Count; i++)
                {
                    if (v1 > listVersion[i])
                    {
                        index = i;
                        break;
                    }
                }
                // For folders 1.2, 1.10 and 1.9 the list becomes 1.10, 1.9, 1.2.
                listVersion.Insert(index, v1);
                // Hashtable.Add throws if an equal version is already present, for example from
                // folders '1.2' and '01.2', which parse to the same Version.
                hashTableVers.Add(v1, versionRead);
            }
            // Takes the newest version whose folder directly contains at least one file; files in
            // its subfolders do not count.
            for (int i = 0; i < listVersion.Count; i++)
            {
                // получаем версию с полным именем
                string strTemp1 = hashTableVers[listVersion[i]].ToString();
                // каталоги в папке с версией
                string[] dirsTemp = Directory.GetFiles(Path.Combine(patharchive, strTemp1));
                if (dirsTemp.Length > 0)
                {
                    result = strTemp1;
                    break;
                }
            }

            // When no version folder holds files, a message box tells the user and the empty
            // string is returned.
            if (string.IsNullOrEmpty(result))
            {
                MessageBox.Show("Откат не возможен. Отсутствуют архивные версии.", "Откат приложения", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return result;
            }
            return result;
        }

        #endregion

        #region Регистрация dll библиотек

        public static void RegistrationDll()
        {
            try
            {
                // Runs only when the RegDll pattern matches a file both in the update temp folder
                // and in AppPath, and the first match in AppPath is the one started.
                string[] files = Directory.GetFiles(StaticVariables.AppPathUpdateTemp, StaticVariablesAdminTools.RegDll);
                if (files.Length == 0)
                {
                    return;
                }
                files = Directory.GetFiles(StaticVariables.AppPath, StaticVariablesAdminTools.RegDll);
                if (files.Length == 0)
                {
                    return;
                }

                Process proc = new Process();
                proc.StartInfo.FileName = files[0];
                proc.EnableRaisingEvents = true;
                proc.Exited += new EventHandler(proc_regdll_Exited);
                proc.Start();
                // Blocks until the started program ends; proc_regdll_Exited logs a non-zero exit
                // code.
                proc.WaitForExit();
            }
            catch (Exception ex)
            {
                Loggers.Main.Info(string.Format("Ошибка при регистрации библиотек (0). {1}", m_errorparam, ex.Message));
                MessageBox.Show("Ошибка при регистрации библиотек.", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Only logs the exit code; RegistrationDll goes on in the same way once WaitForExit
        /// returns.
        /// </summary>
        static void proc_regdll_Exited(object sender, EventArgs e)
        {
            if (((Process)sender).ExitCode != 0)
            {
                try
                {
                    Loggers.Main.Info(string.Format("Ошибка {0} при закрытии ~regdll.bat .", ((Process)sender).ExitCode.ToString()));
                }
                catch (Exception ex)
                {
                    Loggers.Main.Info(string.Format("Ошибка обработчика завершения процеса. {0}", ex.Message));
                }
            }
        }

        #endregion

    }
}
