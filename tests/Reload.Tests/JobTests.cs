/*
 * Drives the updater's jobs end to end on a throw-away Tree. Each test builds the tree, calls
 * Tree.Load to fill a Copy and the static state from params.xml, runs one job, then checks the
 * files, the EventCopyFile log and run.log. The script in app/ appends its arguments to run.log,
 * so run.log shows each relaunch, and WaitRunLog polls for it. DialogCloser closes any window a
 * job opens and records its caption and text, so an empty Seen means no message box appeared.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml;
using Xunit;

namespace Reload.Tests
{
    /// <summary>
    /// The jobs of the updater, driven as Program and FormUpdate drive Copy.
    /// </summary>
    [Collection("Reload")]
    public class JobTests
    {
        [Fact]
        public void WrongParameter_ShowsMessage()
        {
            // The last token of this process's command line is not a TransferParams XML.
            using (Tree tree = new Tree())
            using (DialogCloser dialogs = new DialogCloser())
            {
                tree.Load();
                // DialogCloser stores each window as caption, ": ", then text, and Assert.Contains
                // compares whole entries, so the expected entry is the caption "Ошибка" joined to
                // the message text.
                Assert.False(new Copy().ParseParams());
                Assert.Contains("Ошибка: Неверно указан параметр (путь к Reload_transferparams.xml).", dialogs.Seen);
            }
        }

        [Fact]
        public void Update_ArchivesRunsOperationsCopiesSetsVersionAndRelaunches()
        {
            using (Tree tree = new Tree())
            using (DialogCloser dialogs = new DialogCloser())
            {
                // The assertions right after Start expect the job to be finished when Start
                // returns; only the relaunch is waited for, through WaitRunLog.
                Copy copy = tree.Load();
                List<string> log = new List<string>();
                copy.EventCopyFile += log.Add;

                copy.Start();

                // old version archived (DontBackup left out)
                Assert.Equal("readme 1.0", tree.Read("common/Update/Archive/1.0.0.0/readme.txt"));
                Assert.True(tree.Exists("common/Update/Archive/1.0.0.0/obsolete.dll"));
                Assert.False(tree.Exists("common/Update/Archive/1.0.0.0/cache.dat"));
                // operations: Restore (user file, StartPath protection), Delete, DeleteOfTheMask
                Assert.Equal("user layout", tree.Read("user/1.1/layout.xml"));
                // old.cfg lies under common/1.1, the major.minor folder of the new version, where
                // its AllUsers Delete operation finds it.
                Assert.False(tree.Exists("common/1.1/old.cfg"));
                Assert.False(tree.Exists("app/obsolete.dll"));
                // a.tmp matches the *.tmp mask; keep.tmp matches it too, but it is also listed for
                // StartPath Restore with Overwrite true, and the test expects it to remain.
                Assert.False(tree.Exists("app/a.tmp"));
                Assert.True(tree.Exists("app/keep.tmp"));
                // files copied, with the log the form colours
                Assert.Equal("readme 1.1", tree.Read("app/readme.txt"));
                Assert.Equal("plugin 1.1", tree.Read("app/plugins/p1.dll"));
                // Entries are a status tag and the name relative to AppPath: new.txt exists only
                // in Temp, readme.txt differs from the 1.0 copy and obsolete.dll was removed by
                // its operation.
                Assert.Contains("[Добавлен] - new.txt", log);
                Assert.Contains("[Обновлен] - readme.txt", log);
                Assert.Contains("[Удален] - obsolete.dll", log);
                // new version in the user settings XML
                XmlDocument settings = new XmlDocument();
                // The settings file is read from the 1.1 user folder, although Tree wrote it only
                // under user/1.0, so the update must have carried it over.
                settings.Load(tree.P("user/1.1/TestApp.config"));
                XmlElement node = (XmlElement)settings.SelectSingleNode("/configuration/UpdateSettings");
                Assert.Equal("1.1.0.0", node.GetAttribute("AppVersion"));
                Assert.Equal("1.0.0.0", node.GetAttribute("AppVersionOld"));
                // relaunched with -noupdate
                Assert.Equal("-noupdate\n", tree.WaitRunLog());
                Assert.Empty(dialogs.Seen);
            }
        }

        [Fact]
        public void RelaunchedExitsNonZero_PutsOldVersionBack()
        {
            using (Tree tree = new Tree())
            using (DialogCloser dialogs = new DialogCloser())
            {
                // Version 1.1 fails a second after it starts, when the new version is archived.
                tree.Write("common/Update/Temp/TestApp.exe", "#!/bin/sh\necho new >> \"" + tree.RunLog + "\"\nsleep 1\nexit 3\n");
                // This script replaces the 1.1 program: it logs "new", sleeps one second and exits
                // with code 3. chmod lets it be executed.
                Tree.Run("chmod", "+x \"" + tree.P("common/Update/Temp/TestApp.exe") + "\"");
                Copy copy = tree.Load();
                List<string> log = new List<string>();
                copy.EventCopyFile += log.Add;

                copy.Start();
                // WaitRunLog returns once run.log exists, which may be before the restored program
                // has written its line. Each pass sleeps at least 300 ms, so 100 passes give about
                // 30 seconds.
                for (int i = 0; i < 100 && tree.WaitRunLog() != "new\n-noupdate\n"; i++)
                    Thread.Sleep(100);

                // the old version is back and was started again
                Assert.Equal("new\n-noupdate\n", tree.WaitRunLog());
                Assert.Equal("readme 1.0", tree.Read("app/readme.txt"));
                // The test expects this tag for each file that is put back from the archive.
                Assert.Contains("[Восстановлен] - readme.txt", log);
                Assert.Empty(dialogs.Seen);
            }
        }

        [Fact]
        public void RelaunchedFailsAfterTheWindowClosed_PutsOldVersionBack()
        {
            using (Tree tree = new Tree())
            {
                tree.Write("common/Update/Temp/TestApp.exe", "#!/bin/sh\necho new >> \"" + tree.RunLog + "\"\nsleep 1\nexit 3\n");
                Tree.Run("chmod", "+x \"" + tree.P("common/Update/Temp/TestApp.exe") + "\"");
                // There is no DialogCloser here, so ShowDialog must return without help; if the
                // form never closed, the test would block.
                Copy copy = tree.Load();

                // The window runs the update in its worker and closes itself after the relaunch,
                // a second before the new version fails.
                using (FormUpdate form = new FormUpdate(copy))
                    form.ShowDialog();
                // ShowDialog has returned and the form is disposed, yet the test still expects the
                // rollback after the 1.1 program fails.
                for (int i = 0; i < 100 && tree.WaitRunLog() != "new\n-noupdate\n"; i++)
                    Thread.Sleep(100);

                Assert.Equal("new\n-noupdate\n", tree.WaitRunLog());
                Assert.Equal("readme 1.0", tree.Read("app/readme.txt"));
            }
        }

        [Fact]
        public void BusyFile_RetryCopiesIt()
        {
            // Relaunch is turned off because the job stops at the busy file and the test drives
            // the retry itself.
            using (Tree tree = new Tree(runAppAfterUpdate: false))
            using (DialogCloser dialogs = new DialogCloser())
            {
                // chattr +i makes readme.txt immutable, so the update cannot replace it; Lock
                // false clears the flag again.
                tree.Lock("app/readme.txt", true);
                Copy copy = tree.Load();
                List<string> log = new List<string>();
                int errors = 0;
                copy.EventCopyFile += log.Add;
                copy.EventErrorCopy += () => errors++;

                copy.Start();
                // A single busy file gives a single EventErrorCopy, and Start returns after
                // raising it.
                Assert.Equal(1, errors);
                Assert.Contains("[Занят] - readme.txt", log);

                // The user frees the file and presses "Повторить" (FormUpdate mode 2).
                tree.Lock("app/readme.txt", false);
                // StartArchive is the retry path. The error count staying at 1 shows that it
                // raised no new error, and readme.txt now holds 1.1.
                copy.StartArchive();
                Assert.Equal(1, errors);
                Assert.Equal("readme 1.1", tree.Read("app/readme.txt"));
                Assert.Empty(dialogs.Seen);
            }
        }

        [Fact]
        public void BusySource_KeepsOldFile()
        {
            using (Tree tree = new Tree(runAppAfterUpdate: false))
            using (DialogCloser dialogs = new DialogCloser())
            {
                Copy copy = tree.Load();
                List<string> log = new List<string>();
                copy.EventCopyFile += log.Add;

                // Another program holds the new readme.txt while the update copies it.
                using (new FileStream(tree.P("common/Update/Temp/readme.txt"), FileMode.Open, FileAccess.Read, FileShare.None))
                    copy.Start();

                // The test expects the same busy tag for a source held open without sharing as for
                // a locked target, and expects the old readme.txt to be kept.
                Assert.Contains("[Занят] - readme.txt", log);
                Assert.Equal("readme 1.0", tree.Read("app/readme.txt"));
                Assert.Empty(dialogs.Seen);
            }
        }

        [Fact]
        public void BusyFile_RollbackPutsArchiveBack()
        {
            using (Tree tree = new Tree(runAppAfterUpdate: false))
            using (DialogCloser dialogs = new DialogCloser())
            {
                // An archive of 1.0.0.0 from an earlier run.
                tree.Write("common/Update/Archive/1.0.0.0/readme.txt", "readme 1.0 earlier");
                // gone.txt exists only in the earlier archive, so it shows whether the rollback
                // brings back the archive as it was before this run.
                tree.Write("common/Update/Archive/1.0.0.0/gone.txt", "gone");
                tree.Lock("app/readme.txt", true);
                Copy copy = tree.Load();
                string backOff = null;
                copy.EventBackOff += name => backOff = name;

                copy.Start();
                Assert.False(tree.Exists("common/Update/Archive/1.0.0.0/gone.txt"));

                // "Откатить" (FormUpdate mode 3)
                copy.RestoryArchive();
                // RestoryArchive reports through EventBackOff, and the test expects BackOffGood.
                // After it, the archive again holds the earlier files and none from this run, such
                // as obsolete.dll.
                Assert.Equal(StaticVariables.BackOffGood, backOff);
                Assert.Equal("readme 1.0 earlier", tree.Read("common/Update/Archive/1.0.0.0/readme.txt"));
                Assert.Equal("gone", tree.Read("common/Update/Archive/1.0.0.0/gone.txt"));
                Assert.False(tree.Exists("common/Update/Archive/1.0.0.0/obsolete.dll"));
                Assert.Empty(dialogs.Seen);
            }
        }

        [Fact]
        public void UpdateLog_WrittenInCommonPathUpdate()
        {
            // The whole program, started as start.sh starts it.
            using (Tree tree = new Tree())
            {
                // Reload.exe is looked up in the folder of the assembly that defines Copy.
                string exe = Path.Combine(Path.GetDirectoryName(typeof(Copy).Assembly.Location), "Reload.exe");
                // Reload runs under mono with no shell, and the params path is passed with each
                // space turned into '*'.
                ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" " + tree.Params.Replace(" ", "*"));
                start.UseShellExecute = false;
                using (Process reload = Process.Start(start))
                {
                    // A run that hangs is killed after 60 seconds, so the test fails instead of
                    // blocking.
                    bool exited = reload.WaitForExit(60000);
                    if (!exited)
                        reload.Kill();
                    Assert.True(exited);
                }

                // The test expects the log in common/Update, with the received parameters,
                // AppPath, the version written into the user config and the backup step.
                string log = tree.Read("common/Update/Update.log");
                Assert.Contains("Полученные параметры на Reloade", log);
                Assert.Contains("m_AppPath         - " + tree.App, log);
                Assert.Contains("В файле " + tree.P("user/1.1/TestApp.config") + " устанавливаем новую версию 1.1.0.0", log);
                Assert.Contains("Создали Backup.", log);
            }
        }
    }
}
