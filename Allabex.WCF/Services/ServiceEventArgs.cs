/*
 * Declares the delegate types and argument classes for a service's client connection and error
 * events. Each argument object wraps one value, a ClientInfo or an Exception, which is set in its
 * constructor and cannot be changed afterwards.
 */
using System;
using Allabex.WCF.Common;

namespace Allabex.WCF.Services
{
    public delegate void ConnectionEventHandler(object sender, ConnectionEventArgs args);

    public delegate void ServiceErrorEventHandler(object sender, ServiceErrorEventArgs args);

    /// <summary>
    /// Подключение или отключение клиента.
    /// </summary>
    public class ConnectionEventArgs : EventArgs
    {
        public ConnectionEventArgs(ClientInfo clientInfo)
        {
            ClientInfo = clientInfo;
        }

        public ClientInfo ClientInfo { get; private set; }
    }

    /// <summary>
    /// Ошибка сервиса.
    /// </summary>
    public class ServiceErrorEventArgs : EventArgs
    {
        public ServiceErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
