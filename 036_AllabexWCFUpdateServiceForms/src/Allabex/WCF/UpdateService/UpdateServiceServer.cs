/*
 * Runs the update service and a periodic download loop. Starting creates a timer that runs
 * Download at once and then every Interval minutes; stopping disposes it and empties the shared
 * session list. Download walks SourceDir one application folder at a time and copies each version
 * folder the updates folder lacks, raising DownloadStarted, then DownloadFinished with the copied
 * versions or DownloadError. UpdateService objects created here call ClientConnect,
 * ClientDisconnect, OnBeforeUpdate and OnAfterUpdate to raise the connection and update events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Allabex.WCF.Common.Configuration;
using Allabex.WCF.Services;
using Allabex.WCF.Services.Forms;
using Allabex.WCF.UpdateService.Common;
using Allabex.WCF.UpdateService.Configuration;
using Allabex.WCF.UpdateService.Forms;

namespace Allabex.WCF.UpdateService
{
    /// <summary>
    /// Сервер сервиса обновлений: hosts UpdateService and, while started, loads new versions
    /// from DownloadParams.SourceDir into the updates folder every Interval minutes.
    /// </summary>
    public class UpdateServiceServer : BaseServiceServer
    {
        private Timer downloadTimer;

        public event BeforeUpdateEventHandler BeforeUpdate;
        public event AfterUpdateEventHandler AfterUpdate;
        public event UpdateStartEventHandler DownloadStarted;
        public event UpdateStopEventHandler DownloadFinished;
        public event UpdateErrorEventHandler DownloadError;

        protected override void OnStart()
        {
            // Due time zero runs the first download right away; Math.Max keeps the period at one
            // minute or more, e.g. Interval 0 gives 1 minute. Interval is read only here.
            downloadTimer = new Timer(state => Download(), null, TimeSpan.Zero, TimeSpan.FromMinutes(Math.Max(1, Settings.DownloadParams.Interval)));
        }

        protected override void OnStop()
        {
            if (downloadTimer != null)
                downloadTimer.Dispose();
            downloadTimer = null;
            // Clearing the static sessions raises no ClientDisconnected for clients still
            // connected at stop.
            UpdateService.ClearSessions();
        }

        public override string Name
        {
            get { return "UpdateService"; }
        }

        public override string DisplayName
        {
            get { return "Сервис обновлений"; }
        }

        public UpdateServiceSettings Settings
        {
            get { return (UpdateServiceSettings)ServiceConfigurator.Settings; }
        }

        protected override object CreateServiceInstance()
        {
            return new UpdateService(this);
        }

        protected override XmlSettings LoadSettings(string fileName)
        {
            return XmlSettings.Load<UpdateServiceSettings>(fileName);
        }

        protected override ServiceFormBase CreateVisualContainer()
        {
            return new ServiceForm();
        }

        internal void ClientConnect(Allabex.WCF.Common.ClientInfo client)
        {
            OnClientConnected(client);
        }

        internal void ClientDisconnect(Allabex.WCF.Common.ClientInfo client)
        {
            OnClientDisconnected(client);
        }

        internal void OnBeforeUpdate(BeforeUpdateEventArgs args)
        {
            Raise(() => { if (BeforeUpdate != null) BeforeUpdate(this, args); });
        }

        internal void OnAfterUpdate(AfterUpdateEventArgs args)
        {
            Raise(() => { if (AfterUpdate != null) AfterUpdate(this, args); });
        }

        /// <summary>
        /// Copies each version folder of SourceDir\&lt;application&gt; that the updates folder
        /// lacks. Does nothing while DownloadEnable is off.
        /// </summary>
        public void Download()
        {
            // Read on every run, so turning DownloadEnable off or changing SourceDir takes effect
            // at the next tick without a restart.
            DownloadParams download = Settings.DownloadParams;
            if (!download.DownloadEnable || !Directory.Exists(download.SourceDir))
                return;
            foreach (string sourceAppDir in Directory.GetDirectories(download.SourceDir))
            {
                string appName = Path.GetFileName(sourceAppDir);
                // Raised before the try, so every application folder gets a Started followed by
                // exactly one Finished or Error.
                Raise(() => { if (DownloadStarted != null) DownloadStarted(this, new TimerEventArgs(appName, new List<UpdateInfo>(), null)); });
                try
                {
                    List<UpdateInfo> loaded = new List<UpdateInfo>();
                    foreach (string sourceVersionDir in Directory.GetDirectories(sourceAppDir))
                    {
                        UpdateInfo item = new UpdateInfo(appName);
                        // The target keeps the source folder's name, so the version is parsed from
                        // that name and an existing folder of that name counts as already loaded.
                        item.VersionDir = Path.Combine(Settings.CommonParams.UpdatesDir, appName, Path.GetFileName(sourceVersionDir));
                        if (item.TryGetVersionFromVersionDir() && !Directory.Exists(item.VersionDir))
                        {
                            CopyDir(sourceVersionDir, item.VersionDir);
                            loaded.Add(item);
                        }
                    }
                    Raise(() => { if (DownloadFinished != null) DownloadFinished(this, new TimerEventArgs(appName, loaded, null)); });
                }
                catch (Exception ex)
                {
                    // A failure ends only this application's pass; versions it copied before the
                    // failure stay in place but are not reported, and the loop goes on with the
                    // next application.
                    Raise(() => { if (DownloadError != null) DownloadError(this, new TimerEventArgs(appName, new List<UpdateInfo>(), ex)); });
                }
            }
        }

        /// <summary>
        /// Copies into a temporary folder first, so a half-copied version never shows as loaded.
        /// </summary>
        private static void CopyDir(string source, string target)
        {
            // Example: target Updates\App\1.0 is built in Updates\App\1.0.tmp, and a leftover from
            // an earlier failed copy is deleted first.
            string temp = target + ".tmp";
            if (Directory.Exists(temp))
                Directory.Delete(temp, true);
            foreach (string dir in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(Path.Combine(temp, dir.Substring(source.Length + 1)));
            // Needed when source has no subfolders, so the copied files and the final Move have a
            // folder.
            Directory.CreateDirectory(temp);
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                File.Copy(file, Path.Combine(temp, file.Substring(source.Length + 1)));
            // One move makes the finished version appear at once; it throws if target already
            // exists.
            Directory.Move(temp, target);
        }
    }
}
