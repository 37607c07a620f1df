/*
 * Tracks which update clients are connected and answers their version queries over WCF. Every
 * operation except Disconnect first registers the caller in the static sessions list, so any call
 * opens a session and Disconnect ends it. A single service object serves calls concurrently, so
 * every touch of the list is locked. Connects, disconnects and the begin and end update notices
 * are passed to the owning UpdateServiceServer, which raises them as events.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Allabex.WCF.Common;
using Allabex.WCF.UpdateService.Common;

namespace Allabex.WCF.UpdateService
{
    /// <summary>
    /// Контракт сервиса обновлений.
    /// </summary>
    [ServiceContract(Namespace = "http://allabex.ru/wcf/updateservice")]
    public interface IUpdateService
    {
        /// <summary>
        /// The highest version in the updates folder of the application, or "" when none.
        /// </summary>
        [OperationContract]
        string GetLastVersion(ClientInfo client, string appName);

        /// <summary>
        /// Only reports that the client is starting this version; it moves no files and returns
        /// nothing.
        /// </summary>
        [OperationContract]
        void BeginUpdate(ClientInfo client, string appName, string version);

        [OperationContract]
        void EndUpdate(ClientInfo client, string appName, string version);

        [OperationContract]
        void Disconnect(ClientInfo client);
    }

    /// <summary>
    /// Сервис обновлений. A client is a session from its first call until Disconnect or until
    /// the service stops.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class UpdateService : IUpdateService
    {
        /// <summary>
        /// Static, so every service object shares one list; all access goes through lock
        /// (sessions).
        /// </summary>
        private static readonly List<ClientInfo> sessions = new List<ClientInfo>();

        private readonly UpdateServiceServer server;

        public UpdateService(UpdateServiceServer server)
        {
            this.server = server;
        }

        /// <summary>
        /// Клиентские сессии.
        /// </summary>
        public static IEnumerable<ClientInfo> Sessions
        {
            // Returns a copy taken under the lock, so callers can enumerate while other calls add
            // or remove clients.
            get { lock (sessions) return sessions.ToArray(); }
        }

        internal static void ClearSessions()
        {
            lock (sessions) sessions.Clear();
        }

        public string GetLastVersion(ClientInfo client, string appName)
        {
            Connect(client);
            string appDir = Path.Combine(server.Settings.CommonParams.UpdatesDir, appName);
            UpdateInfo last = null;
            if (Directory.Exists(appDir))
            {
                foreach (string versionDir in Directory.GetDirectories(appDir))
                {
                    UpdateInfo item = new UpdateInfo(appName);
                    item.VersionDir = versionDir;
                    // Folders whose names TryGetVersionFromVersionDir cannot read are skipped; of
                    // the rest the one CompareTo ranks highest is kept, so the order
                    // GetDirectories lists them in does not matter.
                    if (item.TryGetVersionFromVersionDir() && item.CompareTo(last) > 0)
                        last = item;
                }
            }
            return last != null ? last.VersionString : string.Empty;
        }

        public void BeginUpdate(ClientInfo client, string appName, string version)
        {
            Connect(client);
            server.OnBeforeUpdate(new BeforeUpdateEventArgs(client, appName, version));
        }

        public void EndUpdate(ClientInfo client, string appName, string version)
        {
            Connect(client);
            server.OnAfterUpdate(new AfterUpdateEventArgs(client, appName, version));
        }

        public void Disconnect(ClientInfo client)
        {
            int removed;
            // RemoveAll drops every matching entry; the server is told only when one was there, so
            // a repeated Disconnect raises nothing.
            lock (sessions) removed = sessions.RemoveAll(item => SameClient(item, client));
            if (removed > 0)
                server.ClientDisconnect(client);
        }

        private void Connect(ClientInfo client)
        {
            bool added = false;
            lock (sessions)
            {
                // Matched by ProcessId and MachineName, not by reference, since each WCF call
                // deserializes a fresh ClientInfo; the first call's object is the one kept.
                if (!sessions.Any(item => SameClient(item, client)))
                {
                    sessions.Add(client);
                    added = true;
                }
            }
            // The server is told after the lock is released, so its handlers never run while
            // sessions is held, and each client is announced once.
            if (added)
                server.ClientConnect(client);
        }

        private static bool SameClient(ClientInfo a, ClientInfo b)
        {
            return a.ProcessId == b.ProcessId && a.MachineName == b.MachineName;
        }
    }
}
