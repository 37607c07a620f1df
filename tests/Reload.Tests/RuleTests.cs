/*
 * Checks the single rules that the update jobs rest on, each test on its own Tree. The rules
 * covered are the file list comparison, the choice of version folders for Restore, archiving and
 * rollback, the operations file read into UpdateSetXml, copying past busy files, and relaunching.
 * Most tests call Tree.Load so that StaticVariables and logging point into the tree. They then
 * call one class or Functions method directly, or run Copy.Start and look at the disk.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Allabex.WCF.UpdateService.Common;
using Xunit;

namespace Reload.Tests
{
    /// <summary>
    /// The rules the jobs rest on: the file list comparison, the version folders and the
    /// operations file.
    /// </summary>
    [Collection("Reload")]
    public class RuleTests
    {
        [Fact]
        public void ListAppFiles_Compare_GivesNewAndChangedAndSetsDeletedest()
        {
            using (Tree tree = new Tree())
            {
                tree.Write("src/same.txt", "same");
                tree.Write("src/changed.txt", "new text");
                tree.Write("src/sub/added.txt", "added");
                tree.Write("dst/same.txt", "same");
                tree.Write("dst/changed.txt", "old text");
                tree.Write("dst/removed.txt", "removed");
                ListAppFiles src = new ListAppFiles(tree.P("src"));
                ListAppFiles dst = new ListAppFiles(tree.P("dst"));

                // The source list goes first. The result holds what is new or changed in src,
                // including the directory sub itself, while removed.txt, found only in dst, goes
                // to dst.Deletedest instead.
                List<UpdateFileInfo> diff = dst.Compare(src.List, dst.List);

                // Names are relative to the listed root, so the nested file reads sub, the
                // platform separator, then added.txt; OrderBy makes the check independent of the
                // order Compare returns.
                string sep = Path.DirectorySeparatorChar.ToString();
                Assert.Equal(new[] { "changed.txt", "sub", "sub" + sep + "added.txt" }, diff.Select(f => f.Name).OrderBy(n => n));
                Assert.Equal(new[] { "removed.txt" }, dst.Deletedest.Select(f => f.Name));
            }
        }

        [Fact]
        public void Restore_TakesNewestVersionFolderInRange()
        {
            // ranged.xml may come only from the folders 0.9 to 1.0, while open.xml may come from
            // any version folder.
            string ops = Tree.Op("ranged.xml", "User", "Restore", "0.9", "1.0") +
                         Tree.Op("open.xml", "User", "Restore", "", "");
            using (Tree tree = new Tree("1.0.0.0", "1.3.0.0", operations: ops))
            {
                tree.Write("user/0.9/ranged.xml", "0.9");
                tree.Write("user/1.0/ranged.xml", "1.0");
                tree.Write("user/1.2/ranged.xml", "1.2");
                tree.Write("user/1.2/open.xml", "1.2");
                // 1.2.7 has three parts, so it must not count as the newest folder for open.xml.
                tree.Write("user/1.2.7/open.xml", "not a version folder");
                tree.Load();

                // OperationsRun takes no arguments and works from the static state that Load set.
                new OperationsRun().Run();

                // 1.2 holds a newer ranged.xml but lies outside 0.9 to 1.0, so the copy from 1.0
                // is taken; for open.xml, 1.2 is the newest two-part folder.
                Assert.Equal("1.0", tree.Read("user/1.3/ranged.xml"));
                Assert.Equal("1.2", tree.Read("user/1.3/open.xml"));
                // the user settings XML comes along from the newest folder
                Assert.True(tree.Exists("user/1.3/TestApp.config"));
            }
        }

        [Fact]
        public void Restore_Directory_TakesNewestVersionFolder()
        {
            using (Tree tree = new Tree("1.0.0.0", "1.3.0.0", operations: Tree.Op("skins", "User", "Restore", "", "", true)))
            {
                tree.Write("user/1.0/skins/main.xml", "1.0");
                tree.Write("user/1.2/skins/main.xml", "1.2");
                tree.Load();

                new OperationsRun().Run();

                // skins names a folder; its file comes from 1.2, the newer of the two folders that
                // hold it.
                Assert.Equal("1.2", tree.Read("user/1.3/skins/main.xml"));
            }
        }

        [Fact]
        public void Update_SameMajorMinor_DropsOlderArchive()
        {
            using (Tree tree = new Tree("1.0.0.5", "1.1.0.0"))
            {
                tree.Write("common/Update/Archive/0.9.0.0/readme.txt", "readme 0.9");
                tree.Write("common/Update/Archive/1.0.0.0/readme.txt", "readme 1.0.0.0");
                Copy copy = tree.Load();

                copy.Start();
                // The result is not checked; the call only waits for the relaunched script to
                // write run.log.
                tree.WaitRunLog();

                // 1.0.0.0 and 1.0.0.5 share major.minor: the older archive goes
                Assert.False(tree.Exists("common/Update/Archive/1.0.0.0"));
                Assert.Equal("readme 1.0", tree.Read("common/Update/Archive/1.0.0.5/readme.txt"));
                Assert.Equal("readme 1.1", tree.Read("common/Update/Archive/1.1.0.0/readme.txt"));
                Assert.True(tree.Exists("common/Update/Archive/0.9.0.0/readme.txt"));
            }
        }

        [Fact]
        public void RollBack_TakesNewestArchiveFolderThatHoldsFiles()
        {
            using (Tree tree = new Tree())
            using (DialogCloser dialogs = new DialogCloser())
            {
                tree.Write("common/Update/Archive/1.1.0.0/readme.txt", "1.1.0.0");
                tree.Write("common/Update/Archive/1.1.2.0/readme.txt", "1.1.2.0");
                tree.Write("common/Update/Archive/1.1.1.0/readme.txt", "1.1.1.0");
                tree.Write("common/Update/Archive/1.0.0.0/readme.txt", "1.0.0.0");
                Directory.CreateDirectory(tree.P("common/Update/Archive/1.1.3.0"));

                Assert.Equal("1.1.2.0", Functions.GetArchivePathRollBack("1.1", tree.P("common/Update/Archive")));
                Assert.Empty(dialogs.Seen);
            }
        }

        [Fact]
        public void CopyFile_BusySourceWithoutTarget_IsReportedAndTheRestCopied()
        {
            using (Tree tree = new Tree())
            using (DialogCloser dialogs = new DialogCloser())
            {
                tree.Load();
                tree.Write("from/a.txt", "a");
                tree.Write("from/b.txt", "b");

                string result;
                // Only a.txt is held open without sharing, and to does not exist yet, so there is
                // no old target copy for a.txt.
                using (new FileStream(tree.P("from/a.txt"), FileMode.Open, FileAccess.Read, FileShare.None))
                    result = Functions.CopyFile(tree.P("from"), tree.P("to"), null, Functions.FILE_RECOVERY, true);

                // Each busy file is reported by its path relative to the source, starting with the
                // separator and followed by " - занят"; b.txt is still copied.
                Assert.Equal(Path.DirectorySeparatorChar + "a.txt - занят", result);
                Assert.Equal("b", tree.Read("to/b.txt"));
                Assert.Empty(dialogs.Seen);
            }
        }

        [Fact]
        public void OperationsFile_FillsUpdateSetXml()
        {
            using (Tree tree = new Tree())
            {
                tree.Load();
                OperationsRun run = new OperationsRun();

                run.Run();

                // Restory is a flat list of a name followed by its Overwrite flag, so keep.tmp
                // gives two entries. The User Restore of layout.xml does not appear in it.
                Assert.Equal(new[] { "keep.tmp", "True" }, run.UpdateSetXml.Restory);
                // The Delete list below holds the StartPath names: obsolete.dll directly, and
                // a.tmp and keep.tmp through the *.tmp mask. old.cfg, an AllUsers operation, is
                // not in it.
                Assert.Equal(new[] { "cache.dat" }, run.UpdateSetXml.DontBackup);
                // masks match in AppPath and are kept relative to it
                Assert.Equal(new[] { "a.tmp", "keep.tmp", "obsolete.dll" }, run.UpdateSetXml.Delete.OrderBy(n => n));
                // operations outside StartPath run at once
                Assert.False(tree.Exists("common/1.1/old.cfg"));
            }
        }

        [Fact]
        public void OperationsFile_NoVersion_TakesVersionOfTheProgram()
        {
            using (Tree tree = new Tree())
            {
                // A program with a file version (this build's Reload.exe) and no Version given.
                File.Copy(typeof(Copy).Assembly.Location, tree.P("app/TestApp.exe"), true);
                tree.Load();
                // With Version empty, OperationsRun must take the version from the program file.
                // The copied Reload.exe gives TestApp.exe a file version to read.
                StaticVariables.Version = "";
                OperationsRun run = new OperationsRun();

                run.Run();

                // The operations are still applied, as when the version is given.
                Assert.Equal(new[] { "cache.dat" }, run.UpdateSetXml.DontBackup);
            }
        }

        [Fact]
        public void Update_DeleteList_KeepsCaseOfNames()
        {
            // Names on Linux are case-sensitive, so the name must reach the disk as written.
            using (Tree tree = new Tree(runAppAfterUpdate: false, operations: Tree.Op("Old.Lib", "StartPath", "Delete", "", "")))
            {
                tree.Write("app/Old.Lib", "old library");
                Copy copy = tree.Load();

                copy.Start();

                // Old.Lib being gone shows that the StartPath Delete used the name with its case
                // as written.
                Assert.False(tree.Exists("app/Old.Lib"));
            }
        }

        [Fact]
        public void OperationsFile_Missing_LeavesListsEmpty()
        {
            using (Tree tree = new Tree())
            {
                File.Delete(tree.P("common/Update/Temp/.UpdateSettings.xml"));
                tree.Load();
                // ListOperations is cleared so that no list left by Load or an earlier test
                // reaches Run.
                StaticVariables.ListOperations = null;
                OperationsRun run = new OperationsRun();

                // ReadUpdateSettings returns false when the operations file is missing.
                Assert.False(run.ReadUpdateSettings());
                run.Run();

                // Run on a missing file leaves Delete and DontBackup as empty lists.
                Assert.Empty(run.UpdateSetXml.Delete);
                Assert.Empty(run.UpdateSetXml.DontBackup);
            }
        }

        [Fact]
        public void Relaunch_ExeThatCannotStart_ReturnsFalse()
        {
            using (Tree tree = new Tree())
            {
                tree.Load();
                // Without the execute bit the start fails, and RunnerApplication must report that
                // as false rather than throw.
                Tree.Run("chmod", "-x \"" + tree.P("app/TestApp.exe") + "\"");

                Assert.False(Functions.RunnerApplication(tree.P("app/TestApp.exe")));
            }
        }

        [Fact]
        public void Relaunch_WithoutExe_PutsArchivedVersionBack()
        {
            // The update deletes the program it must relaunch.
            using (Tree tree = new Tree(operations: Tree.Op("TestApp.exe", "StartPath", "Delete", "", "")))
            using (DialogCloser dialogs = new DialogCloser())
            {
                // The StartPath Delete removes TestApp.exe, the very program that must be
                // relaunched.
                Copy copy = tree.Load();
                List<string> log = new List<string>();
                copy.EventCopyFile += log.Add;

                copy.Start();

                // A single -noupdate start shows that the archived 1.0 program was put back and
                // run; the other app files are back at 1.0 as well.
                Assert.Equal("-noupdate\n", tree.WaitRunLog());
                Assert.Contains("[Восстановлен] - TestApp.exe", log);
                Assert.Equal("readme 1.0", tree.Read("app/readme.txt"));
                Assert.Empty(dialogs.Seen);
            }
        }
    }
}
