using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Reload.Logging;
using Xunit;

namespace Reload.Tests
{
    /// <summary>
    /// A throw-away update tree: app/ (version 1.0 with a small program to relaunch),
    /// common/Update/Temp (version 1.1 and its operations file), user/1.0 (user settings XML)
    /// and params.xml (TransferParams).
    /// </summary>
    public sealed class Tree : IDisposable
    {
        public readonly string Root;
        public string App { get { return P("app"); } }
        public string Common { get { return P("common"); } }
        public string Temp { get { return P("common/Update/Temp"); } }
        public string Archive(string version) { return P("common/Update/Archive/" + version); }
        public string Params { get { return P("params.xml"); } }
        public string RunLog { get { return P("run.log"); } }

        public static readonly string Operations =
            Op("layout.xml", "User", "Restore", "1.0", "1.0") +
            Op("keep.tmp", "StartPath", "Restore", "", "", true) +
            Op("obsolete.dll", "StartPath", "Delete", "", "") +
            Op("old.cfg", "AllUsers", "Delete", "", "") +
            Op("cache.dat", "StartPath", "DontBackup", "", "") +
            Op("*.tmp", "StartPath", "DeleteOfTheMask", "", "");

        public Tree(string versionOld = "1.0.0.0", string version = "1.1.0.0", bool runAppAfterUpdate = true, string operations = null, string appName = "TestApp.exe")
        {
            Root = Path.Combine(Path.GetTempPath(), "reload-tests-" + Guid.NewGuid().ToString("N"));
            // The program to relaunch: it records its arguments next to the tree.
            Write("app/" + appName, "#!/bin/sh\necho \"$@\" >> \"" + RunLog + "\"\n");
            Run("chmod", "+x \"" + P("app/" + appName) + "\"");
            Write("app/readme.txt", "readme 1.0");
            Write("app/obsolete.dll", "old library");
            Write("app/a.tmp", "tmp a");
            Write("app/keep.tmp", "tmp keep");
            Write("app/cache.dat", "cache");
            Write("app/plugins/p1.dll", "plugin 1.0");
            Write("common/Update/Temp/readme.txt", "readme 1.1");
            Write("common/Update/Temp/new.txt", "new in 1.1");
            Write("common/Update/Temp/plugins/p1.dll", "plugin 1.1");
            Write("common/Update/Temp/.UpdateSettings.xml",
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><OperationsList><List>" + (operations ?? Operations) + "</List></OperationsList>");
            Write("common/" + Major(version) + "/old.cfg", "old common setting");
            Write("user/" + Major(versionOld) + "/TestApp.config",
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><UpdateSettings AppVersion=\"" + versionOld + "\" AppVersionOld=\"0.9.0.0\" /></configuration>");
            Write("user/" + Major(versionOld) + "/layout.xml", "user layout");
            Write("params.xml",
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><TransferParams>" +
                "<AppPath>" + App + "</AppPath><ProcessId>0</ProcessId>" +
                "<CommonPath>" + Common + "/</CommonPath><UserPath>" + P("user") + "</UserPath>" +
                "<ConfigPath>" + P("app/TestApp.config") + "</ConfigPath>" +
                "<AppVersion>" + version + "</AppVersion><AppVersionOld>" + versionOld + "</AppVersionOld>" +
                "<Listfiles>&lt;|&gt;</Listfiles><AppNameWithExtension>" + appName + "</AppNameWithExtension>" +
                "<RunAppAfterUpdate>" + (runAppAfterUpdate ? "true" : "false") + "</RunAppAfterUpdate>" +
                "<Killprocess>false</Killprocess><AppAlias>TestApp</AppAlias><Protocol>&gt; Загрузка файлов...</Protocol>" +
                "</TransferParams>");
        }

        public static string Op(string file, string pathConfig, string type, string begin, string end, bool overwrite = false)
        {
            return "<Operations><FileName>" + file + "</FileName><PathConfig>" + pathConfig + "</PathConfig>" +
                   "<OperationsType>" + type + "</OperationsType><Overwrite>" + (overwrite ? "true" : "false") + "</Overwrite>" +
                   "<BeginVersion>" + begin + "</BeginVersion><EndVersion>" + end + "</EndVersion></Operations>";
        }

        public string P(string relative)
        {
            return Path.Combine(Root, relative.Replace('/', Path.DirectorySeparatorChar));
        }

        public void Write(string relative, string text)
        {
            string path = P(relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        public string Read(string relative)
        {
            return File.ReadAllText(P(relative));
        }

        public bool Exists(string relative)
        {
            return File.Exists(P(relative)) || Directory.Exists(P(relative));
        }

        /// <summary>
        /// Sets up Copy and StaticVariables from params.xml the way Copy.ParseParams does from the
        /// command line (ParseParams itself reads the process command line).
        /// </summary>
        public Copy Load()
        {
            Copy copy = new Copy();
            TransferParams p = copy.Deserialize(Params);
            copy.Params = p;
            StaticVariables.TransferParams = p;
            StaticVariables.AppPath = p.AppPath;
            StaticVariables.AppAlias = p.AppAlias;
            StaticVariables.AppNameWithExtension = p.AppNameWithExtension;
            StaticVariables.UpdateConfig = p.ConfigPath;
            StaticVariables.CommonPath = p.CommonPath;
            StaticVariables.UserPath = p.UserPath;
            StaticVariables.Version = p.AppVersion;
            StaticVariables.VersionOld = p.AppVersionOld;
            StaticVariables.ListMatch = Functions.ParseList(p.Listfiles);
            StaticVariables.RunAppAfterUpdate = p.RunAppAfterUpdate;
            StaticVariables.Killprocess = p.Killprocess;
            Loggers.CommonPath = StaticVariables.AppPathUpdate;
            Loggers.Configure(new LoggerConfiguration());
            // A Reload process starts with no restore counted (Functions never resets its count).
            typeof(Functions).GetField("m_countrun", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
            return copy;
        }

        /// <summary>
        /// Waits for the relaunched program to write its arguments.
        /// </summary>
        public string WaitRunLog()
        {
            for (int i = 0; i < 100 && !File.Exists(RunLog); i++)
                Thread.Sleep(100);
            Thread.Sleep(200);
            return File.Exists(RunLog) ? File.ReadAllText(RunLog) : "";
        }

        private static string Major(string version)
        {
            string[] parts = version.Split('.');
            return parts[0] + "." + parts[1];
        }

        /// <summary>
        /// Makes a file that cannot be replaced or deleted, as a file in use is on Windows
        /// (chattr +i; Linux has no mandatory locks).
        /// </summary>
        public void Lock(string relative, bool locked)
        {
            Assert.Equal(0, Run("chattr", (locked ? "+i" : "-i") + " \"" + P(relative) + "\""));
        }

        public static int Run(string command, string arguments)
        {
            using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(command, arguments))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        public void Dispose()
        {
            // Loggers.Configure adds an appender each time; drop them so no later test writes here.
            log4net.LogManager.ResetConfiguration();
            Run("chattr", "-R -i \"" + Root + "\"");
            try { Directory.Delete(Root, true); } catch { }
        }
    }

    /// <summary>
    /// Closes every window that opens while a test runs (a modal MessageBox would block the run)
    /// and keeps the caption and text of each.
    /// </summary>
    public sealed class DialogCloser : IDisposable
    {
        public readonly List<string> Seen = new List<string>();
        private readonly System.Windows.Forms.Timer m_timer = new System.Windows.Forms.Timer { Interval = 200 };

        public DialogCloser()
        {
            m_timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Mono's MessageBox is a form that keeps its text in a private field.
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    Seen.Add(form.Text + ": " + (text == null ? "" : text.GetValue(form)));
                    form.Close();
                }
            };
            m_timer.Start();
        }

        public void Dispose()
        {
            m_timer.Stop();
            m_timer.Dispose();
        }
    }
}
