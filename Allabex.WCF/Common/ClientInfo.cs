using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Allabex.WCF.Common
{
    /// <summary>
    /// Сведения о клиенте сервиса.
    /// </summary>
    [DataContract]
    [Serializable]
    public class ClientInfo
    {
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string MachineName { get; set; }

        [DataMember]
        public int ProcessId { get; set; }

        [DataMember]
        public string ProcessName { get; set; }

        /// <summary>
        /// Describes the calling process.
        /// </summary>
        public static ClientInfo FromCurrentProcess()
        {
            Process process = Process.GetCurrentProcess();
            return new ClientInfo
            {
                UserName = Environment.UserName,
                MachineName = Environment.MachineName,
                ProcessId = process.Id,
                ProcessName = process.ProcessName
            };
        }

        public override string ToString()
        {
            return string.Format("{0}@{1}", UserName, MachineName);
        }
    }
}
