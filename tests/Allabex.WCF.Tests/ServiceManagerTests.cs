/*
 * Drives the service manager's MainForm and the ServiceLoader against the services folder from the
 * shared ServiceFolder fixture. The covered areas are listing and loading services, starting and
 * stopping them, client calls appearing as sessions and events, autostart across runs and the
 * settings form. The update navigator and the download of versions are covered as well.
 * ServiceFolder.Call invokes form handlers and methods by name, ServiceFolder.CloseDialog closes
 * modal dialogs and returns their caption, and WindowProbe reads a loaded domain's windows. Every
 * test opens a form or domain and releases it in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Allabex.WCF.Common;
using Allabex.WCF.ServiceManager;
using Allabex.WCF.ServiceManager.Forms;
using Allabex.WCF.Services;
using Allabex.WCF.Services.Forms;
using Xunit;

namespace Allabex.WCF.Tests
{
    /// <summary>
    /// IClassFixture hands one ServiceFolder to every test of the class, so folders a test creates
    /// remain for later tests; files the tests write are deleted in finally.
    /// </summary>
    public class ServiceManagerTests : IClassFixture<ServiceFolder>
    {
        private readonly ServiceFolder folder;

        public ServiceManagerTests(ServiceFolder folder)
        {
            this.folder = folder;
        }

        private static MainForm Open(string servicesDir)
        {
            // AppSettings.Current is process-wide, and it is set before the form is created and
            // shown so that the form loads its services from servicesDir.
            AppSettings.Current.ServicesDir = servicesDir;
            MainForm form = new MainForm();
            form.Show();
            return form;
        }

        private static void Close(MainForm form)
        {
            // Unloading first releases the loaded service domains, and only then is the form
            // hidden and disposed.
            form.UnloadServices();
            form.Hide();
            form.Dispose();
        }

        [Fact]
        public void ListsTheServicesOfTheServicesFolderWithTheirState()
        {
            // The empty subfolder holds no service, so a single listed entry shows that folders
            // without a service are skipped.
            Directory.CreateDirectory(Path.Combine(folder.Root, "Empty"));
            MainForm form = Open(folder.Root);
            try
            {
                // Cast and Single assert that exactly one service was found under the root.
                ServiceDomain domain = (ServiceDomain)form.Services.Cast<object>().Single();
                Assert.Equal("UpdateService", domain.Name);
                Assert.Equal(folder.Address, domain.Address);
                // A listed service starts out stopped until it is started.
                Assert.Equal(ServiceState.Stopped, domain.State);
                Assert.True(domain.IsVisual);
            }
            finally { Close(form); }
        }

        [Fact]
        public void StartStopOneAndAll_ClientCallShowsAsSessionAndUpdateEvent()
        {
            MainForm form = Open(folder.Root);
            try
            {
                ServiceDomain domain = (ServiceDomain)form.Services[0];
                // Start-all starts this single service.
                ServiceFolder.Call(form, "tbiStartAll_Click", null, EventArgs.Empty);
                Assert.Equal(ServiceState.Started, domain.State);

                // The service's form is shown so that WindowProbe can read its lists below.
                domain.Service.ShowForm();
                ClientInfo me = new ClientInfo { UserName = Environment.UserName, MachineName = Environment.MachineName, ProcessId = System.Diagnostics.Process.GetCurrentProcess().Id };
                // This is a real client call; BeginUpdate and EndUpdate each log an event, and the
                // caller appears as one session.
                folder.AsClient(client =>
                {
                    client.BeginUpdate(me, "Revizor", "1.2.0.0");
                    client.EndUpdate(me, "Revizor", "1.2.0.0");
                });

                WindowProbe probe = WindowProbe.In(domain.Domain);
                Assert.Equal(1, probe.SessionCount());
                // Events arrive asynchronously, and waiting for at least three covers the start
                // event and the two update events.
                ServiceFolder.Wait(() => probe.Items(domain.Service, "listServiceEvents").Length >= 3);
                string[] events = probe.Items(domain.Service, "listServiceEvents");
                Assert.Contains(events, e => e.Contains("Service started on: " + folder.Address));
                // Each event ends with the ClientInfo's string form followed by the update text,
                // so me's ToString must match what the service writes.
                Assert.Contains(events, e => e.EndsWith(me + ": начало обновления Revizor до версии 1.2.0.0"));
                Assert.Contains(events, e => e.EndsWith(me + ": Revizor обновлено до версии 1.2.0.0"));
                Assert.Contains(probe.Items(domain.Service, "listClientSessions"), s => s.Contains("(ProcessId:" + me.ProcessId + ")"));

                // The first click stops the current service; its sessions drop to zero and a
                // client call then throws.
                ServiceFolder.Call(form, "ServiceStartStop_Click", null, EventArgs.Empty);
                Assert.Equal(ServiceState.Stopped, domain.State);
                Assert.Equal(0, probe.SessionCount());
                Assert.ThrowsAny<Exception>(() => folder.AsClient(client => client.GetLastVersion(me, "Revizor")));

                // The second click starts it again, and stop-all then leaves it stopped.
                ServiceFolder.Call(form, "ServiceStartStop_Click", null, EventArgs.Empty);
                Assert.Equal(ServiceState.Started, domain.State);
                ServiceFolder.Call(form, "tbiStopAll_Click", null, EventArgs.Empty);
                Assert.Equal(ServiceState.Stopped, domain.State);
            }
            finally { Close(form); }
        }

        [Fact]
        public void LoadsAServiceFromAChosenFolderAndUnloadsIt_AFolderWithoutServiceIsReported()
        {
            string empty = Path.Combine(folder.Root, "Empty");
            Directory.CreateDirectory(empty);
            MainForm form = Open(empty);
            try
            {
                Assert.Equal(0, form.Services.Count);

                // LoadService is given the service folder directly, so the form now lists one
                // service whose WorkingDir is that folder.
                ServiceFolder.Call(form, "LoadService", folder.ServiceDir);
                ServiceDomain domain = (ServiceDomain)form.Services.Cast<object>().Single();
                Assert.Equal(folder.ServiceDir, domain.Service.WorkingDir);

                // The same folder again is refused.
                Assert.Equal("Внимание!", ServiceFolder.CloseDialog(() => ServiceFolder.Call(form, "LoadService", folder.ServiceDir)));
                // The second attempt only raised the warning dialog, so the count stays at 1.
                Assert.Equal(1, form.Services.Count);

                // Unloading the current service empties the list and leaves the domain's State
                // null.
                ServiceFolder.Call(form, "UnloadCurrentService");
                Assert.Equal(0, form.Services.Count);
                Assert.Null(domain.State);

                // LoadFrom returns null for a folder without a service, and LoadService reports
                // this with the same warning caption.
                Assert.Null(new ServiceLoader().LoadFrom(empty));
                Assert.Equal("Внимание!", ServiceFolder.CloseDialog(() => ServiceFolder.Call(form, "LoadService", empty)));
                Assert.Equal(0, form.Services.Count);
            }
            finally { Close(form); }
        }

        [Fact]
        public void RunningServicesStartAgainAtNextStart_SettingsFormSavesTheServicesFolder()
        {
            // The autostart list lies beside the executable and persists across runs, so the tests
            // delete it in finally.
            string autoStartFile = Path.Combine(Application.StartupPath, "autostartlist.xml");
            string settingsFile = AppSettings.Current.FileName;
            MainForm form = Open(folder.Root);
            try
            {
                ((ServiceDomain)form.Services[0]).Start();
                // The service is started first, so the saved autostart list records it as running.
                ServiceFolder.Call(form, "SaveServicesAutoStartInfo");
            }
            finally { Close(form); }

            form = Open(folder.Root);
            try
            {
                // The second form starts the service by itself from the saved list.
                Assert.True(((ServiceDomain)form.Services[0]).IsStarted);

                string other = Path.Combine(folder.Root, "Other");
                Directory.CreateDirectory(other);
                // The services are unloaded before the settings dialog is opened.
                form.UnloadServices();
                // The callback edits the dialog's Settings and presses btnSave, which must update
                // AppSettings.Current and also write the settings file.
                ServiceFolder.CloseDialog(() => form.ShowConfigEditForm(), dialog =>
                {
                    ConfigEditForm edit = (ConfigEditForm)dialog;
                    ((AppSettings)edit.Settings).ServicesDir = other;
                    ((Button)edit.Controls.Find("btnSave", true)[0]).PerformClick();
                    return true;
                });
                Assert.Equal(other, AppSettings.Current.ServicesDir);
                // The saved file holds the value as plain XML text, which a string match checks.
                Assert.Contains("<ServicesDir>" + other + "</ServicesDir>", File.ReadAllText(settingsFile));
            }
            finally
            {
                Close(form);
                File.Delete(autoStartFile);
                // Both files are deleted so that later tests do not see them.
                File.Delete(settingsFile);
            }
        }

        [Fact]
        public void AutoStartedServiceThatCannotStartIsReportedAndStillListed()
        {
            string autoStartFile = Path.Combine(Application.StartupPath, "autostartlist.xml");
            MainForm form = Open(folder.Root);
            try
            {
                ((ServiceDomain)form.Services[0]).Start();
                ServiceFolder.Call(form, "SaveServicesAutoStartInfo");
            }
            finally { Close(form); }

            // Another program holds the service's port, so its start at the next run fails.
            var busy = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Any, folder.Port);
            // The listener starts before the second form opens and stops only in finally, so the
            // port stays busy through the whole autostart attempt.
            busy.Start();
            form = null;
            try
            {
                // The failed autostart raises a dialog during Open, so form is assigned inside the
                // callback and the dialog's caption is captured.
                string caption = ServiceFolder.CloseDialog(() => form = Open(folder.Root));
                // The service that failed is still listed as the single entry, not started.
                Assert.False(((ServiceDomain)Assert.Single(form.Services.Cast<object>())).IsStarted);
                Assert.Equal("Внимание!", caption);
            }
            finally
            {
                busy.Stop();
                // form stays null if Open threw, in which case Close is skipped.
                if (form != null)
                    Close(form);
                File.Delete(autoStartFile);
            }
        }

        [Fact]
        public void NavigatorListsApplicationsAndVersionsAndFollowsTheDisk()
        {
            string updates = Path.Combine(folder.ServiceDir, "Updates");
            // Version folders are created out of numeric order, alongside notes, which is not a
            // version.
            Directory.CreateDirectory(Path.Combine(updates, "Revizor", "1.10.0.0"));
            Directory.CreateDirectory(Path.Combine(updates, "Revizor", "1.9.0.0"));
            Directory.CreateDirectory(Path.Combine(updates, "Revizor", "notes"));
            ServiceDomain domain = new ServiceLoader().LoadFrom(folder.ServiceDir);
            try
            {
                domain.Service.ShowForm();
                WindowProbe probe = WindowProbe.In(domain.Domain);
                // The navigator sorts versions numerically, putting 1.9 before 1.10, prefixes each
                // with v and leaves out notes.
                Assert.Equal(new[] { "Revizor", "v1.9.0.0", "v1.10.0.0" }, probe.Navigator(domain.Service, "Revizor"));

                // The navigator's timer points its watcher at the folder on its first tick.
                System.Threading.Thread.Sleep(1500);
                // A new application folder created after the watcher is active must appear without
                // reloading.
                Directory.CreateDirectory(Path.Combine(updates, "Reload", "2.0.0.0"));
                // Polls until the navigator for Reload lists the new version.
                ServiceFolder.Wait(() => probe.Navigator(domain.Service, "Reload").Contains("v2.0.0.0"));
                // For Reload the navigator lists both applications and Reload's one version;
                // sorting makes the check independent of the order.
                Assert.Equal(new[] { "Reload", "Revizor", "v2.0.0.0" }, probe.Navigator(domain.Service, "Reload").OrderBy(s => s));
            }
            finally { domain.Unload(); }
        }
    
        [Fact]
        public void NavigatorScrolledDownListsTheVersionsOfTheTopApplication()
        {
            string updates = Path.Combine(folder.Root, "ManyUpdates");
            // Two hundred applications, App000 to App199, each with one version, so the navigator
            // has to scroll.
            for (int i = 0; i < 200; i++)
                Directory.CreateDirectory(Path.Combine(updates, "App" + i.ToString("000"), "1.0.0.0"));
            ServiceDomain domain = new ServiceLoader().LoadFrom(folder.ServiceDir);
            try
            {
                domain.Service.ShowForm();
                // After scrolling down, the top node is some App entry whose only version is
                // v1.0.0.0.
                string[] top = WindowProbe.In(domain.Domain).TopNodeOfScrolledNavigator(domain.Service, updates);
                Assert.StartsWith("App", top[0]);
                // Skip(1) drops the application name and leaves its versions.
                Assert.Equal(new[] { "v1.0.0.0" }, top.Skip(1));
            }
            finally { domain.Unload(); }
        }

        [Fact]
        public void Download_CopiesOnlyTheMissingVersionFoldersAndReportsThem()
        {
            string updates = Path.Combine(folder.ServiceDir, "Updates");
            string source = Path.Combine(folder.Root, "Source");
            // The file is written before LoadFrom so that the loaded service takes its updates
            // folder, source folder and download settings from it.
            string settings = Path.Combine(folder.ServiceDir, "Allabex.WCF.UpdateService.settings.xml");
            Directory.CreateDirectory(Path.Combine(source, "Loaded", "2.0.0.0", "bin"));
            File.WriteAllText(Path.Combine(source, "Loaded", "2.0.0.0", "bin", "a.dll"), "a");
            Directory.CreateDirectory(Path.Combine(source, "Loaded", "1.0.0.0"));
            File.WriteAllText(Path.Combine(source, "Loaded", "1.0.0.0", "b.dll"), "b");
            Directory.CreateDirectory(Path.Combine(source, "Loaded", "notes"));
            Directory.CreateDirectory(Path.Combine(updates, "Loaded", "1.0.0.0"));
            // Download is enabled with Interval 10, and Format fills in the updates and source
            // folders.
            File.WriteAllText(settings, string.Format(
                "<UpdateServiceSettings><CommonParams><UpdatesDir>{0}</UpdatesDir><MaxLogEvents>100</MaxLogEvents><LogEventsEnable>true</LogEventsEnable></CommonParams>" +
                "<DownloadParams><DownloadEnable>true</DownloadEnable><SourceDir>{1}</SourceDir><Interval>10</Interval></DownloadParams></UpdateServiceSettings>", updates, source));
            ServiceDomain domain = new ServiceLoader().LoadFrom(folder.ServiceDir);
            try
            {
                domain.Service.ShowForm();
                domain.Start();
                WindowProbe probe = WindowProbe.In(domain.Domain);
                // The download runs in the background after Start, so the test waits for the event
                // reporting Loaded as downloaded.
                ServiceFolder.Wait(() => probe.Items(domain.Service, "listDownloadEvents").Any(e => e.EndsWith("Loaded  Обновления загружены.")));

                Assert.Equal("a", File.ReadAllText(Path.Combine(updates, "Loaded", "2.0.0.0", "bin", "a.dll")));
                Assert.False(File.Exists(Path.Combine(updates, "Loaded", "1.0.0.0", "b.dll")));
                // notes is not a version name, so it is not copied.
                Assert.False(Directory.Exists(Path.Combine(updates, "Loaded", "notes")));
                Assert.Equal(new[] { "1.0.0.0", "2.0.0.0" }, Directory.GetDirectories(Path.Combine(updates, "Loaded")).Select(Path.GetFileName).OrderBy(n => n));
                // The log also holds the check event for Loaded.
                Assert.Contains(probe.Items(domain.Service, "listDownloadEvents"), e => e.EndsWith("Loaded -> Проверка обновлений..."));
            }
            finally
            {
                domain.Unload();
                // The settings file, the source and the downloaded Loaded folder are removed so
                // that the shared fixture folder is as before for other tests.
                File.Delete(settings);
                Directory.Delete(source, true);
                Directory.Delete(Path.Combine(updates, "Loaded"), true);
            }
        }
    }
}
