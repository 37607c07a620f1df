/*
 * Declares the handler delegates and argument types for update events. BeforeUpdateEventArgs and
 * AfterUpdateEventArgs carry the client, the application name and the target version, and their
 * ToString builds a Russian log sentence from those three values. The start, stop and error timer
 * events all share TimerEventArgs, which names one application and holds the loaded versions plus
 * an exception. Every property is set only through its constructor.
 */
using System;
using System.Collections.Generic;
using Allabex.WCF.Common;
using Allabex.WCF.UpdateService.Common;

namespace Allabex.WCF.UpdateService
{
    public delegate void BeforeUpdateEventHandler(object sender, BeforeUpdateEventArgs args);

    public delegate void AfterUpdateEventHandler(object sender, AfterUpdateEventArgs args);

    /// <summary>
    /// The start, stop and error delegates have the same signature and differ only by which event
    /// uses them.
    /// </summary>
    public delegate void UpdateStartEventHandler(object sender, TimerEventArgs args);

    public delegate void UpdateStopEventHandler(object sender, TimerEventArgs args);

    public delegate void UpdateErrorEventHandler(object sender, TimerEventArgs args);

    /// <summary>
    /// Клиент начинает обновление приложения.
    /// </summary>
    public class BeforeUpdateEventArgs : EventArgs
    {
        public BeforeUpdateEventArgs(ClientInfo clientInfo, string appName, string version)
        {
            ClientInfo = clientInfo;
            AppName = appName;
            Version = version;
        }

        public ClientInfo ClientInfo { get; private set; }

        public string AppName { get; private set; }

        public string Version { get; private set; }

        public override string ToString()
        {
            // ClientInfo is formatted through its own ToString, and the application name and
            // version are inserted as given.
            return string.Format("{0}: начало обновления {1} до версии {2}", ClientInfo, AppName, Version);
        }
    }

    /// <summary>
    /// Клиент закончил обновление приложения.
    /// </summary>
    public class AfterUpdateEventArgs : EventArgs
    {
        public AfterUpdateEventArgs(ClientInfo clientInfo, string appName, string version)
        {
            ClientInfo = clientInfo;
            AppName = appName;
            Version = version;
        }

        public ClientInfo ClientInfo { get; private set; }

        public string AppName { get; private set; }

        public string Version { get; private set; }

        public override string ToString()
        {
            return string.Format("{0}: {1} обновлено до версии {2}", ClientInfo, AppName, Version);
        }
    }

    /// <summary>
    /// Проверка (загрузка) обновлений одного приложения по таймеру.
    /// </summary>
    public class TimerEventArgs : EventArgs
    {
        /// <summary>
        /// No argument is checked, so a null list or exception is stored as passed.
        /// </summary>
        public TimerEventArgs(string appName, List<UpdateInfo> listVersions, Exception timerException)
        {
            AppName = appName;
            ListVersions = listVersions;
            TimerException = timerException;
        }

        public string AppName { get; private set; }

        /// <summary>
        /// Загруженные версии.
        /// </summary>
        public List<UpdateInfo> ListVersions { get; private set; }

        public Exception TimerException { get; private set; }
    }
}
